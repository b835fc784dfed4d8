/*
 * A target entity whose image is chipped away into falling chunks, with Health reporting the share
 * of pieces left. The constructor lays a grid of chunk centers over the DealPlanning graphic and
 * prepares three masks slightly larger than a grid cell. ChipOffPiece picks a remaining center,
 * cuts a masked region out of the image and launches it as a chunk. Update and Draw then move and
 * draw the chunks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class Project : Entity
    {
        private List<Point> _chunkPoints = new List<Point>();
        private List<Entity> _chunks = new List<Entity>();
        private int _numChunkPoints;
        private Rectangle _bounds;
        private Bitmap _chunkMask1;
        private Bitmap _chunkMask2;
        private Bitmap _chunkMask3;

        public Project(BBlast blast, Bitmap image, double x, double y, double dx, double dy, double ax, double ay)
            : base(blast, image, x, y, dx, dy, ax, ay)
        {
            InitChunkPoints(100);
            _bounds = new Rectangle(0, 0, image.Width + 1, image.Height);
        }

        public int Health
        {
            // A percentage of the requested 100 points rather than of the grid actually built, so
            // a 98-point grid starts Health at 98.
            get { return Convert.ToInt32(_chunkPoints.Count / (double)_numChunkPoints * 100); }
        }

        public void ChipOffPiece()
        {
            if (_chunkPoints.Count == 0)
            {
                // Running out of pieces is signalled by throwing, so callers must catch it.
                throw new Exception("You lose!");
            }

            Point chipOff = _chunkPoints[new Random().Next(0, _chunkPoints.Count)];
            Bitmap newChunkImg = RemoveChunk(chipOff);
            SpawnChunk(chipOff.X, chipOff.Y, newChunkImg);
        }

        public void Update()
        {
            foreach (Entity chunk in _chunks)
            {
                chunk.Move();
            }
        }

        public override void Draw(Graphics g)
        {
            // Black is filled under the image first so erased pixels show as black holes.
            g.FillRectangle(Brushes.Black, _bounds);
            base.Draw(g);
            foreach (Entity chunk in _chunks)
            {
                chunk.Draw(g);
            }
        }

        private void InitChunkPoints(int numChunkPoints)
        {
            _numChunkPoints = numChunkPoints;
            int width = GraphicsHolder.Instance.DealPlanning.Width;
            int height = GraphicsHolder.Instance.DealPlanning.Height;
            double aspectRatio = width / (double)height;
            // Rows and columns follow the graphic's shape. A 400-by-200 graphic with 100 points
            // gives aspect 2, 7 rows and 14 columns (98 points), 29-pixel cells and 38-pixel
            // masks.
            int numRows = Convert.ToInt32(Math.Sqrt(numChunkPoints / aspectRatio));
            int numColumns = Convert.ToInt32(numChunkPoints / (double)numRows);
            double deltaX = Math.Ceiling(width / (double)numColumns);
            double deltaY = Math.Ceiling(height / (double)numRows);
            // Masks are 1.3 times a cell, so each chunk overlaps its neighbours.
            int rectWidth = Convert.ToInt32(deltaX * 1.3);
            int rectHeight = Convert.ToInt32(deltaY * 1.3);
            _chunkMask1 = new Bitmap(rectWidth, rectHeight);
            Graphics g = Graphics.FromImage(_chunkMask1);
            g.DrawImage(GraphicsHolder.Instance.ChunkMask1, 0, 0, rectWidth, rectHeight);
            g.Dispose();
            _chunkMask2 = new Bitmap(rectWidth, rectHeight);
            g = Graphics.FromImage(_chunkMask2);
            g.DrawImage(GraphicsHolder.Instance.ChunkMask2, 0, 0, rectWidth, rectHeight);
            g.Dispose();
            _chunkMask3 = new Bitmap(rectWidth, rectHeight);
            g = Graphics.FromImage(_chunkMask3);
            g.DrawImage(GraphicsHolder.Instance.ChunkMask3, 0, 0, rectWidth, rectHeight);
            g.Dispose();

            for (int i = 0; i < numColumns; i++)
            {
                for (int j = 0; j < numRows; j++)
                {
                    _chunkPoints.Add(new Point(Convert.ToInt32(i * deltaX) + Convert.ToInt32(deltaX / 2),
                                               Convert.ToInt32(j * deltaY) + Convert.ToInt32(deltaY / 2)));
                }
            }
        }

        private Bitmap RemoveChunk(Point p)
        {
            _chunkPoints.Remove(p);
            int x = 0;
            int y = 0;
            Bitmap mask = ChooseRandomMask();
            Bitmap chunk = GraphicsHolder.Instance.CreateEmptyBitmap(mask.Width, mask.Height);

            // Walks a mask-sized window centered on p, with x and y indexing the mask. The
            // inclusive bounds can run one step past the mask, which the breaks stop; width 38 at
            // p.X 14 runs i from −5 to 33.
            for (int i = Convert.ToInt32(Math.Floor(p.X - mask.Width / 2.0)); i <= Convert.ToInt32(Math.Floor(p.X + mask.Width / 2.0)); i++)
            {
                y = 0;
                if (x >= mask.Width)
                {
                    break;
                }
                for (int j = Convert.ToInt32(Math.Floor(p.Y - mask.Height / 2.0)); j <= Convert.ToInt32(Math.Floor(p.Y + mask.Height / 2.0)); j++)
                {
                    if (y >= mask.Height)
                    {
                        break;
                    }

                    // Takes only opaque mask pixels inside the graphic, copying the colour from
                    // DealPlanning and clearing the matching pixel of this entity's image.
                    if (mask.GetPixel(x, y).A != 0 && IsInBounds(i, j))
                    {
                        chunk.SetPixel(x, y, GraphicsHolder.Instance.DealPlanning.GetPixel(i, j));
                        _image.SetPixel(i, j, Color.Transparent);
                    }
                    y++;
                }

                x++;
            }
            return chunk;
        }

        private bool IsInBounds(Point p)
        {
            return IsInBounds(p.X, p.Y);
        }

        private bool IsInBounds(int x, int y)
        {
            return x > 0 && x < GraphicsHolder.Instance.DealPlanning.Width &&
                   y > 0 && y < GraphicsHolder.Instance.DealPlanning.Height;
        }

        private Bitmap ChooseRandomMask()
        {
            // Three equal chances, one per mask.
            int randomInt = new Random().Next(0, 300000);
            if (randomInt < 100000)
            {
                return _chunkMask1;
            }
            else if (randomInt < 200000)
            {
                return _chunkMask2;
            }
            else
            {
                return _chunkMask3;
            }
        }

        private void SpawnChunk(double x, double y, Bitmap bitmap)
        {
            Random rand = new Random();
            // Chunks leave upward at 20 per frame with horizontal speed −5 to 4 and fall back
            // under acceleration 4. They are never removed from _chunks.
            _chunks.Add(new Entity(_blast, bitmap, x, y, rand.Next(-5, 5), -20, 0, 4));
        }
    }
}

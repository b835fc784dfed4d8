/*
 * Fires an acid projectile in a straight line and, on hitting a matching flyer, dissolves that
 * flyer's image into small falling particles. HandleCollision enrolls each hit flyer in _decayLoc
 * with a scan cursor at the image's top-left. Each Move then asks CreateAcidParticle for up to
 * three 4-by-4 cells per living flyer, erasing them from the flyer and adding them to
 * _acidParticles. The flyer is killed once the scan runs out. Move and Draw both walk
 * _acidParticles, which only grows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class AcidBall : Projectile
    {
        public static double SPEED = 40;
        public static int ACID_PARTICLE_DIAMETER = 4;
        private List<Entity> _acidParticles = new List<Entity>();
        /// <summary>
        /// Per-flyer scan cursor into that flyer's image, in pixels, advanced in
        /// ACID_PARTICLE_DIAMETER steps by CreateAcidParticle.
        /// </summary>
        private Dictionary<Flyer, BBPoint> _decayLoc = new Dictionary<Flyer, BBPoint>();

        public AcidBall(BBlast blast, double x, double y, double dx, double dy, double ax, double ay)
            : base(blast, GraphicsHolder.Instance.AcidBall, x, y, dx, dy, ax, ay, BusterTypes.Acid)
        {

        }

        public override void HandleCollision(Flyer flyer)
        {
            // The IsBeingAcidified check stops a flyer being enrolled twice, which would make the
            // Dictionary.Add below throw.
            if ((flyer.BusterType != _busterType && flyer.BusterType != BusterTypes.Sheltoon) || flyer.IsBeingAcidified)
            {
                return;
            }

            base.HandleCollision(flyer);
            if (flyer.BusterType == BusterTypes.Sheltoon)
            {
                //acidball ricochet
                return;
            }

            // Cuts horizontal speed to a quarter and swaps in the image returned by
            // BBUtils.CloneBitmap before any pixels are erased from it.
            flyer.Dx *= .25;
            flyer.IsBeingAcidified = true;
            flyer.Image = BBUtils.CloneBitmap(flyer.Image);
            this._decayLoc.Add(flyer, new BBPoint(0, 0));
        }

        public override void Move()
        {
            base.Move();
            foreach (Flyer flyer in _decayLoc.Keys)
            {
                if (flyer.IsAlive)
                {
                    // Set after base.Move so the ball stays alive while any enrolled flyer is
                    // still alive and shedding particles.
                    _isAlive = true;
                    for (int i = 0; i < 3; i++)
                    {
                        Entity acidParticle = CreateAcidParticle(flyer);
                        // Null means the scan passed the image's bottom with nothing left, so the
                        // flyer is killed and no more cells are taken this frame.
                        if (acidParticle == null)
                        {
                            flyer.Kill();
                            break;
                        }
                        _acidParticles.Add(acidParticle);
                    }
                }
            }
            foreach (Entity acidParticle in _acidParticles)
            {
                acidParticle.Move();
            }
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
            foreach (Entity acidParticle in _acidParticles)
            {
                acidParticle.Draw(g);
            }
        }

        public static AcidBall MakeAcidBall(BBlast blast, double origX, double origY, double destX, double destY)
        {
            // Screen y grows downward, so targets less than 20 pixels above the origin are
            // refused: origY 500 accepts destY 480 but not 490. The null return tells AcidBuster
            // not to spend energy.
            if (destY > origY - 20)
            {
                return null;
            }
            // Shifts the aim by half the sprite so the ball's center, not its corner, heads for
            // the target.
            destX -= GraphicsHolder.Instance.AcidBall.Width / 2;
            destY -= GraphicsHolder.Instance.AcidBall.Height / 2;

            double angle = BBUtils.GetAngleBetween(origX, origY, destX, destY);
            double vx = SPEED * Math.Cos(angle);
            double vy = SPEED * Math.Sin(angle);


            AcidBall ball = new AcidBall(blast, origX, origY, vx, vy, 0, 0);
            blast.Projectiles.Add(ball);
            return ball;
        }

        /// <summary>
        /// Scans the image row by row in 4-pixel cells from the flyer's cursor and skips fully
        /// transparent cells. It returns null once the cursor passes the bottom with nothing left to
        /// carry.
        /// </summary>
        private Entity CreateAcidParticle(Flyer flyer)
        {
            Bitmap bucket = new Bitmap(ACID_PARTICLE_DIAMETER, ACID_PARTICLE_DIAMETER);
            bool captured = false;
            int cellX, cellY;

            do
            {
                // Taken before the cursor moves; the loop repeats past fully transparent cells,
                // and only the last cell read becomes the particle.
                cellX = _decayLoc[flyer].X;
                cellY = _decayLoc[flyer].Y;
                for (int x = 0; x < ACID_PARTICLE_DIAMETER; x++)
                {
                    for (int y = 0; y < ACID_PARTICLE_DIAMETER; y++)
                    {
                        int xOffset = _decayLoc[flyer].X + x;
                        int yOffset = _decayLoc[flyer].Y + y;
                        // Cells on the right or bottom edge can overhang the image; pixels outside
                        // it are skipped.
                        if (xOffset < flyer.Image.Width && xOffset >= 0 && yOffset < flyer.Image.Height && yOffset >= 0)
                        {
                            Color p = flyer.Image.GetPixel(xOffset, yOffset);
                            if (p != BBColors.Transparent)
                            {
                                captured = true;
                            }

                            bucket.SetPixel(x, y, p);
                            flyer.Image.SetPixel(xOffset, yOffset, BBColors.Transparent);
                        }
                    }
                }
                _decayLoc[flyer].X += ACID_PARTICLE_DIAMETER;
                // Wraps to the next row of cells: width 10 visits X 0, 4 and 8, then wraps and
                // moves Y down 4. Once Y is past the bottom, each later call finds every cell out
                // of range and returns null at the next wrap.
                if (_decayLoc[flyer].X >= flyer.Image.Width)
                {
                    _decayLoc[flyer].X = 0;
                    _decayLoc[flyer].Y += ACID_PARTICLE_DIAMETER;
                    if (_decayLoc[flyer].Y >= flyer.Image.Height && !captured)
                    {
                        bucket.Dispose();
                        return null;
                    }
                }
            }
            while (!captured);


            double dy = BBUtils.RandomDouble(1.5, 2.5);
            double ay = BBUtils.RandomDouble(0.6, 1.2);
            // The particle is placed at the cell whose pixels it carries.
            Entity entity = new Entity(_blast, bucket, flyer.X + cellX, flyer.Y + cellY, 0, dy, 0, ay);
            return entity;
        }
    }
}

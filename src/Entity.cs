/*
 * Holds the position, velocity and acceleration shared by the game's moving things, and draws each
 * one's bitmap at its scale. Move advances it one frame at a time with no time step: acceleration
 * is added to velocity, then velocity to position, and the entity dies once it leaves the window.
 * IsAlive is only a flag; the game's loop removes dead flyers and projectiles from its lists.
 */
using System.Drawing;

namespace RhinoMocks
{
    public class Entity
    {
        protected BBlast _blast;
        protected Bitmap _image;
        protected bool _isAlive = true;

        public Entity(BBlast blast, Bitmap image, double x, double y, double dx, double dy, double ax, double ay)
        {
            _blast = blast;
            _image = image;
            X = x;
            Y = y;
            Dx = dx;
            Dy = dy;
            Ax = ax;
            Ay = ay;
            Scale = 1;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Dx { get; set; }
        public double Dy { get; set; }
        public double Ax { get; set; }
        public double Ay { get; set; }
        public double Scale { get; set; }

        public Bitmap Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Unscaled; the drawn size multiplies this by Scale, as Draw and the game's hit boxes do.
        /// </summary>
        public int Width
        {
            get { return _image.Width; }
        }

        public int Height
        {
            get { return _image.Height; }
        }

        public bool IsAlive
        {
            get { return _isAlive; }
            set { _isAlive = value; }
        }

        public virtual void Kill()
        {
            _isAlive = false;
        }

        public void Stop()
        {
            Dx = Dy = Ax = Ay = 0;
        }

        public virtual void Draw(Graphics g)
        {
            g.DrawImage(_image, (float)X, (float)Y, (float)(Width * Scale), (float)(Height * Scale));
        }

        /// <summary>
        /// The entity dies once its image is wholly outside the window, so one spawned on the right
        /// edge lives.
        /// </summary>
        public virtual void Move()
        {
            // Example: with Dx 3 and Ax 1, Dx becomes 4 and X moves by 4 this frame.
            Dx += Ax;
            Dy += Ay;
            X += Dx;
            Y += Dy;
            // The bounds test uses the unscaled size and the form's Width and Height.
            if (X + Width < 0 || X > _blast.Width || Y + Height < 0 || Y > _blast.Height)
            {
                _isAlive = false;
            }
        }
    }
}

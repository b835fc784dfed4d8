using System.Drawing;

namespace RhinoMocks
{
    public class Entity
    {
        protected BBlast _blast;
        protected Bitmap _image;
        protected bool _isAlive = true;
        private double _x, _y, _dx, _dy, _ax, _ay;
        private double _scale = 1;

        public Entity(BBlast blast, Bitmap image, double x, double y, double dx, double dy, double ax, double ay)
        {
            _blast = blast;
            _image = image;
            _x = x;
            _y = y;
            _dx = dx;
            _dy = dy;
            _ax = ax;
            _ay = ay;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public double Dx
        {
            get { return _dx; }
            set { _dx = value; }
        }

        public double Dy
        {
            get { return _dy; }
            set { _dy = value; }
        }

        public double Ax
        {
            get { return _ax; }
            set { _ax = value; }
        }

        public double Ay
        {
            get { return _ay; }
            set { _ay = value; }
        }

        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public Bitmap Image
        {
            get { return _image; }
            set { _image = value; }
        }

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
            _dx = _dy = _ax = _ay = 0;
        }

        public virtual void Draw(Graphics g)
        {
            g.DrawImage(_image, (float)_x, (float)_y, (float)(Width * _scale), (float)(Height * _scale));
        }

        /// <summary>
        /// The entity dies once its image is wholly outside the window, so one spawned on the right
        /// edge lives.
        /// </summary>
        public virtual void Move()
        {
            _dx += _ax;
            _dy += _ay;
            _x += _dx;
            _y += _dy;
            if (_x + Width < 0 || _x > _blast.Width || _y + Height < 0 || _y > _blast.Height)
            {
                _isAlive = false;
            }
        }
    }
}

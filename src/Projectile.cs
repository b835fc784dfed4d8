using System.Drawing;

namespace RhinoMocks
{
    public class Projectile : Entity
    {
        protected BusterTypes _busterType;

        public Projectile(BBlast blast, Bitmap image, double x, double y, double dx, double dy, double ax, double ay, BusterTypes busterType)
            : base(blast, image, x, y, dx, dy, ax, ay)
        {
            _busterType = busterType;
        }

        /// <summary>
        /// Any projectile deals with a Sheltoon and ricochets off it; other flyers are left to the
        /// subclasses.
        /// </summary>
        public virtual void HandleCollision(Flyer flyer)
        {
            if (flyer.BusterType == BusterTypes.Sheltoon)
            {
                flyer.Kill();
                Dx = -Dx;
                Dy = -Dy;
            }
        }
    }
}

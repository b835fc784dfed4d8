/*
 * Fires a star on an arc that peaks at the target and then bursts into three shrapnel stars.
 * Shrapnel never bursts at its peak but still kills matching flyers.
 */
using System;

namespace RhinoMocks
{
    public class Star : Projectile
    {

        private static double _yAccel = 1.0;
        private static int _explodeRad = 50;
        private static int _numStarsOnExplode = 3;

        private bool _isShrapnel;

        private Star(BBlast blast, double x, double y, double dx, double dy, double ax, double ay)
            : base(blast, GraphicsHolder.Instance.Star, x, y, dx, dy, ax, ay, BusterTypes.Star)
        {
        }

        public static Star MakeStar(BBlast blast, double origX, double origY, double destX, double destY)
        {
            if (destY > origY - 20)
            {
                return null;
            }
            
            // From v² = 2·g·h, where h is the rise that puts the sprite's bottom edge at destY at
            // the peak. With g 1, origY 500, destY 300 and height 20, vy ≈ −21, giving about 21
            // frames to the peak and vx ≈ 4.8 for a 100-pixel gap.
            double vy = (float)-Math.Sqrt(Math.Abs(2 * _yAccel * (destY-GraphicsHolder.Instance.Star.Height - origY)));
            double numFramesInAir = Math.Abs(vy / _yAccel);

            //starting velocity
            double vx = (destX - origX) / numFramesInAir;

            Star star = new Star(blast, origX, origY, vx, vy, 0, _yAccel);
            blast.Projectiles.Add(star);
            return star;
        }

        public override void HandleCollision(Flyer flyer)
        {
            if (flyer.BusterType != _busterType && flyer.BusterType != BusterTypes.Sheltoon)
            {
                return;
            }

            base.HandleCollision(flyer);
            if (flyer.BusterType == BusterTypes.Sheltoon)
            {
                //ricochet star
                return;
            }

            _isAlive = false;
            flyer.Kill();

            if (flyer.BusterType == _busterType)
            {
                for (int i = 0; i < _numStarsOnExplode; i++)
                {
                    // Shrapnel targets lie 20 to 69 pixels above and −50 to 49 pixels across, so
                    // the 20-pixel rule never refuses them. Shrapnel that hits a flyer bursts here
                    // too.
                    Star newStar = MakeStar(_blast, X, Y, X + _blast.rand.Next(-_explodeRad, _explodeRad), Y-20-_blast.rand.Next(0, _explodeRad));
                    if (newStar != null)
                    {
                        newStar._isShrapnel = true;
                    }
                }
            }
        }

        public override void Move()
        {
            base.Move();
            // Dy turning non-negative means the star has reached its peak.
            if (Dy >= 0 && !_isShrapnel)
            {
                _isAlive = false;
                for (int i = 0; i < _numStarsOnExplode; i++)
                {
                    Star newStar = MakeStar(_blast, X, Y, X + _blast.rand.Next(-_explodeRad, _explodeRad), Y - 20 - _blast.rand.Next(0, _explodeRad));
                    if (newStar != null)
                    {
                        newStar._isShrapnel = true;
                    }
                }
            }
        }
    }
}

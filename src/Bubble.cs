/*
 * Launches a bubble that slows onto its target point and then floats straight up, catching
 * bubble-type flyers and killing them once it leaves the top of the screen. MakeBubble picks an
 * initial velocity and a constant opposing acceleration so the bubble arrives at the target. Move
 * switches to float mode once the bubble stops closing in. HandleCollision pulls flyers in over
 * successive contacts and shrinks them. It records caught flyers in _caughtFlyers, and Move then
 * pins their positions to the bubble's center.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class Bubble : Projectile
    {
        private double _destX;
        private double _destY;
        /// <summary>
        /// Used as a set; every stored value is null.
        /// </summary>
        private IDictionary<Flyer,object> _caughtFlyers = new Dictionary<Flyer,object>();
        private static double _reverseAccelMagnitude = 2;
        private static int _finalYVel = -8;
        private bool _floatMode;

        private Bubble(BBlast blast, double x, double y, double dx, double dy, double ax, double ay, double destX, double destY)
            : base(blast, GraphicsHolder.Instance.Bubble, x, y, dx, dy, ax, ay, BusterTypes.Bubble)
        {
            _destX = destX;
            _destY = destY;
        }

        public static Bubble MakeBubble(BBlast blast, double origX, double origY, double destX, double destY)
        {
            if (destY > origY - 20)
            {
                return null;
            }
            destX -= GraphicsHolder.Instance.Bubble.Width / 2;
            destY -= GraphicsHolder.Instance.Bubble.Height / 2;

            double xDelta = destX - origX;
            double yDelta = destY - origY;
            double angle = BBUtils.GetAngleBetween(origX, origY, destX, destY);
            
                //reverse the acceleration
            double reverseAccelX = -_reverseAccelMagnitude * Math.Cos(angle);
            double reverseAccelY = -_reverseAccelMagnitude * Math.Sin(angle);
                //Use distance formula with x and dx to derive normal, restful (dx) position
            double initDx = Math.Sqrt(Math.Abs(2 * reverseAccelX * xDelta));
            // initDx comes from v² = 2·a·d, the speed that falls to zero exactly at the target
            // under reverseAccelX. The square root makes it non-negative, so its sign is taken
            // from the direction here.
            if (destX < origX)
            {
                initDx *= -1;
            }
            // From v0² = vf² − 2·a·d, this is the upward speed that has slowed to _finalYVel on
            // reaching the target's height. For example, reverseAccelY 2 and yDelta −100 give
            // −√464 ≈ −21.5.
            double initDy = -Math.Sqrt(Math.Abs(_finalYVel * _finalYVel - 2 * reverseAccelY * yDelta));
            Bubble bubble = new Bubble(blast, origX, origY, initDx, initDy, reverseAccelX, reverseAccelY, destX, destY);
            blast.Projectiles.Add(bubble);
            return bubble;
        }

        public override void HandleCollision(Flyer flyer)
        {
            base.HandleCollision(flyer);
            if (flyer.BusterType == BusterTypes.Bubble && !_caughtFlyers.ContainsKey(flyer))
            {
                double angle = BBUtils.GetAngleBetween(flyer.X, flyer.Y, this.X, this.Y);
                flyer.Dx = flyer.Dy = flyer.Ax = flyer.Ay = 0;
                // Each contact moves the flyer 1.3 times the bubble's current speed toward it, so
                // it gains even on a moving bubble.
                double vTotal = BBUtils.Distance(0, 0, Dx, Dy) * 1.3;
                flyer.X += vTotal * Math.Cos(angle);
                flyer.Y += vTotal * Math.Sin(angle);
                double distance = BBUtils.Distance(flyer.X, flyer.Y, this.X, this.Y);

                // Scale is distance over three bubble widths, floored at 0.3. With a 60-pixel
                // bubble, 90 pixels away gives 0.5 and 15 pixels gives 0.3.
                flyer.Scale = distance / (3*this._image.Width);
                if (flyer.Scale < .3)
                {
                    flyer.Scale = .3;
                }
                if (distance < (this._image.Width / 2))
                {
                    _caughtFlyers[flyer] = null;
                    flyer.X = this.X + (_image.Width - flyer.Image.Width * flyer.Scale) / 2;
                    flyer.Y = this.Y + (_image.Height - flyer.Image.Height * flyer.Scale) / 2;
                    flyer.Dx = flyer.Dy = 0;
                }
            }
        }

        public override void Move()
        {
            double distanceFromDest = BBUtils.Distance(X, Y, _destX, _destY);
            base.Move();
            // Float mode starts on the first frame the bubble gets no closer to its target, and it
            // is never turned off.
            if (!_floatMode && BBUtils.Distance(X, Y, _destX, _destY) >= distanceFromDest)
            {
                _floatMode = true;
            }
            if (_floatMode)
            {
                Ax = Ay = 0;
                Dx = 0;
                Dy = _finalYVel;
            }
            foreach (KeyValuePair<Flyer, object> pair in _caughtFlyers)
            {
                pair.Key.X = this.X + (_image.Width - pair.Key.Image.Width * pair.Key.Scale) / 2;
                pair.Key.Y = this.Y + (_image.Height - pair.Key.Image.Height * pair.Key.Scale) / 2;
            }
            // Once the bubble is a full height above the top edge, every caught flyer still alive
            // is killed.
            if (this.Y < -GraphicsHolder.Instance.Bubble.Height)
            {
                foreach (Flyer flyer in _caughtFlyers.Keys)
                {
                    if (flyer.IsAlive)
                    {
                        flyer.Kill();
                    }
                }
            }
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
        }
    }
}

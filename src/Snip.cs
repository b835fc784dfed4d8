/*
 * Fires a fast straight-line projectile that cuts matching flyers in half. MakeSnip refuses
 * targets less than 20 pixels above the origin and otherwise launches at speed 50 toward the
 * target. HandleCollision kills a snip-type flyer and splits its image into two falling halves
 * kept in _leftHalves and _rightHalves. Move and Draw update these halves alongside the
 * projectile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class Snip : Projectile
    {
        private static double _speed = 50;

        private List<Entity> _leftHalves = new List<Entity>();
        private List<Entity> _rightHalves = new List<Entity>();

        private Snip(BBlast blast, double x, double y, double dx, double dy, double ax, double ay)
            : base(blast, GraphicsHolder.Instance.Snip, x, y, dx, dy, ax, ay, BusterTypes.Snip)
        {
        }

        public static Snip MakeSnip(BBlast blast, double origX, double origY, double destX, double destY)
        {
            if (destY > origY - 20)
            {
                return null;
            }
            // Offsets the aim by half the sprite so the snip's center heads for the target.
            destX -= GraphicsHolder.Instance.Snip.Width / 2;
            destY -= GraphicsHolder.Instance.Snip.Height / 2;

            double angle = BBUtils.GetAngleBetween(origX, origY, destX, destY);
            double vx = _speed * Math.Cos(angle);
            double vy = _speed * Math.Sin(angle);
                

            Snip snip = new Snip(blast, origX, origY, vx, vy, 0, 0);
            blast.Projectiles.Add(snip);
            return snip;
        }

        public override void HandleCollision(Flyer flyer)
        {
            // Flyers of other types pass through untouched; Sheltoon flyers get only the base
            // handling.
            if (flyer.BusterType != _busterType && flyer.BusterType != BusterTypes.Sheltoon)
            {
                return;
            }

            base.HandleCollision(flyer);
            if (flyer.BusterType == BusterTypes.Sheltoon)
            {
                return;
            }
            flyer.Kill();
            
            // Each half is a full-size bitmap with the other side transparent, so both can start
            // at the flyer's own position.
            Bitmap leftHalf = new Bitmap(flyer.Image.Width, flyer.Image.Height);
            Bitmap rightHalf = new Bitmap(flyer.Image.Width, flyer.Image.Height);
            // The cut sits 6 pixels right of center, so a 40-pixel-wide image gives columns 0 to
            // 25 to the left half.
            int halfPoint = flyer.Image.Width / 2 + 6;
            for (int i = 0; i < flyer.Image.Width; i++)
            {
                for (int j = 0; j < flyer.Image.Height; j++)
                {
                    Color p = flyer.Image.GetPixel(i, j);
                    if (i < halfPoint)
                    {
                        leftHalf.SetPixel(i, j, p);
                        rightHalf.SetPixel(i, j, BBColors.Transparent);
                    }
                    else
                    {
                        leftHalf.SetPixel(i, j, BBColors.Transparent);
                        rightHalf.SetPixel(i, j, p);
                    }
                }
            }

            // The halves drift apart sideways (left −4 to −1, right 1 to 4), start moving down at
            // 5 to 8, and accelerate downward by 3.
            _leftHalves.Add(new Entity(_blast, leftHalf, 
                flyer.X, flyer.Y, 
                BBUtils.RandomDouble(-4.0, -1.0), BBUtils.RandomDouble(5.0, 8.0), 0, 3));
            _rightHalves.Add(new Entity(_blast, rightHalf, 
                flyer.X, flyer.Y, 
                BBUtils.RandomDouble(1.0, 4.0), BBUtils.RandomDouble(5.0, 8.0), 0, 3));
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
            if (_leftHalves.Count > 0)
            {
                foreach (Entity leftHalf in _leftHalves)
                {
                    leftHalf.Draw(g);
                }
            }
            if (_rightHalves.Count > 0)
            {
                foreach (Entity rightHalf in _rightHalves)
                {
                    rightHalf.Draw(g);
                }
            }
        }

        public override void Move()
        {
            base.Move();
            if (_leftHalves.Count > 0)
            {
                foreach (Entity leftHalf in _leftHalves)
                {
                    leftHalf.Move();
                    if (leftHalf.IsAlive)
                    {
                        // Set after base.Move so the snip stays alive while any half is alive.
                        this.IsAlive = true;
                    }
                }
            }
            if (_rightHalves.Count > 0)
            {
                foreach (Entity rightHalf in _rightHalves)
                {
                    rightHalf.Move();
                    if (rightHalf.IsAlive)
                    {
                        this.IsAlive = true;
                    }
                }
            }
        }
    }
}

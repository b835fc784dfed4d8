/*
 * Models a weapon with an energy meter, with one subclass per projectile kind and a black-hole
 * weapon that runs its own effects. Energy starts full. CanFire checks there is enough for a shot,
 * Fire spends it, and Update regenerates it up to the maximum, with the blue bar's width tracking
 * energy in pixels. The projectile subclasses charge energy only when their factory accepts the
 * target. BlackHoleBuster always charges and keeps a list of holes that it updates, removes on
 * expiry and draws through DrawBlackHoles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class Buster
    {
        /// <summary>
        /// Also the bar's full width in pixels. Every subclass costs 100 per shot, so firing needs
        /// a completely full meter.
        /// </summary>
        private const float MAX_ENERGY = 100;
        private const int ENERGY_HEIGHT = 30;
        public double X, Y;
        private Rectangle _currentRect;
        private Rectangle _outlineRect;
        private BusterTypes _busterType;
        private float _curEnergy;
        private int _energyPerShot;
        private float _regenRate;
        protected BBlast _blast;

        public Buster(BBlast blast, BusterTypes busterType, int energyPerShot, float regenRate)
        {
            _blast = blast;
            _busterType = busterType;
            _curEnergy = MAX_ENERGY;
            _energyPerShot = energyPerShot;
            _regenRate = regenRate;

            X = 150;
            Y = 10;
            // Both bars sit at (150, 10); afterwards only _currentRect's width changes.
            _outlineRect = new Rectangle((int)X, (int)Y, Convert.ToInt32(MAX_ENERGY), ENERGY_HEIGHT);
            _currentRect = new Rectangle((int)X, (int)Y, Convert.ToInt32(_curEnergy), ENERGY_HEIGHT);
        }

        public BusterTypes BusterType
        {
            get { return _busterType; }
        }

        public bool CanFire()
        {
            if (_curEnergy - _energyPerShot >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does not consult CanFire, so the caller checks first; Convert.ToInt32 rounds energy to
        /// the nearest pixel.
        /// </summary>
        public virtual void Fire(double destX, double destY)
        {
            _curEnergy -= _energyPerShot;
            _currentRect.Width = Convert.ToInt32(_curEnergy);
        }

        public virtual void Draw(Graphics g)
        {
            g.DrawRectangle(Pens.Black, _outlineRect);
            g.FillRectangle(Brushes.Blue, _currentRect);
        }

        /// <summary>
        /// Regenerates by _regenRate per call. With StarBuster's 5, an empty meter needs 20 calls
        /// to refill; BlackHoleBuster's 3.2 needs about 32.
        /// </summary>
        public virtual void Update()
        {
            _curEnergy += _regenRate;
            if (_curEnergy > MAX_ENERGY)
            {
                _curEnergy = MAX_ENERGY;
            }
            _currentRect.Width = Convert.ToInt32(_curEnergy);
        }
    }

    public class StarBuster : Buster
    {
        public StarBuster(BBlast blast)
            : base(blast, BusterTypes.Star, 100, 5)
        {
            
        }

        public override void Fire(double destX, double destY)
        {
            // Energy is spent only when MakeStar accepts the target, so a refused shot costs
            // nothing; the other projectile busters follow the same pattern.
            if (Star.MakeStar(_blast, BBlast.DeveloperX, BBlast.DeveloperY, destX, destY) != null)
            {
                base.Fire(destX, destY);
            }
        }
    }
    
    public class SnipBuster : Buster
    {
        public SnipBuster(BBlast blast)
            : base(blast, BusterTypes.Snip, 100, 8)
        {

        }

        public override void Fire(double x, double y)
        {
            if (Snip.MakeSnip(_blast, BBlast.DeveloperX, BBlast.DeveloperY, x, y) != null)
            {
                base.Fire(x, y);
            }
        }
    }

    public class BubbleBuster : Buster
    {
        public BubbleBuster(BBlast blast)
            : base(blast, BusterTypes.Bubble, 100, 10)
        {

        }

        public override void Fire(double x, double y)
        {
            if (Bubble.MakeBubble(_blast, BBlast.DeveloperX, BBlast.DeveloperY, x, y) != null)
            {
                base.Fire(x, y);
            }
        }
    }

    public class AcidBuster : Buster
    {
        public AcidBuster(BBlast blast)
            : base(blast, BusterTypes.Acid, 100, 8)
        {

        }

        public override void Fire(double x, double y)
        {
            if (AcidBall.MakeAcidBall(_blast, BBlast.DeveloperX, BBlast.DeveloperY, x, y) != null)
            {
                base.Fire(x, y);
            }
        }
    }

    public class BlackHoleBuster : Buster
    {
        private List<BlackHole> _blackHoles = new List<BlackHole>();

        /// <summary>
        /// One black hole at a fired point. It grows from START_RADIUS to about END_RADIUS, sprays
        /// inward-flying particles from its rim, and pulls in black-hole-type flyers within
        /// SUCTION_RADIUS until LIFETIME has passed.
        /// </summary>
        private class BlackHole
        {
            public static long LIFETIME = 3400;
            public static double START_RADIUS = 15.0;
            public static double END_RADIUS = 45.0;
            public static double EXPAND_SPEED = 1.6;//pixels per frame
            public static long PARTICLE_DELAY = 5; //milliseconds
            public static double PARTICLE_SPEED = 3.0; //pixels per frame

            public static double SUCTION_RADIUS = 100.0;

            private double _x;
            private double _y;
            private double _radius;
            private List<BlackHoleParticle> _particles = new List<BlackHoleParticle>();
            private long _lastParticleSpawn;
            private BBlast _blast;
            private long _lifetime;
            private long _timeCreated;

            public BlackHole(BBlast blast, double x, double y)
            {
                _blast = blast;
                _x = x;
                _y = y;
                _radius = START_RADIUS;
                _timeCreated = BBUtils.CurTime();
                _lastParticleSpawn = BBUtils.CurTime();
                _lifetime = LIFETIME;
            }

            public double X
            {
                get { return _x; }
            }

            public double Y
            {
                get { return _y; }
            }

            public bool Update()
            {
                // Grows 1.6 per call while under 45, so from 15 it stops at 45.4 after 19 calls.
                if (_radius < END_RADIUS)
                {
                    _radius += EXPAND_SPEED;
                }
                // Spawns a burst when more than PARTICLE_DELAY has passed since the last one, but
                // not during the final 600 time units of the hole's life.
                if (BBUtils.TimeSince(_lastParticleSpawn) > PARTICLE_DELAY &&
                    BBUtils.TimeSince(_timeCreated) < _lifetime - 600)
                {
                    _lastParticleSpawn = BBUtils.CurTime();
                    SpawnParticle();
                }
                // Dead particles are collected and removed after the loop because a List cannot be
                // changed while it is being enumerated.
                List<BlackHoleParticle> toRemove = new List<BlackHoleParticle>();
                foreach(BlackHoleParticle particle in _particles)
                {
                    if (!particle.IsAlive)
                    {
                        toRemove.Add(particle);
                    }
                    else
                    {
                        particle.Move();
                    }
                }
                foreach (BlackHoleParticle particle in toRemove)
                {
                    _particles.Remove(particle);
                }
                foreach (Flyer flyer in _blast.Flyers)
                {
                    double distance = BBUtils.Distance(_x, _y, flyer.X, flyer.Y);
                    // Distance is measured to the flyer's X, Y. A caught flyer is stopped and
                    // shrunk in proportion to its distance, so 50 pixels gives scale 0.5. It is
                    // pulled 10 pixels toward the center per update and killed once within 5
                    // pixels.
                    if (flyer.BusterType == BusterTypes.BlackHole && distance < SUCTION_RADIUS)
                    {
                        double angle = BBUtils.GetAngleBetween(flyer.X, flyer.Y, _x, _y);
                        flyer.Scale = distance / SUCTION_RADIUS;
                        flyer.Stop();
                        flyer.X += 10 * Math.Cos(angle);
                        flyer.Y += 10 * Math.Sin(angle);
                        if (BBUtils.Distance(_x, _y, flyer.X, flyer.Y) < 5)
                        {
                            flyer.Kill();
                        }
                    }
                }
                // True tells BlackHoleBuster.Update to drop this hole.
                return BBUtils.TimeSince(_timeCreated) > _lifetime;
            }

            public void Draw(Graphics graphics)
            {
                foreach (BlackHoleParticle particle in _particles)
                {
                    particle.Draw(graphics);
                }
            }

            private void SpawnParticle()
            {
                for (int i = 0; i < 15; i++)
                {
                    double angle = BBUtils.RandomAngle();
                    double flyAngle = angle + Math.PI;
                    // Each of the 15 particles starts on the rim at a random angle and flies the
                    // opposite way, toward the center.
                    double x = _x + _radius * Math.Cos(angle);
                    double y = _y + _radius * Math.Sin(angle);
                    double dx = PARTICLE_SPEED * Math.Cos(flyAngle);
                    double dy = PARTICLE_SPEED * Math.Sin(flyAngle);
                    // Frames needed to reach the center, after which IsAlive turns false; radius
                    // 45 at speed 3 gives 15.
                    int frameLifetime = Convert.ToInt32(BBUtils.Distance(x, y, _x, _y) / PARTICLE_SPEED);

                    _particles.Add(new BlackHoleParticle(this, _blast, x, y, dx, dy, 0, 0, frameLifetime));
                }
            }

        }

        private class BlackHoleParticle : Entity
        {
            private BlackHole _blackHole;
            private int _frameLifetime;
            private int _numFramesAlive;

            public BlackHoleParticle(BlackHole blackHole, BBlast blast, double x, double y, double dx, double dy, double ax, double ay, int frameLifetime)
                : base(blast, GraphicsHolder.Instance.BlackHoleParticle, x, y, dx, dy, ax, ay)
            {
                _blackHole = blackHole;
                _frameLifetime = frameLifetime;
            }

            public override void Move()
            {
                base.Move();
                _numFramesAlive++;
            }

            public override void Draw(Graphics g)
            {
                // Particles shrink near the center: full size at END_RADIUS or farther, half size
                // at 22.5 pixels.
                double distanceFactor = Math.Min(1.0, BBUtils.Distance(X, Y, _blackHole.X, _blackHole.Y) / BlackHole.END_RADIUS);
                g.DrawImage(_image, (float)X, (float)Y, Convert.ToInt32((float)Width * distanceFactor), Convert.ToInt32((float)Height * distanceFactor));
            }

            public bool IsAlive
            {
                get { return _numFramesAlive < _frameLifetime; }
            }
        }

        public BlackHoleBuster(BBlast blast)
            : base(blast, BusterTypes.BlackHole, 100, 3.2f)
        {

        }

        public override void Fire(double x, double y)
        {
            // Unlike the projectile busters, this always takes the charge and places the hole
            // directly at the target point.
            base.Fire(x, y);
            _blackHoles.Add(new BlackHole(_blast, x, y));
        }

        public override void Update()
        {
            base.Update();

            List<BlackHole> toRemove = new List<BlackHole>();
            foreach (BlackHole blackHole in _blackHoles)
            {
                if (blackHole.Update())
                {
                    toRemove.Add(blackHole);
                }
            }
            foreach (BlackHole blackHole in toRemove)
            {
                _blackHoles.Remove(blackHole);
            }
        }

        public override void Draw(Graphics g)
        {
            base.Draw(g);
        }

        /// <summary>
        /// Kept apart from Draw, which draws only the energy meter.
        /// </summary>
        public void DrawBlackHoles(Graphics g)
        {
            foreach (BlackHole blackHole in _blackHoles)
            {
                blackHole.Draw(g);
            }
        }
    }
}

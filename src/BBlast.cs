using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RhinoMocks
{
    /// <summary>
    /// The game's window: it creates the game's parts, runs a frame every timer tick and paints
    /// them.
    /// </summary>
    public class BBlast : Form
    {
        /// <summary>
        /// Where shots leave from: the bottom centre, below every target.
        /// </summary>
        public static double DeveloperX = 512;
        public static double DeveloperY = 660;

        public List<Projectile> Projectiles = new List<Projectile>();
        public List<Flyer> Flyers = new List<Flyer>();
        public Random rand = new Random();
        public BBlastState State;
        public SpawnManager SpawnManager;
        public ScoreCard ScoreCard;
        public TextDisplayer TextDisplayer;
        public LevelDisplayer LevelDisplayer;
        public int FeatureTeamBugsToFix = 50;

        private Timer _timer = new Timer();

        public BBlast()
        {
            Text = "BBlast";
            ClientSize = new Size(1024, 700);
            DoubleBuffered = true;

            GraphicsHolder.Instance.Init();
            SpawnManager = new SpawnManager(this);
            ScoreCard = new ScoreCard(this);
            LevelDisplayer = new LevelDisplayer(this);
            TextDisplayer = new TextDisplayer(this);

            SpawnManager.StartNextLevel();
            LevelDisplayer.ShowNextLevel();
            State = BBlastState.LevelDisplay;

            _timer.Interval = 30;
            _timer.Tick += (sender, e) =>
            {
                Step(_timer.Interval / 1000f);
                Invalidate();
            };
            _timer.Start();
        }

        /// <summary>
        /// One frame of the game; dt is in seconds.
        /// </summary>
        public void Step(float dt)
        {
            if (State == BBlastState.LevelDisplay)
            {
                LevelDisplayer.Update(dt);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.White);
            LevelDisplayer.Draw(g);
        }
    }
}

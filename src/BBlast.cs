/*
 * Runs the game inside a Windows Forms window. The constructor builds every part, opens the first
 * sprint on its banner, then starts a 30 ms timer whose ticks call Step and repaint. Step
 * dispatches on State to the banner, to the playing frame in Play, or to the score card, and in
 * GameOver it only updates pop-up texts. Play moves, collides and removes flyers and projectiles,
 * charges each bug that gets past against the project, and ends the stage when SpawnManager's
 * count of bugs left reaches zero. Clicks fire the selected buster or dismiss the score card,
 * which leads on through StartNextStage; the wheel and number keys choose the buster.
 */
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
        /// <summary>
        /// The project's right edge, X plus Width, is the line a flyer must not reach; Play checks
        /// it every frame.
        /// </summary>
        private Project _project;
        private List<Buster> _busters = new List<Buster>();
        private BlackHoleBuster _blackHoleBuster;
        private BusterSelector _busterSelector = new BusterSelector();
        /// <summary>
        /// Holds the message of the exception that ended the game; it is drawn only once State is
        /// GameOver.
        /// </summary>
        private string _lossMessage;

        public BBlast()
        {
            Text = "BBlast";
            ClientSize = new Size(1024, 700);
            DoubleBuffered = true;

            // Prepared before the parts are built, since the project below takes its image from
            // the holder.
            GraphicsHolder.Instance.Init();
            SpawnManager = new SpawnManager(this);
            ScoreCard = new ScoreCard(this);
            LevelDisplayer = new LevelDisplayer(this);
            TextDisplayer = new TextDisplayer(this);
            // A clone, because chipping clears pixels in the project's own image.
            _project = new Project(this, BBUtils.CloneBitmap(GraphicsHolder.Instance.DealPlanning), 0, 0, 0, 0, 0, 0);
            _blackHoleBuster = new BlackHoleBuster(this);
            // One buster per selectable type, so CurrentBuster's Find gets that type's single
            // instance; the black hole one is also kept apart so its holes are drawn whichever
            // buster is selected.
            _busters.AddRange(new Buster[] { new StarBuster(this), new SnipBuster(this), new BubbleBuster(this), new AcidBuster(this), _blackHoleBuster });

            SpawnManager.StartNextLevel();
            LevelDisplayer.ShowNextLevel();
            State = BBlastState.LevelDisplay;

            _timer.Interval = 30;
            _timer.Tick += (sender, e) =>
            {
                // dt is the nominal tick, not measured time: 30 / 1000f gives 0.03 seconds
                // whatever the real gap between ticks.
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
            // Runs in every state, including the score card and game over, so pop-up texts still
            // time out there.
            TextDisplayer.Update();
            if (State == BBlastState.LevelDisplay)
            {
                LevelDisplayer.Update(dt);
                // Play begins on the frame after the banner reports it is done.
                if (!LevelDisplayer.IsActive)
                {
                    State = BBlastState.Playing;
                }
            }
            else if (State == BBlastState.FeatureTeam && LevelDisplayer.IsActive)
            {
                // The feature-team banner plays while State stays FeatureTeam; once it ends,
                // IsPlaying turns true and the same Play runs.
                LevelDisplayer.Update(dt);
            }
            else if (IsPlaying)
            {
                Play();
            }
            else if (IsShowingScoreCard)
            {
                ScoreCard.Update(dt);
            }
        }

        private bool IsPlaying
        {
            // True for a normal sprint, or for the feature-team stage once its banner has
            // finished.
            get { return State == BBlastState.Playing || (State == BBlastState.FeatureTeam && !LevelDisplayer.IsActive); }
        }

        private bool IsShowingScoreCard
        {
            get { return State == BBlastState.ScoreCard || State == BBlastState.FeatureTeamScore; }
        }

        private Buster CurrentBuster
        {
            // Looked up on each use, so a change of selection applies to the next click and paint.
            get { return _busters.Find(buster => buster.BusterType == _busterSelector.SelectedBuster); }
        }

        private void Play()
        {
            if (SpawnManager.BugsLeftInLevel > 0)
            {
                SpawnManager.Update();
            }

            // Copies, since a star adds shrapnel to Projectiles while it moves or collides.
            foreach (Flyer flyer in Flyers.ToArray())
            {
                flyer.Move();
            }
            foreach (Projectile projectile in Projectiles.ToArray())
            {
                projectile.Move();
            }
            // Every pair is tested, and both sides are checked alive first, so a flyer or
            // projectile that died earlier in this frame takes part in no further hit.
            foreach (Projectile projectile in Projectiles.ToArray())
            {
                foreach (Flyer flyer in Flyers.ToArray())
                {
                    if (projectile.IsAlive && flyer.IsAlive && HitBox(projectile).IntersectsWith(HitBox(flyer)))
                    {
                        projectile.HandleCollision(flyer);
                    }
                }
            }

            foreach (Flyer flyer in Flyers)
            {
                // X is the flyer's left edge, so a bug is stopped the moment that edge reaches the
                // project's right edge.
                if (flyer.IsAlive && flyer.X <= _project.X + _project.Width)
                {
                    // A bug that gets past in the feature-team stage leaves without a miss.
                    flyer.IsAlive = false;
                    if (State != BBlastState.FeatureTeam)
                    {
                        Miss(flyer);
                    }
                }
            }

            // RemoveAll returns how many it took out, so each dead flyer lowers the count once,
            // whether shot, passed or gone off screen: three removed in one frame take 3 off.
            SpawnManager.BugsLeftInLevel -= Flyers.RemoveAll(flyer => !flyer.IsAlive);
            Projectiles.RemoveAll(projectile => !projectile.IsAlive);

            foreach (Buster buster in _busters)
            {
                buster.Update();
            }
            _busterSelector.Update();
            _project.Update();

            // IsPlaying is asked again because Miss may have set GameOver during this frame, and a
            // lost game must not open a score card.
            if (IsPlaying && SpawnManager.BugsLeftInLevel == 0)
            {
                Flyers.Clear();
                Projectiles.Clear();
                // The kind of card records which stage ended; StartNextStage reads it to pick what
                // follows.
                State = State == BBlastState.Playing ? BBlastState.ScoreCard : BBlastState.FeatureTeamScore;
                ScoreCard.ShowScoreCard();
            }
        }

        /// <summary>
        /// After a dismissed score card comes the next sprint, or, after every third sprint's
        /// card, the feature-team stage.
        /// </summary>
        private void StartNextStage()
        {
            ScoreCard.Reset();
            // CurrentLevel is still the sprint just scored: after sprint 3's card, 3 % 3 is 0 and
            // the feature team follows; after the feature-team card, State is FeatureTeamScore, so
            // sprint 4 starts.
            if (State == BBlastState.ScoreCard && SpawnManager.CurrentLevel % 3 == 0)
            {
                SpawnManager.StartFeatureTeam();
                LevelDisplayer.StartFeatureTeam();
                State = BBlastState.FeatureTeam;
            }
            else
            {
                SpawnManager.StartNextLevel();
                LevelDisplayer.ShowNextLevel();
                State = BBlastState.LevelDisplay;
            }
        }

        /// <summary>
        /// A flyer that reaches the project is missed and chips a piece off it; the project throws
        /// once nothing is left, and that ends the game.
        /// </summary>
        private void Miss(Flyer flyer)
        {
            // Misses are counted by the flyer's type before the chip, so the miss that ends the
            // game is counted too.
            ScoreCard.CurrentScore.BugsMissed[flyer.BusterType]++;
            try
            {
                _project.ChipOffPiece();
            }
            catch (Exception e)
            {
                // The exception's message becomes the text shown over the game; with State at
                // GameOver, Step no longer moves anything.
                _lossMessage = e.Message;
                State = BBlastState.GameOver;
            }
        }

        private static RectangleF HitBox(Entity entity)
        {
            // An unrotated box from the top-left corner at the drawn, scaled size.
            return new RectangleF((float)entity.X, (float)entity.Y, (float)(entity.Width * entity.Scale), (float)(entity.Height * entity.Scale));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // While a card is up, clicks go to it and never fire; the stage moves on only once the
            // card reports itself done.
            if (IsShowingScoreCard)
            {
                ScoreCard.OnMouseClick();
                if (!ScoreCard.IsActive)
                {
                    StartNextStage();
                }
                return;
            }

            Buster buster = CurrentBuster;
            if (IsPlaying && buster.CanFire())
            {
                buster.Fire(e.X, e.Y);
                // A shot spends the whole bar, so a buster that can still fire made none.
                if (!buster.CanFire())
                {
                    ScoreCard.CurrentScore.ShotsFired[buster.BusterType]++;
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // A positive delta turns one way; anything else, including zero, turns the other.
            if (e.Delta > 0)
            {
                _busterSelector.ScrollLeft();
            }
            else
            {
                _busterSelector.ScrollRight();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D5)
            {
                // Keys D1 to D5 are consecutive, so D3 minus D1 is 2, which casts to Bubble.
                _busterSelector.SelectedBuster = (BusterTypes)(e.KeyCode - Keys.D1);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Later draws cover earlier ones: the project at the back, then flyers, shots, the
            // selector and texts, with the score card and the loss message on top.
            g.Clear(Color.White);
            _project.Draw(g);
            foreach (Flyer flyer in Flyers)
            {
                flyer.Draw(g);
            }
            foreach (Projectile projectile in Projectiles)
            {
                projectile.Draw(g);
            }
            // Black holes are drawn from the kept instance, so they show even when another buster
            // is selected.
            _blackHoleBuster.DrawBlackHoles(g);
            CurrentBuster.Draw(g);
            _busterSelector.Draw(g);
            g.DrawString("Project: " + _project.Health + "%", BBFonts.ScoreFont, Brushes.Black, 260, 14);
            TextDisplayer.Draw(g);
            LevelDisplayer.Draw(g);
            if (IsShowingScoreCard)
            {
                ScoreCard.Draw(g);
            }
            if (State == BBlastState.GameOver)
            {
                g.DrawString(_lossMessage, BBFonts.LevelFont, Brushes.Red, 512, 300, BBFonts.CenteredFormat);
            }
        }
    }
}

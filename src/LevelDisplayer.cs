/*
 * Shows a banner that drops in from above, eases to a stop, then adds a second line until 2.5 time
 * units have passed. ShowNextLevel and StartFeatureTeam reset it identically. Draw picks sprint or
 * feature-team text from the blast's state.
 */
using System.Drawing;

namespace RhinoMocks
{
    public class LevelDisplayer
    {
        private BBlast _blast;
        private bool _isActive;

        private float _levelY;
        private float _levelDy;
        private float _timeActive;

        public LevelDisplayer(BBlast blast)
        {
            _blast = blast;
            _isActive = true;
        }

        public void ShowNextLevel()
        {
            _isActive = true;
            _levelY = -100;
            // Falls at 400 per time unit, so from −100 it passes 150 after 0.625. It then loses
            // 1500 speed per unit and stops about 0.27 later.
            _levelDy = 400;
            _timeActive = 0;
        }

        public void StartFeatureTeam()
        {
            _isActive = true;
            _levelY = -100;
            _levelDy = 400;
            _timeActive = 0;
        }

        public void Update(float dt)
        {
            _timeActive += dt;

            // Once _levelDy reaches zero or below, the banner stays put and Draw adds the second
            // line.
            if (_levelDy > 0)
            {
                _levelY += dt * _levelDy;
                
                if (_levelY > 150)
                {
                    _levelDy -= dt * 1500;
                }
            }

            if (_timeActive > 2.5)
            {
                _isActive = false;
            }
        }

        public void Draw(Graphics graphics)
        {
            // The constructor leaves _levelDy at 0, so a banner shown before either reset sits at
            // y 0 with both lines.
            if (!_isActive)
            {
                return;
            }
            if (_blast.State == BBlastState.LevelDisplay)
            {
                graphics.DrawString("Sprint " + _blast.SpawnManager.CurrentLevel,
                    BBFonts.LevelFont, Brushes.Black, 562f, (float)_levelY, BBFonts.CenteredFormat);
                if (_levelDy <= 0)
                {
                    graphics.DrawString("Estimated Points: " + _blast.SpawnManager.BugsInLevel,
                        BBFonts.EstimatedPointsFont, Brushes.Black, 562f, (float)_levelY + 100, BBFonts.CenteredFormat);
                }
            }
            else
            {
                graphics.DrawString("Feature Team Testing",
                    BBFonts.LevelFont, Brushes.Black, 562f, (float)_levelY, BBFonts.CenteredFormat);
                if (_levelDy <= 0)
                {
                    graphics.DrawString("Fix " + _blast.FeatureTeamBugsToFix + " bugs for QA acceptance",
                        BBFonts.EstimatedPointsFont, Brushes.Black, 562f, (float)_levelY + 100, BBFonts.CenteredFormat);
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
        }
    }
}

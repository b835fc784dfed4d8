/*
 * Tracks per-sprint and whole-game bug statistics and turns them into the sprint score card.
 * ScoreSet counts kills, misses and shots per buster type, with the Sheltoon entry kept apart from
 * the bug totals. When ShowScoreCard runs in the ScoreCard state, ScoreCard adds the current
 * sprint's set into the overall set and the running salary; in the FeatureTeamScore state it works
 * out a fixed bonus instead. Draw then reveals the card row by row over time, and a click
 * dismisses it only after 1.5 seconds. Reset clears the sprint counts for the next level but keeps
 * the overall totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace RhinoMocks
{
    public class ScoreSet
    {
        /// <summary>
        /// Each dictionary holds a key for every BusterTypes value from construction on, so the
        /// indexers below always find their key.
        /// </summary>
        public Dictionary<BusterTypes, int> BugsKilled = new Dictionary<BusterTypes, int>();
        public Dictionary<BusterTypes, int> BugsMissed = new Dictionary<BusterTypes, int>();
        public Dictionary<BusterTypes, int> ShotsFired = new Dictionary<BusterTypes, int>();

        public ScoreSet()
        {
            Reset();
        }

        public void Reset()
        {
            foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
            {
                BugsKilled[busterType] = 0;
                BugsMissed[busterType] = 0;
                ShotsFired[busterType] = 0;
            }
        }

        /// <summary>
        /// This total and the missed and shots totals leave out the Sheltoon entry, which
        /// TotalSheltoons and TotalSheltoonsMissed report on their own.
        /// </summary>
        public int TotalBugsKilled
        {
            get
            {
                int total = 0;
                foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
                {
                    if (busterType == BusterTypes.Sheltoon)
                        continue;

                    total += BugsKilled[busterType];
                }
                return total;
            }
        }

        public int TotalBugsMissed
        {
            get
            {
                int total = 0;
                foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
                {
                    if (busterType == BusterTypes.Sheltoon)
                        continue;

                    total += BugsMissed[busterType];
                }
                return total;
            }

        }

        public int TotalSheltoons
        {
            get
            {
                return BugsKilled[BusterTypes.Sheltoon];
            }
        }

        public int TotalSheltoonsMissed
        {
            get
            {
                return BugsMissed[BusterTypes.Sheltoon];
            }
        }

        /// <summary>
        /// Because Sheltoon shots are excluded here, the Sheltoon ratios in BBRating divide by
        /// shots at ordinary bugs only.
        /// </summary>
        public int TotalShotsFired
        {
            get
            {
                int total = 0;
                foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
                {
                    if (busterType == BusterTypes.Sheltoon)
                        continue;

                    total += ShotsFired[busterType];
                }
                return total;
            }
        }

        /// <summary>
        /// Builds a fresh set from per-type sums and changes neither operand. A += therefore
        /// replaces the left-hand reference with the new object.
        /// </summary>
        public static ScoreSet operator+ (ScoreSet s1, ScoreSet s2)
        {
            ScoreSet newScore = new ScoreSet();
            foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
            {
                newScore.BugsKilled[busterType] = s1.BugsKilled[busterType] + s2.BugsKilled[busterType];
                newScore.BugsMissed[busterType] = s1.BugsMissed[busterType] + s2.BugsMissed[busterType];
                newScore.ShotsFired[busterType] = s1.ShotsFired[busterType] + s2.ShotsFired[busterType];
            }
            return newScore;
        }
    }

    public class ScoreCard
    {
        /// <summary>
        /// Points per counted event on the card; the negative values lower the sprint raise.
        /// </summary>
        public static int SCORE_PER_FIXED_BUG = 100;
        public static int SCORE_PER_UNFIXED_BUG = -30;
        public static int SCORE_PER_SHELTOON = 600;
        public static int SCORE_PER_SHELTOON_MISSED = -300;
        public static int SCORE_PER_RATING = 16;

        private bool _isActive;
        private BBlast _bblast;
        private long _timeStarted;
        private int _drawY;

        private ScoreSet _currentLevelScoreSet;
        private ScoreSet _overallScoreSet;
        private int _scoreThisSprint;
        private int _totalScore;
        private double _totalBBRating;
        
        private int _scoreFromBugsKilled;
        private int _scoreFromBugsMissed;
        private int _scoreFromSheltoonsKilled;
        private int _scoreFromSheltoonsMissed;
        private int _scoreFromRating;
        /// <summary>
        /// Fix-per-attempt weights: Star counts 5 and the other busters 7, so accurate Star shots
        /// lift the rating less.
        /// </summary>
        private Dictionary<BusterTypes, double> _busterCoefficients = new Dictionary<BusterTypes, double>();

        private int _featureTeamScore;
        
        public ScoreCard(BBlast bblast)
        {
            _bblast = bblast;
            _currentLevelScoreSet = new ScoreSet();
            _overallScoreSet = new ScoreSet();
            _busterCoefficients[BusterTypes.Acid] = 7;
            _busterCoefficients[BusterTypes.BlackHole] = 7;
            _busterCoefficients[BusterTypes.Bubble] = 7;
            _busterCoefficients[BusterTypes.Snip] = 7;
            _busterCoefficients[BusterTypes.Star] = 5;
        }

        public ScoreSet CurrentScore
        {
            get
            {
                return _currentLevelScoreSet;
            }
        }

        /// <summary>
        /// Combines four terms, averages them over 6 and scales by 100. Worked example: 8 fixed and
        /// 2 unfixed give t_ratio 0.8, so (80 - 30) / 20 = 2.5. A weighted fix rate of 3 or less
        /// gives 0, and no Sheltoons give 0 and 2.375. The result is (2.5 + 0 + 0 + 2.375) / 6 ×
        /// 100 = 81.25.
        /// </summary>
        public double BBRating
        {
            get
            {
                // With no bugs fixed or missed this is 0/0, which is NaN. That makes the whole
                // rating NaN, and the getter then returns 0.
                double t_ratio = (double)_currentLevelScoreSet.TotalBugsKilled / (double)(_currentLevelScoreSet.TotalBugsKilled
                    + _currentLevelScoreSet.TotalBugsMissed);
                double s_ratio = (double)_currentLevelScoreSet.TotalSheltoons/ (double)_currentLevelScoreSet.TotalShotsFired;
                double m_ratio = (double)_currentLevelScoreSet.TotalSheltoonsMissed / (double)_currentLevelScoreSet.TotalShotsFired;
                // Rates under 3 are lifted to 3, so the fix-per-attempt term never goes negative.
                double t_ratio2 = Math.Max(3, GetWeightedFixPerAttempt());

                // With zero shots and zero Sheltoons these ratios are NaN. Falling back to 0 keeps
                // them from turning the whole rating into NaN.
                if (double.IsNaN(m_ratio))
                {
                    m_ratio = 0;
                }

                if (double.IsNaN(s_ratio))
                    s_ratio = 0;

                double t_response_ratio = (t_ratio*100 - 30)/20;
                double ftpa_response_ratio = (t_ratio2 - 3)*0.25;
                double s_response_ratio = s_ratio * 20;
                double m_response_ratio = (2.375 - (m_ratio * 25));

                double rating = ((t_response_ratio + ftpa_response_ratio + s_response_ratio + m_response_ratio)/6) * 100;

                if (!double.IsNaN(rating))
                    return rating;
                return 0;
            }
        }

        /// <summary>
        /// Averages kills per shot, times each type's weight, over the non-Sheltoon types that
        /// yield a number. A type with no shots and no kills gives 0/0, which is NaN, and is left
        /// out of both the sum and the count. Example: Star 4 of 5 gives 0.8 × 5 = 4 and Acid 3 of
        /// 3 gives 7, so (4 + 7) / 2 = 5.5.
        /// </summary>
        private double GetWeightedFixPerAttempt()
        {
            double weightedRatio = 0;
            int numBusters=0;
            double fixPerAttemptForBuster;

            foreach (BusterTypes busterType in Enum.GetValues(typeof(BusterTypes)))
            {
                if (busterType == BusterTypes.Sheltoon)
                    continue;
                fixPerAttemptForBuster = (double)_currentLevelScoreSet.BugsKilled[busterType] / (double)_currentLevelScoreSet.ShotsFired[busterType];
                if (!double.IsNaN(fixPerAttemptForBuster))
                {
                    weightedRatio += fixPerAttemptForBuster * _busterCoefficients[busterType];
                    numBusters++;
                }
            }
            if (numBusters == 0)
                return 0;

            return weightedRatio / numBusters;
        }

        public double TotalBBRating
        {
            get
            {
                return _totalBBRating;
            }
        }

        public int TotalScore
        {
            get
            {
                return _totalScore;
            }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        public void Reset()
        {
            _currentLevelScoreSet.Reset();
            _scoreThisSprint = 0;
        }

        /// <summary>
        /// Each call in the ScoreCard state adds the sprint into the totals again. It belongs once
        /// per finished sprint, after that sprint's counts are complete and before Reset clears
        /// them.
        /// </summary>
        public void ShowScoreCard()
        {
            _isActive = true;
            // The show time drives both the staged reveal in Draw and the click delay in
            // OnMouseClick.
            _timeStarted = BBUtils.CurTime();
            if (_bblast.State == BBlastState.ScoreCard)
            {
                _scoreFromBugsKilled = CurrentScore.TotalBugsKilled * SCORE_PER_FIXED_BUG;
                _scoreFromBugsMissed = CurrentScore.TotalBugsMissed * SCORE_PER_UNFIXED_BUG;
                _scoreFromSheltoonsKilled = CurrentScore.TotalSheltoons * SCORE_PER_SHELTOON;
                _scoreFromSheltoonsMissed = CurrentScore.TotalSheltoonsMissed * SCORE_PER_SHELTOON_MISSED;
                // The cast applies to BBRating before the multiply, so 81.25 becomes 81, and 81 ×
                // 16 = 1296.
                _scoreFromRating = (int)BBRating * SCORE_PER_RATING;
                // Keeps a running mean over levels. With CurrentLevel 3, a previous mean of 60 and
                // a rating of 90 this sprint: ((60 × 2) + 90) / 3 = 70.
                _totalBBRating = ((_totalBBRating * (_bblast.SpawnManager.CurrentLevel - 1)) + BBRating) / _bblast.SpawnManager.CurrentLevel;
                _scoreThisSprint = _scoreFromBugsKilled + _scoreFromBugsMissed + _scoreFromSheltoonsKilled + _scoreFromSheltoonsMissed + _scoreFromRating;
                _totalScore += _scoreThisSprint;
                // Replaces the overall set with a new summed object, so the Overall column
                // includes this sprint.
                _overallScoreSet += CurrentScore;
            }
            else if (_bblast.State == BBlastState.FeatureTeamScore)
            {
                // The bonus is 20 per required bug only when kills reach the requirement.
                // Otherwise it is 0, which the drawing code shows as a rejected build.
                _featureTeamScore = CurrentScore.TotalBugsKilled >= _bblast.FeatureTeamBugsToFix 
                    ? (_bblast.FeatureTeamBugsToFix * 20) 
                    : 0;
            }
        }

        public void Update(float dt)
        {
        }

        /// <summary>
        /// Clicks within 1500 ms of the card appearing are ignored, so it stays up at least that
        /// long.
        /// </summary>
        public void OnMouseClick()
        {
            if ((BBUtils.CurTime() - _timeStarted) > 1500)
                _isActive = false;
        }

        public void Draw(Graphics g)
        {
            if (_bblast.State == BBlastState.ScoreCard)
            {
                DrawScoreCard(g);
            }
            else
            {
                DrawFeatureTeamScoreCard(g);
            }

            // Blinks the prompt: it is visible for 300 ms of every 500 ms cycle.
            if (BBUtils.CurTime() % 500 < 300)
                g.DrawString("Click To Continue", BBFonts.ScoreFont, Brushes.Black, 512, 600, BBFonts.CenteredFormat);
        }

        private void DrawFeatureTeamScoreCard(Graphics g)
        {
            _drawY = 230;
            if ((BBUtils.CurTime() - _timeStarted) > 100)
            {
                if (_featureTeamScore == 0)
                {

                    g.DrawString(String.Format("No Time Remaining!"), BBFonts.EstimatedPointsFont, Brushes.Black, 562, 100, BBFonts.CenteredFormat);
                    g.DrawString(String.Format("QA did not accept the build."), BBFonts.EstimatedPointsFont, Brushes.Black, 562, 200, BBFonts.CenteredFormat);
                }
                else
                {
                    g.DrawString(String.Format("QA Has Accepted The Build!"), BBFonts.EstimatedPointsFont, Brushes.Black, 562, 100, BBFonts.CenteredFormat);
                    g.DrawString(String.Format("Bonus: " + _featureTeamScore), BBFonts.EstimatedPointsFont, Brushes.Black, 562, 200, BBFonts.CenteredFormat);
                }
            }

        }
        private void DrawScoreCard(Graphics g)
        {
            // _drawY restarts every frame. DrawStat and the last two rows advance it, so the rows
            // must be drawn in this order to stack correctly.
            _drawY = 230;

            // Each row appears 100 ms after the previous one, counted from ShowScoreCard, giving a
            // staged reveal.
            if ((BBUtils.CurTime() - _timeStarted) > 100)
            {
                g.DrawString(String.Format("Sprint {0} Complete!", _bblast.SpawnManager.CurrentLevel), BBFonts.LevelFont, Brushes.Black, 542, 100, BBFonts.CenteredFormat);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 200)
            {
                g.DrawString("                   Overall                This Sprint            Raise", BBFonts.ScoreFont, Brushes.Black, 380, 195);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 300)
            {
                DrawStat(g, "Fixed bugs:", _overallScoreSet.TotalBugsKilled, _currentLevelScoreSet.TotalBugsKilled, _scoreFromBugsKilled);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 400)
            {
                DrawStat(g, "Unfixed bugs:", _overallScoreSet.TotalBugsMissed, _currentLevelScoreSet.TotalBugsMissed, _scoreFromBugsMissed);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 500)
            {
                DrawStat(g, "Sheltoons dealt with:", _overallScoreSet.TotalSheltoons, _currentLevelScoreSet.TotalSheltoons, _scoreFromSheltoonsKilled);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 600)
            {
                DrawStat(g, "Unhandled Sheltoons :", _overallScoreSet.TotalSheltoonsMissed, _currentLevelScoreSet.TotalSheltoonsMissed, _scoreFromSheltoonsMissed);
            }

            // This row shares the 600 ms threshold with the row above, so the two appear together.
            if ((BBUtils.CurTime() - _timeStarted) > 600)
            {
                DrawStat(g, "BB Rating :", (int)TotalBBRating, (int)BBRating, _scoreFromRating);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 700)
            {
                _drawY += 30;
                g.DrawString(String.Format("Sprint {0} raise: ", _bblast.SpawnManager.CurrentLevel), BBFonts.ScoreFont, Brushes.Black, 245, _drawY);
                DrawInt(g, _scoreThisSprint, 795, true, true);
            }

            if ((BBUtils.CurTime() - _timeStarted) > 800)
            {
                _drawY += 40;
                g.DrawString("Salary: ", BBFonts.ScoreFont, Brushes.Black, 245, _drawY);
                DrawInt(g, _totalScore, 795, false, true);

            }
        }

        /// <summary>
        /// Draws one row: the label, the overall count, this sprint's count and the score
        /// contribution as signed currency. It then moves 40 px down for the next row.
        /// </summary>
        private void DrawStat(Graphics g, string stat, int overall, int thisLevel, int score)
        {
            g.DrawString(stat, BBFonts.ScoreFont, Brushes.Black, 245, _drawY);
            DrawInt(g, overall, 515, false, false);
            DrawInt(g, thisLevel, 665, false, false);
            DrawInt(g, score, 795, true, true);

            _drawY += 40;
        }

        /// <summary>
        /// Formats a number in a column centred at x. With showSign, negatives are red and
        /// positives green, while zero stays black. With showAsCurrency the value uses the current
        /// culture's currency format with two decimals; otherwise it is plain digits.
        /// </summary>
        private void DrawInt(Graphics g, int i, int x, bool showSign, bool showAsCurrency)
        {
            string t_s = i.ToString();
            Brush brush = Brushes.Black;
            
            if (i < 0)
            {
                if (showSign)
                {
                    brush = Brushes.Red;
                }
                if (showAsCurrency)
                {
                    t_s = String.Format("{0:C2}", i);
                }
            }

            if (i > 0)
            {
                if (showSign && i > 0)
                {
                    brush = Brushes.Green;
                }
                if (showAsCurrency)
                {
                    t_s = String.Format("{0:C2}", i);
                }

            }
            else if (showAsCurrency)
            {
                t_s = String.Format("{0:C2}", i);
            }
                
            g.DrawString(t_s, BBFonts.ScoreFont, brush, x, _drawY, BBFonts.CenteredFormat);
        }

    }
}

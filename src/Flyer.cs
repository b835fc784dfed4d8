/*
 * A flyer is one bug, or a Sheltoon, tagged with the buster type that deals with it. Kill adds to
 * the score card's fixed count for that type and spawns a score pop-up at the flyer's position.
 */
using System.Drawing;

namespace RhinoMocks
{
    public class Flyer : Entity
    {
        private BusterTypes _busterType;
        private bool _isBeingAcidified;

        public Flyer(BBlast blast, Bitmap image, double x, double y, double dx, double dy, double ax, double ay, BusterTypes busterType)
            : base(blast, image, x, y, dx, dy, ax, ay)
        {
            _busterType = busterType;
        }

        public BusterTypes BusterType
        {
            get { return _busterType; }
        }

        public bool IsBeingAcidified
        {
            get { return _isBeingAcidified; }
            set { _isBeingAcidified = value; }
        }

        /// <summary>
        /// Counts the kill and pops its score up where it happened; a flyer already dead is not
        /// counted again.
        /// </summary>
        public override void Kill()
        {
            if (_isAlive)
            {
                // Counted by type, so a Sheltoon lands in its own entry rather than among the
                // bugs.
                _blast.ScoreCard.CurrentScore.BugsKilled[_busterType]++;
                if (_busterType == BusterTypes.Sheltoon)
                {
                    _blast.TextDisplayer.SpawnText(ScoreCard.SCORE_PER_SHELTOON.ToString(), X, Y, TextType.Sheltoon);
                }
                else
                {
                    _blast.TextDisplayer.SpawnText(ScoreCard.SCORE_PER_FIXED_BUG.ToString(), X, Y, TextType.Number);
                }
            }
            // Runs even for a flyer already dead, which only sets the flag again.
            base.Kill();
        }
    }
}

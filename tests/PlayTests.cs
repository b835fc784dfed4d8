/*
 * xUnit tests play short scenes on a TestBlast, using its helpers to press keys, turn the wheel,
 * click, place flyers and run frames, then check the bugs, shots and counts. Shots leave from the
 * bottom centre, so a click at (500, 450) aims up through a flyer placed near (485, 440). Some
 * tests read private fields by reflection, so renaming those fields breaks them.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RhinoMocks;
using Xunit;

namespace BBlastTests
{
    public class PlayTests
    {
        /// <summary>
        /// The buster whose icon stands at the front of the selector's ring, lowest on screen.
        /// </summary>
        private static BusterTypes FrontBuster(TestBlast blast)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The selector and its options are private, so their fields are read by name; the
            // option with the largest Y is the front of the ring.
            object selector = typeof(BBlast).GetField("_busterSelector", flags).GetValue(blast);
            IEnumerable options = (IEnumerable)selector.GetType().GetField("_busterOptions", flags).GetValue(selector);
            object front = options.Cast<object>().OrderBy(option => (int)option.GetType().GetProperty("Y").GetValue(option)).Last();
            return (BusterTypes)front.GetType().GetField("_busterType", flags).GetValue(front);
        }

        [Fact]
        public void BugsComeInFromTheRight()
        {
            using (TestBlast blast = new TestBlast())
            {
                // One frame is enough for the first wave to put its single bug near the right
                // edge, heading left.
                blast.Step(0.03f);

                Flyer bug = Assert.Single(blast.Flyers);
                Assert.True(bug.X > 900 && bug.X < blast.Width);
                Assert.True(bug.Dx < 0);
            }
        }

        [Fact]
        public void KeysAndWheelChooseTheBusterThatFires()
        {
            using (TestBlast blast = new TestBlast())
            {
                ScoreSet score = blast.ScoreCard.CurrentScore;

                blast.Press(Keys.D2);
                // The frames let the selector's ring turn before its front is checked.
                blast.Frames(5);
                Assert.Equal(BusterTypes.Snip, FrontBuster(blast));
                blast.ClickAt(500, 300);
                // A negative delta moves the selection from Snip to Bubble, as the counts below
                // confirm.
                blast.Wheel(-120);
                blast.Frames(5);
                blast.ClickAt(500, 300);
                blast.Press(Keys.D5);
                blast.Frames(10);
                Assert.Equal(BusterTypes.BlackHole, FrontBuster(blast));
                blast.ClickAt(500, 300);

                Assert.Equal(1, score.ShotsFired[BusterTypes.Snip]);
                Assert.Equal(1, score.ShotsFired[BusterTypes.Bubble]);
                Assert.Equal(1, score.ShotsFired[BusterTypes.BlackHole]);
                // One shot of each of three types, so the total is 3.
                Assert.Equal(3, score.TotalShotsFired);
            }
        }

        [Theory]
        [InlineData(Keys.D1, BusterTypes.Star)]
        [InlineData(Keys.D2, BusterTypes.Snip)]
        [InlineData(Keys.D3, BusterTypes.Bubble)]
        [InlineData(Keys.D4, BusterTypes.Acid)]
        [InlineData(Keys.D5, BusterTypes.BlackHole)]
        public void EachBusterFixesBugsOfItsColour(Keys key, BusterTypes type)
        {
            using (TestBlast blast = new TestBlast())
            {
                blast.Press(key);
                blast.Frames(10);
                // Placed on the line from the shooting point to the click, so the shot meets the
                // bug.
                Flyer bug = blast.Place(type, 485, 440);
                blast.ClickAt(500, 450);

                int frames = 0;
                // Up to 200 frames, for slow shots; the count stops the loop if the bug never
                // dies.
                while (bug.IsAlive && frames++ < 200)
                {
                    blast.Frames(1);
                }

                Assert.False(bug.IsAlive);
                Assert.Equal(1, blast.ScoreCard.CurrentScore.BugsKilled[type]);
                Assert.Equal(0, blast.ScoreCard.CurrentScore.TotalBugsMissed);
                // Bubble carries its bug up out of the window, and the black hole leaves its bug
                // shrunk.
                if (type == BusterTypes.Bubble)
                {
                    Assert.True(bug.Y < 0);
                }
                if (type == BusterTypes.BlackHole)
                {
                    Assert.True(bug.Scale < 1);
                }
            }
        }

        [Fact]
        public void AShotPassesABugOfAnotherColour()
        {
            using (TestBlast blast = new TestBlast())
            {
                // Nothing was selected, so this is a star shot, which passes a Snip bug.
                Flyer bug = blast.Place(BusterTypes.Snip, 485, 440);
                blast.ClickAt(500, 450);
                blast.Frames(60);

                Assert.True(bug.IsAlive);
                Assert.Equal(0, blast.ScoreCard.CurrentScore.TotalBugsKilled);
            }
        }

        [Fact]
        public void AnyShotDealsWithASheltoonAndRicochets()
        {
            using (TestBlast blast = new TestBlast())
            {
                blast.Press(Keys.D2);
                blast.Frames(5);
                Flyer sheltoon = blast.Place(BusterTypes.Sheltoon, 480, 435);
                blast.ClickAt(500, 450);
                Projectile snip = blast.Projectiles.Single();
                blast.Frames(5);

                Assert.False(sheltoon.IsAlive);
                Assert.Equal(1, blast.ScoreCard.CurrentScore.TotalSheltoons);
                // The snip left upward with negative Dy; after the ricochet it points down.
                Assert.True(snip.Dy > 0);
            }
        }

        [Fact]
        public void NoShotLeavesUntilTheEnergyBarRefills()
        {
            using (TestBlast blast = new TestBlast())
            {
                blast.ClickAt(500, 300);
                // The first shot spends the bar, so the second click fires nothing; 20 frames
                // refill it.
                blast.ClickAt(500, 300);
                Assert.Equal(1, blast.ScoreCard.CurrentScore.ShotsFired[BusterTypes.Star]);

                blast.Frames(20);
                blast.ClickAt(500, 300);
                Assert.Equal(2, blast.ScoreCard.CurrentScore.ShotsFired[BusterTypes.Star]);
            }
        }

        [Fact]
        public void ABugThatGetsPastChipsTheProject()
        {
            using (TestBlast blast = new TestBlast())
            {
                int health = blast.Project.Health;
                // Placed on the project's reach line, so one frame makes it a miss.
                Flyer bug = blast.Place(BusterTypes.Acid, 110, 200);
                blast.Frames(1);

                Assert.False(bug.IsAlive);
                Assert.Equal(1, blast.ScoreCard.CurrentScore.BugsMissed[BusterTypes.Acid]);
                Assert.Equal(0, blast.ScoreCard.CurrentScore.TotalBugsKilled);
                Assert.True(blast.Project.Health < health);
            }
        }

        [Fact]
        public void TheGameIsLostWhenNothingIsLeftOfTheProject()
        {
            using (TestBlast blast = new TestBlast())
            {
                for (int i = 0; i < 101; i++)
                {
                    // Enough bugs past the reach line to wear the project away in a single frame.
                    blast.Place(BusterTypes.Star, 50, 200);
                }
                blast.Frames(1);
                Assert.Equal(BBlastState.GameOver, blast.State);
                Assert.Equal(0, blast.Project.Health);

                Flyer bug = blast.Place(BusterTypes.Star, 600, 200);
                bug.Dx = -5;
                // In GameOver, Step moves nothing, so X stays at 600 despite a Dx of -5.
                blast.Frames(1);
                Assert.Equal(600, bug.X);
            }
        }
    }
}

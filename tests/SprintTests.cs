/*
 * xUnit tests walk through the sprint cycle: a stage ends, its score card appears, a click after
 * the card's delay dismisses it, and the next sprint or the feature-team stage begins. EndStage
 * ends a stage by zeroing the count of bugs left, and Dismiss sleeps in real time because the
 * card's delay runs on the clock rather than on frames, so these tests take seconds.
 */
using System.Collections;
using System.Reflection;
using System.Threading;
using RhinoMocks;
using Xunit;

namespace BBlastTests
{
    public class SprintTests
    {
        private static void EndStage(TestBlast blast)
        {
            // With no bugs left, the next playing frame clears the lists and opens the card.
            blast.SpawnManager.BugsLeftInLevel = 0;
            blast.Frames(1);
        }

        /// <summary>
        /// Waits out the time in which the score card ignores clicks, then clicks it away.
        /// </summary>
        private static void Dismiss(TestBlast blast)
        {
            // Longer than the card's click delay; frames alone would not pass it.
            Thread.Sleep(1600);
            blast.ClickAt(500, 300);
        }

        [Fact]
        public void ASprintEndsOnAScoreCardOfItsCounts()
        {
            using (TestBlast blast = new TestBlast())
            {
                // Two bugs left: one is killed and so fixed, one is placed past the reach line and
                // missed, and the frame that removes both brings the count to 0.
                blast.SpawnManager.BugsLeftInLevel = 2;
                blast.ClickAt(500, 300);
                blast.Place(BusterTypes.Star, 600, 100).Kill();
                blast.Place(BusterTypes.Snip, 100, 100);
                blast.Frames(1);

                Assert.Equal(BBlastState.ScoreCard, blast.State);
                Assert.True(blast.ScoreCard.IsActive);
                Assert.Empty(blast.Flyers);
                Assert.Empty(blast.Projectiles);
                // 1 fixed (100), 1 unfixed (-30), and a rating of 64 (1 of 2 fixed, one star shot
                // that fixed one) at 16 each.
                Assert.Equal(64, (int)blast.ScoreCard.BBRating);
                Assert.Equal(1094, blast.ScoreCard.TotalScore);

                // The last fix's pop-up times out while the card is up.
                Thread.Sleep(900);
                // A frame on the card still updates the pop-ups.
                blast.Step(0.03f);
                FieldInfo texts = typeof(TextDisplayer).GetField("_texts", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Empty((IList)texts.GetValue(blast.TextDisplayer));
            }
        }

        [Fact]
        public void TheScoreCardTakesAClickAfterItsDelayAndTheNextSprintStarts()
        {
            using (TestBlast blast = new TestBlast())
            {
                // The pause between waves is private, so it is read by reflection to compare
                // across sprints.
                FieldInfo waveSpawnInterval = typeof(SpawnManager).GetField("_waveSpawnInterval", BindingFlags.NonPublic | BindingFlags.Instance);
                long pause = (long)waveSpawnInterval.GetValue(blast.SpawnManager);
                EndStage(blast);
                // Too early: the card ignores this click and stays up.
                blast.ClickAt(500, 300);
                Assert.Equal(BBlastState.ScoreCard, blast.State);

                Dismiss(blast);
                Assert.Equal(BBlastState.LevelDisplay, blast.State);
                // Sprint 2 has 19 bugs where sprint 1 had 17, and the reset card starts with no
                // shots.
                Assert.Equal(2, blast.SpawnManager.CurrentLevel);
                Assert.Equal(19, blast.SpawnManager.BugsInLevel);
                // The pause between waves grows by 15% a sprint.
                Assert.Equal((long)(pause * 1.15), (long)waveSpawnInterval.GetValue(blast.SpawnManager));
                Assert.Equal(0, blast.ScoreCard.CurrentScore.TotalShotsFired);

                // One 3-second step runs the banner to its end at once.
                blast.Step(3f);
                Assert.Equal(BBlastState.Playing, blast.State);
            }
        }

        [Fact]
        public void TheFeatureTeamStageFollowsEveryThirdSprint()
        {
            using (TestBlast blast = new TestBlast())
            {
                // After the third sprint's card, 3 % 3 is 0, so the feature team follows instead
                // of sprint 4.
                for (int sprint = 1; sprint <= 3; sprint++)
                {
                    EndStage(blast);
                    Dismiss(blast);
                    blast.Step(3f);
                }
                Assert.Equal(BBlastState.FeatureTeam, blast.State);
                Assert.Equal(3, blast.SpawnManager.CurrentLevel);
                // The feature team brings 200 bugs and keeps the sprint number at 3.
                Assert.Equal(200, blast.SpawnManager.BugsLeftInLevel);

                // A bug that gets past in this stage chips nothing and is not missed.
                int health = blast.Project.Health;
                blast.Place(BusterTypes.Star, 100, 100);
                blast.Frames(1);
                Assert.Equal(0, blast.ScoreCard.CurrentScore.TotalBugsMissed);
                Assert.Equal(health, blast.Project.Health);

                EndStage(blast);
                // Its card is the feature-team kind, and dismissing it starts sprint 4.
                Assert.Equal(BBlastState.FeatureTeamScore, blast.State);
                Dismiss(blast);
                Assert.Equal(BBlastState.LevelDisplay, blast.State);
                Assert.Equal(4, blast.SpawnManager.CurrentLevel);
            }
        }

        [Theory]
        [InlineData(50, 1000)]
        [InlineData(49, 0)]
        public void QAAcceptsTheBuildOnlyWhenFiftyBugsWereFixed(int fixes, int bonus)
        {
            using (TestBlast blast = new TestBlast())
            {
                // Sets the stage directly, without a card or banner before it.
                blast.State = BBlastState.FeatureTeam;
                blast.SpawnManager.StartFeatureTeam();
                for (int i = 0; i < fixes; i++)
                {
                    // Each kill counts a fix; the next frame clears the dead flyers.
                    blast.Place(BusterTypes.Acid, 600, 100).Kill();
                }
                blast.Frames(1);
                EndStage(blast);

                Assert.Equal(BBlastState.FeatureTeamScore, blast.State);
                FieldInfo featureTeamScore = typeof(ScoreCard).GetField("_featureTeamScore", BindingFlags.NonPublic | BindingFlags.Instance);
                // The bonus is private: 1000 for 50 fixes, 0 for 49.
                Assert.Equal(bonus, featureTeamScore.GetValue(blast.ScoreCard));
            }
        }
    }
}

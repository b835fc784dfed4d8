using RhinoMocks;
using Xunit;

namespace BBlastTests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheFirstSprintBanner()
        {
            using (BBlast blast = new BBlast())
            {
                // About 1.5 s of frames: the banner has dropped and stopped, but not yet gone.
                for (int i = 0; i < 50; i++)
                {
                    blast.Step(0.03f);
                }

                Assert.Equal(BBlastState.LevelDisplay, blast.State);
                Assert.True(blast.LevelDisplayer.IsActive);
                Assert.Equal(1, blast.SpawnManager.CurrentLevel);
                Assert.Equal(17, blast.SpawnManager.BugsInLevel);
            }
        }
    }
}

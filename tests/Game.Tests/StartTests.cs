using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsAtTheMenuAndReadsBackASettingSavedByTheRunBefore()
        {
            using (HostProcess game = new HostProcess())
            {
                string first = game.Run("screen", "press settingsButton", "press Graphics", "screen");
                Assert.Contains("state GameStateMachine > MenuState", first);
                Assert.Contains("Cloud services initialised: True", first);
                Assert.Contains("screen MenuUI", first);
                Assert.Contains("text value: Low", first);
                Assert.DoesNotContain("Exception", first);

                string second = game.Run("press settingsButton", "screen");
                Assert.Contains("text label: Graphics\n  text value: Low", second);
            }
        }
    }
}

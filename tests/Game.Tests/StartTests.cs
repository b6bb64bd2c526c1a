/*
 * Drives the game through HostProcess in two scripted runs: the first checks it reaches the menu
 * with cloud services up and changes settings, the second checks those settings are read back.
 */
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
                // Past the first upload (30 s and five sets), a later change must still survive the restart.
                string first = game.Run("screen", "wait 31", "press settingsButton", "press Music", "press Music",
                    "press Music", "press Music", "press Music", "press Graphics", "screen");
                Assert.Contains("state GameStateMachine > MenuState", first);
                Assert.Contains("Cloud services initialised: True", first);
                Assert.Contains("screen MenuUI", first);
                Assert.Contains("text value: Low", first);
                Assert.DoesNotContain("Exception", first);

                // This run starts fresh, so the values below can only come from what the first run
                // saved.
                string second = game.Run("press settingsButton", "screen");
                // Matching label and value across the newline ties each value to its own setting.
                Assert.Contains("text label: Graphics\n  text value: Low", second);
                Assert.Contains("text label: Music\n  text value: Off", second);
            }
        }
    }
}

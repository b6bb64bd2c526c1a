/*
 * Drives the game through its menus with scripted commands and checks what it shows and saves:
 * multiplayer joining and a whole match, the garage, the prize spin and the stats screen. Each
 * HostProcess test passes a command list to Run, which returns everything printed as one text.
 * Every "screen" command adds a dump that begins with "state GameStateMachine", so splitting on
 * that text gives the dumps in order, with index 0 holding what came before the first. Prefs are
 * seeded with Save before a run and read back through Prefs as tab-separated type, key and value
 * records. The last class runs the game inside the test process instead and inspects its static
 * objects directly.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
    public class MenusTests
    {
        /// <summary>
        /// Joins the records with newlines and ends the text with one more, so Save(game,
        /// "i\tcoinsAmount\t1000") writes "i\tcoinsAmount\t1000\n", one record per line in the form
        /// Prefs returns.
        /// </summary>
        private static void Save(HostProcess game, params string[] lines)
        {
            game.Save(string.Join("\n", lines) + "\n");
        }

        [Fact]
        public void MultiplayerJoinsByJoystickReadiesSetsUpRacesToTheTimeLimitAndRanks()
        {
            using (HostProcess game = new HostProcess())
            {
                string output = game.Run(
                    "joystick connect", "joystick connect", "joystick connect", "wait 0.1", "screen",
                    "press multiplayerButton",
                    // P3 steps onto a locked car, where ready is refused, then back.
                    "action 2 40 1", "action 0 42 1", "action 1 42 1", "action 2 42 1", "screen",
                    "action 2 40 -1", "action 2 42 1", "wait 3.5",
                    // One cancel goes back one screen; all ready again.
                    "action 0 43 1", "screen", "action 0 42 1", "action 1 42 1", "action 2 42 1", "wait 3.5",
                    // Mode left and right: Baja is the one mode shipped; then down to the time limit, +2.
                    "action 0 40 1", "action 0 40 -1", "action 0 41 -1", "action 0 40 1", "action 0 40 1", "screen",
                    "press controllerWindow/previousButton", "press controllerWindow/previousButton", "screen",
                    // Down to Play, and submit starts the match.
                    "action 0 41 -1", "action 0 42 1", "wait 4", "screen",
                    // P2 steers through the first checkpoint, far off.
                    "action 1 0 -1 0.75", "wait 10", "action 1 0 0.325", "wait 112", "screen",
                    "press retryButton", "wait 3", "screen");
                // The eight screen commands give parts[1] to parts[8] in order: the joined
                // players, the refused ready, the screen after the cancel, setup, the controller
                // slides, the match start, the match end and the retry.
                string[] parts = output.Split("state GameStateMachine");
                // Three joysticks were connected, so the joining screen must list exactly one
                // player row for each.
                Assert.Equal(3, Regex.Matches(parts[1], "text playerTemplate\\(Clone\\): P").Count);
                Assert.Contains("> MultiplayerCarSelectionState", parts[2]);
                // The refused ready shows in one dump as P3's row still on the Truck while the
                // continue label keeps waiting.
                Assert.Contains("text playerLabel: P3\n  text carLabel: Truck", parts[2]);
                Assert.Contains("text continueLabel: Waiting for players", parts[2]);
                // The single cancel from setup lands on car selection and goes no further back;
                // the readies that follow reach setup again.
                Assert.Contains("> MultiplayerCarSelectionState", parts[3]);
                Assert.Contains("> MultiplayerSetupState", parts[4]);
                Assert.Contains("text modeNameLabel: Baja", parts[4]);
                // Only the time limit row was changed, so it reads 2 min in the same dump where
                // the mode row still shows Baja.
                Assert.Contains("text timeLimitLabel: 2 min", parts[4]);
                Assert.Contains("text slide: Steer with the left stick", parts[5]);
                Assert.Contains("MultiplayerGameplayStateMachine > MultiplayerDriveState", parts[6]);
                Assert.Equal(3, Regex.Matches(parts[6], "text scoreLabel: 0/10").Count);
                // The pattern accepts 2:00 and every value from 1:59 down to 1:50, so the check
                // holds whether or not the clock has started when the screen is taken.
                Assert.Matches("text timeRemainingLabel: (2:00|1:5[0-9])", parts[6]);
                Assert.Contains("MultiplayerGameplayStateMachine > MultiplayerGameOverState", parts[7]);
                // The first-place row must belong to P2 with a score of 1, since only P2 was
                // steered through a checkpoint; P3 must still get a third-place row.
                Assert.Matches("text placeLabel: 1.\n  text playerLabel: .*\\(P2\\)\n  text scoreLabel: 1\n", parts[7]);
                Assert.Contains("text placeLabel: 3.", parts[7]);
                // The game-over screen offers setup alongside the retry pressed below, and
                // parts[8] shows that retry restarts driving rather than going back to setup.
                Assert.Contains("button Scene/Canvas/MultiplayerGameOverUI/setupButton", parts[7]);
                Assert.Contains("MultiplayerGameplayStateMachine > MultiplayerDriveState", parts[8]);
                Assert.DoesNotContain("Exception", output);
                // Prefs is read after the match, so these records are the mode chosen and the best
                // saved for the level, not seeded values.
                Assert.Contains("i\tMultiplayerSelectedMode\t2", game.Prefs());
                Assert.Contains("f\tMultiplayerHighscore_TutorialLevel\t1000", game.Prefs());
            }
        }

        [Fact]
        public void GarageRevealsAWonCarBuysAndDowngradesUpgradesAndDressesTheCar()
        {
            using (HostProcess game = new HostProcess())
            {
                // Starts with 5,000 coins, the Truck at status 1 and the spoked wheels already
                // won, so the garage has coins to spend and a part to fit.
                Save(game, "i\tcoinsAmount\t5000", "i\tstatus_truck\t1", "i\tcustomizationWonWheelswheels-spoked\t1");
                string output = game.Run(
                    "press playButton", "screen",
                    "press customizationMenu/upgradeButton",
                    "press carUpgradeItemTemplate(Clone)/upgradeButton", "press carUpgradeItemTemplate(Clone)/upgradeButton",
                    "press carUpgradeItemTemplate(Clone)/downgradeButton", "wait 1", "screen",
                    // Stepping to the locked Valk closes the upgrade window filled for the Truck (the buy is refused), and below the drawer.
                    "press customizationRightArrow", "press carUpgradeItemTemplate(Clone)/upgradeButton", "press customizationLeftArrow",
                    "press customizationButton", "press customizationWheelsButton", "press customizationRightArrow", "screen",
                    "press backButton", "press customizationRightArrow", "action 0 42 1", "screen");
                string[] parts = output.Split("state GameStateMachine");
                // Status 1 shows as a new car; the saved status_truck checked below moves from 1
                // to 2 once the car has been shown.
                Assert.Contains("text statusLabel: New car!\n  text carLabel: Truck", parts[1]);
                Assert.Contains("text priceLabel: 2,000", parts[2]);
                // Two upgrades and one downgrade leave 3,500 of the starting 5,000 coins, a net
                // cost of 1,500, and the same amount is saved as coinsAmount below.
                Assert.Contains("text coinAmountLabel: 3,500", parts[2]);
                Assert.Contains("text customizationLabel: wheels-spoked", parts[3]);
                // A locked car is shown but cannot be taken.
                Assert.Contains("> CarSelectionState", parts[4]);
                // The car to the right of the Truck is Valk, shown as locked, and its screen has
                // no wheels button, so the drawer opened for the Truck is not offered for it.
                Assert.Contains("text statusLabel: Locked\n  text carLabel: Valk", parts[4]);
                Assert.DoesNotContain("customizationWheelsButton", parts[4]);
                Assert.Contains("FMOD event:/UI/OpenCrate", output);
                Assert.DoesNotContain("Exception", output);
                string saved = game.Prefs();
                Assert.Contains("i\tcoinsAmount\t3500", saved);
                Assert.Contains("i\tstatus_truck\t2", saved);
                // Upgrades are saved as one string per car, entries split by "|" and fields by
                // commas, with one entry for each upgrade kind.
                Assert.Contains("s\tupgrades_truck\tEnginePower,1,2|Boost,0,0|FlipPower,0,0", saved);
                Assert.Contains("s\tCarCustom_truckWheels\twheels-spoked", saved);
            }
        }

        [Fact]
        public void SpinIsRefusedWithoutThePriceAndOtherwiseCostsItAndPays()
        {
            using (HostProcess game = new HostProcess())
            {
                // 1,000 coins is below the spin price, so neither press spins and the saved coins
                // stay at 1,000.
                Save(game, "i\tcoinsAmount\t1000");
                string poor = game.Run("press spinButton", "press spinButton", "wait 5", "screen");
                Assert.Contains("text spinButtonText: SPIN", poor);
                Assert.Contains("i\tcoinsAmount\t1000", game.Prefs());

                Save(game, "i\tcoinsAmount\t5000");
                // The first press opens the spin screen and the second spins; after the result,
                // "mouse 0" returns to the menu.
                string output = game.Run("press spinButton", "press spinButton", "wait 5", "screen", "mouse 0", "screen");
                Assert.Contains("text spinButtonText: CONTINUE", output);
                Assert.Contains("text tickerText: +1,000", output);
                Assert.Contains("state GameStateMachine > MenuState", output);
                Assert.DoesNotContain("Exception", output);
                // 4,000 is what remains of the 5,000 once the price is taken and the +1,000 win is
                // paid.
                Assert.Contains("i\tcoinsAmount\t4000", game.Prefs());

                Save(game, "i\tcoinsAmount\t5000");
                // Coins are set back to 5,000 so this spin can be paid, and a swipe right takes
                // the place of the second press.
                Assert.Contains("text spinButtonText: CONTINUE", game.Run("press spinButton", "swipe right", "wait 5", "screen"));
            }
        }

        [Fact]
        public void StatsShowTheLocalBestsOfTheLevelTurnedOnAndOfEachStat()
        {
            using (HostProcess game = new HostProcess())
            {
                // Seeds float bests for two levels and for the highest jump; the stats screen
                // opens on StuntArena, so parts[1] holds its highscore next to the jump stat.
                Save(game, "f\ts_StuntArena\t12345", "f\ts_City\t777", "f\ts_Height\t7.5");
                string output = game.Run("press statsButton", "screen", "press levelTemplate(Clone)/City", "screen", "press StatsUI/backButton", "screen");
                string[] parts = output.Split("state GameStateMachine");
                // Scores are shown with a thousands separator, so 12345 appears as 12,345, while
                // the float 7.5 keeps its decimal.
                Assert.Contains("text labelText: Highscore\n  text valueText: 12,345\n  text labelText: Highest jump\n  text valueText: 7.5", parts[1]);
                Assert.Contains("text labelText: Highscore\n  text valueText: 777", parts[2]);
                Assert.Contains("> MenuState", parts[3]);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }

    /// <summary>
    /// xUnit runs tests in the InProcess collection one after another rather than in parallel,
    /// which these need because they start the game inside the test process and share its static
    /// state.
    /// </summary>
    [Collection("InProcess")]
    public class MenusInProcessTests
    {
        [Fact]
        public void ExitAfterAMultiplayerMatchGivesEveryJoystickBackToPlayerOne()
        {
            // Points the game at a fresh temporary folder through the environment before Start, so
            // it reads no prefs left by another test.
            Environment.SetEnvironmentVariable("REKT_DATA_DIR", Directory.CreateTempSubdirectory("rekt-test").FullName);
            GameHost game = GameHost.Start();
            try
            {
                foreach (string command in new[] { "joystick connect", "joystick connect", "press multiplayerButton", "action 0 42 1", "action 1 42 1", "wait 3.5",
                    "action 0 41 -1", "action 0 40 1", "press playButton", "wait 67", "press exitButton", "wait 2" })
                {
                    // Commands are sent one at a time, and the 67 s wait lets the match finish
                    // before exit is pressed.
                    game.Command(command);
                }
                Assert.Contains("> MenuState", game.Screen());
                // After leaving, input must be single-player again and player 0 must hold both
                // joysticks that had joined as separate players.
                Assert.Equal(DetectInput.InputContext.Singleplayer, DetectInput.PlayerInputContext);
                Assert.Equal(2, Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount);
            }
            finally
            {
                // Quit runs in finally, so a failed assertion still stops the game before the next
                // test in the collection starts it again.
                game.Quit();
            }
        }
    }
}

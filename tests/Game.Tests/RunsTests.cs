/*
 * Plays whole runs of the game through scripted commands and checks the states passed, the texts
 * shown, the analytics and ad lines printed, and the prefs saved. Command lists are assembled from
 * reusable groups with Commands, and StartRun holds the common opening from the menu into a run.
 * Output is read back with regular expressions: Saved pulls one numeric pref out of the Prefs
 * text, and Timers lists every timer value in output order. Splitting on "state GameStateMachine
 * >" gives the screen dumps, with index 0 holding what came before the first.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class RunsTests
    {
        /// <summary>
        /// Shared opening used by several tests: play, one action from player 0, a 3 s wait and a
        /// click; waits in the tests that follow count from the point where this leaves the game.
        /// </summary>
        private static readonly string[] StartRun = { "press playButton", "action 0 42 1", "wait 3", "mouse 0" };

        /// <summary>
        /// Flattens the groups in order, so Commands(new[] { "a" }, StartRun) gives "a" followed by
        /// the four StartRun commands, ready to pass to Run.
        /// </summary>
        private static string[] Commands(params string[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        /// <summary>
        /// Finds the first "\tkey\t" followed by digits and dots and parses it with the invariant
        /// culture, so "7.5" reads the same under any locale. A missing key yields -1, which fails
        /// equality and greater-than-zero checks without throwing. Example: "i\tcoinsAmount\t50"
        /// gives 50.
        /// </summary>
        private static float Saved(string prefs, string key)
        {
            Match m = Regex.Match(prefs, "\\t" + key + "\\t([0-9.]+)");
            return m.Success ? float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : -1f;
        }

        private static string[] Timers(string output)
        {
            // Returns one entry per timer label found, in output order, so times[0] and times[1]
            // come from the first two screens that showed a timer.
            return Regex.Matches(output, "timerLabel: ([0-9:]+)").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void TimedRunGoesThroughItsStatesToTheScoreAndSavesCoinsAndHighscore()
        {
            using (HostProcess game = new HostProcess())
            {
                // Four groups: start and watch the countdown into driving; steer both ways and
                // wait for time to run out into game over and debrief; collect the reward and
                // leave; then open and close the menu message.
                string output = game.Run(Commands(
                    new[] { "press playButton", "action 0 42 1", "wait 1.5", "screen", "wait 1.5", "screen", "mouse 0", "screen", "wait 9", "screen" },
                    new[] { "action 0 0 1 1", "action 0 0 -1 1", "wait 50", "screen", "wait 3", "screen", "wait 2", "screen" },
                    new[] { "press collect0", "wait 2", "screen", "press nextButton", "screen", "press exitButton", "wait 1", "screen" },
                    new[] { "press openButton", "press closeButton", "wait 1", "screen" }));
                // Distinct keeps each state name once, in the order it was first seen, so the
                // joined string gives the order of first arrival however many screens showed each
                // state.
                string states = string.Join(" ", Regex.Matches(output, "TimedGameplayStateMachine > (\\w+)")
                    .Select(m => m.Groups[1].Value).Distinct());
                Assert.Equal("BaseResetLevelState TimedBriefingState BaseCountdownState TimedDriveState GameOverState DebriefState ScoreState", states);
                // The briefing and the countdown show this session's challenges with nothing to press; the drive closes them.
                string[] screens = output.Split("state GameStateMachine >");
                // screens[2], [3] and [4] are the briefing, the countdown and the drive; the
                // challenge progress line appears in the first two and is gone by the third.
                Assert.Equal(new[] { true, true, false }, screens.Skip(2).Take(3).Select(s => s.Contains("text progress1: 0/1")));
                Assert.DoesNotContain("TimedBriefingUI/", screens[2]);
                Assert.Matches("text timerLabel: 0:0[1-9]", output);
                Assert.Contains("screen GameoverUI", output);
                Assert.Contains("text progress0: 1/1", output);
                Assert.Contains("FMOD event:/UI/CoinExplode", output);
                // The 50 coins are the reward of the steer-1 challenge logged below, and the same
                // 50 is saved as coinsAmount.
                Assert.Contains("text coinAmountLabel: 50", output);
                Assert.DoesNotContain("continueButton", output);
                Assert.Contains("state GameStateMachine > MenuState", output);
                Assert.Contains("Analytics: game_start", output);
                Assert.Contains("Analytics: completedChallenge hash=steer-1, reward=50", output);
                Assert.Matches("Analytics: game_over level_name=TutorialLevel, sessionScore=[1-9]", output);
                Assert.DoesNotContain("Exception", output);

                string prefs = game.Prefs();
                Assert.Equal(50f, Saved(prefs, "coinsAmount"));
                // Any positive best passes, because the session score is only known to be at least
                // 1.
                Assert.True(Saved(prefs, "s_TutorialLevel") > 0f);

                // Back in the menu a message shows until closed; once closed, never again.
                string[] message = output.Split("pressed closeButton");
                Assert.Contains("text titleText: Spin to win", message[0]);
                Assert.DoesNotContain("titleText", message[1]);
                // Changes only the SessionsSinceLastMessage record from 0 to 1 and saves all the
                // prefs back, so the next run starts with that counter advanced.
                game.Save(prefs.Replace("SessionsSinceLastMessage\t0", "SessionsSinceLastMessage\t1"));
                Assert.DoesNotContain("titleText", game.Run("screen"));
            }
        }

        [Fact]
        public void AdsShowAnInterstitialAfterTheGapAndTheCoinDoublerPaysTheCollectedRewardAgain()
        {
            using (HostProcess game = new HostProcess())
            {
                // Waits 70 s in the menu first, then continues after time runs out, collects the
                // challenge reward and uses the coin doubler, confirming each ad message.
                string output = game.Run(Commands(
                    new[] { "wait 70" }, StartRun,
                    new[] { "wait 9", "action 0 0 1 1", "action 0 0 -1 1", "wait 55", "screen", "press continueButton", "wait 1", "screen" },
                    new[] { "press confirmButton", "press collect0", "press coinDoublerButton", "wait 1", "screen", "press confirmButton", "screen" }));
                Assert.Contains("Appodeal: blank ad 3", output);
                Assert.Contains("Appodeal: blank ad 128", output);
                Assert.Contains("text messageLabel: Thanks for watching!", output);
                // 100 is the collected 50 paid a second time by the doubler; the same 100 is saved
                // below.
                Assert.Contains("text coinAmountLabel: 100", output);
                Assert.Contains("TimedGameplayStateMachine > DebriefState", output);
                Assert.DoesNotContain("Exception", output);

                string prefs = game.Prefs();
                Assert.Equal(100f, Saved(prefs, "coinsAmount"));
                // A saved muteMusic of 0 shows that music is not left muted once the ads are over.
                Assert.Equal(0f, Saved(prefs, "muteMusic"));
            }
        }

        [Fact]
        public void TimeRunningOutWithTheCarCrashedEndsTheRun()
        {
            using (HostProcess game = new HostProcess())
            {
                // The front flip leaves the car crashed, no wheel grounded, still moving; stalled on its roof it gets the reset hint.
                string output = game.Run(Commands(StartRun,
                    new[] { "wait 4.275", "action 0 2 1", "press resumeButton", "action 0 27 1 2", "action 0 12 1 0.1", "action 0 0 1 1", "wait 15", "screen", "wait 55", "screen" }));
                Assert.Contains("text hintText: Stuck? Reset your car", output);
                Assert.Contains("TimedGameplayStateMachine > DebriefState", output);
                // The reset hint is recorded in prefs once it has been shown.
                Assert.Equal(1f, Saved(game.Prefs(), "tutResetShown"));
            }
        }

        [Fact]
        public void FreeroamCountsTheClocksDrivenThroughAndPausesBackToTheMenu()
        {
            using (HostProcess game = new HostProcess())
            {
                // Two presses of the mode button switch the selection to freeroam before the
                // shared start.
                string output = game.Run(Commands(
                    new[] { "press modeButton", "press modeButton" }, StartRun,
                    new[] { "wait 3.5", "screen", "action 0 0 1 0.35", "wait 2.5", "screen", "wait 20", "screen", "action 0 2 1", "screen", "press menuButton", "wait 2", "screen" }));
                Assert.Contains("text modeText: FREEROAM", output);
                Assert.Contains("FreeroamGameplayStateMachine > FreeroamDriveState", output);
                Assert.Contains("text clocksLabel: 0/3", output);
                Assert.Contains("text clocksLabel: 1/3", output);
                // The freeroam timer counts up: 0:00 at the first screen, 0:03 after 2.5 s more
                // and 0:23 after a further 20 s, each gap matching the wait between screens to the
                // whole second.
                Assert.Equal(new[] { "0:00", "0:03", "0:23" }, Timers(output));
                Assert.Contains("FreeroamGameplayStateMachine > PauseState", output);
                // Only the last state line is checked: after the menu button the final dump must
                // be on MenuState, not on the pause state seen earlier.
                Assert.EndsWith("MenuState", Regex.Matches(output, "state GameStateMachine > \\w+").Last().Value);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void PauseFreezesTheTimerAndResumesResetsRestartsOrLeaves()
        {
            using (HostProcess game = new HostProcess())
            {
                // Three groups: pause from driving and visit the controls guide; use the host's
                // pause and resume commands, then pause and reset; finally Escape and restart, the
                // start click again, and pause into the menu.
                string output = game.Run(Commands(StartRun,
                    new[] { "wait 5.5", "screen", "action 0 2 1", "wait 5", "screen", "press controlsButton", "screen", "press closeButton", "press resumeButton", "screen" },
                    new[] { "pause", "screen", "resume", "press resumeButton", "press pauseButton", "press resetButton", "screen" },
                    new[] { "key Escape", "press restartButton", "screen", "wait 3", "mouse 0", "wait 4", "press pauseButton", "press menuButton", "wait 2", "screen" }));
                string[] screens = output.Split("state GameStateMachine >");
                string[] times = Timers(output);
                // The first timer is read while driving and the second after 5 s in the pause
                // menu; equal values mean the clock did not move while paused.
                Assert.Equal(times[0], times[1]);
                Assert.Contains("TimedGameplayStateMachine > PauseState", screens[2]);
                Assert.Contains("button Scene/Canvas/GameSettingsUI/controlsButton", screens[2]);
                Assert.Contains("screen SwitchControlGuideUI", screens[3]);
                Assert.Contains("TimedGameplayStateMachine > TimedDriveState", screens[4]);
                Assert.Contains("TimedGameplayStateMachine > PauseState", screens[5]);
                Assert.Contains("TimedGameplayStateMachine > TimedDriveState", screens[6]);
                // Restart goes back to the level reset state, the first state of a timed run.
                Assert.Contains("TimedGameplayStateMachine > BaseResetLevelState", screens[7]);
                Assert.Contains("MenuState", screens[8]);
                // The run was started without playing the introduction, so the game logs it as
                // skipped and logs no tutorial step.
                Assert.Contains("Analytics: tutorial_skip tutorial_id=Introduction", output);
                Assert.DoesNotContain("tutorial_step", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void IntroductionTeachesSpinStopFlipAndLandOnceAndDrivingHintsAreCounted()
        {
            using (HostProcess game = new HostProcess())
            {
                // From a fresh start the game opens on the introduction; the actions and waits
                // perform each move it teaches so that every step text appears.
                string intro = game.Run("screen", "wait 4", "action 0 11 1 1.5", "screen", "action 0 16 1 1", "wait 1", "screen",
                    "action 0 12 1 1.2", "action 0 16 1 1.5", "screen", "wait 3", "screen");
                Assert.Contains("text introductionText: Welcome to the arena!", intro);
                Assert.Contains("text stuntText: Right spin", intro);
                Assert.Contains("text introductionText: Hold SHIFT to stop turning", intro);
                Assert.Contains("text introductionText: Press UP or DOWN in the air to flip", intro);
                Assert.Contains("text introductionText: You're ready!", intro);
                Assert.Contains("Analytics: tutorial_start tutorial_id=Introduction", intro);
                Assert.Contains("Analytics: tutorial_step step_index=6, tutorial_id=Introduction", intro);
                Assert.Contains("Analytics: tutorial_complete tutorial_id=Introduction", intro);
                Assert.DoesNotContain("Exception", intro);
                // Finishing the introduction sets the completion pref to 1, which is why the next
                // run does not show it.
                Assert.Equal(1f, Saved(game.Prefs(), "HasCompletedTutorial"));

                string run = game.Run(Commands(new[] { "screen" }, StartRun,
                    new[] { "wait 8", "screen", "action 0 0 1 1", "action 0 0 -1 1", "wait 3" }));
                Assert.DoesNotContain("screen IntroductionUI", run);
                // The steering hint appears in an ordinary run after steering both ways, reusing
                // the introduction's wording.
                Assert.Contains("text hintText: Hold SHIFT to stop turning", run);
                Assert.DoesNotContain("Exception", run);
                // Like tutResetShown, the steering hint is recorded in prefs once it has been
                // shown.
                Assert.Equal(1f, Saved(game.Prefs(), "tutSteeringShown"));
            }
        }
    }
}

/*
 * End-to-end driving tests in two styles. DrivingTests launches the game as a separate
 * HostProcess, seeds its saved prefs, sends command scripts that always begin with the same
 * run-start steps, and then checks the printed output and the prefs. DrivingInProcessTests starts
 * the game inside the test process through GameHost, drives it with the same steps one command at
 * a time, and reads or sets live objects such as Car.Instance directly. Each in-process test gets
 * its own temporary data folder and always quits the game in a finally block, because those tests
 * share the process and its static state.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DrivingTests
    {
        /// <summary>
        /// Run puts these steps ahead of every script, so each game.Run call first presses
        /// playButton and gets into driving before the test's own commands run.
        /// </summary>
        private static readonly string[] StartRun = { "press playButton", "action 0 42 1", "wait 4", "mouse 0", "wait 3.5" };

        // A save whose tutorial hints were all shown, so no hint comes up while driving.
        private static HostProcess Game()
        {
            HostProcess game = new HostProcess();
            string keys = "tutReverseShown tutResetShown tutSteeringShown tutFlipShown tutSpinShown tutStabilizeShown tutLandToScoreShown tutBrakeShown tutDriftShown";
            // Each saved pref is one line of tag, key and value separated by tabs: "tutBrakeShown"
            // becomes "i\ttutBrakeShown\t99\n". Later the tests search Prefs() for lines in the
            // same form, such as "i\tstatus_valk\t1".
            game.Save("i\tHasCompletedTutorial\t1\n" + string.Concat(keys.Split(' ').Select(k => "i\t" + k + "\t99\n")));
            return game;
        }

        private static string[] Run(params string[] commands)
        {
            return StartRun.Concat(commands).ToArray();
        }

        [Fact]
        public void TheCarAnswersHornPauseHandbrakeDriftAndATouchSwipeInTheAir()
        {
            using (HostProcess game = Game())
            {
                // Screen dumps print labels as "text name: value", the form the assertions match.
                // The pause and the resumeButton press both come before the drift input.
                string output = game.Run(Run("action 0 15 1", "action 0 2 1", "screen", "press resumeButton",
                    "wait 1.5", "action 0 0 -1 0.3", "action 0 1 1 0.3", "screen"));
                Assert.Contains("FMOD event:/Car/Horn", output);
                Assert.Contains("TimedGameplayStateMachine > PauseState", output);
                Assert.Contains("text stuntLabel: Drift", output);

                output = game.Run(Run("action 0 27 1 2", "swipe right", "wait 1", "screen"));
                Assert.Contains("text stuntLabel: Right spin", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void AFlipLandedCleanRaisesTheMultiplierAndIsBankedAGrindShows()
        {
            using (HostProcess game = Game())
            {
                string output = game.Run(Run("action 0 27 1 2", "wait 0.08", "action 0 12 1 0.1", "wait 2.8", "screen", "wait 2.5", "screen"));
                Assert.Contains("x2 Clean landing x5", output);
                Assert.Contains("text timerLabel: 0:57", output);
                // Only the text from the last "screen HudUI" dump onward is checked, and the
                // newline makes this match a score of exactly 0. If no such dump is printed,
                // LastIndexOf gives -1 and Substring throws, which fails the test.
                Assert.DoesNotContain("text scoreLabel: 0\n", output.Substring(output.LastIndexOf("screen HudUI")));

                output = game.Run(Run("wait 1", "action 0 0 -1 0.5", "wait 2.6", "screen"));
                Assert.Contains("50-50 grind", output);
            }
        }

        [Fact]
        public void DrivingIntoTheFalconWinsValkAndItIsSaved()
        {
            using (HostProcess game = Game())
            {
                string output = game.Run(Run("wait 1", "action 0 0 1 0.38", "wait 4"));
                Assert.Contains("FMOD event:/World/WinCarDuringGame", output);
                Assert.Contains("i\tstatus_valk\t1", game.Prefs());
            }
        }

        [Fact]
        public void InClassicModeTopSpeedWinsTheRocketAndACrashTheLogoOnce()
        {
            using (HostProcess game = Game())
            {
                const string Won = "FMOD event:/World/WinCarDuringGame";
                // modeButton is pressed on the menu before the usual run steps. The 10 s wait is
                // the only driving time given for the win.
                Assert.Contains(Won, game.Run(new[] { "press modeButton" }.Concat(Run("wait 10")).ToArray()));
                Assert.Contains("i\tstatus_rocket\t1", game.Prefs());
                // Off the rail's grind, a back flip lands on the roof: only the logo is won.
                string[] crash = Run("wait 1", "action 0 0 -1 0.5", "wait 3.25", "action 0 12 -1 0.1", "wait 4");
                // Splitting on the event text gives one more piece than there are matches, so 2
                // means exactly one win: "a Won b" splits into "a " and " b".
                Assert.Equal(2, game.Run(crash).Split(Won).Length);
                Assert.Contains("i\tstatus_logo\t1", game.Prefs());
                Assert.DoesNotContain(Won, game.Run(crash));
            }
        }
    }

    /// <summary>
    /// xUnit never runs the tests of one collection in parallel. These tests need that because they
    /// share static game state such as Car.Instance and Rewired.ReInput.
    /// </summary>
    [Collection("InProcess")]
    public class DrivingInProcessTests
    {
        // PlayerData caches what it read in earlier tests of this process, so the test sets through it.
        private static GameHost StartRun(int challengesDone = 0)
        {
            // Every start gets an empty temporary data folder, set before GameHost.Start; the UFO
            // test reads the variable back to find PlayerPrefs.txt there.
            Environment.SetEnvironmentVariable("REKT_DATA_DIR", Directory.CreateTempSubdirectory("rekt-test").FullName);
            GameHost game = GameHost.Start();
            PlayerData.SetInt("TutorialLevel_CHALLENGES_COMPLETED", challengesDone);
            foreach (string command in new[] { "press playButton", "action 0 42 1", "wait 4", "mouse 0", "wait 3.5" })
            {
                game.Command(command);
            }
            return game;
        }

        // Each run rolls a 20% chance once 30 challenges are done; the UFO lands 20-50 s into a run.
        [Fact]
        public void AfterThirtyChallengesAUfoLandsInSomeRunAndTouchingItWinsAdamski()
        {
            GameHost game = StartRun(30);
            try
            {
                UFOPickup ufo = null;
                // At 20% per run, the chance that all 25 runs pass without a UFO is 0.8^25, about
                // 0.4%, and then the NotNull assertion fails.
                for (int run = 0; run < 25 && ufo == null; run++)
                {
                    if (run > 0)
                    {
                        foreach (string command in new[] { "action 0 2 1", "press restartButton", "wait 4", "mouse 0", "wait 3.5" })
                        {
                            game.Command(command);
                        }
                    }
                    game.Wait(51f);
                    // A UFOPickup counts as having appeared only when it is above y -100; the
                    // filter leaves out any that sit far below the scene.
                    ufo = UnityEngine.Object.FindObjectsOfType<UFOPickup>().FirstOrDefault(u => u.transform.position.y > -100f);
                }
                Assert.NotNull(ufo);
                // The extra 25 s let the UFO finish coming down. It must then rest within 0.1 of y
                // 0 and within 1.1 units of (-60, 0, 60), and the car must not be unlocked yet.
                game.Wait(25f);
                Assert.InRange(ufo.transform.position.y, -0.1f, 0.1f);
                Assert.InRange(Vector3.Distance(ufo.transform.position, new Vector3(-60f, 0f, 60f)), 0f, 1.1f);
                Assert.False(Car.Instance.IsCarAvailable("adamski"));

                // Placing the car's rigidbody one unit above the UFO makes the touch; 0.1 s of
                // game time lets the game register it.
                Car.Instance.GetVehicleParent(0).rb.position = ufo.transform.position + Vector3.up;
                game.Wait(0.1f);
                Assert.True(Car.Instance.IsCarAvailable("adamski"));
            }
            finally
            {
                game.Quit();
            }
            Assert.Contains("i\tstatus_adamski\t1", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("REKT_DATA_DIR"), "PlayerPrefs.txt")));
        }

        // The car's speed is read while the chord is held, so it is held here.
        [Fact]
        public void HoldingTheRespawnChordTwoSecondsPutsTheCarBackAtRest()
        {
            GameHost game = StartRun();
            try
            {
                game.Wait(4f);
                VehicleParent car = Car.Instance.GetVehicleParent(0);
                Rewired.ReInput.SetAction(0, 35, 1f);
                Rewired.ReInput.SetAction(0, 36, 1f);
                // After 1.9 s of holding, the car must still be above 20. After 0.3 s more, past
                // the 2 s mark, it must be below 8, so the two checks bracket the hold time.
                game.Wait(1.9f);
                Assert.True(car.velMag > 20f);
                game.Wait(0.3f);
                Assert.True(car.velMag < 8f);
            }
            finally
            {
                // The actions are released in finally, so a failed assertion does not leave the
                // chord held for later tests in this process.
                Rewired.ReInput.SetAction(0, 35, 0f);
                Rewired.ReInput.SetAction(0, 36, 0f);
                game.Quit();
            }
        }

        // Engine bought in the garage: the same seconds of a run give more speed.
        [Fact]
        public void ARunWithEngineBoughtAcceleratesFasterThanWithout()
        {
            GameHost game = StartRun();
            try
            {
                game.Wait(1f);
                float without = Car.Instance.GetVehicleParent(0).velMag;
                Coins.Add(500);
                // Leaves the run, buys the upgrade in the garage and starts a new run. The final
                // extra 1 s wait matches the 1 s before the first speed sample.
                foreach (string command in new[] { "action 0 2 1", "press menuButton", "wait 4", "press playButton", "press upgradeButton", "press carUpgradeItemTemplate(Clone)/upgradeButton", "press backButton", "action 0 42 1", "wait 4", "mouse 0", "wait 3.5", "wait 1" })
                {
                    game.Command(command);
                }
                // The new speed must be 1.2 to 1.5 times the first. If the first sample is zero,
                // the ratio is infinite or NaN and the check fails.
                Assert.InRange(Car.Instance.GetVehicleParent(0).velMag / without, 1.2f, 1.5f);
            }
            finally
            {
                game.Quit();
            }
        }

        [Fact]
        public void TheCameraFollowsTheCarAndShowsBankedAndRektCombosTheCrowdCheersTheTrainAndWindmillMove()
        {
            GameHost game = StartRun();
            try
            {
                game.Wait(4f);
                VehicleParent car = Car.Instance.GetVehicleParent(0);
                CameraController camera = car.CameraController;
                // After 4 s the camera must be 2 to 8 units from the car and at a smaller z than
                // the car.
                Assert.InRange(Vector3.Distance(camera.transform.position, car.tr.position), 2f, 8f);
                Assert.True(camera.transform.position.z < car.tr.position.z);
                Assert.NotEqual(0f, GameObject.Find("Train").transform.position.z);
                Assert.NotEqual(0f, GameObject.Find("Windmill").transform.eulerAngles.z);

                Animator crowd = GameObject.Find("Crowd").GetComponent<Animator>();
                // A streak plus a raised multiplier must switch Combo on at once, and 2.5 s later
                // it must be off again, with the streak banked into TotalScore.
                car.StuntDetect.StreakScore = 100f;
                car.StuntDetect.IncreaseMultiplier(1);
                Assert.True(crowd.GetBool("Combo"));
                game.Wait(2.5f);
                Assert.False(crowd.GetBool("Combo"));
                Assert.True(camera.transform.Find("bankedText").gameObject.activeSelf);
                float banked = car.StuntDetect.TotalScore;
                Assert.True(banked >= 100f);

                car.StuntDetect.StreakScore = 50f;
                // A crash during a 50-point streak must show rektText and leave TotalScore exactly
                // at banked.
                car.SetCrashing(true, true);
                game.Wait(0.1f);
                Assert.True(camera.transform.Find("rektText").gameObject.activeSelf);
                Assert.Equal(banked, car.StuntDetect.TotalScore);
            }
            finally
            {
                game.Quit();
            }
        }
    }
}

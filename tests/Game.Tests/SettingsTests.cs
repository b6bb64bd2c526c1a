/*
 * Checks the settings screen and its saved effects, then calls game classes directly. The first
 * class drives the game through HostProcess with scripted commands, covering setting rows,
 * language, cheats, the saving widget and the merging of values from a cloud key-value store kept
 * as a file in the data directory. The second runs the game inside the test process: StartOn
 * points it at a fresh data directory holding the given prefs and clears static stats and cheats
 * before starting, and Dispose clears them again afterwards. Its tests call settings, cheats,
 * services, debug options and helper methods and assert on the objects themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// One int pref record in the saved-prefs format; the locked run in the cheat test shows
        /// the code does nothing until this record is saved.
        /// </summary>
        private const string BoughtCheats = "i\t45ijerft9ikr\t1\n";

        [Fact]
        public void SettingRowsChangeTheirValueAndSaveIt()
        {
            using (HostProcess game = new HostProcess())
            {
                // Marks the tutorial as done, so the menu opens normally and the Tutorial row
                // below has a completed state to clear.
                game.Save("i\tHasCompletedTutorial\t1\n");
                string shown = game.Run("press settingsButton", "press Music", "press Effects", "press Effects", "screen",
                    "press Credits", "wait 2", "screen", "press closeButton", "wait 1", "press backButton", "screen",
                    "press settingsButton", "press settingTemplate(Clone)/Tutorial", "wait 1", "screen");
                // Music reads Off after one press and Effects after two; the saved values checked
                // below are muteMusic 1 and FX 2.
                Assert.Contains("text label: Music\n  text value: Off", shown);
                Assert.Contains("text label: Effects\n  text value: Off", shown);
                Assert.Contains("screen MenuUI", shown);
                // The credits stay open until closed.
                Assert.Single(Regex.Matches(shown, "text titleText: Credits\n  text bodyText: Made with Unity"));
                Assert.DoesNotContain("UI/NewNotification", shown);
                Assert.Contains("i\tmuteMusic\t1", game.Prefs());
                Assert.Contains("i\tFX\t2", game.Prefs());
                // Only the last dump is searched, the one after the Tutorial row was pressed, so
                // the introduction must be where the game went.
                Assert.Contains("text introductionText: Welcome to the arena!", shown.Substring(shown.LastIndexOf("state ")));
                // The Tutorial row sets the completion pref back to 0, which is why the
                // introduction runs again.
                Assert.Contains("i\tHasCompletedTutorial\t0", game.Prefs());
            }
        }

        [Fact]
        public void TextsFollowTheLanguageAcrossARestart()
        {
            using (HostProcess game = new HostProcess())
            {
                // One press of Language moves to the second language, and the other labels in the
                // same dump are already translated.
                string first = game.Run("press settingsButton", "press Language", "screen");
                Assert.Contains("text label: Sprache\n  text value: Deutsch", first);
                Assert.Contains("text label: Musik", first);

                // Nothing language-related is pressed in this run, so the German labels must come
                // from the saved SelectedLanguageIndex of 1.
                string second = game.Run("press settingsButton", "screen");
                Assert.Contains("text label: Grafik", second);
                Assert.Contains("i\tSelectedLanguageIndex\t1", game.Prefs());
            }
        }

        [Fact]
        public void CheatsStayLockedUntilBoughtThenAreToggledByCodeAndReset()
        {
            using (HostProcess game = new HostProcess())
            {
                // Opens the cheat screen and presses a code on its keys; the same list is reused
                // for the bought case, so only the saved pref differs between the runs.
                string[] code = { "press settingsButton", "press cheatButton", "press CheatUI/1", "press CheatUI/3", "press CheatUI/3", "press CheatUI/7", "press CheatUI/E", "screen" };
                string locked = game.Run(code);
                Assert.Contains("screen CheatUI", locked);
                // Without the bought record the code has no effect: no cheat rows and no
                // confirmation.
                Assert.DoesNotContain("nameLabel", locked);
                Assert.DoesNotContain("confirmLabel", locked);

                // Save adds no newline of its own, so BoughtCheats carries its own trailing
                // newline.
                game.Save(BoughtCheats);
                string shown = game.Run(code.Concat(new[] { "press CheatUI/R", "screen" }).ToArray());
                // Dumps before the R press show what the code turned on, and those after show R
                // clearing it.
                string[] parts = shown.Split("pressed CheatUI/R");
                Assert.Contains("text activeMark: ON\n  text nameLabel: ShowCheatMenu", parts[0]);
                Assert.Contains("text confirmLabel: ShowCheatMenu", parts[0]);
                Assert.Contains("No highscores while cheats are on", parts[0]);
                Assert.DoesNotContain("nameLabel", parts[1]);
                Assert.DoesNotContain("No highscores", parts[1]);
            }
        }

        [Fact]
        public void EverySetIsWrittenAndShownWhileSaving()
        {
            using (HostProcess game = new HostProcess())
            {
                // parts[1] is the settings screen after 2 s idle, parts[2] is right after Music is
                // pressed and parts[3] is 2 s later, so the widget shows only while the change is
                // being saved.
                string shown = game.Run("press settingsButton", "wait 2", "screen", "press Music", "screen", "wait 2", "screen");
                string[] parts = shown.Split("state ");
                Assert.DoesNotContain("Saving...", parts[1]);
                Assert.Contains("screen SavingWidgetUI\n  text savingText: Saving...", parts[2]);
                Assert.DoesNotContain("Saving...", parts[3]);
                // Each change is also written in JSON to the cloud key-value store file in the
                // data directory.
                Assert.Contains("\"muteMusic\":1", File.ReadAllText(Path.Combine(game.DataDir, "CloudKeyValueStore.json")));
            }
        }

        [Fact]
        public void ChangesFromAnotherDeviceAreMergedByEachKeysRule()
        {
            using (HostProcess game = new HostProcess())
            {
                // A local Graphics change comes first, so the cloud's Quality value below arrives
                // on top of a local one.
                game.Run("press settingsButton", "press Graphics");
                // Each cloud command sets one typed value as another device would; the next play
                // screen shows the merged coins.
                string shown = game.Run("cloud ints coinsAmount 500", "cloud ints Quality 2", "cloud floats s_City 120",
                    "press playButton", "screen");
                Assert.Contains("text coinAmountLabel: 500", shown);
                Assert.Contains("text savingText: Saving...", shown);
                // Lower cloud values for coinsAmount and s_City follow, yet the saved values stay
                // at 500 and 120, while Quality keeps the cloud's 2.
                game.Run("cloud ints coinsAmount 100", "cloud floats s_City 80");
                string prefs = game.Prefs();
                Assert.Contains("i\tcoinsAmount\t500", prefs);
                Assert.Contains("f\ts_City\t120", prefs);
                Assert.Contains("i\tQuality\t2", prefs);
                Assert.Contains("\"coinsAmount\":500", File.ReadAllText(Path.Combine(game.DataDir, "CloudKeyValueStore.json")));

                // With the local prefs file deleted the coins still read 500, taken from the cloud
                // store file.
                File.Delete(Path.Combine(game.DataDir, "PlayerPrefs.txt"));
                Assert.Contains("text coinAmountLabel: 500", game.Run("press playButton", "screen"));
            }
        }
    }

    [Collection("InProcess")]
    public class SettingsInProcessTests : IDisposable
    {
        // Game classes keep static state: leave none of this test's behind for the next.
        public void Dispose()
        {
            // PlayerData and Cheat keep their values in statics, so both are cleared after each
            // test.
            PlayerData.DeleteAllStats();
            Cheat.ResetCheats();
        }

        /// <summary>
        /// The variable is set before anything touches saved data, and the prefs file is written
        /// after the stats are cleared and before Start, so the game starts with exactly the given
        /// prefs. An empty string gives an empty prefs file.
        /// </summary>
        private static GameHost StartOn(string prefs)
        {
            string dir = Directory.CreateTempSubdirectory("rekt-test").FullName;
            Environment.SetEnvironmentVariable("REKT_DATA_DIR", dir);
            PlayerData.DeleteAllStats();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
            Cheat.ResetCheats();
            return GameHost.Start();
        }

        [Fact]
        public void TiltWrapsAfterTenAndShowControlsAndReplayToggle()
        {
            GameHost game = StartOn("");
            game.Command("press settingsButton");
            // Eight presses from the default end on 1 below, so the value has wrapped around after
            // passing ten.
            for (int i = 0; i < 8; i++)
            {
                Assert.True(game.Press("settingTemplate(Clone)/Tilt sensitivity"));
            }
            Assert.True(game.Press("settingTemplate(Clone)/Show controls"));
            Assert.True(game.Press("Replay recording"));
            string shown = game.Screen();
            Assert.Contains("text label: Tilt sensitivity\n  text value: 1", shown);
            Assert.Contains("text label: Show controls\n  text value: Visible", shown);
            Assert.Contains("text label: Replay recording\n  text value: On", shown);
            // The labels shown and the PlayerData statics must agree for all three rows.
            Assert.Equal(1, PlayerData.TiltSensitivity);
            Assert.True(PlayerData.ShowControls);
            Assert.True(PlayerData.UseReplayRecording);
        }

        [Fact]
        public void ActiveCheatsChangeTheRun()
        {
            // Starts with the same record as BoughtCheats so the codes below are accepted.
            GameHost game = StartOn("i\t45ijerft9ikr\t1\n");
            // EnterCode returns a non-null result for an accepted code; both codes are active
            // before the run starts.
            Assert.NotNull(Cheat.EnterCode("1969"));
            Assert.NotNull(Cheat.EnterCode("2300"));
            game.Command("press playButton");
            game.Command("action 0 42 1");
            game.Wait(4);
            game.Command("mouse 0");
            game.Wait(5);
            // After the click into the run and 5 s of driving, gravity must be 0.833 times -9.81,
            // compared to three decimal places.
            Assert.Equal(-9.81f * 0.833f, Physics.gravity.y, 3);
            Assert.True(ArenaEffectsManager.Instance.Darkmode);
        }

        [Fact]
        public void AchievementsRewardCarsInClassicModeAndBestsAreSaved()
        {
            StartOn("");
            GameServices services = Score.Instance.GameServices;
            // In the default mode the REKT achievement gives no car; after switching to Classic,
            // the same unlock makes logo available.
            services.UnlockAchievement(Achievement.REKT);
            Assert.False(Car.Instance.IsCarAvailable("logo"));
            PlayerData.SelectedMode = ModeName.Classic;
            services.UnlockAchievement(Achievement.REKT);
            Assert.True(Car.Instance.IsCarAvailable("logo"));

            // A later lower score does not replace the higher one: posting 300 and then 200 leaves
            // 300 both in the services and in PlayerData after SaveLocal.
            services.PostToLevelLeaderboard(300f, LevelLeaderboard.City);
            services.PostToLevelLeaderboard(200f, LevelLeaderboard.City);
            services.SaveLocal();
            Assert.Equal(300f, services.GetLocalHighscore(LevelLeaderboard.City));
            Assert.Equal(300f, PlayerData.GetLocalScore("City"));
            Assert.False(services.Authenticated);
        }

        [Fact]
        public void TheSpinCoinFlashFadesBackWhenTheCoinsChange()
        {
            // 1,000 coins is below the spin price, so the second press does not spin and only
            // changes the coin label's colour.
            GameHost game = StartOn("i\tcoinsAmount\t1000\n");
            game.Command("press spinButton");
            // The first press opens the spin screen, and its coin label's colour is recorded
            // before the refused spin.
            Text coins = GameHost.Find("SpinUI/coinAmount").GetComponent<Text>();
            Color color = coins.color;
            game.Command("press spinButton");
            SROptions.Current.Give10000Coins();
            game.Wait(2);
            // 2 s later the colour is back to the recorded one, and the label shows 1,000 plus
            // 10,000 as 11,000.
            Assert.Equal(color, coins.color);
            Assert.Equal("11,000", coins.text);
        }

        [Fact]
        public void DebugOptionsDoWhatTheySay()
        {
            GameHost game = StartOn("");
            SROptions options = SROptions.Current;
            // Compares against the amount held beforehand, so the check holds whatever coins a
            // fresh start gives.
            int coins = Coins.Amount;
            options.Give10000Coins();
            Assert.Equal(coins + 10000, Coins.Amount);
            options.UnlockCars();
            Assert.True(Car.Instance.IsCarAvailable("logo"));
            options.UnlockAllLevels();
            Assert.True(PlayerData.LevelUnlocked(LevelName.City));
            options.HideUI = true;
            // FindObjectOfType returns a single canvas, which setting HideUI must have disabled.
            Assert.False(UnityEngine.Object.FindObjectOfType<Canvas>().enabled);
            options.HideUI = false;

            game.Command("press playButton");
            game.Command("action 0 42 1");
            game.Wait(4);
            game.Command("mouse 0");
            game.Wait(5);
            StuntDetect stunts = UnityEngine.Object.FindObjectOfType<StuntDetect>();
            // The total before the call, plus 10,000 after AddPoints10000.
            float score = stunts.TotalScore;
            options.AddPoints10000();
            Assert.Equal(score + 10000f, stunts.TotalScore);
            VehicleParent car = UnityEngine.Object.FindObjectOfType<VehicleParent>();
            game.Command("action 0 27 1 0.5");
            // Holding boost for half a second drains it below 1 normally, and with UnlimitedBoost
            // it stays at 1 or above.
            Assert.True(car.Boost < 1f);
            options.UnlimitedBoost = true;
            game.Command("action 0 27 1 0.5");
            Assert.True(car.Boost >= 1f);
            options.UnlimitedBoost = false;
            options.FinishRun();
            // FinishRun sets the time left to zero at once, and 6 s later the run has left the
            // drive state.
            Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<Timer>().TimeLeft);
            game.Wait(6);
            Assert.DoesNotContain("TimedDriveState", game.Screen());

            options.RemovePlayerPrefs();
            // Removing prefs locks City again after UnlockAllLevels had opened it.
            Assert.False(PlayerData.LevelUnlocked(LevelName.City));
        }

        [Fact]
        public void HelpersGiveTheDocumentedResults()
        {
            StartOn("");
            // 2 to the power 3 gives 8, and a negative exponent gives 1, as with 5 and -2.
            Assert.Equal(8f, F.PowNatural(2f, 3));
            Assert.Equal(1f, F.PowNatural(5f, -2));
            // Returns the argument with the larger magnitude and keeps its sign, so -3 wins over
            // 2.
            Assert.Equal(-3f, F.MaxAbs(-3f, 2f));
            Assert.Equal(new Vector2(40f, 60f), ConfigData.GetMinMax(CarConfigurationType.FlipPower));
            Assert.Equal(new Color(0.1f, 0.3f, 0.5f), ConfigData.MetricColor(CarConfigurationType.SuspensionHardContactForce));
            // Each layer n sets bit n of the mask: layers 8 and 9 give 256 + 512 = 768, 768
            // converts back to 8 and 9, and Ground gives 512, the bit of layer 9.
            Assert.Equal(768, (int)PhysicsHelper.IndexesToLayerMask(new[] { 8, 9 }));
            Assert.Equal(new[] { 8, 9 }, PhysicsHelper.LayerMaskToIndexes(768));
            Assert.Equal(512, (int)PhysicsHelper.NameToLayerMask("Ground"));

            GameObject target = new GameObject("target");
            Material original = new Material(Shader.Find("Standard"));
            Texture texture = new Texture2D(2, 2);
            original.SetTexture("_MainTex", texture);
            MeshRenderer renderer = target.AddComponent<MeshRenderer>();
            renderer.materials = new[] { original };
            // The backup is taken before the change, so RestoreMaterials can later put the
            // Standard material back.
            MaterialBackup backup = new MaterialBackup(target.transform);
            // The new Unlit/Texture material receives the old _MainTex texture as _BaseTex; the
            // call returns the new materials, and the renderer now uses them.
            Material[] changed = MaterialHelper.ChangeMaterials(target.transform, new Material(Shader.Find("Unlit/Texture")), new[] { "Standard", "_MainTex" }, "_BaseTex");
            Assert.Same(texture, changed[0].GetTexture("_BaseTex"));
            Assert.Equal("Unlit/Texture", renderer.materials[0].shader.name);
            MaterialHelper.RestoreMaterials(backup);
            Assert.Equal("Standard", renderer.materials[0].shader.name);
            MeshFilter quad = target.AddComponent<MeshFilter>();
            quad.mesh.vertices = new[] { new Vector3(1f, 1f, 0f), new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 0f), new Vector3(3f, 2f, 0f) };
            MaterialHelper.mapUV_Planar(target, Vector3.zero, Vector3.forward, 0f);
            // Planar mapping along the forward axis spreads x from 1 to 3 and y from 1 to 2 over 0
            // to 1, so (1,1) gives (0,0), (3,1) gives (1,0), (1,2) gives (0,1) and (3,2) gives
            // (1,1).
            Assert.Equal("(0.0, 0.0) (1.0, 0.0) (0.0, 1.0) (1.0, 1.0)", string.Join(" ", quad.mesh.uv2));
            quad.mesh.vertices = new[] { new Vector3(1f, 1f, 0f), new Vector3(-1f, 2f, 0f), new Vector3(0f, 1f, 1f) };
            // Both mappings write the mesh's second UV set, uv2, not uv.
            MaterialHelper.mapUV_Cylindrical(target, Vector3.zero, Vector3.down);
            Assert.Equal("(0.0, 0.0) (1.0, 1.0) (0.5, 0.0)", string.Join(" ", quad.mesh.uv2));
            GameObject wheel = new GameObject("wheel");
            wheel.transform.SetParent(target.transform);
            wheel.AddComponent<MeshRenderer>();
            // The wheel's renderer is left out because the wheel transform is in the exclusion
            // list, so only the target's renderer is returned.
            Assert.Equal(new Renderer[] { renderer }, MaterialHelper.GetAllRenderers(target.transform, new List<Transform> { wheel.transform }));

            UnityEngine.PostProcessing.MaterialFactory factory = new UnityEngine.PostProcessing.MaterialFactory();
            // The factory caches by shader name: two Gets return the same material, named with a
            // "PostFX - " prefix.
            Assert.Same(factory.Get("Unlit/Color"), factory.Get("Unlit/Color"));
            Assert.Equal("PostFX - Color", factory.Get("Unlit/Color").name);
            // A shader name that cannot be found throws ArgumentException rather than returning a
            // material.
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        }
    }
}

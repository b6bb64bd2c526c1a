/*
 * Builds the whole game scene in code under one root object, "Scene", which stays inactive until
 * the end. Layers come first, then the event system, the systems and their data, the canvas with
 * one hidden object per screen, the arena, the state machines, and finally the per-area partial
 * builders. SceneTools.Fill then fills the references left unset, and only after that is the root
 * activated, so no component under it gets its activation calls before its references are in
 * place. Later steps look objects up by the names given here, such as Systems/Car or
 * GameStateMachine/StatsState, so renaming a made object means changing those lookups too.
 */
using System;
using Rekt.Challenges;
using Rekt.StuntDetectors;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneTools;

namespace Host
{
    // What the game's scene, prefabs and assets would hold: the values are set here, the other
    // references are filled by rule (SceneTools.Fill).
    public static partial class Scene
    {
        /// <summary>
        /// Layer numbers used both for objects' layers and for masks: 1 &lt;&lt; VehiclesLayer is
        /// 256 and 1 &lt;&lt; GroundLayer is 512.
        /// </summary>
        public const int VehiclesLayer = 8;
        public const int GroundLayer = 9;

        public static void Build()
        {
            // The layers are registered under the same numbers the masks below are built from.
            HostOnly.AddLayer("Vehicles", VehiclesLayer);
            HostOnly.AddLayer("Ground", GroundLayer);
            HostOnly.AddLayer("ExcludeFromPostProcess", 10);
            // The static ground mask has only layer 9 set.
            GlobalControl.groundMaskStatic = 1 << GroundLayer;

            GameObject scene = new GameObject("Scene");
            // Deactivated before any children are added. Everything made below inherits the
            // inactive state until the root is activated as the last step.
            scene.SetActive(false);
            Transform root = scene.transform;
            Make("EventSystem", root, typeof(EventSystem));
            Systems(Make("Systems", root).transform);
            Transform canvas = Make("Canvas", root, typeof(RectTransform), typeof(Canvas)).transform;
            Canvas(canvas);
            Arena(Make("Arena", root).transform);
            States(Make("GameStateMachine", root, typeof(GameStateMachine)).transform, canvas);
            // The area builders run after Canvas and States because they find objects those made.
            BuildRuns(root, canvas);
            BuildMenus(root, canvas);
            BuildSettings(root, canvas);
            // Fill runs after every builder, so the values set explicitly are already in place
            // when the rule fills the rest.
            Fill(scene);
            scene.SetActive(true);
        }

        // Each area's extra scene values, in a file of its own (Scene.<Area>.cs) where it has any.
        static partial void BuildRuns(Transform root, Transform canvas);
        static partial void BuildMenus(Transform root, Transform canvas);
        static partial void BuildSettings(Transform root, Transform canvas);

        private static void Systems(Transform root)
        {
            Make("DetectInput", root, typeof(DetectInput));
            Make("Advertisement", root, typeof(Advertisement));
            Make("Audio", root, typeof(Audio));
            Make("Localization", root, typeof(Localization));
            Make("Score", root, typeof(Score));
            Make("Replay", root, typeof(Replay));
            Make("VibrationManager", root, typeof(VibrationManager));
            Make("CameraManager", root, typeof(CameraManager));
            Make("Timer", root, typeof(Timer));
            Make("StuntManager", root, typeof(StuntManager));
            Make("UI", root, typeof(UI));
            Visual visual = Make<Visual>("Visual", root);
            // Three effects profiles; Off leaves both flags at their defaults.
            Set(visual, "effectsProfiles", new[]
            {
                new Visual.EffectsProfile { Name = "High", PostProcessing = true, Pixelization = false },
                new Visual.EffectsProfile { Name = "Retro", PostProcessing = true, Pixelization = true },
                new Visual.EffectsProfile { Name = "Off" },
            });
            Set(visual, "qualityLevels", new[] { "Low", "Medium", "High" });
            // Index 2 of qualityLevels, which is High.
            Set(visual, "defaultQualityLevel", 2);

            LevelDataLibrary library = Make<LevelDataLibrary>("LevelDataLibrary", root);
            // The tutorial is the only level not available in multiplayer.
            Set(library, "levels", new System.Collections.Generic.List<LevelDataLibrary.LevelData>
            {
                new LevelDataLibrary.LevelData { Level = LevelName.TutorialLevel },
                new LevelDataLibrary.LevelData { Level = LevelName.StuntArena, AvailableInMultiplayer = true },
                new LevelDataLibrary.LevelData { Level = LevelName.SkatePark, AvailableInMultiplayer = true },
                new LevelDataLibrary.LevelData { Level = LevelName.City, AvailableInMultiplayer = true },
            });

            Level level = Make<Level>("Level", root);
            // The challenge manager lives on the Level object.
            ChallengeManager challenges = level.gameObject.AddComponent<ChallengeManager>();
            Set(challenges, "descriptors", Challenges());

            Car car = Make<Car>("Car", root);
            // One car prefab serves all six cars; Scene.Menus later adds a seventh, the spinner,
            // with the same prefab.
            VehicleParent prefab = CarPrefab(root);
            // Only the buggy is available from the start. The truck carries a ScoreToWin of 5000.
            Set(car, "cars", new[]
            {
                new CarData { Id = "buggy", Name = "Buggy", Type = CarType.All, Prefab = prefab, AvailableFromStart = true },
                new CarData { Id = "truck", Name = "Truck", Type = CarType.All, Prefab = prefab, ScoreToWin = 5000 },
                new CarData { Id = "valk", Name = "Valk", Type = CarType.Special, Prefab = prefab },
                new CarData { Id = "adamski", Name = "Adamski", Type = CarType.Special, Prefab = prefab },
                new CarData { Id = "rocket", Name = "Rocket", Type = CarType.Special, Prefab = prefab },
                new CarData { Id = "logo", Name = "Logo", Type = CarType.Special, Prefab = prefab },
            });
            Set(car, "cameraPrefab", CameraPrefab(root));
            Transform[] spawns = new Transform[4];
            for (int i = 0; i < spawns.Length; i++)
            {
                spawns[i] = Make("SpawnPoint" + i, root).transform;
                // Four spawn points 6 units apart on x, at 0, 6, 12 and 18, all at height 1.
                spawns[i].position = new Vector3(i * 6f, 1f, 0f);
            }
            Set(car, "spawnPoints", spawns);
            Transform menuPoint = Make("MenuStandingPoint", root).transform;
            // The menu standing point is 40 units back on z from the spawn row.
            menuPoint.position = new Vector3(0f, 1f, -40f);
            Set(car, "menuStandingPoint", menuPoint);
            // Two options per customization slot, each a data object named by its id.
            Set(car, "wheels", Customizations("wheels-default", "wheels-spoked"));
            Set(car, "spoilers", Customizations("spoiler-none", "spoiler-wing"));
            Set(car, "stickers", Customizations("sticker-none", "sticker-flames"));

            // The multiplayer mode is a ScriptableObject registered as an asset under
            // "MultiplayerGameMode", not an object in the scene.
            BajaMultiplayerGameMode baja = ScriptableObject.CreateInstance<BajaMultiplayerGameMode>();
            baja.name = "Baja";
            // The ground mask selects layer 9 and the vehicle mask layer 8, the layers given to
            // the ground boxes and the car prefab.
            Set(baja, "groundMask", (LayerMask)(1 << GroundLayer));
            Set(baja, "vehicleMask", (LayerMask)(1 << VehiclesLayer));
            Set(baja, "checkpointPrefab", Checkpoint(root));
            HostOnly.RegisterAsset("MultiplayerGameMode", baja);
        }

        private static ChallengeDesciptor[] Challenges()
        {
            // Four challenges of rising difficulty, each with its tutorial hint and action.
            return new[]
            {
                Challenge("steer-1", "challenge-steer", ChallengeDifficulty.Tutorial, TutorialHintType.Steering, ChallengeActionType.DoSteerAny, 1, 1, 50),
                Challenge("flip-1", "challenge-flip-back", ChallengeDifficulty.Easy, TutorialHintType.Flipping, ChallengeActionType.DoFlipBack, 1, 2, 75),
                Challenge("drift-1", "challenge-drift", ChallengeDifficulty.Easy, TutorialHintType.Drift, ChallengeActionType.DoDrift, 10, 20, 100),
                Challenge("spin-1", "challenge-spin-right", ChallengeDifficulty.Medium, TutorialHintType.Spinning, ChallengeActionType.DoSpinRight, 1, 3, 100),
            };
        }

        /// <summary>
        /// Builds one descriptor; the hash is also its object name. min and max go to minAmount and
        /// maxAmount as given; drift-1, for example, gets 10 and 20 with a reward of 100.
        /// </summary>
        private static ChallengeDesciptor Challenge(string hash, string key, ChallengeDifficulty difficulty, TutorialHintType hint, ChallengeActionType action, int min, int max, int reward)
        {
            ChallengeDesciptor d = ScriptableObject.CreateInstance<ChallengeDesciptor>();
            d.name = hash;
            Set(d, "hash", hash);
            Set(d, "textKey", key);
            Set(d, "difficulty", difficulty);
            Set(d, "tutorialHint", hint);
            Set(d, "action", action);
            Set(d, "minAmount", min);
            Set(d, "maxAmount", max);
            Set(d, "reward", reward);
            return d;
        }

        private static CarCustomizationDataObject[] Customizations(params string[] ids)
        {
            // One data object per id, with its object name and its id field both set to the id.
            return Array.ConvertAll(ids, id =>
            {
                CarCustomizationDataObject c = ScriptableObject.CreateInstance<CarCustomizationDataObject>();
                c.name = id;
                Set(c, "id", id);
                return c;
            });
        }

        private static VehicleParent CarPrefab(Transform root)
        {
            GameObject go = Make("CarPrefab", root);
            // The prefab is kept inactive so its components don't run on the template itself.
            go.SetActive(false);
            go.tag = "Car";
            // On the Vehicles layer, which the camera's carMask and Baja's vehicleMask select.
            go.layer = VehiclesLayer;
            go.AddComponent<Rigidbody>().mass = 1000f;
            // A box 1.8 wide, 0.8 high and 4 long, the size the unlock crate's walls are spaced
            // around.
            go.AddComponent<BoxCollider>().size = new Vector3(1.8f, 0.8f, 4f);
            go.AddComponent<Motor>();
            go.AddComponent<FlipControl>().flipPower = 40f;
            VehicleParent vp = go.AddComponent<VehicleParent>();
            go.AddComponent<CarInput>();
            // A linear curve from (0,0) to (1,1), so steer input maps to itself over that range.
            Set(go.GetComponent<CarInput>(), "steerInputCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            go.AddComponent<StuntDetect>();
            go.AddComponent<StuntJumpDetector>();
            go.AddComponent<StuntFlipDetector>();
            go.AddComponent<StuntDriftDetector>();
            go.AddComponent<StuntWheelsDetector>();
            go.AddComponent<StuntGrindDetector>();
            go.AddComponent<CarCollisionHandler>();
            go.AddComponent<VehicleDebug>();
            go.AddComponent<VehicleChanger>();
            for (int i = 0; i < 4; i++)
            {
                // i % 2 picks the side and i < 2 the end: Wheel0 at (-0.8, 0, 1.3), Wheel1 at
                // (0.8, 0, 1.3), Wheel2 at (-0.8, 0, -1.3), Wheel3 at (0.8, 0, -1.3).
                Make("Wheel" + i, go.transform, typeof(Wheel)).transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0f, i < 2 ? 1.3f : -1.3f);
            }
            Make("r_CarDebugInfoText", go.transform, typeof(TextMesh));
            // StabilizeVisual gets a child named visual.
            Make("visual", Make("StabilizeVisual", go.transform, typeof(StabilizeVisual)).transform);
            return vp;
        }

        private static CameraController CameraPrefab(Transform root)
        {
            GameObject go = Make("CameraPrefab", root);
            // An inactive template, like the car prefab.
            go.SetActive(false);
            go.AddComponent<RektFMODListener>();
            // The shake moves its own object about its rest position, so it sits with the camera on
            // a child of the rig that the controller moves.
            GameObject view = Make("Camera", go.transform, typeof(Camera), typeof(CameraShake));
            Camera cam = view.GetComponent<Camera>();
            CameraShake shake = view.GetComponent<CameraShake>();
            CameraController controller = go.AddComponent<CameraController>();
            // The controller is pointed at the child camera and its shake.
            Set(controller, "cam", cam);
            Set(controller, "cameraShake", shake);
            // carMask selects layer 8 and castMask layer 9.
            Set(controller, "carMask", (LayerMask)(1 << VehiclesLayer));
            Set(controller, "castMask", (LayerMask)(1 << GroundLayer));
            foreach (string effect in new[] { "boostLines", "speedWaves" })
            {
                // Each effect renderer gets its own material and is set on the controller field of
                // the same name.
                MeshRenderer renderer = Make<MeshRenderer>(effect, go.transform);
                renderer.sharedMaterial = new Material(Shader.Find("Standard"));
                Set(controller, effect, renderer);
            }
            Make("rektText", go.transform);
            Make("bankedText", go.transform);
            // The arrow is given the same camera. Its on-screen corners are four children, Corner0
            // to Corner3.
            Arrow arrow = Make<Arrow>("Arrow", go.transform);
            Set(arrow, "myCamera", cam);
            Make("onScreenGO", arrow.transform, typeof(MeshRenderer));
            Make("offScreenGO", arrow.transform, typeof(MeshRenderer));
            Transform[] corners = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                corners[i] = Make("Corner" + i, arrow.transform).transform;
            }
            Set(arrow, "onScreenCorners", corners);
            return controller;
        }

        private static CollectibleBaja Checkpoint(Transform root)
        {
            // Cloned and only moved, so the template is an active one kept far below the arena.
            GameObject go = Make("CheckpointPrefab", root);
            go.transform.position = Vector3.down * 1000f;
            // A trigger collider, so cars pass through the checkpoint rather than hit it.
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go.AddComponent<CollectibleBaja>();
        }

        private static void Arena(Transform root)
        {
            ShaderColorController colors = Make("ArenaEffectsManager", root, typeof(ArenaEffectsManager), typeof(ShaderColorController)).GetComponent<ShaderColorController>();
            // Two colour groups of four colours each, plus a two-colour dark mode group.
            Set(colors, "colorGroups", new[]
            {
                new ShaderColorController.ColorGroup { Colors = new[] { Color.white, Color.yellow, new Color(1f, 0.5f, 0f), Color.red } },
                new ShaderColorController.ColorGroup { Colors = new[] { Color.white, Color.cyan, Color.blue, Color.magenta } },
            });
            Set(colors, "darkModeGroup", new ShaderColorController.ColorGroup { Colors = new[] { Color.black, Color.grey } });
            // The ground is 6000 by 6000 and centred 0.5 below zero, so its top face is at y 0.
            Box("Ground", root, new Vector3(0f, -0.5f, 0f), new Vector3(6000f, 1f, 6000f), "Ground", GroundLayer);
            // The ramp is centred at z 40 and tilted -20 degrees about x.
            Box("Ramp", root, new Vector3(0f, 1f, 40f), new Vector3(8f, 1f, 12f), "Ground", GroundLayer).transform.rotation = Quaternion.Euler(-20f, 0f, 0f);
            // The rail lies on the line a car takes after half a second of full left steer one second
            // into a run, behind a kicker that lifts it onto the rail.
            Quaternion heading = Quaternion.Euler(0f, 286.5f, 0f);
            Vector3 kicker = new Vector3(-20.2f, 0.3f, 27.5f);
            // The kicker takes the rail's heading and tilts 15 degrees on top of it.
            Box("Kicker", root, kicker, new Vector3(4f, 1f, 6f), "Ground", GroundLayer).transform.rotation = heading * Quaternion.Euler(-15f, 0f, 0f);
            // The rail's centre is 29 units along the heading from the kicker, at height 2.8.
            // Being 30 long and turned to the heading, it runs from 14 to 44 units past the
            // kicker's centre.
            Box("Rail", root, new Vector3(kicker.x, 2.8f, kicker.z) + heading * Vector3.forward * 29f, new Vector3(0.6f, 0.4f, 30f), "Rail", GroundLayer).transform.rotation = heading;
            // The crowd is an animated object tagged AnimatedSpot.
            Make("Crowd", root, typeof(Animator)).tag = "AnimatedSpot";
            for (int i = 0; i < 3; i++)
            {
                // Three clock pickups at x 20 and z 20, 35 and 50, each a trigger.
                GameObject clock = Box("Clock" + i, root, new Vector3(20f, 1f, 20f + i * 15f), Vector3.one * 2f, "Untagged", 0);
                clock.GetComponent<BoxCollider>().isTrigger = true;
                Set(clock.AddComponent<Collectible>(), "subject", Collectible.Type.Clock);
            }
            GameObject falcon = Box("UnlockFalcon", root, new Vector3(60f, 1f, 60f), new Vector3(6f, 4f, 6f), "Untagged", 0);
            // The falcon unlock is a trigger box 6 by 4 by 6.
            falcon.GetComponent<BoxCollider>().isTrigger = true;
            falcon.AddComponent<UnlockFalcon>();
            UFOPickupSpawner spawner = Make<UFOPickupSpawner>("UFOPickupSpawner", root);
            spawner.transform.position = new Vector3(-60f, 0f, 60f);
            // The spawner's landing point is a child of the spawner.
            Make("LandingPoint", spawner.transform);
            // The spawner clones the prefab without activating it, so the template is an active one
            // kept far below the arena.
            GameObject ufo = Make("UFOPickup", root);
            ufo.transform.position = Vector3.down * 1000f;
            BoxCollider ufoTrigger = ufo.AddComponent<BoxCollider>();
            ufoTrigger.isTrigger = true;
            ufoTrigger.size = new Vector3(8f, 6f, 8f);
            ufo.AddComponent<Rigidbody>().isKinematic = true;
            Make<MeshRenderer>("beam", ufo.transform).sharedMaterial = new Material(Shader.Find("Standard"));
            Set(spawner, "ufoPrefab", ufo.AddComponent<UFOPickup>());
            // The train is an Obstacle-tagged box moved by TrainMovement, with gravity off on its
            // Rigidbody.
            GameObject train = Box("Train", root, new Vector3(100f, 1.5f, 0f), new Vector3(3f, 3f, 12f), "Obstacle", 0);
            train.AddComponent<Rigidbody>().useGravity = false;
            train.AddComponent<TrainMovement>();
            Make("Windmill", root, typeof(TransformRotator));
        }

        private static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag, int layer)
        {
            // The collider keeps its default unit size, so the scale alone gives the box its size.
            // Position is set in world space.
            GameObject go = Make(name, parent, typeof(BoxCollider));
            go.transform.position = position;
            go.transform.localScale = size;
            go.tag = tag;
            go.layer = layer;
            return go;
        }

        private static void Canvas(Transform canvas)
        {
            foreach (Type screen in new[]
            {
                typeof(LoadingUI), typeof(HudUI), typeof(ControlUI), typeof(GameoverUI), typeof(TimedBriefingUI), typeof(ScoreUI),
                typeof(GameSettingsUI), typeof(SwitchControlGuideUI), typeof(ConfirmWidgetUI), typeof(CarSelectionUI),
                typeof(CheatUI), typeof(SpinUI), typeof(MenuSettingsUI), typeof(MultiplayerSetupUI), typeof(MultiplayerCarSelectionUI),
                typeof(MultiplayerDriveUI), typeof(MultiplayerGameOverUI), typeof(IntroductionUI),
            })
            {
                // One hidden object per screen type, named after the type; canvas.Find uses that
                // name here and in Scene.Menus.
                Make(screen.Name, canvas, typeof(RectTransform), screen).SetActive(false);
            }
            TimedBriefingUI briefing = canvas.Find("TimedBriefingUI").GetComponent<TimedBriefingUI>();
            // The briefing has three rows, each with a description, progress and reward label and
            // a collect button.
            Many<Text>(briefing, "descriptionLabels", "description0", "description1", "description2");
            Many<Text>(briefing, "progressLabels", "progress0", "progress1", "progress2");
            Many<Text>(briefing, "rewardLabels", "reward0", "reward1", "reward2");
            foreach (Button collect in Many<Button>(briefing, "collectButtons", "collect0", "collect1", "collect2"))
            {
                // Each collect button gets an Image.
                collect.gameObject.AddComponent<Image>();
            }
            // The cheat screen's button template, with an Image and a label text.
            Button key = Ui<Button>("buttonTemplate", canvas.Find("CheatUI"));
            key.gameObject.AddComponent<Image>();
            Ui<Text>("label", key.transform);
            // ControlUI gets three canvas groups: left, right and brake.
            Many<CanvasGroup>(canvas.Find("ControlUI").GetComponent<ControlUI>(), "buttons", "left", "right", "brake");
            // SavingWidgetUI and LoaderOverlay are made after the loop, so the loop doesn't
            // deactivate them.
            Make("SavingWidgetUI", canvas, typeof(RectTransform), typeof(SavingWidgetUI));
            Make<LoaderOverlay>("LoaderOverlay", canvas);
        }

        private static void States(Transform machine, Transform canvas)
        {
            MenuState menu = Make<MenuState>("MenuState", machine);
            GameObject menuUI = Make("MenuUI", canvas, typeof(RectTransform));
            Set(menu, "menuUI", menuUI);
            // The menu's buttons sit under MenuUI, where Scene.Menus finds spinButton and
            // multiplayerButton.
            foreach (string button in new[] { "playButton", "modeButton", "multiplayerButton", "settingsButton", "statsButton", "spinButton" })
            {
                Set(menu, button, Ui<Button>(button, menuUI.transform));
            }
            Set(menu, "modeText", Ui<Text>("modeText", menuUI.transform));
            // backButton is made directly on the canvas, not under MenuUI.
            Set(menu, "backButton", Ui<Button>("backButton", canvas));
            // Top-level states sit directly under GameStateMachine; Scene.Menus finds StatsState
            // by that path.
            Make<LoadLevelState>("LoadLevelState", machine);
            Make<CarSelectionState>("CarSelectionState", machine);
            Make<SpinState>("SpinState", machine);
            Make<StatsState>("StatsState", machine);
            Make<MultiplayerSetupState>("MultiplayerSetupState", machine);
            Make<MultiplayerCarSelectionState>("MultiplayerCarSelectionState", machine);

            // Each gameplay machine gets its own reset, countdown or drive and pause states. The
            // same child names under different machines stay apart because each is made under its
            // own parent.
            Transform timed = Make("TimedGameplayStateMachine", machine, typeof(TimedGameplayStateMachine)).transform;
            // A reset state with a 2-second default load.
            Set(Make<BaseResetLevelState>("BaseResetLevelState", timed), "defaultLoadDuration", 2f);
            Make<TimedBriefingState>("TimedBriefingState", timed);
            Make<BaseCountdownState>("BaseCountdownState", timed);
            // The timed drive lasts 60 seconds.
            Set(Make<TimedDriveState>("TimedDriveState", timed), "runDuration", 60f);
            Make<PauseState>("PauseState", timed);
            Make<GameOverState>("GameOverState", timed);
            Make<DebriefState>("DebriefState", timed);
            Make<ScoreState>("ScoreState", timed);

            Transform freeroam = Make("FreeroamGameplayStateMachine", machine, typeof(FreeroamGameplayStateMachine)).transform;
            Set(Make<BaseResetLevelState>("BaseResetLevelState", freeroam), "defaultLoadDuration", 2f);
            Make<FreeroamBriefingState>("FreeroamBriefingState", freeroam);
            Make<BaseCountdownState>("BaseCountdownState", freeroam);
            Make<FreeroamDriveState>("FreeroamDriveState", freeroam);
            Make<PauseState>("PauseState", freeroam);

            // The multiplayer machine uses its own reset state type, also with a 2-second default
            // load.
            Transform multiplayer = Make("MultiplayerGameplayStateMachine", machine, typeof(MultiplayerGameplayStateMachine)).transform;
            Set(Make<MultiplayerResetLevelState>("MultiplayerResetLevelState", multiplayer), "defaultLoadDuration", 2f);
            Make<MultiplayerDriveState>("MultiplayerDriveState", multiplayer);
            Make<PauseState>("PauseState", multiplayer);
            Make<MultiplayerGameOverState>("MultiplayerGameOverState", multiplayer);
        }
    }
}

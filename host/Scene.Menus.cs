/*
 * Fills in the menu screens' content as part of Scene.Build. Build calls it after the systems,
 * canvas screens, arena and state machines exist and before SceneTools.Fill, so every root.Find
 * and canvas.Find here relies on those objects already being there. It adds a spinner car to the
 * car list and gives the player markers their own materials. It also builds the garage
 * customization and upgrade controls, the unlock crate, the stats screen's templates, the
 * multiplayer setup, car selection, drive and game-over controls, and the menu message template.
 * Values are written with Set; references not set here are left to the fill rule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneTools;

namespace Host
{
    // The menus' screens: garage, spin, stats and the multiplayer screens.
    public static partial class Scene
    {
        /// <summary>
        /// Runs while the scene root is still inactive, so nothing built here gets its activation
        /// calls until Build activates the root.
        /// </summary>
        static partial void BuildMenus(Transform root, Transform canvas)
        {
            Car car = root.Find("Systems/Car").GetComponent<Car>();
            // The car list set in Systems is read back, extended and written back as a new array,
            // because an array can't grow. cars[0] is the buggy, so the spinner shares its prefab.
            List<CarData> cars = new List<CarData>(Get<CarData[]>(car, "cars"));
            cars.Add(new CarData { Id = "spinner", Name = "Spinner", Type = CarType.Spinner, Prefab = cars[0].Prefab });
            Set(car, "cars", cars.ToArray());

            // The players' markers are coloured through their renderers' materials.
            foreach (Renderer marker in root.Find("Systems/CameraPrefab/Arrow").GetComponentsInChildren<Renderer>(true))
            {
                // Each renderer, inactive ones included, gets a material of its own, so a colour
                // set on one marker's material leaves the others as they are.
                marker.sharedMaterial = new Material(Shader.Find("Standard"));
            }

            Garage(canvas.Find("CarSelectionUI"));
            Crate(root);
            Stats(root.Find("GameStateMachine/StatsState").GetComponent<StatsState>(), canvas);
            Multiplayer(root.Find("GameStateMachine/MultiplayerGameplayStateMachine"), canvas);
            Messages(root.Find("GameStateMachine/MenuState").GetComponent<MenuState>(), canvas);
        }

        // The menu message panel, copied for each message, and the one message: about spinning.
        private static void Messages(MenuState menu, Transform canvas)
        {
            MenuMessageUI template = Ui<MenuMessageUI>("MenuMessageUI", canvas);
            // The template stays inactive and is only a source for copies.
            template.gameObject.SetActive(false);
            Ui<Text>("openButtonText", Ui<Button>("openButton", template.transform).transform).text = "NEW";
            // The spin button gets an Image so the message can list it as the graphic to
            // highlight.
            Image spin = canvas.Find("MenuUI/spinButton").gameObject.AddComponent<Image>();
            Set(menu, "messages", new[] { new MenuState.Message { Id = "message-spin", Highlights = new[] { spin } } });
        }

        private static void Garage(Transform screen)
        {
            Transform menu = Make("customizationMenu", screen, typeof(RectTransform)).transform;
            Button customize = Ui<Button>("customizationButton", menu);
            // The label text is a child of the button, which is where GameHost's Label looks
            // first, so "customizationMenu/Customize" finds this button by its label.
            Ui<Text>("label", customize.transform).text = "Customize";
            // RectTransform fields are set here: the fill rule would give the screen's own.
            CarSelectionUI ui = screen.GetComponent<CarSelectionUI>();
            Set(ui, "customizeIcon", Ui<RectTransform>("customizeIcon", customize.transform));
            Set(ui, "backIcon", Ui<RectTransform>("backIcon", customize.transform));
            Ui<Text>("label", Ui<Button>("upgradeButton", menu).transform).text = "Upgrade";
            Transform drawer = Make("customizationDrawer", screen, typeof(RectTransform)).transform;
            // One button per category, named from it: Wheels gives customizationWheelsButton
            // holding customizationWheelsText.
            foreach (string category in new[] { "Wheels", "Spoiler", "Sticker" })
            {
                Ui<Text>("customization" + category + "Text", Ui<Button>("customization" + category + "Button", drawer).transform).text = category;
            }
            CarUpgradeWindowUI window = Ui<CarUpgradeWindowUI>("upgradeWindow", screen);
            // The upgrade window starts hidden. Its item template holds five bar images and the
            // colours an item uses for its states.
            window.gameObject.SetActive(false);
            CarUpgradeItemUI item = Ui<CarUpgradeItemUI>("carUpgradeItemTemplate", window.transform);
            Many<Image>(item, "bars", "bar1", "bar2", "bar3", "bar4", "bar5");
            Set(item, "ItemSelectedColor", Color.white);
            Set(item, "ItemDeselectedColor", Color.grey);
            Set(item, "ActiveColor", Color.green);
            Set(item, "InactiveColor", Color.yellow);
            Set(item, "DisabledColor", Color.black);
        }

        // The crate a newly won car is revealed in: the garage clones it around the car and opens it.
        private static void Crate(Transform root)
        {
            GameObject crate = Make("UnlockBox", root, typeof(UnlockBox));
            // The crate is an inactive template, and the explosion values are stored on it so
            // every clone carries them.
            crate.SetActive(false);
            Set(crate.GetComponent<UnlockBox>(), "explosionForce", 600f);
            Set(crate.GetComponent<UnlockBox>(), "explosionRadius", 100f);
            Set(crate.GetComponent<UnlockBox>(), "upForce", 5f);
            Set(crate.GetComponent<UnlockBox>(), "vibrationAmount", 0.5f);
            Make("explosionPosition", crate.transform);
            Make("explosionParticles", crate.transform, typeof(ParticleSystem));
            for (int i = 0; i < 4; i++)
            {
                // Walls 0 and 1 are side walls at x ±1.1, thin in x. Walls 2 and 3 are end walls
                // at z ±2.3, thin in z. Their inner faces at x ±1.0 and z ±2.2 leave a 2.0 by 4.4
                // space around the car prefab's 1.8 by 4 collider.
                Vector3 side = i < 2 ? new Vector3(i == 0 ? -1.1f : 1.1f, 0f, 0f) : new Vector3(0f, 0f, i == 2 ? -2.3f : 2.3f);
                Box("Wall" + i, crate.transform, side, i < 2 ? new Vector3(0.2f, 2f, 4.4f) : new Vector3(2.4f, 2f, 0.2f), "Untagged", 0).AddComponent<Rigidbody>();
            }
        }

        private static void Stats(StatsState state, Transform canvas)
        {
            GameObject ui = Make("StatsUI", canvas, typeof(RectTransform));
            // StatsUI starts hidden. The state is given both it and its back button.
            ui.SetActive(false);
            Set(state, "statsUI", ui);
            Set(state, "backButton", Ui<Button>("backButton", ui.transform));
            ToggleGroup group = Ui<ToggleGroup>("levels", ui.transform);
            Set(state, "levelToggleGroup", group);
            // A level toggle template inside the levels group.
            StatsLevelUI level = Ui<StatsLevelUI>("levelTemplate", group.transform);
            Set(level, "Toggle", Ui<Toggle>("Toggle", level.transform));
            // The toggle's group field is written directly so the template's toggle belongs to the
            // levels group.
            Set(level.Toggle, "m_Group", group);
            Set(level, "label", Ui<Text>("label", level.transform));
            Set(state, "levelTemplate", level);
            StatsItemUI item = Ui<StatsItemUI>("itemTemplate", Make("items", ui.transform, typeof(RectTransform)).transform);
            Set(item, "rankContainer", Ui<RectTransform>("rankContainer", item.transform));
            // rankContainer must already exist, because these two lines find it by name to put the
            // image and the text under it.
            Set(item, "rankImage", Ui<Image>("rankImage", item.transform.Find("rankContainer")));
            Set(item, "rankText", Ui<Text>("rankText", item.transform.Find("rankContainer")));
            Set(state, "itemTemplate", item);
            // One entry per leaderboard, pairing it with the localisation key of its level's name.
            Set(state, "levels", new[]
            {
                new StatsState.LevelLeaderboardLocalisationMap { leaderboard = LevelLeaderboard.StuntArena, localisationKey = "levelselect-level-name-stuntarena" },
                new StatsState.LevelLeaderboardLocalisationMap { leaderboard = LevelLeaderboard.SkatePark, localisationKey = "levelselect-level-name-skatepark" },
                new StatsState.LevelLeaderboardLocalisationMap { leaderboard = LevelLeaderboard.City, localisationKey = "levelselect-level-name-city" },
            });
        }

        private static void Multiplayer(Transform machine, Transform canvas)
        {
            // The player count display sits under the menu's multiplayer button. It holds an empty
            // container and an inactive "P" text that serves as the icon template.
            MenuMultiplayerAmountButton amount = Ui<MenuMultiplayerAmountButton>("MenuMultiplayerAmountButton", canvas.Find("MenuUI/multiplayerButton"));
            RectTransform players = Ui<RectTransform>("playerContainer", amount.transform);
            Text icon = Ui<Text>("playerTemplate", players);
            icon.text = "P";
            icon.gameObject.SetActive(false);
            Set(amount, "playerContainer", players);
            Set(amount, "playerTemplate", icon.gameObject);

            Transform setup = canvas.Find("MultiplayerSetupUI");
            // The rows are created in this order, which is also their navigation order.
            Button[] rows = Array.ConvertAll(new[] { "levelButton", "modeButton", "timeLimitButton", "playButton", "controlsButton" }, n => Ui<Button>(n, setup));
            for (int i = 0; i < rows.Length; i++)
            {
                // Indices are clamped, so up from the first row and down from the last row point
                // back to that row: for i = 0, up is rows[0]; for i = 4, down is rows[4].
                rows[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = rows[Math.Max(i - 1, 0)], selectOnDown = rows[Math.Min(i + 1, rows.Length - 1)] };
            }
            // rows[1] is the mode button.
            Set(setup.GetComponent<MultiplayerSetupUI>(), "selectOnControllerInput", rows[1].gameObject);
            MultiplayerSetupControllerWindow controllers = Make<MultiplayerSetupControllerWindow>("controllerWindow", setup);
            Transform slides = Make("slidesContainer", controllers.transform, typeof(RectTransform)).transform;
            // Three slide texts, each named slide, under slidesContainer.
            foreach (string slide in new[] { "Connect a controller per player", "Steer with the left stick", "Boost with the right trigger" })
            {
                Ui<Text>("slide", slides).text = slide;
            }
            Ui<Button>("nextButton", controllers.transform);
            Ui<Button>("previousButton", controllers.transform);

            MultiplayerCarSelectionUI selection = canvas.Find("MultiplayerCarSelectionUI").GetComponent<MultiplayerCarSelectionUI>();
            // The car selection and drive screens both get the two- and four-player layouts.
            PlayerLayouts(selection);
            // Font sizes for the normal text and for the countdown.
            Set(selection, "normalFontSize", 30);
            Set(selection, "countdownFontSize", 60);
            Ui<Text>("continueLabel", Ui<Button>("continueButton", selection.transform).transform);

            MultiplayerGameOverUI gameOver = canvas.Find("MultiplayerGameOverUI").GetComponent<MultiplayerGameOverUI>();
            // The game-over screen's new car icon is set explicitly.
            Set(gameOver, "newCarIcon", Ui<RectTransform>("newCarIcon", gameOver.transform));

            MultiplayerDriveUI drive = canvas.Find("MultiplayerDriveUI").GetComponent<MultiplayerDriveUI>();
            PlayerLayouts(drive);
            // The time-remaining label sits under a timePanel on the drive screen.
            Ui<Text>("timeRemainingLabel", Make("timePanel", drive.transform, typeof(RectTransform)).transform);
        }

        private static void PlayerLayouts(Component screen)
        {
            foreach (int count in new[] { 2, 4 })
            {
                // For 2 players the layout is twoPlayer with player0 and player1. For 4 it is
                // fourPlayer with player0 to player3.
                Transform layout = Make(count == 2 ? "twoPlayer" : "fourPlayer", screen.transform, typeof(RectTransform)).transform;
                for (int i = 0; i < count; i++)
                {
                    // Each container's playerId equals its index within its layout.
                    Set(Ui<MultiplayerPlayerUIContainer>("player" + i, layout), "playerId", i);
                }
            }
        }
    }
}

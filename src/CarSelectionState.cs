/*
 * Handlers on CarSelectionUI events drive three pieces of state: shownCar, which indexes car.Cars;
 * category, where Car means browsing cars and the others mean stepping through parts; and the
 * customizing and upgrading flags. Back unwinds that state in a fixed order, from upgrade window
 * to category to customization and then to the menu, and continue proceeds only from the plain car
 * view. Handlers added in OnActivate are removed in OnDeactivate, which also closes an open
 * upgrade window.
 */
using UnityEngine;

/// <summary>
/// The garage: browses the cars (a car won elsewhere is revealed here), dresses the shown car by
/// category with the customizations won, buys or changes its upgrades (saved per car); continue
/// selects the shown car if available and loads the selected level, back steps out to the menu.
/// </summary>
public class CarSelectionState : State
{
    [SerializeField] private CarSelectionUI carSelectionUI;
    [SerializeField] private LevelDataLibrary levelDataLibrary;
    [SerializeField] private Car car;
    [SerializeField] private UnlockBox unlockBox;

    /// <summary>
    /// Index into car.Cars of the car on show; it differs from car.SelectedCarIndex until continue
    /// succeeds.
    /// </summary>
    private int shownCar;
    private CustomizationCategory category;
    private bool customizing;
    private bool upgrading;

    private string ShownCarId
    {
        get { return car.Cars[shownCar].Id; }
    }

    protected override void OnActivate()
    {
        if (car.MenuCar == null)
        {
            car.SpawnMenuCar(MenuCar.SpawnPosition.Standing);
        }
        carSelectionUI.ClickContinueEvent += OnContinue;
        carSelectionUI.ClickBackEvent += OnBack;
        carSelectionUI.ClickCustomizationMenuButtonEvent += OnCustomizationMenu;
        carSelectionUI.ClickUpgradeMenuButtonEvent += OnUpgradeMenu;
        carSelectionUI.ClickCustomizationButtonEvent += ShowCategory;
        carSelectionUI.ChangeCustomizationEvent += OnChangeCustomization;
        carSelectionUI.ChangeCarUpgradeEvent += OnChangeCarUpgrade;

        // A car won since the last visit is shown first, so the garage reveals it.
        shownCar = car.SelectedCarIndex;
        // The first UNLOCKABLE car wins; any others are revealed when browsed or on later visits.
        for (int i = 0; i < car.CarCount; i++)
        {
            if (car.GetCarStatus(car.Cars[i]) == CarStatus.UNLOCKABLE)
            {
                shownCar = i;
                break;
            }
        }
        carSelectionUI.SetActive(true);
        carSelectionUI.ShowCoinAmount(true);
        // Closing customization also resets the category to Car through ShowCategory, so every
        // visit starts on car browsing.
        SetCustomizing(false);
        ShowCar();
    }

    protected override void OnDeactivate()
    {
        carSelectionUI.ClickContinueEvent -= OnContinue;
        carSelectionUI.ClickBackEvent -= OnBack;
        carSelectionUI.ClickCustomizationMenuButtonEvent -= OnCustomizationMenu;
        carSelectionUI.ClickUpgradeMenuButtonEvent -= OnUpgradeMenu;
        carSelectionUI.ClickCustomizationButtonEvent -= ShowCategory;
        carSelectionUI.ChangeCustomizationEvent -= OnChangeCustomization;
        carSelectionUI.ChangeCarUpgradeEvent -= OnChangeCarUpgrade;
        if (upgrading)
        {
            ShowUpgrades(false);
        }
        carSelectionUI.SetActive(false);
    }

    private void ShowCar()
    {
        CarData data = car.Cars[shownCar];
        CarStatus status = car.GetCarStatus(data);
        if (status == CarStatus.UNLOCKABLE)
        {
            // Marking the car available means it is UNLOCKABLE only once, but the local status
            // still reads UNLOCKABLE below, so this showing gets the new-car label.
            car.SetCarAvailable(data);
            // The won car stands in a crate that opens once it is awake.
            UnlockBox crate = Instantiate(unlockBox, car.MenuCar.transform.position, car.MenuCar.transform.rotation);
            crate.gameObject.SetActive(true);
            // Invoke calls UnlockBox.Unlock by name after 0.5 seconds of scaled time.
            crate.Invoke("Unlock", 0.5f);
        }
        // UNLOCKABLE counts as available.
        bool available = status != CarStatus.UNAVAILABLE;
        // The upgrade window was filled for the car shown before, and a locked car is not dressed.
        if (upgrading)
        {
            ShowUpgrades(false);
        }
        if (!available)
        {
            SetCustomizing(false);
        }
        carSelectionUI.SetCar(data.Name);
        // The label shows "carselect-new-car" for UNLOCKABLE and "carselect-locked" for
        // UNAVAILABLE, and is hidden for AVAILABLE.
        carSelectionUI.ShowStatusLabel(status != CarStatus.AVAILABLE);
        carSelectionUI.SetStatusLabel(Text(available ? "carselect-new-car" : "carselect-locked"));
        carSelectionUI.SetSelectButtonVisible(available);
        carSelectionUI.SetCustomizationAvailable(available);
        carSelectionUI.ShowCustomizationButton(available);
        carSelectionUI.ShowUpgradeButton(available);
    }

    private void OnChangeCustomization(int direction)
    {
        if (category == CustomizationCategory.Car)
        {
            // Wraps at both ends: with 4 cars, index 0 and direction -1 give (0 - 1 + 4) % 4 = 3.
            shownCar = (shownCar + direction + car.CarCount) % car.CarCount;
            ShowCar();
            return;
        }
        // Steps through the customizations won in the category; nothing happens before one is won.
        CarCustomizationDataObject[] all = car.GetCustomizations(category);
        string current = car.GetCustomization(ShownCarId, category);
        // With no current part FindIndex returns -1; with three parts, direction 1 then gives
        // index 0 and direction -1 gives index 1.
        int index = System.Array.FindIndex(all, c => c.Id == current);
        // At most one full lap is taken. When the current part is the only one won, the lap ends
        // on it and sets it again.
        for (int step = 0; step < all.Length; step++)
        {
            index = (index + direction + all.Length) % all.Length;
            if (PlayerData.IsCustomizationWon(category, all[index]))
            {
                car.SetCustomization(ShownCarId, category, all[index].Id);
                carSelectionUI.SetCustomization(all[index].Id);
                return;
            }
        }
    }

    private void OnCustomizationMenu()
    {
        // From a part category the button only returns to car browsing; from Car it toggles
        // customization.
        if (category != CustomizationCategory.Car)
        {
            ShowCategory(CustomizationCategory.Car);
        }
        else
        {
            SetCustomizing(!customizing);
        }
    }

    private void SetCustomizing(bool open)
    {
        customizing = open;
        carSelectionUI.SetCustomizationEnabled(open);
        // A category button is enabled only when at least one part in it has been won.
        carSelectionUI.SetCustomizationCategoriesEnabled(AnyWon(CustomizationCategory.Wheels), AnyWon(CustomizationCategory.Spoiler), AnyWon(CustomizationCategory.Sticker));
        ShowCategory(CustomizationCategory.Car);
    }

    private bool AnyWon(CustomizationCategory customizationCategory)
    {
        return System.Array.Exists(car.GetCustomizations(customizationCategory), c => PlayerData.IsCustomizationWon(customizationCategory, c));
    }

    private void ShowCategory(CustomizationCategory shown)
    {
        category = shown;
        carSelectionUI.SetCustomizationCategoryFocus(shown);
        if (shown != CustomizationCategory.Car)
        {
            string current = car.GetCustomization(ShownCarId, shown);
            // A null or empty id shows the localized "none" text; otherwise the id itself is
            // shown.
            carSelectionUI.SetCustomization(string.IsNullOrEmpty(current) ? Text("carselect-customization-none") : current);
        }
    }

    private void OnUpgradeMenu()
    {
        ShowUpgrades(!upgrading);
    }

    private void ShowUpgrades(bool show)
    {
        upgrading = show;
        if (show)
        {
            carSelectionUI.ShowUpgradeWindowForCar(ShownCarId);
        }
        else
        {
            carSelectionUI.HideUpgradeWindow();
        }
    }

    private void OnChangeCarUpgrade(CarUpgradeData changed)
    {
        // Replaces the saved entry of the same upgrade type and writes the whole array back; an
        // absent type gives index -1 and the assignment throws.
        CarUpgradeData[] upgrades = PlayerData.GetCarUpgrades(ShownCarId);
        int index = System.Array.FindIndex(upgrades, u => u.Type == changed.Type);
        upgrades[index] = changed;
        PlayerData.SetCarUpgrades(ShownCarId, upgrades);
    }

    private void OnContinue()
    {
        // Ignored while the upgrade window is open, while a part category is shown, or for a
        // locked car. A won car passes, because ShowCar has already made it available.
        if (upgrading || category != CustomizationCategory.Car || car.GetCarStatus(car.Cars[shownCar]) == CarStatus.UNAVAILABLE)
        {
            return;
        }
        // This is the only place the selected car changes.
        car.SelectedCarIndex = shownCar;
        stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data
        {
            LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
            ContinueAction = LoadLevelState.ContinueAction.GotoGameplayState
        });
    }

    private void OnBack()
    {
        if (upgrading)
        {
            ShowUpgrades(false);
        }
        else if (category != CustomizationCategory.Car)
        {
            ShowCategory(CustomizationCategory.Car);
        }
        else if (customizing)
        {
            SetCustomizing(false);
        }
        else
        {
            stateMachine.GotoState<MenuState>();
        }
    }

    private static string Text(string key)
    {
        return Localization.Instance.LocalizationModel.GetText(key);
    }
}

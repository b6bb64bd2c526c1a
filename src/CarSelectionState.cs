using UnityEngine;

/// <summary>
/// The garage: shows the selected car; continue loads the selected level for the selected mode,
/// back returns to the menu.
/// </summary>
public class CarSelectionState : State
{
    [SerializeField] private CarSelectionUI carSelectionUI;
    [SerializeField] private LevelDataLibrary levelDataLibrary;
    [SerializeField] private Car car;

    protected override void OnActivate()
    {
        if (car.MenuCar == null)
        {
            car.SpawnMenuCar(MenuCar.SpawnPosition.Standing);
        }
        carSelectionUI.ClickContinueEvent += OnContinue;
        carSelectionUI.ClickBackEvent += OnBack;
        carSelectionUI.SetCar(car.CarName(car.SelectedCarIndex));
        carSelectionUI.SetActive(true);
    }

    protected override void OnDeactivate()
    {
        carSelectionUI.ClickContinueEvent -= OnContinue;
        carSelectionUI.ClickBackEvent -= OnBack;
        carSelectionUI.SetActive(false);
    }

    private void OnContinue()
    {
        stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data
        {
            LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
            ContinueAction = LoadLevelState.ContinueAction.GotoGameplayState
        });
    }

    private void OnBack()
    {
        stateMachine.GotoState<MenuState>();
    }
}

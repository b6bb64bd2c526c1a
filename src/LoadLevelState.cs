/*
 * GotoState passes a Data that names the level and where to go next. OnActivate resolves the level
 * through LevelDataLibrary, removes the menu car and the spawned vehicles, and shows the loading
 * screen. OnActiveUpdate waits until loadDuration seconds have passed in the state and then moves
 * on; the loading screen is hidden on leaving.
 */
using UnityEngine;

/// <summary>
/// Loads a level behind the loading screen, then continues to the menu or to the gameplay machine.
/// </summary>
public class LoadLevelState : StateWithData<LoadLevelState.Data>
{
    public enum ContinueAction
    {
        GotoMenu,
        GotoMultiplayerGameplayState,
        GotoGameplayState,
    }

    public class Data : StateData
    {
        public LevelName LevelName;
        public ContinueAction ContinueAction;
    }

    /// <summary>
    /// The least time, in seconds, the loading screen stays up, checked against timeInState on
    /// every update.
    /// </summary>
    [SerializeField] private float loadDuration = 1f;
    [SerializeField] private LoadingUI loadingUI;
    [SerializeField] private LevelDataLibrary levelDataLibrary;
    [SerializeField] private Car car;

    protected override void OnActivate()
    {
        LevelName level = levelDataLibrary.GetLevelToLoad(stateData.LevelName);
        Debug.Log("Loading level " + level);
        // Loading a level unloads the menu scene and the run's level, and their cars with them.
        if (car.MenuCar != null)
        {
            Destroy(car.MenuCar.gameObject);
        }
        car.RemoveVehicles();
        loadingUI.SetActive(true);
    }

    protected override void OnActiveUpdate()
    {
        // The switch below runs on the first update at or after loadDuration, and that call leaves
        // this state.
        if (timeInState < loadDuration)
        {
            return;
        }
        switch (stateData.ContinueAction)
        {
            case ContinueAction.GotoMenu:
                stateMachine.GotoState<MenuState>();
                break;
            case ContinueAction.GotoMultiplayerGameplayState:
                stateMachine.GotoState<MultiplayerGameplayStateMachine>();
                break;
            case ContinueAction.GotoGameplayState:
                // GotoGameplayState picks the freeroam or the timed machine according to
                // PlayerData.SelectedMode.
                if (PlayerData.SelectedMode == ModeName.FREEROAM)
                {
                    stateMachine.GotoState<FreeroamGameplayStateMachine>();
                }
                else
                {
                    stateMachine.GotoState<TimedGameplayStateMachine>();
                }
                break;
        }
    }

    protected override void OnDeactivate()
    {
        loadingUI.SetActive(false);
    }
}

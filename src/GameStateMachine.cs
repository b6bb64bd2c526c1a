using UnityEngine;

/// <summary>
/// The top machine. At Start it runs the game's start-up (input, ads, analytics, cloud sync,
/// saving) and initializes every screen, shown or not, then enters its first state; each frame it
/// updates the active state (and through a gameplay machine, its state).
/// </summary>
public class GameStateMachine : StateMachine
{
    [SerializeField] private DetectInput detectInput;

    private void Start()
    {
        detectInput.Initialize();
        Advertisement.Instance.Initialize();
        Analytics.Initialize();
        CloudSyncService.Instance.Initialise(success => Debug.Log("Cloud services initialised: " + success));
        PlayerData.AllowAutomaticWrite = true;
        foreach (GuiState screen in Resources.FindObjectsOfTypeAll<GuiState>())
        {
            screen.Initialize();
        }
        GotoState(States[0], null);
    }

    private void Update()
    {
        UpdateCurrentState();
    }
}

/// <summary>
/// Gameplay state machine holding the current multiplayer mode, deactivating it before its own
/// deactivation.
/// </summary>
public class MultiplayerGameplayStateMachine : BaseGameplayStateMachine
{
    public BaseMultiplayerGameMode CurrentGameMode;

    protected override void OnDeactivate()
    {
        CurrentGameMode.Deactivate();
        base.OnDeactivate();
    }
}

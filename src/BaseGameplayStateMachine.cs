/// <summary>
/// A state of the top machine with states of its own: entering it enters its first state, leaving
/// it leaves its current state.
/// </summary>
public abstract class BaseGameplayStateMachine : StateMachine
{
    protected override void OnActivate()
    {
        GotoState(States[0], null);
    }

    protected override void OnActiveUpdate()
    {
        UpdateCurrentState();
    }

    protected override void OnDeactivate()
    {
        LeaveCurrentState();
    }
}

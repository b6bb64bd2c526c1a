/// <summary>
/// Free roam gameplay state machine adding nothing to its base.
/// </summary>
public class FreeroamGameplayStateMachine : BaseGameplayStateMachine 
{
}

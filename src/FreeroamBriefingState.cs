/// <summary>
/// Free roam briefing that goes straight to the countdown with the target display off.
/// </summary>
public class FreeroamBriefingState : BaseBriefingState
{
    protected override void OnPlay()
    {
        stateMachine.GotoState<BaseCountdownState, BaseCountdownState.Data>(new BaseCountdownState.Data()
        {
            ShowTarget = false
        });
    }
}

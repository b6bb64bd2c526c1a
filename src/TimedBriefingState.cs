/*
 * Opens the briefing for a timed run: it starts the challenge session, sets up and shows the
 * briefing UI, and on play moves to a countdown that shows the target.
 */
using UnityEngine;

public class TimedBriefingState : BaseBriefingState
{
    [SerializeField]
    private TimedBriefingUI briefingUI;

    protected override void OnActivate()
    {
        Level.Instance.ChallengeManager.StartGameSession();
        briefingUI.SetupBriefing();
        briefingUI.SetActive(true);
        base.OnActivate();
    }

    protected override void OnPlay()
    {
        stateMachine.GotoState<BaseCountdownState, BaseCountdownState.Data>(new BaseCountdownState.Data()
        {
            ShowTarget = true
        });
    }
}

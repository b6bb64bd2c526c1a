using UnityEngine;

/// <summary>
/// Counts down, keeping the briefing's challenges shown when ShowTarget is set, then starts a new
/// drive session.
/// </summary>
public class BaseCountdownState : StateWithData<BaseCountdownState.Data>
{
    public class Data : StateData
    {
        public bool ShowTarget;
    }

    [SerializeField]
    private float duration = 3f;
    [SerializeField]
    private TimedBriefingUI briefingUI;

    protected override void OnActivate()
    {
        briefingUI.SetActive(stateData.ShowTarget);
    }

    protected override void OnDeactivate()
    {
        briefingUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        if (timeInState >= duration)
        {
            stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data
            {
                StartNewSession = true
            });
        }
    }
}

using UnityEngine;

/// <summary>
/// Counts down, then starts a new drive session.
/// </summary>
public class BaseCountdownState : StateWithData<BaseCountdownState.Data>
{
    public class Data : StateData
    {
        public bool ShowTarget;
    }

    [SerializeField]
    private float duration = 3f;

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

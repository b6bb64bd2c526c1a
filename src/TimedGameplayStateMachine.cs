/*
 * Stops the replay recording and the challenge session a timed run started, before the base
 * deactivation.
 */
using UnityEngine;

public class TimedGameplayStateMachine : BaseGameplayStateMachine
{
    [SerializeField]
    private Replay replay;

    protected override void OnDeactivate()
    {
        replay.StopRecording();
        Level.Instance.ChallengeManager.StopGameSession();
        base.OnDeactivate();
    }
}

using Rewired;
using UnityEngine;

/// <summary>
/// Waits before a run until the player starts it with a tap or the UI submit action.
/// </summary>
public abstract class BaseBriefingState : State
{
    protected override void OnActiveUpdate()
    {
        if (Input.GetMouseButtonDown(0) || SubmitPressed())
        {
            OnPlay();
        }
    }

    private static bool SubmitPressed()
    {
        foreach (Player player in ReInput.players.Players)
        {
            if (player.GetButtonDown(GuiState.UISubmitAction))
                return true;
        }
        return false;
    }

    protected abstract void OnPlay();
}

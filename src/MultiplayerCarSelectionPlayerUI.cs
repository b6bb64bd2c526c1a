/*
 * Drives one player's panel: a P-number label tinted with that player's colour, the chosen car's
 * name, a lock mark, and a ready or waiting mark.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's panel in the multiplayer car selection: player, chosen car, locked and ready marks.
/// </summary>
public class MultiplayerCarSelectionPlayerUI : MonoBehaviour
{
    [SerializeField]
    private Text playerLabel;
    [SerializeField]
    private Text carLabel;
    [SerializeField]
    private GameObject lockedIcon;
    [SerializeField]
    private GameObject readyIcon;
    [SerializeField]
    private GameObject waitingIcon;

    public void SetPlayerIndex(int playerIndex)
    {
        // Player indices start at 0, so index 0 reads P1.
        playerLabel.text = "P" + (playerIndex + 1);
        playerLabel.color = MultiplayerInfo.GetPlayerColor(playerIndex);
    }

    public void SetCar(string carName)
    {
        carLabel.text = carName;
    }

    public void SetCarLocked(bool locked)
    {
        lockedIcon.SetActive(locked);
    }

    public void SetStatus(bool ready)
    {
        // Both marks are set from the same flag, so exactly one of ready and waiting is visible.
        readyIcon.SetActive(ready);
        waitingIcon.SetActive(!ready);
    }
}

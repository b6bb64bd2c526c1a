using UnityEngine;

/// <summary>
/// Blocks the screen while an ad is being shown.
/// </summary>
public class LoaderOverlay : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

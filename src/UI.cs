using UnityEngine;

/// <summary>
/// The root canvas of the game's screens.
/// </summary>
public class UI : MonoBehaviour
{
    private static UI instance;

    [SerializeField]
    private Canvas canvas;

    /// <summary>
    /// The screen size in canvas units.
    /// </summary>
    public static Vector2 ScaledScreen
    {
        get { return new Vector2(Screen.width, Screen.height) / instance.canvas.scaleFactor; }
    }

    public bool HideUI
    {
        get { return !canvas.enabled; }
        set { canvas.enabled = !value; }
    }

    private void Awake()
    {
        instance = this;
    }
}

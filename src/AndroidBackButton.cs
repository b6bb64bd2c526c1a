using UnityEngine;

public static class AndroidBackButton
{
    /// <summary>
    /// The back button arrives as the Escape key.
    /// </summary>
    public static bool Down()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
}

/// <summary>
/// Answers for this build: a desktop standalone in the free-to-play flavour. Constants.
/// </summary>
public static class PlatformDependent
{
    /// <summary>
    /// Every flag is a constant getter, so any branch on these takes the same path on every run of
    /// this build, whatever device it runs on, and nothing can change them at run time.
    /// </summary>
    public static bool StandAlone { get { return true; } }
    public static bool FreeToPlay { get { return true; } }
    /// <summary>
    /// Editor stays false even when the game is played inside the Unity editor.
    /// </summary>
    public static bool Editor { get { return false; } }
    public static bool iOS { get { return false; } }
    public static bool Android { get { return false; } }
    public static bool tvOS { get { return false; } }
    public static bool NintendoSwitchOnDevice { get { return false; } }
    public static bool Analytics { get { return true; } }
    public static bool AskRateMyApp { get { return true; } }
    public static bool AllowSwipeInput { get { return true; } }
    public static bool AllowOnScreenTouchControls { get { return true; } }
    public static bool AllowPostProcessing { get { return true; } }
    public static bool AllowReplayRecording { get { return true; } }
    public static bool ShowSaveWriteWarning { get { return true; } }
    public static bool LimitSaveWriteCalls { get { return false; } }
}

/// <summary>
/// Data for one swipe: rotation axis, force and duration; no behaviour.
/// </summary>
public class SwipeInputCommand
{
    public enum Dir
    {
        Pitch,
        Roll,
        Yaw,
    }

    public float duration;
    public float force;
    public Dir myDir;
}

/// <summary>
/// Quadratic ease in and out: value 0 to 1 maps start to end, slow at both ends, and value 0.5
/// gives the midpoint.
/// </summary>
public static class EasingFunction
{
    public static float EaseInOutQuad(float start, float end, float value)
    {
        value /= 0.5f;
        end -= start;
        if (value < 1f)
            return end * 0.5f * value * value + start;
        value--;
        return -end * 0.5f * (value * (value - 2f) - 1f) + start;
    }
}

/// <summary>
/// Build-wide switch; DEBUG_BUILD is fixed to false here.
/// </summary>
public static class RektBuildParameters
{
    public static readonly bool DEBUG_BUILD = false;
}

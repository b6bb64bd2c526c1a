/// <summary>
/// Build number and branch name, fixed as compile-time constants.
/// </summary>
public static class Build
{
    public const int Number = 22;
    public const string Branch = "release";
}

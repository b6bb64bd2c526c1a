/// <summary>
/// An enum with no members; its default value of zero has no name.
/// </summary>
public enum CareerStats
{
}

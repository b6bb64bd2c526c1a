/// <summary>
/// Leaderboard names for the non-tutorial levels, with None as the zero default.
/// </summary>
public enum LevelLeaderboard
{
	None,
	StuntArena,
	SkatePark,
	City,
}

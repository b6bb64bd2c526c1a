/// <summary>
/// StatsState makes one row per value; row 0 (None) shows the level's best.
/// </summary>
public enum StatLeaderboard
{
	None,
	Height,
	Airtime,
}

/// <summary>
/// The upgrade kinds; each car keeps one CarUpgradeData entry per kind.
/// </summary>
public enum CarUpgradeType
{
	EnginePower,
	Boost,
	FlipPower,
}

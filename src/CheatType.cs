/// <summary>
/// The cheat kinds, with ShowCheatMenu first at value zero.
/// </summary>
public enum CheatType
{
	ShowCheatMenu,
	MoonGravity,
	Night,
	CinematicCamera,
}

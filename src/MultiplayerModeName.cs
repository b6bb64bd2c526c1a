/// <summary>
/// Multiplayer mode names, with None as the default value 0.
/// </summary>
public enum MultiplayerModeName
{
	None,
	ELIMINATION,
	Baja,
	ScoreAttack,
}

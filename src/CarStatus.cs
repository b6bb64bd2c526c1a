/// <summary>
/// A car's unlock state; UNLOCKABLE means won but not yet revealed in the garage.
/// </summary>
public enum CarStatus
{
	UNAVAILABLE,
	UNLOCKABLE,
	AVAILABLE,
}

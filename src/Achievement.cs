/// <summary>
/// Achievement identifiers; declaration order sets each member's integer value.
/// </summary>
public enum Achievement
{
	Supersonic,
	REKT,
	DK,
	CompleteControl,
	Impatient,
}

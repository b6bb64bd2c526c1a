/// <summary>
/// Car groupings, with All first at value zero.
/// </summary>
public enum CarType
{
	All,
	Spinner,
	Special,
}

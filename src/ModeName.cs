/// <summary>
/// Three game mode names, valued 0 to 2 in declaration order.
/// </summary>
public enum ModeName
{
	CHALLENGE,
	Classic,
	FREEROAM,
}

/// <summary>
/// Control scheme names; the legacy touch scheme is the only member.
/// </summary>
public enum ControlSchemeName
{
	LEGACY_TOUCH_CONTROLS,
}

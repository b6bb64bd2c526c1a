/// <summary>
/// A cheat and the number that toggles it on the keypad.
/// </summary>
public class CheatData
{
	public CheatType Type { get; private set; }
	public int Code { get; private set; }

	public CheatData(CheatType type, int code)
	{
		Type = type;
		Code = code;
	}
}

/// <summary>
/// Empty base for data handed to a state as it is entered.
/// </summary>
public class StateData
{
}

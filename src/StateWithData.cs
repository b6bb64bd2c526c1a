/// <summary>
/// Casts received data to TData; data of another type throws InvalidCastException.
/// </summary>
public abstract class StateWithData<TData> : State where TData : StateData
{
    protected TData stateData;

    internal override void SetStateData(StateData data)
    {
        stateData = (TData)data;
    }
}

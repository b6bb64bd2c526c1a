using System;

/// <summary>
/// One car of the garage as the scene holds it: id (save key), shown name, prefab and how it is won.
/// </summary>
[Serializable]
public class CarData
{
    public string Id;
    public string Name;
    public CarType Type;
    public VehicleParent Prefab;
    public bool AvailableFromStart;
    // Above 0: the cars are won one after another, in list order, once a run's points (plus the
    // points left over from earlier runs) reach this.
    public int ScoreToWin;
    // Above 0: won by a single run scoring at least this.
    public int SingleRunScore;
}

/*
 * Holds the upgrade levels of one car and converts them to and from the saved string form. Upgrade
 * buys a new level when Current has reached Unlocked and otherwise reuses a level already bought;
 * Downgrade never lowers Unlocked.
 */
using System;

/// <summary>
/// One upgrade of one car: the level in use (Current) and the highest level bought (Unlocked).
/// Saved as "Type,Current,Unlocked".
/// </summary>
public class CarUpgradeData
{
    public const int MaxLevel = 5;

    public CarUpgradeType Type { get; private set; }
    public int Current { get; private set; }
    public int Unlocked { get; private set; }

    public CarUpgradeData(CarUpgradeType type)
    {
        Type = type;
    }

    public CarUpgradeData(string saved)
    {
        // Reverses ToString: "Boost,2,3" gives Type Boost, Current 2 and Unlocked 3. A bad name, a
        // bad number or too few parts throws.
        string[] parts = saved.Split(',');
        Type = (CarUpgradeType)Enum.Parse(typeof(CarUpgradeType), parts[0]);
        Current = int.Parse(parts[1]);
        Unlocked = int.Parse(parts[2]);
    }

    public int UpgradePrice()
    {
        return Coins.UpgradePrice(Type, Unlocked);
    }

    public bool NextUpgradeIsPurchase()
    {
        return Current == Unlocked && !AtMax();
    }

    /// <summary>
    /// Current 2 and Unlocked 2 become 3 and 3, a purchase; Current 1 and Unlocked 3 become 2 and
    /// 3. Bounds are not checked here, and AtMax and AtMin report them.
    /// </summary>
    public void Upgrade()
    {
        if (Current == Unlocked)
        {
            Unlocked++;
        }
        Current++;
    }

    public void Downgrade()
    {
        Current--;
    }

    public bool AtMax()
    {
        return Current >= MaxLevel;
    }

    public bool AtMin()
    {
        return Current <= 0;
    }

    public override string ToString()
    {
        return Type + "," + Current + "," + Unlocked;
    }
}

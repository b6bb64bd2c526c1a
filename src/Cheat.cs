using System.Collections.Generic;

/// <summary>
/// The cheat codes and which cheats are on. Cheats stay on until reset or the game ends.
/// </summary>
public static class Cheat
{
	private static readonly CheatData[] codes =
	{
		new CheatData(CheatType.ShowCheatMenu, 1337),
		new CheatData(CheatType.MoonGravity, 1969),
		new CheatData(CheatType.Night, 2300),
		new CheatData(CheatType.CinematicCamera, 3535)
	};

	private static readonly HashSet<CheatType> active = new HashSet<CheatType>();

	public static IEnumerable<CheatData> AllCodes
	{
		get { return codes; }
	}

	/// <summary>
	/// In the free-to-play build cheats are a purchase.
	/// </summary>
	public static bool Available
	{
		get { return !PlatformDependent.FreeToPlay || PlayerData.BoughtCheats; }
	}

	public static bool IsActive(CheatType type)
	{
		return active.Contains(type);
	}

	public static bool AnyCheatActive()
	{
		return active.Count > 0;
	}

	/// <summary>
	/// Toggles the cheat whose code was typed and returns it; null when no code matches or cheats
	/// are not available.
	/// </summary>
	public static CheatData EnterCode(string code)
	{
		if (!Available)
		{
			return null;
		}
		foreach (CheatData cheat in codes)
		{
			if (cheat.Code.ToString() == code)
			{
				if (!active.Remove(cheat.Type))
				{
					active.Add(cheat.Type);
				}
				return cheat;
			}
		}
		return null;
	}

	public static void ResetCheats()
	{
		active.Clear();
	}
}

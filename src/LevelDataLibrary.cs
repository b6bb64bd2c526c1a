using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the menus need to know about each level.
/// </summary>
public class LevelDataLibrary : MonoBehaviour
{
	[Serializable]
	public class LevelData
	{
		public LevelName Level;
		public Sprite Image;
		public bool AvailableInMultiplayer;
		public bool MultiplayerOnly;
	}

	[SerializeField]
	private List<LevelData> levels = new List<LevelData>();

	public Sprite GetImage(LevelName level)
	{
		LevelData data = Get(level);
		return data != null ? data.Image : null;
	}

	public int GetPrice(LevelName level)
	{
		return Coins.LevelPrice(level);
	}

	public bool IsUnlocked(LevelName level)
	{
		return GetPrice(level) == 0 || PlayerData.LevelUnlocked(level);
	}

	public bool IsAvailableInMultiplayer(LevelName level)
	{
		LevelData data = Get(level);
		return data != null && data.AvailableInMultiplayer;
	}

	public bool IsMultiplayerOnly(LevelName level)
	{
		LevelData data = Get(level);
		return data != null && data.MultiplayerOnly;
	}

	/// <summary>
	/// The selected level when one player can play it; otherwise (Random, multiplayer-only or not
	/// bought) the first level of the list one player can play.
	/// </summary>
	public LevelName GetSinglePlayerLevelToLoad()
	{
		LevelName selected = PlayerData.SelectedLevel;
		if (Get(selected) != null && !IsMultiplayerOnly(selected) && IsUnlocked(selected))
		{
			return selected;
		}
		return levels.Find(l => !l.MultiplayerOnly && IsUnlocked(l.Level)).Level;
	}

	/// <summary>
	/// Random becomes one of the multiplayer levels; any other level stays.
	/// </summary>
	public LevelName GetLevelToLoad(LevelName level)
	{
		if (level != LevelName.Random)
		{
			return level;
		}
		List<LevelData> candidates = levels.FindAll(l => l.AvailableInMultiplayer);
		return candidates[UnityEngine.Random.Range(0, candidates.Count)].Level;
	}

	private LevelData Get(LevelName level)
	{
		return levels.Find(l => l.Level == level);
	}
}

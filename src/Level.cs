using UnityEngine;
using Rekt.Challenges;

/// <summary>
/// The loaded arena: puts it back for each run and owns its challenges.
/// </summary>
public class Level : Singleton<Level>
{
	[SerializeField]
	private ChallengeManager challengeManager;
	[SerializeField]
	private UFOPickupSpawner ufoPickupSpawner;

	private Collectible[] collectibles;

	public ChallengeManager ChallengeManager
	{
		get { return challengeManager; }
	}

	/// <summary>
	/// Arena effects back to their start, every collectible back in place, no UFO.
	/// </summary>
	public void ResetLevel()
	{
		ArenaEffectsManager.Instance.ResetVisuals();

		// Found on the first reset, while none has been collected (and hidden) yet.
		if (collectibles == null)
		{
			collectibles = FindObjectsOfType<Collectible>();
		}
		foreach (Collectible collectible in collectibles)
		{
			collectible.ResetCollectible();
		}

		ufoPickupSpawner.Reset();
	}

	public void StartForRun()
	{
		ufoPickupSpawner.SpawnIfNeeded();
	}
}

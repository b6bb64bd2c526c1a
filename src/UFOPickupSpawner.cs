/*
 * Decides whether to schedule a UFO pickup: it proceeds only while the "adamski" car isn't
 * available and at least 30 challenges are completed, and then passes a 20% roll. The spawn
 * happens after a random 20 to 50 second delay, 50 units above a random child transform, and the
 * UFO then descends to that child's height.
 */
using UnityEngine;
using Rekt.Challenges;

public class UFOPickupSpawner : MonoBehaviour {
	[SerializeField]
	private UFOPickup ufoPrefab;
	private UFOPickup ufoInstance;
	private Vector2 minMaxSpawnDelay = new Vector2(20,50);
	private int minChallengesCompleted = 30;
	private float chance = 0.20f;

	public void SpawnIfNeeded() {

		if(Car.Instance.IsCarAvailable("adamski")) {
			return;
		}

		if(ChallengeManager.Instance.GetTotalCompletedCount(LevelName.None) < minChallengesCompleted) {
			return;
		}

		if(Random.value > chance) {
			return;
		}

		Invoke(nameof(SpawnUFO), Random.Range(minMaxSpawnDelay.x,minMaxSpawnDelay.y));
	}

	public void Reset() {
		// Cancels any spawn still waiting on its delay before removing the current UFO.
		CancelInvoke(nameof(SpawnUFO));

		if(ufoInstance != null) {
			ufoInstance.RemoveUFO();
		}
	}

	private void SpawnUFO() {
		Transform pickPos = transform.GetChild(Random.Range(0,transform.childCount));

		ufoInstance = Instantiate(ufoPrefab, pickPos.position + Vector3.up * 50, Quaternion.identity);
		ufoInstance.Land(pickPos.position.y);
	}
}

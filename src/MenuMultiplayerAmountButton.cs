/*
 * Keeps one icon per player in the container, rebuilding the set whenever the child count stops
 * matching PlayerData.PlayerCount.
 */
using UnityEngine;

public class MenuMultiplayerAmountButton : MonoBehaviour
{
	[SerializeField] private GameObject playerTemplate = null;
	[SerializeField] private RectTransform playerContainer = null;

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void Update()
	{
		// The extra one is the template, which survives clearing because it is inactive; 3 players
		// expect 4 children.
		if (playerContainer.childCount != PlayerData.PlayerCount + 1) {
			UpdateVisual();
		}
	}

	public void UpdateVisual()
	{
		ClearCurrentVisual();
		
		// Activated only while cloning so the copies start active; the template is then hidden
		// again so clearing skips it.
		playerTemplate.SetActive(true);
		for (int i = 0; i < PlayerData.PlayerCount; i++) {
			Instantiate(playerTemplate, playerContainer, false);
		}
		playerTemplate.SetActive(false);
	}

	private void ClearCurrentVisual()
	{
		foreach (Transform child in playerContainer.transform) {
			if (child.gameObject.activeSelf) {
				Destroy(child.gameObject);
			}
		}
	}
}

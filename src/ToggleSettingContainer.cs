/*
 * Groups several ToggleSettings on one row. Each added toggle is reparented under the container,
 * and left and right navigation is rebuilt to wrap between them. Up/down navigation, activation
 * and text refresh apply to every member. Selectable and the Navigation getter read the first
 * toggle, so they need at least one toggle added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleSettingContainer : MonoBehaviour, ISetting
{
	private List<ToggleSetting> toggles = new List<ToggleSetting>();

	public Selectable Selectable { get { return toggles[0].Selectable; } }

	public Navigation Navigation { get { return toggles[0].Navigation; }
		// The setter copies the whole struct to every toggle, which replaces the wrap-around left
		// and right links unless the caller carries them over.
		set
		{
			for(int i = 0; i < toggles.Count; i++)
			{
				toggles[i].Navigation = value;
			}
		}
	}


	
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);

		toggles.ForEach(x =>
		{
			x.SetActive(active);
		});
	}


	public void Add(ToggleSetting toggle)
	{
		toggles.Add(toggle);
		toggle.transform.SetParent(this.transform);

		UpdateNavigation();
	}

	public void SetUpDownNavigation(Selectable up, Selectable down)
	{
		for(int i = 0; i < toggles.Count; i++)
		{
			toggles[i].SetUpDownNavigation(up, down);
		}
	}

	private void UpdateNavigation()
	{
		for(int i = 0; i < toggles.Count; i++)
		{
			// With three toggles, index 0 links left to 2 and right to 1, and index 2 links right
			// back to 0. A single toggle links to itself.
			int left = i - 1 < 0 ? toggles.Count - 1 : i - 1;
			int right = i + 1 > toggles.Count - 1 ? 0 : i + 1;

			// Reading the existing navigation first keeps any up and down links already set on the
			// toggle.
			Navigation nav = toggles[i].Navigation;
			nav.mode = Navigation.Mode.Automatic;
			nav.selectOnLeft = toggles[left].Selectable;
			nav.selectOnRight = toggles[right].Selectable;

			toggles[i].Navigation = nav;
		}
	}

	public void UpdateCopy()
	{
		foreach(ISetting t in toggles)
		{
			t.UpdateCopy();
		}
	}
}

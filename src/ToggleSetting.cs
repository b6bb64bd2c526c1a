/*
 * Declares ISetting, the common shape of settings rows, and ToggleSetting, a row with a label, an
 * optional value text and a button. Setup stores the handler and calls it once with false to fill
 * the value. Each click calls the handler with true to change and redraw. UpdateCopy reloads the
 * label and calls the handler with false again to refresh its text.
 */
using UnityEngine;
using UnityEngine.UI;

public interface ISetting
{
	void UpdateCopy();
	Selectable Selectable { get; }
	Navigation Navigation { get; set; }
	void SetActive(bool active);
}

public class ToggleSetting : MonoBehaviour, ISetting
{
	[SerializeField]
	private Button toggle;

	[SerializeField]
	private Text label;

	[SerializeField]
	private Text value;

	private string key;
	private string[] values;
	private UnityEngine.Events.UnityAction<bool, ToggleSetting> onToggle;
	#region Methods

	public Navigation Navigation { get { return toggle.navigation; } set { toggle.navigation = value; } }
	
	/// <summary>
	/// ValueKey looks the text up by localization key. Value writes the text exactly as given, for
	/// strings such as names or numbers.
	/// </summary>
	public string ValueKey
	{
		set
		{
			this.value.text = Localization.Instance.LocalizationModel.GetText(value);
		}
	}

	public string Value
	{
		set
		{
			this.value.text = value;
		}
	}

	public Selectable Selectable { get { return toggle; } }

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void Setup(string labelKey, UnityEngine.Events.UnityAction<bool, ToggleSetting> onToggle, bool hasValue = true)
	{
		this.onToggle = onToggle;
		key = labelKey;
		this.label.text = Localization.Instance.LocalizationModel.GetText(labelKey);

		// Each Setup call adds another click listener, so a row set up twice runs its handler
		// twice per tap.
		toggle.onClick.AddListener(OnTapToggle);
		onToggle(false, this);

		if(!hasValue)
		{
			value.gameObject.SetActive(false);
		}
	}

	public void SetUpDownNavigation(Selectable up, Selectable down)
	{
		Navigation updown = toggle.navigation;
		updown.mode = Navigation.Mode.Automatic;
		updown.selectOnUp = up;
		updown.selectOnDown = down;
		toggle.navigation = updown;
	}

	#endregion

	#region Private

	private void OnTapToggle()
	{
		if(onToggle != null)
		{
			Audio.PlayButtonSound();
		
			onToggle(true, this);
		}

	}

	void ISetting.UpdateCopy()
	{
		// When no localization instance exists, the label is left as it is, but the handler still
		// redraws the value.
		if(Localization.Exists)
		{
			label.text = Localization.Instance.LocalizationModel.GetText(key);
		}
		if(onToggle != null)
		{
			onToggle(false, this);
		}
	}

	#endregion
}

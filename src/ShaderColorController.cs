using System;
using UnityEngine;

/// <summary>
/// Colours the arena through a global shader colour. A colour group is a row of colours rising
/// with the combo (index 0 is the base colour); dark mode uses its own group. Changes blend over
/// blendDuration unless instant.
/// </summary>
public class ShaderColorController : MonoBehaviour
{
	[Serializable]
	public class ColorGroup
	{
		public Color[] Colors;
	}

	[SerializeField]
	private ColorGroup[] colorGroups;
	[SerializeField]
	private ColorGroup darkModeGroup;
	[SerializeField]
	private string colorProperty = "_ArenaColor";
	[SerializeField]
	private float blendDuration = 0.5f;

	private int groupIndex;
	private int colorIndex;
	private bool darkMode;
	private Color fromColor;
	private Color targetColor;
	private float blend = 1f;

	public Color CurrentColor { get; private set; }

	public void SetDarkMode(bool dark)
	{
		darkMode = dark;
		ChangeColors(colorIndex, true);
	}

	/// <summary>
	/// Back to the first group's base colour at once.
	/// </summary>
	public void ResetColors()
	{
		groupIndex = 0;
		ChangeColors(0, true);
	}

	/// <summary>
	/// Indexes past the end of a group use its last colour.
	/// </summary>
	public void ChangeColors(int colorIndex, bool instant)
	{
		this.colorIndex = colorIndex;
		ColorGroup group = darkMode ? darkModeGroup : colorGroups[groupIndex];
		targetColor = group.Colors[Mathf.Clamp(colorIndex, 0, group.Colors.Length - 1)];
		fromColor = CurrentColor;
		blend = instant ? 1f : 0f;
		Apply();
	}

	public void ChangeToRandomColorGroup()
	{
		groupIndex = UnityEngine.Random.Range(0, colorGroups.Length);
		ChangeColors(colorIndex, false);
	}

	private void Update()
	{
		if (blend < 1f)
		{
			blend = blendDuration > 0f ? Mathf.Min(1f, blend + Time.deltaTime / blendDuration) : 1f;
			Apply();
		}
	}

	private void Apply()
	{
		CurrentColor = Color.Lerp(fromColor, targetColor, blend);
		Shader.SetGlobalColor(colorProperty, CurrentColor);
	}
}

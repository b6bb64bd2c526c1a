using UnityEngine;

/// <summary>
/// A customization a car can wear (wheels, spoiler, sticker); its Id names it in the save.
/// </summary>
public class CarCustomizationDataObject : ScriptableObject
{
	[SerializeField]
	private string id;

	public string Id
	{
		get { return id; }
	}
}

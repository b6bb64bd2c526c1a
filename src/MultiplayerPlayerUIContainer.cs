using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a player id for dynamic UI layouting in Multiplayer menus.
/// </summary>
public class MultiplayerPlayerUIContainer : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector; must match the player index the screens look up.
	/// </summary>
	[SerializeField]
	private int playerId;

	public int PlayerId
	{
	    get
	    {
	        return playerId;
	    }
	}
}

using UnityEngine;

/// <summary>
/// Marks a player camera as an FMOD listener; ListenerNumber is the split-screen listener index,
/// -1 for the single listener of a one-player game.
/// </summary>
public class RektFMODListener : MonoBehaviour
{
	public int ListenerNumber { get; set; } = -1;
}

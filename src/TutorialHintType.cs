/// <summary>
/// Tutorial hint kinds, with None as the default value 0.
/// </summary>
public enum TutorialHintType
{
	None,
	DriveReverse,
	Steering,
	Flipping,
	Spinning,
	Stabilize,
	Handbrake,
	Drift,
}

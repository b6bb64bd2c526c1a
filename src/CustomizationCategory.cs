/// <summary>
/// Garage categories; Car selects among cars, and the others pick parts won for the car on show.
/// </summary>
public enum CustomizationCategory
{
	Car,
	Wheels,
	Spoiler,
	Sticker,
}

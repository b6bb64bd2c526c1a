/*
 * Challenge difficulty tiers, with Tutorial first at value 0.
 */
namespace Rekt.Challenges
{
	public enum ChallengeDifficulty
	{
		Tutorial,
		Easy,
		Medium,
		Hard,
	}
}

using UnityEngine;

namespace Rekt.Challenges
{
	/// <summary>
	/// What a challenge asks: reach an amount of one stunt action, either in one stunt or added up
	/// over the run. Each instance draws its amount from the range with its own saved seed.
	/// </summary>
	public class ChallengeDesciptor : ScriptableObject
	{
		[SerializeField]
		private string hash;
		[SerializeField]
		private string textKey;
		[SerializeField]
		private ChallengeDifficulty difficulty;
		[SerializeField]
		private TutorialHintType tutorialHint;
		[SerializeField]
		private ChallengeActionType action;
		[SerializeField]
		private int minAmount = 1;
		[SerializeField]
		private int maxAmount = 1;
		[SerializeField]
		private bool inOneStunt;
		[SerializeField]
		private int reward;

		public string Hash
		{
			get { return hash; }
		}

		/// <summary>
		/// Localization key of the description; {0} is the amount.
		/// </summary>
		public string TextKey
		{
			get { return textKey; }
		}

		public ChallengeDifficulty Difficulty
		{
			get { return difficulty; }
		}

		public TutorialHintType TutorialHint
		{
			get { return tutorialHint; }
		}

		public ChallengeActionType Action
		{
			get { return action; }
		}

		public bool InOneStunt
		{
			get { return inOneStunt; }
		}

		public int Reward
		{
			get { return reward; }
		}

		public int GetAmount(int seed)
		{
			return minAmount + new System.Random(seed).Next(maxAmount - minAmount + 1);
		}
	}
}

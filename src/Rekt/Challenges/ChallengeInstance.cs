using UnityEngine;

namespace Rekt.Challenges
{
	/// <summary>
	/// One of the three active challenges of a session: its descriptor, the amount this instance
	/// asks and the progress made in the session.
	/// </summary>
	public class ChallengeInstance
	{
		private int running;
		private int banked;

		public ChallengeInstance(int slot, ChallengeDesciptor descriptor, int instanceIndex)
		{
			Slot = slot;
			Descriptor = descriptor;
			InstanceIndex = instanceIndex;
			Amount = descriptor.GetAmount(PlayerData.Challenges.GetChallengeSeed(descriptor.Hash, instanceIndex));
		}

		public int Slot { get; private set; }
		public ChallengeDesciptor Descriptor { get; private set; }
		public int InstanceIndex { get; private set; }
		public int Amount { get; private set; }

		/// <summary>
		/// Set when a stunt ends with the amount reached.
		/// </summary>
		public bool IsFinished { get; private set; }
		public bool IsCollected { get; private set; }

		public int Progress
		{
			get { return Descriptor.InOneStunt ? Mathf.Max(banked, running) : banked + running; }
		}

		public bool AllActionsCompleted
		{
			get { return Progress >= Amount; }
		}

		public bool IsCollectable
		{
			get { return IsFinished && !IsCollected; }
		}

		public int Reward
		{
			get { return Descriptor.Reward; }
		}

		public string Description
		{
			get { return Localization.Instance.LocalizationModel.GetFormattedText(Descriptor.TextKey, Amount); }
		}

		/// <summary>
		/// The running amount of the stunt in progress.
		/// </summary>
		public void ReportStunt(int amount)
		{
			if (!IsFinished)
			{
				running = Mathf.Max(running, amount);
			}
		}

		/// <summary>
		/// Returns true when this stunt finished the challenge.
		/// </summary>
		public bool ReportStuntComplete()
		{
			if (IsFinished)
			{
				return false;
			}
			banked = Progress;
			running = 0;
			IsFinished = AllActionsCompleted;
			return IsFinished;
		}

		public void MarkCollected()
		{
			IsCollected = true;
		}
	}
}

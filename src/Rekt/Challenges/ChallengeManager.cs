using System;
using UnityEngine;

namespace Rekt.Challenges
{
	/// <summary>
	/// The level's three active challenges. Each slot keeps its challenge (saved as a pending hash
	/// per level) until its reward is collected; the slot then gets the next descriptor.
	/// </summary>
	public class ChallengeManager : Singleton<ChallengeManager>
	{
		public const int ActiveChallengeCount = 3;

		[SerializeField]
		private ChallengeDesciptor[] descriptors;

		private bool sessionRunning;

		/// <summary>
		/// Null outside a timed session.
		/// </summary>
		public ChallengeInstance[] ActiveChallenges { get; private set; }

		/// <summary>
		/// Loads the selected level's challenges with fresh progress; called again on every retry.
		/// </summary>
		public void StartGameSession()
		{
			ChallengeDesciptor[] pending = new ChallengeDesciptor[ActiveChallengeCount];
			for (int i = 0; i < ActiveChallengeCount; i++)
			{
				pending[i] = Array.Find(descriptors, d => d.Hash == PlayerData.Challenges.GetPendingChallengeHash(i));
			}
			for (int i = 0; i < ActiveChallengeCount; i++)
			{
				if (pending[i] == null)
				{
					pending[i] = DrawDescriptor(pending);
					PlayerData.Challenges.SetPendingChallengeHash(i, pending[i].Hash);
				}
			}

			ActiveChallenges = new ChallengeInstance[ActiveChallengeCount];
			for (int i = 0; i < ActiveChallengeCount; i++)
			{
				ActiveChallenges[i] = new ChallengeInstance(i, pending[i], PlayerData.Challenges.GetInstanceIndex(pending[i]));
			}
			sessionRunning = true;
		}

		public void StopGameSession()
		{
			sessionRunning = false;
			ActiveChallenges = null;
		}

		/// <summary>
		/// A stunt in progress has reached this amount (StuntManager.NotifyStunt).
		/// </summary>
		public void ReportStunt(ChallengeActionType action, int amount)
		{
			if (!sessionRunning)
			{
				return;
			}
			foreach (ChallengeInstance challenge in ActiveChallenges)
			{
				if (challenge.Descriptor.Action == action)
				{
					challenge.ReportStunt(amount);
				}
			}
		}

		/// <summary>
		/// The stunt has ended (StuntManager.NotifyStuntComplete).
		/// </summary>
		public void ReportStuntComplete(ChallengeActionType action)
		{
			if (!sessionRunning)
			{
				return;
			}
			foreach (ChallengeInstance challenge in ActiveChallenges)
			{
				if (challenge.Descriptor.Action == action)
				{
					challenge.ReportStuntComplete();
				}
			}
		}

		/// <summary>
		/// Counts the finished challenge as completed, frees its slot for the next descriptor and
		/// returns its reward for the caller to pay; 0 when it is not collectable.
		/// </summary>
		public int CollectChallenge(ChallengeInstance challenge)
		{
			if (!challenge.IsCollectable)
			{
				return 0;
			}
			challenge.MarkCollected();

			ChallengeDesciptor descriptor = challenge.Descriptor;
			PlayerData.Challenges.IncrementChallengesCompleted();
			PlayerData.Challenges.DeleteChallengeSeed(descriptor.Hash, challenge.InstanceIndex);
			PlayerData.Challenges.SetInstanceIndex(descriptor, challenge.InstanceIndex + 1);
			PlayerData.Challenges.DeletePendingChallengeHash(challenge.Slot);
			Analytics.CompletedChallenge(descriptor.Hash, challenge.Reward);
			return challenge.Reward;
		}

		/// <summary>
		/// Completed challenges of one level, or of all levels for LevelName.None.
		/// </summary>
		public int GetTotalCompletedCount(LevelName level)
		{
			if (level != LevelName.None)
			{
				return PlayerData.Challenges.GetCompletedChallengesCount(level);
			}
			int total = 0;
			foreach (LevelName each in Enum.GetValues(typeof(LevelName)))
			{
				if (each != LevelName.None && each != LevelName.Random)
				{
					total += PlayerData.Challenges.GetCompletedChallengesCount(each);
				}
			}
			return total;
		}

		/// <summary>
		/// The least-played descriptor not already in a slot, easier first, then in list order.
		/// Tutorial challenges are played once.
		/// </summary>
		private ChallengeDesciptor DrawDescriptor(ChallengeDesciptor[] inUse)
		{
			ChallengeDesciptor best = null;
			int bestIndex = 0;
			foreach (ChallengeDesciptor descriptor in descriptors)
			{
				int index = PlayerData.Challenges.GetInstanceIndex(descriptor);
				if (Array.IndexOf(inUse, descriptor) >= 0 || (descriptor.Difficulty == ChallengeDifficulty.Tutorial && index > 0))
				{
					continue;
				}
				if (best == null || index < bestIndex || (index == bestIndex && descriptor.Difficulty < best.Difficulty))
				{
					best = descriptor;
					bestIndex = index;
				}
			}
			return best;
		}
	}
}

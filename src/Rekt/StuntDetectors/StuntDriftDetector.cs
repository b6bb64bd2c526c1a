/*
 * Tracks drifting from the vehicle's sideways speed on each physics step. DetectDrift refills or
 * counts down a grace timer and adds up distance and score while drifting. When the drift ends, it
 * adds its score to the parent's streak and notifies completion.
 */
using UnityEngine;

using System.Text;
using Rekt.Challenges;

namespace Rekt.StuntDetectors {
	public class StuntDriftDetector : BaseStuntDetector{
	
		[HideInInspector]
		public string				DriftStreakString;
		public StringBuilder 		DriftCurrentStringBuilder = new StringBuilder();
		[HideInInspector]
		public bool					IsDrifting;
	
		[SerializeField]
		private float				minDriftDistance = 5;
		
		private string				driftText;
		private float 				driftDist;
		private float 				driftStreakDist;
		private	float				driftScore;
		private float 				endDriftTime;
		


		public override void OnInit() {
			driftText		= Singleton<Localization>.Instance.StuntsModel.GetText("drift");
		}
		
		public float DriftScore {
			get {
				return driftScore;
			}
		}
		
		public void ResetDrift() {
			IsDrifting = false;
			driftDist = 0;
			driftScore = 0;
			DriftStreakString = string.Empty;
		}
		
		public void EndStreak() {
			driftDist = driftStreakDist = 0;
			driftScore = 0;
			DriftCurrentStringBuilder.Length = 0;
		}

		public void DetectDrift() {
			// Grounded with sideways speed above 5 refills the timer to the connect delay;
			// grounded but slower counts it down by timeScale per call, floored at 0; airborne
			// zeroes it. With a delay of 10 and timeScale 1, a drift survives 10 slow calls.
			endDriftTime =vp.groundedWheels > 0 ? Mathf.Abs (vp.localVelocity.x) > 5 ? StuntManager.DriftConnectDelayStatic : Mathf.Max (0, endDriftTime - Time.timeScale) : 0;

			IsDrifting = endDriftTime > 0;

			if(IsDrifting) {
				driftDist += vp.velMag * Time.fixedDeltaTime;
				if(driftDist > minDriftDistance) {
					driftScore  += StuntManager.DriftScoreRateStatic * Mathf.Abs(vp.localVelocity.x) * Time.timeScale;
					
					if(makeStrings && DriftCurrentStringBuilder.Length == 0){
							DriftCurrentStringBuilder.Append(" ");
							DriftCurrentStringBuilder.Append(driftText);
					}
					
					// The unlock call repeats on each step where the distance falls inside the 500
					// to 505 band.
					if(driftDist > 500 && driftDist < 505) {
						Singleton<Score>.Instance.GameServices.UnlockAchievement(Achievement.DK);
					}

					if(engine){
						engine.boost += StuntManager.DriftBoostAddStatic * Mathf.Abs( vp.localVelocity.x ) * Time.timeScale	* 0.0002f;
					}
					
					StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.DoDrift, (int)driftDist);
				}
			} else if (driftDist > 0 || driftScore > 0) {
				driftStreakDist += driftDist;
				parent.StreakScore += driftScore;
				driftDist = 0;
				driftScore = 0;
				DriftCurrentStringBuilder.Length = 0;
				StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.DoDrift);
			}
		}
	}
}

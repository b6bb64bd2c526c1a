/*
 * Detects airborne rotations and scores them per jump. While the parent reports a jump,
 * DetectFlips matches the angular velocity against each stunt template, adds up rotation progress,
 * records completed turns in the parent's DoneStunts and rebuilds the display string. On the first
 * call after the jump ends, it totals the score, applies the clean-landing bonus, raises the
 * parent's multiplier, notifies completions and clears per-jump state.
 */
using System.Collections.Generic;
using UnityEngine;
using Rekt.Challenges;
using System.Text;
using Rekt.Pool;

namespace Rekt.StuntDetectors {
	public class StuntFlipDetector : BaseStuntDetector{
	
		[HideInInspector]
		public int 					CurrentFlips;
		[HideInInspector]
		public int 					CurrentSpins;
		public StringBuilder 		flipCurrentStringBuilder = new StringBuilder();
		public StringBuilder 		flipStreakStringBuilder = new StringBuilder();
		
		
		/// <summary>
		/// Score factor and dot-product threshold for a clean landing; 0.9 allows about 25.8
		/// degrees of tilt or heading offset.
		/// </summary>
		private int cleanStuntMultiplier	= 5;
		private float cleanStuntPrecision	= 0.9f;
		
		/// <summary>
		/// Cleared if stabilizing input is seen during a jump; set back to true after each landing
		/// is scored.
		/// </summary>
		private bool noStabilize			= true;
		/// <summary>
		/// Makes the landing branch run once per landing; reset to false on every airborne call.
		/// </summary>
		private bool addedFlipScoreToTotal;
		private List<Stunt> 		streakStunts = new List<Stunt>();
		/// <summary>
		/// Per-jump copies of matched templates, each with its own progress and amount.
		/// </summary>
		private List<Stunt> 		currentStunts = new List<Stunt>();
		private float 				currFlipScore;



		public float FlipScore {
			get {
				return currFlipScore;
			}
		}

		public bool IsFlipping {
			get {
				return currentStunts != null &&  currentStunts.Count > 0;
			}
		}
		
		/// <summary>
		/// Also clears the parent's DoneStunts, which this detector fills and empties.
		/// </summary>
		public void EndStreak() {
			flipStreakStringBuilder.Length = 0;
			flipCurrentStringBuilder.Length = 0;
			streakStunts.Clear();
			currentStunts.Clear();
			parent.DoneStunts.Clear();
			CurrentSpins =0;
			CurrentFlips=0;
		}

		public void ResetFlip() {
			streakStunts.Clear();
			flipStreakStringBuilder.Length = 0;
		}

		public void DetectFlips() {
			if (parent.IsJumping) {
				addedFlipScoreToTotal = false;
				
				currFlipScore = 0;

				// check for new stunts
				foreach(Stunt stunt in StuntManager.StuntsStatic) {
					// A template matches when the normalized local angular velocity is within its
					// precision of the template axis.
					if(Vector3.Dot(vp.localAngularVel.normalized, stunt.rotationAxis) >= stunt.precision) {
						// Copies the template so progress and counts never write into the shared
						// list; Big Air and Fakie are applied before the duplicate check, so
						// modified and plain versions can compare unequal.
						Stunt newStunt = new Stunt(stunt);
						
						if(parent.HighJump) {
							newStunt.MakeBigAir();
						}
						
						if(parent.FakieJump) {
							newStunt.MakeFakie();
						}
						
						bool alreadyDoingStunt = false;
						foreach(Stunt currentStunt in currentStunts) {
							if(newStunt.Equals(currentStunt)) {
								alreadyDoingStunt = true;
								break;
							}
						}
						
						if(!alreadyDoingStunt) {
							currentStunts.Add(newStunt);
						}
					}
				}
				
				//update progress and score for each stunt
				foreach(Stunt stunt in currentStunts) {
					if(Vector3.Dot(vp.localAngularVel.normalized, stunt.rotationAxis) >= stunt.precision) {
						// Progress grows in radians only while the rotation still matches this
						// stunt's axis.
						stunt.progress += rb.angularVelocity.magnitude * Time.fixedDeltaTime;
					}
					
					// Each completed turn needs another full threshold: with a 360 threshold,
					// amount goes to 1 at 360 degrees and to 2 at 720. The Equals check keeps one
					// DoneStunts entry per stunt that compares equal.
					if(stunt.progress * Mathf.Rad2Deg >= stunt.angleThreshold * (stunt.amount+1)){
						stunt.amount ++;
						
						bool alreadyHasStunt = false;
						foreach(Stunt soFarStunt in parent.DoneStunts) {
							if(soFarStunt.Equals(stunt)) {
								alreadyHasStunt = true;
								break;
							}
						}
						
						if(!alreadyHasStunt) {
							parent.DoneStunts.Add(stunt);
							
						}
						
						StuntManager.NotifyStunt(vp.PlayerID, stunt.type, stunt.amount);
						
					}				
					
					currFlipScore += stunt.progress * Mathf.Rad2Deg * stunt.scoreRate * Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold) * stunt.multiplier * stunt.modifierMultiplier;
					// The rate multiplies the running sum after each stunt, so earlier stunts'
					// terms are scaled again for each later one; the landing branch totals the
					// same way.
					currFlipScore *= StuntManager.FlipScoreRateStatic;
				}
				
				//recreate current stunt string
				flipCurrentStringBuilder.Length =0;
				foreach(Stunt stunt in parent.DoneStunts) {
					if(makeStrings) {
						if(flipCurrentStringBuilder.Length != 0) {
							flipCurrentStringBuilder.Append(" + ");
						}
						
						flipCurrentStringBuilder.Append(stunt.localizedName);
						// Two or more full turns add a count suffix; for example, 750 degrees at
						// threshold 360 gives *2.
						if(stunt.progress * Mathf.Rad2Deg >= stunt.angleThreshold * 2) {
							flipCurrentStringBuilder.Append("*");
							flipCurrentStringBuilder.Append(Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold));
						}
					}
				}
				
				
				//check for clean stunt
				if(input.Stabilizing) {
					noStabilize = false;
				}
			} else if(!addedFlipScoreToTotal) {
				currFlipScore = 0;
				float score = 0;
				int stuntCount = 0;
				flipCurrentStringBuilder.Length = 0;
				
				//add the flip score to the running total score
				foreach(Stunt stunt in currentStunts) {
					score += stunt.progress * Mathf.Rad2Deg * stunt.scoreRate * Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold) * stunt.multiplier * stunt.modifierMultiplier;
					score *= StuntManager.FlipScoreRateStatic;
					
					if(stunt.type == ChallengeActionType.DoFlipBack || stunt.type == ChallengeActionType.DoFlipFront) {
						CurrentFlips += Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold);
					}
					
					if(stunt.type == ChallengeActionType.DoSpinLeft || stunt.type == ChallengeActionType.DoSpinRight) {
						CurrentSpins += Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold);
					}
					
					if(engine){
						engine.boost += stunt.progress * Mathf.Rad2Deg * stunt.boostAdd * stunt.multiplier * 0.01f;
					}
				}

				//add stunts to stunts so far
				streakStunts.AddRange(currentStunts);
				
				//increase multi depending on number of completed stunts between landings
				foreach(Stunt stunt in parent.DoneStunts) {
					// Total completed turns across DoneStunts; zero means no bonus, multiplier
					// increase or streak score.
					stuntCount += Mathf.FloorToInt(stunt.progress * Mathf.Rad2Deg / stunt.angleThreshold);
				}
				
				//award clean Stunt bonus
				if(stuntCount > 0) {
					Vector3 groundVelocity = Vector3.ProjectOnPlane(rb.velocity, vp.wheelNormalAverage);
					float uprightDot = Vector3.Dot(tr.up, vp.wheelNormalAverage);
					// Absolute value, so landing backwards still counts as aligned with the ground
					// velocity.
					float headingCos = Mathf.Abs(Vector3.Dot(tr.forward.normalized, groundVelocity.normalized)); 

					bool cleanStunt = noStabilize && headingCos > cleanStuntPrecision && uprightDot > cleanStuntPrecision;
					if(cleanStunt) {
						score *= cleanStuntMultiplier;
						parent.SetMessage(Singleton<Localization>.Instance.StuntsModel.GetFormattedText("clean-stunt", cleanStuntMultiplier));
					}
					
					parent.IncreaseMultiplier(stuntCount);
					parent.StreakScore += score;
				}
				
				CheckCompleteControlAchievement();
				
				//notify completed stunts
				foreach(Stunt stunt in parent.DoneStunts) {
					StuntManager.NotifyStuntComplete(vp.PlayerID, stunt.type);
				}
				
				//clear and clean up
				currentStunts.Clear();
				parent.DoneStunts.Clear();
				addedFlipScoreToTotal = true;
				noStabilize = true;
			}
		}
			
		private void CheckCompleteControlAchievement () {
			bool hasFlip = false;
			bool hasRoll = false;
			bool hasSpin = false;

			foreach(Stunt stunt in parent.DoneStunts) {
				if(!hasFlip) {
					hasFlip = stunt.type == ChallengeActionType.DoFlipBack || stunt.type == ChallengeActionType.DoFlipFront;
				}
				
				if(!hasSpin) {
					hasSpin = stunt.type == ChallengeActionType.DoSpinLeft || stunt.type == ChallengeActionType.DoSpinRight;
				}
				
				if(!hasRoll) {
					hasRoll = stunt.type == ChallengeActionType.DoRollLeft || stunt.type == ChallengeActionType.DoRollRight;
				}
			}
			
			if(hasFlip && hasRoll && hasSpin) {
				Singleton<Score>.Instance.GameServices.UnlockAchievement(Achievement.CompleteControl);
			}
		}
	}
	
}

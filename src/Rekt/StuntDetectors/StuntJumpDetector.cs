/*
 * Detects jumps from wheel contact. While no wheel is grounded, DetectJump measures distance,
 * height and airtime from the takeoff point. Once all three pass their minimums, it sets the jump
 * state and the parent's Big Air and Fakie flags. On the first grounded call after a counted jump,
 * it adds the jump score and boost, notifies completion and clears the flags. While grounded
 * without a jump, it keeps the takeoff point at the vehicle's position.
 */
using UnityEngine;
using Rekt.Challenges;

namespace Rekt.StuntDetectors {
	public class StuntJumpDetector : BaseStuntDetector{
	
		[HideInInspector]
		public bool		IsJumping;
		[HideInInspector]
		public string	JumpCurrentString;
		[HideInInspector]
		public string	JumpStreakString;
	
		[SerializeField]
		private float	minJumpDistance = 2.0f;
		[SerializeField]
		private float	minJumpHeightChange = 1.0f;
		[SerializeField]
		private float	minJumpTime = 0.1f;	
		/// <summary>
		/// Compared with the world height of the takeoff point, not with the height gained.
		/// </summary>
		[SerializeField]
		private float	minHeightForHighJump = 10;
	
		
		private float	jumpDist;
		private float	jumpHeight;
		private float	jumpHeightChange;
		private float	jumpStreakDist;
		private float	jumpTime;
		private string	jumpText;
		private Vector3	jumpStart;
		private Vector3[] jumpPath;
		private Vector3 highPoint;		
		private bool cinematicCam;


		public override void OnInit() {
			jumpText = Singleton<Localization>.Instance.StuntsModel.GetText("jump");
			cinematicCam = SROptions.Current.AutoCinematicJumpCam || Cheat.IsActive(CheatType.CinematicCamera);
		}
		/// <summary>
		/// Example: distance 20, airtime 1.5 and height 4 with a rate of 10 give 255.
		/// </summary>
		public float JumpScore {
			get {
				return	(jumpDist + jumpTime + jumpHeight ) * StuntManager.JumpScoreRateStatic;
			}
		}
		
		public void EndStreak() {
			// Resets the takeoff point to the current position, so a flight in progress is
			// measured from here.
			if (tr != null) jumpStart = tr.position;
			jumpDist = jumpStreakDist = 0;
			jumpTime = 0;
			JumpStreakString = JumpCurrentString = string.Empty;
		}
		
		public void ResetJump() {
			jumpTime = 0;
			jumpDist = 0;
			JumpStreakString = string.Empty;
		}

		public void DetectJump() {

			if(vp.groundedWheels == 0) {
				parent.RegisterRotation(true, tr.rotation.y);
				// Straight-line distance from takeoff, so a fall straight down also counts toward
				// it.
				jumpDist = Vector3.Distance(jumpStart, tr.position) ;
				jumpHeightChange = Mathf.Abs(jumpStart.y - tr.position.y);
				jumpTime += Time.fixedDeltaTime;
				
				if(tr.position.y > jumpStart.y) {
					// Only the highest climb above takeoff counts; dropping below takeoff leaves
					// the height unchanged.
					jumpHeight = Mathf.Max(Mathf.Abs(jumpStart.y - tr.position.y), jumpHeight);
				}
				
				if(jumpDist > minJumpDistance && jumpHeightChange > minJumpHeightChange && jumpTime > minJumpTime) {
					float finalJumpDist = jumpStreakDist + jumpDist;
					
					if(makeStrings) {
						JumpStreakString = jumpText + ": " + NumberFormat.ScoreToString(finalJumpDist) + "m";
						JumpCurrentString = " " + jumpText;
					}
				
					// Runs once per jump, on the call where the thresholds are first met.
					if(!IsJumping) {
						if(cinematicCam) {
							// Predicts the flight path from this component's own position and
							// velocity, then passes its highest point to the camera controller.
							UpdateTrajectory(transform.position, rb.velocity, Physics.gravity);
							vp.CameraController.DoCinematicCameraWhenCloseToPosition(highPoint);
						}

						
						if(jumpStart.y > minHeightForHighJump) {
							parent.HighJump = true;
						} else {
							parent.HighJump = false;
						}
						
						if(vp.SpeedPercentage < 0) {
							parent.FakieJump = true;
						} else {
							parent.FakieJump = false;
						}
					}
					
					if(engine){
						engine.boost += StuntManager.JumpBoostAddStatic *  Time.timeScale * 0.01f;
					}
					
					if(!IsJumping) {
						Singleton<ArenaEffectsManager>.Instance.ReportJump();
					}
					
					IsJumping = true;
					
					StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.JumpHeight, (int)jumpHeight);
					StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.JumpDistance, (int)jumpDist);
				}
			} else {
				parent.RegisterRotation(false, tr.rotation.y);
				if(IsJumping) {
					Singleton<Score>.Instance.ReportJumpHeightAndDuration(jumpHeight, jumpTime);
					
					if(engine){
						engine.boost += (jumpDist + jumpTime + jumpHeight )  * StuntManager.JumpBoostAddStatic *  Time.timeScale * 0.01f;
					}
					
					parent.StreakScore += JumpScore;
					
					jumpStreakDist += jumpDist;
					jumpDist = 0;
					jumpTime = 0;
					jumpHeight = 0;
					
					StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.JumpHeight);
					StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.JumpDistance);
					
					parent.HighJump = false;
					parent.FakieJump = false;
					JumpCurrentString = string.Empty;
					IsJumping = false;
				} else {
					jumpStart = tr.position;
				}
			}
		}
		
		private void OnDrawGizmos() {
			if(jumpPath != null && jumpPath.Length > 0) {
				ShowTrajectory();
			}
		}
		
		private void UpdateTrajectory(Vector3 initialPosition, Vector3 initialVelocity, Vector3 gravity) {
			int steps = 70;
			// Steps of 1/speed seconds cover about one unit of travel each; at speed 20 the 70
			// steps span 3.5 seconds.
			float timeDelta = 1f / initialVelocity.magnitude;
			
			Vector3 position = initialPosition;
			Vector3 velocity = initialVelocity;
			
			// Because it starts at zero, a path that stays below y 0 leaves the high point at the
			// origin.
			highPoint = Vector3.zero;
			jumpPath = new Vector3[steps];
			for(int i = 0; i < steps; i++) {
				jumpPath[i] = position;
				
				position += velocity * timeDelta + 0.5f * gravity * timeDelta * timeDelta;
				velocity += gravity * timeDelta;
				
				if(position.y > highPoint.y) {
					highPoint = position;
				}
			}
		}

		private	void ShowTrajectory() {
			for(int i = 0; i < jumpPath.Length - 1; ++i) {
				Gizmos.DrawLine(jumpPath[i], jumpPath[i+1]);
			}
			Gizmos.DrawSphere(highPoint, 1.0f);
		}
	}
	
}

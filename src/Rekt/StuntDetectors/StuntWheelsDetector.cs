/*
 * Times how long the vehicle runs on exactly two wheels in one of two index pairs. Once that time
 * passes the start time, it adds a rounded time score to the parent's streak when the run ends.
 */
using UnityEngine;


namespace Rekt.StuntDetectors {
	public class StuntWheelsDetector : BaseStuntDetector{

		[HideInInspector]
		public bool		OnTwoWheels;
		[HideInInspector]
		public string	WheelCurrentString;
		[HideInInspector]
		public string	WheelStreakString;
	
		[SerializeField]
		private float	wheelStuntStartTime = 0.3f;

		private float	wheelTime;
		private string	twoWheelsText;
		


		public override void OnInit() {
			twoWheelsText = Singleton<Localization>.Instance.StuntsModel.GetText("two-wheels");
		}

		public float TwoWheelScore {
			get {
				return Mathf.Round(wheelTime * StuntManager.WheelScoreRateStatic);
			}
		}
		
		public void EndStreak() {
			WheelStreakString = WheelCurrentString = string.Empty;
		}
		
		public void DetectWheels() {
			if(vp.groundedWheels == 2) {
				// Only wheels 0 and 3 or wheels 1 and 2 together count; any other pair of grounded
				// wheels ends the run.
				if(vp.Wheels[0].grounded && vp.Wheels[3].grounded || vp.Wheels[1].grounded && vp.Wheels[2].grounded ) {
					wheelTime += Time.fixedDeltaTime;
					if(wheelTime > wheelStuntStartTime && makeStrings) {
						WheelCurrentString = twoWheelsText + " "  + string.Format("{0:0.0}",wheelTime) + "s ";
					}
					OnTwoWheels = true;
					return;
				}
			}
			
			// Runs shorter than wheelStuntStartTime score nothing and leave the streak string as
			// it was.
			if(wheelTime > wheelStuntStartTime) {
				if(makeStrings) {
					WheelStreakString = twoWheelsText + " " + string.Format("{0:0.0}", wheelTime) + "s";
				}
				parent.StreakScore += TwoWheelScore;
			}
			
			wheelTime = 0;
			WheelCurrentString = string.Empty;
			OnTwoWheels = false;
		}
	}
	
}

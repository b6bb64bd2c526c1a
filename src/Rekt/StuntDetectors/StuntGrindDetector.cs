/*
 * Tracks grinds reported by the vehicle. While the vehicle is grinding, DetectGrind adds up
 * distance and score, builds display text from a localized name for the current grind type, and
 * notifies both the generic grind action and the specific type. When grinding stops, it moves the
 * distance into the streak total, adds the score to the parent's streak score and notifies
 * completion. OnInit must run before DetectGrind, since it fills the name table and the default
 * name the lookup falls back to.
 */
using System.Collections.Generic;
using UnityEngine;
using Rekt.Challenges;

namespace Rekt.StuntDetectors {
	public class StuntGrindDetector : BaseStuntDetector{
	
		[HideInInspector]
		public string	GrindStreakString;
		[HideInInspector]
		public string	GrindCurrentString;
		[HideInInspector]
		public bool		IsGrinding;
	
		/// <summary>
		/// Distance of the grind in progress, as speed times seconds; folded into grindStreakDist
		/// when the grind ends.
		/// </summary>
		private float 	grindDist;
		/// <summary>
		/// Distance summed over finished grinds since the last EndStreak; it is added to the
		/// current grind distance for the streak text.
		/// </summary>
		private float	grindStreakDist;
		private	float 	grindScore;
		private float	endGrindTime;
		
		private string							defaultGrindNameLocalized;
		/// <summary>
		/// Replaced in OnInit; action types without an entry use defaultGrindNameLocalized.
		/// </summary>
		private Dictionary<ChallengeActionType, string>	localizedGrindNames = new Dictionary<ChallengeActionType, string>();
		


		public float GrindScore {
			get {
				return grindScore;
			}
		}
		
		/// <summary>
		/// Clears the grind in progress and its streak text but keeps grindStreakDist, unlike
		/// EndStreak.
		/// </summary>
		public void ResetGrind() {
			IsGrinding = false;
			grindDist = 0;
			grindScore = 0;
			GrindStreakString = string.Empty;
		}
		
		/// <summary>
		/// Also clears grindStreakDist and both strings, so the next grind's streak text starts
		/// from zero.
		/// </summary>
		public void EndStreak() {
			grindDist = grindStreakDist = 0;
			grindScore = 0;
			GrindStreakString = GrindCurrentString = string.Empty;
		}

		public void DetectGrind() {
			if(vp.Grinding){
				// Distance grows by speed times the fixed step, while score grows with sideways
				// speed scaled by timeScale. A grind straight along its line therefore adds
				// distance but little score.
				grindDist += vp.velMag * Time.fixedDeltaTime;
				grindScore += StuntManager.GrindScoreRateStatic * Mathf.Abs(vp.localVelocity.x) * Time.timeScale;
				
				// Example: 12 from earlier grinds plus 3.5 now gives 15.5 in the streak text.
				float finalGrindDist = grindStreakDist + grindDist;

				string currentGrindName = GetGrindLocalizedName(vp.GrindType);

				// The strings are only rebuilt while makeStrings is set, so they keep their last
				// value otherwise.
				if (makeStrings) {
					GrindStreakString = currentGrindName + ": " + NumberFormat.ScoreToString(finalGrindDist) + "m";
					GrindCurrentString = " " + currentGrindName;
				}

				//doing grind achievement
				StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.DoGrind, (int)grindDist);

				// A specific grind type gets its own notification alongside the generic one.
				if(vp.GrindType != ChallengeActionType.DoGrind) {
					StuntManager.NotifyStunt(vp.PlayerID, vp.GrindType, (int)grindDist);
				}

			}else {
				// Only the first non-grinding call after a grind does this, since both totals are
				// zeroed here.
				if(grindDist > 0 || grindScore > 0) {
					grindStreakDist += grindDist;
					parent.StreakScore += grindScore;
					grindDist = 0;
					grindScore = 0;
					GrindCurrentString = string.Empty;
					StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.DoGrind);
					// Uses the vehicle's GrindType at the moment grinding stops.
					if(vp.GrindType != ChallengeActionType.DoGrind) {
						StuntManager.NotifyStuntComplete(vp.PlayerID, vp.GrindType);
					}
				}
			}
		}

		public override void OnInit() {
			LocalizationModel localizationModel = Singleton<Localization>.Instance.StuntsModel;
			defaultGrindNameLocalized		= localizationModel.GetText("grind");
			// Each entry resolves its key through GetGrindLocalizationKey once, so lookups during
			// play need no localization calls.
			localizedGrindNames 			= new Dictionary<ChallengeActionType, string>{
				{ChallengeActionType.DoBoost, 					localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoBoost))},
				{ChallengeActionType.DoCrookedGrind,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCrookedGrind))},
				{ChallengeActionType.Do50Grind,					localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.Do50Grind))},
				{ChallengeActionType.DoSaladGrind,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSaladGrind))},
				{ChallengeActionType.Do5050Grind,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.Do5050Grind))},
				{ChallengeActionType.DoSmithGrind,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSmithGrind))},
				{ChallengeActionType.DoSwitchNoseGrind,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchNoseGrind))},
				{ChallengeActionType.DoSwitchCrookedGrind,		localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCrookedGrind))},
				{ChallengeActionType.DoSwitch50Grind,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitch50Grind))},
				{ChallengeActionType.DoSwitchSaladGrind,		localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchSaladGrind))},
				{ChallengeActionType.DoSwitch5050Grind,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitch5050Grind))},
				{ChallengeActionType.DoSwitchSmithGrind,		localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchSmithGrind))},
				{ChallengeActionType.DoBoardSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoBoardSlide))},
				{ChallengeActionType.DoNoseSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoNoseSlide))},
				{ChallengeActionType.DoTailSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoTailSlide))},
				{ChallengeActionType.DoDarkSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoDarkSlide))},
				{ChallengeActionType.DoCasperSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCasperSlide))},
				{ChallengeActionType.DoSwitchCasperSlide,		localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCasperSlide))},
				{ChallengeActionType.DoCasperNoseSlide,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCasperNoseSlide))},
				{ChallengeActionType.DoSwitchCasperNoseSlide,	localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCasperNoseSlide))},
				{ChallengeActionType.DoPrimoSlide,				localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoPrimoSlide))},
				{ChallengeActionType.DoNoseBluntSlide,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoNoseBluntSlide))},
				{ChallengeActionType.DoTailBluntSlide,			localizationModel.GetText(GetGrindLocalizationKey(ChallengeActionType.DoTailBluntSlide))},
				
			};
		}

		/// <summary>
		/// Action types with no entry, including the generic grind, fall back to the default grind
		/// text.
		/// </summary>
		private string GetGrindLocalizedName(ChallengeActionType actionType) {
			string grindLocalizedName;
			if(!localizedGrindNames.TryGetValue(actionType,out grindLocalizedName)) {
				grindLocalizedName = defaultGrindNameLocalized;
			}
			return grindLocalizedName;
		}

		/// <summary>
		/// Maps each grind action type to its localization key; any type without a case gets the
		/// generic grind key.
		/// </summary>
		private string GetGrindLocalizationKey(ChallengeActionType actionType) {
			switch (actionType) {
				case ChallengeActionType.DoBoost :
				return "nose-grind";
				
				case ChallengeActionType.DoCrookedGrind :
				return "crooked-grind";
				
				case ChallengeActionType.Do50Grind :
				return "5-0-grind";

				case ChallengeActionType.DoSaladGrind :
				return "salad-grind";
				
				case ChallengeActionType.Do5050Grind :
				return "50-50-grind";
				
				case ChallengeActionType.DoSmithGrind :
				return "smith-grind";
				
				case ChallengeActionType.DoSwitchNoseGrind :
				return "switch-nose-grind";
				
				case ChallengeActionType.DoSwitchCrookedGrind :
				return "switch-crooked-grind";
				
				case ChallengeActionType.DoSwitch50Grind :
				return "switch-5-0-grind";

				case ChallengeActionType.DoSwitchSaladGrind :
				return "switch-salad-grind";
				
				case ChallengeActionType.DoSwitch5050Grind :
				return "switch-50-50-grind";
				
				case ChallengeActionType.DoSwitchSmithGrind :
				return "switch-smith-grind";

				case ChallengeActionType.DoBoardSlide :
				return "board-slide";
				
				case ChallengeActionType.DoNoseSlide :
				return "nose-slide";
				
				case ChallengeActionType.DoTailSlide :
				return "tail-slide";
				
				case ChallengeActionType.DoDarkSlide :
				return "dark-slide";
				
				case ChallengeActionType.DoCasperSlide :
				return "casper-slide";
				
				case ChallengeActionType.DoSwitchCasperSlide :
				return "switch-casper-slide";
				
				case ChallengeActionType.DoCasperNoseSlide :
				return "casper-nose-slide";
				
				case ChallengeActionType.DoSwitchCasperNoseSlide :
				return "switch-casper-nose-slide";
				
				case ChallengeActionType.DoPrimoSlide :
				return "primo-slide";
				
				case ChallengeActionType.DoNoseBluntSlide :
				return "nose-blunt-slide";
				
				case ChallengeActionType.DoTailBluntSlide :
				return "tail-blunt-slide";
				
				// The same key that OnInit uses for defaultGrindNameLocalized.
				default:
				return "grind";
			}
		}
	}
}

using System;
using UnityEngine;

/// <summary>
/// The graphics settings: an effects profile (post-processing, pixelization) and a quality level,
/// each stepped through by name from the settings menu and saved in PlayerData. A saved index of
/// -1 (never chosen) or out of range means the default.
/// </summary>
public class Visual : Singleton<Visual>
{
	[Serializable]
	public class EffectsProfile
	{
		public string Name;
		public bool PostProcessing;
		public bool Pixelization;
	}

	public event Action OnPostProcessingProfileChanged;

	[SerializeField]
	private EffectsProfile[] effectsProfiles;
	[SerializeField]
	private int defaultEffectsProfile;
	/// <summary>
	/// The quality levels offered, by their names in the project's quality settings.
	/// </summary>
	[SerializeField]
	private string[] qualityLevels;
	[SerializeField]
	private int defaultQualityLevel;

	private EffectsProfile CurrentProfile
	{
		get { return effectsProfiles[EffectsIndex]; }
	}

	private int EffectsIndex
	{
		get { return SavedIndex(PlayerData.EffectsSetting, effectsProfiles.Length, defaultEffectsProfile); }
	}

	private int QualityIndex
	{
		get { return SavedIndex(PlayerData.QualitySetting, qualityLevels.Length, defaultQualityLevel); }
	}

	/// <summary>
	/// Only where the platform allows post-processing.
	/// </summary>
	public bool PostProcessingEnabled
	{
		get { return PlatformDependent.AllowPostProcessing && CurrentProfile.PostProcessing; }
	}

	private void Start()
	{
		ApplyQualityLevel();
	}

	/// <summary>
	/// Post-processing renders in HDR; without it the camera renders plain.
	/// </summary>
	public void ApplyPostProcessingProfile(Camera cam)
	{
		cam.allowHDR = PostProcessingEnabled;
	}

	/// <summary>
	/// The pixel look keeps hard edges, so no anti-aliasing with it.
	/// </summary>
	public void ApplyPixelizationEffect(Camera cam)
	{
		cam.allowMSAA = !CurrentProfile.Pixelization;
	}

	public void SetNextEffectsProfile()
	{
		PlayerData.EffectsSetting = (EffectsIndex + 1) % effectsProfiles.Length;
		if (OnPostProcessingProfileChanged != null)
		{
			OnPostProcessingProfileChanged();
		}
	}

	public string GetCurrentProfileName()
	{
		return CurrentProfile.Name;
	}

	public void SetNextQualityLevel()
	{
		PlayerData.QualitySetting = (QualityIndex + 1) % qualityLevels.Length;
		ApplyQualityLevel();
	}

	public string GetCurrentQualityLevelName()
	{
		return qualityLevels[QualityIndex];
	}

	private void ApplyQualityLevel()
	{
		int level = Array.IndexOf(QualitySettings.names, qualityLevels[QualityIndex]);
		if (level >= 0)
		{
			QualitySettings.SetQualityLevel(level, true);
		}
	}

	private static int SavedIndex(int saved, int count, int defaultIndex)
	{
		return saved >= 0 && saved < count ? saved : defaultIndex;
	}
}

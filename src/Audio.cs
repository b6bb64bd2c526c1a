using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays the game's FMOD events. Sound effects are skipped while PlayerData.MuteSFX is set; the
/// music keeps playing silently while muted.
/// </summary>
public class Audio : Singleton<Audio>
{
	[SerializeField]
	private string gameMusic = "Music/Game";
	[SerializeField]
	private string buttonSound = "UI/Button";
	[SerializeField]
	private string navigationSound = "UI/Navigate";
	[SerializeField]
	private string coinSound = "UI/Coin";
	[SerializeField]
	private string carEngineBus = "bus:/Car";

	private EventInstance music;
	private string musicPath;

	public static void PlayButtonSound()
	{
		Instance.PlayFMOD(Instance.buttonSound);
	}

	public static void PlayNavigationSound()
	{
		Instance.PlayFMOD(Instance.navigationSound);
	}

	public void PlayCoinSound()
	{
		PlayFMOD(coinSound);
	}

	/// <summary>
	/// One-shot event by its path below "event:/", e.g. "UI/CoinExplode"; positional plays it as a
	/// 3D sound at this object.
	/// </summary>
	public void PlayFMOD(string path, bool positional = false)
	{
		if (PlayerData.MuteSFX)
		{
			return;
		}
		if (positional)
		{
			RuntimeManager.PlayOneShot(EventPath(path), transform.position);
		}
		else
		{
			RuntimeManager.PlayOneShot(EventPath(path));
		}
	}

	/// <summary>
	/// Switches to the in-game music; already playing, it carries on.
	/// </summary>
	public void StartGameMusic()
	{
		PlayMusic(gameMusic);
	}

	/// <summary>
	/// Saved as the player's setting.
	/// </summary>
	public void MuteMusic(bool mute)
	{
		PlayerData.MuteMusic = mute;
		if (music.isValid())
		{
			music.setVolume(mute ? 0f : 1f);
		}
	}

	/// <summary>
	/// Silences the cars' engines, e.g. while the game is paused.
	/// </summary>
	public void MuteCarEngine(bool mute)
	{
		RuntimeManager.GetBus(carEngineBus).setMute(mute);
	}

	private void PlayMusic(string path)
	{
		if (music.isValid())
		{
			if (musicPath == path)
			{
				return;
			}
			music.stop(STOP_MODE.ALLOWFADEOUT);
			music.release();
		}
		musicPath = path;
		music = RuntimeManager.CreateInstance(EventPath(path));
		music.setVolume(PlayerData.MuteMusic ? 0f : 1f);
		music.start();
	}

	private static string EventPath(string path)
	{
		return "event:/" + path;
	}
}

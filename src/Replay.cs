using System;

/// <summary>
/// Screen recording of timed runs, when the player has it switched on. Each call acts only from
/// the state it belongs to (start when idle, pause when recording, resume when paused, stop when
/// recording or paused) and is ignored otherwise.
/// </summary>
public class Replay : Singleton<Replay>
{
	private enum RecordingState
	{
		Idle,
		Recording,
		Paused
	}

	public event Action OnUseReplayStatusChanged;

	private RecordingState state = RecordingState.Idle;

	public void StartRecording()
	{
		if (state == RecordingState.Idle && PlatformDependent.AllowReplayRecording && PlayerData.UseReplayRecording)
		{
			state = RecordingState.Recording;
		}
	}

	public void StopRecording()
	{
		state = RecordingState.Idle;
	}

	public void PauseRecording()
	{
		if (state == RecordingState.Recording)
		{
			state = RecordingState.Paused;
		}
	}

	public void ResumeRecording()
	{
		if (state == RecordingState.Paused)
		{
			state = RecordingState.Recording;
		}
	}

	/// <summary>
	/// Flips the saved setting; switching it off ends a recording in progress.
	/// </summary>
	public void ToggleRecording()
	{
		PlayerData.UseReplayRecording = !PlayerData.UseReplayRecording;
		if (!PlayerData.UseReplayRecording)
		{
			StopRecording();
		}
		if (OnUseReplayStatusChanged != null)
		{
			OnUseReplayStatusChanged();
		}
	}
}

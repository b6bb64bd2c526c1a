/*
 * Base driving state. Activation sets gravity, starts music, level run and announcer for a new
 * session, starts the score session, gives cars control and subscribes the pause sources. Each
 * car's start button, the resumed-game event, application pause and the Android back button all
 * lead to OnPauseClicked. It stops the score session and goes to PauseState only while
 * pauseAllowed is set. Deactivation removes control, subscriptions and camera effects and counts
 * the session as quit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseDriveState : StateWithData<BaseDriveState.Data>
{
	public class Data : StateData
	{
		public bool StartNewSession;
	}

	[SerializeField] protected Timer timer;
	[SerializeField] protected Score score;
	[SerializeField] protected Car car;
	[SerializeField] protected CameraManager cameraManager;
	[SerializeField] protected DetectInput detectInput;

	/// <summary>
	/// True only between OnActivate and OnDeactivate, so late input events cannot pause from this
	/// state.
	/// </summary>
	protected bool pauseAllowed;

	private float pauseTimeOutForReplayPermissionPopup = 2f;

	protected override void OnActivate()
	{
		pauseAllowed = true;
		float gravity = 9.81f;

		if (Cheat.IsActive(CheatType.MoonGravity))
		{
			// Moon gravity is 0.833 of normal, about 8.17 m/s² downward.
			Physics.gravity = Vector3.down * gravity * 0.833f;
        }
		else
		{
            Physics.gravity = Vector3.down * gravity;
        }

		// Without StartNewSession, only the score session below is restarted.
		if (stateData.StartNewSession)
		{
            Singleton<Audio>.Instance.StartGameMusic();
            Singleton<Level>.Instance.StartForRun();
            Singleton<Audio>.Instance.PlayFMOD("Announcer/Go");
        }

		score.StartSession();

		car.SetControl(true);

		DetectInput.OnSwitchGameResumed += OnSwitchGameResumed;

        for (int i = 0; i < car.ActiveCarCount; i++)
        {
			// Any player's start button pauses; OnDeactivate removes these handlers with the same
			// loop over ActiveCarCount.
			car.GetVehicleParent(i).CarInput.OnPlayerPressedStartButton += OnPlayerPauseClicked;
		}

		cameraManager.SetGameCameraEffectsEnabled(true);

		LoadingUI.ResetLoadingDots();

		EventSystem.current.SetSelectedGameObject(null);
	}

	private void OnPlayerPauseClicked(int player)
	{
		OnPauseClicked();
	}

	protected override void OnDeactivate()
	{
		pauseAllowed = false;

		car.SetControl(false);

		PlayerData.SessionsQuit++;
		PlayerData.SessionsSinceLastMessage++;

		DetectInput.OnSwitchGameResumed -= OnSwitchGameResumed;

		cameraManager.SetGameCameraEffectsEnabled(false);

        for (int i = 0; i < car.ActiveCarCount; i++)
        {
            car.GetVehicleParent(i).CarInput.OnPlayerPressedStartButton -= OnPlayerPauseClicked;
        }
    }

	protected void OnPauseClicked()
	{
		if (pauseAllowed)
		{
			// Stopped before leaving; OnActivate starts it again on return.
			score.StopSession();
			stateMachine.GotoState<PauseState>();
		}
	}
	
	private void OnSwitchGameResumed()
	{
		OnPauseClicked();
	}

	private void OnApplicationPause(bool pause)
	{
		// With replays enabled, a permission pop-up appears shortly after a new
		// game starts and pauses the application; pausing is ignored in that window.
		bool permissionPopupWillAppear = PlayerData.UseReplayRecording && timeInState < pauseTimeOutForReplayPermissionPopup;

		// With replays on, a pause 1.5 s into the state is ignored, while one at 2.5 s pauses.
		if (pauseAllowed && pause && !permissionPopupWillAppear)
		{
			OnPauseClicked();
		}
	}

	protected override void OnActiveUpdate()
	{
		if (AndroidBackButton.Down())
		{
			OnPauseClicked();
		}
	}
}

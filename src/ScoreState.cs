/*
 * Shows the score screen at the end of a run and handles what follows. Activation reads the
 * session score for the selected level, awards any cars it qualifies for, saves player data,
 * reports analytics and decides whether a rating prompt is due. OnActiveUpdate shows that prompt
 * once after six seconds, and it leads to either a store rating link or a feedback email. Exit
 * goes to car selection or the menu, and deactivation stores highscores and releases the fixed
 * camera look-at.
 */
using VoxelBusters.NativePlugins;
using System;
using UnityEngine;

public class ScoreState : StateWithData<ScoreState.Data>
{
    public class Data : StateData
    {
        /// <summary>
        /// The debrief sets this when its completed challenge count equals the active challenge
        /// count.
        /// </summary>
        public bool CompletedAllChallenges;
    }

    [SerializeField]
    private GameStateMachine gameStateMachine;
    [SerializeField]
    private ScoreUI scoreUI;
    [SerializeField]
    private Score score;
    [SerializeField]
    private CameraManager cameraManager;
    [SerializeField]
    private ConfirmWidgetUI confirmWidget;

    private bool checkRateMyApp;
    private float rateMyAppTimeOut = 6.0f;
    private bool justWonCar;

    protected override void OnActivate()
    {
        scoreUI.SetActive(true);

        scoreUI.OnRetryClicked += OnRetryClicked;
        scoreUI.OnExitClicked += OnExitClicked;
        scoreUI.OnSpinClicked += OnSpinClicked;

        float sessionScore = Score.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel).SessionScore;

        // Leftover points count toward the next-car check only; single-run cars are checked
        // against the session score alone.
        justWonCar = Car.Instance.WinNextCarIfScoreIsHighEnough(sessionScore + PlayerData.LeftOverPoints);
        Car.Instance.CheckSingleRunScoreCars(sessionScore);
        PlayerData.ForceWrite();

        Analytics.GameOver(sessionScore);

        // All five conditions must hold, including more than three unlocked cars, so at least
        // four.
        if (PlatformDependent.AskRateMyApp && !PlayerData.HasSeenRateMyApp &&
            justWonCar && Car.Instance.UnlockedCarCount > 3 && stateData.CompletedAllChallenges)  // we don't want to ask too fast before Gold is reached and that they can win a car.
        {
            checkRateMyApp = true;                
        }
        else
        {
            checkRateMyApp = false;                
        }
    }

    protected override void OnDeactivate()
    {
        score.SetHighscores();
        checkRateMyApp = false;
        scoreUI.SetActive(false);

        // Reset game camera
        cameraManager.SetGameCameraStaticLookAt(false);

        scoreUI.OnRetryClicked -= OnRetryClicked;
        scoreUI.OnExitClicked -= OnExitClicked;
        scoreUI.OnSpinClicked -= OnSpinClicked;
    }

    protected override void OnActiveUpdate()
    {
        if (checkRateMyApp && timeInState > rateMyAppTimeOut)
        {
            // init variables
            checkRateMyApp = false;
            // Marked seen before showing, so later runs skip the prompt whatever the answer.
            PlayerData.HasSeenRateMyApp = true;
            //paint popups
            confirmWidget.Show("confirm-enjoying", true, OnEnjoyingYes, OnEnjoyingNo, TextAnchor.UpperCenter, true);
        }
    }

    private void OnEnjoyingYes()
    {
        confirmWidget.Show("confirm-rate", true, OnLeaveRating, () => { }, TextAnchor.UpperCenter, true);
    }

    private void OnEnjoyingNo()
    {
        confirmWidget.Show("confirm-feedback", false, SendEmail, () => { }, TextAnchor.UpperCenter, true);
    }

    private void OnRetryClicked()
    {
        stateMachine.GotoState<BaseResetLevelState>();
    }

    private void OnLeaveRating()
    {
        NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
    }

    private void SendEmail()
    {
        string email = "feedback@studio.example";
        string subject = MyEscapeURL("REKT Feedback");
        Application.OpenURL("mailto:" + email + "?subject=" + subject);
    }

    private string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as '+', but a mailto subject expects %20, so "REKT Feedback"
        // becomes "REKT%20Feedback".
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private void OnExitClicked()
    {
        if (Car.Instance.AnyUnlockable())
        {
            gameStateMachine.GotoState<CarSelectionState>();
        }
        else
        {
            gameStateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
            {
                MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
            });
        }
    }

    private void OnSpinClicked()
    {
        gameStateMachine.GotoState<SpinState>();
    }
}

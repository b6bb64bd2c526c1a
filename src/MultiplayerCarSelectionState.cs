/*
 * Each player browses cars, and the ready flags, car indices and countdown are shared between the
 * methods. OnActivate sizes the per-player arrays from the joystick count and seeds each player's
 * car from the stored pick. OnActiveUpdate polls every Rewired player's submit and horizontal
 * buttons each frame and runs the countdown while everyone is ready. SetReady writes a readied car
 * back, refreshes the panel and continue button, and restarts the countdown. The arrays exist only
 * after OnActivate, and Back puts input back to single player before leaving.
 */
using Rewired;
using UnityEngine;

/// <summary>
/// Multiplayer car selection: one player per connected joystick (at least two). Each player steps
/// through the cars with left/right and readies with submit (only on a car they own); once all are
/// ready a countdown leads to the setup, and any change stops it. Cancel goes back to the menu.
/// </summary>
public class MultiplayerCarSelectionState : State
{
    [SerializeField] private MultiplayerCarSelectionUI carSelectionUI;
    [SerializeField] private DetectInput detectInput;
    [SerializeField] private Car car;
    [SerializeField] private float countdownDuration = 3f;

    /// <summary>
    /// One flag per player, sized in OnActivate; the countdown runs only while every flag is true.
    /// </summary>
    private bool[] ready;
    /// <summary>
    /// Each player's current position in car.Cars, kept within 0 to CarCount - 1 by the wraparound
    /// step.
    /// </summary>
    private int[] carIndex;
    /// <summary>
    /// Seconds left before moving on; every SetReady call resets it to countdownDuration.
    /// </summary>
    private float countdown;

    protected override void OnActivate()
    {
        // The player count is the number of joysticks connected at the moment the state is
        // entered.
        PlayerData.PlayerCount = ReInput.controllers.Joysticks.Count;
        detectInput.SetPlayerInputContext(DetectInput.InputContext.Multiplayer);
        detectInput.SetActivePlayerCount(PlayerData.PlayerCount);
        ready = new bool[PlayerData.PlayerCount];
        carIndex = new int[PlayerData.PlayerCount];
        // Paired with the unsubscribe in OnDeactivate, so entering the state again does not add a
        // second handler.
        carSelectionUI.ClickBackEvent += OnBack;
        carSelectionUI.SetActive(true);
        // The panels must exist before ShowCar writes into them in the loop below.
        carSelectionUI.CreatePlayerUI(PlayerData.PlayerCount);
        for (int i = 0; i < ready.Length; i++)
        {
            // Starts from the car stored for this player, so coming back to this screen keeps
            // earlier picks.
            carIndex[i] = car.GetCarIndexForPlayer(i);
            ShowCar(i);
        }
        // Nobody is ready yet, so the continue button starts hidden.
        carSelectionUI.SetContinueButton(false);
    }

    protected override void OnDeactivate()
    {
        carSelectionUI.ClickBackEvent -= OnBack;
        carSelectionUI.DestroyPlayerUI();
        carSelectionUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        for (int i = 0; i < ready.Length; i++)
        {
            // Rewired player i drives selection slot i.
            Player player = ReInput.players.GetPlayer(i);
            if (player.GetButtonDown(GuiState.UISubmitAction))
            {
                // Submit toggles ready: a ready player becomes not ready, and a not-ready player
                // becomes ready only if the shown car is not UNAVAILABLE.
                SetReady(i, !ready[i] && car.GetCarStatus(car.Cars[carIndex[i]]) != CarStatus.UNAVAILABLE);
            }
            else if (player.GetButtonDown(GuiState.UIHorizontalAction))
            {
                // The axis sign picks the direction; zero or positive steps right.
                int step = player.GetAxis(GuiState.UIHorizontalAction) < 0f ? -1 : 1;
                // Adding CarCount before the modulo keeps the index non-negative: with 5 cars,
                // index 0 and step -1 gives (0 - 1 + 5) % 5 = 4.
                carIndex[i] = (carIndex[i] + step + car.CarCount) % car.CarCount;
                // Changing car drops ready, which also hides continue and restarts the countdown.
                SetReady(i, false);
                ShowCar(i);
            }
        }
        // Any player not ready pauses the countdown, and the SetReady call that caused it has
        // already reset it.
        if (System.Array.TrueForAll(ready, r => r))
        {
            // The whole second shown before this frame's tick: from 3.0 to 2.98 both give 3 and
            // nothing is written, while 2.01 to 1.99 turns 3 into 2 and the label is updated.
            int shown = Mathf.CeilToInt(countdown);
            countdown -= Time.deltaTime;
            if (countdown <= 0f)
            {
                // Reaching zero leaves for the setup state, whose switch runs OnDeactivate and
                // removes the panels.
                stateMachine.GotoState<MultiplayerSetupState>();
            }
            else if (Mathf.CeilToInt(countdown) != shown)
            {
                carSelectionUI.SetContinueCountdown(Mathf.CeilToInt(countdown).ToString());
            }
        }
    }

    private void ShowCar(int player)
    {
        carSelectionUI.SetPlayerCar(player, car.CarName(carIndex[player]));
        // The lock mark uses the same UNAVAILABLE test that blocks readying.
        carSelectionUI.SetPlayerCarLocked(player, car.GetCarStatus(car.Cars[carIndex[player]]) == CarStatus.UNAVAILABLE);
    }

    private void SetReady(int player, bool isReady)
    {
        ready[player] = isReady;
        if (isReady)
        {
            // Only a readied pick is written back to car, so browsing alone leaves the stored
            // choice unchanged.
            car.SetCarIndexForPlayer(player, carIndex[player]);
        }
        carSelectionUI.SetPlayerStatus(player, isReady);
        bool allReady = System.Array.TrueForAll(ready, r => r);
        carSelectionUI.SetContinueButton(allReady);
        // Every call, ready or not, restarts the countdown from its full length.
        countdown = countdownDuration;
        if (allReady)
        {
            // The full count is shown at once, because the update loop writes the label only when
            // the shown second changes.
            carSelectionUI.SetContinueCountdown(Mathf.CeilToInt(countdown).ToString());
        }
    }

    private void OnBack()
    {
        // OnActivate switched input to multiplayer for all joysticks, so it is put back to one
        // single-player context before the menu.
        detectInput.SetPlayerInputContext(DetectInput.InputContext.Singleplayer);
        detectInput.SetActivePlayerCount(1);
        stateMachine.GotoState<MenuState>();
    }
}

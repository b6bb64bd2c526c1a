/*
 * Abstract ScriptableObject base for multiplayer game modes, plus the ranking row they produce.
 * Initialize stores the car manager and finish callback and loads localized table headers, using
 * Mode to pick the score header; it must run before Activate so subclasses have carManager.
 * Activate and Deactivate check IsActive, so OnActivate and OnDeactivate run once per change of
 * state. FinishGame calls OnFinished and then passes CalculateEndScores' list to the callback. The
 * other virtual hooks do nothing or return empty scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseMultiplayerGameMode : ScriptableObject
{
    public MultiplayerModeName Mode;
    /// <summary>
    /// The setup screen copies this into PlayerData.MultiplayerTimeLimit whenever the mode is
    /// selected.
    /// </summary>
    public int DefaultTimeLimit;
    public bool CustomizableTimeLimit = true;
    /// <summary>
    /// When false, the setup screen skips multiplayer-only levels for this mode.
    /// </summary>
    public bool AllowMultiplayerLevels = true;
    public bool ShowComboBanking;

    /// <summary>
    /// NonSerialized runtime references are not saved into the asset and are set only by
    /// Initialize.
    /// </summary>
    [NonSerialized] protected Car carManager;
    [NonSerialized] private Action<List<MultiplayerRankingData>> onGameModeFinished;
    [NonSerialized] protected string rankHeader;
    [NonSerialized] protected string playerHeader;
    [NonSerialized] protected string scoreHeader;

    public bool IsActive { get; private set; }

    protected abstract void OnActivate();
    protected abstract void OnDeactivate();
    protected abstract List<MultiplayerRankingData> CalculateEndScores();

    public virtual void Initialize(Car carManager, Action<List<MultiplayerRankingData>> onGameModeFinished)
    {
        this.carManager = carManager;
        this.onGameModeFinished = onGameModeFinished;

        rankHeader = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-gameover-header-rank");
        playerHeader = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-gameover-header-player");
        // e.g. Mode Baja gives the key "multiplayer-gameover-header-score-baja".
        scoreHeader = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-gameover-header-score-" + Mode.ToString().ToLower());

        // Resets the flag without calling OnDeactivate.
        IsActive = false;
    }

    public void Activate()
    {
        if (IsActive)
        {
            return;
        }

        IsActive = true;
        OnActivate();
    }

    public void Deactivate()
    {
        if (!IsActive)
        {
            return;
        }

        IsActive = false;
        OnDeactivate();
    }

    protected virtual void OnFinished()
    {
    }

    public virtual void StartGame()
    {

    }

    public virtual void ResetGame()
    {

    }

    public virtual void StopGame()
    {
    }

    public virtual void UpdateGame()
    {

    }

    public virtual string GetPlayerScore(int playerID)
    {
        return string.Empty;
    }

    public virtual string GetPlayerScoreChange(int playerID, out bool scoreChanged)
    {
        scoreChanged = false;
        return string.Empty;
    }

    public virtual void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
    {

    }

    public virtual void HandleObstacleCollision(int hittingPlayer)
    {

    }

    public void FinishGame()
    {
        OnFinished();

        // Calc endscore
        if (onGameModeFinished != null)
        {
            // OnFinished always runs, but scores are calculated only when a callback was supplied.
            onGameModeFinished(CalculateEndScores());
        }
    }
}

public class MultiplayerRankingData
{
    public string RankHeader;
    public string PlayerHeader;
    public string ScoreHeader;

    public int Player;
    public string DisplayScoreString;
    /// <summary>
    /// Subclasses sort rankings on this value.
    /// </summary>
    public float SortOnScore;
    public float ScoreToCombine;
}

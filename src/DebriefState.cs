using UnityEngine;

public class DebriefState : State
{
    [SerializeField]
    private TimedBriefingUI briefingUI;
    [SerializeField]
    private ConfirmWidgetUI confirmWidgetUI;

    private int collectedCoins;
    private bool showCoinDoublerPopup;
    private int completedChallenges;

    // Min amount of games before the coin doubler popup is shown for the first time
    private int amountBeforePopup = 3;

    protected override void OnActivate()
    {
        briefingUI.OnNextClicked += OnNextClicked;
        briefingUI.OnCoinDoublerClicked += OnCoinDoublerClicked;
        briefingUI.OnChallengeCollected += OnChallengeCollected;

        briefingUI.SetupDebrief();
        briefingUI.SetActive(true);

        // Show the Coin Doubler reminder popup upon game over, but only when there are collectable challenges
        if (PlatformDependent.FreeToPlay && briefingUI.AnyChallengeCollectable)
        {
            showCoinDoublerPopup = ShouldShowCoinDoublerPopup();
        }
        else
        {
            showCoinDoublerPopup = false;
        }

        briefingUI.SetCoinDoubleButtonActive(PlatformDependent.FreeToPlay && !PlayerData.CoinDoubler && briefingUI.AnyChallengeCollectable);

        // Per-debrief totals are reset on every activation; they feed the ad bonus and the
        // all-challenges check.
        collectedCoins = 0;
        completedChallenges = 0;
    }

    private bool ShouldShowCoinDoublerPopup()
    {
        if (PlayerData.CoinDoubler)
            return false;

        // Don't show if the coin doubler was clicked before
        if (PlayerData.GetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER))
            return false;

        // Don't show unless the amount of plays was reached
        int amount = PlayerData.GetInt(PlayerData.Keys.SEEN_COIN_DOUBLER);
        // The counter is only written while below the threshold, so it stops at amountBeforePopup
        // and the popup stays eligible afterwards.
        if (amount < amountBeforePopup)
        {
            PlayerData.SetInt(PlayerData.Keys.SEEN_COIN_DOUBLER, (amount+1));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Callback for when the user confirms watching the video
    /// </summary>
    private void OnConfirmWatchCoinDoublerAd()
    {
        OnCoinDoublerClicked();
    }

    /// <summary>
    /// Callback for when Coin Doubler button is pressed. Shows advertisement.
    /// This callback is passed to the internal advertising functionality
    /// </summary>
    private void OnCoinDoublerClicked()
    {
        // Marking the doubler as clicked stops the reminder popup from ever appearing again, even
        // if the ad is not finished.
        PlayerData.SetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER, true);
        briefingUI.SetCoinDoubleButtonActive(false);
        Advertisement.Instance.ShowAd(OnAdvertisementCompleted, reason => OnConfirmAdError(), 128);
    }

    protected override void OnDeactivate()
    {
        briefingUI.OnNextClicked -= OnNextClicked;
        briefingUI.OnCoinDoublerClicked -= OnCoinDoublerClicked;
        briefingUI.OnChallengeCollected -= OnChallengeCollected;
        briefingUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
    }

    private void OnChallengeCollected(int reward, int coinDoubledReward)
    {
        collectedCoins += reward;
        completedChallenges++;

        // The reward the UI reports is added to the coins right away; collectedCoins keeps the
        // unmodified reward for a later bonus.
        Coins.Add(coinDoubledReward);

        // The popup is offered only on the first collected challenge of this debrief, and is also
        // marked as clicked so it is shown once in total.
        if (showCoinDoublerPopup)
        {
            PlayerData.SetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER, true);
            showCoinDoublerPopup = false;

            confirmWidgetUI.Show("confirm-ad-coindoubler", true, OnConfirmWatchCoinDoublerAd, () => { }, TextAnchor.UpperCenter, true);
        }
    }

    /// <summary>
    /// Callback for when the advertisement failed to load on the confirmation popup
    /// Reactivates the button so that the player can try again
    /// </summary>
    private void OnConfirmAdError()
    {
        briefingUI.SetCoinDoubleButtonActive(true);
    }

    /// <summary>
    /// Callback for when the Coin Doubler advertisement has finished playing.
    /// </summary>
    private void OnAdvertisementCompleted()
    {
        Audio.Instance.PlayFMOD("UI/CoinExplode", false);
        // After the ad, the base rewards of challenges already collected are paid a second time,
        // doubling them; the counter is cleared so it cannot pay twice.
        if (collectedCoins > 0)
        {
            Coins.Add(collectedCoins);
            collectedCoins = 0;
        }

        briefingUI.DoubleFinishedUncollectedChallengeRewards();
    }

    private void OnNextClicked()
    {
        stateMachine.GotoState<ScoreState, ScoreState.Data>(new ScoreState.Data()
        {
            CompletedAllChallenges = completedChallenges == Rekt.Challenges.ChallengeManager.ActiveChallengeCount
        });
    }
}

using System;
using DG.Tweening;
using Rekt.Challenges;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three challenges of a timed run. After the run each finished challenge's reward is
/// collected with its button; the coin doubler ad doubles the rewards still to collect.
/// </summary>
public class TimedBriefingUI : GuiState
{
    public Action OnNextClicked;
    public Action OnCoinDoublerClicked;
    /// <summary>
    /// The challenge's reward and the coins it pays, doubled by the coin doubler.
    /// </summary>
    public Action<int, int> OnChallengeCollected;

    [SerializeField]
    private Text[] descriptionLabels;
    [SerializeField]
    private Text[] progressLabels;
    [SerializeField]
    private Text[] rewardLabels;
    [SerializeField]
    private Button[] collectButtons;
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private Button coinDoublerButton;
    [SerializeField]
    private Text coinAmountLabel;
    [SerializeField]
    private UICoinsExplosion coinsExplosion;

    private readonly bool[] doubled = new bool[ChallengeManager.ActiveChallengeCount];

    public bool AnyChallengeCollectable
    {
        get
        {
            foreach (ChallengeInstance challenge in ChallengeManager.Instance.ActiveChallenges)
            {
                if (challenge.IsCollectable)
                {
                    return true;
                }
            }
            return false;
        }
    }

    protected override void OnInitialize()
    {
        for (int i = 0; i < collectButtons.Length; i++)
        {
            int slot = i;
            collectButtons[i].onClick.AddListener(() => Collect(slot));
        }
        nextButton.onClick.AddListener(Next);
        coinDoublerButton.onClick.AddListener(CoinDoubler);
    }

    protected override void OnActivate()
    {
        ShowCoinAmount();
    }

    private void ShowCoinAmount()
    {
        coinAmountLabel.text = NumberFormat.ScoreToString(Coins.Amount);
    }

    public void SetupDebrief()
    {
        for (int i = 0; i < doubled.Length; i++)
        {
            doubled[i] = false;
            ShowChallenge(i);
        }
        nextButton.gameObject.SetActive(true);
        selectOnControllerInput = nextButton.gameObject;
    }

    /// <summary>
    /// Before the run: the session's challenges with nothing to press; a tap starts the run.
    /// </summary>
    public void SetupBriefing()
    {
        SetupDebrief();
        nextButton.gameObject.SetActive(false);
        SetCoinDoubleButtonActive(false);
    }

    public void SetCoinDoubleButtonActive(bool active)
    {
        coinDoublerButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// After the coin doubler ad: the finished challenges not collected yet pay twice.
    /// </summary>
    public void DoubleFinishedUncollectedChallengeRewards()
    {
        for (int i = 0; i < doubled.Length; i++)
        {
            if (ChallengeManager.Instance.ActiveChallenges[i].IsCollectable)
            {
                doubled[i] = true;
                ShowChallenge(i);
                rewardLabels[i].transform.DOKill(true);
                rewardLabels[i].transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10, 1);
            }
        }
        ShowCoinAmount();
    }

    private void ShowChallenge(int slot)
    {
        ChallengeInstance challenge = ChallengeManager.Instance.ActiveChallenges[slot];
        descriptionLabels[slot].text = challenge.Description;
        progressLabels[slot].text = Mathf.Min(challenge.Progress, challenge.Amount) + "/" + challenge.Amount;
        rewardLabels[slot].text = NumberFormat.ScoreToString(PaidReward(slot));
        collectButtons[slot].gameObject.SetActive(challenge.IsCollectable);
    }

    private int PaidReward(int slot)
    {
        int reward = ChallengeManager.Instance.ActiveChallenges[slot].Reward;
        return doubled[slot] || PlayerData.CoinDoubler ? reward * 2 : reward;
    }

    private void Collect(int slot)
    {
        ChallengeInstance challenge = ChallengeManager.Instance.ActiveChallenges[slot];
        if (!challenge.IsCollectable)
        {
            return;
        }
        int paid = PaidReward(slot);
        int reward = ChallengeManager.Instance.CollectChallenge(challenge);
        Audio.Instance.PlayCoinSound();
        ShowChallenge(slot);
        if (OnChallengeCollected != null)
        {
            OnChallengeCollected(reward, paid);
        }
        // The coins burst from the button into the balance, which shows them once they are in.
        coinsExplosion.OverrideStartPosition = collectButtons[slot].transform.position;
        coinsExplosion.Explode(Mathf.Min(paid, 50), 0f, ShowCoinAmount);
    }

    private void Next()
    {
        Audio.PlayButtonSound();
        if (OnNextClicked != null)
        {
            OnNextClicked();
        }
    }

    private void CoinDoubler()
    {
        Audio.PlayButtonSound();
        if (OnCoinDoublerClicked != null)
        {
            OnCoinDoublerClicked();
        }
    }
}

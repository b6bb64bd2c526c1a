/*
 * Builds the screen on the first activation, cloning one level toggle per configured entry and one
 * row per StatLeaderboard value, then hides the templates. Each toggle calls ShowLevel, which
 * rewrites every row: row 0 gets the level's local best score, and each later row gets the stat
 * whose enum value equals its index. Every entry selects the first configured level. The menu is
 * reached from the back button or, during updates, from AndroidBackButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats: one toggle per level leaderboard; the level turned on shows its local best, and the local
/// bests of every stat leaderboard are shown beside it. Back returns to the menu.
/// </summary>
public class StatsState : State
{
    /// <summary>
    /// Pairs a level leaderboard with the text key its toggle shows; filled in the inspector.
    /// </summary>
    [Serializable]
    public class LevelLeaderboardLocalisationMap
    {
        public LevelLeaderboard leaderboard;
        public string localisationKey;
    }

    [SerializeField] private GameObject statsUI;
    [SerializeField] private Button backButton;
    [SerializeField] private StatsLevelUI levelTemplate;
    [SerializeField] private ToggleGroup levelToggleGroup;
    [SerializeField] private StatsItemUI itemTemplate;
    [SerializeField] private LevelLeaderboardLocalisationMap[] levels;
    [SerializeField] private Score score;

    /// <summary>
    /// Clones made by Build, kept across activations so the screen is built only once.
    /// </summary>
    private readonly List<StatsLevelUI> levelItems = new List<StatsLevelUI>();
    private readonly List<StatsItemUI> statItems = new List<StatsItemUI>();

    private void Awake()
    {
        backButton.onClick.AddListener(() => stateMachine.GotoState<MenuState>());
    }

    protected override void OnActivate()
    {
        statsUI.SetActive(true);
        // Build runs on the first entry; later entries reuse the clones.
        if (levelItems.Count == 0)
        {
            Build();
        }
        // At least one level must be configured, or this index throws.
        levelItems[0].Toggle.isOn = true;
        ShowLevel(levelItems[0].Leaderboard.leaderboard);
    }

    protected override void OnDeactivate()
    {
        statsUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        if (AndroidBackButton.Down())
        {
            stateMachine.GotoState<MenuState>();
        }
    }

    private void Build()
    {
        foreach (LevelLeaderboardLocalisationMap level in levels)
        {
            StatsLevelUI item = Instantiate(levelTemplate, levelTemplate.transform.parent);
            item.Initialize(level);
            item.RegisterToggle(levelToggleGroup);
            // The lambda captures this iteration's level, since C# 5 and later give each foreach
            // pass its own variable, so each toggle shows its own level.
            item.SetToggleCallback(() => ShowLevel(level.leaderboard));
            levelItems.Add(item);
        }
        // Hidden after cloning, so the clones copy it while it is active and stay visible.
        levelTemplate.gameObject.SetActive(false);
        // The level's best first, then one row per stat.
        foreach (StatLeaderboard stat in Enum.GetValues(typeof(StatLeaderboard)))
        {
            // One row per enum value, None included, so a row's index equals the value it shows.
            statItems.Add(Instantiate(itemTemplate, itemTemplate.transform.parent));
        }
        itemTemplate.gameObject.SetActive(false);
    }

    private void ShowLevel(LevelLeaderboard level)
    {
        LocalizationModel texts = Localization.Instance.LocalizationModel;
        statItems[0].Set(texts.GetText("stats-highscore"), NumberFormat.ScoreToString(score.GameServices.GetLocalHighscore(level)));
        statItems[0].SetRank(-1);
        for (int i = 1; i < statItems.Count; i++)
        {
            // Casting the index back relies on the values running 0, 1, 2 without gaps: rows 1 and
            // 2 show Height and Airtime.
            StatLeaderboard stat = (StatLeaderboard)i;
            // The text key comes from the lowercased name, so Airtime reads stats-airtime, and the
            // value is shown with one decimal.
            statItems[i].Set(texts.GetText("stats-" + stat.ToString().ToLower()), score.GameServices.GetLocalHighscore(stat).ToString("0.0"));
            statItems[i].SetRank(-1);
        }
    }
}

/*
 * Static front for Unity Analytics events. Initialize copies PlatformDependent.Analytics into
 * enabled, which starts false, so no event is sent before Initialize or when analytics is
 * disabled. Each method forwards game, tutorial, challenge or purchase data to AnalyticsEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class Analytics {
    private static bool enabled;

    public static void Initialize() {
        enabled = PlatformDependent.Analytics;
    }

    public static void GameStart() {
        if (!enabled) return;

        AnalyticsEvent.GameStart();
    }

    public static void GameOver(float score) {
        if (!enabled) return;

        // The selected level is the event id; score, coins and unlocked cars are attached.
        var id = PlayerData.SelectedLevel.ToString();
        var data = new Dictionary<string, object>()
        {
            { "sessionScore", score },
            { "totalCoins", Coins.Amount },
            { "unlockedCars", Car.Instance.UnlockedCarCount }
        };
        AnalyticsEvent.GameOver(id, data);
    }

    public static void TutorialIntroduction(int step, bool completed = false, bool skip = false) {
        if (!enabled) return;

        var name = "Introduction";
        // Skip takes precedence over completed. When not completed, step 0 sends a start event and
        // any other step sends a step event.
        if (skip) {
            AnalyticsEvent.TutorialSkip(name);
        }
        else {
            if (!completed) {
                if (step == 0)
                    AnalyticsEvent.TutorialStart(name);
                else
                    AnalyticsEvent.TutorialStep(step, name);
            }
            else {
                AnalyticsEvent.TutorialComplete(name);
            }
        }
    }

    public static void CompletedChallenge(string hash, int reward) {
        if (!enabled) return;

        const string eventName = "completedChallenge";
        var data = new Dictionary<string, object>()
        {
            { "hash", hash },
            { "reward", reward },
            { "totalCoins", Coins.Amount}
        };
        AnalyticsEvent.Custom(eventName, data);
    }

    public static void InAppPurchase(string context, float price, string currency) {
        if (!enabled) return;

        // The float price is converted to decimal for the transaction call.
        UnityEngine.Analytics.Analytics.Transaction(context, (decimal) price, currency);
    }
}

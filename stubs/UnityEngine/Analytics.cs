// Stand-in for Unity's engine: UnityEngine.Analytics (prints events, answers Ok)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

    public static class Analytics
    {
        /// <summary>
        /// Only prints to the console and always answers Ok, whereas Unity Analytics sends the
        /// event and can return the other results.
        /// </summary>
        internal static AnalyticsResult Print(string name, IDictionary<string, object> data)
        {
            string args = data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
            Console.WriteLine("Analytics: " + name + args);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            return Print("transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
        }

    }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string name, IDictionary<string, object> extra, params object[] pairs)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < pairs.Length; i += 2) if (pairs[i + 1] != null) d[(string)pairs[i]] = pairs[i + 1];
            if (extra != null) foreach (var p in extra) d[p.Key] = p.Value;
            return Analytics.Print(name, d);
        }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { return Send(eventName, eventData); }
        public static AnalyticsResult GameStart(IDictionary<string, object> eventData = null) { return Send("game_start", eventData); }
        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null) { return Send("game_over", eventData, "level_name", levelName); }
        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_start", eventData, "tutorial_id", tutorialId); }
        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_step", eventData, "step_index", stepIndex, "tutorial_id", tutorialId); }
        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_complete", eventData, "tutorial_id", tutorialId); }
        public static AnalyticsResult TutorialSkip(string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_skip", eventData, "tutorial_id", tutorialId); }
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Always uses Object.Destroy, whereas the post-processing stack's own version uses
        /// DestroyImmediate in the editor outside play mode.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}

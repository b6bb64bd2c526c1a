// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api): a blank ad that is always loaded and shows itself on the next frame
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel { None, Debug }

        static IRewardedVideoAdListener rewardedVideoListener;
        static IInterstitialAdListener interstitialListener;
        static AppodealRunner runner;

        /// <summary>
        /// Does nothing here, so no ad is ever fetched or cached, whereas the real SDK starts
        /// loading the given ad types.
        /// </summary>
        public static void initialize(string appKey, int adTypes, bool hasConsent) { }
        public static void setLogLevel(LogLevel logLevel) { }
        public static void setTesting(bool test) { }
        public static void setAutoCache(int adTypes, bool autoCache) { }
        public static void setTriggerOnLoadedOnPrecache(int adTypes, bool onLoadedTriggerBoth) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void showTestScreen() { }
        /// <summary>
        /// Always true here, as is canShow, whereas the real SDK answers true only once an ad of
        /// that type has been cached.
        /// </summary>
        public static bool isLoaded(int adTypes) { return true; }
        public static bool canShow(int adTypes) { return true; }
        public static void hide(int adTypes) { }

        // The listeners hear the blank ad shown, (for a rewarded video) finished, and closed on the next frame.
        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal: blank ad " + adTypes);
            if (runner == null)
                runner = GameObject.Hidden<AppodealRunner>("[Appodeal]");
            IRewardedVideoAdListener rewarded = rewardedVideoListener;
            IInterstitialAdListener interstitial = interstitialListener;
            runner.NextFrame(() =>
            {
                if ((adTypes & REWARDED_VIDEO) != 0 && rewarded != null)
                {
                    rewarded.onRewardedVideoShown();
                    rewarded.onRewardedVideoFinished(1, "reward");
                    rewarded.onRewardedVideoClosed(true);
                }
                else if ((adTypes & INTERSTITIAL) != 0 && interstitial != null)
                {
                    interstitial.onInterstitialShown();
                    interstitial.onInterstitialClosed();
                }
            });
            return true;
        }
    }

    public class AppodealRunner : MonoBehaviour
    {
        readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        internal void NextFrame(Action action)
        {
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            List<KeyValuePair<int, Action>> due = pending.FindAll(p => p.Key < Time.frameCount);
            pending.RemoveAll(p => p.Key < Time.frameCount);
            foreach (KeyValuePair<int, Action> p in due)
                p.Value();
        }
    }
}

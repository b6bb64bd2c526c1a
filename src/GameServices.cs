/*
 * Wraps the native game-services binding for sign-in, leaderboards and achievements, and keeps two
 * per-leaderboard score maps keyed by the ID from GameServicesUtils. mHighestLocalScore holds the
 * best score seen on this device and is loaded from and saved to PlayerData by LoadLocal and
 * SaveLocal. mHighestPostedScore holds the best score the server accepted during this run, and a
 * score is only reported when it beats that value. Reporting, UI and loading calls first check
 * that the local user is authenticated, which Authenticate sets up asynchronously and announces
 * through OnUserAuthenticatedStatusChanged. Unlocking certain achievements in Classic mode also
 * grants a car.
 */
using System;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;


public class GameServices
{
	/// <summary>
	/// Raised with the sign-in result when Authenticate completes, and with false after a
	/// successful AndroidSignOut.
	/// </summary>
	public System.Action<bool> OnUserAuthenticatedStatusChanged;
	public System.Action<string> OnNewHighscore;

    /// <summary>
    /// Best score per leaderboard ID on this device. The PostTo methods raise it only when it is
    /// beaten, and a missing ID reads as 0 in GetLocalHighscore.
    /// </summary>
    private Dictionary<string, float> mHighestLocalScore = new Dictionary<string, float>();
    /// <summary>
    /// Best unscaled score the server confirmed per ID. Entries start at 0 and are raised only in
    /// report success callbacks, so after a failed report the next score above the confirmed one is
    /// sent again.
    /// </summary>
    private Dictionary<string, float> mHighestPostedScore = new Dictionary<string, float>();

    public static bool ShowLogs = false;

    // if we launch the app after ios app in background in ios >= 9, the default notification banner is auto displayed
    // when we check if the user is logged in. Therefore we need this bool, to be able to disable it on startup
    public bool showDefaultBannerOnIos = true;

    /// <summary>
    /// True only between the Authenticate request and its callback; used to ignore overlapping
    /// calls.
    /// </summary>
    public bool Authenticating { get; private set; }
    public bool Authenticated
    {
        get
        {
            // Read live from the native local user on every access, so it can change without any
            // event from this class.
            return NPBinding.GameServices.LocalUser.IsAuthenticated;
        }
    }

    // =========================================================

    public void Authenticate()
    {
        // On a device without game services the call does nothing and no status event is raised.
        bool available = NPBinding.GameServices.IsAvailable();

        if(!available)
        {
            if(ShowLogs)
                UnityEngine.Debug.Log("GameServices - Not available on device.");
            return;
        }

        if (Authenticated || Authenticating)
        {
            if(ShowLogs)
                UnityEngine.Debug.Log("GameServices - Ignoring repeated call to Authenticate().");
            return;
         }

        Authenticating = true;

        NPBinding.GameServices.LocalUser.Authenticate( (bool _success, string _error)=>
        {
            Authenticating = false;
            if(ShowLogs)
            {
                UnityEngine.Debug.Log("GameServices - Authenticate - " + _success + " error " + _error);
            }

            // let whoever wants to know that the authentication has finished
            if(OnUserAuthenticatedStatusChanged != null)
                OnUserAuthenticatedStatusChanged(_success);

            // The failure flag is written after listeners are notified, so a listener that reads
            // PlayerData.GameServicesAuthFailed during the event sees the previous value.
            PlayerData.GameServicesAuthFailed = !_success;
        } );
    }

    public bool ShowLeaderboardUI()
    {
        if (Authenticated)
        {
            // here we assume we are in main menu, but it can actually be in winscreen or other places
            // so, in such places, should we override the selectedLevel and just pass city?
            if (PlatformDependent.iOS || PlatformDependent.Android || PlatformDependent.tvOS)
            {
                // in the editor we should always show the skaterpark leaderboard tab (due to limitations of googlesheet test 
                // we cannot test in another level, but for final setup we always want to show the skaterpark leaderboard)
                string globalId = UnityEngine.Application.isEditor ? Score.LevelToLeaderboard(PlayerData.SelectedLevel).ToString() : null;

                NPBinding.GameServices.ShowLeaderboardUIWithGlobalID( globalId, eLeaderboardTimeScope.ALL_TIME, (string error)=> {
                    if (ShowLogs)
                    {
                        UnityEngine.Debug.Log("GameServices - Closed Leaderboard UI error = " + error);
                    }
                });
            }

            // Returns true whenever the user is authenticated, even on a platform where no UI is
            // shown; false means the user is not signed in.
            return true;
        }

        return false;
    }

    public bool ShowAchievementsUI()
    {
        if(Authenticated)
        {
            if (PlatformDependent.iOS || PlatformDependent.Android || PlatformDependent.tvOS)
            {
                NPBinding.GameServices.ShowAchievementsUI((string error)=>
                {
                    if (ShowLogs)
                    {
                        UnityEngine.Debug.Log("GameServices - Closed Achievement UI error = " + error);
                    }
                });
            }

            return true;
        }

        return false;
    }

    public void LoadOnlineScore(LevelLeaderboard levelLeaderboard, System.Action<VoxelBusters.NativePlugins.Score> onScoreLoaded)
    {
        // The callback always runs, with null when this check fails and otherwise with the local
        // user's score from the loaded page.
        if (!Authenticated || PlatformDependent.NintendoSwitchOnDevice || PlatformDependent.StandAlone)
        {
            onScoreLoaded(null);
            return;
        }

        Leaderboard leaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(levelLeaderboard.ToString());

        // Requests a page of up to 10 scores centred on the player; only the player's own entry is
        // passed on.
        leaderboard.MaxResults = 10;

        leaderboard.LoadPlayerCenteredScores((VoxelBusters.NativePlugins.Score[] _scores, VoxelBusters.NativePlugins.Score _localUserScore, string _error) =>
        {
            if (ShowLogs)
            {
                if (_localUserScore != null)
                    UnityEngine.Debug.Log("GameServices - LoadOnlineScore user " + _localUserScore.User + " score " + _localUserScore.Value);
                UnityEngine.Debug.Log("GameServices - LoadOnlineScore error = " + _error);
            }

            onScoreLoaded(_localUserScore);
        });
    }

    public void SaveLocal()
    {
        foreach(KeyValuePair<string, float> kvp in mHighestLocalScore)
        {
            // Writes every in-memory best to PlayerData, including the 0 entries created by
            // LoadLocal.
            PlayerData.SetLocalScore(kvp.Key, kvp.Value);
        }
    }

    public LevelLeaderboard IDToLevelLeaderboard(string globalID)
    {
        // Enum.Parse throws ArgumentException when the ID matches no LevelLeaderboard name.
        return (LevelLeaderboard)System.Enum.Parse(typeof(LevelLeaderboard), globalID);
    }

    public void LoadLocal()
    {
        // Every enum value except None gets an entry. The persisted score overwrites any in-memory
        // score, even a higher one, so calling this after posting can lower an in-memory best to
        // the stored value.
        foreach(LevelLeaderboard lb in System.Enum.GetValues(typeof(LevelLeaderboard)))
        {
            if(lb == LevelLeaderboard.None)
                continue;

            string id = GameServicesUtils.GetLeaderboardID(lb.ToString());
            float score = PlayerData.GetLocalScore(id);
            if(mHighestLocalScore.ContainsKey(id))
            {
                mHighestLocalScore[id] = score;
            }
            else
            {
                mHighestLocalScore.Add(id, score);
            }
        }

        foreach(StatLeaderboard lb in System.Enum.GetValues(typeof(StatLeaderboard)))
        {
            if(lb == StatLeaderboard.None)
                continue;

            string id = GameServicesUtils.GetLeaderboardID(lb.ToString());
            float score = PlayerData.GetLocalScore(id);
            if(mHighestLocalScore.ContainsKey(id))
            {
                mHighestLocalScore[id] = score;
            }
            else
            {
                mHighestLocalScore.Add(id, score);
            }
        }

    }

    public float GetLocalHighscore(StatLeaderboard leaderboard)
    {
        return GetLocalHighscore(GameServicesUtils.GetLeaderboardID(leaderboard.ToString()));
    }


    public float GetLocalHighscore(LevelLeaderboard leaderboard)
    {
        return GetLocalHighscore(GameServicesUtils.GetLeaderboardID(leaderboard.ToString()));
    }

    public float GetLocalHighscore(string leaderboardId)
    {
        float score = 0;
        // TryGetValue sets score to 0 on a miss, so unknown IDs report 0.
        mHighestLocalScore.TryGetValue(leaderboardId, out score);

        return score;
    }

    public void PostToLevelLeaderboard(float score, LevelLeaderboard leaderboard)
    {
        string leaderboardId = GameServicesUtils.GetLeaderboardID(leaderboard.ToString());

        float savedHighscore = 0;
        // update local high score
        if(mHighestLocalScore.ContainsKey(leaderboardId))
        {
            savedHighscore = mHighestLocalScore[leaderboardId];
            if (score > savedHighscore)
                mHighestLocalScore[leaderboardId] = score;
        }
        else
        {
            mHighestLocalScore.Add(leaderboardId, score);
        }

        // check if we should post to ios
        float highestPosted = 0;
        // The first post for an ID records a confirmed score of 0, so a score must be above 0 to
        // be reported at all.
        if(!mHighestPostedScore.TryGetValue(leaderboardId, out highestPosted))
        {
            mHighestPostedScore.Add(leaderboardId, 0);
        }

        // All three conditions are needed; for example, with 500 confirmed, a 480 run is not sent
        // while a 520 run is.
        if (Authenticated && !Cheat.AnyCheatActive() && score > highestPosted)
        {
            if(ShowLogs)
            {
                UnityEngine.Debug.Log("GameServices - PostToLevelLeaderboard " + leaderboard + " score " + score + " id " + leaderboardId);
            }

            // Currently submits to all leaderboards ( time, jumps etc ) on page only one leaderboard (tricks) is shown ever
            if (PlatformDependent.tvOS || PlatformDependent.iOS || PlatformDependent.Android)
            {
                // The server ID is the enum name, while both maps use the ID from
                // GameServicesUtils. The float is truncated to long, so 1234.9 is sent as 1234.
                NPBinding.GameServices.ReportScoreWithGlobalID(leaderboard.ToString(), (long)score, (bool _success, string _error) =>
                {
                    if(ShowLogs)
                        UnityEngine.Debug.Log("GameServices - ReportScoreWithGlobalID - " + leaderboard + " succes = " + _success + " error = " + _error);

                    if (_success)
                    {
                        // Recorded only on success and only inside the callback, so two posts made
                        // before the first answer arrives can both be sent.
                        mHighestPostedScore[leaderboardId] = score;
                    }
                } );
            }
        }
        else
        {
            if(ShowLogs)
                UnityEngine.Debug.Log("GameServices - PostToLevelLeaderboard - Not reporting score. Reason: auth = " + Authenticated + " or " + score + " <= " + highestPosted + " or AnyCheatActive");
        }

    }

    public void PostToStatLeaderboard(float score, StatLeaderboard statistic)
    {
        string leaderboardId = GameServicesUtils.GetLeaderboardID(statistic.ToString());

        float savedHighscore = 0;
        // update local high score
        if(mHighestLocalScore.ContainsKey(leaderboardId))
        {
            savedHighscore = mHighestLocalScore[leaderboardId];
            if (score > savedHighscore)
                mHighestLocalScore[leaderboardId] = score;
        }
        else
        {
            mHighestLocalScore.Add(leaderboardId, score);
        }

        // check if we should post to ios
        float highestPosted = 0;
        if(!mHighestPostedScore.TryGetValue(leaderboardId, out highestPosted))
        {
            mHighestPostedScore.Add(leaderboardId, 0);
        }

        if (Authenticated && !Cheat.AnyCheatActive() && score > highestPosted)
        {
            if(ShowLogs)
            {
                UnityEngine.Debug.Log("GameServices - PostToStatLeaderboard " + statistic + " score " + score + " id " + leaderboardId);
            }

            // convert height and airtime so they have the precision we need for the gameServices
            float scaledScore = score;
            // Scaling affects only what is sent: a height of 3.25 goes out as 325 and an airtime
            // of 1.5 as 1500. mHighestPostedScore keeps the unscaled value, so later comparisons
            // stay in the same units.
            switch (statistic)
            {
                case StatLeaderboard.Height:
                    scaledScore *= 100;
                    break;
                case StatLeaderboard.Airtime:
                    scaledScore *= 1000;
                    break;
            }

            if (PlatformDependent.Android || PlatformDependent.iOS || PlatformDependent.tvOS)
            {
                NPBinding.GameServices.ReportScoreWithGlobalID(statistic.ToString(), (long)scaledScore, (_success, _error) =>
                {
                    if(ShowLogs)
                        UnityEngine.Debug.Log("GameServices - ReportScoreWithGlobalID - " + statistic + " succes = " + _success + " error = " + _error);

                    if (_success)
                    {
                        mHighestPostedScore[leaderboardId] = score;
                    }
                } );
            }
        }
        else
        {
            if(ShowLogs)
                UnityEngine.Debug.Log("GameServices - PostToStatLeaderboard - Not reporting score. " + statistic + " Authenticated = " + Authenticated + " or " + score + " <= " + highestPosted);
        }
    }

    public void UnlockAchievement(Achievement achievement)
    {
        string achievementId = GameServicesUtils.GetAchievementID(achievement.ToString());

        // Reporting is skipped when the user is not signed in or on Switch and standalone builds,
        // but the Classic-mode car rewards below are still granted.
        if (Authenticated && !PlatformDependent.NintendoSwitchOnDevice && !PlatformDependent.StandAlone)
        {
            // Progress of 100 marks the achievement as fully complete in one report.
            NPBinding.GameServices.ReportProgressWithID(achievementId, 100f, (bool success, string error) =>
            {
                if (ShowLogs)
                {
                    UnityEngine.Debug.Log("GameServices - UnlockAchievement - achievement = " + achievement.ToString() + " succes = " + success + " error =" + error);
                }
            });
        }
        else
        {
            if (ShowLogs)
            {
                UnityEngine.Debug.Log("GameServices - Not unlocking achievement, Authenticated = " + Authenticated);
            }
        }

        //Give the rewards for the special achievements	if selected game mode is Classic and the rewards are not awarded yet
        if (PlayerData.SelectedMode == ModeName.Classic)
        {
            //Achievement 1. Super sonic reward - Rocket car
            if (achievement == Achievement.Supersonic)
            {
                // The availability check makes the reward one-time: unlocking Supersonic again
                // once the rocket car is owned grants nothing and plays no sound.
                if (!Car.Instance.IsCarAvailable("rocket"))
                {
                    Car.Instance.WinCarById("rocket");
                    Audio.Instance.PlayFMOD("World/WinCarDuringGame");
                }
            }
            //Achievement 2. REKT reward - Logo car
            else if (achievement == Achievement.REKT)
            {
                if (!Car.Instance.IsCarAvailable("logo"))
                {
                    Car.Instance.WinCarById("logo");
                    Audio.Instance.PlayFMOD("World/WinCarDuringGame");
                }
            }
        }
    }

    public void AndroidSignOut()
    {
        // This call is not guarded by Authenticated or a platform check; the outcome is left to
        // the native binding.
        NPBinding.GameServices.LocalUser.SignOut((bool _success, string _error) =>
        {
            if (ShowLogs)
            {
                UnityEngine.Debug.Log("GameServices - AndroidSignOut - success " + _success + " error " + _error);
            }

            // A failed sign-out raises no event, so listeners keep their signed-in state.
            if (_success)
            {
                //Log user we lost authentication. Callback
                // let whoever wants to know that the authentication has finished
                if (OnUserAuthenticatedStatusChanged != null)
                    OnUserAuthenticatedStatusChanged(false);
            }

        });
    }
}

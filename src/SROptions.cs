/*
 * Exposes debug switches and actions as public properties and parameterless methods on one shared
 * instance, each tagged with a Category attribute. Most members keep no state of their own. At
 * call time they look up a live scene object or a singleton service and forward to it, so they act
 * on whatever scene is loaded when invoked. Plain auto-properties such as WheelDamage only hold a
 * flag for other code to read. The nested attributes carry range, step, sort and display-name
 * data, and PropertyChanged reaches listeners only when OnPropertyChanged is called.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using Rewired;
using VoxelBusters.NativePlugins;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public class SROptions
{
    // This is a readonly singleton instance, so that both the internal tweaking code and the UnityEngine will reference
    // the same object, meaning we don't need to deal with null checks or weird events hooking up, etc.
    private static readonly SROptions _current = new SROptions();
    /// <summary>
    /// Returns the static readonly instance, which is created when the type initializes. The
    /// constructor is still public, and any other instance made with it would hold its own separate
    /// auto-property values.
    /// </summary>
    public static SROptions Current
    {
        get { return _current; }
    }

    private static System.Action<bool> adSuccessCallback;
    private static System.Action adFinishedCallback;
    private static System.Action<Advertisement.FailReason> adFailedCallback;
    private static System.Action testAdSuccessCallback;
    private static System.Action<Advertisement.FailReason> testAdFailedCallback;

    public SROptions() { }

    #region Damage
    /// <summary>
    /// Auto-properties like this one only store the value. Nothing in this class calls
    /// OnPropertyChanged when they are set, so setting them raises no event.
    /// </summary>
    [Category("Damage")]
    public bool WheelDamage { get; set; }
    #endregion

    #region Camera
    [Category("Camera")]
    public bool AutoCinematicJumpCam { get; set; }

    [Category("Camera")]
    public bool ManualStaticCam { get; set; }
    #endregion

    #region General
    [Category("General")]
    public bool ShowCarDebugText { get; set; }

    [Category("General")]
    public bool UnlimitedBoost { get; set; }

    [Category("General")]
    public bool ManualAcceleration { get; set; }

    /// <summary>
    /// Proxies to the first UI component found in the scene. With no UI present it reads as false
    /// and drops writes, so the value is not remembered across scene loads.
    /// </summary>
    [Category("General")]
    public bool HideUI { 
        get 
        { 
            UI ui = GameObject.FindObjectOfType<UI>();
            if (ui != null)
            {
                return ui.HideUI;
            }
            return false;
        } 
        set 
        { 
            UI ui = GameObject.FindObjectOfType<UI>();
            if (ui != null)
            {
                ui.HideUI = value;
            }
        } 
    }

    /// <summary>
    /// Needs an active VehicleChanger in the scene, because the result of FindObjectOfType is used
    /// without a check.
    /// </summary>
    [Category("General")]
    public void NextCar()
    {
        var changer = GameObject.FindObjectOfType<VehicleChanger>();
        changer.NextCarDebug();
    }
    
    /// <summary>
    /// Opens the store page for the store identifier configured in NPSettings.
    /// </summary>
    [Category("General")]
    public void TestReview()
    {
        NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
    }

    /// <summary>
    /// EscapeURL uses form encoding and turns spaces into '+'. Swapping them for %20 keeps real
    /// spaces in the mailto subject, so a subject of two words reaches the mail client as "A%20B".
    /// </summary>
    [Category("General")]
    public void TestFeedback()
    {
        var toEmail = "feedback@studio.example";
        var subject = UnityEngine.WWW.EscapeURL("REKT Feedback").Replace("+", "%20");
        Application.OpenURL("mailto:" + toEmail + "?subject=" + subject);
    }
    #endregion

    #region CloudSyncing
    /// <summary>
    /// The service's callback only logs its success flag, and nothing here waits on it.
    /// </summary>
    [Category("CloudSyncing")]
    public void Init()
    {
        CloudSyncService.Instance.Initialise(success =>
        {
            Debug.Log("CloudSyncService Init = " + success);
        });
    }

    [Category("CloudSyncing")]
    public void LoadFromCloud()
    {
        CloudSyncService.Instance.LoadFromCloud();
    }

    /// <summary>
    /// Forces a local write through PlayerData and does not call the cloud service itself.
    /// </summary>
    [Category("CloudSyncing")]
    public void Save()
    {
        PlayerData.ForceWrite();
    }

    [Category("CloudSyncing")]
    public void ForceSync()
    {
        CloudSyncService.Instance.ForceSync();
    }

    #endregion

    #region Notifications

    [Category("Notifications")]
    public void NotifyInOneMinute()
    {
        LocalNotificationManager.Test();
    }

    #endregion

    #region Ads

    /// <summary>
    /// Does nothing when no Advertisement singleton exists, and both callbacks only log. This
    /// method and ShowInterstitial differ only in their log text and in the last integer passed to
    /// ShowAd.
    /// </summary>
    [Category("Ads")]
    public void ShowRewardedAd()
    {
        if (Singleton<Advertisement>.Exists)
        {
            Singleton<Advertisement>.Instance.ShowAd(() => { Debug.Log("REWARDED_VIDEO completed!"); },
                (Advertisement.FailReason failReason) => { Debug.Log("REWARDED_VIDEO failed reason: " + failReason); }, 128);
        }
    }

    [Category("Ads")]
    public void ShowInterstitial()
    {
        if (Singleton<Advertisement>.Exists)
        {
            Singleton<Advertisement>.Instance.ShowAd(() => { Debug.Log("INTERSTITIAL completed!"); },
                (Advertisement.FailReason failReason) => { Debug.Log("INTERSTITIAL failed reason: " + failReason); }, 3);
        }
    }

    [Category("Ads")]
    public void ShowTestScreen()
    {
        if (Singleton<Advertisement>.Exists)
        {
            Singleton<Advertisement>.Instance.ShowTestScreen();
        }
    }

    /// <summary>
    /// Follows the same pattern as HideUI. It reads false and ignores writes while the
    /// Advertisement singleton does not exist, so a value set before the singleton exists is lost.
    /// </summary>
    [Category("Ads")]
    public bool TestFlow
    {
        get
        {
            return Singleton<Advertisement>.Exists ? Singleton<Advertisement>.Instance.TestFlowInEditor : false;
        }
        set
        {
            if (Singleton<Advertisement>.Exists)
            {
                Singleton<Advertisement>.Instance.TestFlowInEditor = value;
            }
        }
    }
    #endregion

    #region Controller
    /// <summary>
    /// Needs an active Timer in the scene.
    /// </summary>
    [Category("General")]
    public void FinishRun()
    {
        var timer = GameObject.FindObjectOfType<Timer>();
        timer.Finish();
    }

    /// <summary>
    /// Writes TotalScore on the first StuntDetect found as its current value plus the amount, so
    /// 2500 becomes 1002500. The two methods below do the same with 10000 and 100000.
    /// </summary>
    [Category("General")]
    public void AddPoints1000000()
    {
        var stuntDetect = GameObject.FindObjectOfType<StuntDetect>();
        stuntDetect.TotalScore = (stuntDetect.TotalScore + 1000000);
    }
    [Category("General")]
    public void AddPoints10000()
    {
        var stuntDetect = GameObject.FindObjectOfType<StuntDetect>();
        stuntDetect.TotalScore = (stuntDetect.TotalScore + 10000);
    }

    [Category("General")]
    public void AddPoints100000()
    {
        var stuntDetect = GameObject.FindObjectOfType<StuntDetect>();
        stuntDetect.TotalScore = (stuntDetect.TotalScore + 100000);
    }
    #endregion

    #region Controller
    /// <summary>
    /// Assignment goes through the scene's DetectInput component, while AutoAssignJoysticks calls
    /// Rewired's ReInput directly.
    /// </summary>
    [Category("Controller")]
    public void AssignAllJoysticks()
    {
        var di = GameObject.FindObjectOfType<DetectInput>();
        di.AssignAllJoysticks();
    }

    [Category("Controller")]
    public void AutoAssignJoysticks()
    {
        ReInput.controllers.AutoAssignJoysticks();
    }

    [Category("Controller")]
    public void LogControllerInfo()
    {
        Car.Instance.LogControllerAssignmentInfo();
    }

    [Category("Controller")]
    public void ClearAllJoysticks()
    {
        var di = GameObject.FindObjectOfType<DetectInput>();
        di.ClearAllControllersFromAllPlayers();
    }
    #endregion

    #region Progress
    /// <summary>
    /// Wipes saved stats through PlayerData, tutorial counters included if they are stored there.
    /// </summary>
    [Category("Progress")]
    public void RemovePlayerPrefs()
    {
        PlayerData.DeleteAllStats();
    }

    [Category("Progress")]
    public void UnlockCars()
    {
        var car = GameObject.FindObjectOfType<Car>();
        car.UnlockCars(CarType.All);
    }

    /// <summary>
    /// Unlocks exactly the two levels named here.
    /// </summary>
    [Category("Progress")]
    public void UnlockAllLevels()
    {
        PlayerData.UnlockLevel(LevelName.SkatePark);
        PlayerData.UnlockLevel(LevelName.City);
    }

    /// <summary>
    /// Grants whichever car Car reports as the first unavailable one, so each call unlocks one more
    /// car.
    /// </summary>
    [Category("Progress")]
    public void UnlockNextCar()
    {
        var car = GameObject.FindObjectOfType<Car>();
        var next = car.FirstUnavailableCar();
        car.WinCar(next);
    }
    
    [Category("Progress")]
    public void UnlockSpinnerCars()
    {
        var car = GameObject.FindObjectOfType<Car>();
        car.UnlockCars(CarType.Spinner);
    }

    [Category("Progress")]
    public void UnlockSpecialCars()
    {
        var car = GameObject.FindObjectOfType<Car>();
        car.UnlockCars(CarType.Special);
    }

    [Category("Progress")]
    public void Give10000Coins()
    {
        Coins.Add(10000);
    }

    /// <summary>
    /// Covers the wheels, sticker and spoiler categories, one call per category.
    /// </summary>
    [Category("Progress")]
    public void UnlockAllCustomizationOptions()
    {
        var car = GameObject.FindObjectOfType<Car>();
        car.UnlockAllCustomizationInCategory(CustomizationCategory.Wheels);
        car.UnlockAllCustomizationInCategory(CustomizationCategory.Sticker);
        car.UnlockAllCustomizationInCategory(CustomizationCategory.Spoiler);
    }

    [Category("Progress")]
    public void RandomizeAllCustomizations()
    {
        var car = GameObject.FindObjectOfType<Car>();
        car.RandomizeAllCustomizations();
    }
    #endregion

    #region Leaderboards
    /// <summary>
    /// Selects the leaderboard used by both submit methods, so set it before calling them.
    /// </summary>
    [Category("Leaderboards")]
    public LevelLeaderboard DebugLeaderboardLevel {get;set;}

    /// <summary>
    /// Reads the stored score for the level mapped from DebugLeaderboardLevel and posts 100 more,
    /// so a stored score of 2500 posts 2600.
    /// </summary>
    [Category("Leaderboards")]
    public void SubmitNewHighscore()
    {
        float previousScore = Score.Instance.GetLevelLeaderboardData(Score.LeaderboardToLevel(this.DebugLeaderboardLevel)).Score;
        float newScore = previousScore + 100;
        
        Debug.Log("SubmitNewHighscore - Submitting new highscore: " + newScore);
        Score.Instance.GameServices.PostToLevelLeaderboard(newScore, this.DebugLeaderboardLevel);
    }

    /// <summary>
    /// Posts 100 below the stored score, floored at zero: 2500 posts 2400, and 50 posts 0.
    /// </summary>
    [Category("Leaderboards")]
    public void SubmitLowScore()
    {
        float hs = Score.Instance.GetLevelLeaderboardData(Score.LeaderboardToLevel(this.DebugLeaderboardLevel)).Score;
        float newScore = Mathf.Max(hs - 100, 0);
        
        Debug.Log("SubmitLowScore - Submitting score: " + newScore + " highscore: " + hs);
        Score.Instance.GameServices.PostToLevelLeaderboard(newScore, this.DebugLeaderboardLevel);
    }

    /// <summary>
    /// Forwards to the static GameServices.ShowLogs, so the setting is shared by all GameServices
    /// users rather than held here.
    /// </summary>
    [Category("Leaderboards")]
    public bool ShowLeaderboardLogs
    {
        get { return GameServices.ShowLogs; }
        set { GameServices.ShowLogs = value; }
    }
    #endregion

    #region Build info
    /// <summary>
    /// Read-only values with no setter, taken from Build when read.
    /// </summary>
    [Category("BuildInfo")]
    public string BuildNumber { get { return Build.Number.ToString(); } }

    [Category("BuildInfo")]
    public string Branch { get { return Build.Branch.ToString(); } }
    #endregion
#region Attributes
    /// <summary>
    /// Only stores the bounds. Nothing in this class checks that Min is at most Max or clamps any
    /// value to them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Only stores a step size for a property; nothing here applies it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Only stores a priority number; the ordering that uses it is not done here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }
    /// <summary>
    /// Within SROptions this nested type hides System.ComponentModel.DisplayNameAttribute, even
    /// though that namespace is imported, so [DisplayName] here resolves to this class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly String Name;

        public DisplayNameAttribute(String name)
        {
            Name = name;
        }
    }
#endregion

    #region Events
    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// The null check makes raising with no subscribers a no-op. The method is public so that
    /// outside code can report changes to any property.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }
    #endregion
    }

/*
 * Gives typed, static access to game settings and progress stored in Unity PlayerPrefs, with one
 * in-memory cache per value type. Each property or per-id helper builds a key from Keys and goes
 * through GetInt, GetFloat or GetString; GetBool and SetBool store bools as ints. A getter loads
 * the value from PlayerPrefs on first read and caches it. A setter updates both PlayerPrefs and
 * the cache, then calls TryWrite, which may flush through Write. Write copies every cached value
 * to PlayerPrefs, uploads them via CloudSyncService, saves to disk and raises OnWritingSave. The
 * nested Challenges class builds level-prefixed challenge keys, and Keys holds key names plus
 * per-key cloud conflict rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class PlayerData
{
    /// <summary>
    /// While this is false, setters only change PlayerPrefs and the cache, and nothing is saved to
    /// disk or uploaded. That lasts until this is set true or ForceWrite is called.
    /// </summary>
    public static bool AllowAutomaticWrite = false;

    /// <summary>
    /// Raised at the end of every Write, after PlayerPrefs.Save, whether the write came from
    /// ForceWrite or from TryWrite's throttling.
    /// </summary>
    public static Action OnWritingSave;

    //POSSIBLE PLAYER DATA COMPONENTS

    public static LevelName SelectedLevel
    {
        get
        {
            // The enum is stored as its int value and cast back, so an int with no matching member
            // comes back as an undefined LevelName rather than failing. CollectAllClocksTime and
            // every Challenges key read this value, so changing it switches which keys those
            // members use.
            return (LevelName)GetInt(Keys.SELECTED_LEVEL, (int)LevelName.TutorialLevel);
        }
        set
        {
            SetInt(Keys.SELECTED_LEVEL, (int)value);
        }
    }

    public static ModeName SelectedMode {
        get
        {
            return (ModeName)GetInt(Keys.SELECTED_MODE, (int)ModeName.CHALLENGE);
        }
        set
        {
            SetInt(Keys.SELECTED_MODE, (int)value);
        }
    }

    public static ControlSchemeName SelectedControlScheme
    {
        get
        {
            return (ControlSchemeName)GetInt(Keys.SELECTED_CONTROL_SCHEME, (int)ControlSchemeName.LEGACY_TOUCH_CONTROLS);
        }
        set
        {
            SetInt(Keys.SELECTED_CONTROL_SCHEME, (int)value);
        }
    }

    public static MultiplayerModeName MultiplayerSelectedMode
    {
        get
        {
            return (MultiplayerModeName)GetInt(Keys.SELECTED_MULTIPLAYER_MODE, (int)MultiplayerModeName.Baja);
        }
        set
        {
            SetInt(Keys.SELECTED_MULTIPLAYER_MODE, (int)value);
        }
    }

    public static bool HasCompletedIntroduction
    {
        get
        {
            return GetBool(Keys.HAS_COMPLETED_INTRODUCTION, false);
        }
        set
        {
            SetBool(Keys.HAS_COMPLETED_INTRODUCTION, value);
        }
    }

    public static bool ShowControls
    {
        get
        {
            return GetBool(Keys.SHOW_CONTROLS, false);
        }
        set
        {
            SetBool(Keys.SHOW_CONTROLS, value);
        }
    }

    public static int TiltSensitivity
    {
        get
        {
            // Defaults to 3 when nothing is stored. No range is enforced on either read or write.
            return GetInt(Keys.TILT_SENSITIVITY, 3);
        }
        set
        {
            SetInt(Keys.TILT_SENSITIVITY, value);
        }
    }

    public static bool HorizontalRemote
    {
        get
        {
            return GetBool(Keys.HORIZONTAL_REMOTE, false);
        }
        set
        {
            SetBool(Keys.HORIZONTAL_REMOTE, value);
        }
    }

    public static bool VibrationEnabled
    {
        get
        {
            // This is the only bool flag here that defaults to true, so a fresh save reads
            // vibration as enabled.
            return GetBool(Keys.VIBRATION, true);
        }
        set
        {
            SetBool(Keys.VIBRATION, value);
        }
    }

    public static int SessionsQuit
    {
        get
        {
            return GetInt(Keys.SESSIONS_QUIT, 0);
        }
        set
        {
            SetInt(Keys.SESSIONS_QUIT, value);
        }
    }

    public static int SessionsSinceLastMessage
    {
        get
        {
            return GetInt(Keys.SESSIONS_SINCE_LAST_MESSAGE, 0);
        }
        set
        {
            SetInt(Keys.SESSIONS_SINCE_LAST_MESSAGE, value);
        }
    }

    public static int PlayerCount
    {
        get
        {
            return GetInt(Keys.PLAYER_COUNT, 2);
        }
        set
        {
            // Only writes are clamped: setting 5 stores 4, and setting 1 stores 2. The getter
            // returns whatever int is stored, for example one replaced through
            // SetCachedValuesFromCloud.
            SetInt(Keys.PLAYER_COUNT, Mathf.Clamp(value, 2, 4));
        }
    }

    public static int MultiplayerTimeLimit
    {
        get
        {
            return GetInt(Keys.MULTIPLAYER_TIME_LIMIT, 0);
        }
        set
        {
            SetInt(Keys.MULTIPLAYER_TIME_LIMIT, value);
        }
    }

    public static bool NewPlayer
    {
        get
        {
            return GetBool(Keys.NEW_PLAYER, false);
        }
        set
        {
            SetBool(Keys.NEW_PLAYER, value);
        }
    }

    public static string CurrentVersion
    {
        get
        {
            // As with every getter here, the first read caches this default and writes it into
            // PlayerPrefs. It then persists like a value that was set explicitly.
            return GetString(Keys.GAME_VERSION_CURRENT, "1.8");
        }
        set
        {
            SetString(Keys.GAME_VERSION_CURRENT, value);
        }
    }

    public static string FirstVersion
    {
        get
        {
            return GetString(Keys.GAME_VERSION_START, "1.8");
        }
        set
        {
            SetString(Keys.GAME_VERSION_START, value);
        }
    }

    public static float CollectAllClocksTime
    {
        get
        {
            // The key is the prefix plus the selected level's enum name, for example
            // "AllClocks_TutorialLevel", so each level keeps its own time. The float.MaxValue
            // default means any recorded time compares lower, which fits the LOWER_IS_BETTER rule
            // Keys registers for this prefix.
            return GetFloat(Keys.ALL_CLOCKS_ + SelectedLevel, float.MaxValue);
        }
        set
        {
            SetFloat(Keys.ALL_CLOCKS_ + SelectedLevel, value);
        }
    }

    public static int CoinAmount
    {
        get
        {
            // With no stored value, the starting amount from Coins is returned and, through
            // GetInt, also cached and written to PlayerPrefs.
            return GetInt(Keys.COIN_AMOUNT, Coins.COIN_START_AMOUNT);
        }
        set
        {
            SetInt(Keys.COIN_AMOUNT, value);
        }
     }

    public static int EffectsSetting
    {
        get
        {
            return GetInt(Keys.FX, -1);
        }
        set
        {
            SetInt(Keys.FX, value);
        }
    }

    public static int QualitySetting
    {
        get
        {
            return GetInt(Keys.SELECTED_QUALITY, -1);
        }
        set
        {
            SetInt(Keys.SELECTED_QUALITY, value);
        }
    }

    public static int LeftOverPoints
    {
        get
        {
            return GetInt(PlayerData.Keys.LEFTOVER_POINTS, 0);
        }
        set
        {
            SetInt(PlayerData.Keys.LEFTOVER_POINTS, value);
        }
    }

    public static bool MuteSFX {
        set
        {
            SetBool(PlayerData.Keys.MUTE_SFX, value);
        }
        get
        {
            return GetBool(PlayerData.Keys.MUTE_SFX, false);
        }
    }

    public static bool MuteMusic {
        set
        {
            SetBool(PlayerData.Keys.MUTE_MUSIC, value);
        }
        get
        {
            return GetBool(PlayerData.Keys.MUTE_MUSIC, false);
        }
    }

    
    //GDPR
    public static bool AskedForGDPRConsent
    {
        get
        {
            return GetBool(Keys.ASKED_GDPR, false);
        }

        set
        {
            SetBool(Keys.ASKED_GDPR, value);
        }
    }

    public static bool GDPRConsent
    {
        get
        {
            return GetBool(Keys.CONSENT_GDPR, false);
        }

        set
        {
            SetBool(Keys.CONSENT_GDPR, value);
        }
    }

    public static bool GameUnlocked
    {
        set
        {
            SetBool(PlayerData.Keys.GAME_UNLOCKED, value);
        }
        get
        {
            return GetBool(PlayerData.Keys.GAME_UNLOCKED, false);
        }
    }

    public static bool StarterPackBought
    {
        get
        {
            return GetBool(PlayerData.Keys.STARTERPACK_BOUGHT, false);
        }
        set
        {
            SetBool(PlayerData.Keys.STARTERPACK_BOUGHT, value);
        }
    }

    public static bool CoinDoubler
    {
        get
        {
            return GetBool(PlayerData.Keys.COINDOUBLER_BOUGHT, false);
        }
        set
        {
            SetBool(PlayerData.Keys.COINDOUBLER_BOUGHT, value);
        }
    }

    public static int LastFreeCoinTime
    {
        get
        {
            return GetInt(PlayerData.Keys.LAST_FREE_COIN_TIME, 0);
        }
        set
        {
            SetInt(PlayerData.Keys.LAST_FREE_COIN_TIME, value);
        }
    }

    public static int LastFreeCoinInShopTime
    {
        get
        {
            return GetInt(PlayerData.Keys.LAST_FREE_COIN_SHOP_TIME, 0);
        }
        set
        {
            SetInt(PlayerData.Keys.LAST_FREE_COIN_SHOP_TIME, value);
        }
    }

    public static bool GameServicesAuthFailed
    {
        get
        {
            return GetBool(Keys.GAME_SERVICE_AUTH_FAILED, false);
        }
        set
        {
            SetBool(Keys.GAME_SERVICE_AUTH_FAILED, value);
        }
    }

    public static bool UseReplayRecording
    {
        get
        {
            return GetBool(Keys.REPLAY_RECORDING_ENABLED, false);
        }
        set
        {
            SetBool(Keys.REPLAY_RECORDING_ENABLED, value);
        }
    }

    public static bool HasReplayPermission
    {
        get
        {
            return GetBool(Keys.REPLAY_RECORDING_ALLOWED, false);
        }
        set
        {
            SetBool(Keys.REPLAY_RECORDING_ALLOWED, value);
        }
    }

    //Ratemyapp has been seen
    public static bool HasSeenRateMyApp
    {
        get
        {
            return GetBool(Keys.HAS_SEEN_RATEMYAPP, false);
        }
        set
        {
            SetBool(Keys.HAS_SEEN_RATEMYAPP, value);
        }
    }

    //Starterpack offer has been seen
    public static bool HasSeenStarterpackOffer
    {
        get
        {
            return GetBool(Keys.HAS_SEEN_STARTERPACK_OFFER, false);
        }
        set
        {
            SetBool(Keys.HAS_SEEN_STARTERPACK_OFFER, value);
        }
    }

    public static bool HasMadeAnyPurchase {
        get
        {
            return GetBool(Keys.HAS_MADE_ANY_PURCHASE, false);
        }
        set
        {
            SetBool(Keys.HAS_MADE_ANY_PURCHASE, value);
        }
    }

    //Cheats bought
    public static bool BoughtCheats {
        get
        {
            return GetBool(Keys.CHEATS, false);
        }
        set
        {
            SetBool(Keys.CHEATS, value);
        }
    }

    //Player has seen cheats
    public static bool HasSeenCheats
    {
        get
        {
            return GetBool(Keys.CHEATS_SEEN, false);
        }
        set
        {
            SetBool(Keys.CHEATS_SEEN, value);
        }
    }

    //Player has seen the cheat store popup
    public static bool HasSeenCheatStorePopup {
        get {
            return GetBool(Keys.CHEATS_STORE_POPUP_SEEN, false);
        }
        set {
            SetBool(Keys.CHEATS_STORE_POPUP_SEEN, value);
        }
    }

    //Set if the punishment message about a score is shown
    public static bool HasSeenCheatHighscorePopup {
        get {
            return GetBool(Keys.CHEATS_HIGHSCORE_POPUP_SEEN, false);
        }
        set {
            SetBool(Keys.CHEATS_HIGHSCORE_POPUP_SEEN, value);
        }
    }

    public static bool Customizations_ConvertedToIdentifierSaving
    {
        get
        {
            return GetBool(Keys.CUSTOMIZATIONS_CONVERTED_TO_IDENTIFIER_SAVING, false);
        }
        set
        {
            SetBool(Keys.CUSTOMIZATIONS_CONVERTED_TO_IDENTIFIER_SAVING, value);
        }
    }

    public static bool Cars_ConvertedToIdentifierSaving {
        get {
            return GetBool(Keys.CAR_CONVERTED_TO_IDENTIFIER_SAVING, false);
        }
        set {
            SetBool(Keys.CAR_CONVERTED_TO_IDENTIFIER_SAVING, value);
        }
    }

    public static bool Cars_ConvertedToStatusSaving {
        get {
            return GetBool(Keys.CAR_CONVERTED_TO_STATUS_SAVING, false);
        }
        set {
            SetBool(Keys.CAR_CONVERTED_TO_STATUS_SAVING, value);
        }
    }

    public static int Total {
        get {
            return GetInt(Keys.TOTAL_CARS, 0);
        }
        set {
            SetInt(Keys.TOTAL_CARS, value);
        }
    }

    //Set a level highscore for the current locale
    public static void SetLocalScore(string id, float score)
    {
        // Scores are floats under "s_" plus the caller's id. GetLocalScore returns 0 for an id
        // never set.
        SetFloat(Keys.SCORE_PREFIX + id, score);
    }

    //Retrieve a level highscore for the current locale
    public static float GetLocalScore(string id)
    {
        return GetFloat(Keys.SCORE_PREFIX + id, 0);
    }

    //Set a career stat
    public static void SetCareerStatScore(CareerStats stat, int score)
    {
        // The key uses the CareerStats member name, for example "careerStat_" followed by that
        // name, so renaming a member orphans its stored value.
        SetInt(Keys.CAREER_STAT_PREFIX + stat, score);
    }

    //Retrieve a career stat
    public static int GetCareerStatScore(CareerStats stat)
    {
        return GetInt(Keys.CAREER_STAT_PREFIX + stat, 0);
    }

    //Check if a message has been seen
    public static bool HasSeenMessage(string id)
    {
        // Only SetMessageSeen writes this flag, and only ever to true. Nothing here clears it
        // except DeleteKey or DeleteAllStats.
        return GetBool(Keys.HAS_SEEN_MESSAGE_ + id, false);
    }

    //Set that a message has been seen
    public static void SetMessageSeen(string id)
    {
        SetBool(Keys.HAS_SEEN_MESSAGE_ + id, true);
    }

    //Check if a level has been unlocked or not
    public static bool LevelUnlocked(LevelName name)
    {
        // LevelName.ToString gives the member name, so each level's unlock flag is keyed by name,
        // not by its int value.
        return GetBool(Keys.LEVEL_UNLOCKED_ + name.ToString(), false);
    }

    //Unlock a level
    public static void UnlockLevel(LevelName name)
    {
        SetBool(Keys.LEVEL_UNLOCKED_ + name.ToString(), true);
    }

    //Check if the player has seen the unlocking of a level
    public static bool HasSeenLevel(LevelName name)
    {
        return GetBool(Keys.LEVEL_SEEN_ + name.ToString(), false);
    }

    //Set that the player has seen the unlocking of a level
    public static void SetLevelSeen(LevelName name)
    {
        SetBool(Keys.LEVEL_SEEN_ + name.ToString(), true);
    }

    //Get a cars status
    public static CarStatus GetCarStatus(string id)
    {
        // A car with no stored status reads as UNAVAILABLE.
        return (CarStatus)GetInt(Keys.CAR_STATUS_ + id, (int)CarStatus.UNAVAILABLE);
    }

    //Set a cars status
    public static void SetCarStatus(string id, CarStatus status)
    {
        SetInt(Keys.CAR_STATUS_ + id, (int)status);
    }

    //Get a cars upgraded stats
    public static CarUpgradeData[] GetCarUpgrades(string id)
    {
        // The stored form is '|'-separated segments, one per upgrade, in the format
        // CarUpgradeData's string constructor parses and SetCarUpgrades produces through ToString.
        var upgradeString = GetString(Keys.CAR_UGRADES_ + id, string.Empty);
        var enumValues = (CarUpgradeType[])Enum.GetValues(typeof(CarUpgradeType));
        // This list starts with every upgrade type, and each parsed segment removes its type. What
        // remains are the types the stored string lacks.
        List<CarUpgradeType> upgradeTypeList = new List<CarUpgradeType>();

        foreach(CarUpgradeType type in enumValues) {
            upgradeTypeList.Add(type);
        }

        // The result always has one slot per CarUpgradeType member, however many segments were
        // stored.
        CarUpgradeData[] upgrades = new CarUpgradeData[enumValues.Length];

        // An empty or missing string yields one default entry per type, in enum declaration order.
        if (string.IsNullOrEmpty(upgradeString))
        {
            for (int i = 0; i < upgradeTypeList.Count; i++)
            {
                upgrades[i] = new CarUpgradeData(upgradeTypeList[i]);
            }
            return upgrades;
        }       

        var split = upgradeString.Split(new char[] { '|' });

        for (var i = 0; i < split.Length; i++)
        {
            upgrades[i] = new CarUpgradeData(split[i]);
            // List.Remove drops only the first matching type and does nothing if the type is
            // already gone.
            upgradeTypeList.Remove(upgrades[i].Type);
        }

        if (upgradeTypeList.Count > 0)
        {
            // Missing types fill the slots after the parsed ones. For example, with types A, B, C
            // and a stored string holding A then C, the result is parsed A, parsed C, then a
            // default B.
            for (var i = 0; i < upgradeTypeList.Count; i++)
            {
                upgrades[split.Length + i] = new CarUpgradeData(upgradeTypeList[i]); 
            }

        }
            
        return upgrades;
    }

    //Set an cars upgraded stats
    public static void SetCarUpgrades(string id, CarUpgradeData[] upgrades)
    {
        // Builds the string by joining each entry's ToString with '|' and no trailing separator,
        // so three entries give "x|y|z". An empty array stores an empty string, which
        // GetCarUpgrades turns back into all defaults.
        var upgradeString = string.Empty;
        for (var i = 0; i < upgrades.Length; i++)
        {
            upgradeString += upgrades[i].ToString();
            if (i < upgrades.Length -1) {
                upgradeString += "|";
            }
        }
        SetString(Keys.CAR_UGRADES_ + id, upgradeString);
    }

    //Get the customization won status
    public static bool IsCustomizationWon(CustomizationCategory category, CarCustomizationDataObject customization)
    {
        // The key joins the prefix, the category name and the id with no separator.
        return GetBool(FormatCustomizationKey(category.ToString(), customization.Id), false);
    }
    
    //Set the customization won status
    public static void SetCustomizationWon(CustomizationCategory category, CarCustomizationDataObject customization, bool won)
    {
        // Forwards the data object's Id, so both overloads write the same key for the same item.
        SetCustomizationWon(category, customization.Id, won);
    }

    public static void SetCustomizationWon(CustomizationCategory category, string id, bool won)
    {
        SetBool(FormatCustomizationKey(category.ToString(), id), won);
    }

    private static string FormatCustomizationKey(string category, string id)
    {
        return Keys.CUSTOMIZATION_WON_ + category + id;
    }
    
    //PlayerPrefs wrapper methods with local cache used for versioning

    //Dictionary holding all cached values
    private static Dictionary<string, float> cachedFloatProps = new Dictionary<string, float>();
    /// <summary>
    /// These three caches, together with cachedFloatProps above, hold every value read or written
    /// since startup or the last reset. Keys are not shared across types, so the same key name read
    /// as int and as float gets a separate entry in each dictionary. These dictionaries are what
    /// SaveCachedValues writes back and what gets uploaded to the cloud.
    /// </summary>
    private static Dictionary<string, string> cachedStringProps = new Dictionary<string, string>();
    private static Dictionary<string, int> cachedIntProps = new Dictionary<string, int>();

    //Manage when to write player prefs
    private static float lastSaveTime = 0;
    /// <summary>
    /// This counter and lastSaveTime are reset on every Write. The two settings below throttle
    /// automatic writes only when the platform asks for limited save calls.
    /// </summary>
    private static int playerPrefsCalls = 0;
    private static float saveTimeout = 30f;
    private static int minCallsBeforeSave = 5;

    //Check if a key exist in cache
    public static bool HasKey(string key)
    {
        // Only the caches are checked, so a key present in PlayerPrefs but not yet read or written
        // here reports false.
        return (cachedFloatProps.ContainsKey(key) || cachedStringProps.ContainsKey(key) || cachedIntProps.ContainsKey(key));
    }

	//Deletes the given key
	public static void DeleteKey(string key)
	{
        // The key is removed from PlayerPrefs, then from the first cache that holds it, checked in
        // float, string, int order.
        PlayerPrefs.DeleteKey(key);
        if(cachedFloatProps.ContainsKey(key))
        {
            cachedFloatProps.Remove(key);
        }
        else if(cachedStringProps.ContainsKey(key))
        {
            cachedStringProps.Remove(key);
        }
        else if(cachedIntProps.ContainsKey(key))
        {
            cachedIntProps.Remove(key);
        }
	}

    //Retrieve a float value with the given key
    public static float GetFloat(string prefName, float defaultValue = 0f)
    {
        // On a cache miss, the value comes from PlayerPrefs, or the default when absent, and is
        // immediately written back. From then on the default exists in PlayerPrefs as a real
        // value.
        if (!cachedFloatProps.ContainsKey(prefName))
        {
            cachedFloatProps.Add(prefName, PlayerPrefs.GetFloat(prefName, defaultValue));
            PlayerPrefs.SetFloat(prefName, PlayerPrefs.GetFloat(prefName, defaultValue));
        }

        return cachedFloatProps[prefName];
    }

    //Set a float value with the given key
    public static void SetFloat(string prefName, float newValue)
    {
        // PlayerPrefs is updated right away, but it is only saved to disk when Write runs.
        PlayerPrefs.SetFloat(prefName, newValue);

        if (!cachedFloatProps.ContainsKey(prefName))
            cachedFloatProps.Add(prefName, newValue);
        else
            cachedFloatProps[prefName] = newValue;

        // Every setter ends here, so each one counts toward the automatic write throttle.
        TryWrite();
    }

    //Retrieve a string value with the given key
    public static string GetString(string prefName, string defaultValue = "")
    {
        // A null default becomes empty, so a missing key returns "" rather than null. This applies
        // even to callers such as GetPendingChallengeHash that pass null.
        if(defaultValue == null)
        {
            defaultValue = string.Empty;
        }
        if (!cachedStringProps.ContainsKey(prefName))
        {
            cachedStringProps.Add(prefName, PlayerPrefs.GetString(prefName, defaultValue));
            PlayerPrefs.SetString(prefName, PlayerPrefs.GetString(prefName, defaultValue));
        }

        return cachedStringProps[prefName];
    }

    //Set a string with the given key
    public static void SetString(string prefName, string newValue)
    {
        PlayerPrefs.SetString(prefName, newValue);

        if (!cachedStringProps.ContainsKey(prefName))
            cachedStringProps.Add(prefName, newValue);
        else
            cachedStringProps[prefName] = newValue;

        TryWrite();
    }

    //Retrieve an int value with the given key
    public static int GetInt(string prefName, int defaultValue = 0)
    {
        // The int path works like GetFloat: a cache miss loads from PlayerPrefs, caches the value
        // and writes it back, so the default becomes stored.
        if (!cachedIntProps.ContainsKey(prefName))
        {
            cachedIntProps.Add(prefName, PlayerPrefs.GetInt(prefName, defaultValue));
            PlayerPrefs.SetInt(prefName, PlayerPrefs.GetInt(prefName, defaultValue));
        }
        return cachedIntProps[prefName];
    }

    //Set an int with the given key
    public static void SetInt(string prefName, int newValue)
    {
        // The write order matches SetFloat: PlayerPrefs first, then the cache, then TryWrite.
        PlayerPrefs.SetInt(prefName, newValue);
        if (!cachedIntProps.ContainsKey(prefName))
            cachedIntProps.Add(prefName, newValue);
        else
            cachedIntProps[prefName] = newValue;
        
        TryWrite();
    }

    //Retrieve a bool value with the given key
    public static bool GetBool(string prefName, bool defaultValue = false)
    {
        // Bools live under the int cache as 1 or 0. Any nonzero stored int, for example 2, reads
        // as true.
        return GetInt(prefName, defaultValue ? 1 : 0) != 0;
    }

    //Set a bool
    public static void SetBool(string prefName, bool newValue)
    {
        // Because bools share the int cache and PlayerPrefs int storage, GetInt on the same key
        // returns 1 or 0.
        SetInt(prefName, newValue ? 1 : 0);
    }

    //Write all cached values to playerprefs
    public static void SaveCachedValues(bool uploadToCloud = false)
    {
        // Every cached pair is copied into PlayerPrefs. This restores any PlayerPrefs entries that
        // differ from the cache, but it does not save to disk by itself.
        foreach (KeyValuePair<string, float> valuePair in cachedFloatProps)
        {
            PlayerPrefs.SetFloat(valuePair.Key, valuePair.Value);
        }
        foreach (KeyValuePair<string, int> valuePair in cachedIntProps)
        {
            PlayerPrefs.SetInt(valuePair.Key, valuePair.Value);
        }
        foreach (KeyValuePair<string, string> valuePair in cachedStringProps)
        {
            PlayerPrefs.SetString(valuePair.Key, valuePair.Value);
        }

        // Only Write passes true here, so the upload happens on automatic or forced writes and not
        // when cloud values are applied.
        if(uploadToCloud)
        {
            CloudSyncService.Instance.SaveToCloud(cachedFloatProps, cachedStringProps, cachedIntProps);
        }
    }

    //Delete all values in the playerprefs
    public static void DeleteAllStats()
    {
        // The caches are replaced, not just cleared, so any later read reloads from the now-empty
        // PlayerPrefs and stores each getter's default again.
        PlayerPrefs.DeleteAll();

        cachedFloatProps = new Dictionary<string, float>();
        cachedStringProps = new Dictionary<string, string>();
        cachedIntProps = new Dictionary<string, int>();
    }

    //Set from the cloud
    public static void SetCachedValuesFromCloud(Dictionary<string, float> floatDict, Dictionary<string, string> stringDict, Dictionary<string, int> intDict)
    {
        // The caller's dictionaries become the caches themselves, so later changes through either
        // reference affect both. Keys missing from them are no longer cached and are reloaded from
        // PlayerPrefs on next read.
        cachedFloatProps = floatDict;
        cachedStringProps = stringDict;
        cachedIntProps = intDict;

        // This copies the cloud values into PlayerPrefs without uploading them back or saving to
        // disk. The disk save waits for the next Write.
        SaveCachedValues();
    }

    //Force write of playerprefs
    public static void ForceWrite()
    {
        // This bypasses both AllowAutomaticWrite and the call-count and timeout throttle.
        Write();
    }

    //Run write attempt
    private static void TryWrite()
    {
        // With automatic writes disabled, calls are not even counted, so the throttle starts
        // counting only after the flag is set true.
        if (!AllowAutomaticWrite)
            return;

        if (!PlatformDependent.LimitSaveWriteCalls)
        {
            // Platforms that don't limit save calls write, upload and save on every single setter
            // call.
            Write(); return;
        }            

        playerPrefsCalls++;
        // At least five setter calls must accumulate since the last Write.
        if (playerPrefsCalls < minCallsBeforeSave)
            return;
        // At least 30 seconds of real time must also have passed since the last Write, counted
        // from startup for the first one. For example, if the fifth call comes 10 s after a save,
        // nothing is written, and the count keeps rising until the first call after the 30 s mark
        // triggers a write.
        if (Time.realtimeSinceStartup - lastSaveTime < saveTimeout)
            return;
        Write();
    }

    //Write playerprefs now 
    private static void Write()
    {
        // The throttle is reset before saving, so a setter called from an OnWritingSave handler
        // starts a fresh count.
        lastSaveTime = Time.realtimeSinceStartup;
        playerPrefsCalls = 0;

        // The cached values are pushed to PlayerPrefs and the cloud before PlayerPrefs.Save, so
        // the disk save includes every cached value.
        SaveCachedValues(true);
        PlayerPrefs.Save();

        if (OnWritingSave != null)
            OnWritingSave();
    }

    /// <summary>
    /// Everything related to challenges
    /// </summary>
    public static class Challenges
    {
        /// <summary>
        /// Increment completed challenges by 1
        /// </summary>
        public static void IncrementChallengesCompleted()
        {
            // Both calls resolve the same key, so this reads the current count for the selected
            // level and stores one more. From 3 it stores 4; with no stored value it stores 1.
            PlayerData.SetInt(FormatChallengesCompletedString(), GetCompletedChallengesCount() + 1);
        }

        /// <summary>
        /// Get the amount of challenges completed globally
        /// </summary>
        /// <param name="level">Get specific level</param>
        public static int GetCompletedChallengesCount(LevelName level = LevelName.None)
        {
            // Passing LevelName.None, the default, means the currently selected level, not a total
            // across levels.
            return PlayerData.GetInt(FormatChallengesCompletedString(level), 0);
        }

        /// <summary>
        /// Get the instance index for a challenge
        /// </summary>
        public static int GetInstanceIndex(Rekt.Challenges.ChallengeDesciptor descriptor)
        {
            // The key uses the selected level prefix and the descriptor's Hash, so the same
            // challenge keeps a separate index per level.
            return PlayerData.GetInt(FormatCurrentIndexString(descriptor), 0);
        }

        /// <summary>
        /// Set the instance index for a challenge
        /// </summary>
        public static void SetInstanceIndex(Rekt.Challenges.ChallengeDesciptor descriptor, int index)
        {
            PlayerData.SetInt(FormatCurrentIndexString(descriptor), index);
        }

        /// <summary>
        /// Get pending hash
        /// </summary>
        public static string GetPendingChallengeHash(int index)
        {
            // Because GetString replaces the null default, a missing pending hash returns an empty
            // string.
            return PlayerData.GetString(FormatPendingKey(index), null);
        }

        /// <summary>
        /// Set pending hash
        /// </summary>
        public static void SetPendingChallengeHash(int index, string hash)
        {
            PlayerData.SetString(FormatPendingKey(index), hash);
        }

        /// <summary>
        /// Delete pending hash
        /// </summary>
        public static void DeletePendingChallengeHash(int index)
        {
            // The key is built from the currently selected level, so this only deletes the entry
            // for that level.
            PlayerData.DeleteKey(FormatPendingKey(index));
        }

        /// <summary>
        /// Get the instance seed for a challenge
        /// </summary>
        public static int GetChallengeSeed(string hash, int instanceIndex)
        {
            // The default seed is drawn by the int overload of Random.Range, giving 0 to 9999998.
            // Since GetInt caches and stores the default on first read, later reads return that
            // same seed until DeleteChallengeSeed removes it.
            return PlayerData.GetInt(FormatInstanceCurrentSeedKey(hash, instanceIndex), UnityEngine.Random.Range(0, 9999999));
        }

        /// <summary>
        /// Set the instance seed for a challenge index
        /// </summary>
        public static void SetChallengeSeed(string hash, int instanceIndex, int seed)
        {
            PlayerData.SetInt(FormatInstanceCurrentSeedKey(hash, instanceIndex), seed);
        }

        /// <summary>
        /// Delete the instance seed for a challenge index
        /// </summary>
        public static void DeleteChallengeSeed(string hash, int instanceIndex)
        {
            PlayerData.DeleteKey(FormatInstanceCurrentSeedKey(hash, instanceIndex));
        }

        private static string FormatInstanceCurrentSeedKey(string hash, int instanceIndex)
        {
            // For example, with TutorialLevel selected, hash "abc" and index 2, the key is
            // "TutorialLevel_INSTANCE_CURRENT_SEED_abc_2".
            return GetLevelPrefix() + PlayerData.Keys.CHALLENGE_INSTANCE_CURRENT_SEED + "_" + hash + "_" + instanceIndex;
        }

        private static string FormatChallengesCompletedString(LevelName level = LevelName.None)
        {
            // With TutorialLevel selected this gives "TutorialLevel_CHALLENGES_COMPLETED". With
            // StuntArena it is just "CHALLENGES_COMPLETED".
            return GetLevelPrefix(level) + PlayerData.Keys.CHALLENGE_COMPLETED;
        }

        private static string FormatCurrentIndexString(Rekt.Challenges.ChallengeDesciptor challenge)
        {
            return GetLevelPrefix() + PlayerData.Keys.CHALLENGE_INSTANCE_CURRENT_INDEX + "_" + challenge.Hash;
        }

        private static string FormatPendingKey(int index)
        {
            // For example, index 0 with TutorialLevel selected gives
            // "TutorialLevel_PENDING_CHALLENGE_0".
            return GetLevelPrefix() + PlayerData.Keys.CHALLENGE_PENDING + "_" + index;
        }

        private static string GetLevelPrefix(LevelName level = LevelName.None)
        {
            // None stands for the level that is selected at the moment the key is built.
            if (level == LevelName.None)
                level = PlayerData.SelectedLevel;

            // StuntArena keys carry no prefix at all, so its challenge keys are the bare key
            // names.
            if(level == LevelName.StuntArena)
                return string.Empty;

            // Any other level's enum name is joined with an underscore, for example
            // "TutorialLevel_".
            return level + "_";
        }
    }

    /// <summary>
    /// A collection of constants defining playerprefs keys used in the game
    /// </summary>
	public class Keys
	{
		//IN GAME KEYS
		public static string HAS_SEEN_GAMEOVER_TEXT = "SeenGameoverText";
		public static string HAS_SEEN_PLAY_BUTTON = "SeenPlayButton";

        public static string SEEN_COIN_DOUBLER 	    = "e439uiv9udcwjb2";
		public static string CLICKED_COIN_DOUBLER   = "3429jer8jcndslkwlk";

		public static string SELECTED_CAR = "SelectedCar";
		public static string SELECTED_LEVEL = "SelectedLevel";
		public static string SELECTED_MODE = "SelectedMode";
        public static string SELECTED_MULTIPLAYER_MODE = "MultiplayerSelectedMode";
        public static string SELECTED_CONTROL_SCHEME = "SelectedControlScheme";
        public static string SELECTED_LANGUAGE_INDEX = "SelectedLanguageIndex";
		public static string HAS_COMPLETED_INTRODUCTION = "HasCompletedTutorial";
        
        public static string SHOW_CONTROLS = "ShowControls";
		public static string VIBRATION = "VibrationEnabled";

        public static string SESSIONS_QUIT = "SessionsQuit";
        public static string SESSIONS_SINCE_LAST_MESSAGE = "SessionsSinceLastMessage";

        public static string PLAYER_COUNT = "PlayerCount";
        public static string MULTIPLAYER_TIME_LIMIT = "MultiplayerTimeLimit";

        public static string NEW_PLAYER = "NewPlayer";

        public static string GAME_VERSION_CURRENT = "CurrentVersion";
        public static string GAME_VERSION_START = "FirstVersion";
        /// <summary>
        /// Used as a prefix joined with a level name. Initialize registers it as a substring match
        /// so every per-level clock key shares one conflict rule.
        /// </summary>
        public static string ALL_CLOCKS_ = "AllClocks_";

        public static string COIN_AMOUNT = "coinsAmount";

        public static string FX = "FX";
        public static string SELECTED_QUALITY = "Quality";

        public static string LEFTOVER_POINTS = "LeftOverPoints";
        public static string MUTE_SFX = "muteSFX";
        public static string MUTE_MUSIC = "muteMusic";

        public static string ASKED_GDPR = "lkjdsfv9ilkj";
        public static string CONSENT_GDPR = "349kef89jcedckjhe";

		public static string GAME_UNLOCKED = "34ltkjregf9jkrv93";
        public static string STARTERPACK_BOUGHT = "34ltkjervoijvr9";
		public static string COINDOUBLER_BOUGHT = "ljkmn34t8i";

		public static string LAST_FREE_COIN_TIME = "4389jefj98d";
		public static string LAST_FREE_COIN_SHOP_TIME = "34098jfeunhdc";

        public static string HAS_SEEN_MESSAGE_ = "HasSeenMessage_";

        public static string LEVEL_UNLOCKED_ = "levelUnlocked_";
        public static string LEVEL_SEEN_ = "levelSeen_";

        public static string CAR_STATUS_ = "status_";
        public static string CAR_UGRADES_ = "upgrades_";

        /// <summary>
        /// There is no trailing separator here, so FormatCustomizationKey runs the category name
        /// and id straight on after it.
        /// </summary>
        public static string CUSTOMIZATION_WON_ = "customizationWon";

        public static string GAME_SERVICE_AUTH_FAILED = "GSAuthenticateFailed";

        public static string CAR_CUSTOMIZATION_PREFIX = "CarCustom_";

        public static string REPLAY_RECORDING_ENABLED = "ReplayRecordingEnabled";
        public static string REPLAY_RECORDING_ALLOWED = "ReplayRecordingAllowed";

		public static string HAS_SEEN_RATEMYAPP = "34ltijr9kre9";
        public static string HAS_SEEN_STARTERPACK_OFFER = "234likjhgfid";

        public static string HAS_MADE_ANY_PURCHASE = "sdflvkj239ufd";

        public static string CHEATS = "45ijerft9ikr";

		public static string CHEATS_SEEN = "453tolijr9i";
        public static string CHEATS_STORE_POPUP_SEEN = "543oiljtr9k";
        public static string CHEATS_HIGHSCORE_POPUP_SEEN = "34098jfwer8uhjcf";

		public static string TOTAL_CARS = "loik23r4kjh23";

        public static string CUSTOMIZATIONS_CONVERTED_TO_IDENTIFIER_SAVING = "CustomizationIdentifierSaving";
        public static string CAR_CONVERTED_TO_IDENTIFIER_SAVING = "CarIdentifierSaving";
        public static string CAR_CONVERTED_TO_STATUS_SAVING = "CarStatusSaving";

        //Score prefix for storing local scores. Can be used with level name directly
        public static string SCORE_PREFIX = "s_";
        /// <summary>
        /// Joined with a CareerStats member name by SetCareerStatScore and GetCareerStatScore.
        /// </summary>
        public static string CAREER_STAT_PREFIX = "careerStat_";

        public static string MULTIPLAYER_SCORE_PREFIX = "MultiplayerHighscore_";

        public static string TILT_SENSITIVITY = "TiltSensitivity";
        public static string HORIZONTAL_REMOTE = "HorizontalRemote";

        /// <summary>
        /// Tutorial playerprefs keys
        /// </summary>
        public static string TUTORIAL_SHOWN_REVERSE = "tutReverseShown";
        public static string TUTORIAL_SHOWN_RESET = "tutResetShown";
        public static string TUTORIAL_SHOWN_STEERING = "tutSteeringShown";
        public static string TUTORIAL_SHOWN_FLIP = "tutFlipShown";
        public static string TUTORIAL_SHOWN_SPIN = "tutSpinShown";
        public static string TUTORIAL_SHOWN_STABILIZE = "tutStabilizeShown";
        public static string TUTORIAL_SHOWN_LAND = "tutLandToScoreShown";
        public static string TUTORIAL_SHOWN_BRAKE = "tutBrakeShown";
        public static string TUTORIAL_SHOWN_DRIFT = "tutDriftShown";

        /// <summary>
        /// These four names are joined with a level prefix, and some with a hash or index, inside
        /// Challenges, so they never appear alone except for StuntArena.
        /// </summary>
        public static string CHALLENGE_PENDING = "PENDING_CHALLENGE";
        public static string CHALLENGE_INSTANCE_CURRENT_INDEX = "INSTANCE_CURRENT_INDEX";
        public static string CHALLENGE_INSTANCE_CURRENT_SEED = "INSTANCE_CURRENT_SEED";
        public static string CHALLENGE_COMPLETED = "CHALLENGES_COMPLETED";
        
        /// <summary>
        /// This names the choices GetConflictResolution can return for a key when local and cloud
        /// values differ.
        /// </summary>
        public enum ConflictResolution { KEEP_LOCAL, KEEP_CLOUD, HIGHER_IS_BETTER, LOWER_IS_BETTER }
        /// <summary>
        /// Pairs a conflict rule with how its dictionary key is matched against a stored key name.
        /// </summary>
        public struct KeyData
        {
            public ConflictResolution Resolution;
            /// <summary>
            /// When true, the registered string matches any key that contains it; when false, the
            /// key must be exactly equal.
            /// </summary>
            public bool KeyContains;

            public KeyData(ConflictResolution resolution, bool keyContains = false)
            {
                Resolution = resolution;
                KeyContains = keyContains;
            }
        }

        /// <summary>
        /// This has the same value as the fallback GetConflictResolution uses for unregistered
        /// keys.
        /// </summary>
        public const ConflictResolution DEFAULT_CONFLICT_RESOLUTION = ConflictResolution.HIGHER_IS_BETTER;

        /// <summary>
        /// Initialize sets this so the registrations run only once.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// Filled by Initialize with the current values of the static key fields. Reassigning one
        /// of those fields after the first call does not change the rule already registered under
        /// the old string.
        /// </summary>
        private static Dictionary<string, KeyData> syncPreferences = new Dictionary<string, KeyData>();
        public static ConflictResolution GetConflictResolution(string key)
        {
            // This is a lazy setup, so callers need not call Initialize first.
            if (!initialized)
                Initialize();

            // Keys with no registered rule, such as "coinsAmount", fall back to HIGHER_IS_BETTER.
            ConflictResolution resolution = ConflictResolution.HIGHER_IS_BETTER;
            // The first entry that matches wins, and the loop stops there.
            foreach (var value in syncPreferences)
            {
                if (value.Value.KeyContains)
                {
                    // A substring test, so "AllClocks_TutorialLevel" matches the "AllClocks_"
                    // entry and returns LOWER_IS_BETTER.
                    if (key.Contains(value.Key))
                    {
                        resolution = value.Value.Resolution;
                        break;
                    }
                }
                else
                {
                    // An exact comparison, so "Quality" matches but a longer key that merely
                    // contains it does not.
                    if (key == value.Key)
                    {
                        resolution = value.Value.Resolution;
                        break;
                    }
                }
            }

            return resolution;
        }

        public static void Initialize()
        {
            // Without this guard a second call would hit Dictionary.Add with existing keys, which
            // throws.
            if (initialized)
                return;

            // The flag is set before the entries are added.
            initialized = true;

            // Most registered keys are settings that simply take the cloud value.
            syncPreferences.Add(SELECTED_CAR, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_LEVEL, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_MODE, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_MULTIPLAYER_MODE, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_CONTROL_SCHEME, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_LANGUAGE_INDEX, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SHOW_CONTROLS, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(VIBRATION, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(PLAYER_COUNT, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(MULTIPLAYER_TIME_LIMIT, new KeyData(ConflictResolution.KEEP_CLOUD));
            // The new-player flag is a bool stored as 1 or 0, so choosing the lower value prefers
            // false.
            syncPreferences.Add(NEW_PLAYER, new KeyData(ConflictResolution.LOWER_IS_BETTER));
            syncPreferences.Add(GAME_VERSION_CURRENT, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(GAME_VERSION_START, new KeyData(ConflictResolution.KEEP_CLOUD));
            // This is registered as a substring match with LOWER_IS_BETTER, fitting the
            // float.MaxValue default in CollectAllClocksTime.
            syncPreferences.Add(ALL_CLOCKS_, new KeyData(ConflictResolution.LOWER_IS_BETTER, true));
            syncPreferences.Add(FX, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(SELECTED_QUALITY, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(MUTE_SFX, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(MUTE_MUSIC, new KeyData(ConflictResolution.KEEP_CLOUD));
            // This is a substring match, so every key containing "CarCustom_" takes the cloud
            // value.
            syncPreferences.Add(CAR_CUSTOMIZATION_PREFIX, new KeyData(ConflictResolution.KEEP_CLOUD, true));
            syncPreferences.Add(TILT_SENSITIVITY, new KeyData(ConflictResolution.KEEP_CLOUD));
            syncPreferences.Add(HORIZONTAL_REMOTE, new KeyData(ConflictResolution.KEEP_CLOUD));
        }
    }
}

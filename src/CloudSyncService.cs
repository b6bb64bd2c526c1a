/*
 * Mirrors player data between the local PlayerData store and a cloud key-value store, keeping
 * floats, ints and strings as three dictionaries under fixed keys. Initialise subscribes to the
 * store's events and starts it. When the store reports initialisation, OnInitialised pulls the
 * three dictionaries into PlayerData's cache and then invokes the caller's callback. SaveToCloud
 * writes the dictionaries back, and ForceSync asks the store to synchronise. When the server
 * changes keys externally, each changed dictionary is reconciled entry by entry using the per-key
 * resolution from PlayerData.Keys, with automatic writes held off until the result is written
 * once.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;


public class CloudSyncService
{
	/// <summary>
	/// Created lazily by Instance on first access; every later access returns the same object.
	/// </summary>
	private static CloudSyncService instance;

    //IOS CLOUD KEYVALUESTORE
    private const string FLOAT_DICTIONARY_KEY = "floats";
    private const string STRING_DICTIONARY_KEY = "strings";
    private const string INT_DICTIONARY_KEY = "ints";
    
    /// <summary>
    /// Stored by Initialise and invoked from OnInitialised without a null check, so Initialise must
    /// be given a non-null callback.
    /// </summary>
    private System.Action<bool> onInitialisedCallback;

    /// <summary>
    /// Hard-set to false here, so Log prints nothing unless this is changed.
    /// </summary>
    private bool showLogs = false;

	private bool initialized = false;
	/// <summary>
	/// Set by Initialise and never cleared in this class, so after the first call every later
	/// Initialise call returns early whatever the outcome.
	/// </summary>
	private bool initializing = false;   

	public CloudSyncService()
	{
	}

	public static CloudSyncService Instance
	{
		get 
		{
			if (instance == null)
				instance = new CloudSyncService();

			return instance;
		}
	}

	public void Initialise(System.Action<bool> onCloudServicesInitialisedCallback)
    {
		// Prevents subscribing the handlers twice; a second subscription would run LoadFromCloud
		// and the conflict handling twice per event.
		if(initializing || initialized)
			return;
		
        //Subscribing to key value store events.
        CloudServices.KeyValueStoreDidInitialiseEvent += OnInitialised;
        CloudServices.KeyValueStoreDidSynchroniseEvent += OnSynchronised;
        CloudServices.KeyValueStoreDidChangeExternallyEvent += OnChangeExternally;

        Log("Initialise!");

        // Stored before the store is started so it is in place when OnInitialised fires.
        onInitialisedCallback = onCloudServicesInitialisedCallback;

		initializing = true;

        //Initialise cloud service
        NPBinding.CloudServices.Initialise();
    }

    /// <summary>
    /// Writes each dictionary to the store under its own key; the three writes are independent, and
    /// sending them to the server is left to the store or to ForceSync.
    /// </summary>
    public void SaveToCloud(Dictionary<string, float> floatDict, Dictionary<string,string> stringDict, Dictionary<string,int> intDict)
    {
		Log("SaveToCloud");
        
        //Save PlayerData 
        NPBinding.CloudServices.SetDictionary(FLOAT_DICTIONARY_KEY, floatDict);

        NPBinding.CloudServices.SetDictionary(INT_DICTIONARY_KEY, intDict);

        NPBinding.CloudServices.SetDictionary(STRING_DICTIONARY_KEY, stringDict);
    }

    public void LoadFromCloud()
    {
		Log("LoadFromCloud");

        IDictionary floatDict = null;
        IDictionary intDict= null;
        IDictionary stringDict = null;

        floatDict = NPBinding.CloudServices.GetDictionary(FLOAT_DICTIONARY_KEY);
        intDict = NPBinding.CloudServices.GetDictionary(INT_DICTIONARY_KEY);
        stringDict = NPBinding.CloudServices.GetDictionary(STRING_DICTIONARY_KEY);

        // Each typed dictionary starts empty, so a missing cloud dictionary still hands an empty
        // map, not null, to PlayerData.
        Dictionary<string, float> tmpFloat = new Dictionary<string, float>();
        if (floatDict != null)
        {
            foreach (DictionaryEntry entry in floatDict)
            {
                tmpFloat.Add((string)entry.Key, Convert.ToSingle(entry.Value));
            }
        }
        Dictionary<string, int> tmpInt = new Dictionary<string, int>();
        if (intDict != null)
        {
            foreach (DictionaryEntry entry in intDict)
            {
                // Keys are cast to string and values converted, so a stored 2.7 becomes 3 through
                // Convert.ToInt32's rounding.
                tmpInt.Add((string)entry.Key, Convert.ToInt32(entry.Value));
            }
        }

        Dictionary<string, string> tmpString = new Dictionary<string, string>();
        if (stringDict != null)
        {
            foreach (DictionaryEntry entry in stringDict)
            {
                tmpString.Add((string)entry.Key, Convert.ToString(entry.Value));
            }
        }

        // The three maps are passed in float, string, int order, the same order SaveToCloud takes
        // them.
        PlayerData.SetCachedValuesFromCloud(tmpFloat, tmpString, tmpInt);
    }

    //Force a sync with icloud. Get cloud changes but also send whatever is in the keyvaluestore
    public void ForceSync()
    {
        NPBinding.CloudServices.Synchronise();
    }


    //Event callbacks

    private void OnInitialised(bool success)
    {
        // Mirrors the reported result, so a failed initialisation leaves this false.
        initialized = success;
        Log("OnInitialised: " + success);

        //Load Cloud savegame can only be done after synchronisation initialisation
        LoadFromCloud();

        // The caller's callback runs after the load, so PlayerData already holds the cloud values
        // when it learns the outcome; it also runs on failure.
        onInitialisedCallback(success);
    }

    private void OnSynchronised(bool success)
    {
        Log("OnSynchronised: "+ success);
    }

    private void OnChangeExternally(eCloudDataStoreValueChangeReason reason, string[] changedKeys)
    {
        Log("OnChangeExternally: " + reason);

        // Only changes with the SERVER reason are reconciled; other reasons are only logged.
        if (reason == eCloudDataStoreValueChangeReason.SERVER)
        {
            HandleCloudServiceConflict(changedKeys);
        }
    }

    /// <summary>
    /// The previous AllowAutomaticWrite value is saved and restored afterwards, so the caller's
    /// setting survives. PlayerData.ForceWrite persists all reconciled values in one write before
    /// automatic writes resume.
    /// </summary>
    private void HandleCloudServiceConflict(string[] changedKeys)
    {
        //Dont save automatically until we've handled the conflicts
        bool autoWriteCache = PlayerData.AllowAutomaticWrite;
        PlayerData.AllowAutomaticWrite = false;

        //For each changed key load and compare
        foreach (string key in changedKeys)
        {
            // Keys other than the three dictionary keys match no check and are ignored; a key
            // listed twice is reconciled twice.
            if (key == INT_DICTIONARY_KEY)
            {
                HandleConflictOnInts();
            }

            if (key == STRING_DICTIONARY_KEY)
            {
                HandleConflictsOnStrings();
            }

            if (key == FLOAT_DICTIONARY_KEY)
            {
                HandleConflictsOnFloats();
            }
        }

        PlayerData.ForceWrite();
        PlayerData.AllowAutomaticWrite = autoWriteCache;
    }


    /// <summary>
    /// Every cloud entry is compared with PlayerData's local value. Example: local 120 and cloud
    /// 150 give 150 under HIGHER_IS_BETTER and 120 under LOWER_IS_BETTER, and KEEP_LOCAL writes the
    /// local value back. A resolution not in the switch leaves the key untouched.
    /// </summary>
    private void HandleConflictsOnFloats()
    {
        IDictionary floatDict = NPBinding.CloudServices.GetDictionary(FLOAT_DICTIONARY_KEY);

        foreach (DictionaryEntry entry in floatDict)
        {            
            string key = (string)entry.Key;			
            float cloudValue = Convert.ToSingle(entry.Value);
            float localValue = PlayerData.GetFloat(key);

            PlayerData.Keys.ConflictResolution resolution = PlayerData.Keys.GetConflictResolution(key);
            switch(resolution)
            {
                case PlayerData.Keys.ConflictResolution.KEEP_LOCAL: PlayerData.SetFloat(key, localValue);
                    break;
                case PlayerData.Keys.ConflictResolution.KEEP_CLOUD: PlayerData.SetFloat(key, cloudValue);
                    break;
                case PlayerData.Keys.ConflictResolution.HIGHER_IS_BETTER: PlayerData.SetFloat(key, Mathf.Max(cloudValue, localValue));
                    break;
                case PlayerData.Keys.ConflictResolution.LOWER_IS_BETTER: PlayerData.SetFloat(key, Mathf.Min(cloudValue, localValue));
                    break;
            }
        }
    }

    /// <summary>
    /// Strings have no ordering rule: KEEP_CLOUD takes the cloud text, and every other resolution,
    /// including HIGHER_IS_BETTER and LOWER_IS_BETTER, writes the local text back.
    /// </summary>
    private void HandleConflictsOnStrings()
    {
        IDictionary stringDict = NPBinding.CloudServices.GetDictionary(STRING_DICTIONARY_KEY);

        foreach (DictionaryEntry entry in stringDict)
        {            
            string key = (string)entry.Key;			
            string cloudValue = Convert.ToString(entry.Value);
            string localValue = PlayerData.GetString(key);

            PlayerData.Keys.ConflictResolution resolution = PlayerData.Keys.GetConflictResolution(key);
            if (resolution == PlayerData.Keys.ConflictResolution.KEEP_CLOUD)
                PlayerData.SetString(key, cloudValue);
            else
                PlayerData.SetString(key, localValue);
        }
    }


    /// <summary>
    /// Follows the same rules as the float handler. Mathf.Max and Mathf.Min have int overloads, so
    /// nothing is rounded; for example, local 7 and cloud 9 give 9 under HIGHER_IS_BETTER.
    /// </summary>
    private void HandleConflictOnInts()
    {
        IDictionary intDict = NPBinding.CloudServices.GetDictionary(INT_DICTIONARY_KEY);

        foreach (DictionaryEntry entry in intDict)
        {            
            string key = (string)entry.Key;			
            int cloudValue = Convert.ToInt32(entry.Value);
            int localValue = PlayerData.GetInt(key);

            PlayerData.Keys.ConflictResolution resolution = PlayerData.Keys.GetConflictResolution(key);
            switch(resolution)
            {
                case PlayerData.Keys.ConflictResolution.KEEP_LOCAL: PlayerData.SetInt(key, localValue);
                    break;
                case PlayerData.Keys.ConflictResolution.KEEP_CLOUD: PlayerData.SetInt(key, cloudValue);
                    break;
                case PlayerData.Keys.ConflictResolution.HIGHER_IS_BETTER: PlayerData.SetInt(key, Mathf.Max(cloudValue, localValue));
                    break;
                case PlayerData.Keys.ConflictResolution.LOWER_IS_BETTER: PlayerData.SetInt(key, Mathf.Min(cloudValue, localValue));
                    break;
            }
        }
    }

    /// <summary>
    /// Prefixes each message with the class name so its output can be filtered.
    /// </summary>
    private void Log(string s)
    {
        if(showLogs)
            Debug.Log("CloudSyncService - " + s);
    }
}

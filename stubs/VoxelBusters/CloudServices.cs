// Stand-in for VoxelBusters Native Plugins: the cloud key-value store, kept in a JSON file in the data folder
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason { SERVER }

    public class CloudServices
    {
        const string FileName = "CloudKeyValueStore.json";

        public static event Action<bool> KeyValueStoreDidInitialiseEvent;
        public static event Action<bool> KeyValueStoreDidSynchroniseEvent;
        public static event Action<eCloudDataStoreValueChangeReason, string[]> KeyValueStoreDidChangeExternallyEvent;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        public void Initialise()
        {
            // Reports success at once; no cloud service is contacted, and the store is only the
            // local JSON file.
            KeyValueStoreDidInitialiseEvent?.Invoke(true);
        }

        public void Synchronise()
        {
            KeyValueStoreDidSynchroniseEvent?.Invoke(true);
        }

        public IDictionary GetDictionary(string key)
        {
            object value;
            return Load().TryGetValue(key, out value) ? value as IDictionary : null;
        }

        public void SetDictionary(string key, IDictionary value)
        {
            Dictionary<string, object> store = Load();
            store[key] = Copy(value);
            Save(store);
        }

        // For the host alone; nothing in src/ calls it. Another device sets one entry of the
        // dictionary stored under key; the change then arrives from the server.
        public static void ChangeFromOtherDevice(string key, string entryKey, object value)
        {
            Dictionary<string, object> store = Load();
            object stored;
            Dictionary<string, object> dictionary = store.TryGetValue(key, out stored) && stored is IDictionary d ? Copy(d) : new Dictionary<string, object>();
            dictionary[entryKey] = value;
            store[key] = dictionary;
            Save(store);
            KeyValueStoreDidChangeExternallyEvent?.Invoke(eCloudDataStoreValueChangeReason.SERVER, new[] { key });
        }

        static Dictionary<string, object> Copy(IDictionary source)
        {
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in source)
                copy[Convert.ToString(entry.Key)] = entry.Value;
            return copy;
        }

        static Dictionary<string, object> Load()
        {
            return File.Exists(FilePath) ? (Dictionary<string, object>)JSONUtility.FromJSON(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        }

        static void Save(Dictionary<string, object> store)
        {
            File.WriteAllText(FilePath, JSONUtility.ToJSON(store));
        }
    }
}

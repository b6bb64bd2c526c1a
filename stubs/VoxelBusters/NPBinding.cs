// Stand-in for VoxelBusters Native Plugins: NPBinding (the features' entry point), NPSettings and the store link
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static CloudServices CloudServices { get; } = new CloudServices();
        public static GameServices GameServices { get; } = new GameServices();
        public static Utility Utility { get; } = new Utility();
        public static NotificationService NotificationService { get; } = new NotificationService();
    }

    public class Utility
    {
        public void OpenStoreLink(string applicationID)
        {
            // Only logs the identifier; no store page opens.
            Debug.Log("OpenStoreLink " + applicationID);
        }
    }

    public static class NPSettings
    {
        public static ApplicationSettings Application { get; } = new ApplicationSettings();
    }

    public class ApplicationSettings
    {
        public string StoreIdentifier { get; set; } = "";
    }
}

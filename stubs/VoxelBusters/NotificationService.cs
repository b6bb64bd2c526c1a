// Stand-in for VoxelBusters Native Plugins: local notifications, which are only printed
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class NotificationService
    {
        int scheduled;

        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            Debug.Log("Local notification at " + notification.FireDate + ": " + notification.AlertBody);
            // The returned id is this instance's running count, starting at 1, not an id from a
            // platform scheduler.
            return (++scheduled).ToString();
        }
    }

    public class CrossPlatformNotification
    {
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
    }
}

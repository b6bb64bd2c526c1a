using System;
using VoxelBusters.NativePlugins;

/// <summary>
/// Local (on-device) notifications through the native plugin.
/// </summary>
public static class LocalNotificationManager
{
	/// <summary>
	/// Schedules a test notification one minute from now.
	/// </summary>
	public static void Test()
	{
		CrossPlatformNotification notification = new CrossPlatformNotification();
		notification.AlertBody = "Test notification";
		notification.FireDate = DateTime.Now.AddMinutes(1);
		NPBinding.NotificationService.ScheduleLocalNotification(notification);
	}
}

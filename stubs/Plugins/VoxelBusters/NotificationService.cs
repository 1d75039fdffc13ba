// Stand-in for Voxel Busters Native Plugins' NotificationService and its notification types
// (VoxelBusters.NativePlugins): local and remote notifications. Every call writes one log line.
// Registering for remote notifications finishes at once through
// DidFinishRegisterForRemoteNotificationEvent, with an empty token and an error (no push service
// here), so the game's registration callback runs.
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins
{
	public class NotificationService
	{
		public static event Action<string, string> DidFinishRegisterForRemoteNotificationEvent;
		public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent;
		public static event Action<CrossPlatformNotification> DidLaunchWithRemoteNotificationEvent;
		public static event Action<CrossPlatformNotification> DidReceiveLocalNotificationEvent;
		public static event Action<CrossPlatformNotification> DidReceiveRemoteNotificationEvent;

		public void RegisterNotificationTypes(NotificationType types)
		{
			Console.WriteLine("[Notification] RegisterNotificationTypes " + types);
		}

		public void RegisterForRemoteNotifications()
		{
			Console.WriteLine("[Notification] RegisterForRemoteNotifications: no push service");
			if (DidFinishRegisterForRemoteNotificationEvent != null)
				DidFinishRegisterForRemoteNotificationEvent(string.Empty, "Remote notifications are not available on this platform.");
		}

		/// Returns the id the notification can be cancelled with.
		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			string id = Guid.NewGuid().ToString();
			Console.WriteLine("[Notification] ScheduleLocalNotification " + id + " at " + notification.FireDate + ": " + notification.AlertBody);
			return id;
		}

		public void CancelLocalNotification(string id)
		{
			Console.WriteLine("[Notification] CancelLocalNotification " + id);
		}

		public void CancelAllLocalNotification()
		{
			Console.WriteLine("[Notification] CancelAllLocalNotification");
		}

		public void ClearNotifications()
		{
			Console.WriteLine("[Notification] ClearNotifications");
		}
	}

	[Flags]
	public enum NotificationType
	{
		Badge = 1,
		Sound = 2,
		Alert = 4,
	}

	public enum eNotificationRepeatInterval
	{
		NONE = 0,
	}

	public class CrossPlatformNotification
	{
		public string AlertBody;
		public DateTime FireDate;
		public eNotificationRepeatInterval RepeatInterval;
		public string SoundName;
		public IDictionary UserInfo;
		public iOSSpecificProperties iOSProperties;
		public AndroidSpecificProperties AndroidProperties;

		public class iOSSpecificProperties
		{
			public bool HasAction;
			public string AlertAction;
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle;
			public string TickerText;
			public string LargeIcon;
			public string Tag;
		}
	}
}

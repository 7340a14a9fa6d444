// Stand-in for the Simple Android Notifications plug-in (its NotificationParams.cs is in src with the
// game): the small-icon names and the notification manager. Nothing reaches a device here: each
// notification sent is recorded in Scheduled (until cancelled) and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Bell, Clock, Coin, Event, Heart, Message, Star }

	public static class NotificationManager
	{
		static int lastId;

		/// <summary>The notifications sent and not cancelled (the record tests read).</summary>
		public static readonly List<(int Id, TimeSpan Delay, string Title, string Message)> Scheduled = new List<(int, TimeSpan, string, string)>();

		/// <summary>Schedules a notification with the app's icon; returns its id.</summary>
		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			ServiceLog.Call("Notifications", "SendWithAppIcon", delay, title, message);
			Scheduled.Add((++lastId, delay, title, message));
			return lastId;
		}

		public static void CancelAll()
		{
			ServiceLog.Call("Notifications", "CancelAll");
			Scheduled.Clear();
		}
	}
}

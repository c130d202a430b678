// Stand-in for Simple Android Notifications (a device service): keeps what is scheduled and
// prints what is scheduled and what is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		private static readonly List<string> scheduled = new List<string>();

		public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, Enums.NotificationIcon smallIcon)
		{
			scheduled.Add(title);
			Console.WriteLine("[notification] scheduled in " + delay.TotalMinutes + " min: " + title + " - " + message);
			return scheduled.Count;
		}

		public static void CancelAll()
		{
			Console.WriteLine("[notification] cancelled " + scheduled.Count);
			scheduled.Clear();
		}
	}
}

namespace Assets.SimpleAndroidNotifications.Enums
{
	public enum NotificationIcon
	{
		Diamond
	}
}

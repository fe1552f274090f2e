// Stands in for the device's local notifications: keeps what is scheduled until it is cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotifications
{
	public class ScheduledNotification
	{
		public int id;
		public int seconds;
		public string text;
	}

	public static class LocalNotificationScheduler
	{
		public static List<ScheduledNotification> Scheduled { get; } = new List<ScheduledNotification>();

		public static void Schedule(int id, int seconds, string text)
		{
			Scheduled.RemoveAll(n => n.id == id);
			Scheduled.Add(new ScheduledNotification { id = id, seconds = seconds, text = text });
			Debug.Log("Notification " + id + " in " + seconds + " s: " + text);
		}

		public static void Cancel(int id)
		{
			if (Scheduled.RemoveAll(n => n.id == id) > 0) Debug.Log("Notification " + id + " cancelled");
		}
	}
}

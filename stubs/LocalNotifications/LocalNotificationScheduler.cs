// Stands in for the device's local notifications: keeps what is scheduled, in a file beside the save, until it is cancelled.
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		static string FilePath => Path.Combine(Application.persistentDataPath, "notifications.txt");

		// What the device holds: read from its file each time, since it outlives the app.
		public static List<ScheduledNotification> Scheduled => !File.Exists(FilePath) ? new List<ScheduledNotification>()
			: File.ReadAllLines(FilePath).Select(line => line.Split(' ', 3))
				.Select(f => new ScheduledNotification { id = int.Parse(f[0]), seconds = int.Parse(f[1]), text = f[2] }).ToList();

		static void Keep(List<ScheduledNotification> scheduled)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, scheduled.Select(n => n.id + " " + n.seconds + " " + n.text));
		}

		public static void Schedule(int id, int seconds, string text)
		{
			List<ScheduledNotification> scheduled = Scheduled;
			scheduled.RemoveAll(n => n.id == id);
			scheduled.Add(new ScheduledNotification { id = id, seconds = seconds, text = text });
			Keep(scheduled);
			Debug.Log("Notification " + id + " in " + seconds + " s: " + text);
		}

		public static void Cancel(int id)
		{
			List<ScheduledNotification> scheduled = Scheduled;
			if (scheduled.RemoveAll(n => n.id == id) == 0) return;
			Keep(scheduled);
			Debug.Log("Notification " + id + " cancelled");
		}
	}
}

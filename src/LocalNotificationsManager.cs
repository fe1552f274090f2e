/*
 * Schedules and cancels local notifications by numeric ID, with the text looked up in the current
 * language. The three ID constants are shared with callers such as GameManager, so a scheduled
 * reminder can later be cancelled with the same ID.
 */
using LocalNotifications;
using SmartLocalization;
using UnityEngine;

public class LocalNotificationsManager : MonoBehaviour
{
	private void Start()
	{
		LocalNotificationsManager.instance = this;
	}

	/// <summary>
	/// The text is chosen by ID, with any unknown ID keeping the default title.
	/// </summary>
	public void ScheduleNotification(int notificationID, int time)
	{
		string aText = "Monkeynauts";
		switch (notificationID)
		{
			case TheSafeNotificationID:
				aText = LanguageManager.Instance.GetTextValue("THE_SAFE_NOTIFICATION.Key");
				break;
			case HappyMonkeyNotificationID:
				aText = LanguageManager.Instance.GetTextValue("HAPPY_MONKEY_NOTIFICATION.Key");
				break;
			case SadMonkeyNotificationID:
				aText = LanguageManager.Instance.GetTextValue("SAD_MONKEY_NOTIFICATION.Key");
				break;
		}
		// Every ID is handed to the Android scheduler, and the time is passed on unchanged.
		this.SendAndroidNotification(notificationID, time, aText);
	}

	public void CancelNotification(int notificationID)
	{
		LocalNotificationScheduler.Cancel(notificationID);
	}

	public void SendAndroidNotification(int id, int time, string description)
	{
		LocalNotificationScheduler.Schedule(id, time, description);
	}

	public void SendIOSNotification(int id, int time, string description)
	{
	}

	public static LocalNotificationsManager instance;

	public const int TheSafeNotificationID = 1;

	public const int HappyMonkeyNotificationID = 2;

	public const int SadMonkeyNotificationID = 3;
}

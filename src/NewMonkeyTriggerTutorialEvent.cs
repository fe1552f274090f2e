/*
 * Fires the tutorial trigger when a NewMonkeyUnlocked notification arrives, registering as an
 * observer each time it is enabled.
 */
using UnityEngine;
using Save;
using Misc;
using Misc.Singletons;

public class NewMonkeyTriggerTutorialEvent : TriggerTutorialEvent
{
    private void OnEnable()
    {
        PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.NewMonkeyUnlocked.ToString());
    }

    private void NewMonkeyUnlocked(NotificationCenter.Notification aNotification)
    {
        FireEvent();
    }

}

/*
 * Fires the tutorial trigger on each OnMonkeyProvided notification, such as the one RoomsManager
 * posts after handing over a monkey.
 */
using UnityEngine;

using Misc;
using Misc.Singletons;
using Save;

public class RequestMonkeyTrigger : TriggerTutorialEvent
{

    private void OnEnable()
    {
        PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.OnMonkeyProvided.ToString());
    }

    private void OnMonkeyProvided(NotificationCenter.Notification aNotification)
    {
        Debug.Log("OnMonkeyProvided enter");
        FireEvent();
    }
}

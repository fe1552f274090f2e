/*
 * Base for tutorial triggers: FireEvent raises OnTriggerEvent when anything is subscribed.
 */
using UnityEngine;

public class TriggerTutorialEvent : MonoBehaviour
{
    public event System.Action OnTriggerEvent;

    public void FireEvent()
    {
        if (OnTriggerEvent != null)
        {
            OnTriggerEvent();
        }
    }
}

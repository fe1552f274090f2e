/*
 * Polls ModifiersControl every frame. While the happy monkey modifier is active, this shows the
 * frame with the remaining time as HH:MM:SS; otherwise it hides the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HappyMonkeyFrame : MonoBehaviour {

    public GameObject frameToActivate;
  
    public Text remainingTimeText;
   
	void Update () {
 
        if (ModifiersControl.instance.IsHappyMonkeyActive())
        {
            TimeSpan hourTime = TimeSpan.FromSeconds(ModifiersControl.instance.GetHappyMonkeyRemainingTime());
            frameToActivate.SetActive(true);
         
            // Only the Hours component of the TimeSpan is shown, so 90000 seconds (25 hours)
            // displays as 01:00:00.
            remainingTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                  hourTime.Hours,
                  hourTime.Minutes,
                  hourTime.Seconds);
        }
        else
        {      
            frameToActivate.SetActive(false);
        } 
	}
}

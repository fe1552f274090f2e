using Facebook.Unity;
using Misc;
using Misc.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions.Must;

/// <summary>
/// Tracks one timed power-up; the countdown is mirrored into the save each second so it survives a
/// restart or an app switch.
/// </summary>
public class ModifierEffect : MonoBehaviour
{

    public bool isItemActive;
    public PowerUpItemSO referencedPowerUp;
    public bool reactivateTheSafe;
    public bool countResumed = false;

    private int timeRemaining;

    
    public void ActivateEffect(int time, int maxRemainingTime)
    {

        
        if (!this.isItemActive)
        {
            this.isItemActive = true;

        }
        else
        {
            // A running countdown is restarted rather than doubled, so a second purchase extends
            // the same timer instead of ticking twice per second.
            StopCoroutine("ActivateEffectCoroutine");
        }

        
        // Durations stack: 60 seconds left plus a 30-second purchase gives 90, before any cap.
        timeRemaining += time;

        // Check if you have to drop the time.
        if (maxRemainingTime > 0)
        {
            // Only a positive maxRemainingTime caps the total; zero or less means no cap.
            timeRemaining = Mathf.Clamp(timeRemaining, 0, maxRemainingTime);
        }
        SaveManager.Instance.UpdateRemainingTimeOfPowerUp(powerUpId: this.referencedPowerUp.powerUpId, timeRemaining: timeRemaining);
        
        StartCoroutine("ActivateEffectCoroutine");

    }


    IEnumerator ActivateEffectCoroutine()
    {
        while (this.timeRemaining > 0)
        {
            yield return new WaitForSeconds(1);
            // The saved value is written after the decrement, so it is 0 once the timer ends.
            this.timeRemaining--;
            SaveManager.Instance.UpdateRemainingTimeOfPowerUp(powerUpId: this.referencedPowerUp.powerUpId, timeRemaining: this.timeRemaining);
        }

        // Reaching zero may chain straight into a new activation of the safe when
        // reactivateTheSafe is set.
        this.isItemActive = false;
        if (reactivateTheSafe)
        {
            ModifiersControl.instance.ReactivateTheSafePowerUp();


        }
        
    }


    /// <summary>
    /// Restores a timer saved on a previous run, minus the seconds spent offline; 100 saved with 40
    /// offline resumes at 60.
    /// </summary>
    public void CheckIfItemIsStillActive()
    {

        // This is the time remaing in wich the item needs to be active.
        int timeThatShouldBeActiveTo = SaveManager.Instance.GetPowerUpRemainingTime(
                powerUpId: this.referencedPowerUp.powerUpId
            );

        // Nothing saved for this item.
        if(timeThatShouldBeActiveTo <= 0)
        {
            return;
        }

        // Take the seconds the app was in the background.
        int secondsOffline = Mathf.RoundToInt(TimeCounterManager.instance.GetSecondsOffline());

        // Remove that time from the item active time
        int itemRealLeft = timeThatShouldBeActiveTo - secondsOffline;

        // Only reactivate if there is still time left. The save keeps the time left at close until
        // the first tick, so the offline pay-out (GetSecondsItemWasActive) takes the time away once.
        if(itemRealLeft > 0)
        {
            this.timeRemaining = itemRealLeft;
            isItemActive = true;
            StartCoroutine("ActivateEffectCoroutine");
        }

    }

    private void OnApplicationPause(bool isPaused)
    {
        // Only acts on resume and only when countResumed is set; pausing itself does nothing here.
        if(!isPaused && countResumed)
        {
            if (this.timeRemaining > 0)
            {
                int secondsOffline = Mathf.RoundToInt(TimeCounterManager.instance.GetSecondsOffline());
                int itemRealLeft = this.timeRemaining - secondsOffline;

                if (itemRealLeft > 0)
                {
                    this.timeRemaining = itemRealLeft;
                    this.isItemActive = true;

                    // Passing 0 adds no time and just restarts the coroutine, with the cap
                    // applied, on the reduced value set above.
                    ActivateEffect(0, referencedPowerUp.maxRemainingTime);
                }                                
                else
                {
                    // Ran out while away: restarted on 0, the timer ends at once.
                    this.timeRemaining = 0;
                    ActivateEffect(0, referencedPowerUp.maxRemainingTime);
                }
            }           
        }
    }



    /// <summary>
    /// Returns how many of the offline seconds the item covered and writes the reduced remaining
    /// time to the save. With 50 saved and 80 offline the result is 50 and the save becomes 0; with
    /// 50 saved and 20 offline the result is 20 and 30 is saved.
    /// </summary>
    public int GetSecondsItemWasActive()
    {
        int currentTimeRemaining = SaveManager.Instance.GetPowerUpRemainingTime(
                powerUpId: this.referencedPowerUp.powerUpId
            );

        int secondsItemShouldBeActive = Mathf.RoundToInt(TimeCounterManager.instance.GetSecondsOffline());
        int itemRealLifeTime = 0;

        int itemRemainingTime = currentTimeRemaining - secondsItemShouldBeActive;

        if(itemRemainingTime <= 0)
        {
            SaveManager.Instance.UpdateRemainingTimeOfPowerUp(
                powerUpId: this.referencedPowerUp.powerUpId,
                timeRemaining: 0
            );

            itemRealLifeTime = currentTimeRemaining;

        }
        else
        {
            SaveManager.Instance.UpdateRemainingTimeOfPowerUp(
                powerUpId: this.referencedPowerUp.powerUpId,
                timeRemaining: itemRemainingTime
            );

            itemRealLifeTime = secondsItemShouldBeActive;

        }
        return itemRealLifeTime;
    }

    public int GetTimeRemaining()
    {
        return this.timeRemaining;
    }

    public Save.PowerUpItem GetPowerUpItem()
    {
        return SaveManager.Instance.GetPowerUpItemById(this.referencedPowerUp.powerUpId);
    }

        
}

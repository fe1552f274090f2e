/*
 * Finds ModifierEffect components in modifiersList by power-up id or by itemName and forwards
 * requests to the first match: activation, activity checks, remaining time, saved item data and
 * offline active time. The name constants must equal the itemName of the referenced PowerUpItemSO,
 * since these queries compare strings. ModifiersShop calls CheckActiveModifiers at start and calls
 * ActivateEffect and CheckForSpawnDecrease after a purchase. A ModifierEffect with
 * reactivateTheSafe calls ReactivateTheSafePowerUp when its timer ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Misc;
using Misc.Singletons;
using InGame.RoomLevel;

public class ModifiersControl : MonoBehaviour
{
    #region PowerUpOrder
    /// <summary>
    /// Set in Awake. ModifierEffect reaches ReactivateTheSafePowerUp through it.
    /// </summary>
    public static ModifiersControl instance;

    public List<ModifierEffect> modifiersList;

    public const string TheSafeName = "The Safe";
    public const string MiracleOfLifeName = "Miracle Of Life";
    public const string HappyMonkeyName = "Happy Monkey";
    public const string Speedster = "Speedster";


    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each effect rebuilds its timer from its saved remaining time minus the offline seconds.
    /// ModifiersShop runs this after InitPowerUpItems, so the saved entries are there to read.
    /// </summary>
    public void CheckActiveModifiers()
    {
        foreach(ModifierEffect item in modifiersList)
        {
            item.CheckIfItemIsStillActive();
        }
    }
    #endregion


    /// <summary>
    /// Only the first modifier with this id is activated. The duration is added to its timer and
    /// capped by maxRemainingTime when that cap is above zero. An unknown id does nothing.
    /// </summary>
    public void ActivateEffect(int powerUpId, int duration)
    {
        foreach (ModifierEffect modifier in this.modifiersList)
        {
            if (modifier.referencedPowerUp.powerUpId == powerUpId)
            {
                modifier.ActivateEffect(duration, modifier.referencedPowerUp.maxRemainingTime);
                break;
            }
        }

    }


    public void CheckForSpawnDecrease(int powerUpId)
    {
        foreach (ModifierEffect modifier in this.modifiersList)
        {

            if (modifier.referencedPowerUp.powerUpId == powerUpId)
            {

                // Only Miracle of Life changes spawning. Its saved currentSpawnRatio is passed to
                // RoomsManager.
                if(modifier.referencedPowerUp.itemName == ModifiersControl.MiracleOfLifeName)
                {
                    RoomsManager.Instance.UpdateRoomsSpawnRatio(
                        GetMiracleOfLifeSpawnTime()
                    );
                }                
                break;
            }
        }

    }

    public bool IsTheSafeActive()
    {
        return CheckIfModifiersIsActive(TheSafeName);
    }

    public bool IsTheMiracleOfLifeActive()
    {
        return CheckIfModifiersIsActive(MiracleOfLifeName);
    }

    public bool IsHappyMonkeyActive()
    {
        return CheckIfModifiersIsActive(HappyMonkeyName);
    }
    public bool IsSpeedsterActive()
    {
        return CheckIfModifiersIsActive(Speedster);
    }


    public int GetSecondsTheSafeWasActive()
    {
        return SecondsItemWasActive(TheSafeName);
        
    }

    public int GetSecondsMiracleOfLifeWasActive()
    {
        return SecondsItemWasActive(MiracleOfLifeName);
    }

    public int GetSecondsHappyMonkeyWasActive()
    {
        return SecondsItemWasActive(HappyMonkeyName);

    }

    public int GetSecondsSpeedsterWasActive()
    {
        return SecondsItemWasActive(Speedster);
    }

    public float GetHappyMonkeyRemainingTime()
    {
        return GetItemRemainingTime(HappyMonkeyName);        
    }

    public float GetSpeedsterRemainingTime()
    {
        return GetItemRemainingTime(Speedster);
    }

    public float GetMiracleOfLifeSpawnTime()
    {
        return GetPowerUpItemByName(powerUpName: MiracleOfLifeName).currentSpawnRatio;
    }

    /// <summary>
    /// Example: coin level 2 and diamond level 1 give level 3.
    /// </summary>
    public int GetMiracleOfLifeLevel()
    {
        // Bought with either currency: each raises only its own price level.
        Save.PowerUpItem item = GetPowerUpItemByName(powerUpName: MiracleOfLifeName);
        return item.currentCoinsLevelPrice + item.currentDiamondsLevelPrice;
    }

    /// <summary>
    /// True once either price level reaches 1, for example coin level 0 and diamond level 2.
    /// </summary>
    public bool HasActivatedTheSafe()
    {
        Save.PowerUpItem safe = GetPowerUpItemByName(powerUpName: TheSafeName);

        if (safe.currentCoinsLevelPrice >= 1 || safe.currentDiamondsLevelPrice >= 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Power-up id 1 is used here as the safe.
    /// </summary>
    public void ReactivateTheSafePowerUp()
    {
        Save.PowerUpItem safe = SaveManager.Instance.GetPowerUpItemById(1);
        // The duration goes through ActivateEffect, so it is added to any time left and capped.
        // The notification is scheduled for the full duration.
        ActivateEffect(1, safe.currentDuration);
        LocalNotificationsManager.instance.ScheduleNotification(LocalNotificationsManager.TheSafeNotificationID, safe.currentDuration);
    }

    #region HelpersFunctions
    /// <summary>
    /// A matching modifier counts as active only with more than zero seconds left. Only the first
    /// match is checked, and no match gives false.
    /// </summary>
    private bool CheckIfModifiersIsActive(string powerUpName)
    {
        bool isActive = false;


        foreach (ModifierEffect modifier in this.modifiersList)
        {
            if (modifier.referencedPowerUp.itemName == powerUpName)
            {
                if (modifier.GetTimeRemaining() > 0)
                {
                    isActive = true;
                }
                break;
            }
        }

        return isActive;
    }

    /// <summary>
    /// No match returns a new default PowerUpItem instead of null, so callers such as
    /// HasActivatedTheSafe read its default values.
    /// </summary>
    private Save.PowerUpItem GetPowerUpItemByName(string powerUpName)
    {
        Save.PowerUpItem powerUpItem = new Save.PowerUpItem();
        foreach (ModifierEffect modifier in this.modifiersList)
        {
            if (modifier.referencedPowerUp.itemName == powerUpName)
            {
                powerUpItem = modifier.GetPowerUpItem();
                break;
            }
        }

        return powerUpItem;
    }

    /// <summary>
    /// Each call also lowers the saved remaining time by the offline seconds, so a second call
    /// after the same resume starts from the reduced value. No match gives 0.
    /// </summary>
    private int SecondsItemWasActive(string powerUpName)
    {
        int result = 0;

        foreach (ModifierEffect modifier in this.modifiersList)
        {
            if (modifier.referencedPowerUp.itemName == powerUpName)
            {
                result = modifier.GetSecondsItemWasActive();
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the live in-memory timer, not the saved value. No match gives 0.
    /// </summary>
    private int GetItemRemainingTime(string powerUpName)
    {
        int timeRemaining = 0;
        foreach (ModifierEffect modifier in this.modifiersList)
        {
            if (modifier.referencedPowerUp.itemName == powerUpName)
            {
                timeRemaining = modifier.GetTimeRemaining();
                break;
            }
        }

        return timeRemaining;
    }

    #endregion
}

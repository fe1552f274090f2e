/*
 * Sells power-ups for coins or diamonds. At start it initialises the saved power-up data for
 * availablePowerUps and then lets ModifiersControl restore timers left running. That order matters
 * because the restore reads those saved entries. A purchase reads the saved item, applies the
 * optional max-level gate, prices the item from the chosen currency's level, and checks the
 * balance. It then activates or extends the effect, deducts the price, schedules a notification,
 * updates the saved price data and adjusts spawning. The CanBuy methods repeat the gate and price
 * rule without spending.
 */
using System.Collections.Generic;
using UnityEngine;
using Misc;
using Misc.Singletons;
using InGame;
using UnityEngine.Analytics;

public class ModifiersShop : MonoBehaviour
{

    public List<PowerUpItemSO> availablePowerUps;
    public ModifiersControl modifiersControl;
    // Use this for initialization
    void Start()
    {
        SaveManager.Instance.InitPowerUpItems(availablePowerUps: this.availablePowerUps);


        this.modifiersControl.CheckActiveModifiers();
    }

    public bool BuyPowerUpWithCoins(PowerUpItemSO powerUpItemSO)
    {
        return BuyPowerUp(powerUpItemSO, true);
    }

    public bool BuyPowerUpWithDiamonds(PowerUpItemSO powerUpItemSO)
    {
        return BuyPowerUp(powerUpItemSO, false);
    }

    /// <summary>
    /// Only items listed in availablePowerUps can be bought. The loop matches by powerUpId, and an
    /// unlisted id returns false.
    /// </summary>
    public bool BuyPowerUp(PowerUpItemSO powerUpItemSO, bool useCoins)
    {
        foreach(PowerUpItemSO powerUpSO in this.availablePowerUps)
        {
            if(powerUpSO.powerUpId == powerUpItemSO.powerUpId)
            {
                Save.PowerUpItem powerUpItemToBuy = SaveManager.Instance.GetPowerUpItemById(powerUpItemSO.powerUpId);

                // Reaching the end of the spent currency's price list blocks the purchase only when
                // hasMaxLevel is set. Otherwise buying continues at the last listed price.
                if(useCoins ? powerUpItemToBuy.currentCoinsLevelPrice >= powerUpItemSO.levelCoinPrices.Count 
                    : powerUpItemToBuy.currentDiamondsLevelPrice >= powerUpItemSO.levelDiamondPrices.Count)
                {
                    if (powerUpItemSO.hasMaxLevel)
                    {
                        EffectController.Instance.playProhibedStore();
                        return false;
                    }

                    
                }

                // The price is the entry at the spent currency's current level, or the last entry
                // once the level passes the list. Example: coin prices 100, 250 and 600 give 250
                // at level 1 and 600 at level 3 or above. Each list needs at least one entry,
                // since the fallback reads index Count - 1.
                decimal powerUpPrice = 0;

                if (useCoins)
                {
                    if(powerUpItemToBuy.currentCoinsLevelPrice >= powerUpItemSO.levelCoinPrices.Count)
                    {
                        powerUpPrice = powerUpItemSO.levelCoinPrices[powerUpItemSO.levelCoinPrices.Count - 1];
                    }
                    else
                    {
                        powerUpPrice = powerUpItemSO.levelCoinPrices[powerUpItemToBuy.currentCoinsLevelPrice];
                    }
                   
                }

                if (!useCoins)
                {
                    if (powerUpItemToBuy.currentDiamondsLevelPrice >= powerUpItemSO.levelDiamondPrices.Count)
                    {
                        powerUpPrice = powerUpItemSO.levelDiamondPrices[powerUpItemSO.levelDiamondPrices.Count - 1];
                    }
                    else
                    {
                        powerUpPrice = powerUpItemSO.levelDiamondPrices[powerUpItemToBuy.currentDiamondsLevelPrice];
                    }
                   
                }

                decimal currentMoney = 0;
                // This shows how much money can be spend on item.
                if (useCoins)
                {
                    currentMoney = GameManager.Instance.currentCoins;
                } 

                if(!useCoins)
                {
                    currentMoney = GameManager.Instance.currentDiamonds;
                }
                
                if(currentMoney >= powerUpPrice)
                {


                    // A saved remaining time above 1 is treated as running, and increaseRatio
                    // seconds are added to it. Otherwise the effect starts from currentDuration
                    // when canIncreaseTime is set, and from baseDuration when it is not. Example:
                    // 50 seconds left, increaseRatio 30 and maxRemainingTime 60 end at 60.
                    if(powerUpItemToBuy.currentRemainingTime > 1) 
                    {
                        this.modifiersControl.ActivateEffect(powerUpItemSO.powerUpId, powerUpItemSO.increaseRatio);
                        UpdateMoney(powerUpPrice, useCoins);
                    }
                    else
                    {
                        if (powerUpItemSO.canIncreaseTime)
                        {
                            this.modifiersControl.ActivateEffect(powerUpItemSO.powerUpId, powerUpItemToBuy.currentDuration);


                        }
                        else
                        {
                            this.modifiersControl.ActivateEffect(powerUpItemSO.powerUpId, powerUpItemSO.baseDuration);

                        }
                        UpdateMoney(powerUpPrice, useCoins);
                    }



                    // Only ids 1 and 3 schedule anything. The time is the item's currentDuration
                    // even when the purchase only extended a running effect.
                    SchedulePowerUpNotification(powerUpItemSO.powerUpId, powerUpItemToBuy.currentDuration);
                    
                    // The saved price data is updated only after payment. CheckForSpawnDecrease
                    // reads the saved item afterwards, so spawning uses the data as left by this
                    // update.
                    SaveManager.Instance.UpdatePowerUpItemPrice(powerUpItemSO, useCoins);
                    modifiersControl.CheckForSpawnDecrease(powerUpItemSO.powerUpId);
                    EffectController.Instance.playBuyPowerUp();
                    return true;


                }
                else
                {
                    EffectController.Instance.playProhibedStore();
                    return false;
                }
                
                

            }
        }

        return false; // This won't happen, but just in case.  
    }

    /// <summary>
    /// Applies the same gate and price rule as a coin purchase, without spending. MaxLevelReached
    /// is returned only when hasMaxLevel is set and the coin level has passed the end of the list.
    /// </summary>
    public CanBuyResult CanBuyModifierWithCoins(PowerUpItemSO powerupItemSO)
    {
        Save.PowerUpItem powerUpItemToBuy = SaveManager.Instance.GetPowerUpItemById(powerupItemSO.powerUpId);

        if(powerUpItemToBuy.currentCoinsLevelPrice >= powerupItemSO.levelCoinPrices.Count
            && powerupItemSO.hasMaxLevel)
        {
            return CanBuyResult.MaxLevelReached;
        }

        decimal powerUpPrice = 0;

        if(powerUpItemToBuy.currentCoinsLevelPrice >= powerupItemSO.levelCoinPrices.Count)
        {
            powerUpPrice = powerupItemSO.levelCoinPrices[powerupItemSO.levelCoinPrices.Count - 1];
        }
        else
        {
            powerUpPrice = powerupItemSO.levelCoinPrices[powerUpItemToBuy.currentCoinsLevelPrice];
        }

        decimal currentMoney = GameManager.Instance.currentCoins;
        if(currentMoney >= powerUpPrice)
        {
            return CanBuyResult.Ok;
        }

        return CanBuyResult.InsufficentMoney;
    }

    /// <summary>
    /// Diamond counterpart of CanBuyModifierWithCoins, using levelDiamondPrices and
    /// currentDiamonds.
    /// </summary>
    public CanBuyResult CanBuyModifierWithDiamonds(PowerUpItemSO powerupItemSO)
    {
        Save.PowerUpItem powerUpItemToBuy = SaveManager.Instance.GetPowerUpItemById(powerupItemSO.powerUpId);

        if (powerUpItemToBuy.currentDiamondsLevelPrice >= powerupItemSO.levelDiamondPrices.Count
            && powerupItemSO.hasMaxLevel)
        {
            return CanBuyResult.MaxLevelReached;
        }

        decimal powerUpPrice = 0;

        if (powerUpItemToBuy.currentDiamondsLevelPrice >= powerupItemSO.levelDiamondPrices.Count)
        {
            powerUpPrice = powerupItemSO.levelDiamondPrices[powerupItemSO.levelDiamondPrices.Count - 1];
        }
        else
        {
            powerUpPrice = powerupItemSO.levelDiamondPrices[powerUpItemToBuy.currentDiamondsLevelPrice];
        }

        decimal currentMoney = GameManager.Instance.currentDiamonds;
        if (currentMoney >= powerUpPrice)
        {
            return CanBuyResult.Ok;
        }

        return CanBuyResult.InsufficentMoney;
    }

    /// <summary>
    /// Deducts by passing the negated price to the matching GameManager update method.
    /// </summary>
    private void UpdateMoney(decimal price, bool useCoins)
    {
        if (useCoins)
        {
            GameManager.Instance.UpdateCoins(-price);
        }
        else
        {
            GameManager.Instance.UpdateDiamonds(-price);
        }
    }

    private void SchedulePowerUpNotification(int powerUpID, int time)
    {
        // The Safe (id 1) and Happy Monkey (id 3) schedule their notifications; other ids nothing.
        switch (powerUpID)
        {
            case 1:
                LocalNotificationsManager.instance.ScheduleNotification(LocalNotificationsManager.TheSafeNotificationID, time);
                break;
            case 3:
                LocalNotificationsManager.instance.ScheduleNotification(LocalNotificationsManager.HappyMonkeyNotificationID, time);
                break;
        }
    }
}

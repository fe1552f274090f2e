/*
 * Sells monkeys for coins or diamonds and spawns each bought monkey in its room. Start hands the
 * item list to SaveManager, which keeps each item's current price and growth by itemID. A coin
 * purchase checks the saved coin balance, charges it through GameManager, raises the saved price,
 * then creates the monkey. Diamond purchases use a fixed price that never grows.
 */
using Facebook.Unity;
using InGame;
using InGame.Monkey;
using InGame.RoomLevel;
using Misc;
using Misc.AnalyticsManager;
using Misc.AnalyticsManager.Events;
using Misc.Singletons;
using System.Collections.Generic;
using UnityEngine;

public class MonkeyShop : MonoBehaviour
{
    public List<MonkeyItemSO> availableMonkeyItems;

    #region Unity Calls

    private void Start()
    {
        SaveManager.Instance.InitMonkeyItems(availableMonkeyItems);
    }

    #endregion

    #region Buy Monkeys Logic

    /// <summary>
    /// The price step grows by baseYPrice with each purchase. With saved price 100, growth 0, baseX
    /// 10 and baseY 5, growth becomes 15 and price 115. Once those values are saved, the next buy
    /// gives growth 20 and price 135.
    /// </summary>
    private void CalculateModifierAmount(Save.MonkeyItem monkeyItem, MonkeyItemSO itemSO)
    {
        decimal newPrice = 0;
        decimal xGrowth = 0;

        if(monkeyItem.currentXGrowth == 0)
        {
            xGrowth = System.Convert.ToDecimal(itemSO.baseXPrice + itemSO.baseYPrice);
        } 
        else
        {
            xGrowth = monkeyItem.currentXGrowth + System.Convert.ToDecimal(itemSO.baseYPrice);
        }

        newPrice = monkeyItem.currentPrice + xGrowth;

        SaveManager.Instance.UpdateMonkeyItemPrice(itemSO.itemID, newPrice, xGrowth);
    }

    public bool BuyMonkey(MonkeyItemSO monkeyItemSO)
    {
        Save.MonkeyItem monkey = SaveManager.Instance.GetMonkeyItemById(monkeyItemSO.itemID);
        decimal monkeyPrice = monkey.currentPrice;

        // A saved price of zero or less falls back to basePrice.
        if(monkeyPrice <= 0)
        {
            monkeyPrice = System.Convert.ToDecimal(monkeyItemSO.basePrice);
        }
        decimal currentCoins = SaveManager.Instance.LoadCoins();

        if (currentCoins >= monkeyPrice)
        {
            // Coins are deducted before the price rises, so this buy is charged the old price.
            GameManager.Instance.UpdateCoins(-monkeyPrice);

            CalculateModifierAmount(monkey, monkeyItemSO);

            this.CreateMonkeyInRoom(monkeyItemSO.indexOfRoomToCreate, monkeyItemSO.monkeyOrderToCreate);
            EffectController.Instance.playBuyMonkey();

            return true;
        }

        return false;
    }
    public bool BuyMonkeyWithDiamonds(MonkeyItemSO monkeyItemSO)
    {
        decimal monkeyPrice = monkeyItemSO.diamondPrice;
        decimal currentDiamonds = SaveManager.Instance.LoadDiamonds();

        if (currentDiamonds >= monkeyPrice)
        {
            GameManager.Instance.UpdateDiamonds(-monkeyPrice);
            this.CreateMonkeyInRoom(monkeyItemSO.indexOfRoomToCreate, monkeyItemSO.monkeyOrderToCreate);
            EffectController.Instance.playBuyMonkey();
            return true;
        }

        return false;
    }
    /// <summary>
    /// Repeats BuyMonkey's price and balance check without spending anything.
    /// </summary>
    public bool HasMoneyToBuyMonkey(MonkeyItemSO monkeyItemSO)
    {
        Save.MonkeyItem monkey = SaveManager.Instance.GetMonkeyItemById(monkeyItemSO.itemID);
        decimal monkeyPrice = monkey.currentPrice;

        if (monkeyPrice <= 0)
        {
            monkeyPrice = System.Convert.ToDecimal(monkeyItemSO.basePrice);
        }

        decimal currentCoins = SaveManager.Instance.LoadCoins();

        if (currentCoins >= monkeyPrice)
        {
            return true;
        }

        return false;
    }

    public bool HasDiamondsToBuyMonkey(MonkeyItemSO monkeyItemSO)
    {
        decimal monkeyPrice = monkeyItemSO.diamondPrice;
        decimal currentDiamonds = SaveManager.Instance.LoadDiamonds();

        if (currentDiamonds >= monkeyPrice)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// roomIndex and monkeyOrder come from the item asset, so the monkey appears in that room,
    /// which need not be the current one.
    /// </summary>
    private void CreateMonkeyInRoom(int roomIndex, int monkeyOrder)
    {
        Room currentRoom = RoomsManager.Instance.GetRoomByIndex(roomIndex);
        currentRoom.CreateMonkeyByOrder(monkeyOrder);
    }

    #endregion
}

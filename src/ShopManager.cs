/*
 * A persistent singleton that forwards each shop request to the monkey shop or the power-up shop
 * and returns their answer unchanged. Coin and diamond payments have separate entry points.
 */
using Misc.Singletons;

/// <summary>
/// Returned only by the modifier checks; the monkey checks answer a plain bool.
/// </summary>
public enum CanBuyResult
{
    Ok,
    MaxLevelReached,
    InsufficentMoney
}

/// <summary>
/// One door to the two shops: monkeys are sold by MonkeyShop and power-ups by ModifiersShop.
/// </summary>
public class ShopManager : PersistentSingleton<ShopManager>
{
    /// <summary>
    /// Both must be assigned before any call, as every method reads one of them without a null
    /// check.
    /// </summary>
    public MonkeyShop monkeyShop;
    public ModifiersShop modifiersShop;

    public bool CanBuyMonkey(MonkeyItemSO monkeyItemSO)
    {
        return monkeyShop.HasMoneyToBuyMonkey(monkeyItemSO);
    }

    public bool CanBuyMonkeyWithDiamonds(MonkeyItemSO monkeyItemSO)
    {
        return monkeyShop.HasDiamondsToBuyMonkey(monkeyItemSO);
    }

    public bool buyMonkey(MonkeyItemSO monkeyItemSO)
    {
        return monkeyShop.BuyMonkey(monkeyItemSO);
    }

    public bool BuyMonkeyWithDiamonds(MonkeyItemSO monkeyItemSO)
    {
        return monkeyShop.BuyMonkeyWithDiamonds(monkeyItemSO);
    }

    public CanBuyResult CanBuyModifierWithCoins(PowerUpItemSO powerUpItemSO)
    {
        return modifiersShop.CanBuyModifierWithCoins(powerUpItemSO);
    }

    public CanBuyResult CanBuyModifierWithDiamonds(PowerUpItemSO powerUpItemSO)
    {
        return modifiersShop.CanBuyModifierWithDiamonds(powerUpItemSO);
    }

    public bool BuyModifier(PowerUpItemSO powerUpItemSO, bool useCoins)
    {
        return modifiersShop.BuyPowerUp(powerUpItemSO, useCoins);
    }
}

/*
 * Credits diamonds when the in-app purchase manager reports a diamond purchase, and starts
 * purchases from UI buttons. Start subscribes OnDiamondsPurchased to the manager's event. The
 * handler maps the product to a fixed amount, adds it to the game's balance, adds it to the saved
 * bought-diamond total, and plays the purchase effect.
 */
using InGame;
using Misc;
using Misc.Constants;
using Misc.Singletons;
using UnityEngine;

public class DiamondStoreUI : MonoBehaviour
{
    void Start()
    {
        PersistentSingleton<PurchasesInAppManager>.Instance.OnPurchaseDiamonds += OnDiamondsPurchased;
    }

    void OnDiamondsPurchased(string productId, StoreProduct productType)
    {
        int diamondToAdd = 0;

        // Any product without a case here leaves diamondToAdd at 0, but the update, the save and
        // the effect below still run.
        switch (productType)
        {
            case StoreProduct.Buy70Diamonds:
                diamondToAdd = 70;
                break;
            case StoreProduct.Buy160Diamonds:
                diamondToAdd = 160;
                break;
            case StoreProduct.Buy490Diamonds:
                diamondToAdd = 490;
                break;
            case StoreProduct.Buy1100Diamonds:
                diamondToAdd = 1100;
                break;
            case StoreProduct.Buy4500Diamonds:
                diamondToAdd = 4500;
                break;
            case StoreProduct.Buy10000Diamonds:
                diamondToAdd = 10000;
                break;
            case StoreProduct.Buy25000Diamonds:
                diamondToAdd = 25000;
                break;
        }
        PersistentSingleton<GameManager>.Instance.UpdateDiamonds(diamondToAdd);
        PersistentSingleton<SaveManager>.Instance.SaveBoughtDiamonds(diamondToAdd);
        PersistentSingleton<EffectController>.Instance.playBuyPowerUp();
    }

    public void BuyDiamonds(int diamondProduct)
    {
        // The int from the button is cast straight to StoreProduct, so it must equal the enum's
        // underlying value for the wanted product.
        PersistentSingleton<PurchasesInAppManager>.Instance.BuyProduct((StoreProduct) diamondProduct);
    }
}

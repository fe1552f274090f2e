using System;
using Billing;
using Misc.Constants;
using Misc.Singletons;
using UnityEngine;

/// <summary>
/// Buys diamond packs from the store; only a paid purchase raises OnPurchaseDiamonds.
/// </summary>
public class PurchasesInAppManager : PersistentSingleton<PurchasesInAppManager>
{
    public event Action<string, StoreProduct> OnPurchaseDiamonds;

    public void BuyProduct(StoreProduct product)
    {
        BillingStore.Purchase(product.ToString().ToLowerInvariant(), (productId, paid) =>
        {
            if (!paid)
            {
                Debug.Log("Purchase not paid: " + productId);
                return;
            }

            if (OnPurchaseDiamonds != null)
            {
                OnPurchaseDiamonds(productId, product);
            }
        });
    }
}

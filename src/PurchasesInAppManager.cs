using System;
using Billing;
using Misc.Constants;
using Misc.Singletons;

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
            if (paid && OnPurchaseDiamonds != null)
            {
                OnPurchaseDiamonds(productId, product);
            }
        });
    }
}

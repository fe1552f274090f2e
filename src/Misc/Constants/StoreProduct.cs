namespace Misc.Constants
{
    /// <summary>
    /// Diamond packs on sale; the diamond store's buttons pass these numbers.
    /// </summary>
    public enum StoreProduct
    {
        Buy70Diamonds = 0,
        Buy160Diamonds = 1,
        Buy490Diamonds = 2,
        Buy1100Diamonds = 3,
        Buy4500Diamonds = 4,
        Buy10000Diamonds = 5,
        Buy25000Diamonds = 6
    }
}

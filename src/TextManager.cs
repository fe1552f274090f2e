using Misc.Singletons;
using UnityEngine.UI;

/// <summary>
/// Shows the coin and diamond balances and the coins earned per second.
/// </summary>
public class TextManager : PersistentSingleton<TextManager>
{
    public Text coinsText;
    public Text diamondsText;
    public Text coinsPerSecText;

    public void UpdateCoinsAmount(decimal coins)
    {
        coinsText.text = UI_Numbers.ToNumberUI(coins);
    }

    public void UpdateDiamondsAmount(decimal diamonds)
    {
        diamondsText.text = UI_Numbers.ToNumberUI(diamonds);
    }

    public void UpdateCoinsPerSec(decimal coinsPerSec)
    {
        coinsPerSecText.text = UI_Numbers.ToNumberUI(coinsPerSec) + "/s";
    }
}

/*
 * Drives the shop buttons for one power-up, buyable with coins or with diamonds. The price texts
 * come from the saved per-currency level index, looked up in the ScriptableObject's price lists.
 * While the object is enabled, a coroutine asks ShopManager once per second whether each currency
 * can buy. It then sets the text colour and the button sprite to match. The buy handlers try the
 * purchase, shake the price text when it is refused, and then refresh both the prices and the
 * button states.
 */
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ModifierButtonController : MonoBehaviour {
    /// <summary>
    /// Selects what durationText shows: a time span or a spawn interval.
    /// </summary>
    public enum PowerUpType {
        Duration,
        SpawnRatio
    }

    /// <summary>
    /// Seconds between price checks while the buttons are active.
    /// </summary>
    private float timeWaitingForPriceUpdate = 1;
    public PowerUpItemSO referencedPowerUpSO;
    public Text priceInCoinsText;
    public Text priceInDiamonsText;
    public Image buttonBuyWithCoins;
    public Image buttonBuyWithDiamonds;
    public Sprite enabledButtonSprite;
    public Sprite disabledButtonSprite;
    public Sprite disableDiamondSprite;
    public Sprite enableDiamondSprite;
    public Text durationText;
    public PowerUpType powerUpType;

    // Use this for initialization
    void Start () {
        UpdatePriceText(referencedPowerUpSO);
    }

    /// <summary>
    /// The coroutine is started and stopped by name, because StopCoroutine with a string only stops
    /// coroutines that were started with that same string.
    /// </summary>
    void OnEnable() {
        StartCoroutine("CheckPricesCoroutine");
    }

    void OnDisable() {
        StopCoroutine("CheckPricesCoroutine");
    }

    System.Collections.IEnumerator CheckPricesCoroutine() {
        // The loop also ends on its own once the object is no longer active in the hierarchy.
        while (gameObject.activeInHierarchy) {
            CheckPrices();
            yield return new WaitForSeconds(timeWaitingForPriceUpdate);
        }
    }

    void CheckPrices() {
      
	    // White and the enabled sprite mean Ok, grey means max level and red means not enough
	    // money. Any other result leaves the text and sprite as they are.
	    switch (PersistentSingleton<ShopManager>.Instance.CanBuyModifierWithCoins(referencedPowerUpSO)) {

            case CanBuyResult.Ok:
                priceInCoinsText.color = Color.white;
                buttonBuyWithCoins.sprite = enabledButtonSprite;
                break;

            case CanBuyResult.MaxLevelReached:
                priceInCoinsText.color = Color.grey;
                buttonBuyWithCoins.sprite = disabledButtonSprite;
                break;

            case CanBuyResult.InsufficentMoney:
                priceInCoinsText.color = Color.red;
                buttonBuyWithCoins.sprite = disabledButtonSprite;
                break;
            }
   

        switch (PersistentSingleton<ShopManager>.Instance.CanBuyModifierWithDiamonds(referencedPowerUpSO)) {

            case CanBuyResult.Ok:
                priceInDiamonsText.color = Color.white;
                buttonBuyWithDiamonds.sprite = enableDiamondSprite;
                break;

            case CanBuyResult.MaxLevelReached:
                priceInDiamonsText.color = Color.grey;
                buttonBuyWithDiamonds.sprite = disableDiamondSprite;
                break;

            case CanBuyResult.InsufficentMoney:
                priceInDiamonsText.color = Color.red;
                buttonBuyWithDiamonds.sprite = disableDiamondSprite;
                break;
        }
            
    }

    public void BuyPowerUpWithCoins() {

        // The true flag selects coins. A false return means the purchase did not happen, and the
        // price text shakes for 0.4 seconds, 10 units sideways with vibrato 50.
        if (!PersistentSingleton<ShopManager>.Instance.BuyModifier(referencedPowerUpSO, true)) {
            priceInCoinsText.rectTransform.DOShakeAnchorPos(0.4f, Vector3.right * 10, 50);
        }
        // Refreshes the display whether or not the buy succeeded, since a success may have moved
        // the level index on to the next price.
        UpdatePriceText(referencedPowerUpSO);
        CheckPrices();
    }



    public void BuyPowerUpWithDiamonds() {

        if (!PersistentSingleton<ShopManager>.Instance.BuyModifier(referencedPowerUpSO, false) ){
            priceInDiamonsText.rectTransform.DOShakeAnchorPos(0.4f, Vector3.right * 10, 50);
        }
        UpdatePriceText(referencedPowerUpSO);
        CheckPrices();
    }
    /// <summary>
    /// Reads the saved PowerUpItem by the ScriptableObject's powerUpId and fills both price texts
    /// and the optional duration text.
    /// </summary>
    void UpdatePriceText(PowerUpItemSO powerUpSO){
        Save.PowerUpItem powerUp = PersistentSingleton<Misc.SaveManager>.Instance.GetPowerUpItemById(powerUpSO.powerUpId);
        // Coins
        if ( powerUpSO.levelCoinPrices.Count > 0) {
            // A level index past the end of the list shows the last price. With prices [100, 200,
            // 400], index 5 shows 400 and index 1 shows 200.
            if ( powerUp.currentCoinsLevelPrice >= powerUpSO.levelCoinPrices.Count) {
                priceInCoinsText.text = UI_Numbers.ToNumberUI(powerUpSO.levelCoinPrices[powerUpSO.levelCoinPrices.Count - 1]);
            } else {
                priceInCoinsText.text = UI_Numbers.ToNumberUI(powerUpSO.levelCoinPrices[powerUp.currentCoinsLevelPrice]);
            }
        } else {
            // An empty price list displays 0.
            priceInCoinsText.text = UI_Numbers.ToNumberUI(0f);
        }
        //Diamonds
        if ( powerUpSO.levelDiamondPrices.Count >0) {       
            if ( powerUp.currentDiamondsLevelPrice >= powerUpSO.levelDiamondPrices.Count) {
                priceInDiamonsText.text = UI_Numbers.ToNumberUI(powerUpSO.levelDiamondPrices[powerUpSO.levelDiamondPrices.Count - 1]);
            } else {
                priceInDiamonsText.text = UI_Numbers.ToNumberUI(powerUpSO.levelDiamondPrices[powerUp.currentDiamondsLevelPrice]);
            }
        } else {
            priceInDiamonsText.text = UI_Numbers.ToNumberUI(0f);
        }

        // Duration
        string durationString = string.Empty;
        // The duration label is optional; without it, only the prices are updated.
        if (durationText != null) {
            switch (powerUpType) {
                case (PowerUpType.Duration):
                    // The saved duration is in seconds, so 5400 displays as "01:30:00hrs". Days
                    // are not shown.
                    TimeSpan durationTime = TimeSpan.FromSeconds(powerUp.currentDuration);
                    durationString = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        durationTime.Hours,
                        durationTime.Minutes,
                        durationTime.Seconds) + "hrs";
                    break;

                case (PowerUpType.SpawnRatio):
                    // The spawn ratio is shown as its raw value followed by "sec".
                    durationString = powerUp.currentSpawnRatio.ToString() + "sec";
                    break;
            }

            durationText.text = durationString;
        }
    }
}

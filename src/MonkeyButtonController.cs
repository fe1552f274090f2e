/*
 * Drives one monkey's shop button. While the object is active, it polls ShopManager once per
 * second to colour each price white or red and to swap the coin and diamond button sprites. A buy
 * first checks the target room's capacity. A full room shows the full-room animation and disables
 * the button for three seconds instead of buying. A failed purchase plays the prohibited sound and
 * shakes the price text, and the coin price text is re-read from saved data after each coin
 * attempt.
 */
using DG.Tweening;
using InGame.RoomLevel;
using Misc;
using Misc.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonkeyButtonController : MonoBehaviour
{
    public MonkeyItemSO referencedMonkeySO;

    public Text priceInCoinsText;
    public Image buttonBuyWithCoins;
    public Image buttonBuyWithDiamonds;

    public Sprite enabledButtonSprite;
    public Sprite disabledButtonSprite;
    public Sprite disableDiamondSprite;
    public Sprite enableDiamondSprite;

    public Text priceInDiamonsText;
    public GameObject fullRoomAnimation;

    /// <summary>
    /// Seconds between affordability checks in CheckMonkeyprice.
    /// </summary>
    private float timeWaitingForPriceUpdate = 1.0f;
    // Use this for initialization
    void Start()
    {
        // The diamond price is set once from the asset. The coin price comes from the saved item
        // and is re-read after each coin buy.
        priceInDiamonsText.text = UI_Numbers.ToNumberUI(referencedMonkeySO.diamondPrice);
        UpdatePriceText(referencedMonkeySO.itemID);
    }

    /// <summary>
    /// Unity stops this object's coroutines when it is disabled, so a full-room display cut off
    /// that way would leave the button non-interactable. Re-enabling restores the button, hides the
    /// animation and restarts polling.
    /// </summary>
    void OnEnable()
    {
        this.GetComponent<Button>().interactable = true;
        fullRoomAnimation.SetActive(false);
        // StartCoroutine and StopCoroutine use the method name string, so renaming
        // CheckMonkeyprice needs both strings changed.
        StartCoroutine("CheckMonkeyprice");
    }

    private void OnDisable()
    {
        StopCoroutine("CheckMonkeyprice");
    }

    IEnumerator CheckMonkeyprice()
    {
        while (gameObject.activeInHierarchy)
        {
            if (ShopManager.Instance.CanBuyMonkey(this.referencedMonkeySO))
            {
                priceInCoinsText.color = Color.white;
                this.buttonBuyWithCoins.sprite = this.enabledButtonSprite;
            }
            else
            {
                priceInCoinsText.color = Color.red;
                this.buttonBuyWithCoins.sprite = this.disabledButtonSprite;
            }

            if (ShopManager.Instance.CanBuyMonkeyWithDiamonds(this.referencedMonkeySO))
            {
                priceInDiamonsText.color = Color.white;
                this.buttonBuyWithDiamonds.sprite = this.enableDiamondSprite;
            }
            else
            {
                priceInDiamonsText.color = Color.red;
                this.buttonBuyWithDiamonds.sprite = this.disableDiamondSprite;
            }

            yield return new WaitForSeconds(timeWaitingForPriceUpdate);
        }

    }


    public void BuyMonkey()
    {
        if (RoomsManager.Instance.GetRoomByIndex(this.referencedMonkeySO.indexOfRoomToCreate).IsAtMaxCapacity() == false)
        {
            if (ShopManager.Instance.buyMonkey(referencedMonkeySO) == false)
            {
                EffectController.Instance.playProhibedStore();
                // Shakes the text sideways by up to 10 units for 0.4 seconds with 50 vibrations
                // and no randomness.
                priceInCoinsText.rectTransform.DOShakeAnchorPos(0.4f, Vector3.right * 10, 50, 0, false, false);
            }
            // This runs after both success and failure, so a bought monkey's new saved price shows
            // at once.
            UpdatePriceText(referencedMonkeySO.itemID);

        } else
        {
            ShowFullRoomText();
        }
       
    }

    public void BuyMonkeyWithDiamonds()
    {
        if (RoomsManager.Instance.GetRoomByIndex(this.referencedMonkeySO.indexOfRoomToCreate).IsAtMaxCapacity() == false) 
        {
            if (ShopManager.Instance.BuyMonkeyWithDiamonds(this.referencedMonkeySO) == false)
            {
                EffectController.Instance.playProhibedStore();
                priceInDiamonsText.rectTransform.DOShakeAnchorPos(0.4f, Vector3.right * 10, 50, 0, false, false);
            }
            
        }
        else
        {
            ShowFullRoomText();
        }
        
    }

    /// <summary>
    /// Each call starts a new coroutine, so overlapping presses each re-enable the button after
    /// their own 3 seconds.
    /// </summary>
    void ShowFullRoomText()
    {
        StartCoroutine("ShowFullRoomTextCoroutine");
    }

    IEnumerator ShowFullRoomTextCoroutine()
    {
        GetComponent<Button>().interactable = false;
        fullRoomAnimation.SetActive(true);
        yield return new WaitForSeconds(3);
        GetComponent<Button>().interactable = true;
        fullRoomAnimation.SetActive(false);
    }

    private void UpdatePriceText(int monkeyItemIndex)
    {
        Save.MonkeyItem monkeyItemToBuy = SaveManager.Instance.GetMonkeyItemById(monkeyItemIndex);
        
        priceInCoinsText.text = UI_Numbers.ToNumberUI(monkeyItemToBuy.currentPrice);
    }
}

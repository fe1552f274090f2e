/*
 * Shows Appodeal non-skippable video ads as rewards and applies each reward later, from Update.
 * Each request method first checks that a video is loaded. If one is, it stores which ad this is
 * in currentAd and shows it. When the ad closes, the SDK calls onNonSkippableVideoClosed, which
 * writes Finished or Skipped into currentResult. On the next frame with a result set, Update
 * passes it to the handler matching currentAd and then resets both fields to None. The one pair of
 * fields holds a single pending ad, so a second request before Update runs overwrites currentAd.
 */
using Misc.Singletons;
using AppodealAds.Unity.Api;
using UnityEngine;
using AppodealAds.Unity.Common;
using InGame;

public class AdsController : MonoBehaviour, INonSkippableVideoAdListener {
    // Ads Types
    public PowerUpItemSO happyMonkeyPowerUp;
    public enum AdType
    {
        None,
        HappyMonkey,
        FlyingMonkey,
        LootBox,
        DuplicateMoney
    }
    // Ads Callback Status
    public enum AdResult
    {
        None,
        Finished,
        Skipped,
        Failed
    }

    public AdType currentAd;
    public AdResult currentResult;

    /// <summary>
    /// Initializes the SDK for non-skippable video only and registers this object as the listener.
    /// Without that registration the close callback never fires and no reward is handed out.
    /// </summary>
    void Start () {
        // The key is a placeholder; initialize must receive the real app key before any ad can load.
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.NON_SKIPPABLE_VIDEO);
        Appodeal.setNonSkippableVideoCallbacks(this);
        Appodeal.muteVideosIfCallsMuted(true);
	}
	
	/// <summary>
	/// A None result means no ad has closed since the last pass. Resetting both fields after
	/// dispatch makes each close reward once. If currentAd is None when a result arrives, no
	/// handler runs and the result is just cleared.
	/// </summary>
	void Update () {
        if (currentResult == AdResult.None) {
            return;
        }

        switch (currentAd)
        {
            case AdType.HappyMonkey:
                HandleHappyMonkeyAd(currentResult);
                break;
            case AdType.FlyingMonkey:
                HandleFlyingMonkeyAd(currentResult);
               break;
            case AdType.LootBox:
                HandleLootBoxAd(currentResult);
                break;
            case AdType.DuplicateMoney:
                HandleDuplicateMoney(currentResult);
                break;
        }

        currentAd = AdType.None;
        currentResult = AdResult.None;
	}

    /// <summary>
    /// When no video is loaded, this opens the "NoConnection" info pop-up itself. FlyingMonkeyAd
    /// and LootBoxAd instead return false and leave the caller to react.
    /// </summary>
    public void HappyMonkeyAd()
    {
        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO)) {
            currentAd = AdType.HappyMonkey;
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        } else {
            InfoPopUp.instance.OpenInfoPopUp("NoConnection");
        }
    }

    public bool FlyingMonkeyAd()
    {
        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
        {
            currentAd = AdType.FlyingMonkey;
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool LootBoxAd()
    {
        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
        {
            currentAd = AdType.LootBox;
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ShowAdToDuplicateMoney() {
        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO)) {
            currentAd = AdType.DuplicateMoney;
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        } else {
            InfoPopUp.instance.OpenInfoPopUp("NoConnection");
        }
    }

    void HandleHappyMonkeyAd(AdResult result)
    {
        switch (result)
        {
            case AdResult.Finished:
                // Grants the power-up through the shop's buy path, passing the same true flag the
                // coin buy button passes.
                PersistentSingleton<ShopManager>.Instance.BuyModifier(happyMonkeyPowerUp, true);
                break;

            case AdResult.Skipped:
            case AdResult.Failed:

                break;

        }
        Debug.Log("Handle HAPPY_MONKEY, result: " + result.ToString());
    }

    void HandleDuplicateMoney(AdResult result) {
        switch (result)
        {
            case AdResult.Finished:
                // Doubles the offline coins, then blocks the duplicate button so the same coins
                // cannot be doubled twice. A skipped or failed ad closes the pop-up instead.
                PersistentSingleton<GameManager>.Instance.DuplicateOfflineCoins();
                TheSafePopUp.instance.BlockDuplicateButton();
                break;

            case AdResult.Skipped:
            case AdResult.Failed:
                TheSafePopUp.instance.Disable();
                break;

        }
        Debug.Log("Handle DUPLICATE_MONEY, result: " + result.ToString());
    }

    void HandleFlyingMonkeyAd(AdResult result)
    {
        switch (result)
        {
            case AdResult.Finished:
               
             FlyingMonkeyPopUp.Instance.ShowFlyingMonkeyReward();
              break;

            case AdResult.Skipped:
            case AdResult.Failed:

                break;
        }
        Debug.Log("Handle FLYING_MONKEY, result: " + result.ToString());
    }

    void HandleLootBoxAd(AdResult result)
    {
        switch (result)
        {
            case AdResult.Finished:
                FlyingMonkeyPopUp.Instance.ShowLootBoxReward();
                // The analytics event reads the loot box time separation before the last-used
                // timestamp is replaced. The new timestamp is then saved so it persists.
                Singleton<UnityAnalyticsManager>.Instance.UseLootBoxEvent(LootBoxManager.instance.UsedLoodBoxTimeSeparation);
                LootBoxManager.instance._lastTimeUsedLootBox = System.DateTime.Now;
                Misc.Singletons.PersistentSingleton<Misc.SaveManager>.Instance.SaveLastLootBoxUsedTime(LootBoxManager.instance._lastTimeUsedLootBox);
                break;

            case AdResult.Skipped:
            case AdResult.Failed:

                break;
        }
        Debug.Log("Handle LOOT_BOX, result: " + result.ToString());
    }

    #region INonSkippableVideoAdListener implementation
    public void onNonSkippableVideoLoaded() { }

    public void onNonSkippableVideoFailedToLoad() { }

    public void onNonSkippableVideoShown() { }

    public void onNonSkippableVideoFinished() { }

    /// <summary>
    /// Only this callback sets currentResult: true gives Finished and false gives Skipped. The
    /// reward waits for the next Update.
    /// </summary>
    public void onNonSkippableVideoClosed(bool finished)
    {
        if (finished)
        {
            currentResult = AdResult.Finished;
        }
        else
        {
            currentResult = AdResult.Skipped;
        }
    }

    #endregion
}

/*
 * Picks, shows and pays out a coin or diamond reward for a caught flying monkey or a loot box.
 * Both show methods play the loot-box sound, mute the music, choose currentReward and open the
 * pop-up. ClaimReward then credits that reward, hides the pop-up and turns the music back on. The
 * saved catch count, loaded in Start, decides the fixed rewards for early catches.
 */
using InGame;
using Misc;
using Misc.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyingMonkeyPopUp : MonoBehaviour
{
    #region Fields
    public RewardsData rewards;
    public RewardsData lootBoxReward;

    public GameObject animationParent;

    public Image rewardImage;
    public Text rewardText;

    public Sprite coinSprite;
    public Sprite diamonSprite;

    public static FlyingMonkeyPopUp Instance;

    #region Privates
    private int currentFlyingMonkeysCatched;
    /// <summary>
    /// Set by the select methods and read by ClaimReward, so a claim pays the reward chosen last.
    /// </summary>
    private RewardStruct currentReward;
    #endregion
    #endregion

    #region UnityCalls
    private void Start()
    {
        Instance = this;
        currentFlyingMonkeysCatched = SaveManager.Instance.LoadFlyingMonkeysCatched();
    }
    #endregion

    #region Methods
    public void ShowFlyingMonkeyReward()
    {
        EffectController.Instance.PlayLootBoxSound();
        SoundController.instance.TurnOnOffMusic(false);

        SelectReward();
        animationParent.SetActive(true);
    }

    public void ShowLootBoxReward()
    {
        EffectController.Instance.PlayLootBoxSound();
        SoundController.instance.TurnOnOffMusic(false);

        SelectRewardForLootBox();
        animationParent.SetActive(true);
    }

    IEnumerator AnimateFlyingMonkeyRewardPopup()
    {
        animationParent.SetActive(true);

        SoundController.instance.TurnOnOffMusic(false);

        yield return new WaitForSeconds(8);
        animationParent.SetActive(false);

        SoundController.instance.TurnOnOffMusic(true);
    }

    public void ClaimReward()
    {
        // Either show method leads here, so each claim, loot boxes included, adds one to the saved
        // catch count.
        currentFlyingMonkeysCatched++;
        SaveManager.Instance.SaveFlyingMonkeysCatched(currentFlyingMonkeysCatched);
        switch (currentReward.type)
        {
            case RewardType.Coins:
                GameManager.Instance.UpdateCoins(currentReward.value);
                break;
            case RewardType.Diamond:
                GameManager.Instance.UpdateDiamonds(currentReward.value);
                break;
        }
        animationParent.SetActive(false);

        SoundController.instance.TurnOnOffMusic(true);
        GameManager.Instance.CansShowSafeScreen = true;
    }

    public void SelectReward()
    {
        // The count holds the claims made so far, so the first, third and sixth catches get the
        // fixed entries 7, 1 and 10. For that, possibleRewards needs at least 11 entries.
        if(currentFlyingMonkeysCatched == 0)
        {
            currentReward = rewards.possibleRewards[7];
            SetRewardsAssets();
            return;
        }

        if(currentFlyingMonkeysCatched == 2)
        {
            currentReward = rewards.possibleRewards[1];
            SetRewardsAssets();
            return;
        }

        if(currentFlyingMonkeysCatched == 5)
        {
            currentReward = rewards.possibleRewards[10];
            SetRewardsAssets();
            return;
        }

        // Random.Range with ints excludes the upper bound, so any index of the array can be
        // picked.
        int index = Random.Range(0, rewards.possibleRewards.Length);
        currentReward = rewards.possibleRewards[index];

        // A reward flagged for later catches is swapped for entry 2 until six catches are claimed,
        // so a flagged pick at count 3 pays entry 2.
        if(currentReward.OnlyAfterSixFlyingMonkeys && currentFlyingMonkeysCatched < 6)
        {
            currentReward = rewards.possibleRewards[2];
        }

        SetRewardsAssets();
    }

    public void SelectRewardForLootBox()
    {
        int index = Random.Range(0, lootBoxReward.possibleRewards.Length);
        currentReward = lootBoxReward.possibleRewards[index];

        SetRewardsAssets();
    }

    private void SetRewardsAssets()
    {
        switch (currentReward.type)
        {
            case RewardType.Coins:
                rewardImage.sprite = coinSprite;
                break;
            case RewardType.Diamond:
                rewardImage.sprite = diamonSprite;
                break;
        }

        // Enum ToString gives the member name, so a 50-coin reward reads "50 Coins". Types other
        // than coins or diamonds keep the previous sprite.
        rewardText.text = currentReward.value + " " + currentReward.type;
    }

    #endregion
}

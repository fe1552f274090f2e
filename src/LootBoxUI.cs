/*
 * Each frame it shows the loot-box countdown and sets which claim buttons can be pressed, reading
 * state from LootBoxManager and GameManager.
 */
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;
using LowPolyIslands;
using System;
using InGame;

public class LootBoxUI : MonoBehaviour
{
    #region Fields

    public Button claimButton;
    public Button diamondButton;
    public Text remainingTimeText;

    #endregion

    private void SetInteractableButton()
    {
        if (LootBoxManager.instance.CanReclaimLootBox)
            claimButton.interactable = true;
        else
            claimButton.interactable = false;
    }
    private void Update()
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(LootBoxManager.instance.RemainingTime);

        // Only the Hours, Minutes and Seconds parts are printed, so 3725 seconds shows 01:02:05
        // and whole days are dropped.
        remainingTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        timeSpan.Hours,
                        timeSpan.Minutes,
                        timeSpan.Seconds);

        SetInteractableButton();
        // Buying with diamonds needs at least 3 diamonds.
        if(GameManager.Instance.currentDiamonds >= 3)
            diamondButton.interactable = true;
        else
            diamondButton.interactable = false;
    }
}

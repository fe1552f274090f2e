/*
 * One requirement row of the daily mission UI. It shows a monkey sprite, a diamond reward, and a
 * current/required count with a fill bar, and it forwards button presses to
 * DailyRewardManager.instance with its stored id. Once the row's reward is claimed, the arrow
 * replaces the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardRequirement : MonoBehaviour
{
    public Text diamondRewardText;
    public Image monkeyImage;
    public Text requiredMonkeysText;
    public Image slideImage;
    public GameObject reclaimButton;
    public GameObject arrowImage;
    public GameObject numberText;
    public Sprite[] allMonkeysSprites;

    private int id;
    public int ID { get { return this.id; } }

    public void SetRewardAssets(int _id, int _diamondsAmount, int _monkeyOrder, int _monkeysRequired, int _currentMonkeys, bool canReclaimReward, bool hasReclaimedReward)
    {
        id = _id;
        this.diamondRewardText.text = _diamondsAmount.ToString();
        SetMonkeyImage(_monkeyOrder);
        this.requiredMonkeysText.text = _currentMonkeys + "/" + _monkeysRequired;
        // Example: 2 of 5 monkeys gives the text "2/5" and a fill of 0.4.
        this.slideImage.fillAmount = (float)_currentMonkeys / (float)_monkeysRequired;

        // A claimed row returns early and leaves the reclaim button as it was.
        if (hasReclaimedReward)
        {
            SetReclaimed();
            
            return;
        }
        if (canReclaimReward)
        {
            this.reclaimButton.SetActive(true);
        }
        else
        {
            this.reclaimButton.SetActive(false);
        }

    }

    void SetMonkeyImage(int monkeyOrder)
    {
        int index = monkeyOrder - 1; // Monkey order starts at 1.

        this.monkeyImage.sprite = this.allMonkeysSprites[index];
    }

    public void RequestMonkey()
    {
        DailyRewardManager.instance.CheckMonkeyForMission(this.id);               
    }

    /// <summary>
    /// The row switches to the claimed look right after the manager call, whether or not the
    /// manager paid out.
    /// </summary>
    public void ClaimReward()
    {
        DailyRewardManager.instance.ClaimMonkeyReward(this.id);
        SetReclaimed();
    }

    void SetReclaimed()
    {
        arrowImage.SetActive(true);
        numberText.SetActive(false);
    }

    /// <summary>
    /// This only switches the reclaim button on. A false flag leaves it unchanged.
    /// </summary>
    public void UpdateAssets(int currentMonkeys, int monkeysRequired, bool canReclaimReward = false)
    {
        this.requiredMonkeysText.text = currentMonkeys + "/" + monkeysRequired;
        this.slideImage.fillAmount = (float)currentMonkeys / (float)monkeysRequired;

        if (canReclaimReward)
        {
            this.reclaimButton.SetActive(true);
        }

    }
}

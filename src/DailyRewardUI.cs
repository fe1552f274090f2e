/*
 * Shows the current daily reward: the diamond amount, a fill bar for completed sub-missions, a
 * claim button enabled by the manager's CanReclaimReward, and a countdown that is refreshed every
 * frame. Start caches DailyRewardManager.instance and fills in the fixed parts.
 * SetMonkeyRequirementsObjects builds one requirement row per required monkey and keeps the rows
 * in a list. UpdateRewardRequirements refreshes one row plus the shared parts, and ResetElements
 * destroys the rows. Rows are only ever added, so ResetElements must run before a rebuild or the
 * rows are duplicated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardUI : MonoBehaviour
{
    public Text remainingTimeText;

    public Text rewardText;

    public Button claimRewardButton;

    public Image sliderImage;

    public Transform requirementContainer;

    public GameObject requirementObject;

    private DailyRewardManager dailyRewardManager;

    private float maxTime;

    private List<DailyRewardRequirement> rewardsRequirimentList = new List<DailyRewardRequirement>();

    private void Start()
    {
        this.dailyRewardManager = DailyRewardManager.instance;
        this.InitUI();
    }

    public void InitUI()
    {
        this.rewardText.text = "X " + this.dailyRewardManager.CurrentDailyReward.diamondsReward;
        this.maxTime = this.dailyRewardManager.CurrentDailyReward.timeToComplete;
        if (this.dailyRewardManager.CanReclaimReward)
        {
            this.claimRewardButton.interactable = true;
        }
        else
        {
            this.claimRewardButton.interactable = false;
        }
        // This is a float division, so 2 of 5 sub-missions gives a fill of 0.4. With a total of 0
        // it yields NaN or infinity instead of throwing.
        this.sliderImage.fillAmount = (float)this.dailyRewardManager.SubMissionsCompleted() / (float)this.dailyRewardManager.TotalSubMissions();
    }

    private void Update()
    {
        // Reads the singleton directly rather than the cached field, so it works even before Start
        // has run.
        TimeSpan timeSpan = TimeSpan.FromSeconds(DailyRewardManager.instance.RemainingTime);
        // TimeSpan.Hours leaves out whole days, so 90000 seconds (one day and one hour) shows as
        // 01:00:00.
        this.remainingTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public void SetMonkeyRequirementsObjects()
    {
        // This may be called before Start has cached the manager, so it fetches the instance
        // itself.
        if (this.dailyRewardManager == null)
        {
            this.dailyRewardManager = DailyRewardManager.instance;
        }
        foreach (Save.MonkeyForDailyMission monkeyForDailyMission in this.dailyRewardManager.CurrentDailyReward.requiredMonkeys)
        {
            // Each call appends new rows. The template is cloned and reparented with
            // worldPositionStays false, so the row takes the container's layout.
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.requirementObject);
            gameObject.SetActive(true);
            gameObject.transform.SetParent(this.requirementContainer, false);
            gameObject.GetComponent<DailyRewardRequirement>().SetRewardAssets(monkeyForDailyMission.id, monkeyForDailyMission.diamondReward, monkeyForDailyMission.monkeyOrder, monkeyForDailyMission.amount, monkeyForDailyMission.currentMonkeys, monkeyForDailyMission.IsComplete, monkeyForDailyMission.hasClaimedReward);
            this.rewardsRequirimentList.Add(gameObject.GetComponent<DailyRewardRequirement>());
        }
    }

    private void OnEnable()
    {
        // Invoked by method name, so renaming PreventUnityGlitch silently stops the call.
        base.Invoke("PreventUnityGlitch", 0.1f);
    }

    private void PreventUnityGlitch()
    {
        // Turning the container off and on again puts every row under it through a disable and
        // enable cycle.
        this.requirementContainer.gameObject.SetActive(false);
        this.requirementContainer.gameObject.SetActive(true);
    }

    public void UpdateRewardRequirements(Save.MonkeyForDailyMission monkey)
    {
        if (this.rewardsRequirimentList.Count > 0)
        {
            // Precondition: a row with the monkey's id must exist, because the result of Find is
            // used directly.
            this.rewardsRequirimentList.Find((DailyRewardRequirement x) => x.ID == monkey.id).UpdateAssets(monkey.currentMonkeys, monkey.amount, monkey.IsComplete);
        }
        if (this.dailyRewardManager.CanReclaimReward)
        {
            this.claimRewardButton.interactable = true;
        }
        else
        {
            this.claimRewardButton.interactable = false;
        }
        this.sliderImage.fillAmount = (float)this.dailyRewardManager.SubMissionsCompleted() / (float)this.dailyRewardManager.TotalSubMissions();
    }

    public void ResetElements()
    {
        foreach (DailyRewardRequirement dailyRewardRequirement in this.rewardsRequirimentList)
        {
            UnityEngine.Object.Destroy(dailyRewardRequirement.gameObject);
        }
        this.rewardsRequirimentList.Clear();
    }
}

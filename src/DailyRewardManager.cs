/*
 * Runs one timed mission at a time. A mission is copied from a random DailyRewardSO asset, and its
 * remaining seconds count down once per second. When the time runs out or the full reward is
 * claimed, the next mission is drawn. Time spent away from the app is subtracted on start and on
 * resume, and the remaining time is saved on pause and quit. DailyRewardRequirement rows call in
 * through the static instance to deliver monkeys and claim per-monkey diamonds, and progress
 * changes are saved through SaveManager and passed to DailyRewardUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InGame;
using InGame.Monkey;
using Misc;
using Misc.Singletons;
using InGame.RoomLevel;

public class DailyRewardManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake. The requirement rows reach the manager through it, and the last manager to
    /// wake overwrites it.
    /// </summary>
    public static DailyRewardManager instance;

    public DailyRewardUI rewardUI;

    /// <summary>
    /// Mission templates. The list must hold at least one asset, because Random.Range(0, 0) returns
    /// 0 and indexing an empty list then fails.
    /// </summary>
    public List<DailyRewardSO> availableRewards;


    DailyRewardStructure currentDailyReward;

    /// <summary>
    /// Seconds left on the current mission. CountDownTimeCoroutine lowers it by one each second,
    /// and Start and resume lower it by whole offline spans.
    /// </summary>
    float remainingTime;
    public float RemainingTime { get { return this.remainingTime; } }

    /// <summary>
    /// True only when every required monkey entry reports IsComplete. CheckAllMissions recomputes
    /// it after each progress change.
    /// </summary>
    bool canReclaimReward = false;
    public bool CanReclaimReward { get { return this.canReclaimReward; } }

    public DailyRewardStructure CurrentDailyReward { get { return this.currentDailyReward; } }

    float offlineTime;
    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        remainingTime = SaveManager.Instance.LoadRemainingTimeForDailyReward();
        offlineTime = TimeCounterManager.instance.GetSecondsOffline();
        // The saved mission is loaded before the expiry check, so SelectReward can compare the new
        // draw's id against it.
        currentDailyReward = Misc.Singletons.PersistentSingleton<Misc.SaveManager>.Instance.LoadDailyMissionMonkeys();

        // Example: 3600 saved seconds and 600 offline leave 3000, and the countdown resumes. With
        // 4000 offline the result goes negative and a new mission is drawn. A result of exactly
        // zero takes the else branch, and the countdown then ends at once and resets.
        if((remainingTime - offlineTime) < 0)
        {
            SelectReward();
            
        }
        else
        {
            remainingTime -= offlineTime;
            // Saving here makes the stored value match the reduced in-memory countdown straight
            // away.
            SaveManager.Instance.SaveRemainingTimeForDailyReward(remainingTime);
            this.rewardUI.SetMonkeyRequirementsObjects();
            CheckAllMissions();

            // Coroutines are started by name so StopCoroutine with the same string can stop them.
            // Renaming the method needs every string changed.
            StartCoroutine("CountDownTimeCoroutine");
        }
        

    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so with three assets randIndex is 0, 1
    /// or 2.
    /// </summary>
    void SelectReward()
    {
        // Pick a random reward
        int randIndex = UnityEngine.Random.Range(0, availableRewards.Count);
        DailyRewardStructure newReward = new DailyRewardStructure();
        List<Save.MonkeyForDailyMission> monkeyMissions = new List<Save.MonkeyForDailyMission>();

        // Each entry is rebuilt with new, so progress counted on the running mission changes these
        // copies and not the objects held by the asset.
        foreach(Save.MonkeyForDailyMission monkeyMission in availableRewards[randIndex].requiredMonkeys)
        {
            monkeyMissions.Add(
                new Save.MonkeyForDailyMission
                (
                    monkeyMission.id,
                    monkeyMission.monkeyOrder,
                    monkeyMission.amount,
                    monkeyMission.diamondReward,
                    monkeyMission.isComplete,
                    monkeyMission.currentMonkeys,
                    monkeyMission.hasClaimedReward
                ));
        }

        newReward.id = availableRewards[randIndex].id;
        newReward.diamondsReward = availableRewards[randIndex].diamondsReward;
        newReward.requiredMonkeys = monkeyMissions;
        newReward.timeToComplete = availableRewards[randIndex].timeToComplete;

        

        // Coming from ResetReward the field is null, so this first draw is stored here and the id
        // check below matches it. With more than one asset, a further draw must then differ from
        // this first one.
        if(currentDailyReward == null)
        {
            currentDailyReward = newReward;
        }

        // Just in case retry until it finds two diferent missions - Prolly won't happen. A single
        // mission can only follow itself.
        if (newReward.id == currentDailyReward.id && availableRewards.Count > 1)
        {
            // Each retry draws again from scratch. The return stops this call from also storing,
            // saving and starting a second countdown.
            SelectReward();

            return;
        }

        
        

        currentDailyReward = newReward;

        // The new mission's timer starts from the template's full time, not from any leftover.
        remainingTime = currentDailyReward.timeToComplete;

        //New time for this mission.
        SaveManager.Instance.SaveRemainingTimeForDailyReward(remainingTime);
        //New mission.
        SaveManager.Instance.SaveDailyMission(currentDailyReward);

        // Completion is computed before the UI is set up, so CanReclaimReward already describes
        // the new mission.
        CheckAllMissions();
        // SetUI.
        this.rewardUI.SetMonkeyRequirementsObjects();
        this.rewardUI.InitUI();

        StartCoroutine("CountDownTimeCoroutine");
    }

    /// <summary>
    /// Counts down one second per tick. A start of 2.5 takes three ticks, ending at -0.5, before
    /// the mission resets.
    /// </summary>
    IEnumerator CountDownTimeCoroutine()
    {
        while (remainingTime > 0)
        {
            yield return new WaitForSeconds(1);
            remainingTime--;
        }

        ResetReward();
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            SaveManager.Instance.SaveRemainingTimeForDailyReward(remainingTime);
        }
        else
        {
            StopCoroutine("CountDownTimeCoroutine");

            if (TimeCounterManager.instance == null)
            {
                return;
            }

            float secondsOffline = TimeCounterManager.instance.GetSecondsOffline();

            // Ran out while away: ResetReward draws a new mission and starts its own countdown.
            if((remainingTime - secondsOffline) < 0)
            {
                ResetReward();
                
            }
            else
            {
                remainingTime -= secondsOffline;
                StartCoroutine("CountDownTimeCoroutine");
            }

            
        }
    }

    private void OnApplicationQuit()
    {
        SaveManager.Instance.SaveRemainingTimeForDailyReward(remainingTime);
    }

    /// <summary>
    /// The id must match an entry of requiredMonkeys, because Find returns null otherwise. A
    /// completed entry refuses further monkeys and plays the prohibited sound.
    /// </summary>
    public void CheckMonkeyForMission(int id)
    {


        if (currentDailyReward.requiredMonkeys.Find(x => x.id == id).IsComplete == true)
        {
            EffectController.Instance.playProhibedStore();
            return;
        }

        int monkeyOrder = currentDailyReward.requiredMonkeys.Find(x => x.id == id).monkeyOrder;

        // A monkey of the required order is removed from MonkeyManager and counted only when the
        // rooms hand one over.
        if (RoomsManager.Instance.SearchAndRetrieveMonkeyForLock(monkeyOrder))
        {
            MonkeyManager.Instance.RemoveMonkey(monkeyOrder);
            EffectController.Instance.playBuyPowerUp();
            // MissionClear.
            currentDailyReward.requiredMonkeys.Find(x => x.id == id).currentMonkeys++;
            // Completion is recomputed before saving, so the saved mission and CanReclaimReward
            // agree with the new count.
            CheckAllMissions();
            SaveManager.Instance.SaveDailyMission(currentDailyReward);
            this.rewardUI.UpdateRewardRequirements(currentDailyReward.requiredMonkeys.Find(x => x.id == id));
        } 
        else
        {
            EffectController.Instance.playProhibedStore();
        }
    }

    /// <summary>
    /// The loop stops at the first incomplete entry. An empty list leaves the flag true.
    /// </summary>
    void CheckAllMissions()
    {
        bool reclaimReward = true;
        foreach(Save.MonkeyForDailyMission monkeyMission in currentDailyReward.requiredMonkeys)
        {
            if (monkeyMission.IsComplete == false)
            {
                reclaimReward = false;
                break;
            }
        }

        canReclaimReward = reclaimReward;
    }


    /// <summary>
    /// Example: three entries with two complete return 2, while TotalSubMissions returns 3.
    /// </summary>
    public int SubMissionsCompleted()
    {
        int completedSubMissions = 0;
        foreach(Save.MonkeyForDailyMission monkeyMission in currentDailyReward.requiredMonkeys)
        {
            if (monkeyMission.IsComplete)
            {
                completedSubMissions++;
            }
        }

        return completedSubMissions;
    }

    public int TotalSubMissions()
    {
        return currentDailyReward.requiredMonkeys.Count;
    }

    /// <summary>
    /// hasClaimedReward lets each entry pay its diamondReward at most once. The flag is set and
    /// saved before the diamonds are added.
    /// </summary>
    public void ClaimMonkeyReward(int id)
    {
        if(currentDailyReward.requiredMonkeys.Find(x => x.id == id).hasClaimedReward == true)
        {
            return;
        }

        currentDailyReward.requiredMonkeys.Find(x => x.id == id).hasClaimedReward = true;
        EffectController.Instance.playBuyPowerUp();
        CheckAllMissions();
        SaveManager.Instance.SaveDailyMission(currentDailyReward);
        GameManager.Instance.UpdateDiamonds(currentDailyReward.requiredMonkeys.Find(x => x.id == id).diamondReward);
    }

    /// <summary>
    /// Clears the mission so SelectReward treats the draw as fresh. It also stops the running
    /// countdown and empties the UI before the next mission fills it.
    /// </summary>
    void ResetReward()
    {

        currentDailyReward = null;
        StopCoroutine("CountDownTimeCoroutine");
        this.rewardUI.ResetElements();


        SelectReward();
    }

    /// <summary>
    /// Pays the mission's diamondsReward, then moves straight on to a new mission with a full
    /// timer.
    /// </summary>
    public void ReclaimReward()
    {
        GameManager.Instance.UpdateDiamonds(currentDailyReward.diamondsReward);
        EffectController.Instance.playBuyPowerUp();
        ResetReward();
    }
    

}

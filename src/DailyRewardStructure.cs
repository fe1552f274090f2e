/*
 * Serializable mission instance that DailyRewardManager saves through SaveManager. The constructor
 * starts from zeros and an empty, non-null requiredMonkeys list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyRewardStructure
{
    public int id;
    public float timeToComplete;
    public int diamondsReward;

    public List<Save.MonkeyForDailyMission> requiredMonkeys;
    
    public DailyRewardStructure()
    {
        this.id = 0;
        this.timeToComplete = 0;
        this.diamondsReward = 0;
        
        requiredMonkeys = new List<Save.MonkeyForDailyMission>();
    }

}

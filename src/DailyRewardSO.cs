/*
 * Designer-made mission template whose id, time, diamonds and required monkeys SelectReward copies
 * into a DailyRewardStructure.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName ="DefaultDailyMission", menuName = "DailyMissions")]
public class DailyRewardSO : ScriptableObject
{
    public int id;
    public float timeToComplete;
    public int diamondsReward;

    public List<Save.MonkeyForDailyMission> requiredMonkeys;
}

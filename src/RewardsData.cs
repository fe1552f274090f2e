using System;
using UnityEngine;

public enum RewardType
{
    Coins,
    Diamond
}

[Serializable]
public struct RewardStruct
{
    public RewardType type;
    public int value;
    /// <summary>
    /// Swapped for another reward until six flying monkeys have been caught.
    /// </summary>
    public bool OnlyAfterSixFlyingMonkeys;
}

/// <summary>
/// The rewards a flying monkey or a loot box can give.
/// </summary>
[CreateAssetMenu(fileName = "DefaultRewards", menuName = "Rewards")]
public class RewardsData : ScriptableObject
{
    public RewardStruct[] possibleRewards;
}

/*
 * Editor-created asset for one power-up; SaveManager seeds saved state from powerUpId,
 * baseDuration and baseSpawnRatio, and applies increaseRatio and increaseSpawnRatio on each
 * upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DefaultPowerUp", menuName = "PowerUp")]
public class PowerUpItemSO : ScriptableObject
{
    public int powerUpId;
    public string itemName;
    public List<long> levelCoinPrices;
    public List<long> levelDiamondPrices;
    public int baseDuration;
    public float baseSpawnRatio;
    public int increaseRatio;
    public float increaseSpawnRatio;
    public int maxRemainingTime;

    public bool canIncreaseTime = true;
    public bool hasMaxLevel = true;
}

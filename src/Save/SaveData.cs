/*
 * Serializable records that make up the save data: monkey counts by order, rooms and planets with
 * their unlock flags and monkeys, and per-item shop state for monkeys and power-ups. Each
 * Unlocked* class wraps one list, so a whole collection travels as a single object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Save
{
    /// <summary>
    /// A count of monkeys of one order.
    /// </summary>
    [Serializable]
    public class Monkey
    {
        public int monkeyOrder;
        public int amount;
    }

    [Serializable]
    public class UnlockedMonkeys
    {
        /// <summary>
        /// Lists start empty rather than null, so a new record can be filled with Add at once, as
        /// PlanetsManager does with planetReferences.
        /// </summary>
        public List<Monkey> monkeyReferences = new List<Monkey>();
    }

    [Serializable]
    public class Room
    {
        public int index;
        public bool isUnlocked;
        public bool unlockedMaxMonkeyOrder;
        public bool referencedPlanetIsUnlocked;
        public List<Monkey> monkeyReferences = new List<Monkey>();
    }

    [Serializable]
    public class UnlockedRooms
    {
        public List<Room> roomReferences = new List<Room>();
    }

    /// <summary>
    /// A planet's saved progress; index is the planet's place in PlanetsManager.planets.
    /// </summary>
    [Serializable]
    public class Planet
    {
        public int index;
        public bool isUnlocked;
        public int queueMonkeys;
        /// <summary>
        /// PlanetsManager copies this and isUnlocked to and from the planet's
        /// structure.currentRequieredMonkeyAmount and isUnlocked, in both directions.
        /// </summary>
        public int currentRequiredMonkeysAmount;
        public List<Monkey> providedMonkeys = new List<Monkey>();
    }

    [Serializable]
    public class UnlockedPlanets
    {
        public List<Planet> planetReferences = new List<Planet>();
    }

    [Serializable]
    public class PurchasedMonkeys
    {
    }

    [Serializable]
    public class BabyMonkeyContainer
    {
        public Vector3 position;
    }

    [Serializable]
    public class MonkeyItem
    {
        public int id;
        public decimal currentPrice;
        public decimal currentXGrowth;
    }

    /// <summary>
    /// The two level counters are indexes into the power-up's price lists.
    /// </summary>
    [Serializable]
    public class PowerUpItem
    {
        public int id;
        public int currentCoinsLevelPrice;
        public int currentDiamondsLevelPrice;
        public int currentDuration;
        public int currentRemainingTime;
        public float currentSpawnRatio;
    }
}

using System;

namespace Save
{
    /// <summary>
    /// One required monkey of a daily mission, with the player's progress toward it.
    /// </summary>
    [Serializable]
    public class MonkeyForDailyMission
    {
        public int id;
        public int monkeyOrder;
        public int amount;
        public int diamondReward;
        public bool isComplete;
        public int currentMonkeys;
        public bool hasClaimedReward;

        public MonkeyForDailyMission()
        {
        }

        public MonkeyForDailyMission(int id, int monkeyOrder, int amount, int diamondReward, bool isComplete, int currentMonkeys, bool hasClaimedReward)
        {
            this.id = id;
            this.monkeyOrder = monkeyOrder;
            this.amount = amount;
            this.diamondReward = diamondReward;
            this.isComplete = isComplete;
            this.currentMonkeys = currentMonkeys;
            this.hasClaimedReward = hasClaimedReward;
        }

        /// <summary>
        /// Nothing sets isComplete, so completion is worked out from the monkeys handed over.
        /// </summary>
        public bool IsComplete
        {
            get { return currentMonkeys >= amount; }
        }
    }
}

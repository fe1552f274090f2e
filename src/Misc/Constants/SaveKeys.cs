/*
 * Gives each save file and save tag a fixed name as a shared, read-only object instead of a loose
 * string, so callers pick from a closed list and a misspelled key fails to compile. Each object
 * wraps one string, readable through Value or ToString, which return the same text. The objects
 * compare by reference, since no equality is overridden.
 */
namespace Misc.Constants
{
    /// <summary>
    /// Names of the save files and of the tags inside them.
    /// </summary>
    public class SaveKeys
    {
        /// <summary>
        /// For these two the text differs from the field name ("SAVE_FILE", "DIAMONDS_FILE"); for
        /// every other key it matches the field name exactly. The string, not the field name, is
        /// the stored name, so renaming a field changes nothing saved, but editing a string leaves
        /// data saved under the old text behind.
        /// </summary>
        public static readonly SaveKeys SAVE_FILE_NAME = new SaveKeys("SAVE_FILE");
        public static readonly SaveKeys SAVE_DIAMONDS_FILE_NAME = new SaveKeys("DIAMONDS_FILE");
        public static readonly SaveKeys DIAMONDS_BOUGHT = new SaveKeys("DIAMONDS_BOUGHT");
        public static readonly SaveKeys HAS_RESTORED_PURCHASES = new SaveKeys("HAS_RESTORED_PURCHASES");
        public static readonly SaveKeys COINS = new SaveKeys("COINS");
        public static readonly SaveKeys DIAMONDS = new SaveKeys("DIAMONDS");
        public static readonly SaveKeys CURRENT_ROOM = new SaveKeys("CURRENT_ROOM");
        public static readonly SaveKeys UNLOCKED_ROOMS = new SaveKeys("UNLOCKED_ROOMS");
        public static readonly SaveKeys BABY_CONTAINERS = new SaveKeys("BABY_CONTAINERS");
        public static readonly SaveKeys UNLOCKED_PLANETS = new SaveKeys("UNLOCKED_PLANETS");
        public static readonly SaveKeys UNLOCKED_MONKEYS = new SaveKeys("UNLOCKED_MONKEYS");
        public static readonly SaveKeys FINISHED_TUTORIAL_INDEX = new SaveKeys("FINISHED_TUTORIAL_INDEX");
        public static readonly SaveKeys MAX_MONKEY_ORDER = new SaveKeys("MAX_MONKEY_ORDER");
        public static readonly SaveKeys TOTAL_MONKEYS_DISCOVERED = new SaveKeys("TOTAL_MONKEYS_DISCOVERED");
        public static readonly SaveKeys FLYING_MONKEYS_CATCHED = new SaveKeys("FLYING_MONKEYS_CATCHED");
        public static readonly SaveKeys LOOTBOX_REMAINING_TIME = new SaveKeys("LOOTBOX_REMAINING_TIME");
        public static readonly SaveKeys DAILY_MISSION_REMAINING_TIME = new SaveKeys("DAILY_MISSION_REMAINING_TIME");
        public static readonly SaveKeys CURRENT_DAILY_REWARD = new SaveKeys("CURRENT_DAILY_REWARD");
        public static readonly SaveKeys PURCHASED_MONKEYS = new SaveKeys("PURCHASED_MONKEYS");
        public static readonly SaveKeys PURCHASED_UPGRADES = new SaveKeys("PURCHASED_UPGRADES");
        public static readonly SaveKeys MONKEY_ITEM = new SaveKeys("MONKEY_ITEM");
        public static readonly SaveKeys POWERUP_ITEM = new SaveKeys("POWERUP_ITEM");
        public static readonly SaveKeys LAUNCHED_ROCKETS = new SaveKeys("LAUNCHED_ROCKETS");
        public static readonly SaveKeys MUSIC_SAVED = new SaveKeys("MUSIC_SAVED");
        public static readonly SaveKeys FX_SAVED = new SaveKeys("FX_SAVED");
        public static readonly SaveKeys LANGUAGED_SAVED = new SaveKeys("LANGUAGED_SAVED");
        public static readonly SaveKeys ABSOLUTE_START_PLAY_TIME = new SaveKeys("ABSOLUTE_START_PLAY_TIME");
        public static readonly SaveKeys GAME_LAST_CLOSED_TIME = new SaveKeys("GAME_LAST_CLOSED_TIME");
        public static readonly SaveKeys LAST_LOOT_BOX_USED_TIME = new SaveKeys("LAST_LOOT_BOX_USED_TIME");

        /// <summary>
        /// Readonly and set only in the constructor, so a key's text never changes after the class
        /// is initialized.
        /// </summary>
        public readonly string Value;

        /// <summary>
        /// Private, so the static fields above are the only instances that can exist.
        /// </summary>
        private SaveKeys(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Some keys are appended to the path without .Value, so the text must be the same.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}

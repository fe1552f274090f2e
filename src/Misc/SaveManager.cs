/*
 * Persists the game's progress, currency, settings and purchase records through the ES2 save
 * library, with a Save and a Load method for each value. Most values are tags in one encrypted
 * main file whose path GetFileNameAndSettings builds; the bought-diamond total lives in a separate
 * encrypted file built by GetDiamondsFileNameAndSettings. The tag Load methods check ES2.Exists
 * first and otherwise return a fixed default, so missing data reads as a new game. The monkey and
 * power-up item lists are loaded whole, changed in memory and written back whole by each update
 * method.
 */
using System.Collections.Generic;
using Misc.Singletons;
using Save;
using UnityEngine;

namespace Misc
{
    /// <summary>
    /// Derives from PersistentSingleton, and the other classes reach it as
    /// PersistentSingleton&lt;SaveManager&gt;.Instance.
    /// </summary>
    public class SaveManager : PersistentSingleton<SaveManager>
    {
        /// <summary>
        /// Password for the main save file; everything already saved was encrypted with it, so
        /// loading needs the same value.
        /// </summary>
        const string PASSWORD = "SAVE_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Password for the separate bought-diamonds file, kept apart from the main file's
        /// password.
        /// </summary>
        const string DIAMOND_PASSWORD = "DIAMOND_PASSWORD_PLACEHOLDER";

        public  bool FileExistsInPath(string path)
        {
            // The file name is appended directly, so path must already end with a separator.
            if (ES2.Exists(path+"SAVE_FILE.bytes"))
            {
                return true;
            }  
            else
            {
                return false;
            } 
        }

        public void GetAllFilesInFolder(string path)
        {
            // Create 2 files/tags, 1 is in default directory and the other is in the path directory
            ES2.Save<int>(123, "myFile.txt?tag=myTag");
            // Writes one tag into a file under path, so the listing of path below has at least
            // that file.
            ES2.Save<int>(321, path + "myFile2.txt?tag=myTag");
            
            // Get an array of all files in the path directory
            string[] files = ES2.GetFiles(path);

            // Get an array of all files in the default directory
            string[] filesInDefaultDir = ES2.GetFiles(Application.persistentDataPath+"/");

            for (int i = 0; i < files.Length; i++)
            {
            }
            for (int i = 0; i < filesInDefaultDir.Length; i++)
            {
            }
        }

        public bool PathExists(string path)
        {
            if (ES2.Exists(path))
            {
                return true;
            }  
            else
            {
                return false;
            } 
        }

        public bool DefaultPathExists()
        {
            // Checks the bare main file path, with no settings or tag, so any saved value at all
            // makes this true.
            if (ES2.Exists(GetFileName()))
            {
                return true;
            }  
            else
            {
                return false;
            } 
        }
        
        public void RenameDefaultDataPath(string oldDataPath)
        {
            // Strips the persistentDataPath prefix from the default file name and puts oldDataPath
            // in front: with persistentDataPath "/data", "/data/<folder>/<name>.bytes" becomes
            // "/old/<folder>/<name>.bytes" for oldDataPath "/old". oldDataPath therefore should
            // not end with a slash.
            ES2.Rename(oldDataPath+GetFileName().Substring(Application.persistentDataPath.Length),GetFileName());
        }
        
        private string GetFileNameAndSettings()
        {
            // Callers append a key name after "tag=", so each value is a separate encrypted tag
            // inside the same file.
            return GetFileName() + "?encrypt=true&password=" + PASSWORD + "&tag=";
        }

        private string GetFileName()
        {
            // ClearAllData deletes this exact path, and the tag methods all build on it.
            return Application.persistentDataPath + "/MonkeynautsSave/" + Constants.SaveKeys.SAVE_FILE_NAME.Value + ".bytes";
        }
        //
        // Diamonds
        //
        private string GetDiamondsFileName()
        {
            // Unlike GetFileName, no persistentDataPath or subfolder is put in front of this name.
            return Constants.SaveKeys.SAVE_DIAMONDS_FILE_NAME.Value + ".bytes";
        }

        private string GetDiamondsFileNameAndSettings()
        {
            // Uses its own password, so this file is unaffected by changes to the main file's
            // password.
            return GetDiamondsFileName() + "?encrypt=true&password=" + DIAMOND_PASSWORD + "&tag=";
        }
        
        public void SaveBoughtDiamonds(decimal diamondsBought)
        {
            // Keeps a running total: if 160 are saved with 70 already stored, 230 is written. A
            // missing tag counts as 0.
            decimal totalBought = LoadBoughtDiamonds() + diamondsBought;
            // Written to the diamonds file, not the main one, so ClearAllData leaves this total in
            // place.
            ES2.Save<decimal>(totalBought, GetDiamondsFileNameAndSettings() + Constants.SaveKeys.DIAMONDS_BOUGHT.Value);
            // Every purchase also triggers the cloud copy of the bought-diamond total.
            GameCentersManager.instance.SaveDiamondsBoughtToCloud();
        }

        public decimal LoadBoughtDiamonds()
        {
            decimal diamondsBought = 0;

            if (ES2.Exists(GetDiamondsFileNameAndSettings() + Constants.SaveKeys.DIAMONDS_BOUGHT.Value))
            {
                diamondsBought = ES2.Load<decimal>(GetDiamondsFileNameAndSettings() + Constants.SaveKeys.DIAMONDS_BOUGHT.Value);
            }

            return diamondsBought;
        }

        public bool HasDiamondBoughtFile()
        {
            // Checks the diamonds file path with settings and an empty tag, not the
            // DIAMONDS_BOUGHT tag that LoadBoughtDiamonds reads.
            return ES2.Exists(GetDiamondsFileNameAndSettings());
        }
        
        public void SaveBoughtDiamondsFile(byte[] bytes)
        {
            // Overwrites the whole diamonds file with the given bytes, such as those from
            // LoadBoughtDiamondsFile, replacing the local total.
            ES2.SaveRaw(bytes, GetDiamondsFileNameAndSettings());

            //Load new diamonds
            PersistentSingleton<InGame.GameManager>.Instance.UpdateDiamonds(LoadBoughtDiamonds());
            
            // After the restored total is read back and handed to GameManager as a whole amount,
            // the main file records that purchases were restored.
            SaveHasRestoredPurchases();
        }

        public byte[] LoadBoughtDiamondsFile()
        {
            return ES2.LoadRaw(GetDiamondsFileNameAndSettings());
        }
        
        public void SaveHasRestoredPurchases()
        {
            // Stored in the main file, unlike the diamond total it refers to, so ClearAllData
            // resets this flag.
            ES2.Save<bool>(true, GetFileNameAndSettings() + Constants.SaveKeys.HAS_RESTORED_PURCHASES.Value);
        }
        
        public bool LoadHasRestoredPurchases()
        {
            bool value = false;
            
            // Missing tag reads as false: purchases not yet restored.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.HAS_RESTORED_PURCHASES.Value))
            {
                value = ES2.Load<bool>(GetFileNameAndSettings() + Constants.SaveKeys.HAS_RESTORED_PURCHASES.Value);
            }

            return value;
        }

        //
        // COMMON
        //
        public void SaveCoins(decimal coins)
        {
            ES2.Save<decimal>(coins, GetFileNameAndSettings() + Constants.SaveKeys.COINS.Value);
        }

        public decimal LoadCoins()
        {
            // A save with no coins tag starts the player with 3000 coins; an explicitly saved 0
            // still loads as 0.
            decimal coins = 3000;

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.COINS.Value))
            {
                coins = ES2.Load<decimal>(GetFileNameAndSettings() + Constants.SaveKeys.COINS.Value);
            }

            return coins;
        }

        public void SaveDiamonds(decimal diamonds)
        {
            // The spendable balance lives in the main file, separate from the cumulative bought
            // total in the diamonds file.
            ES2.Save<decimal>(diamonds, GetFileNameAndSettings() + Constants.SaveKeys.DIAMONDS.Value);
        }

        public decimal LoadDiamonds()
        {
            decimal diamonds = 0;

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.DIAMONDS.Value))
            {
                diamonds = ES2.Load<decimal>(GetFileNameAndSettings() + Constants.SaveKeys.DIAMONDS.Value);
            }

            return diamonds;
        }

        public void SaveCurrentRoomIndex(int index)
        {
            ES2.Save<int>(index, GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_ROOM.Value);
        }

        public int LoadCurrentRoomIndex()
        {
            int index = 0;

            // No saved room means index 0, the first room.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_ROOM.Value))
            {
                index = ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_ROOM.Value);
            }

            return index;
        }

        /// <summary>
        /// Rooms
        /// Saves the unlocked rooms
        /// </summary>
        /// <param name="unlockedRooms"></param>
        public void SaveRooms(UnlockedRooms unlockedRooms)
        {
            ES2.Save<UnlockedRooms>(unlockedRooms, GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_ROOMS.Value);
        }

        public UnlockedRooms LoadUnlockedRooms()
        {
            // When nothing is saved, the result is a freshly built UnlockedRooms rather than null.
            UnlockedRooms newUnlockedRooms = new UnlockedRooms();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_ROOMS.Value))
            {
                newUnlockedRooms = ES2.Load<UnlockedRooms>(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_ROOMS.Value);
            }

            return newUnlockedRooms;
        }
        //
        // Containers
        //
        public void SaveContainersRoom1(List<BabyMonkeyContainer> containers)
        {
            // The element type is the generic argument, so this writes a list, and it must be read
            // back with LoadList, not Load.
            ES2.Save<BabyMonkeyContainer>(containers, GetFileNameAndSettings() + Constants.SaveKeys.BABY_CONTAINERS.Value);
        }

        public List<BabyMonkeyContainer> LoadContainersRoom1()
        {
            List<BabyMonkeyContainer> containers = new List<BabyMonkeyContainer>();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.BABY_CONTAINERS.Value))
            {
                // An empty list, not null, is returned when the tag is absent.
                containers = ES2.LoadList<BabyMonkeyContainer>(GetFileNameAndSettings() + Constants.SaveKeys.BABY_CONTAINERS.Value);
            }

            return containers;
        }

        /// <summary>
        /// Planets
        /// Saves the list of unlocked planets
        /// </summary>
        /// <param name="unlockedPlanets"></param>
        public void SavePlanets(UnlockedPlanets unlockedPlanets)
        {
            ES2.Save<UnlockedPlanets>(unlockedPlanets, GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_PLANETS.Value);
        }

        public UnlockedPlanets LoadUnlockedPlanets()
        {
            // Absent data gives a new, default UnlockedPlanets object.
            UnlockedPlanets newUnlockedPlanets = new UnlockedPlanets();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_PLANETS.Value))
            {
                newUnlockedPlanets = ES2.Load<UnlockedPlanets>(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_PLANETS.Value);
            }

            return newUnlockedPlanets;
        }

        /// <summary>
        /// Monkeys
        /// Saves the unlocked monkeys
        /// </summary>
        /// <param name="unlockedMonkeys"></param>
        public void SaveUnlockedMonkeys(UnlockedMonkeys unlockedMonkeys)
        {
            ES2.Save<UnlockedMonkeys>(unlockedMonkeys, GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_MONKEYS.Value);
        }

        public UnlockedMonkeys LoadUnlockedMonkeys()
        {
            // Absent data gives a new, default UnlockedMonkeys object.
            UnlockedMonkeys newUnlockedMonkeys = new UnlockedMonkeys();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_MONKEYS.Value))
            {
                newUnlockedMonkeys = ES2.Load<UnlockedMonkeys>(GetFileNameAndSettings() + Constants.SaveKeys.UNLOCKED_MONKEYS.Value);
            }

            return newUnlockedMonkeys;
        }

        public void SaveFinishedTutorialIndex(int index)
        {
            ES2.Save<int>(index, GetFileNameAndSettings() + Constants.SaveKeys.FINISHED_TUTORIAL_INDEX.Value);
        }

        public int LoadFinishedTutorialIndex()
        {
            // Returns -1 when no tag exists, which marks that no tutorial step has been finished.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.FINISHED_TUTORIAL_INDEX.Value))
            {
                return ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.FINISHED_TUTORIAL_INDEX.Value);
            }

            // Has not finished tutorial
            return -1;
        }

        public void SaveMaxOrderOfMonkey(int monkeyOrder)
        {
            // Only raises the stored maximum: with 3 stored, 2 writes nothing and 5 writes 5. With
            // no tag the load gives 1, so passing 1 writes nothing either.
            int lastMaxOrder = LoadMaxOrderOfMonkey();
            if (monkeyOrder > lastMaxOrder)
            {
                ES2.Save<int>(monkeyOrder, GetFileNameAndSettings() + Constants.SaveKeys.MAX_MONKEY_ORDER.Value);    
            }
        }

        public int LoadMaxOrderOfMonkey()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.MAX_MONKEY_ORDER.Value))
            {
                return ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.MAX_MONKEY_ORDER.Value);
            }

            // Default maximum order is 1, not 0.
            return 1;
        }
        
        public void UpdateTotalMonkeysDiscovered(int totalMonkeys)
        {
            // Overwrites the count as given; unlike SaveMaxOrderOfMonkey it does not compare with
            // the stored value.
            ES2.Save<int>(totalMonkeys, GetFileNameAndSettings() + Constants.SaveKeys.TOTAL_MONKEYS_DISCOVERED.Value);
        }

        public int LoadTotalMonkeysDiscovered()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.TOTAL_MONKEYS_DISCOVERED.Value))
            {
                return ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.TOTAL_MONKEYS_DISCOVERED.Value);
            }

            return 0;
        }

        public void SaveFlyingMonkeysCatched(int flyingMonkeysCatched)
        {
            ES2.Save<int>(flyingMonkeysCatched, GetFileNameAndSettings() + Constants.SaveKeys.FLYING_MONKEYS_CATCHED.Value);
        }

        public int LoadFlyingMonkeysCatched()
        {
            int monkeysCatched = 0;

            // Missing tag reads as zero monkeys caught.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.FLYING_MONKEYS_CATCHED.Value))
            {
                monkeysCatched = ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.FLYING_MONKEYS_CATCHED.Value);
            }

            return monkeysCatched;
        }

        public void SaveRemainingTimeForLootBox(float remaininTime)
        {
            // Stored as a float in whatever time unit the caller passes; 0 is returned when
            // absent.
            ES2.Save<float>(remaininTime, GetFileNameAndSettings() + Constants.SaveKeys.LOOTBOX_REMAINING_TIME.Value);
        }

        public float LoadRemainigTimeForLootBox()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.LOOTBOX_REMAINING_TIME.Value))
            {
                return ES2.Load<float>(GetFileNameAndSettings() + Constants.SaveKeys.LOOTBOX_REMAINING_TIME.Value);
            }

            return 0f;
        }

        public void SaveRemainingTimeForDailyReward(float remainingTime)
        {
            // Saved under the DAILY_MISSION_REMAINING_TIME key, which
            // LoadRemainingTimeForDailyReward reads back.
            ES2.Save<float>(remainingTime, GetFileNameAndSettings() + Constants.SaveKeys.DAILY_MISSION_REMAINING_TIME.Value);
        }
        
        public float LoadRemainingTimeForDailyReward()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.DAILY_MISSION_REMAINING_TIME.Value))
            {
                return ES2.Load<float>(GetFileNameAndSettings() + Constants.SaveKeys.DAILY_MISSION_REMAINING_TIME.Value);
            }

            return 0f;
        }

        public void SaveDailyMission(DailyRewardStructure dailyMission)
        {
            ES2.Save<DailyRewardStructure>(dailyMission, GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_DAILY_REWARD.Value);
        }

        public DailyRewardStructure LoadDailyMissionMonkeys()
        {
            // Reads the CURRENT_DAILY_REWARD tag that SaveDailyMission writes; a new
            // DailyRewardStructure is returned when it is absent.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_DAILY_REWARD.Value))
            {
                return ES2.Load<DailyRewardStructure>(GetFileNameAndSettings() + Constants.SaveKeys.CURRENT_DAILY_REWARD.Value);
            }

            return new DailyRewardStructure();
        }

        public void SaveAbsoluteStartPlayTime(System.DateTime absoluteStartPlayTime)
        {
            // DateTime is stored as the 64-bit value from ToBinary, and FromBinary restores it
            // along with its Kind.
            ES2.Save<System.Int64>(absoluteStartPlayTime.ToBinary(), GetFileNameAndSettings() + Constants.SaveKeys.ABSOLUTE_START_PLAY_TIME);
        }
        public System.DateTime LoadAbsoluteStartPlayTime()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.ABSOLUTE_START_PLAY_TIME))
            {
                var value = ES2.Load<System.Int64>(GetFileNameAndSettings() + Constants.SaveKeys.ABSOLUTE_START_PLAY_TIME);
                return System.DateTime.FromBinary(value);
            }

            // The first load with no saved value stamps the current time, so later loads return
            // that stored start time.
            SaveAbsoluteStartPlayTime(System.DateTime.Now);
            return System.DateTime.Now;
        }
        public void SaveGameLastClosedTime(System.DateTime gameLastClosedTime)
        {
            ES2.Save<System.Int64>(gameLastClosedTime.ToBinary(), GetFileNameAndSettings() + Constants.SaveKeys.GAME_LAST_CLOSED_TIME);
        }

        public System.DateTime LoadGameLastClosedTime()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.GAME_LAST_CLOSED_TIME))
            {
                var value = ES2.Load<System.Int64>(GetFileNameAndSettings() + Constants.SaveKeys.GAME_LAST_CLOSED_TIME);
                return System.DateTime.FromBinary(value);
            }
            // With no saved close time this returns the current time, so a gap measured from it
            // comes out about zero.
            return System.DateTime.Now;
        }

        public void SaveLastLootBoxUsedTime(System.DateTime lastLootBoxUsedTime)
        {
            ES2.Save<System.Int64>(lastLootBoxUsedTime.ToBinary(), GetFileNameAndSettings() + Constants.SaveKeys.LAST_LOOT_BOX_USED_TIME);
        }

        public System.DateTime LoadLastLootBoxUsedTime()
        {
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.LAST_LOOT_BOX_USED_TIME))
            {
                var value = ES2.Load<System.Int64>(GetFileNameAndSettings() + Constants.SaveKeys.LAST_LOOT_BOX_USED_TIME);
                return System.DateTime.FromBinary(value);
            }
            // With no saved time the current time is returned, and nothing is written.
            return System.DateTime.Now;
        }

        public void SavePurchasedMonkeys(PurchasedMonkeys purchasedMonkeys)
        {
            ES2.Save<PurchasedMonkeys>(purchasedMonkeys, GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_MONKEYS.Value);
        }

        public PurchasedMonkeys LoadPurchasedMonkeys()
        {
            // Absent data gives a new, default PurchasedMonkeys object.
            PurchasedMonkeys newPurchasedMonkeys = new PurchasedMonkeys();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_MONKEYS.Value))
            {
                newPurchasedMonkeys = ES2.Load<PurchasedMonkeys>(GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_MONKEYS.Value);
            }

            return newPurchasedMonkeys;
        }

        public void SavePurchasedUpgrades(List<string> purchasedUpgrades)
        {
            // Saved as a list of strings; LoadPurchasedUpgrades reads it back with LoadList, or
            // returns an empty list.
            ES2.Save<string>(purchasedUpgrades, GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_UPGRADES.Value);
        }

        public List<string> LoadPurchasedUpgrades()
        {
            List<string> purchasedUpgrades = new List<string>();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_UPGRADES.Value))
            {
                purchasedUpgrades = ES2.LoadList<string>(GetFileNameAndSettings() + Constants.SaveKeys.PURCHASED_UPGRADES.Value);
            }

            return purchasedUpgrades;
        }

        public void InitMonkeyItems(List<MonkeyItemSO> availableMonkeyItems)
        {
            // Seeds the list only when no monkey item tag exists, so stored prices are never reset
            // by later calls.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.MONKEY_ITEM.Value))
            {
                return;
            }

            List<MonkeyItem> monkeyItems = new List<MonkeyItem>();

            foreach (var monkeyItemSO in availableMonkeyItems)
            {
                MonkeyItem newMonkeyItem = new MonkeyItem();
                newMonkeyItem.id = monkeyItemSO.itemID;
                // The explicit double-to-decimal casts throw OverflowException for NaN, infinity
                // or values beyond decimal range in the asset.
                newMonkeyItem.currentPrice = (decimal)monkeyItemSO.basePrice;
                newMonkeyItem.currentXGrowth = (decimal)monkeyItemSO.baseXPrice;
                monkeyItems.Add(newMonkeyItem);
            }

            SaveMonkeyItemList(monkeyItems);
        }

        public void UpdateMonkeyItemPrice(int monkeyIndex, decimal newPrice, decimal newXGrowth)
        {
            // Works as an upsert: the first item with a matching id gets the new price and growth,
            // otherwise a new item is appended, then the whole list is written.
            List<MonkeyItem> monkeyItems = LoadMonkeyItemList();

            bool monkeyFound = false;

            foreach (var monkeyItem in monkeyItems)
            {
                if (monkeyItem.id == monkeyIndex)
                {
                    monkeyItem.currentPrice = newPrice;
                    monkeyItem.currentXGrowth = newXGrowth;
                    monkeyFound = true;
                    break;
                }
            }

            if (!monkeyFound)
            {
                MonkeyItem newMonkeyItem = new MonkeyItem();
                newMonkeyItem.id = monkeyIndex;
                newMonkeyItem.currentPrice = newPrice;
                newMonkeyItem.currentXGrowth = newXGrowth;
                monkeyItems.Add(newMonkeyItem);
            }

            SaveMonkeyItemList(monkeyItems);
        }

        public decimal GetMonkeyItemPrice(int monkeyItemIndex)
        {
            // Returns 0 when no item matches. The loop has no break, so if ids repeat, the last
            // match's price wins.
            decimal price = 0;

            var monkeyItemList = LoadMonkeyItemList();

            foreach (var monkeyItem in monkeyItemList)
            {
                if (monkeyItem.id == monkeyItemIndex)
                {
                    price = monkeyItem.currentPrice;
                }
            }

            return price;
        }

        public  List<MonkeyItem> LoadMonkeyItemList()
        {
            List<MonkeyItem> monkeyItems = new List<MonkeyItem>();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.MONKEY_ITEM.Value))
            {
                monkeyItems = ES2.LoadList<MonkeyItem>(GetFileNameAndSettings() + Constants.SaveKeys.MONKEY_ITEM.Value);
            }

            return monkeyItems;
        }

        public void SaveMonkeyItemList(List<MonkeyItem> monkeyList)
        {
            // Written as a list, with MonkeyItem as the element type; LoadMonkeyItemList reads it
            // with LoadList.
            ES2.Save<MonkeyItem>(monkeyList, GetFileNameAndSettings() + Constants.SaveKeys.MONKEY_ITEM.Value);
        }

        public MonkeyItem GetMonkeyItemById(int monkeyItemId)
        {
            List<MonkeyItem> monkeyItemsList = LoadMonkeyItemList();

            // Stays null when no id matches. The item comes from a fresh load, so changes to it
            // persist only through SaveMonkeyItemList.
            MonkeyItem monkeyItem = null;

            foreach (var item in monkeyItemsList)
            {
                if (item.id == monkeyItemId)
                {
                    monkeyItem = item;
                    break;
                }
            }

            return monkeyItem;
        }
        
        public void InitPowerUpItems(List<PowerUpItemSO> availablePowerUps)
        {
            // As with monkey items, seeding happens only once, while no power-up tag exists.
            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.POWERUP_ITEM.Value))
            {
                return;
            }

            List<PowerUpItem> powerUpItems = new List<PowerUpItem>();

            foreach (var powerUpItemSO in availablePowerUps)
            {
                PowerUpItem newPowerUpItem = new PowerUpItem();
                newPowerUpItem.id = powerUpItemSO.powerUpId;
                // New power-ups start at price level 0 for both currencies, with the asset's base
                // duration and spawn ratio and no remaining time.
                newPowerUpItem.currentCoinsLevelPrice = 0;
                newPowerUpItem.currentDiamondsLevelPrice = 0;
                newPowerUpItem.currentDuration = powerUpItemSO.baseDuration;
                newPowerUpItem.currentSpawnRatio = powerUpItemSO.baseSpawnRatio;
                newPowerUpItem.currentRemainingTime = 0;
                powerUpItems.Add(newPowerUpItem);
            }

            SavePowerUpItemList(powerUpItems);
        }

        /// <summary>
        /// Raises the price level of the currency spent; duration and spawn ratio change on every
        /// upgrade.
        /// </summary>
        public void UpdatePowerUpItemPrice(PowerUpItemSO powerUpItemSO, bool isCoinPrice)
        {
            // Loads the whole list, upgrades the matching entry or appends a new one, then writes
            // the list back.
            List<PowerUpItem> powerUpItems = LoadPowerUpItemList();

            bool powerUpFound = false;

            foreach (var powerUpItem in powerUpItems)
            {
                if (powerUpItem.id == powerUpItemSO.powerUpId)
                {
                    // Only the level of the currency used rises; coin and diamond levels are
                    // counted separately.
                    if (isCoinPrice)
                    {
                        powerUpItem.currentCoinsLevelPrice++;
                    }
                    else
                    {
                        powerUpItem.currentDiamondsLevelPrice++;
                    }
                    // Each upgrade adds increaseRatio to the duration (10 + 5 = 15) and lowers the
                    // spawn ratio by increaseSpawnRatio.
                    powerUpItem.currentDuration = powerUpItem.currentDuration + powerUpItemSO.increaseRatio;
                    powerUpItem.currentSpawnRatio = powerUpItem.currentSpawnRatio - powerUpItemSO.increaseSpawnRatio;
                    // The spawn ratio never drops below 4: 5 - 1.5 = 3.5 is stored as 4.0.
                    if (powerUpItem.currentSpawnRatio < 4)
                    {
                        powerUpItem.currentSpawnRatio = 4.0f;
                    }
                    powerUpFound = true;
                    break;
                }
            }

            if (!powerUpFound)
            {
                // A power-up missing from the list is appended with both price levels at 0 and the
                // type's default duration, spawn ratio and remaining time.
                PowerUpItem newPowerUpItem = new PowerUpItem();
                  newPowerUpItem.id = powerUpItemSO.powerUpId;
                  newPowerUpItem.currentCoinsLevelPrice = 0;
                newPowerUpItem.currentDiamondsLevelPrice = 0;
                powerUpItems.Add(newPowerUpItem);
            }

            SavePowerUpItemList(powerUpItems);
        }
        
        public void UpdateRemainingTimeOfPowerUp(int powerUpId, int timeRemaining)
        {
            List<PowerUpItem> powerUpItems = LoadPowerUpItemList();

            // Only the first entry with a matching id is changed; with no match, the list is saved
            // back unchanged.
            foreach (var powerUpItem in powerUpItems)
            {
                if (powerUpItem.id == powerUpId)
                {
                    powerUpItem.currentRemainingTime = timeRemaining;
                    break;
                }
            }
            
            SavePowerUpItemList(powerUpItems);
        }

        public int GetPowerUpRemainingTime(int powerUpId)
        {
            var powerUpList = LoadPowerUpItemList();

            // Returns 0 when the id is not in the saved list.
            int remainingTime = 0;

            foreach (var powerUpItem in powerUpList)
            {
                if (powerUpItem.id == powerUpId)
                {
                    remainingTime = powerUpItem.currentRemainingTime;
                    break;
                }
            }

            return remainingTime;
        }

        public List<PowerUpItem> LoadPowerUpItemList()
        {
            List<PowerUpItem> powerUpItems = new List<PowerUpItem>();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.POWERUP_ITEM.Value))
            {
                powerUpItems = ES2.LoadList<PowerUpItem>(GetFileNameAndSettings() + Constants.SaveKeys.POWERUP_ITEM.Value);
            }

            return powerUpItems;
        }

        public void SavePowerUpItemList(List<PowerUpItem> powerUpItemList)
        {
            ES2.Save<PowerUpItem>(powerUpItemList, GetFileNameAndSettings() + Constants.SaveKeys.POWERUP_ITEM.Value);
        }

        public PowerUpItem GetPowerUpItemById(int powerUpId)
        {
            List<PowerUpItem> powerUpItemsList = LoadPowerUpItemList();

            // Stays null when no id matches; edits to the returned item persist only through
            // SavePowerUpItemList.
            PowerUpItem powerUpItem = null;

            foreach (var item in powerUpItemsList)
            {
                if (item.id == powerUpId)
                {
                    powerUpItem = item;
                    break;
                }
            }

            return powerUpItem;
        }

        public void SaveLaunchedRockets(List<RocketStructure> launchedRockets)
        {
            // Saved as a RocketStructure list, to be read back with LoadList, which gives an empty
            // list when absent.
            ES2.Save<RocketStructure>(launchedRockets, GetFileNameAndSettings() + Constants.SaveKeys.LAUNCHED_ROCKETS.Value);
        }

        public List<RocketStructure> LoadLaunchedRockets()
        {
            List<RocketStructure> launchedRockets = new List<RocketStructure>();

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.LAUNCHED_ROCKETS.Value))
            {
                launchedRockets = ES2.LoadList<RocketStructure>(GetFileNameAndSettings() + Constants.SaveKeys.LAUNCHED_ROCKETS.Value);
            }

            return launchedRockets;
        }

        //
        // Settings
        //
        public void SaveMusic(bool musicEnabled)
        {
            ES2.Save<bool>(musicEnabled, GetFileNameAndSettings() + Constants.SaveKeys.MUSIC_SAVED.Value);
        }

        public bool LoadMusic()
        {
            // Music and FX both default to enabled until a value is saved.
            bool musicEnabled = true;

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.MUSIC_SAVED.Value))
            {
                musicEnabled = ES2.Load<bool>(GetFileNameAndSettings() + Constants.SaveKeys.MUSIC_SAVED.Value);
            }

            return musicEnabled;
        }

        public void SaveFX(bool fxEnabled)
        {
            ES2.Save<bool>(fxEnabled, GetFileNameAndSettings() + Constants.SaveKeys.FX_SAVED.Value);
        }

        public bool LoadFX()
        {
            bool fxEnabled = true;

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.FX_SAVED.Value))
            {
                fxEnabled = ES2.Load<bool>(GetFileNameAndSettings() + Constants.SaveKeys.FX_SAVED.Value);
            }

            return fxEnabled;
        }

        public void SaveLanguageIndex(int index)
        {
            ES2.Save<int>(index, GetFileNameAndSettings() + Constants.SaveKeys.LANGUAGED_SAVED.Value);
        }

        public int LoadLanguageIndex()
        {
            // Language index 0 is used until one is saved.
            int index = 0;

            if (ES2.Exists(GetFileNameAndSettings() + Constants.SaveKeys.LANGUAGED_SAVED.Value))
            {
                index = ES2.Load<int>(GetFileNameAndSettings() + Constants.SaveKeys.LANGUAGED_SAVED.Value);
            }

            return index;
        }

        //
        // Deletes all data
        //
        public void ClearAllData()
        {
            // Deletes only the main save file; the bought-diamonds file has a different path and
            // is kept.
            ES2.Delete(GetFileName());
        }
    }
}

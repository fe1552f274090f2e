/*
 * Tracks which room is shown, restores each room's unlock state and monkeys from the save at
 * start, and writes them back when the app pauses or quits. Moving between rooms saves the new
 * list position and sends rockets waiting in the bar to the new room. While running, a coroutine
 * adds the summed per-second income of unlocked rooms to the player's coins once a second. Other
 * classes use it to pull a monkey for a lock, to refill the current room from the previous room's
 * queue, and to look rooms up by their own index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraBehaviour;
using InGame.Monkey;
using Misc;
using Misc.Singletons;
using Save;
using UnityEngine;

namespace InGame.RoomLevel
{
    public class RoomsManager : PersistentSingleton<RoomsManager>
    {
        [Header("Room References")]
        public Room currentRoom;
        /// <summary>
        /// Rooms in display order. A room's list position is what gets saved as the current room,
        /// and Start also indexes this list by each saved room's index, so the two must agree.
        /// </summary>
        public List<Room> availableRooms;
        public int finalRoomIndex;
        /// <summary>
        /// Save data loaded in Start. SaveRoomReferences merges live room state into it, so saving
        /// needs Start to have run first.
        /// </summary>
        private Save.UnlockedRooms _unlockedRooms;
        /// <summary>
        /// One 1-second wait object, reused for every tick of the coin loop.
        /// </summary>
        private readonly WaitForSeconds _coinGenerationCooldown = new WaitForSeconds(1f);
        /// <summary>
        /// Handle of the coin coroutine. Nothing in this class sets it back to null, so the loop is
        /// started at most once.
        /// </summary>
        private Coroutine _coinGeneration;

        private void Start()
        {
            NotificationCenter.Instance.AddObserver(this, NotificationKeys.SpecialMonkeyFusion.ToString());

            currentRoom = availableRooms[SaveManager.Instance.LoadCurrentRoomIndex()];
            currentRoom.SetSelected(true);

            _unlockedRooms = SaveManager.Instance.LoadUnlockedRooms();

            UpdateLevelPosition();

            // With nothing saved, Start returns here and the coin loop is not started;
            // StartGeneratingCoins must then be called elsewhere, as TutorialBabyMonkeySpawner
            // does.
            if (_unlockedRooms.roomReferences.Count == 0) return;

            foreach (Save.Room room in _unlockedRooms.roomReferences)
            {
                // room.index is used as a list position here, so a saved index past the end of the
                // list throws.
                var availableRoom = availableRooms[room.index];
                availableRoom.isUnlocked = room.isUnlocked;
                availableRoom.unlockedMaxMonkeyOrder = room.unlockedMaxMonkeyOrder;

                foreach (var monkey in room.monkeyReferences)
                {
                    // monkey stays null when MonkeyManager has no entry with that order.
                    availableRoom.monkeyReferences.Add(new MonkeyReference
                    {
                        amount = monkey.amount,
                        monkey =
                            MonkeyManager.Instance.monkeyList.FirstOrDefault(x => x.order == monkey.monkeyOrder),
                    });
                }

                availableRoom.GenerateSavedMonkeys();
            }

            StartGeneratingCoins();
        }

        /// <summary>
        /// Moves one room right, or left when goLeft is set. Past either end it does nothing except
        /// hide launched rockets; for example, with rooms 0..2 and the current room at 2, a right
        /// move leaves it at 2. Unlock state isn't checked here, and unlike the int overload this
        /// one doesn't change the rooms' selected flag.
        /// </summary>
        public void UpdateCurrentRoom(bool goLeft = false)
        {
            // First throws if currentRoom isn't in the list, so currentRoom must be one of
            // availableRooms.
            var currentRoomIndex = availableRooms.IndexOf(availableRooms.First(x => x == currentRoom));

            // Launched rockets are hidden before the switch; rockets still waiting are then sent
            // on to the new room's index.
            RocketsManager.Instance.HideLaunchedRocketsInBar();

            if (goLeft)
            {
                if (currentRoomIndex - 1 >= 0)
                {
                    currentRoom = availableRooms[currentRoomIndex - 1];
                    SaveManager.Instance.SaveCurrentRoomIndex((currentRoomIndex - 1));

                    BarManager.instance.ShowPlanetBar();
                    
                    // Set receiving rockets in the next room
                    RocketsManager.Instance.SendExistingRocketsInBar(currentRoom.index);
                }

                return;
            }

            if (currentRoomIndex + 1 < availableRooms.Count)
            {
                currentRoom = availableRooms[currentRoomIndex + 1];
                SaveManager.Instance.SaveCurrentRoomIndex((currentRoomIndex + 1));
                
                BarManager.instance.ShowPlanetBar();
                
                // Set receiving rockets in the next room
                RocketsManager.Instance.SendExistingRocketsInBar(currentRoom.index);
            }
        }

        /// <summary>
        /// Jumps straight to a list position: deselects the old room, selects the new one, saves
        /// the position and hands the bar rockets on. newRoomIndex must lie within availableRooms.
        /// </summary>
        public void UpdateCurrentRoom(int newRoomIndex)
        {
            var currentRoomIndex = availableRooms.IndexOf(availableRooms.First(x => x == currentRoom));

            RocketsManager.Instance.HideLaunchedRocketsInBar();

            if (currentRoom != null)
            {
            currentRoom.SetSelected(false);
            }

            currentRoom = availableRooms[newRoomIndex];
            currentRoom.SetSelected(true);
            SaveManager.Instance.SaveCurrentRoomIndex(newRoomIndex);

            BarManager.instance.ShowPlanetBar();

            // Set receiving rockets in the next room
            RocketsManager.Instance.SendExistingRocketsInBar(currentRoom.index);
        }

        /// <summary>
        /// True only when a room exists to the right in the list and that room is unlocked; at the
        /// last room it is false.
        /// </summary>
        public bool CanMoveToNextRoom()
        {
            var currentRoomIndex = availableRooms.IndexOf(availableRooms.First(x => x == currentRoom));

            if (currentRoomIndex + 1 < availableRooms.Count)
            {
                return availableRooms[currentRoomIndex + 1].isUnlocked;
            }

            return false;
        }

        /// <summary>
        /// Starts the coin loop once; a call while it runs leaves it as it is.
        /// </summary>
        public void StartGeneratingCoins()
        {
            if (_coinGeneration == null)
            {
                _coinGeneration = StartCoroutine(GenerateCoins());
            }
        }

        /// <summary>
        /// Waits one second, then every second sums CoinsPerSecond over unlocked rooms and shows
        /// that rate, even when it is zero. A positive total is added to the coins, doubled while
        /// the happy monkey modifier is on, and each active MonkeyBehaviour found emits a coin
        /// particle. Example: unlocked rooms earning 3.5 and 1.5 give 5, or 10 with the modifier.
        /// </summary>
        private IEnumerator GenerateCoins()
        {
            yield return _coinGenerationCooldown;

            while (true)
            {
                decimal coins = (decimal)availableRooms.Where(x => x.isUnlocked).Sum(room => room.CoinsPerSecond);

                TextManager.Instance.UpdateCoinsPerSec(coins);

                if (coins > 0)
                {
                    decimal modifier = 1;
                    if (ModifiersControl.instance.IsHappyMonkeyActive())
                    {
                        modifier = 2;
                    }

                    GameManager.Instance.UpdateCoins(coins * modifier);
                    
                    var monkeys = FindObjectsOfType<MonkeyBehaviour>();
                    foreach (var monkey in monkeys)
                    {
                        monkey.GenerateCoinParticle();
                    }
                }

                yield return _coinGenerationCooldown;
            }
        }

        /// <summary>
        /// Saves rooms and room-one containers when the app goes to the background; resuming saves
        /// nothing.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            Debug.Log("OnApplicaiton pause, isPaused?: " + isPaused + ", SAve room references and save container references");
            if (!isPaused)
            {
                return;
            }

            SaveRoomReferences();
            SaveContainerReferences();
        }
        
        private void OnApplicationQuit()
        {
            Debug.Log("OnApplicaiton quit, SAve room references and save container references");
            
            SaveRoomReferences();
            SaveContainerReferences();
        }

        /// <summary>
        /// Its name matches the SpecialMonkeyFusion key observed in Start. It creates a rocket for
        /// the save index of the current room's planet structure.
        /// </summary>
        private void SpecialMonkeyFusion()
        {
            RocketsManager.Instance.CreateNewRocket(currentRoom.referencedPlanet.structure.saveReference.index);
        }

        /// <summary>
        /// Takes one monkey of the given order from the first room, in list order, that holds at
        /// least one, posts OnMonkeyProvided and returns true. When no room has one, it changes
        /// nothing and returns false.
        /// </summary>
        public bool SearchAndRetrieveMonkeyForLock(int monkeyOrder)
        {
            foreach (var room in availableRooms)
            {
                var monkeyReferenced = room.monkeyReferences.FirstOrDefault(x =>
                    x.monkey.order == monkeyOrder && x.amount > 0);

                if (monkeyReferenced != null)
                {
                    room.UpdateMonkeyReference(monkeyOrder, -1);
                    NotificationCenter.Instance.PostNotification(this, NotificationKeys.OnMonkeyProvided.ToString());

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the saved entry of each room, matched by room.index, or adds one for a room not
        /// yet saved, then writes the whole set.
        /// </summary>
        private void SaveRoomReferences()
        {
            foreach (var room in availableRooms)
            {
                var savedRoom = _unlockedRooms.roomReferences.FirstOrDefault(x => x.index == room.index);

                if (savedRoom == null)
                {
                    _unlockedRooms.roomReferences.Add(new Save.Room
                    {
                        monkeyReferences = room.GetMonkeyReferencesForSave(),
                        index = room.index,
                        isUnlocked = room.isUnlocked,
                        unlockedMaxMonkeyOrder = room.unlockedMaxMonkeyOrder,
                        referencedPlanetIsUnlocked = room.referencedPlanet.isUnlocked
                    });
                }
                else
                {
                    savedRoom.monkeyReferences = room.GetMonkeyReferencesForSave();
                    savedRoom.isUnlocked = room.isUnlocked;
                    savedRoom.unlockedMaxMonkeyOrder = room.unlockedMaxMonkeyOrder;
                    savedRoom.referencedPlanetIsUnlocked = room.referencedPlanet.isUnlocked;
                }
            }

            SaveManager.Instance.SaveRooms(_unlockedRooms);
        }

        /// <summary>
        /// Only the first room in the list has its containers saved.
        /// </summary>
        private void SaveContainerReferences()
        {
            var roomOne = availableRooms[0];

            SaveManager.Instance.SaveContainersRoom1(roomOne.containerReference);
        }

        public void OpenPlanetPopUp()
        {
            currentRoom.referencedPlanet.ShowPopUp();
        }

        /// <summary>
        /// Matches a room's own index field, not its list position, and returns the first match or
        /// null.
        /// </summary>
        public Room GetRoomByIndex(int roomIndex)
        {
            Room retRoom = null;
            
            foreach (var room in availableRooms)
            {
                if (room.index == roomIndex)
                {
                    retRoom = room;
                    break;
                }
            }

            return retRoom;
        }

        /// <summary>
        /// Rooms without a BabyMonkeySpawner component are skipped.
        /// </summary>
        public void UpdateRoomsSpawnRatio(float spawnTime)
        {
            foreach (var room in availableRooms)
            {
                var spawner = room.gameObject.GetComponent<BabyMonkeySpawner>();
                if (spawner != null)
                {
                    spawner.UpdateSpawnRatio(spawnTime);
                }
            }
        }

        /// <summary>
        /// Moves monkeys queued at the planet of the room whose index is one less into the current
        /// room, one monkey of the current room's minimum order each time, until the room is full
        /// or the queue is empty. Example: a queue of 3 with space for 2 creates 2 and leaves 1.
        /// Returns at once when no room has that index.
        /// </summary>
        public void CheckForSpaceInRooms()
        {
            int previousIndex = currentRoom.index - 1;

            Room room = GetRoomByIndex(previousIndex);

            if (room == null)
            {
                return;
            }

            while (!currentRoom.IsAtMaxCapacity())
            {
                if (room.referencedPlanet.structure.saveReference.queueMonkeys > 0)
                {
                    room.referencedPlanet.structure.saveReference.queueMonkeys--;
                    MonkeyManager.Instance.CreateMonkey(currentRoom.minMonkeyOrder);
                    currentRoom.UpdateMonkeyReference(currentRoom.minMonkeyOrder, 1);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Places each room at x = list position × RoomSeparation; with a separation of 20, the
        /// third room sits at x 40.
        /// </summary>
        private void UpdateLevelPosition()
        {
            var seperation = RoomMovement.Instance.RoomSeparation;
            for (short i = 0; i < availableRooms.Count; i++)
            {
                availableRooms[i].transform.position = new Vector3(i * seperation, 0, 0);
            }
        }
    }
}

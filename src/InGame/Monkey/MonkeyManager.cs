/*
 * Creates, counts and looks up monkeys for the rooms. Each monkey comes from an object pool, is
 * filled from the MonkeySO entry whose order matches, is placed in a room and is started. Unless
 * told otherwise, each creation raises the saved total of monkeys created and adds to the
 * per-order unlocked records. Those records are loaded in Start and saved when the application
 * pauses or quits; other code reads them through MonkeyIsAlreadyUnlocked and LastUnlockedMonkey.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Misc;
using Misc.Singletons;
using Misc.Poolers;
using InGame.RoomLevel;
using Save;

namespace InGame.Monkey
{
    public class MonkeyManager : Singleton<MonkeyManager>
    {

        public List<MonkeySO> monkeyList;
        public ObjectPooler _monkeyObjectPooler;
        public ObjectPooler _babyMonkeyContainerObjectPooler;
        /// <summary>
        /// Per-order records of created monkeys, loaded in Start; the list is in order of first
        /// creation.
        /// </summary>
        private UnlockedMonkeys _unlockedMonkeys;
        private int totalMonkeysDiscovered;
        /// <summary>
        /// Reused for every NewMonkeyUnlocked notification; each post overwrites monkeyOrder.
        /// </summary>
        private Hashtable _notificationData = new Hashtable();

        /// <summary>
        /// The setter changes only the in-memory count; IncreaseTotalMonkeysDiscovered is the path
        /// that also saves it.
        /// </summary>
        public int TotalMonkeysDiscovered
        {
            get
            {
                return totalMonkeysDiscovered;
            }
            set
            {
                totalMonkeysDiscovered = value;
            }
        }

        void Start()
        {
            _unlockedMonkeys = PersistentSingleton<Misc.SaveManager>.Instance.LoadUnlockedMonkeys();
            totalMonkeysDiscovered = PersistentSingleton<Misc.SaveManager>.Instance.LoadTotalMonkeysDiscovered();
        }
        /// <summary>
        /// Spawns the current room's lowest-order monkey at the room's centre if the room allows
        /// it, and counts it in the room.
        /// </summary>
        public void DebugCreateMonkey()
        {
            if (!CanCreateMonkey(RoomsManager.Instance.currentRoom.minMonkeyOrder, RoomsManager.Instance.currentRoom, false))
            {
                return;
            }
            CreateMonkey(RoomsManager.Instance.currentRoom.minMonkeyOrder);
            RoomsManager.Instance.currentRoom.UpdateMonkeyReference(RoomsManager.Instance.currentRoom.minMonkeyOrder, 1);
        }
        public void CreateMonkey(int order)
        {

            GenerateMonkey(order, RoomsManager.Instance.currentRoom, RoomsManager.Instance.currentRoom.LevelBounds.center);
        }

        public void CreateMonkey(int order, Vector3 position)
        {
            GenerateMonkey(order, RoomsManager.Instance.currentRoom, position);
        }

        public void CreateMonkey(int order, InGame.RoomLevel.Room room, bool ignoreCreateEvent = false)
        {
            GenerateMonkey(order, room, room.LevelBounds.center, ignoreCreateEvent);
        }

        /// <summary>
        /// Every CreateMonkey overload ends here. roomBounds is set before activation and
        /// StartBehaviour is called after it, because the coroutine needs an active object and its
        /// moves use those bounds.
        /// </summary>
        private void GenerateMonkey(int order, InGame.RoomLevel.Room room, Vector3 position, bool ignoreCreateEvent = false)
        {
            GameObject monkeyObj = _monkeyObjectPooler.GetPooledGameObject();
            // First throws if monkeyList has no entry with this order.
            monkeyObj.GetComponent<MonkeyBehaviour>().Init(monkeyList.First(x => x.order == order));
            monkeyObj.transform.position = position;
            monkeyObj.GetComponent<MonkeyBehaviour>().roomBounds = room.LevelBounds;
            monkeyObj.SetActive(true);
            monkeyObj.GetComponent<MonkeyBehaviour>().StartBehaviour();
            // Skipped when ignoreCreateEvent is true, so such monkeys change neither the saved
            // total nor the unlocked records.
            if (!ignoreCreateEvent)
            {
                IncreaseTotalMonkeysDiscovered();
                CheckUnlockedMonkey(order);
            }
        }

        public Vector3 CreateBabyMonkeyContainer(Bounds roomBounds)
        {
            GameObject container = _babyMonkeyContainerObjectPooler.GetPooledGameObject();
            // Random spot inside the room, sized by the container's sprite; the chosen position is
            // returned to the caller.
            container.transform.position = InGame.RoomLevel.RoomPositionUtils.PickRandomPositionInsideRoom(roomBounds, container.GetComponent<SpriteRenderer>().sprite.bounds.size);
            container.SetActive(true);
            return container.transform.position;
        }
        public void CreateBabyMonkeyContainer(Bounds roomBounds, Vector3 position)
        {
            GameObject container = _babyMonkeyContainerObjectPooler.GetPooledGameObject();
            container.transform.position = position;
            container.SetActive(true);
        }

        public bool CanCreateMonkey(int order, InGame.RoomLevel.Room room, bool isMerge = false)
        {
            // True only when order lies in the room's inclusive min–max range, the room has space
            // or this is a merge, and the pooler is set. For example, with a range of 1 to 5,
            // order 6 fails even for a merge.
            return (order >= room.minMonkeyOrder && order <= room.maxMonkeyOrder)
                && (!room.IsAtMaxCapacity() || isMerge) && _monkeyObjectPooler != null;
        }

        public void RemoveMonkey(int order)
        {
            // FindGameObjectsWithTag returns only active objects, so this deactivates the first
            // active monkey of this order, if any; the room space check runs either way.
            var monkeyToDelete = System.Array.Find(GameObject.FindGameObjectsWithTag("Monkey"), x => x.GetComponent<MonkeyBehaviour>().order == order);

            if (monkeyToDelete != null)
            {
                monkeyToDelete.SetActive(false);
            }
            
            PersistentSingleton<InGame.RoomLevel.RoomsManager>.Instance.CheckForSpaceInRooms();
        }

        private void CheckUnlockedMonkey(int order)
        {
            // The first creation of an order adds a record with amount 1 and posts
            // NewMonkeyUnlocked; later creations only raise amount.
            Save.Monkey mnk = _unlockedMonkeys.monkeyReferences.FirstOrDefault(x => x.monkeyOrder == order);
            if (mnk == null)
            {
                mnk = new Save.Monkey();
                mnk.monkeyOrder = order;
                mnk.amount = 1;
                if (!_unlockedMonkeys.monkeyReferences.Contains(mnk))
                {
                    _notificationData["monkeyOrder"] = order;
                    PersistentSingleton<NotificationCenter>.Instance.PostNotification(this, NotificationKeys.NewMonkeyUnlocked.ToString(), _notificationData);
                }
                _unlockedMonkeys.monkeyReferences.Add(mnk);
                return;
            }
            mnk.amount += 1;
        }
        public bool MonkeyIsAlreadyUnlocked(int order)
        {
            Save.Monkey mnk = _unlockedMonkeys.monkeyReferences.FirstOrDefault(x => x.monkeyOrder == order);
            if (mnk == null)
            {
                return false;
            }
            return true;
        }

        public MonkeySO GetMonkeyDataByOrder(int monkeyOrder)
        {
            MonkeySO _monkeySO;
            // Falls back to the first entry when no order matches; an empty list throws.
            _monkeySO = monkeyList[0];
            foreach (MonkeySO monkeySO in monkeyList)
            {
                if(monkeySO.order == monkeyOrder)
                {
                    _monkeySO = monkeySO;
                    break;
                }
            }
            return _monkeySO;
        }

        public Save.Monkey LastUnlockedMonkey
        {
            get
            {
                Save.Monkey mnk;
                if(_unlockedMonkeys.monkeyReferences.Count > 0)
                {
                    // The last record added, that is the most recent order created for the first
                    // time. An empty list yields an unsaved record with order 0 and amount 0.
                    mnk = _unlockedMonkeys.monkeyReferences.Last();
                }else
                {
                    mnk = new Save.Monkey();
                    mnk.monkeyOrder = 0;
                    mnk.amount = 0;
                }
                return mnk;
            }
        }

        void OnApplicationPause(bool isPaused)
        {
            // On mobile an app can be closed while paused without OnApplicationQuit running, so
            // saving here keeps the records.
            if (isPaused)
            {
                PersistentSingleton<Misc.SaveManager>.Instance.SaveUnlockedMonkeys(_unlockedMonkeys);
            }
        }
        void OnApplicationQuit()
        {
            PersistentSingleton<Misc.SaveManager>.Instance.SaveUnlockedMonkeys(_unlockedMonkeys);
        }
        private void IncreaseTotalMonkeysDiscovered()
        {
            totalMonkeysDiscovered++;
            // Each increment is saved at once, unlike the unlocked records.
            PersistentSingleton<Misc.SaveManager>.Instance.UpdateTotalMonkeysDiscovered(totalMonkeysDiscovered);
        }
    }
}

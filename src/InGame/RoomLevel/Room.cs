/*
 * Holds one room's monkey population as counts per monkey type plus a list of baby-monkey
 * containers, and creates, counts and saves them. Each creation path checks
 * MonkeyManager.CanCreateMonkey, asks it to build the monkey, then records it with
 * UpdateMonkeyReference, which keeps each count within 0 to 16. CurrentMonkeys adds monkeys and
 * containers together, so containers fill the same 16 slots. The room also listens for
 * NewMonkeyUnlocked to persist the highest monkey order reached.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using InGame.Monkey;
using InGame.Planets;
using Misc;
using Misc.Singletons;
using Save;

namespace InGame.RoomLevel
{
    /// <summary>
    /// Serialized pair of a monkey type and how many of it the room holds.
    /// </summary>
    [Serializable]
    public class MonkeyReference
    {
        public MonkeySO monkey;
        public int amount;
    }

    public class Room : MonoBehaviour
    {
        public Bounds _localBounds = new Bounds(Vector3.zero, Vector3.one * 10);

        public SpriteRenderer _levelSprite;

        public int index;
        public int minMonkeyOrder;
        public int maxMonkeyOrder;
        public bool isUnlocked;
        public PlanetBehaviour referencedPlanet;
        public bool unlockedMaxMonkeyOrder;
        public List<MonkeyReference> monkeyReferences = new List<MonkeyReference>();
        public List<BabyMonkeyContainer> containerReference = new List<BabyMonkeyContainer>();

        private const int MaxCapacity = 16;

        /// <summary>
        /// World-space bounds are the local box moved by the room's position, e.g. center (0,0,0)
        /// and size 10 on a room at (20,5,0) give center (20,5,0) with the same size.
        /// </summary>
        public Bounds LevelBounds => new Bounds(_localBounds.center + transform.position, _localBounds.size);


        void Start()
        {
            PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.NewMonkeyUnlocked.ToString());
        }

        private void NewMonkeyUnlocked(NotificationCenter.Notification aNotification)
        {
            // The notification data must carry a boxed int under monkeyOrder, or this cast throws.
            var monkeyOrder = (int)aNotification.data["monkeyOrder"];
            SaveManager.Instance.SaveMaxOrderOfMonkey(monkeyOrder);
            if (monkeyOrder == maxMonkeyOrder)
            {
                unlockedMaxMonkeyOrder = true;
                BarManager.instance.MovePlanetBar();
            }
        }

        public double CoinsPerSecond
        {
            get
            {
                double coinsPerSecond = 0;
                foreach (var reference in monkeyReferences)
                {
                    // Sums rate times count, e.g. 4 monkeys at 1.5 and 2 monkeys at 3 give 12.
                    coinsPerSecond += reference.monkey.coinsPerSecond * reference.amount;
                }
                return coinsPerSecond;
            }
        }

        public void SetSelected(bool selected)
        {
            // Order 1 draws the selected room's sprite above unselected ones left at 0.
            _levelSprite.sortingOrder = selected ? 1 : 0;
        }

        private void Update()
        {
            // Space spawns a max-order monkey only in the current room, so the other rooms ignore
            // the key.
            if (Input.GetKeyDown(KeyCode.Space) && PersistentSingleton<RoomsManager>.Instance.currentRoom == this)
            {
                if (!MonkeyManager.Instance.CanCreateMonkey(maxMonkeyOrder, this, false))
                {
                    return;
                }

                MonkeyManager.Instance.CreateMonkey(maxMonkeyOrder, this, false);
                UpdateMonkeyReference(maxMonkeyOrder, 1);
            }
        }

        public void CreateMonkeyCheat()
        {
            if (!MonkeyManager.Instance.CanCreateMonkey(maxMonkeyOrder, this, false))
            {
                return;
            }

            MonkeyManager.Instance.CreateMonkey(maxMonkeyOrder, this, false);
            UpdateMonkeyReference(maxMonkeyOrder, 1);
        }

        public void CreateMonkeyByOrder(int monkeyOrder)
        {
            if (!MonkeyManager.Instance.CanCreateMonkey(monkeyOrder, this, false))
            {
                return;
            }

            MonkeyManager.Instance.CreateMonkey(monkeyOrder, this, false);
            UpdateMonkeyReference(monkeyOrder, 1);
        }

        public bool IsAtMaxCapacity()
        {
            if (monkeyReferences != null)
            {
                // Containers count toward the limit too, since CurrentMonkeys includes them.
                return CurrentMonkeys() >= MaxCapacity;
            }

            return false;
        }

        public void GenerateSavedMonkeys()
        {
            if (monkeyReferences.Count == 0)
            {
                return;
            }

            foreach (var reference in monkeyReferences)
            {
                for (var i = 0; i < reference.amount; i++)
                {
                    // Passes true as the third argument, unlike the creation paths, and leaves the
                    // counts alone because the loaded references already hold them.
                    MonkeyManager.Instance.CreateMonkey(reference.monkey.order, this, true);
                }
            }
        }

        public void UpdateMonkeyReference(int order, int amount = 1)
        {
            var monkeyReference = monkeyReferences.FirstOrDefault(x => x.monkey.order == order);

            if (monkeyReference != null)
            {
                // Clamped to 0..16, e.g. 15 + 3 gives 16 and 2 - 2 gives 0, which drops the entry.
                monkeyReference.amount = Mathf.Clamp(monkeyReference.amount + amount, 0, MaxCapacity);

                if (monkeyReference.amount == 0)
                {
                    monkeyReferences.Remove(monkeyReference);
                }

                // Only removals trigger RoomsManager.CheckForSpaceInRooms.
                if (amount < 0)
                {
                    PersistentSingleton<RoomsManager>.Instance.CheckForSpaceInRooms();
                }
            }
            else
            {
                // With no entry yet, the type is looked up by order in MonkeyManager's list, and
                // an unknown order adds nothing.
                var monkeySo = MonkeyManager.Instance.monkeyList.FirstOrDefault(x => x.order == order);
                if (monkeySo != null)
                {
                    monkeyReferences.Add(new MonkeyReference {monkey = monkeySo, amount = Mathf.Clamp(amount, 0, MaxCapacity)});
                    if (amount < 0)
                    {
                        PersistentSingleton<RoomsManager>.Instance.CheckForSpaceInRooms();
                    }
                }
            }
        }

        public int CurrentMonkeys()
        {
            var result = 0;
            // Returns early for an empty room; the loop below would also give 0.
            if (monkeyReferences.Count == 0 && containerReference.Count == 0)
            {
                return result;
            }

            foreach (var reference in monkeyReferences)
            {
                result += reference.amount;
            }

            // Each container takes one slot.
            result += containerReference.Count;

            return result;
        }

        public List<Save.Monkey> GetMonkeyReferencesForSave()
        {
            // Flattens the references into order and amount pairs, the form the save data uses.
            var result = new List<Save.Monkey>();

            foreach (var reference in monkeyReferences)
            {
                result.Add(new Save.Monkey
                    {monkeyOrder = reference.monkey.order, amount = reference.amount});
            }

            return result;
        }
    }
}

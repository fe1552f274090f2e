/*
 * Spawns baby-monkey containers in a room on a timer once the Miracle of Life upgrade is owned.
 * Start loads the saved containers into the sibling Room's containerReference, recreates them,
 * then checks the upgrade level. Without the upgrade the component only registers for the purchase
 * notification. With it, a coroutine adds a container every spawnTime seconds while the room has
 * space, and each new container is appended to containerReference, which Room counts toward its
 * capacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InGame.Monkey;
using Misc;
using Misc.Singletons;
using Save;

namespace InGame.RoomLevel
{
    public class BabyMonkeySpawner : MonoBehaviour
    {
        public bool upgradePurchased;

        private const float DefaultSpawnTime = 8.5f;
        private float spawnTime = DefaultSpawnTime;

        private Room _room;

        private void Start()
        {
            _room = GetComponent<Room>();
            // Must be loaded before GenerateSavedContainers, which reads this list; the save call
            // used is the one for room 1.
            _room.containerReference = SaveManager.Instance.LoadContainersRoom1();
            GenerateSavedContainers();
            CheckForUpgradeAvailability();
        }

        private void CheckForUpgradeAvailability()
        {
            if (ModifiersControl.instance.GetMiracleOfLifeLevel() >= 1)
            {
                upgradePurchased = true;
            }
            
            if (upgradePurchased == false)
            {
                PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.BabyMonkeyMakerPurchased.ToString());
            }
            
            else
            {
                spawnTime = ModifiersControl.instance.GetMiracleOfLifeSpawnTime();
                // The string-based stop then start keeps a single spawn loop running, and each
                // restart begins with a full wait of the current spawnTime.
                StopCoroutine("SpawnBabyMonkey");
                StartCoroutine("SpawnBabyMonkey");
            }
        }

        private IEnumerator SpawnBabyMonkey()
        {
            yield return new WaitForSeconds(spawnTime);
            
            while (true)
            {
                if (MonkeyManager.Instance.CanCreateMonkey(1, _room, false))
                {
                    var containerPosition = MonkeyManager.Instance.CreateBabyMonkeyContainer(_room.LevelBounds);
                    _room.containerReference.Add(new BabyMonkeyContainer {position = containerPosition});
                    PersistentSingleton<EffectController>.Instance.playAppearMonkeyFX();
                    yield return new WaitForSeconds(spawnTime);
                }
                // While the room has no space, any non-wait yield value resumes on the next frame,
                // so the capacity check repeats every frame.
                yield return true;
            }
        }

        private void GenerateSavedContainers()
        {
            foreach (var container in _room.containerReference)
            {
                MonkeyManager.Instance.CreateBabyMonkeyContainer(_room.LevelBounds, container.position); 
            }
        }

        public void UpdateSpawnRatio(float newSpawnRatio)
        {
            // Stored first, but once the upgrade is owned CheckForUpgradeAvailability reads
            // spawnTime from ModifiersControl again before restarting the loop.
            spawnTime = newSpawnRatio;
            CheckForUpgradeAvailability();
        }
    }
}

/*
 * Keeps the scene's planets in step with their saved progress. Start copies each saved record onto
 * the planet with the same index. SavePlanetReferences copies each planet's unlock flag and
 * required-monkey count back into its record and writes all the records in one call.
 */
using System.Collections.Generic;
using Misc;
using Save;
using UnityEngine;

namespace InGame.Planets
{
    /// <summary>
    /// Holds every planet, in the order of their saveReference.index, and saves and restores their
    /// progress.
    /// </summary>
    public class PlanetsManager : MonoBehaviour
    {
        public static PlanetsManager instance;

        public List<PlanetBehaviour> planets;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // A saved record with no matching planet is skipped, and a planet with no saved record
            // keeps the values set in the scene.
            foreach (Save.Planet savedPlanet in SaveManager.Instance.LoadUnlockedPlanets().planetReferences)
            {
                PlanetBehaviour planet = planets.Find(x => x.structure.saveReference.index == savedPlanet.index);
                if (planet != null)
                {
                    // The planet now holds the loaded record itself, so queueMonkeys and
                    // providedMonkeys, which this class never copies elsewhere, are written back
                    // as they were read unless other code changes them.
                    planet.structure.saveReference = savedPlanet;
                    planet.structure.currentRequieredMonkeyAmount = savedPlanet.currentRequiredMonkeysAmount;
                    planet.isUnlocked = savedPlanet.isUnlocked;
                }
            }
        }

        public void SavePlanetReferences()
        {
            UnlockedPlanets unlockedPlanets = new UnlockedPlanets();
            foreach (PlanetBehaviour planet in planets)
            {
                planet.structure.saveReference.isUnlocked = planet.isUnlocked;
                planet.structure.saveReference.currentRequiredMonkeysAmount = planet.structure.currentRequieredMonkeyAmount;
                // Records are written in the order of the planets list, not sorted by index.
                unlockedPlanets.planetReferences.Add(planet.structure.saveReference);
            }

            SaveManager.Instance.SavePlanets(unlockedPlanets);
        }

        /// <summary>
        /// Unlocking a planet saves nothing by itself, so planets are also saved on pause and quit.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                SavePlanetReferences();
            }
        }

        private void OnApplicationQuit()
        {
            SavePlanetReferences();
        }
    }
}

using System;
using UnityEngine;

namespace InGame.Planets
{
    /// <summary>
    /// A planet's progress: saveReference is what is saved; the required amount grows with each
    /// rocket up to the maximum.
    /// </summary>
    [Serializable]
    public class PlanetStructure
    {
        public Save.Planet saveReference = new Save.Planet();
        public int currentRequieredMonkeyAmount;
        public int maxRequieredMonkeyAmount;
    }

    /// <summary>
    /// The planet a room refers to: whether it is unlocked, its progress, and the Planet whose
    /// pop-up it opens.
    /// </summary>
    public class PlanetBehaviour : MonoBehaviour
    {
        public bool isUnlocked;
        public PlanetStructure structure = new PlanetStructure();
        public Planet assignedPlanet;

        public void ShowPopUp()
        {
            // The Planet only toggles its pop-up, so it is toggled only while closed.
            if (!assignedPlanet.popUpHandler.planetObject.activeSelf)
            {
                assignedPlanet.changePopUpStatus();
            }
        }
    }
}

using System;
using System.Linq;
using InGame.Monkey;
using InGame.RoomLevel;
using UI.PopUps;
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
    /// pop-up it opens. A locked planet asks for currentRequieredMonkeyAmount monkeys of each of
    /// requiredMonkeyOrders, one pop-up row (lockedMonkeyButtons) each.
    /// </summary>
    public class PlanetBehaviour : MonoBehaviour
    {
        public bool isUnlocked;
        public PlanetStructure structure = new PlanetStructure();
        public Planet assignedPlanet;
        public int[] requiredMonkeyOrders;
        public LockedMonkeyBtn[] lockedMonkeyButtons;
        public RectTransform rocketStartPosition;
        public RectTransform rocketEndPosition;

        public void ShowPopUp()
        {
            // The Planet only toggles its pop-up, so it is toggled only while closed.
            if (!assignedPlanet.popUpHandler.planetObject.activeSelf)
            {
                assignedPlanet.changePopUpStatus();
            }
            for (int i = 0; i < lockedMonkeyButtons.Length; i++)
            {
                lockedMonkeyButtons[i].Init(new Save.Monkey { monkeyOrder = requiredMonkeyOrders[i], amount = structure.currentRequieredMonkeyAmount }, Provided(requiredMonkeyOrders[i]).amount);
            }
            // The planet view's icons of the rockets launched from here.
            RocketsManager.Instance.HideLaunchedRockets();
            RocketsManager.Instance.SendExistingRocketsInUI(structure.saveReference.index, rocketStartPosition, rocketEndPosition);
        }

        /// <summary>
        /// A row's button: one monkey of its order taken from the rooms; the planet unlocks when
        /// every row is complete.
        /// </summary>
        public void ProvideMonkey(LockedMonkeyBtn button)
        {
            Save.Monkey provided = Provided(button.requiredMonkey.monkeyOrder);
            if (isUnlocked || provided.amount >= structure.currentRequieredMonkeyAmount)
            {
                return;
            }
            if (!RoomsManager.Instance.SearchAndRetrieveMonkeyForLock(provided.monkeyOrder))
            {
                button.ShowOutOfStock();
                return;
            }
            MonkeyManager.Instance.RemoveMonkey(provided.monkeyOrder);
            provided.amount++;
            isUnlocked = requiredMonkeyOrders.All(order => Provided(order).amount >= structure.currentRequieredMonkeyAmount);
            PlanetsManager.instance.SavePlanetReferences();
            ShowPopUp();
            if (isUnlocked)
            {
                BarManager.instance.ShowPlanetBar();
            }
        }

        private Save.Monkey Provided(int order)
        {
            Save.Monkey provided = structure.saveReference.providedMonkeys.FirstOrDefault(x => x.monkeyOrder == order);
            if (provided == null)
            {
                provided = new Save.Monkey { monkeyOrder = order };
                structure.saveReference.providedMonkeys.Add(provided);
            }
            return provided;
        }
    }
}

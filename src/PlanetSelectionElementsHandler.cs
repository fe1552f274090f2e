/*
 * Controls the planet selector window and the button that opens it. Start stores the static
 * instance and shows the button only if some room after the first has monkeys. It also subscribes
 * to the rocket-arrived notification, whose handler starts a tutorial and rebuilds the window.
 * UpdateWindow marks the current planet and shows selectors up to the last one reached.
 */
using InGame.RoomLevel;
using InGame.Tutorial;
using Misc;
using Misc.Singletons;
using System.Collections;
using UnityEngine;

public class PlanetSelectionElementsHandler : MonoBehaviour
{
    public static PlanetSelectionElementsHandler instance;

    public GameObject planetSelectorButton;
    public PlanetSelector[] planetSelectors;

    public Sprite currentPlanetBackground;
    public Sprite visitedPlanetBackground;
    public Sprite newPlanetBackground;

    private bool canChangeRoom = true;

    public void EnablePlanetSelectorButton()
    {
        planetSelectorButton.SetActive(true);
    }

    public void UpdateWindow()
    {
        // Selectors show up to the highest index whose room is unlocked with monkeys, or the final
        // room once its planet is unlocked, and index 0 always shows. With monkeys only in rooms 0
        // and 1, selectors 0 and 1 show.
        int lastVisiblePlanet = 0;
        // Indexes availableRooms by selector position, so there must be at least as many rooms as
        // selectors.
        for (int i = 0; i < planetSelectors.Length; i++)
        {
            if (RoomsManager.Instance.availableRooms[i].isUnlocked && RoomsManager.Instance.availableRooms[i].CurrentMonkeys() > 0)
            {
                lastVisiblePlanet = i;
            }

            planetSelectors[i].DisableSelectedPlanet();

            if (RoomsManager.Instance.availableRooms[i].index == RoomsManager.Instance.finalRoomIndex && RoomsManager.Instance.availableRooms[i].referencedPlanet.isUnlocked)
            {
                lastVisiblePlanet = i;
            }
        }

        // The current room's index picks which selector gets the marker, so selector positions
        // must match room index values.
        planetSelectors[RoomsManager.Instance.currentRoom.index].EnableSelectedPlanet();

        for (int i = 0; i < planetSelectors.Length; i++)
        {
            if (i <= lastVisiblePlanet)
            {
                planetSelectors[i].gameObject.SetActive(true);
            }
            else
            {
                planetSelectors[i].gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        instance = this;
        CheckIfOtherPlanetHaveMonkeys();
        NotificationCenter.Instance.AddObserver(this, Save.NotificationKeys.RocketArrived.ToString());
    }

    /// <summary>
    /// canChangeRoom stops repeated false calls from starting the coroutine twice. A true call
    /// cancels any pending run by its string name, which works because it was started by that name.
    /// </summary>
    public void TogglePlanetSelector(bool isActive)
    {
        if (isActive)
        {
            StopCoroutine("WaitForAnimationToEnd");
            canChangeRoom = true;
            planetSelectorButton.SetActive(isActive);
        }
        else if (canChangeRoom)
        {
            canChangeRoom = false;
            StartCoroutine("WaitForAnimationToEnd");
        }
    }

    IEnumerator WaitForAnimationToEnd()
    {
        planetSelectorButton.GetComponent<Animator>().SetTrigger("activate");
        yield return new WaitForSeconds(0.2f);
        planetSelectorButton.SetActive(true);
        canChangeRoom = true;
    }

    private void CheckIfOtherPlanetHaveMonkeys()
    {
        bool otherPlanetHasMonkeys = false;
        for (int i = 0; i < RoomsManager.Instance.availableRooms.Count; i++)
        {
            if (i > 0 && RoomsManager.Instance.availableRooms[i].CurrentMonkeys() > 0)
            {
                otherPlanetHasMonkeys = true;
                break;
            }
        }

        if (otherPlanetHasMonkeys)
        {
            planetSelectorButton.SetActive(true);
        }
        else
        {
            planetSelectorButton.SetActive(false);
        }
    }

    private void RocketArrived(NotificationCenter.Notification aNotification)
    {
        TutorialManager.Instance.StartTutorial(TutorialManager.TutorialEvent.onRocketArrived);
        UpdateWindow();
    }
}

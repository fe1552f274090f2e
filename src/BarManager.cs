/*
 * Places and animates the planet bar from room state kept by RoomsManager. Start stores the static
 * instance and calls ShowPlanetBar, which first places the bar raised or lowered, then picks the
 * normal or rate-us bar and plays animator states for the current room. MovePlanetBar later slides
 * a lowered bar up. isBeingShown is set only during placement, and it keeps the bar still when
 * placement already raised it.
 */
using InGame.RoomLevel;
using InGame.Tutorial;
using Misc;
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;

public class BarManager : MonoBehaviour
{
    public static BarManager instance;

    [SerializeField]
    private float normalYPosition = 56.25f;
    [SerializeField]
    private float lowerYPosition = -61;

    public Animator buttonAnimator;
    public Animator barAnimator;


    public RectTransform startRocketPosition;
    public RectTransform endRocketPosition;

    public GameObject normalBar;
    public GameObject rateUsBar;

    private bool isBeingShown;

    void Start()
    {
        instance = this;
        this.ShowPlanetBar();
    }

    /// <summary>
    /// Reads only the first available room, not the current one. If that room's maximum monkey
    /// order is unlocked, the bar starts raised and the new-planet tutorial starts.
    /// </summary>
    private void CheckIfBarIsAvailable()
    {
        if (RoomsManager.Instance.availableRooms[0].unlockedMaxMonkeyOrder)
        {
            this.isBeingShown = true;
            this.GetComponent<RectTransform>().anchoredPosition = Vector3.up * normalYPosition;
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorialEvent.onNewPlanetAvaliable);
        }
        else
        {
            this.isBeingShown = false;
            this.GetComponent<RectTransform>().anchoredPosition = Vector3.up * lowerYPosition;
        }
    }

    /// <summary>
    /// Does nothing unless the current room's maximum order is unlocked and placement left the bar
    /// lowered.
    /// </summary>
    public void MovePlanetBar()
    {
        if (!this.isBeingShown && RoomsManager.Instance.currentRoom.unlockedMaxMonkeyOrder)
        {
            LeanTween.moveY(this.GetComponent<RectTransform>(), normalYPosition, 1);
            TutorialManager.Instance.StartTutorial(TutorialManager.TutorialEvent.onNewPlanetAvaliable);
        }
    }

    public void ShowPlanetBar()
    {
        CheckIfBarIsAvailable();

        // Rooms at or past the final index show the rate-us bar in place of the normal one.
        if (RoomsManager.Instance.currentRoom.index >= RoomsManager.Instance.finalRoomIndex)
        {
            normalBar.SetActive(false);
            rateUsBar.SetActive(true);
        }
        else
        {
            normalBar.SetActive(true);
            rateUsBar.SetActive(false);
        }

        // The planet's own controller is assigned before any Play call, so the state names below
        // are looked up in that planet's animator.
        this.buttonAnimator.runtimeAnimatorController = RoomsManager.Instance.currentRoom.referencedPlanet.assignedPlanet.animatorController;

        if (RoomsManager.Instance.currentRoom.referencedPlanet.isUnlocked)
        {
            this.buttonAnimator.Play("Unlocked");
            this.barAnimator.Play("Unlocked");

            // For rooms 1 to 3 the button gets a room-specific state after Unlocked; other
            // unlocked rooms keep Unlocked.
            if (RoomsManager.Instance.currentRoom.index == 1)
            {
                this.buttonAnimator.Play("Robot");
                this.barAnimator.Play("Unlocked");
            }

            if (RoomsManager.Instance.currentRoom.index == 2)
            {
                this.buttonAnimator.Play("Disco");
                this.barAnimator.Play("Unlocked");
            }

            if (RoomsManager.Instance.currentRoom.index == 3)
            {
                this.buttonAnimator.Play("WorkInProgress");
                this.barAnimator.Play("Unlocked");
            }
        }
        else
        {
            this.buttonAnimator.Play("Locked");
            this.barAnimator.Play("Locked");
        }
    }

    public void ShowCantFuseMonkeysBar()
    {
        buttonAnimator.Play("CantFuse");
        barAnimator.Play("CantFuse");
    }

    public void OpenMonkeyNautsPage()
    {
        Application.OpenURL("http://spacegame.example/");
    }

    public class KnowPlanet 
    {
        public int PlanetIndex = 1;
    }
}

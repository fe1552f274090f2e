/*
 * Tracks rockets flying between planets: their saved RocketStructure data, the pooled rocket
 * objects that fly them, and the icons that show their progress in a panel and in the planet bar.
 * On start it loads the saved rockets and subtracts the time spent offline, resuming those still
 * in flight and resolving the rest at once. A rocket launched from planet n lands on room n + 1,
 * where the landing either unlocks the final planet or adds a monkey to that room, or queues one
 * if the room is full. Arrivals during play come in as a RocketArrived notification holding the
 * structure and the rocket object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Misc.Poolers;
using Misc.Singletons;
using Save;
using Misc;
using InGame.RoomLevel;
using InGame.Planets;

public class RocketsManager : MonoBehaviour
{
    public static RocketsManager Instance;

    public ObjectPooler rocketPoolUI;
    public ObjectPooler rocketPoolObject;
    public ObjectPooler rocketInBarPool;
    public ObjectPooler rocketArrivedParticlePool;

    /// <summary>
    /// Active rocket objects, each with a RocketController that holds its structure and remaining
    /// time; the icons are rebuilt from this list.
    /// </summary>
    private List<GameObject> currentRockets;
    private List<GameObject> rocketsUILaunched;
    private List<GameObject> rocketsUIInBar;
    /// <summary>
    /// Saved structures of rockets in flight, loaded in Start and trimmed when a rocket arrives.
    /// </summary>
    private List<RocketStructure> rockets; 

    private void OnEnable()
    {
        PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.RocketArrived.ToString());
    }
    void Start()
    {
        Instance = this;
        currentRockets = new List<GameObject>();
        rocketsUILaunched = new List<GameObject>();
        rocketsUIInBar = new List<GameObject>();
        rockets = SaveManager.Instance.LoadLaunchedRockets();

        InitRockets();
    }

    private void InitRockets()
    {
        // Walked from the end: SendArrivedRockets removes the entry from rockets.
        for (int i = rockets.Count - 1; i >= 0; i--)
        {
            // E.g. a rocket saved with 30 seconds left resumes with 18 after 12 seconds offline,
            // but after 40 seconds offline it has landed.
            var differenceTime = TimeCounterManager.instance.GetSecondsOffline();
            var remainigTime = rockets[i].timeRemaining - differenceTime;
            if (remainigTime > 0)
            {
                rockets[i].timeRemaining = remainigTime;
                SendRocket(rockets[i]);
            } else
            {
                SendArrivedRockets(rockets[i]);
            }
        }

        // SendRocket draws all of a planet's rockets each time: the bar is drawn once more, for the
        // current room, as a change of room draws it.
        HideLaunchedRocketsInBar();
        SendExistingRocketsInBar(PersistentSingleton<RoomsManager>.Instance.currentRoom.index);
    }

    public void CreateNewRocket(int planetIndex)
    {
        var rocketStructure = new RocketStructure();
        rocketStructure.planetIndex = planetIndex;

        if (ModifiersControl.instance.IsSpeedsterActive())
        {
            // Flight time is 5 seconds with Speedster active and 30 otherwise; CreateRocketUI and
            // CreateRocketInBar use the same totals to place icons.
            rocketStructure.timeRemaining = 5;
        } else
        {
            rocketStructure.timeRemaining = 30;
        }
        rockets.Add(rocketStructure);

        // Cleared first because SendRocket redraws every bar icon for this planet, and skipping
        // this would stack duplicate icons.
        HideLaunchedRocketsInBar();

        SendRocket(rocketStructure);
    }

    public void SendRocket(RocketStructure rocketStructure)
    {
        var rocket = rocketPoolObject.GetPooledGameObject();
        rocket.SetActive(true);
        // The controller takes the structure and later reports its planet index and remaining time
        // to the icon and save methods.
        rocket.GetComponent<RocketController>().ActivateRocket(rocketStructure);

        currentRockets.Add(rocket);

        SendExistingRocketsInBar(rocketStructure.planetIndex);
        PersistentSingleton<EffectController>.Instance.PlayRocketUpUI();

    }

    public void SendExistingRocketsInUI(int planetIndex, RectTransform startPosition, RectTransform endPosition)
    {
        for (int i = 0; i < currentRockets.Count; i++)
        {
            // Only rockets from the given planet with time left get an icon; icons already shown
            // stay until HideLaunchedRockets clears them.
            if (currentRockets[i].GetComponent<RocketController>().GetPlanetIndex() == planetIndex &&
                currentRockets[i].GetComponent<RocketController>().GetRemainingTime() > 0)
            {
                CreateRocketUI(startPosition, endPosition, currentRockets[i].GetComponent<RocketController>().GetRemainingTime());
            }
        }
    }

    public void SendExistingRocketsInBar(int planetIndex)
    {
        for (int i = 0; i < currentRockets.Count; i++)
        {
            if (currentRockets[i].GetComponent<RocketController>().GetPlanetIndex() == planetIndex &&
                currentRockets[i].GetComponent<RocketController>().GetRemainingTime() > 0)
            {
                CreateRocketInBar(BarManager.instance.startRocketPosition, BarManager.instance.endRocketPosition, currentRockets[i].GetComponent<RocketController>().GetRemainingTime());
            }
        }
    }

    public void HideLaunchedRockets()
    {
        for (int i = 0; i < rocketsUILaunched.Count; i++)
        {
            // Tweens are cancelled before hiding so that a reused object does not keep moving from
            // an old flight.
            LeanTween.cancel(rocketsUILaunched[i]);
            rocketsUILaunched[i].SetActive(false);
        }
    }

    public void HideLaunchedRocketsInBar()
    {
        for (int i = 0; i < rocketsUIInBar.Count; i++)
        {
            LeanTween.cancel(rocketsUIInBar[i]);
            rocketsUIInBar[i].SetActive(false);
        }
    }

    private void CreateRocketUI(RectTransform startPosition, RectTransform endPosition, float timeToEnd)
    {
        var rocketUI = rocketPoolUI.GetPooledGameObject();
        rocketUI.GetComponent<RectTransform>().SetParent(startPosition.parent);

        Vector3 pos = startPosition.localPosition;
        float time = 30;
        if (ModifiersControl.instance.IsSpeedsterActive())
        {
            time = 5;
        }
        // Starts where the rocket would be by now: with timeToEnd 18 of 30, 12 seconds have
        // passed, so y is 0.4 of the way from start to end.
        pos.y = GetRemainigPosition(startPosition.localPosition.y, endPosition.localPosition.y, time - timeToEnd, time);

        rocketUI.GetComponent<RectTransform>().localPosition = pos;
        rocketUI.GetComponent<RectTransform>().localScale = Vector3.one;
        rocketUI.SetActive(true);

        // Pooled objects can come back, so this check keeps each one in the list only once.
        if (!rocketsUILaunched.Contains(rocketUI))
        {
            rocketsUILaunched.Add(rocketUI);
        }

        rocketUI.GetComponent<RocketUI>().SetInternTimer(timeToEnd);
        rocketUI.GetComponent<RocketUI>().StartTimerUI();
        // Tweens the rest of the way over the time left, so the icon reaches the end as the
        // countdown hits zero.
        LeanTween.moveLocalY(rocketUI, endPosition.localPosition.y, timeToEnd);
    }

    private void CreateRocketInBar(RectTransform startPosition, RectTransform endPosition, float timeToEnd)
    {
        var rocketInBar = rocketInBarPool.GetPooledGameObject();
        rocketInBar.GetComponent<RectTransform>().SetParent(startPosition.parent);
        rocketInBar.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        Vector3 pos = startPosition.localPosition;
        float time = 30;
        if (ModifiersControl.instance.IsSpeedsterActive())
        {
            time = 5;
        }
        // Uses the same placement as CreateRocketUI, but along x.
        pos.x = GetRemainigPosition(startPosition.localPosition.x, endPosition.localPosition.x, time - timeToEnd, time);

        rocketInBar.GetComponent<RectTransform>().localPosition = pos;
        rocketInBar.GetComponent<RectTransform>().localScale = Vector3.one;
        rocketInBar.SetActive(true);

        if (!rocketsUIInBar.Contains(rocketInBar))
        {
            rocketsUIInBar.Add(rocketInBar);
        }

        rocketInBar.GetComponent<RocketUI>().SetInternTimer(timeToEnd);
        rocketInBar.GetComponent<RocketUI>().StartTimerUI();
        LeanTween.moveLocalX(rocketInBar, endPosition.localPosition.x, timeToEnd);
    }

    float GetRemainigPosition(float startPosition, float endPosition, float elapsedTime, float totalTime)
    {
        // Mathf.Lerp clamps the fraction to 0..1, so an elapsed time outside 0..total pins the
        // icon to one end.
        return Mathf.Lerp(startPosition, endPosition, elapsedTime / totalTime);
    }

    public void SaveRockets()
    {
        var rocketsToSave = new List<RocketStructure>();
        foreach (var rocket in currentRockets)
        {
            // Only rockets with time left are saved, each as the structure its controller returns.
            if (rocket.GetComponent<RocketController>().GetRemainingTime() > 0)
            {
                rocketsToSave.Add(rocket.GetComponent<RocketController>().GetRocketStructure());
            }
        }
        SaveManager.Instance.SaveLaunchedRockets(rocketsToSave);
    }

    private void RocketArrived(NotificationCenter.Notification aNotification)
    {
        // The notification must hold the structure under RocketReference and the object under
        // Gameobject.
        var rocketStructure = (RocketStructure)aNotification.data["RocketReference"];
        rockets.Remove(rocketStructure);

        var rocket = (GameObject) aNotification.data["Gameobject"];
        currentRockets.Remove(rocket);

        // The rocket lands on the next planet's room; at or past finalRoomIndex, the landing only
        // unlocks that room's planet.
        if (rocketStructure.planetIndex + 1 >= PersistentSingleton<RoomsManager>.Instance.finalRoomIndex)
        {
            PersistentSingleton<RoomsManager>.Instance.availableRooms[rocketStructure.planetIndex + 1].referencedPlanet.isUnlocked = true;
        } else
        {
            // The monkey appears after a 0.8 second delay, next to a particle placed one unit
            // below the room.
            StartCoroutine(SpawnMonkey(rocketStructure.planetIndex + 1));
            var particle = rocketArrivedParticlePool.GetPooledGameObject();
            particle.transform.position = PersistentSingleton<RoomsManager>.Instance.GetRoomByIndex(rocketStructure.planetIndex + 1).gameObject.transform.position + new Vector3(0, -1, 0);
            particle.SetActive(true);
            PersistentSingleton<EffectController>.Instance.PlayRocketDownUI();
            PlanetSelectionElementsHandler.instance.EnablePlanetSelectorButton();
            PersistentSingleton<EffectController>.Instance.PlayRocketDownUI();
        }
    }

    private IEnumerator SpawnMonkey(int planetIndex)
    {
        yield return new WaitForSeconds(.8f);
        SpawnMonkeyNextPlanet(planetIndex);
    }

    private void SendArrivedRockets(RocketStructure arrivedRocket)
    {
        rockets.Remove(arrivedRocket);
        // As in RocketArrived, a landing in the final room only unlocks its planet.
        if (arrivedRocket.planetIndex + 1 >= PersistentSingleton<RoomsManager>.Instance.finalRoomIndex)
        {
            PersistentSingleton<RoomsManager>.Instance.availableRooms[arrivedRocket.planetIndex + 1].referencedPlanet.isUnlocked = true;
            return;
        }
        // Offline arrivals add the monkey at once, with no delay and no particle.
        SpawnMonkeyNextPlanet(arrivedRocket.planetIndex + 1);
        PersistentSingleton<EffectController>.Instance.PlayRocketDownUI();
    }

    private void SpawnMonkeyNextPlanet(int rocketPlanetIndex)
    {
        // Indexes above the room count are ignored.
        if (rocketPlanetIndex > PersistentSingleton<RoomsManager>.Instance.availableRooms.Count)
        {
            return;
        }

        var selectedRoom = PersistentSingleton<RoomsManager>.Instance.GetRoomByIndex(rocketPlanetIndex);

        // Planets are stored one below the room index, so room n uses planets[n - 1].
        var planet = PlanetsManager.instance.planets[rocketPlanetIndex - 1];
        // Each call raises the planet's required monkey count by one, up to its maximum, and
        // mirrors the count into the save reference.
        if (planet.structure.currentRequieredMonkeyAmount < planet.structure.maxRequieredMonkeyAmount)
        {
            planet.structure.currentRequieredMonkeyAmount++;
        }
        planet.structure.saveReference.currentRequiredMonkeysAmount = planet.structure.currentRequieredMonkeyAmount;
        if (!selectedRoom.IsAtMaxCapacity())
        {
            // CreateMonkeyByOrder runs its own CanCreateMonkey check and returns without creating
            // a monkey when that check fails.
            selectedRoom.CreateMonkeyByOrder(selectedRoom.minMonkeyOrder);
        } else
        {
            // A full room queues the monkey in the planet's save data and posts FullPlanetEvent
            // instead.
            planet.structure.saveReference.queueMonkeys++;
            PersistentSingleton<NotificationCenter>.Instance.PostNotification(this, Save.NotificationKeys.FullPlanetEvent.ToString());
        }

        // Saved after either branch so that the count and the queue persist.
        PlanetsManager.instance.SavePlanetReferences();
    }
}

using System.Collections;
using Misc;
using Misc.Singletons;
using Save;
using UnityEngine;

/// <summary>
/// On each pooled rocket: counts its flight down in game time, then posts RocketArrived and hides
/// the rocket.
/// </summary>
public class RocketController : MonoBehaviour
{
    private RocketStructure rocketStructure;

    /// <summary>
    /// The structure's timeRemaining itself is counted down, so a saved rocket keeps its time left.
    /// </summary>
    public void ActivateRocket(RocketStructure newRocketStructure)
    {
        rocketStructure = newRocketStructure;
        StartCoroutine(FlyCoroutine());
    }

    private IEnumerator FlyCoroutine()
    {
        while (rocketStructure.timeRemaining > 0)
        {
            yield return null;
            rocketStructure.timeRemaining -= Time.deltaTime;
        }

        Hashtable data = new Hashtable();
        data["RocketReference"] = rocketStructure;
        data["Gameobject"] = gameObject;
        PersistentSingleton<NotificationCenter>.Instance.PostNotification(this, NotificationKeys.RocketArrived.ToString(), data);
        gameObject.SetActive(false);
    }

    public int GetPlanetIndex()
    {
        return rocketStructure.planetIndex;
    }

    public float GetRemainingTime()
    {
        return rocketStructure.timeRemaining;
    }

    public RocketStructure GetRocketStructure()
    {
        return rocketStructure;
    }
}

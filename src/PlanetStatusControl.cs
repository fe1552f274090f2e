/*
 * Persistent singleton holding each planet's status handler. getSpecificPlanetStatus indexes the
 * array directly, so an out-of-range ID throws.
 */
using Misc.Singletons;
using UnityEngine;

public class PlanetStatusControl : PersistentSingleton<PlanetStatusControl>
{

    public PlanetStatusHandler[] planetStatus;

    public PlanetStatusHandler getSpecificPlanetStatus(int ID)
    {
        return planetStatus[ID];
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

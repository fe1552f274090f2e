/*
 * Opens the planet pop-up for a chosen planet and forwards its ID to PlanetGraphicElements.
 */
using Misc;
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;

public class PlanetCtrl : MonoBehaviour
{
    public PlanetGraphicElements planets;

    private int actualPlanet;
    private bool lockedStatus;
    public GenericPopUpHandler popUp;

    // Start is called before the first frame update
    void Start()
    {
        actualPlanet = 1;
        lockedStatus = true;
    }

    public void showPopUp(int planetID)
    {
        // IDs are 1-based: showPopUp(3) stores 2 here and passes 3 on, which the graphics store as
        // index 2.
        actualPlanet = planetID - 1;
        popUp.toggleObject();
        planets.setActualPlanetID(actualPlanet + 1);
    }
}

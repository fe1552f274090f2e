/*
 * Drives the planet pop-up's status icon, requested-monkey icon, monkey count and timer text. They
 * come from the PlanetStatusHandler that PlanetStatusControl holds for the chosen planet.
 * PlanetCtrl passes a 1-based ID that is stored 0-based, and a per-frame coroutine rereads that
 * handler so the texts follow its changing values.
 */
using Misc;
using Misc.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlanetGraphicElements : MonoBehaviour
{
    public Image planetStatusIcon;
    public Image monkeySearchIcon;

    public PlanetStatusControl planetInfo;
    public Text monkeyIndexText;
    public Text timeLeftText;

    public Text searchTittle;

    public GameObject transbordadorElement;

    

    private bool investigationPhase;
    private int planetStatusPhase;
    private int actualPlanetID;

    public void setPlanetStatusPhase(int phase)
    {
        planetStatusPhase = phase;
    }

    public void setActualPlanetID(int planetID)
    {
        // Stores the ID minus one as the array index, so ID 1 reads planetStatus[0].
        actualPlanetID = planetID - 1;
    }

    public int getActualPlanetID()
    {
        return actualPlanetID;
    }

    /// <summary>
    /// Phase 0 shows the survey icon and turns transbordadorElement on. Phases 1 to 3 show their
    /// status sprite and turn it off, and any other value leaves both unchanged.
    /// </summary>
    void switchPlanetIconStatus(int planetStatus)
    {
        planetStatusPhase = planetStatus;
        switch (planetStatusPhase)
        {
            case 0:
                planetStatusIcon.sprite = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getSurveyIcon();
                transbordadorElement.SetActive(true);
                break;
            case 1:
                planetStatusIcon.sprite = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getStatus1();
                transbordadorElement.SetActive(false);
                break;
            case 2:
                planetStatusIcon.sprite = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getStatus2();
                transbordadorElement.SetActive(false);
                break;
            case 3:
                planetStatusIcon.sprite = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getStatus3();
                transbordadorElement.SetActive(false);
                break;
            default:
                break;
        }
    }

    // OnEnable runs each time the pop-up is shown, before PlanetCtrl sets the chosen planet.
    void OnEnable()
    {
        // Resets to phase 0 and the first planet, so a reopened pop-up starts from the survey view
        // until a new ID is set.
        investigationPhase = true;
        planetStatusPhase = 0;
        setActualPlanetID(1);
        // Refreshes the texts every frame while the pop-up is shown; hiding it stops the coroutine.
        StartCoroutine(updateElementContent());
    }

    IEnumerator updateElementContent()
    {
        while (true)
        {
            switchPlanetIconStatus(planetStatusPhase);
            monkeySearchIcon.sprite = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getIconMonkey();
            // Shows progress as current/max, such as 2/5, with both numbers read from the same
            // handler.
            monkeyIndexText.text = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getActualMonkeys().ToString() + "/" + planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getMaxMonkeys().ToString();
            timeLeftText.text = planetInfo.getSpecificPlanetStatus(getActualPlanetID()).getTimerLeftText();

            yield return null;
        }
    }

}

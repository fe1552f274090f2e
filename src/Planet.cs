/*
 * Holds a planet's pop-up handler, status handler and animator controller; changePopUpStatus
 * toggles that pop-up, while Awake and Update do nothing.
 */
using InGame.Monkey;
using Misc;
using Misc.Singletons;
using UnityEngine;

public class Planet : MonoBehaviour
{
    public GenericPopUpHandler popUpHandler;
    public PlanetStatusHandler statusControl;
    public RuntimeAnimatorController animatorController;

    void Awake()
    {

    }

    public void changePopUpStatus()
    {
        popUpHandler.toggleObject();
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Hides planetObject on Awake and shows or hides it on each toggleObject call, tracking its state
 * in activated rather than reading the object.
 */
using UnityEngine;

public class GenericPopUpHandler : MonoBehaviour
{
    public GameObject planetObject;
    bool activated;

    void Awake()
    {
        planetObject.SetActive(false);
        activated = false;
    }

    public void toggleObject()
    {
        if (activated == true)
        {
            activated = false;
            planetObject.SetActive(false);
        }
        else
        {
            activated = true;
            planetObject.SetActive(true);
        }
    }
}

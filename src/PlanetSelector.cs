/*
 * Shows or hides the selected-planet marker image on one selector entry.
 */
using UnityEngine;

public class PlanetSelector : MonoBehaviour
{
    public GameObject SelectedPlanetImage;

    public void EnableSelectedPlanet()
    {
        SelectedPlanetImage.SetActive(true);
    }

    public void DisableSelectedPlanet()
    {
        SelectedPlanetImage.SetActive(false);
    }
}

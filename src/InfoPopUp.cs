/*
 * Shows one of four message screens inside a shared pop-up, with a static instance set in Start
 * for callers.
 */
using UI.PopUps;
using UnityEngine;

public class InfoPopUp : PopUpBehaviour
{
    #region Fields
    public static InfoPopUp instance;

    public GameObject noConnectionScreen;
    public GameObject uploadFailScreen;
    public GameObject uploadSuccessScreen;
    public GameObject facebookShareScreen;
    #endregion

    #region UnityCalls
    private void Start()
    {
        instance = this;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Hides every screen first, so no screen from an earlier call stays visible, then shows the
    /// one whose key matches exactly, case included. An unknown key leaves all four hidden, but
    /// Enable still opens the pop-up frame.
    /// </summary>
    public void OpenInfoPopUp(string screenToOpen)
    {
        noConnectionScreen.SetActive(false);
        uploadFailScreen.SetActive(false);
        uploadSuccessScreen.SetActive(false);
        facebookShareScreen.SetActive(false);

        switch (screenToOpen)
        {
            case "NoConnection":
                noConnectionScreen.SetActive(true);
                break;

            case "UploadFail":
                uploadFailScreen.SetActive(true);
                break;

            case "UploadSuccess":
                uploadSuccessScreen.SetActive(true);
                break;

            case "Facebook":
                facebookShareScreen.SetActive(true);
                break;
        }

        Enable();
    }

    #endregion
}

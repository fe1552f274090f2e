/*
 * Disables targetButton when Deactivate is called; Update turns it back on once deactivatedTime
 * seconds of game time (8 by default) have passed.
 */
using Misc.Constants;
using UnityEngine;
using UnityEngine.UI;

public class DeactivateButtonForTime : MonoBehaviour
{
    public Button targetButton;
    private float _lastTimePressed;

    public float deactivatedTime = 8f;

    public void Deactivate()
    {
        _lastTimePressed = Time.time;
        targetButton.interactable = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A button disabled some other way is also re-enabled here, once the last Deactivate time
        // plus the delay is past.
        if (targetButton.interactable == false && Time.time > _lastTimePressed + deactivatedTime)
        {
            targetButton.interactable = true;
        }
    }
}

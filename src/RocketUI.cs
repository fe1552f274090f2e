/*
 * Shows a rocket icon's mm:ss countdown, counting internTimer down each frame and hiding the
 * object when it runs out. SetInternTimer must be called before StartTimerUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RocketUI : MonoBehaviour
{
    public Text timerText;

    private float internTimer;

    public void StartTimerUI()
    {
        StartCoroutine("TimerCoroutine");
    }

   private IEnumerator TimerCoroutine()
    {
        string minutes = string.Empty;
        string seconds = string.Empty;
        while (internTimer > 0)
        {
            // E.g. 75.4 seconds shows 01:15.
            minutes = Mathf.Floor((internTimer / 60)).ToString("00");
            seconds = Mathf.Floor(internTimer % 60).ToString("00");
            if (timerText != null)
            {
                timerText.text = minutes + ":" + seconds;

            }
            internTimer -= Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Stops any countdown still running when a pooled icon is enabled again.
        StopCoroutine("TimerCoroutine");
    }

    public void SetInternTimer(float _internTimer)
    {
        internTimer = _internTimer;
    }

}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts down timeLeft each frame and exposes the text as unpadded h:m:s, so 3725 seconds reads
/// "1:2:5".
/// </summary>
public class genericTimer : MonoBehaviour
{
    private float timeLeft;
    private bool finished;
    private String timerText;

    void Awake()
    {
        initComponents();
    }

    public void initComponents()
    {
        timeLeft = 0;
        finished = false;
        timerText = " ";

        // The coroutine starts in Awake at 0, so initTimer must be called afterwards to set the
        // duration.
        StartCoroutine(setTimer());
    }

    public bool hasFinished()
    {
        return finished;
    }

    public void initTimer(float timeLeftt)
    {
        timeLeft = timeLeftt;
    }

    public String getTimerText()
    {
        return timerText;
    }

    IEnumerator setTimer()
    {
        // While timeLeft stays exactly 0 the loop keeps running every frame; it exits only once
        // the count goes negative.
        while (timeLeft >= 0)
        {
            if (timeLeft > 0)
            {
                finished = false;

                // The last frame usually overshoots below zero, which ends the loop at once.
                timeLeft -= Time.deltaTime;
                if (timeLeft < 0)
                {
                    break;
                }

                // division between hours and minutes
                int hours = Mathf.FloorToInt(timeLeft / 3600);

                // hour / 3600 then deduce 60 minutes each hour have
                int minutes = Mathf.FloorToInt((timeLeft - (hours * 3600)) / 60);

                // give the seconds and deduce all of two other information
                int seconds = Mathf.FloorToInt((timeLeft - (hours * 3600) - (minutes * 60)));

                // then format the string
                timerText = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString() + "";
            }

            if (timeLeft == 0)
            {
                timerText = "0" + ":" + "0" + ":" + "0" + "";
            }

            yield return null;
        }

        // The negative remainder is shown as zero, and finished becomes true only here.
        if (timeLeft < 0)
        {
            // fix weirdness
            timerText = "0" + ":" + "0" + ":" + "0" + "";
            finished = true;
        }
    }
}

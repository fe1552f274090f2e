/*
 * Keeps one planet's requested-monkey count and timer text. Start resets the counters and timer,
 * then runs a coroutine that copies the timer's text and adds one to actualMonkey about every 0.01
 * seconds. Once the count passes monkeyQ, the text reads Instant. PlanetGraphicElements reads
 * these values through the getters.
 */
using InGame.RoomLevel;
using LowPolyIslands;
using Misc.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlanetStatusHandler : MonoBehaviour
{
    public int monkeyQ;
    public int totalTimeToWait;
    public int actualPlanetID;

    public Sprite surveyIcon;
    public Sprite status1;
    public Sprite status2;
    public Sprite status3;
    public Sprite iconMonkeyRequested;

    private int monkeyQueue;
    private int actualMonkey;

    private int maxTime;

    public genericTimer timer;

    private string timerLeftText;

    private bool settingMonkeys;
    private bool completed;

    private bool unlockingPhase;

    // Start is called before the first frame update
    void Start()
    {
        initializeData();
        StartCoroutine(monkeyQHdl());
    }
    public void initializeData()
    {
        // Runs before the coroutine starts, so counting begins at 0.
        actualMonkey = maxTime = 0;

        settingMonkeys = false;
        timer.initTimer(totalTimeToWait);
    }

    void addMonkey()
    {
        actualMonkey += 1;
    }

    public void setPlanetID(int planetID)
    {
        actualPlanetID = planetID;
    }

    //getters
    public string getTimerLeftText()
    {
        return timerLeftText;
    }

    public int getPlanetID()
    {
        return actualPlanetID;
    }
    public int getMaxMonkeys()
    {
        return monkeyQ;
    }
    public int getActualMonkeys()
    {
        return actualMonkey;
    }

    public Sprite getSurveyIcon()
    {
        return surveyIcon;
    }
    public Sprite getStatus1()
    {
        return status1;
    }

    public Sprite getStatus2()
    {
        return status2;
    }

    public Sprite getStatus3()
    {
        return status3;
    }
    public Sprite getIconMonkey()
    {
        return iconMonkeyRequested;
    }

    IEnumerator monkeyQHdl()
    {
        #region methods    
        // With monkeyQ 3, passes at counts 0 to 3 show the timer text, and from count 4 on it
        // reads Instant.
        while (true)
        {
            //Suppouse the monkeys always arrive so time dont finish never
            if (actualMonkey <= monkeyQ)
            {
                timerLeftText = timer.getTimerText();
            }
            else if(actualMonkey > monkeyQ)
            {
                timerLeftText = "Instant";
            }
            addMonkey();
            // WaitForSeconds resumes no sooner than the next frame, so the counter rises at most
            // once per frame.
            yield return new WaitForSeconds(0.01f);
        }
        #endregion
    }

}

using System;
using UnityEngine;

public class TimeCounterManager : MonoBehaviour
{
    public static TimeCounterManager instance;
    double totalOffline = 0;
    public bool isOffline = true;

    string timeWhenPaused = string.Empty;

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Seconds between now and the last saved OfflineTime; with no saved time it uses now and
    /// returns 0.
    /// </summary>
    public float GetSecondsOffline()
    {
        var currentTime = DateTime.FromBinary(Convert.ToInt64(GetTime()));             //sirve para ponerle el ahora


        string binaryToDate = PlayerPrefs.GetString("OfflineTime");

        if(string.IsNullOrEmpty(binaryToDate))
        {
            // Stored as DateTime.ToBinary text, so it must be parsed back with FromBinary.
            binaryToDate = currentTime.ToBinary().ToString();
        }

        long longDate = Int64.Parse(binaryToDate);
        DateTime lastClosedDate = DateTime.FromBinary(longDate);


        TimeSpan difference = currentTime.Subtract(lastClosedDate);       //funcion que resta cual es la diferencia entre el tiempo del ultimo quitTime y de ahora

        totalOffline = difference.TotalSeconds;

        return (float)totalOffline;
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)        //mira si la app se esta cerrando
        {
            // Kept in memory too, so resuming can pay out the time away without reading
            // PlayerPrefs.
            timeWhenPaused = GetTime();

            SaveDate();      //si la app se esta cerrando. lastQuitTime guarda la info del ultimo tiempo
        }
        else
        {
            // Stays empty until the first pause, so resuming at launch pays nothing.
            if (timeWhenPaused != string.Empty)
            {
                var currentTime = DateTime.FromBinary(Convert.ToInt64(GetTime()));

                var longDate = Convert.ToInt64(timeWhenPaused);
                DateTime lastClosedDate = DateTime.FromBinary(longDate);

                TimeSpan difference = currentTime.Subtract(lastClosedDate);

                totalOffline = difference.TotalSeconds;

                // The time away is in seconds; for example a 90 second pause passes 90.
                Misc.Singletons.PersistentSingleton<InGame.GameManager>.Instance.UpdateCoinsWhenResumed((float)totalOffline);
            }
        }
    }

    private void OnApplicationQuit()                 //mira si la app se esta cerrando
    {
        SaveDate();
    }

    //*****************************************************************************
    //       FUNCIONES DE TIEMPO
    //*****************************************************************************
    public void SaveDate()
    {
        string currentTime = GetTime();

        PlayerPrefs.SetString("OfflineTime", currentTime);
        RocketsManager.Instance.SaveRockets();
    }

    string GetTime()
    {
        // Uses the device clock while offline and NTPTest time otherwise, so both ends of a
        // difference should come from the same source.
        return isOffline ? DateTime.Now.ToBinary().ToString() : NTPTest.now.ToBinary().ToString();
    }
}

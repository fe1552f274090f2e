/*
 * Flies a monkey sprite along a fixed route of scene points at random intervals and turns a tap on
 * it into an ad request. Start launches a coroutine that loops while the object is active in the
 * hierarchy, waiting a random 7 to 14 minutes before each flight. Each flight plays the sound and
 * replays the route. The route is built once and shared by the flight and the tap reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FlyingMonkeyController : MonoBehaviour
{
    public Transform _monkey;
    public Transform[] _pathTransform;
    Vector3[] _path;
    public float animationTime = 10;
    /// <summary>
    /// Wait bounds in seconds, 420 to 840; the int Random.Range excludes the top, so the longest
    /// wait is 839 s.
    /// </summary>
    int minSecondsToFlyingMonkey = 7 * 60, maxSecondsToFlyingMonkey = 14 * 60;
    public AdsController adController;

    public void OnMonkeyPointerDown()
    {
        GetComponent<AudioSource>().Stop();
        _monkey.transform.DOKill();
        _monkey.transform.position = path[0];
        // When the ad call returns false, a no-connection popup is shown instead.
        if (!adController.FlyingMonkeyAd())
        {
            InfoPopUp.instance.OpenInfoPopUp("NoConnection");
        }
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(StartFlyingMonkeyCoroutine());
    }

    IEnumerator StartFlyingMonkeyCoroutine()
    {
        while (gameObject.activeInHierarchy)
        {
            int secondsToWait = UnityEngine.Random.Range(minSecondsToFlyingMonkey, maxSecondsToFlyingMonkey);
            yield return new WaitForSeconds(secondsToWait);
            InitFollowPath();
        }
    }

    void InitFollowPath()
    {
        GetComponent<AudioSource>().Play();
        _monkey.transform.DOKill();
        _monkey.transform.position = path[0];
        _monkey.DOPath(path, animationTime, PathType.CatmullRom, PathMode.Sidescroller2D, 15, Color.green).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Built on first read from the transforms' positions and then cached, so moving those
    /// transforms later leaves the route unchanged.
    /// </summary>
    Vector3[] path
    {
        get
        {
            if(_path == null)
            {
                _path = new Vector3[_pathTransform.Length];
                for(int i = 0; i < _pathTransform.Length; i++)
                {
                    path[i] = _pathTransform[i].position;
                }
            }
            return _path;
        }
    }
}

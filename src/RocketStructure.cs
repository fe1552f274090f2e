/*
 * Serializable save state of one rocket: seconds left and the launching planet index.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RocketStructure
{
    public float timeRemaining = 0;
    public int planetIndex = 1;
}

/*
 * Declares a static instance field and a room-space check whose body does nothing.
 */
using UnityEngine;
using InGame.Monkey;
using InGame.RoomLevel;
using UnityEngine.UI;

public class MonkeyQueueManager : MonoBehaviour
{



    public static MonkeyQueueManager instance;

    public void CheckForRoomSpace(Room roomToCheck)
    {
    }
}

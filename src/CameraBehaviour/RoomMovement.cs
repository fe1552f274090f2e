/*
 * Places the camera over one of a row of rooms laid out side by side along the x axis. Awake
 * measures the main camera's visible world size once and registers the static Instance. Start then
 * moves the camera to RoomsManager's current room. ChangeRoom moves the camera, updates
 * RoomsManager and plays the swipe sound.
 */
namespace CameraBehaviour
{    
    using UnityEngine;
    using InGame.RoomLevel;
    using Misc.Singletons;

    /// <summary>
    /// Moves the camera from room to room
    /// </summary>
    public class RoomMovement : MonoBehaviour
    {
        public static RoomMovement Instance;

        /// <summary>
        /// The room separation, total, including each camera size, counting the camera's left limit
        /// </summary>
        public float RoomSeparation { get { return this.CameraWorldSize.x + 10; } }

        public float transitionSpeed;

        private int _movementTween;

        private float cameraWorldHeight;
        private float cameraWorldWidth;

        public Vector2 CameraWorldSize
        {
            get { return new Vector2(cameraWorldWidth, cameraWorldHeight); }
        }

        private void OnEnable()
        {
            
        }

        private void OnDisable()
        {
        }

        private void Awake()
        {
            Instance = this;
            UpdateCameraWorldSize();
        }

        private void UpdateCameraWorldSize()
        {
            // Viewport corners at depth 1 give the visible world width and height. For example, a
            // width of 10 makes RoomSeparation 20, so room 2 sits at x = 40.
            var bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 1));
            var topRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 1));

            this.cameraWorldHeight = topRight.y - bottomLeft.y;
            this.cameraWorldWidth = topRight.x - bottomLeft.x;
        }

        private void Start()
        {
            SetCameraPosition(PersistentSingleton<RoomsManager>.Instance.currentRoom.index);
        }
    
        public void ChangeRoom(int newRoomIndex)
        {
            this.SetCameraPosition(newRoomIndex);
            PersistentSingleton<RoomsManager>.Instance.UpdateCurrentRoom(newRoomIndex);
            PersistentSingleton<EffectController>.Instance.PlaySwipeRoomFX();
        }

        private void SetCameraPosition(int roomIndex)
        {
            // The camera's x is the room index times RoomSeparation. A z of -10 keeps the camera
            // in front of the scene at z = 0.
            transform.position = new Vector3(RoomSeparation * roomIndex, 0, -10);
        }
    }
}

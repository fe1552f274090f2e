// Stands in for UnityEngine.Input (touches, keys, mouse), which the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static int touchCount => touchList.Count;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		// Host side: a touch stays as set, frame after frame, until replaced or cleared.
		public static void SetTouch(Touch touch)
		{
			touchList.Clear();
			touchList.Add(touch);
		}

		public static void ClearTouches() => touchList.Clear();
		public static void PressKey(KeyCode key) => pressed.Add(key);

		internal static void BeginFrame()
		{
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame() => down.Clear();

		internal static void Reset()
		{
			touchList.Clear();
			pressed.Clear();
			down.Clear();
		}
	}
}

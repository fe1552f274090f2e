// Stands in for TouchScript: TapGesture, TransformGesture and Transformer, recognised from the engine's Input touches.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	// What both gestures share: a touch that begins on this object's BoxCollider2D is theirs.
	public abstract class Gesture : MonoBehaviour
	{
		// Screen pixels a touch may move and still be a tap.
		internal const float MoveThreshold = 10f;

		internal bool tracking, transforming;
		internal Vector2 startPosition;
		internal Vector3 lastWorld;

		internal static Vector3 World(Touch touch)
		{
			Vector3 p = Camera.main.ScreenToWorldPoint(touch.position);
			p.z = 0f;
			return p;
		}

		internal bool BeganOnMe(Touch touch)
		{
			RaycastHit2D hit = Physics2D.Raycast(World(touch), Vector2.zero);
			return hit.collider != null && hit.collider.gameObject == gameObject;
		}

		internal static bool Moved(Touch touch, Vector2 from)
		{
			float dx = touch.position.x - from.x, dy = touch.position.y - from.y;
			return dx * dx + dy * dy > MoveThreshold * MoveThreshold;
		}

		internal static bool IsEnd(Touch touch) => touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;

		// A pooled object that is switched off mid-drag comes back with no touch in progress.
		private void OnDisable()
		{
			tracking = transforming = false;
		}
	}

	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;

		private void Update()
		{
			if (Input.touchCount == 0)
			{
				tracking = false;
				return;
			}
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				tracking = BeganOnMe(touch);
				startPosition = touch.position;
				return;
			}
			if (!tracking) return;
			if (Moved(touch, startPosition)) tracking = false;
			else if (IsEnd(touch))
			{
				tracking = false;
				Tapped?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}

namespace TouchScript.Gestures.TransformGestures
{
	public class TransformGesture : TouchScript.Gestures.Gesture
	{
		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> TransformCompleted;

		private void Update()
		{
			if (Input.touchCount == 0)
			{
				Finish();
				return;
			}
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				Finish();
				tracking = BeganOnMe(touch);
				startPosition = touch.position;
				lastWorld = World(touch);
				return;
			}
			if (!tracking) return;
			if (!transforming && Moved(touch, startPosition))
			{
				transforming = true;
				TransformStarted?.Invoke(this, EventArgs.Empty);
			}
			if (transforming)
			{
				Vector3 world = World(touch);
				var transformer = GetComponent<TouchScript.Behaviors.Transformer>();
				if (transformer != null && transformer.enabled) transformer.Move(world - lastWorld);
				lastWorld = world;
			}
			if (IsEnd(touch)) Finish();
		}

		private void Finish()
		{
			tracking = false;
			if (!transforming) return;
			transforming = false;
			TransformCompleted?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace TouchScript.Behaviors
{
	// Moves its object with the finger while a TransformGesture on it is transforming and this is enabled.
	public class Transformer : MonoBehaviour
	{
		internal void Move(Vector3 worldDelta) => transform.position += worldDelta;
	}
}

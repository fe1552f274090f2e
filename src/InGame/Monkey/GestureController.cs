/*
 * Connects the TouchScript transform and tap gestures to the MonkeyBehaviour on the same
 * GameObject. A drag start calls DragBegin, a drag end calls DragEnd and a tap calls Tapped. The
 * gesture components must sit on this GameObject.
 */
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;

namespace InGame.Monkey
{
	public class GestureController : MonoBehaviour
	{
		private void Awake()
		{
			this._monkeyBehaviour = base.GetComponent<MonkeyBehaviour>();
		}

		private void OnEnable()
		{
			this._transformGesture = base.GetComponent<TransformGesture>();
			this._tapGesture = base.GetComponent<TapGesture>();
			// Handlers are added here and removed in OnDisable, so re-enabling the object does not
			// register them twice.
			this._transformGesture.TransformStarted += this.StartMovementHandler;
			this._transformGesture.TransformCompleted += this.EndMovementHandler;
			this._tapGesture.Tapped += this.TapHandler;
		}

		private void OnDisable()
		{
			this._transformGesture.TransformStarted -= this.StartMovementHandler;
			this._transformGesture.TransformCompleted -= this.EndMovementHandler;
			this._tapGesture.Tapped -= this.TapHandler;
		}

		private void StartMovementHandler(object sender, EventArgs e)
		{
			this._monkeyBehaviour.DragBegin();
		}

		private void EndMovementHandler(object sender, EventArgs e)
		{
			this._monkeyBehaviour.DragEnd();
		}

		private void TapHandler(object sender, EventArgs e)
		{
			this._monkeyBehaviour.Tapped();
		}

		private MonkeyBehaviour _monkeyBehaviour;

		private TransformGesture _transformGesture;

		private TapGesture _tapGesture;
	}
}

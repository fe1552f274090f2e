/*
 * Serializable snapshot of one tutorial element: whether its GameObject is active, whether it
 * handles tutorial events, its local position and rotation, and optional button, image and
 * RectTransform parts, each paired with a has-flag.
 */
using System;
using UnityEngine;

namespace InGame.Tutorial
{
	/// <summary>
	/// Saved state of one TutorialElement in a tutorial step.
	/// </summary>
	[Serializable]
	public class TutorialElementState
	{
		public string elementKey;
		public bool isGameobjectActive;
		public bool hasButton;
		public TutorialButtonSerialized buttonSerialized;
		public bool hasSprite;
		public TutorialImageSerialized imageSerialized;
		public bool handleTutorialEvent;
		public Vector3 localPosition;
		public Quaternion localRotation;
		public bool hasRectTransform;
		public TutorialRectTransformSerialized rectTransformSerialized;
	}

	[Serializable]
	public class TutorialButtonSerialized
	{
		public bool isInteractable;
	}

	[Serializable]
	public class TutorialImageSerialized
	{
		public Color color;
	}
}

/*
 * Captures one tutorial target's visible setup as a TutorialElementState and puts it back. The
 * state covers the active flag, button interactability and image colour, plus position, rotation
 * and rect anchors and pivot when _isControlledPositiom is set. TutorialManager reads ElementState
 * to save a step and assigns it to load one. Trigger events from the linked TriggerTutorialEvent
 * reach OnTutorialElementAction only while _handleEvent is true, and a loaded state can switch
 * that flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace InGame.Tutorial
{
	public class TutorialElement : MonoBehaviour
	{
		/// <summary>
		/// TutorialManager matches saved states to elements by this key. Keys must differ across
		/// its elements, because its dictionary rejects duplicates.
		/// </summary>
		public string _elementKey;

		//VISUAL CHANGES
		public Button _targetButton;
		public RectTransform _targetRectTransform;
		public Image _targetImage;
		public bool _handleEvent;
		
		//TRIGGER EVENTS
		public TriggerTutorialEvent triggerEventHandler;

		/// <summary>
		/// When false, states leave position, rotation and rect layout alone, both when they are
		/// taken and when they are applied.
		/// </summary>
		public bool _isControlledPositiom = true;
		
		public event Action OnTutorialElementAction;

		private void Awake()
		{
			if (triggerEventHandler != null)
				triggerEventHandler.OnTriggerEvent += OnTriggerTutorialElementEvent;
		}

		private void OnTriggerTutorialElementEvent()
		{
			if (OnTutorialElementAction != null && _handleEvent)
			{
				OnTutorialElementAction();
			}
		}

		public TutorialElementState ElementState
		{
			get
			{
				TutorialElementState state = new TutorialElementState();
				state.elementKey = ElementKey;
				state.isGameobjectActive = ActivedGameobject;
				state.hasButton = HasButton;
				state.buttonSerialized = TargetButton;
				state.hasSprite = HasSprite;
				state.imageSerialized = TargetSprite;
				state.handleTutorialEvent = HandleEvent;

				if (_isControlledPositiom)
				{
					state.localPosition = LocalPosition;
					state.localRotation = LocalRotation;
					state.rectTransformSerialized = TargetRectTransform;
					state.hasRectTransform = HasRectTransform;
				}

				return state;
			}
			// The key, active flag and event flag are always overwritten. Button and image values
			// are applied only when the state recorded them, because their setters use the targets
			// without a check.
			set
			{
				TutorialElementState state = value;
				ElementKey = state.elementKey;
				ActivedGameobject = state.isGameobjectActive;

				if (state.hasButton)
				{
					TargetButton = state.buttonSerialized;
				}
				if (state.hasSprite)
				{
					TargetSprite = state.imageSerialized;
				}

				HandleEvent = state.handleTutorialEvent;

				if (_isControlledPositiom)
				{
					LocalPosition = state.localPosition;
					LocalRotation = state.localRotation;
					if (state.hasRectTransform)
					{
						TargetRectTransform = state.rectTransformSerialized;
					}
				}
			}
		}

		private string ElementKey
		{
			get
			{
				return _elementKey;
			}
			set
			{
				this._elementKey = value;
			}
		}

		private bool ActivedGameobject
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Uses the RectTransform's anchored position when one is assigned, otherwise this object's
		/// local position; rotation always comes from this object's transform.
		/// </summary>
		private Vector3 LocalPosition
		{
			get
			{
				if (HasRectTransform)
					return _targetRectTransform.anchoredPosition3D;

				return transform.localPosition;
			}
			set
			{
				if (HasRectTransform)
				{
					_targetRectTransform.anchoredPosition3D = value;
				}
				else
				{
					transform.localPosition = value;
				}
			}
		}

		private Quaternion LocalRotation
		{
			get
			{
				return transform.localRotation;
			}
			set
			{
				transform.localRotation = value;
			}
		}

		private bool HasButton
		{
			get
			{
				return _targetButton != null;
			}
		}

		private bool HandleEvent
		{
			get
			{
				return this._handleEvent;
			}
			set
			{
				this._handleEvent = value;
			}
		}

		/// <summary>
		/// Without a button, the getter returns a freshly made value with nothing read into it.
		/// </summary>
		private TutorialButtonSerialized TargetButton
		{
			get
			{
				TutorialButtonSerialized buttonSerialized = new TutorialButtonSerialized();
				if (HasButton)
					buttonSerialized.isInteractable = _targetButton.interactable;

				return buttonSerialized;
			}
			set
			{
				TutorialButtonSerialized buttonSerialized = value;
				_targetButton.interactable = buttonSerialized.isInteractable;
			}
		}

		private bool HasSprite
		{
			get { return _targetImage != null; }
		}

		private TutorialImageSerialized TargetSprite
		{
			get
			{
				TutorialImageSerialized imageSerialized = new TutorialImageSerialized();
				if (HasSprite)
					imageSerialized.color = _targetImage.color;

				return imageSerialized;
			}
			set
			{
				TutorialImageSerialized imageSerialized = value;
				_targetImage.color = imageSerialized.color;
			}
		}

		private bool HasRectTransform
		{
			get { return _targetRectTransform != null; }
		}

		/// <summary>
		/// Without a RectTransform, the getter returns a fresh value whose anchors and pivot are
		/// all zero.
		/// </summary>
		private TutorialRectTransformSerialized TargetRectTransform
		{
			get
			{
				TutorialRectTransformSerialized rectTransformSerialized = new TutorialRectTransformSerialized();
				if (!HasRectTransform)
					return rectTransformSerialized;

				rectTransformSerialized.anchorMin = _targetRectTransform.anchorMin;
				rectTransformSerialized.anchorMax = _targetRectTransform.anchorMax;
				rectTransformSerialized.pivot = _targetRectTransform.pivot;
				return rectTransformSerialized;
			}
			set
			{
				TutorialRectTransformSerialized rectTransformSerialized = value;
				_targetRectTransform.anchorMin = rectTransformSerialized.anchorMin;
				_targetRectTransform.anchorMax = rectTransformSerialized.anchorMax;
				_targetRectTransform.pivot = rectTransformSerialized.pivot;
			}
		}
	}
}

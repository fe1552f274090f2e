// Stands in for UnityEngine.Transform and RectTransform: parent/children, local and world position (rotation ignored), scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// World position = parent's world position + parent's lossy scale * localPosition.
		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
			set => localPosition = _parent is null ? value : Divide(value - _parent.position, _parent.lossyScale);
		}

		public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Transform parent { get => _parent; set => SetParent(value, true); }

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			bool was = gameObject.activeInHierarchy;
			Attach(parent, worldPositionStays);
			if (gameObject.activeInHierarchy != was) gameObject.Propagate(!was);
		}

		// Re-parents without sending messages.
		internal void Attach(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
		}

		/// <summary>
		/// foreach walks a copy of the child list taken when it starts, so children moved or added
		/// during the loop don't change what it visits; Unity's enumerator reads the live child
		/// list by index.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		internal override void ResetForClone()
		{
			_parent = null;
			children = new List<Transform>();
		}

		// AddComponent<RectTransform> on a plain object: the RectTransform takes this transform's place.
		internal void ToRect()
		{
			var rect = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale, _parent = _parent, children = children };
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = rect;
			foreach (Transform child in children) child._parent = rect;
			GameObject go = gameObject;
			go.components[go.components.IndexOf(this)] = rect;
			rect.gameObject = go;
			go.transform = rect;
			destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		// Anchors only describe the layout; anchoredPosition is the local position.
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	}
}

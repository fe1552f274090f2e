// Stands in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), tags, messages and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active;

		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components) : this(name, true, "Untagged", 0)
		{
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type t in components) AddComponent(t);
		}

		// For clones: no transform yet, no messages.
		internal GameObject(string name, bool active, string tag, int layer)
		{
			this.name = name;
			this.active = active;
			this.tag = tag;
			this.layer = layer;
			EngineLoop.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			c.OnAttach();
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was) Propagate(!was);
		}

		// This object's components and those of its active children get Awake/OnEnable, or OnDisable.
		internal void Propagate(bool on)
		{
			foreach (Component c in components.ToArray())
			{
				if (activeInHierarchy != on) return;
				if (c.destroyed) continue;
				if (on) c.Activated();
				else c.Deactivated();
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active && child.gameObject.activeInHierarchy == on) child.gameObject.Propagate(on);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transform is RectTransform)) transform.ToRect();
				return transform;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (activeInHierarchy) c.Activated();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// Any tag string is compared as it is, unlike Unity, which reports an error for a tag that
		/// is not defined.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		// Not delivered to inactive objects; a receiver without parameters is called without the value.
		public void SendMessage(string methodName, object value = null)
		{
			// A message that no method receives is dropped silently, while Unity's default
			// RequireReceiver option logs an error.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, Messages.For(mb).Find(methodName), value);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}

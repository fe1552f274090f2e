// Stands in for UnityEngine.Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject?.name; set => gameObject.name = value; }
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

		// Engine hooks: added to an object, its object became active / inactive in the hierarchy, copied by Instantiate.
		internal virtual void OnAttach() { }
		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void ResetForClone() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) EnabledChanged(value);
			}
		}

		internal virtual void EnabledChanged(bool on) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal Messages msgs;
		internal bool awakened, started;

		internal override void OnAttach() => EngineLoop.behaviours.Add(this);

		internal override void ResetForClone()
		{
			awakened = false;
			started = false;
		}

		internal override void Activated()
		{
			Messages m = Messages.For(this);
			if (!awakened)
			{
				awakened = true;
				Messages.Call(this, m.Awake, null);
			}
			if (enabled && !destroyed && gameObject.activeInHierarchy) Messages.Call(this, m.OnEnable, null);
		}

		internal override void Deactivated()
		{
			if (enabled && awakened) Messages.Call(this, Messages.For(this).OnDisable, null);
			StopAllCoroutines();
		}

		internal override void EnabledChanged(bool on)
		{
			if (awakened) Messages.Call(this, on ? Messages.For(this).OnEnable : Messages.For(this).OnDisable, null);
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		// An IEnumerator method runs as a coroutine; any other method is simply called.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			Messages.Msg m = Messages.For(this).Find(methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			if (!Coroutine.CanStart(this)) return null;
			return Messages.Call(this, m, value) is IEnumerator routine ? Coroutine.Start(this, routine, methodName) : null;
		}

		public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => Coroutine.Stop(this, c => true);

		public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, methodName = methodName, due = Time.now + time });

		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		/// <summary>
		/// Only constructs the object, so no Awake or OnEnable runs, unlike Unity, which sends both
		/// to a new ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}
}

// Stands in for Unity's player loop, which the host drives frame by frame, and its message dispatch by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float FrameStep = 0.05f;
		public static event Action OnFrame;

		internal sealed class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public double due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
		internal static bool inFrame;

		public static void Step()
		{
			Time.BeginFrame(FrameStep);
			Input.BeginFrame();
			inFrame = true;
			RunDestroys();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.started && b.awakened && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Messages.Call(b, Messages.For(b).Start, null);
				}
			}
			Send(m => m.Update);
			OnFrame?.Invoke();
			Coroutine.Run(false);
			foreach (Invocation i in invokes.FindAll(i => i.due <= Time.now + 1e-6))
			{
				if (!invokes.Remove(i) || i.target.destroyed) continue;
				Messages.Call(i.target, Messages.For(i.target).Find(i.methodName), null);
			}
			// OnGUI runs once per frame here, while Unity calls it several times per frame, once
			// for each GUI event.
			Send(m => m.OnGUI);
			// Trigger messages come once per frame here, after Update and OnGUI, while Unity sends
			// them from the physics step, before Update.
			Physics2D.RunContacts();
			Coroutine.Run(true);
			RunDestroys();
			Input.EndFrame();
			inFrame = false;
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Started, enabled behaviours of active objects that declare the message.
		static void Send(Func<Messages, Messages.Msg> pick)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				Messages.Msg m = pick(Messages.For(b));
				if (m != null && b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, m, null);
			}
		}

		public static void Advance(float seconds)
		{
			double game = Time.now + seconds - 1e-6, real = Time.unscaled + seconds - 1e-6;
			// With timeScale 0 game time stands still: real time bounds the wait then.
			while (Time.now < game && (Time.timeScale > 0f || Time.unscaled < real)) Step();
		}

		public static void SendToAll(string message, object arg = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, Messages.For(b).Find(message), arg);
		}

		/// <summary>
		/// Calls OnMouseDown on every behaviour of the object, enabled or not, with no collider or
		/// hit test, unlike Unity, which sends it only when a click hits the object's collider.
		/// </summary>
		public static void MouseDown(GameObject go)
		{
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b) Messages.Call(b, Messages.For(b).Find("OnMouseDown"), null);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			cameras.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			Physics2D.contacts.Clear();
			OnFrame = null;
			inFrame = false;
			Time.Reset();
			Input.Reset();
			EventSystem.current = null;
		}

		static void RunDestroys()
		{
			foreach (var d in destroys.FindAll(d => d.due <= Time.now + 1e-6))
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		/// <summary>
		/// Active behaviours get OnDisable but never OnDestroy, which Unity also sends to a
		/// destroyed behaviour.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				go.SetActive(false);
				go.transform.Attach(null, false);
				Kill(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity logs an error for
				// it.
				if (c is Transform) return;
				if (c.gameObject.activeInHierarchy) c.Deactivated();
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) Kill(child.gameObject);
		}
	}

	// Message methods of a component class and its bases, private ones included, looked up once per class.
	internal sealed class Messages
	{
		internal sealed class Msg
		{
			public MethodInfo method;
			public bool takesArg;
		}

		static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
		readonly Type type;
		readonly Dictionary<string, Msg> byName = new Dictionary<string, Msg>();
		internal readonly Msg Awake, Start, Update, OnEnable, OnDisable, OnGUI, OnTriggerEnter2D, OnTriggerStay2D;

		Messages(Type type)
		{
			this.type = type;
			Awake = Find("Awake");
			Start = Find("Start");
			Update = Find("Update");
			OnEnable = Find("OnEnable");
			OnDisable = Find("OnDisable");
			OnGUI = Find("OnGUI");
			OnTriggerEnter2D = Find("OnTriggerEnter2D");
			OnTriggerStay2D = Find("OnTriggerStay2D");
		}

		internal static Messages For(MonoBehaviour b) => b.msgs ??= For(b.GetType());

		static Messages For(Type type)
		{
			if (!byType.TryGetValue(type, out Messages m)) byType[type] = m = new Messages(type);
			return m;
		}

		internal Msg Find(string name)
		{
			if (byName.TryGetValue(name, out Msg msg)) return msg;
			for (Type t = type; msg == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1)
					{
						msg = new Msg { method = mi, takesArg = mi.GetParameters().Length == 1 };
						break;
					}
			return byName[name] = msg;
		}

		// Like Unity, an exception in a message is logged and the frame goes on.
		internal static object Call(MonoBehaviour target, Msg m, object arg)
		{
			if (m == null) return null;
			try
			{
				return m.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.takesArg ? new[] { arg } : null, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}
	}
}

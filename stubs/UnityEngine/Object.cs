// Stands in for UnityEngine.Object: names, lifetime (a destroyed object equals null), Instantiate, Destroy and scene queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object x, Object y) => Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object Shallow()
		{
			// The clone starts as a field-by-field copy, so private and non-serialized fields keep
			// the original's values, and a dictionary or other collection that is neither an array
			// nor a List is shared with the original; Unity's Instantiate copies only serialized
			// fields and leaves the rest as a new instance starts them.
			var o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.destroyed = false;
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, Quaternion.identity);

		static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.Shallow();
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				FixFields(copy, map);
				return (T)copy;
			}
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (Object copy in map.Values)
				if (copy is Component && !(copy is Transform)) FixFields(copy, map);
			Transform t = root.transform;
			if (parent == null || worldPositionStays)
			{
				t.localPosition = src.transform.position;
				t.localScale = src.transform.lossyScale;
			}
			if (parent != null) t.Attach(parent, worldPositionStays);
			if (position.HasValue)
			{
				t.position = position.Value;
				t.localRotation = rotation;
			}
			if (root.activeInHierarchy) root.Propagate(true);
			return (T)map[original];
		}

		// Copies the object and its children without running any message; Awake/OnEnable come after.
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.activeSelf, src.tag, src.layer);
			map[src] = go;
			foreach (Component c in src.components)
			{
				var copy = (Component)c.Shallow();
				copy.ResetForClone();
				if (copy is Transform t) go.transform = t;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map).transform.Attach(go.transform, false);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Reference-typed instance fields of the game's (and stand-ins') own classes, engine bookkeeping excluded.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Transform) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void FixFields(object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(target), map, 0));
		}

		// As Unity's serializer: references into the copied tree point at the copies; arrays, lists and
		// [Serializable] class instances are copied; delegates aimed at a copied object are re-aimed.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object copy) ? copy : o;
				case Delegate d:
					Delegate result = null;
					foreach (Delegate part in d.GetInvocationList())
						result = Delegate.Combine(result, part.Target is Object t && map.TryGetValue(t, out Object nt)
							? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
					return result;
				case Array a:
					var array = (Array)a.Clone();
					if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
						for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
					return array;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (depth < 10 && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj) EngineLoop.destroys.Add((obj, Time.now + t));
		}

		// There is one scene and it is never unloaded.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object
		{
			T[] found = Find<T>(includeInactive, true);
			return found.Length > 0 ? found[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Find<T>(false, false);

		static T[] Find<T>(bool includeInactive, bool first) where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (go.destroyed || !includeInactive && !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t) found.Add(t);
				if (first && found.Count > 0) break;
			}
			return found.ToArray();
		}
	}
}

// Stands in for Unity's 2D physics: box colliders, point raycasts and trigger contacts between overlapping boxes (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);

		internal bool Usable => !destroyed && enabled && gameObject.activeInHierarchy;

		internal override void OnAttach() => EngineLoop.colliders.Add(this);
		internal override void Deactivated() => Physics2D.Forget(this);
		internal override void EnabledChanged(bool on)
		{
			if (!on) Physics2D.Forget(this);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		// The box: transform.position + offset, size scaled by the lossy scale.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + (Vector3)offset, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		// Only point checks (the game passes Vector2.zero): the last added usable box containing the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			var list = EngineLoop.colliders;
			for (int i = list.Count - 1; i >= 0; i--)
				if (list[i] is BoxCollider2D box && box.Usable)
				{
					Bounds b = box.bounds;
					if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
						return new RaycastHit2D { collider = box };
				}
			return new RaycastHit2D();
		}

		internal static void Forget(Collider2D c) => contacts.RemoveWhere(p => ReferenceEquals(p.Item1, c) || ReferenceEquals(p.Item2, c));

		static bool Listens(Collider2D c)
		{
			foreach (Component comp in c.gameObject.components)
				if (comp is MonoBehaviour b && (Messages.For(b).OnTriggerEnter2D != null || Messages.For(b).OnTriggerStay2D != null)) return true;
			return false;
		}

		// Each overlapping pair of usable boxes: OnTriggerEnter2D on the first frame, OnTriggerStay2D later, both sides.
		internal static void RunContacts()
		{
			var all = EngineLoop.colliders;
			all.RemoveAll(c => c.destroyed);
			int n = 0;
			var boxes = new BoxCollider2D[all.Count];
			var minX = new float[all.Count];
			var minY = new float[all.Count];
			var maxX = new float[all.Count];
			var maxY = new float[all.Count];
			var listens = new bool[all.Count];
			foreach (Collider2D c in all)
				if (c is BoxCollider2D box && box.Usable)
				{
					Transform t = box.transform;
					Vector3 p = t.position, s = t.lossyScale;
					Vector2 o = box.offset, size = box.size;
					float hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f;
					boxes[n] = box;
					minX[n] = p.x + o.x - hx;
					maxX[n] = p.x + o.x + hx;
					minY[n] = p.y + o.y - hy;
					maxY[n] = p.y + o.y + hy;
					listens[n++] = Listens(box);
				}
			// Sweep along x; pairs are then put back in the order their colliders were added.
			var order = new int[n];
			for (int i = 0; i < n; i++) order[i] = i;
			Array.Sort(minX, order, 0, n);
			var touching = new List<(int, int)>();
			for (int oi = 0; oi < n; oi++)
			{
				int a = order[oi];
				for (int oj = oi + 1; oj < n && minX[oj] < maxX[a]; oj++)
				{
					int b = order[oj];
					// isTrigger is never read and no Rigidbody2D is asked for, so any two
					// overlapping usable boxes get trigger messages, and OnTriggerExit2D is never
					// sent; Unity sends trigger messages only when one of the pair is a trigger
					// and a Rigidbody2D takes part, and sends exit when they part.
					if ((listens[a] || listens[b]) && minY[a] < maxY[b] && minY[b] < maxY[a])
						touching.Add((Math.Min(a, b), Math.Max(a, b)));
				}
			}
			touching.Sort();
			var old = contacts;
			contacts = new HashSet<(Collider2D, Collider2D)>();
			var delivery = new List<(Collider2D, Collider2D, bool)>();
			foreach (var (i, j) in touching)
			{
				var pair = ((Collider2D)boxes[i], (Collider2D)boxes[j]);
				contacts.Add(pair);
				delivery.Add((pair.Item1, pair.Item2, !old.Contains(pair)));
			}
			foreach (var (a, b, entered) in delivery)
			{
				Deliver(a, b, entered);
				Deliver(b, a, entered);
			}
		}

		static void Deliver(Collider2D to, Collider2D other, bool entered)
		{
			if (!to.Usable || !other.Usable) return;
			foreach (Component c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour b) Messages.Call(b, entered ? Messages.For(b).OnTriggerEnter2D : Messages.For(b).OnTriggerStay2D, other);
		}
	}
}

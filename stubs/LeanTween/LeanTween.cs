// Stands in for LeanTween: position and scale tweens over game time, advanced on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease types exist here; LeanTween's LeanTweenType has many more, such as
/// easeInOutQuad.
/// </summary>
public enum LeanTweenType { linear, easeOutExpo, easeInElastic }

/// <summary>
/// Offers only setDelay, setEase and setLoopPingPong as settings; LeanTween's LTDescr has many
/// more, such as setOnComplete.
/// </summary>
public class LTDescr
{
	static int lastId;

	public int id { get; private set; }
	internal GameObject owner;
	internal Func<Vector3> get;
	internal Action<Vector3> set;
	internal int axis; // the one component tweened, or -1 for all three
	internal Vector3 from, to;
	internal float time, passed, delay;
	internal LeanTweenType ease;
	internal int legsLeft; // ping-pong legs still to run after this one; -1 forever
	internal bool started;

	internal LTDescr() { id = ++lastId; }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

	public LTDescr setLoopPingPong(int loops) { legsLeft = loops <= 0 ? -1 : loops * 2 - 1; return this; }

	// Stops the tween and clears its settings, so the descr can be set up again.
	public void reset()
	{
		LeanTween.tweens.Remove(this);
		passed = delay = 0;
		ease = LeanTweenType.linear;
		legsLeft = 0;
		started = false;
	}

	internal static Vector3 With(Vector3 v, int axis, Vector3 source)
	{
		if (axis == 0) v.x = source.x;
		else if (axis == 1) v.y = source.y;
		else if (axis == 2) v.z = source.z;
		else v = source;
		return v;
	}

	internal static float Ease(LeanTweenType ease, float t)
	{
		if (t <= 0f || t >= 1f) return t;
		if (ease == LeanTweenType.easeOutExpo) return 1f - (float)Math.Pow(2, -10 * t);
		if (ease == LeanTweenType.easeInElastic) return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * Math.PI / 3));
		return t;
	}

	// Advances by dt; answers false when the tween has ended.
	internal bool Advance(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			return true;
		}
		if (!started)
		{
			started = true;
			from = get();
			to = With(from, axis, to);
		}
		passed += dt;
		float t = time <= 0f ? 1f : Math.Min(1f, passed / time);
		set(With(get(), axis, from + (to - from) * Ease(ease, t)));
		if (t < 1f) return true;
		set(With(get(), axis, to));
		if (legsLeft == 0) return false;
		if (legsLeft > 0) legsLeft--;
		Vector3 end = to;
		to = from;
		from = end;
		passed = 0f;
		return true;
	}
}

public class LeanTween
{
	internal static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LTDescr Add(GameObject owner, Func<Vector3> get, Action<Vector3> set, int axis, Vector3 to, float time)
	{
		var d = new LTDescr { owner = owner, get = get, set = set, axis = axis, to = to, time = time };
		tweens.Add(d);
		// EngineLoop.Reset drops subscribers, so subscribe again (once) whenever a tween is added.
		EngineLoop.OnFrame -= Tick;
		EngineLoop.OnFrame += Tick;
		return d;
	}

	static void Tick()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.owner == null || !d.Advance(Time.deltaTime)) tweens.Remove(d);
		}
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
		Add(gameObject, () => gameObject.transform.position, v => gameObject.transform.position = v, -1, to, time);

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) =>
		Add(gameObject, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, 0, new Vector3(to, 0, 0), time);

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) =>
		Add(gameObject, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, 1, new Vector3(0, to, 0), time);

	// A RectTransform moves by its anchored position.
	public static LTDescr moveY(RectTransform rectTrans, float to, float time) =>
		Add(rectTrans.gameObject, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v, 1, new Vector3(0, to, 0), time);

	public static LTDescr scaleY(GameObject gameObject, float to, float time) =>
		Add(gameObject, () => gameObject.transform.localScale, v => gameObject.transform.localScale = v, 1, new Vector3(0, to, 0), time);

	public static void cancel(GameObject gameObject) => tweens.RemoveAll(d => ReferenceEquals(d.owner, gameObject));

	public static void cancel(int uniqueId) => tweens.RemoveAll(d => d.id == uniqueId);

	public static LTDescr descr(int uniqueId) => tweens.Find(d => d.id == uniqueId);

	public static bool isTweening(int uniqueId) => tweens.Exists(d => d.id == uniqueId);
}

// Stands in for DOTween (DG.Tweening): path and shake tweens over game time, advanced on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad }

	public enum PathType { Linear, CatmullRom }

	public enum PathMode { Full3D, Sidescroller2D }

	public class Tween
	{
		static readonly List<Tween> running = new List<Tween>();

		internal Component target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal Action<float> apply; // gets the eased fraction 0..1

		internal static T Start<T>(T tween) where T : Tween
		{
			running.Add(tween);
			// EngineLoop.Reset drops subscribers, so subscribe again (once) whenever a tween starts.
			EngineLoop.OnFrame -= Tick;
			EngineLoop.OnFrame += Tick;
			return tween;
		}

		internal static int Kill(Component target, bool complete)
		{
			List<Tween> killed = running.FindAll(t => ReferenceEquals(t.target, target));
			foreach (Tween t in killed)
			{
				running.Remove(t);
				if (complete) t.apply(1f);
			}
			return killed.Count;
		}

		static void Tick()
		{
			foreach (Tween t in running.ToArray())
			{
				if (!running.Contains(t)) continue;
				if (t.target == null)
				{
					running.Remove(t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				float f = t.duration <= 0f ? 1f : Math.Min(1f, t.elapsed / t.duration);
				t.apply(f >= 1f ? 1f : t.ease == Ease.OutQuad ? 1f - (1f - f) * (1f - f) : f);
				if (f >= 1f) running.Remove(t);
			}
		}
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false) => Tween.Kill(target, complete);

		// Like DOTween, the path starts from where the object is when the tween is made.
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			var points = new List<Vector3> { target.position };
			points.AddRange(path);
			var lengths = new float[points.Count];
			for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
			float total = lengths[points.Count - 1];
			return Tween.Start(new Tweener { target = target, duration = duration, apply = f =>
			{
				int i = 1;
				while (i < points.Count - 1 && lengths[i] < f * total) i++;
				float span = lengths[i] - lengths[i - 1];
				float u = span <= 0f ? 1f : Math.Min(1f, (f * total - lengths[i - 1]) / span);
				Vector3 p1 = points[i - 1], p2 = points[i];
				if (pathType == PathType.Linear)
				{
					target.position = p1 + (p2 - p1) * u;
					return;
				}
				Vector3 p0 = points[Math.Max(i - 2, 0)], p3 = points[Math.Min(i + 1, points.Count - 1)];
				target.position = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
			} });
		}

		// Shakes the anchored position along strength, then rests where it was (randomness and snapping are ignored).
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			Vector3 origin = target.anchoredPosition, reach = strength;
			return Tween.Start(new Tweener { target = target, duration = duration, ease = Ease.Linear, apply = f =>
			{
				// vibrato * duration shakes in all, each to the other side of where it rests
				float side = (int)(f * vibrato * duration) % 2 == 0 ? 1f : -1f;
				float k = f >= 1f ? 0f : side * (fadeOut ? 1f - f : 1f);
				target.anchoredPosition = origin + reach * k;
			} });
		}
	}
}

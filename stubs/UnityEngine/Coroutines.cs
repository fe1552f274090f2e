// Stands in for Unity's coroutine scheduler and its yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		int resumeFrame;
		double resumeAt;
		bool endOfFrame;
		Coroutine waitingFor;
		internal static bool endOfFramePass;

		internal static bool CanStart(MonoBehaviour owner)
		{
			if (owner.gameObject != null && owner.gameObject.activeInHierarchy) return true;
			Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
			return false;
		}

		// Runs the routine to its first yield at once.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null || !CanStart(owner)) return null;
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			EngineLoop.coroutines.Add(c);
			c.MoveNext();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in EngineLoop.coroutines)
				if (ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
		}

		// Resumes every routine whose wait is over: the normal pass after Update, the end-of-frame pass last.
		internal static void Run(bool endOfFramePass)
		{
			var list = EngineLoop.coroutines;
			int n = list.Count;
			Coroutine.endOfFramePass = endOfFramePass;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = list[i];
				if (c.done || c.endOfFrame != endOfFramePass || Time.frameCount < c.resumeFrame) continue;
				if (c.resumeAt > Time.now + 1e-6 || c.waitingFor != null && !c.waitingFor.done) continue;
				c.MoveNext();
			}
			Coroutine.endOfFramePass = false;
			if (endOfFramePass) list.RemoveAll(c => c.done);
		}

		void MoveNext()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || done)
			{
				done = true;
				return;
			}
			object current = routine.Current;
			resumeFrame = Time.frameCount + 1;
			resumeAt = 0;
			endOfFrame = false;
			waitingFor = null;
			// A yielded null or any value not matched below resumes next frame, unlike Unity,
			// which waits on other yield types such as AsyncOperation until they finish.
			switch (current)
			{
				case WaitForSeconds w:
					resumeAt = Time.now + w.seconds;
					break;
				case WaitForEndOfFrame _:
					endOfFrame = true;
					if (EngineLoop.inFrame) resumeFrame = Time.frameCount;
					break;
				case Coroutine other:
					waitingFor = other;
					break;
				case IEnumerator nested:
					waitingFor = Start(owner, nested, null);
					break;
			}
		}
	}
}

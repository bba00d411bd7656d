// Stand-in for the engine's coroutine scheduler: resumes each routine according to what it yielded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Host
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> _running = new List<Coroutine>();

		/// <summary>
		/// Runs the routine up to its first yield even when the owner's GameObject is inactive,
		/// unlike Unity, whose StartCoroutine logs an error and starts nothing there.
		/// </summary>
		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent = null)
		{
			var c = new Coroutine { owner = owner, routine = routine, parent = parent };
			_running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done)
				return;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish(c);
				return;
			}
			object yielded = c.routine.Current;
			c.yieldFrame = Time.frameCount;
			c.resumeAt = yielded is WaitForSeconds w ? Time.time + w.seconds : 0f;
			c.waitingFor = yielded;
			if (yielded is IEnumerator nested)
			{
				var child = new Coroutine { owner = c.owner, routine = nested, parent = c };
				c.waitingFor = child;
				_running.Add(child);
				Step(child);
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			_running.Remove(c);
			if (c.parent != null && c.parent.waitingFor == c && !c.parent.done)
				Step(c.parent);
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.waitingFor)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _:
					return phase == Phase.Fixed;
				case Coroutine other:
					return phase == Phase.Update && other.done;
				case AsyncOperation op:
					return phase == Phase.Update && op.isDone;
				case WaitForSeconds _:
					return phase == Phase.Update && Time.time >= c.resumeAt && Time.frameCount > c.yieldFrame;
				default:
					return phase == Phase.Update && Time.frameCount > c.yieldFrame;
			}
		}

		public enum Phase { Fixed, Update, EndOfFrame }

		public static void Run(Phase phase)
		{
			foreach (Coroutine c in _running.ToArray())
			{
				if (c.done || c.waitingFor is Coroutine child && child.parent == c && !child.done)
					continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
				{
					Kill(c);
					continue;
				}
				if (Ready(c, phase))
					Step(c);
			}
		}

		static void Kill(Coroutine c)
		{
			c.done = true;
			_running.Remove(c);
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in _running.ToArray())
				if (c.owner == (object)owner && which(c))
					Kill(c);
		}
	}
}

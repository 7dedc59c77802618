// Stand-in for Unity coroutines: yield instructions and the scheduler the engine loop resumes each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool done;
		internal float progressValue;

		public virtual bool isDone => done;
		public virtual float progress => done ? 1f : progressValue;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Coroutines.Wait wait;
		internal object waitOn;
		internal int frame;
		internal double until;
	}

	internal static class Coroutines
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Async, Custom }

		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (owner.gameObject == null || owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (c.done)
				return;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
			{
				Kill(c);
				return;
			}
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
			if (c.done)
				return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.frame = Time.frameCount;
			c.wait = Wait.Frame;
			c.waitOn = y;
			switch (y)
			{
				case WaitForSeconds w:
					c.wait = Wait.Seconds;
					c.until = Time.timeValue + w.seconds;
					break;
				case WaitForEndOfFrame _:
					c.wait = Wait.EndOfFrame;
					if (EngineLoop.phase < EngineLoop.Phase.EndOfFrame)
						c.frame--;
					break;
				case WaitForFixedUpdate _:
					c.wait = Wait.Fixed;
					if (EngineLoop.phase < EngineLoop.Phase.Fixed)
						c.frame--;
					break;
				case Coroutine inner:
					if (!inner.done)
						c.wait = Wait.Routine;
					break;
				case AsyncOperation _:
					c.wait = Wait.Async;
					break;
				case CustomYieldInstruction _:
					c.wait = Wait.Custom;
					break;
				case IEnumerator nested:
					var child = new Coroutine { owner = c.owner, routine = nested };
					running.Add(child);
					Advance(child);
					c.waitOn = child;
					if (!child.done)
						c.wait = Wait.Routine;
					break;
			}
		}

		static bool Ready(Coroutine c, Wait phase)
		{
			if (Time.frameCount <= c.frame)
				return false;
			switch (c.wait)
			{
				case Wait.Frame:
					return phase == Wait.Frame;
				case Wait.Seconds:
					return phase == Wait.Frame && Time.timeValue >= c.until;
				case Wait.Async:
					return phase == Wait.Frame && ((AsyncOperation)c.waitOn).isDone;
				case Wait.Custom:
					return phase == Wait.Frame && !((CustomYieldInstruction)c.waitOn).keepWaiting;
				case Wait.Routine:
					return false;
				default:
					return phase == c.wait;
			}
		}

		// Resumes the coroutines waiting for this point of the frame (Frame = after Update).
		internal static void Resume(Wait phase)
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && Ready(c, phase))
					Advance(c);
		}

		static void Kill(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		static void Finish(Coroutine c)
		{
			Kill(c);
			foreach (Coroutine w in running.ToArray())
				if (w.wait == Wait.Routine && ReferenceEquals(w.waitOn, c))
					Advance(w);
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner) && match(c))
					Kill(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			Stop(owner, c => true);
		}
	}
}

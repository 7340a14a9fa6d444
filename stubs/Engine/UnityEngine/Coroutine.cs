// Stand-in for the Unity engine's coroutines and yield instructions, stepped by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal bool done, endOfFrame;
		float waitUntil = -1f;
		Coroutine waitingOn;
		Func<bool> waitingFor;

		internal IEnumerator Root { get; private set; }

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Root = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready
		{
			get
			{
				if (done) return false;
				if (waitUntil >= 0f && Time.time < waitUntil) return false;
				if (waitingOn != null && !waitingOn.done) return false;
				if (waitingFor != null && waitingFor()) return false;
				return true;
			}
		}

		// Runs the routine to its next yield.
		internal void Advance()
		{
			waitUntil = -1f; waitingOn = null; waitingFor = null; endOfFrame = false;
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				var y = top.Current;
				if (y == null) return;
				var wait = y as WaitForSeconds;
				if (wait != null) { waitUntil = Time.time + wait.seconds; return; }
				if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
				var co = y as Coroutine;
				if (co != null) { waitingOn = co; return; }
				var custom = y as CustomYieldInstruction;
				if (custom != null) { waitingFor = () => custom.keepWaiting; if (custom.keepWaiting) return; continue; }
				var op = y as AsyncOperation;
				if (op != null) { waitingFor = () => !op.isDone; return; }
				var nested = y as IEnumerator;
				if (nested != null) { stack.Push(nested); continue; }
				return;
			}
		}
	}
}

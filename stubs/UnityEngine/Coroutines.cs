// Stand-in for Unity's coroutines: Coroutine and WaitForSeconds (Unity can't be had here). A coroutine
// runs at once to its first yield; null waits a frame, WaitForSeconds waits game time, a yielded
// Coroutine waits for that one to end (and resumes in the same frame), a yielded WWW waits for its
// answer. Coroutines stop when their behaviour is destroyed or its object deactivated.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		readonly List<Coroutine> waiters = new List<Coroutine>();
		object waitFor;
		int yieldFrame;
		double resumeAt;
		bool done, stopped;

		Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			running.Add(co);
			co.Step();
			return co;
		}

		void Step()
		{
			while (!stopped)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (System.Exception e) { EngineHost.LogException(e); more = false; }
				if (stopped) return;
				if (!more) { Finish(); return; }
				waitFor = routine.Current;
				if (waitFor is Coroutine child)
				{
					if (child.done) continue;
					child.waiters.Add(this);
					return;
				}
				yieldFrame = EngineHost.frame;
				if (waitFor is WaitForSeconds w) resumeAt = EngineHost.now + w.seconds;
				return;
			}
		}

		void Finish()
		{
			done = true;
			running.Remove(this);
			foreach (var w in waiters.ToArray()) w.Step();
		}

		bool Ready => waitFor switch
		{
			Coroutine _ => false,
			WWW www => www.isDone,
			WaitForSeconds _ => EngineHost.frame > yieldFrame && EngineHost.now >= resumeAt - 1e-6,
			_ => EngineHost.frame > yieldFrame,
		};

		// The frame's coroutine phase: everything whose wait is over resumes, in start order.
		internal static void ResumeAll()
		{
			foreach (var co in running.ToArray())
				if (!co.stopped && !co.done && co.Ready) co.Step();
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in running.ToArray())
				if (ReferenceEquals(co.owner, owner)) { co.stopped = true; running.Remove(co); }
		}
	}
}

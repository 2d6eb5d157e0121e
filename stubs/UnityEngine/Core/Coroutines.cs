// Stand-in for the engine's coroutine scheduler (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();
		internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static readonly object s_EndOfFrame = new object();

		internal static void Reset()
		{
			s_All.Clear();
			s_Operations.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_All.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var co in s_All.ToArray())
				if (co.m_Owner == (object)owner && match(co)) End(co);
		}

		static void End(Coroutine co)
		{
			co.m_Done = true;
			s_All.Remove(co);
		}

		// Runs the coroutine to its next yield and records what it waits on.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				var e = co.m_Stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					End(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count > 0) continue;
					End(co);
					foreach (var w in co.m_Waiters.ToArray())
						if (!w.m_Done && w.m_Wait == co) Step(w);
					return;
				}
				object y = e.Current;
				co.m_Wait = null;
				co.m_ResumeFrame = Time.s_Frame + 1;
				switch (y)
				{
					case WaitForSeconds ws:
						co.m_Wait = ws;
						co.m_ResumeTime = Time.s_Time + ws.m_Seconds;
						return;
					case WaitForEndOfFrame _:
						co.m_Wait = s_EndOfFrame;
						return;
					case Coroutine other:
						if (other.m_Done) continue;
						co.m_Wait = other;
						other.m_Waiters.Add(co);
						return;
					case AsyncOperation op:
						co.m_Wait = op;
						return;
					case CustomYieldInstruction custom:
						co.m_Wait = custom;
						return;
					case IEnumerator nested:
						co.m_Stack.Push(nested);
						continue;
					default:
						return;
				}
			}
		}

		// After Update: every coroutine whose wait is over resumes.
		internal static void ResumeWaiting()
		{
			foreach (var co in s_All.ToArray())
			{
				if (co.m_Done) continue;
				bool ready = co.m_Wait switch
				{
					null => Time.s_Frame >= co.m_ResumeFrame,
					WaitForSeconds _ => Time.s_Frame >= co.m_ResumeFrame && Time.s_Time >= co.m_ResumeTime - 1e-6,
					AsyncOperation op => op.isDone,
					CustomYieldInstruction custom => !custom.keepWaiting,
					Coroutine other => other.m_Done,
					_ => false
				};
				if (ready) Step(co);
			}
		}

		internal static void ResumeEndOfFrame()
		{
			foreach (var co in s_All.ToArray())
				if (!co.m_Done && co.m_Wait == s_EndOfFrame) Step(co);
		}

		internal static void TickOperations()
		{
			foreach (var op in s_Operations.ToArray()) op.Tick();
		}
	}
}

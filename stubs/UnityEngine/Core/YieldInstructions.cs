// Stand-in for UnityEngine's yield instructions, Coroutine and AsyncOperation (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;         // what it waits on: null = a frame
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal bool m_Done;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_Owner = owner;
			m_MethodName = methodName;
			m_Stack.Push(root);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_FramesLeft;
		internal Action m_OnDone;

		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : 0f;     // no loading in between here: 0 until done
		/// <summary>
		/// Unity lets this flag hold back only scene loads; here Tick waits on it for every
		/// operation, including a ResourceRequest.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;

		// Done after 'frames' end-of-frame ticks (0: at once), running onDone first.
		internal AsyncOperation(int frames, Action onDone = null)
		{
			m_FramesLeft = frames;
			m_OnDone = onDone;
			if (frames <= 0) Finish();
			else Coroutines.s_Operations.Add(this);
		}

		internal void Tick()
		{
			if (m_FramesLeft > 0) m_FramesLeft--;
			if (m_FramesLeft > 0 || !allowSceneActivation) return;
			Finish();
		}

		internal void Finish()
		{
			if (m_Done) return;
			Coroutines.s_Operations.Remove(this);
			m_OnDone?.Invoke();
			m_Done = true;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object m_Asset;
		internal ResourceRequest(Object asset) : base(1) { m_Asset = asset; }
		public Object asset => m_Asset;
	}
}

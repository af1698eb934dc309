// Stands in for UnityEngine.Coroutine and the yield instructions (YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction). Here a Coroutine is a stack of iterators
// stepped by EngineLoop; what it yields decides when it resumes.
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
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Yields null each frame while keepWaiting holds (a nested iterator to the coroutine stack).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal string m_MethodName;
		internal bool m_Done, m_EndOfFrame;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_WaitUntil;
		int m_ResumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root) { m_Owner = owner; m_Root = root; m_Stack.Push(root); }

		// Whether the coroutine may go on in the given phase of the current frame.
		internal bool Ready(bool endOfFrame)
		{
			if (m_Done || endOfFrame != m_EndOfFrame || Time.frameCount < m_ResumeFrame) return false;
			if (m_Wait is Coroutine c) return c.m_Done;
			if (m_Wait is AsyncOperation op) return op.isDone;
			if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
			return true;
		}

		internal void Step()
		{
			while (!m_Done && m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); break; }
				if (m_Done) return;
				if (!more) { m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				if (y is Coroutine c && c.m_Done) continue;
				m_Wait = y;
				m_EndOfFrame = y is WaitForEndOfFrame;
				m_ResumeFrame = Time.frameCount + (m_EndOfFrame && !EngineLoop.s_InEndOfFrame ? 0 : 1);
				if (y is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
			Finish();
			foreach (Coroutine w in EngineLoop.s_Coroutines.ToArray()) if (w.m_Wait == this && !w.m_Done) w.Step();
		}

		internal void Finish()
		{
			m_Done = true;
			m_Stack.Clear();
			EngineLoop.s_Coroutines.Remove(this);
		}
	}
}

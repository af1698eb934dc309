// Stands in for UnityEngine.MonoBehaviour: the base of the game's scripts. Here it raises Awake, OnEnable,
// OnDisable and OnDestroy as its object's activity changes (Start/Update/LateUpdate come from EngineLoop),
// runs coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_OnEnabled, m_Started;

		internal override void UpdateState()
		{
			if (m_Destroyed || m_GameObject == null) return;
			bool live = m_GameObject.Live;
			if (live && !m_Awoken)
			{
				m_Awoken = true;
				EngineLoop.Call(this, EngineLoop.Msg(GetType()).Awake);
				if (m_Destroyed || !m_GameObject.Live) return;
			}
			bool on = live && m_Enabled;
			if (on && !m_OnEnabled) { m_OnEnabled = true; EngineLoop.Call(this, EngineLoop.Msg(GetType()).OnEnable); }
			else if (!on && m_OnEnabled) { m_OnEnabled = false; EngineLoop.Call(this, EngineLoop.Msg(GetType()).OnDisable); }
			if (!live) StopAllCoroutines();
		}

		internal override void OnRemoved()
		{
			if (m_OnEnabled) { m_OnEnabled = false; EngineLoop.Call(this, EngineLoop.Msg(GetType()).OnDisable); }
			if (m_Awoken) EngineLoop.Call(this, EngineLoop.Msg(GetType()).OnDestroy);
			StopAllCoroutines();
			CancelInvoke();
			EngineLoop.s_Behaviours.Remove(this);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			EngineLoop.s_Coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			Coroutine co = StartCoroutine(e);
			if (co != null) co.m_MethodName = methodName;
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		// ---- Invoke ----
		public void CancelInvoke() { EngineLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, this)); }
		public void CancelInvoke(string methodName) { EngineLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, this) && i.Method == methodName); }
	}
}

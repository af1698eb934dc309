// The engine's frame loop (no Unity type of this name: it is the public entry a host program drives).
// Each frame: scene loads, Start (again for what a Start created), Update, Invoke, coroutines, animators, LateUpdate, end-of-frame coroutines, then the
// queued Destroy calls. Script messages are found by reflection (any access level) and cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Messages { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; }
		internal sealed class Invocation { public MonoBehaviour Owner; public string Method; public float Due, Repeat; }

		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal static readonly List<Object> s_ToDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyLater = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static bool s_InEndOfFrame, s_QuitRequested;

		public static bool QuitRequested { get { return s_QuitRequested; } }

		// Runs frames until Application.Quit is called or maxFrames have run (maxFrames <= 0: no limit).
		// Returns the number of frames run.
		public static int Run(int maxFrames)
		{
			int n = 0;
			while (!s_QuitRequested && (maxFrames <= 0 || n < maxFrames)) { RunFrame(); n++; }
			return n;
		}

		// Runs one frame; when Application.targetFrameRate > 0 it waits out the rest of the frame's time.
		public static void RunFrame()
		{
			float begin = Time.realtimeSinceStartup;
			Time.BeginFrame();
			SceneManager.ProcessPending();
			// Objects created or enabled during a Start are started too, before this frame's Update (as the engine does).
			for (bool started = true; started; )
			{
				started = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed) { started = true; mb.m_Started = true; Call(mb, Msg(mb.GetType()).Start); }
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_OnEnabled && mb.m_Started && !mb.m_Destroyed) Call(mb, Msg(mb.GetType()).Update);
			RunInvokes();
			StepCoroutines(false);
			Animator.UpdateAll();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_OnEnabled && mb.m_Started && !mb.m_Destroyed) Call(mb, Msg(mb.GetType()).LateUpdate);
			s_InEndOfFrame = true;
			StepCoroutines(true);
			s_InEndOfFrame = false;
			for (int i = s_DestroyLater.Count - 1; i >= 0; i--)
				if (s_DestroyLater[i].Value <= Time.time) { Object o = s_DestroyLater[i].Key; s_DestroyLater.RemoveAt(i); Object.Destroy(o); }
			while (s_ToDestroy.Count > 0)
			{
				Object[] batch = s_ToDestroy.ToArray();
				s_ToDestroy.Clear();
				foreach (Object o in batch) Object.DestroyNow(o);
			}
			if (Application.targetFrameRate > 0)
			{
				int wait = (int)((1f / Application.targetFrameRate - (Time.realtimeSinceStartup - begin)) * 1000f);
				if (wait > 0) Thread.Sleep(wait);
			}
		}

		// Destroys every object, clears all queues and restarts the clock (for tests).
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_All.ToArray()) if (go.transform.m_Parent == null) go.DestroyGameObject();
			GameObject.s_All.Clear();
			s_Behaviours.Clear(); Animator.s_Live.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_ToDestroy.Clear(); s_DestroyLater.Clear();
			s_QuitRequested = false;
			GameObject.s_AssetMode = 0;
			AssetBundle.s_Loaded.Clear();
			SceneManager.Reset();
			Time.Reset();
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) if (co.Ready(endOfFrame)) co.Step();
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (inv.Due > Time.time || !s_Invokes.Contains(inv)) continue;
				if (inv.Repeat > 0f) inv.Due += inv.Repeat; else s_Invokes.Remove(inv);
				MonoBehaviour mb = inv.Owner;
				if (mb == null) { s_Invokes.Remove(inv); continue; }
				Call(mb, FindMethod(mb.GetType(), inv.Method));
			}
		}

		internal static void DestroyLater(Object o, float t) { s_DestroyLater.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) if (ReferenceEquals(co.m_Owner, owner) && match(co)) co.Finish();
		}

		internal static Messages Msg(Type t)
		{
			Messages m;
			if (!s_Messages.TryGetValue(t, out m))
			{
				m = new Messages
				{
					Awake = FindMethod(t, "Awake", true), OnEnable = FindMethod(t, "OnEnable", true), Start = FindMethod(t, "Start", true),
					Update = FindMethod(t, "Update", true), LateUpdate = FindMethod(t, "LateUpdate", true),
					OnDisable = FindMethod(t, "OnDisable", true), OnDestroy = FindMethod(t, "OnDestroy", true),
				};
				s_Messages[t] = m;
			}
			return m;
		}

		// The most derived method of that name on a script type, any access level (no-argument one when noArgs).
		internal static MethodInfo FindMethod(Type t, string name, bool noArgs = false)
		{
			string key = t.AssemblyQualifiedName + ":" + name + noArgs;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type c = t; found == null && c != null && c != typeof(MonoBehaviour); c = c.BaseType)
				foreach (MethodInfo mi in c.GetMethods(flags))
					if (mi.Name == name && !mi.IsAbstract && mi.GetParameters().Length <= (noArgs ? 0 : 1)) { found = mi; if (mi.GetParameters().Length == 0) break; }
			s_Methods[key] = found;
			return found;
		}

		// Calls a script message; an exception is logged and the loop goes on, as in the engine.
		internal static void Call(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e && !mb.m_Destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}
	}
}

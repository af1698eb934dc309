// Stands in for Unity's Animator (Mecanim) and its controller asset. The controller is a plain JSON file (read by
// Resources.Load like a prefab file): {"defaultState": name, "states": [{"name", "parameter", "equals", "length",
// "behaviours": [{"<StateMachineBehaviour type>": {"<field>": value}}]}]}. There is no animation data: each frame
// (after Update and the coroutines) an animator in its default state enters the first state whose int parameter
// equals its value (OnStateEnter of the state's behaviours, fresh copies per animator), leaves it when length/speed
// has run (OnStateExit) and goes back to its default state. Parameters, Play and the update mode are kept as set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public class RuntimeAnimatorController : Object
	{
		internal string m_File, m_Json;

		internal static RuntimeAnimatorController FromFile(string file)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController { m_File = file, m_Json = File.ReadAllText(file) };
			c.m_Name = Path.GetFileNameWithoutExtension(file);
			return c;
		}
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		sealed class State
		{
			public string Name, Parameter;
			public int Equals;
			public float Length;
			public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
		}

		internal static readonly List<Animator> s_Live = new List<Animator>();

		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();
		[NonSerialized] RuntimeAnimatorController m_Built;
		[NonSerialized] List<State> m_StateList;
		[NonSerialized] State m_Default, m_Current;
		[NonSerialized] float m_StateTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public float speed { get; set; } = 1f;
		public float playbackTime { get; set; }
		/// <summary>
		/// Always zero here, because there is no animation data and so no root motion. Unity
		/// reports how far the root moved over the last evaluated frame.
		/// </summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }

		/// <summary>
		/// Unity's hash of a name is the same on every run. string.GetHashCode can differ between
		/// processes on .NET Core, so these values hold only within one run, where Play and the
		/// state infos agree.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		T Get<T>(string name) { object v; return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { m_Params[name] = value; }

		/// <summary>
		/// Only records the hash and time under the layer, and a negative layer becomes 0. Unlike
		/// Unity, it does not switch the state that Update steps, so no behaviour's enter or exit
		/// runs.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.shortNameHash = StringToHash(stateName);
			info.normalizedTime = normalizedTime;
			m_States[layer < 0 ? 0 : layer] = info;
		}

		// Live (active, enabled, in the scene) animators are stepped by the frame loop.
		internal override void UpdateState()
		{
			bool live = isActiveAndEnabled && m_GameObject.Live;
			if (live && !s_Live.Contains(this)) s_Live.Add(this);
			else if (!live) s_Live.Remove(this);
		}
		internal override void OnRemoved() { s_Live.Remove(this); }

		internal static void UpdateAll()
		{
			foreach (Animator a in s_Live.ToArray())
				if (!a.m_Destroyed && a.isActiveAndEnabled)
					a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		/// <summary>
		/// Unity also calls OnStateUpdate of the current state's behaviours each frame. This stub
		/// never calls it and calls only OnStateEnter and OnStateExit, from Enter.
		/// </summary>
		public void Update(float deltaTime)
		{
			if (runtimeAnimatorController != m_Built) Build();
			if (m_Current == null) return;
			m_StateTime += deltaTime * speed;
			if (m_Current != m_Default && m_Current.Length > 0f && m_StateTime >= m_Current.Length) Enter(m_Default);
			if (m_Current != m_Default) return;
			foreach (State s in m_StateList)
				if (s != m_Default && s.Parameter != null && GetInteger(s.Parameter) == s.Equals) { Enter(s); break; }
		}

		AnimatorStateInfo Info(State s)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.shortNameHash = StringToHash(s.Name);
			info.normalizedTime = s.Length > 0f ? m_StateTime / s.Length : 0f;
			return info;
		}

		void Enter(State next)
		{
			State was = m_Current;
			if (was != null)
				foreach (StateMachineBehaviour b in was.Behaviours)
					try { b.OnStateExit(this, Info(was), 0); } catch (Exception e) { Debug.LogException(e); }
			m_Current = next;
			m_StateTime = 0f;
			m_States[0] = Info(next);
			foreach (StateMachineBehaviour b in next.Behaviours)
				try { b.OnStateEnter(this, Info(next), 0); } catch (Exception e) { Debug.LogException(e); }
		}

		// This animator's own states and behaviours, read from the controller's file.
		void Build()
		{
			m_Built = runtimeAnimatorController;
			m_StateList = new List<State>();
			m_Default = m_Current = null;
			if (m_Built == null || m_Built.m_Json == null) return;
			JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(m_Built.m_Json, opt))
			{
				JsonElement root = doc.RootElement, v;
				string def = root.TryGetProperty("defaultState", out v) ? v.GetString() : null;
				foreach (JsonElement e in root.GetProperty("states").EnumerateArray())
				{
					State s = new State { Name = e.GetProperty("name").GetString() };
					if (e.TryGetProperty("parameter", out v)) s.Parameter = v.GetString();
					if (e.TryGetProperty("equals", out v)) s.Equals = v.GetInt32();
					if (e.TryGetProperty("length", out v)) s.Length = v.GetSingle();
					if (e.TryGetProperty("behaviours", out v))
						foreach (JsonElement be in v.EnumerateArray())
							foreach (JsonProperty p in be.EnumerateObject())
							{
								Type t = BehaviourType(p.Name);
								if (t == null) { Debug.LogWarning("controller " + m_Built.m_File + ": no behaviour type " + p.Name); continue; }
								StateMachineBehaviour b = (StateMachineBehaviour)Activator.CreateInstance(t, true);
								PrefabFile.SetFields(m_Built.m_File, b, p.Value);
								s.Behaviours.Add(b);
							}
					m_StateList.Add(s);
					if (s.Name == def || m_Default == null) m_Default = s;
				}
			}
			m_StateTime = 0f;
			m_Current = m_Default;
		}

		static Type BehaviourType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(StateMachineBehaviour).IsAssignableFrom(t)) return t;
			}
			return null;
		}
	}
}

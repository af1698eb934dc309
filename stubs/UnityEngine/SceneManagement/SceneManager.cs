// Stands in for UnityEngine.SceneManagement.SceneManager. Scenes are not files here: a host registers a builder
// per scene name (SceneManager.Builders / RegisterScene); loading a scene (at the start of the next frame)
// destroys the objects not kept by DontDestroyOnLoad (Single mode) and runs that builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<string> s_Order = new List<string>();
		static readonly List<Scene> s_Loaded = new List<Scene>();
		static readonly List<KeyValuePair<AsyncOperation, Scene>> s_Pending = new List<KeyValuePair<AsyncOperation, Scene>>();
		static readonly List<LoadSceneMode> s_PendingModes = new List<LoadSceneMode>();
		static Scene s_Active;

		// The public registry: scene name -> code that builds its objects. The build index is the order of registration.
		public static void RegisterScene(string name, Action build)
		{
			if (!s_Order.Contains(name)) s_Order.Add(name);
			s_Builders[name] = build;
		}

		public static int sceneCount { get { return Math.Max(1, s_Loaded.Count); } }
		public static Scene GetActiveScene() { return s_Active; }
		public static Scene GetSceneAt(int index) { return s_Loaded.Count == 0 ? s_Active : s_Loaded[index]; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

		static AsyncOperation Queue(string name, LoadSceneMode mode)
		{
			if (!s_Builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add(new KeyValuePair<AsyncOperation, Scene>(op, new Scene(name, s_Order.IndexOf(name))));
			s_PendingModes.Add(mode);
			return op;
		}

		public static bool UnloadScene(string sceneName) { return Unload(s_Loaded.FindIndex(s => s.name == sceneName)); }
		public static bool UnloadScene(int sceneBuildIndex) { return Unload(s_Loaded.FindIndex(s => s.buildIndex == sceneBuildIndex)); }
		static bool Unload(int i)
		{
			if (i < 0) return false;
			Scene s = s_Loaded[i];
			s_Loaded.RemoveAt(i);
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.m_Scene == s.handle && go.transform.m_Parent == null) Object.DestroyNow(go);
			return true;
		}

		// Called by EngineLoop at the start of each frame: performs the loads whose activation is allowed.
		internal static void ProcessPending()
		{
			for (int i = 0; i < s_Pending.Count; i++)
			{
				AsyncOperation op = s_Pending[i].Key;
				if (!op.allowSceneActivation) { op.m_Progress = 0.9f; continue; }
				Scene scene = s_Pending[i].Value;
				LoadSceneMode mode = s_PendingModes[i];
				s_Pending.RemoveAt(i); s_PendingModes.RemoveAt(i); i--;
				Load(scene, mode);
				op.Complete();
			}
		}

		static void Load(Scene scene, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.s_All.ToArray())
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_KeepOnLoad) Object.DestroyNow(go);
				s_Loaded.Clear();
				s_Active = scene;
				Time.s_LevelLoadTime = Time.time;
			}
			s_Loaded.Add(scene);
			int before = GameObject.s_CurrentScene;
			GameObject.s_CurrentScene = scene.handle;
			try { s_Builders[scene.name]?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { GameObject.s_CurrentScene = mode == LoadSceneMode.Single ? scene.handle : before; }
		}

		internal static void Reset()
		{
			s_Loaded.Clear(); s_Pending.Clear(); s_PendingModes.Clear();
			s_Active = default(Scene);
			GameObject.s_CurrentScene = 0;
		}
	}
}

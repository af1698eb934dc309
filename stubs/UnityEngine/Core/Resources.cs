// Stands in for UnityEngine.Resources. Here assets come from two places: objects a host registers by path
// (Resources.Register: a builder run once; GameObjects built there stay out of the scene, as prefabs), and
// files under Application.DataRoot/Resources, read as TextAsset (the path is matched without its extension).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> s_Built = new Dictionary<string, Object>();

		public static string Folder { get { return Path.Combine(Application.DataRoot, "Resources"); } }

		// Registers the code that makes the asset at that path (e.g. a prefab's GameObject tree).
		public static void Register(string path, Func<Object> build) { s_Builders[Key(path)] = build; s_Built.Remove(Key(path)); }

		// "Assets/Resources/Ui/Panel.prefab" and "ui/panel" give the same key.
		internal static string Key(string path)
		{
			string p = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
			if (p.StartsWith("assets/")) p = p.Substring(7);
			if (p.StartsWith("resources/")) p = p.Substring(10);
			int dot = p.LastIndexOf('.');
			return dot > p.LastIndexOf('/') ? p.Substring(0, dot) : p;
		}

		// A registered asset, built (once) in prefab mode.
		internal static Object Registered(string path)
		{
			string key = Key(path);
			Object o;
			if (s_Built.TryGetValue(key, out o) && o) return o;
			Func<Object> build;
			if (!s_Builders.TryGetValue(key, out build)) return null;
			GameObject.s_AssetMode++;
			try { o = build(); }
			finally { GameObject.s_AssetMode--; }
			s_Built[key] = o;
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Registered(path);
			if (o != null) return systemTypeInstance.IsInstanceOfType(o) ? o : null;
			if (systemTypeInstance != typeof(Object) && !typeof(TextAsset).IsAssignableFrom(systemTypeInstance)) return null;
			string file = FindFile(Path.Combine(Folder, path.Replace('\\', '/')));
			return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
		}

		static string FindFile(string path)
		{
			if (File.Exists(path)) return path;
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) return f;
			return null;
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.asset = Load(path, type);
			r.Complete();
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
	}
}

// Stands in for UnityEngine.Resources. Here assets come from objects a host registers by path (Resources.Register:
// a builder run once; GameObjects built there stay out of the scene, as prefabs) and from the files of the
// Resources folder (Folder; default Application.DataRoot/Resources), matched without extension and case:
// a .prefab file builds its GameObject once as an asset (PrefabFile), a RuntimeAnimatorController reads its file (also
// by its path under AssetsFolder), other files read as TextAsset. A GameObject or
// art asset (texture, material, sound, mesh, animation, NGUI atlas/font, ...) with no file gives a blank placeholder
// named after the file and one log line; a missing TextAsset gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> s_Built = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();
		static string s_Folder, s_AssetsFolder;

		// The Resources folder (the host points it at the app's Assets/Resources).
		public static string Folder
		{
			get { return s_Folder ?? Path.Combine(Application.DataRoot, "Resources"); }
			set { s_Folder = value; }
		}
		// The folder holding the app's assets (Resources and the bundles' sources), for prefab paths such as
		// "bundle/gui/x.prefab" that no loaded bundle holds; default: the folder above Folder.
		public static string AssetsFolder
		{
			get { return s_AssetsFolder ?? Path.GetDirectoryName(Folder); }
			set { s_AssetsFolder = value; }
		}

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

		// A registered asset, built (once) in prefab mode; or a prefab file built before.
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
			if (o != null) return As(o, systemTypeInstance);
			bool wantsObject = WantsGameObject(systemTypeInstance);
			string file = FindFile(Folder, Key(path), wantsObject);
			if (file != null && wantsObject && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
				return As(Prefab(Key(path), file), systemTypeInstance);
			if (systemTypeInstance == typeof(RuntimeAnimatorController))
			{
				// an animator controller file, in Resources or by its path under the assets folder (a bundle's source)
				file = file ?? FindFile(AssetsFolder, Key(path), false);
				if (file != null) return RuntimeAnimatorController.FromFile(file);
			}
			if (file != null && (systemTypeInstance == typeof(Object) || typeof(TextAsset).IsAssignableFrom(systemTypeInstance)))
				return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			return Missing(path, systemTypeInstance);
		}

		// The prefab a prefab file's reference names: Resources first, then the loaded bundles, then the assets folder.
		internal static GameObject PrefabAt(string path)
		{
			GameObject go = Registered(path) as GameObject;
			if (go != null) return go;
			string file = FindFile(Folder, Key(path), true);
			if (file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) return Prefab(Key(path), file);
			foreach (AssetBundle b in AssetBundle.s_Loaded.ToArray())
			{
				GameObject g = b.Prefab(path) ?? b.Prefab(Path.GetFileName(path));
				if (g != null) return g;
			}
			string rel = path.Replace('\\', '/').TrimStart('/');
			if (rel.StartsWith("assets/", StringComparison.OrdinalIgnoreCase)) rel = rel.Substring(7);
			string key = "assets:" + Key(rel);
			Object o;
			if (s_Built.TryGetValue(key, out o) && o) return (GameObject)o;
			file = FindFile(AssetsFolder, Key(rel), true);
			if (file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) return Prefab(key, file);
			return (GameObject)Missing(path, typeof(GameObject));
		}

		static GameObject Prefab(string key, string file)
		{
			GameObject go = PrefabFile.BuildAsset(file, File.ReadAllText(file));
			if (go != null) s_Built[key] = go;
			return go;
		}

		internal static bool WantsGameObject(Type t) { return t.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(t); }

		// The asset as the type asked for: a prefab asked as a component gives that component of its root.
		internal static Object As(Object o, Type t)
		{
			if (o == null) return null;
			if (t.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
			return null;
		}

		// The blank placeholder of a missing GameObject or art asset (made once per path and type, logged once).
		internal static Object Missing(string path, Type t)
		{
			bool component = typeof(Component).IsAssignableFrom(t);
			string asm = t.Assembly.GetName().Name;
			if (t == typeof(Object) || t.IsAbstract || typeof(TextAsset).IsAssignableFrom(t) || t == typeof(AssetBundle) || t == typeof(AssetBundleManifest)
				|| (component && asm != "UnityEngine" && asm != "NGUI")) return null;
			string key = Key(path) + "|" + t.FullName;
			Object o;
			if (s_Placeholders.TryGetValue(key, out o) && o) return o;
			string name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
			if (t == typeof(GameObject) || component)
			{
				GameObject.s_AssetMode++;
				try
				{
					GameObject go = new GameObject(name);
					o = component ? go.AddComponent(t) : go;
				}
				finally { GameObject.s_AssetMode--; }
			}
			else
			{
				try { o = (Object)Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { return null; }
				o.m_Name = name;
			}
			Debug.LogWarning("missing asset (placeholder): " + path);
			s_Placeholders[key] = o;
			return o;
		}

		// The file under root whose path without extension matches the key, ignoring case (a .prefab first when a
		// GameObject is asked, else another file first).
		static string FindFile(string root, string key, bool prefabFirst)
		{
			string dir = root;
			string[] parts = key.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string found = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)) continue;
				if (f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) == prefabFirst) return f;
				found = f;
			}
			return found;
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

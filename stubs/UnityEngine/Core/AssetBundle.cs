// Stands in for UnityEngine.AssetBundle. Here a bundle file is a zip archive: each entry is an asset, loaded
// as a TextAsset (an entry named "AssetBundleManifest" loads as the AssetBundleManifest; an entry ending in
// ".prefab" asked as a GameObject builds it from its JSON, once, as PrefabFile does); an asset with no entry is
// looked up among the objects the host registered with Resources.Register (prefabs), else a missing GameObject or
// art asset gives a blank placeholder and a log line, as Resources does.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();
		readonly HashSet<string> m_Prefabs = new HashSet<string>();
		readonly Dictionary<string, GameObject> m_Built = new Dictionary<string, GameObject>();

		// Reads the bundle's bytes; null when they are not a zip archive.
		internal static AssetBundle FromBytes(string name, byte[] data)
		{
			AssetBundle b = new AssetBundle();
			b.m_Name = name;
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						MemoryStream ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						b.m_Entries[Resources.Key(e.FullName)] = ms.ToArray();
						b.m_Entries[Resources.Key(e.Name)] = ms.ToArray();
						if (e.Name.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) { b.m_Prefabs.Add(Resources.Key(e.FullName)); b.m_Prefabs.Add(Resources.Key(e.Name)); }
					}
			}
			catch (InvalidDataException) { return null; }
			s_Loaded.Add(b);
			return b;
		}

		public bool Contains(string name) { return m_Entries.ContainsKey(Resources.Key(name)) || Resources.Registered(name) != null; }

		// The prefab entry of that name, built once; null when the bundle has none.
		internal GameObject Prefab(string name)
		{
			string key = Resources.Key(name);
			GameObject go;
			if (m_Built.TryGetValue(key, out go) && go) return go;
			if (!m_Prefabs.Contains(key)) return null;
			go = PrefabFile.BuildAsset(m_Name + "/" + name, new TextAsset(name, m_Entries[key]).text);
			m_Built[key] = go;
			return go;
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			byte[] data;
			Object o = null;
			string key = Resources.Key(name);
			if (m_Entries.TryGetValue(key, out data))
			{
				if (type == typeof(AssetBundleManifest)) o = AssetBundleManifest.Parse(data);
				else if (m_Prefabs.Contains(key) && Resources.WantsGameObject(type)) o = Resources.As(Prefab(name), type);
				else o = new TextAsset(Path.GetFileNameWithoutExtension(name), data);
			}
			else
				o = Resources.As(Resources.Registered(name), type) ?? Resources.Missing(m_Name + "/" + name, type);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = LoadAsset(name, type);
			r.Complete();
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Entries.Clear(); m_Prefabs.Clear(); s_Loaded.Remove(this); m_Destroyed = true; }
	}
}

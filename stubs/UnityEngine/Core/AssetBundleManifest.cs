// Stands in for UnityEngine.AssetBundleManifest. Here it is read from a text entry of a bundle, one line per
// bundle: "name<TAB>hash<TAB>dependency,dependency" (the direct dependencies; the last column may be empty).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();
		readonly Dictionary<string, string[]> m_Deps = new Dictionary<string, string[]>();
		readonly List<string> m_Names = new List<string>();

		/// <summary>
		/// Unity has no Parse; it loads the manifest from its bundle as an asset named
		/// AssetBundleManifest.
		/// </summary>
		internal static AssetBundleManifest Parse(byte[] data)
		{
			AssetBundleManifest m = new AssetBundleManifest();
			m.m_Name = "AssetBundleManifest";
			foreach (string raw in Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] cols = raw.Trim('\r', '\uFEFF').Split('\t');
				if (cols[0].Length == 0) continue;
				m.m_Names.Add(cols[0]);
				m.m_Hashes[cols[0]] = Hash128.Parse(cols.Length > 1 ? cols[1] : "");
				m.m_Deps[cols[0]] = cols.Length > 2 && cols[2].Length > 0 ? cols[2].Split(',') : new string[0];
			}
			return m;
		}

		public string[] GetAllAssetBundles() { return m_Names.ToArray(); }
		public Hash128 GetAssetBundleHash(string assetBundleName) { Hash128 h; return m_Hashes.TryGetValue(assetBundleName, out h) ? h : default(Hash128); }
		public string[] GetDirectDependencies(string assetBundleName) { string[] d; return m_Deps.TryGetValue(assetBundleName, out d) ? (string[])d.Clone() : new string[0]; }
		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> all = new List<string>();
			Queue<string> todo = new Queue<string>(GetDirectDependencies(assetBundleName));
			while (todo.Count > 0)
			{
				string d = todo.Dequeue();
				if (d == assetBundleName || all.Contains(d)) continue;
				all.Add(d);
				foreach (string n in GetDirectDependencies(d)) todo.Enqueue(n);
			}
			return all.ToArray();
		}
	}
}

// Stands in for UnityEngine.AssetBundle. Here a bundle file is a zip archive: each entry is an asset, loaded
// as a TextAsset (an entry named "AssetBundleManifest" loads as the AssetBundleManifest); an asset with no entry
// is looked up among the objects the host registered with Resources.Register (prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();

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
					}
			}
			catch (InvalidDataException) { return null; }
			return b;
		}

		public bool Contains(string name) { return m_Entries.ContainsKey(Resources.Key(name)) || Resources.Registered(name) != null; }

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			byte[] data;
			Object o = null;
			if (m_Entries.TryGetValue(Resources.Key(name), out data))
				o = type == typeof(AssetBundleManifest) ? (Object)AssetBundleManifest.Parse(data) : new TextAsset(Path.GetFileNameWithoutExtension(name), data);
			else
				o = Resources.Registered(name);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = LoadAsset(name, type);
			r.Complete();
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Entries.Clear(); m_Destroyed = true; }
	}
}

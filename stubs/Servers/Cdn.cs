// Stands in for the CDN: packs Assets/bundle as the engine stand-in reads asset bundles (a zip, one entry per asset).
// Each folder, Assets/bundle itself and the folders holding only folders included, is one bundle
// "assets/bundle/<folder path, lower-case>.abdf" of that folder's own files (entries by file name), so that
// AssetLoader.FindBundle, walking a key up its folders, always ends on a bundle. Served under <cdn>/<platform>/:
// "<platform>" = the manifest bundle (entry "AssetBundleManifest": "name<TAB>content hash<TAB>" per bundle),
// "bundle_infos.xml" = each bundle's size and tags (its folder's name and its files' names: the tags the loading
// steps name, such as "Tutorial", a model or a stage, find the bundle holding them), and each bundle by name.
// The manifest request packs afresh (so edited files reach the next run); bundles come from the last pack.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

public class Cdn
{
	public class Bundle
	{
		public byte[] Data;
		public string Hash;
		public List<string> Tags = new List<string>();
	}

	readonly string m_Folder;
	Dictionary<string, Bundle> m_Bundles;

	public Cdn(string bundleFolder)
	{
		m_Folder = bundleFolder;
	}

	/// <summary> Packs every folder of Assets/bundle; returns the bundles by name. </summary>
	public Dictionary<string, Bundle> Pack()
	{
		Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();
		if (Directory.Exists(m_Folder))
		{
			string assets = Path.GetDirectoryName(m_Folder);
			List<string> folders = new List<string>(Directory.GetDirectories(m_Folder, "*", SearchOption.AllDirectories));
			folders.Insert(0, m_Folder);
			foreach (string folder in folders)
			{
				string name = ("assets/" + Path.GetRelativePath(assets, folder).Replace('\\', '/')).ToLowerInvariant() + ".abdf";
				Bundle b = new Bundle();
				b.Tags.Add(Path.GetFileName(folder).ToLowerInvariant());
				string[] files = Directory.GetFiles(folder);
				Array.Sort(files, StringComparer.Ordinal);
				MemoryStream ms = new MemoryStream();
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
					foreach (string file in files)
					{
						ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
						entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);	// same files, same bytes, same hash
						using (Stream s = entry.Open())
						{
							byte[] data = File.ReadAllBytes(file);
							s.Write(data, 0, data.Length);
						}
						string tag = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
						if (!b.Tags.Contains(tag)) b.Tags.Add(tag);
					}
				b.Data = ms.ToArray();
				b.Hash = Convert.ToHexString(MD5.HashData(b.Data)).ToLowerInvariant();
				bundles[name] = b;
			}
		}
		lock (this)
			m_Bundles = bundles;
		return bundles;
	}

	/// <summary> The file at "<platform>/<name>" under the CDN path; null when there is none. </summary>
	public byte[] Get(string rest)
	{
		int slash = rest.IndexOf('/');
		if (slash <= 0) return null;
		string platform = rest.Substring(0, slash);
		string name = rest.Substring(slash + 1);
		Dictionary<string, Bundle> bundles;
		if (name == platform)
		{
			bundles = Pack();
			StringBuilder manifest = new StringBuilder();
			foreach (KeyValuePair<string, Bundle> b in bundles)
				manifest.Append(b.Key).Append('\t').Append(b.Value.Hash).Append("\t\n");
			Program.Log("[cdn] GET " + rest + ": manifest of " + bundles.Count + " bundles");
			return Zip("AssetBundleManifest", Encoding.UTF8.GetBytes(manifest.ToString()));
		}
		lock (this)
			bundles = m_Bundles;
		if (bundles == null) bundles = Pack();
		if (name == "bundle_infos.xml")
		{
			StringBuilder xml = new StringBuilder("<bundles>\n");
			foreach (KeyValuePair<string, Bundle> b in bundles)
			{
				xml.Append("<bundle name=\"").Append(b.Key).Append("\" size=\"").Append(b.Value.Data.Length).Append("\">");
				foreach (string tag in b.Value.Tags)
					xml.Append("<tags>").Append(System.Security.SecurityElement.Escape(tag)).Append("</tags>");
				xml.Append("</bundle>\n");
			}
			xml.Append("</bundles>\n");
			Program.Log("[cdn] GET " + rest);
			return Encoding.UTF8.GetBytes(xml.ToString());
		}
		Bundle bundle;
		if (!bundles.TryGetValue(name, out bundle)) return null;
		Program.Log("[cdn] GET " + rest + " (" + bundle.Data.Length + " bytes)");
		return bundle.Data;
	}

	static byte[] Zip(string entryName, byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
		using (Stream s = zip.CreateEntry(entryName).Open())
			s.Write(data, 0, data.Length);
		return ms.ToArray();
	}
}

// Stands in for UnityEngine.Caching: the bundle cache used by WWW.LoadFromCacheOrDownload, kept as files under
// Application.temporaryCachePath, one file per bundle file name and version: as in the engine, a url that names
// the same bundle file elsewhere (e.g. "file://<bundle>") finds the copy downloaded from the CDN.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Caching
	{
		public static bool compressionEnabled { get; set; }
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

		public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(CacheFile(url, hash.ToString())); }

		internal static string CacheFile(string url, string version)
		{
			int q = url.IndexOf('?');
			string file = (q < 0 ? url : url.Substring(0, q)).Replace('\\', '/');
			file = file.Substring(file.LastIndexOf('/') + 1);
			StringBuilder sb = new StringBuilder();
			foreach (char c in file) sb.Append(char.IsLetterOrDigit(c) || c == '.' ? c : '_');
			return Path.Combine(Application.temporaryCachePath, sb + "@" + version);
		}
	}
}

// Stands in for UnityEngine.Caching: the bundle cache used by WWW.LoadFromCacheOrDownload, kept as files under
// Application.temporaryCachePath (one file per url and version).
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
			StringBuilder sb = new StringBuilder();
			foreach (char c in url) sb.Append(char.IsLetterOrDigit(c) || c == '.' ? c : '_');
			return Path.Combine(Application.temporaryCachePath, sb + "@" + version);
		}
	}
}

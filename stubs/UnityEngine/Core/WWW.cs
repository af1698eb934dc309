// Stands in for UnityEngine.WWW. Here a real request runs in the background with System.Net.Http: GET, or POST
// when post data is given (with the given headers), to the url's host and port as HostMap maps them;
// file:// urls and plain paths are read from disk.
// LoadFromCacheOrDownload keeps a copy per bundle file and version (see Caching). A coroutine may yield it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();
		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;
		bool m_BundleRead;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			m_Url = url;
			Task.Run(() => Fetch(postData, headers, cacheFile));
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, null, null, Caching.CacheFile(url, hash.ToString())); }

		async Task Fetch(byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			try
			{
				if (cacheFile != null && File.Exists(cacheFile)) m_Bytes = File.ReadAllBytes(cacheFile);
				else if (!m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					m_Bytes = File.ReadAllBytes(m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(m_Url.Substring(7)) : m_Url);
				else
				{
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, HostMap.MapUrl(m_Url));
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							{
								req.Content.Headers.Remove(h.Key);
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					using (HttpResponseMessage resp = await s_Http.SendAsync(req))
					{
						m_Bytes = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				if (cacheFile != null && m_Error == null && !File.Exists(cacheFile)) File.WriteAllBytes(cacheFile, m_Bytes);
			}
			catch (Exception e) { m_Error = e.GetBaseException().Message; }
			finally { if (m_Bytes == null) m_Bytes = new byte[0]; m_Done = true; }
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? new TextAsset("", m_Bytes).text : ""; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null) return null;
				if (!m_BundleRead) { m_BundleRead = true; m_Bundle = AssetBundle.FromBytes(BundleName(m_Url), m_Bytes); }
				return m_Bundle;
			}
		}
		// The bundle's name for the log: its url without the scheme and host.
		static string BundleName(string url)
		{
			Uri uri;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url.Substring(7);
			return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath.TrimStart('/') : url;
		}
		public override bool keepWaiting { get { return !m_Done; } }
		public void Dispose() { }

		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}

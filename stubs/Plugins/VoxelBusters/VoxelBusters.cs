// Stands in for VoxelBusters.Utility (Cross Platform Native Plugins): URL wraps an address,
// DownloadTexture fetches it through UnityEngine.WWW and reports a texture (holding the url as its
// name) or the error, and JSONUtility.FromJSON parses JSON into Dictionary<string, object>,
// List<object>, string, long, double, bool or null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace VoxelBusters.Utility
{
	public class URL
	{
		public string URLString { get; private set; }

		public URL(string urlString)
		{
			URLString = urlString;
		}

		public static URL URLWithString(string urlString)
		{
			return new URL(urlString);
		}

		public static URL FileURLWithPath(string path)
		{
			return new URL(path.StartsWith("file://") ? path : "file://" + path);
		}
	}

	public class DownloadTexture
	{
		public delegate void Completion(Texture2D texture, string error);

		readonly URL m_URL;
		public Completion OnCompletion;

		/// <summary>
		/// This stub ignores isAsynchronous and autoFixOrientation: the fetch always runs as a
		/// coroutine and nothing is reoriented.
		/// </summary>
		public DownloadTexture(URL url, bool isAsynchronous, bool autoFixOrientation)
		{
			m_URL = url;
		}

		public void StartRequest()
		{
			GameObject host = new GameObject("DownloadTexture");
			host.AddComponent<Runner>().StartCoroutine(Fetch(host));
		}

		IEnumerator Fetch(GameObject host)
		{
			WWW www = new WWW(m_URL.URLString);
			yield return www;
			// The texture carries none of the downloaded bytes, only the url as its name, whereas
			// the plug-in reports the downloaded image.
			Texture2D texture = www.error == null ? new Texture2D { name = m_URL.URLString } : null;
			OnCompletion?.Invoke(texture, www.error);
			UnityEngine.Object.Destroy(host);
		}

		class Runner : MonoBehaviour { }
	}

	public static class JSONUtility
	{
		public static object FromJSON(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						map[p.Name] = Convert(p.Value);
					return map;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

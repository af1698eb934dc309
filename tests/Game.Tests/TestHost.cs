using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the engine stand-in's frame loop for a test, with a fresh scene and data folder.
/// </summary>
public static class Frames
{
	public static void Reset()
	{
		EngineLoop.Reset();
		// the session's send queue is static: a request left over from another test would hold this one up
		((System.Collections.IList)typeof(NSession).GetField("m_SendOpers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		Application.DataRoot = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Resources.Folder = null;
		Resources.AssetsFolder = null;
	}

	/// <summary>
	/// The app's prefab files from the repo's Assets, by the paths the game loads them by: each is linked into the
	/// test's Resources folder ("Prefabs/UI/..." from Assets/Resources; "bundle/gui/..." from Assets/bundle, as a
	/// total package loads bundle paths from Resources), and the prefab paths inside them resolve in the repo's Assets.
	/// </summary>
	public static void PrefabFiles(params string[] paths)
	{
		string assets = Path.Combine(PlayerStartTests.Root(), "Assets");
		Resources.Folder = null;	// the test's own folder, never the repo's
		Resources.AssetsFolder = assets;
		foreach (string path in paths)
		{
			string file = path.EndsWith(".prefab") ? path : path + ".prefab";
			string link = Path.Combine(Resources.Folder, file);
			if (File.Exists(link))
				continue;
			string target = Path.Combine(assets, file.StartsWith("bundle/") ? "" : "Resources", file);
			Assert.True(File.Exists(target), "no prefab file " + target);
			Directory.CreateDirectory(Path.GetDirectoryName(link));
			File.CreateSymbolicLink(link, target);
		}
	}

	/// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
	public static void RunUntil(Func<bool> done, double seconds = 30)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!done())
		{
			Assert.True(DateTime.UtcNow < end, "timed out waiting on the frame loop");
			EngineLoop.RunFrame();
			Thread.Sleep(1);
		}
	}

	public static T Spawn<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	/// <summary>The data tables of Assets/bundle/xml, loaded as the patch loads them (its loading list).</summary>
	public static NDataManager LoadTables()
	{
		string xml = Path.Combine(Resources.Folder, "bundle", "xml");
		Directory.CreateDirectory(Path.GetDirectoryName(xml));
		Directory.CreateSymbolicLink(xml, Path.Combine(PlayerStartTests.Root(), "Assets", "bundle", "xml"));
		NDataManager data = NDataManager.sm_Instance ?? Spawn<NDataManager>();
		data.m_XmlLoadingPath = "bundle/xml/xmlLoadingList.xml";
		data.StartCoroutine(data.LoadDataCo());
		RunUntil(() => data.LoadComplete);
		return data;
	}
}

/// <summary>
/// A game server for tests on 127.0.0.1: it answers the game's POST /api/&lt;packet&gt; requests the way the
/// protocol does (the reply JSON AES-encrypted in {"Data": ...}) and keeps each decrypted request.
/// </summary>
public sealed class GameServerFake : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly ConcurrentDictionary<string, Func<JObject, object>> m_Replies = new ConcurrentDictionary<string, Func<JObject, object>>();
	public readonly ConcurrentQueue<KeyValuePair<string, JObject>> Requests = new ConcurrentQueue<KeyValuePair<string, JObject>>();
	public string Url { get; private set; }

	public GameServerFake()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/api/";
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>Sets the reply to a packet; ret_code 0 (success) unless the reply sets it.</summary>
	public void On(string packet, Func<JObject, object> reply) { m_Replies[packet] = reply; }

	public JObject Request(string packet)
	{
		foreach (var r in Requests)
			if (r.Key == packet)
				return r.Value;
		return null;
	}

	void Serve()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = m_Listener.GetContext(); }
			catch { return; }
			try { Answer(ctx); }
			catch (Exception) { }	// the test ended while a request was in flight
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		string packet = ctx.Request.Url.AbsolutePath.Substring("/api/".Length);
		string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
		JObject request = JObject.Parse(AES256Cipher.AES_decrypt(body));
		Requests.Enqueue(new KeyValuePair<string, JObject>(packet, request));
		Func<JObject, object> reply;
		JObject answer = m_Replies.TryGetValue(packet, out reply) ? JObject.FromObject(reply(request)) : new JObject();
		if (answer["ret_code"] == null)
			answer["ret_code"] = 0;
		byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Data = AES256Cipher.AES_encrypt(answer.ToString(Formatting.None)) }));
		ctx.Response.OutputStream.Write(data, 0, data.Length);
		ctx.Response.Close();
	}

	public void Dispose() { m_Listener.Close(); }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Start-up. The patch scene asks the update server for the service status, takes the game server and the CDN
// from the reply, downloads the bundle manifest, the bundle list and the bundles, loads the data tables from the
// downloaded bundle and moves on to the title scene.
public class StartPathTests
{
	// The session's update-server setting, pointed at the test's server.
	class PatchSession : NSession
	{
		public void PointUpdateServerAt(string url) { UDWurlSelector[UDWSelecteServer] = url; }
	}

	// Plain GET on 127.0.0.1: the update server's status reply and the CDN's files, by path.
	sealed class FileServer : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly string Url;

		public FileServer()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			m_Listener.Prefixes.Add(Url + "/");
			m_Listener.Start();
			new Thread(() =>
			{
				while (m_Listener.IsListening)
				{
					try
					{
						HttpListenerContext ctx = m_Listener.GetContext();
						byte[] data;
						lock (Files)
							Files.TryGetValue(ctx.Request.Url.AbsolutePath, out data);
						ctx.Response.StatusCode = data == null ? 404 : 200;
						if (data != null)
							ctx.Response.OutputStream.Write(data, 0, data.Length);
						ctx.Response.Close();
					}
					catch (Exception) { }
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { m_Listener.Close(); }
	}

	static byte[] Bundle(params string[] nameAndText)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			for (int i = 0; i < nameAndText.Length; i += 2)
				using (StreamWriter w = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open()))
					w.Write(nameAndText[i + 1]);
		return ms.ToArray();
	}

	// The objects kept across scenes (a fresh process: no bundle list yet), then the patch scene, as the logo
	// scene hands on to it; the CDN serves one bundle with the table list and the string table.
	static PatchSession StartPatch(FileServer server)
	{
		server.Files["/cdn/Windows/Windows"] = Bundle("AssetBundleManifest", "assets/bundle/xml.abdf\t1f\t\n");
		server.Files["/cdn/Windows/bundle_infos.xml"] = Encoding.UTF8.GetBytes(
			"<bundles><bundle name=\"assets/bundle/xml.abdf\" size=\"10\"><tags>xml</tags></bundle></bundles>");
		server.Files["/cdn/Windows/assets/bundle/xml.abdf"] = Bundle(
			"xmlLoadingList.xml", "<list><StringPathData><xmlPath>bundle/xml/string.xml</xmlPath></StringPathData></list>",
			"string.xml", "<rows><row><id>10</id><string>Hello</string></row></rows>");
		NDataManager.sm_LoadedComplete = false;
		AssetLoader.InitManifest = false;
		AssetLoader.InitBundleInfomations = false;
		foreach (string name in new[] { "m_BundleInfomations", "m_LoadedAssetBundles" })
			((System.Collections.IDictionary)typeof(AssetLoader).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();

		GameObject keep = new GameObject("Managers");
		keep.AddComponent<NDontDestroy>();
		keep.AddComponent<AssetLoader>().m_DownloadAllAtOnce = true;	// the patch fetches every bundle
		keep.AddComponent<NConstants>();
		keep.AddComponent<NUDWSystemManager>();
		keep.AddComponent<NDataManager>();
		keep.AddComponent<NApplication>();
		PatchSession session = keep.AddComponent<PatchSession>();
		session.PointUpdateServerAt(server.Url + "/udw");
		EngineLoop.RunFrame();

		SceneManager.RegisterScene("scenePatch", () => new GameObject("Patch").AddComponent<NPacthManager>());
		SceneManager.RegisterScene("sceneTitle", () => new GameObject("Title").AddComponent<NTitleManager>());
		SceneManager.LoadScene("scenePatch");
		return session;
	}

	static byte[] Status(string gameServer, string cdn)
	{
		return Encoding.UTF8.GetBytes("{\"Code\":\"0\",\"Url\":\"" + gameServer + "\",\"Msg\":\"\",\"ext\":\"" + cdn + "\"}");
	}

	[Fact]
	public void PatchStageDownloadsTheBundlesLoadsTheTablesAndOpensTheTitle()
	{
		Frames.Reset();
		using (FileServer server = new FileServer())
		using (GameServerFake game = new GameServerFake())
		{
			game.On("RequestSeed", req => new { seed = "s1" });
			server.Files["/udw"] = Status(game.Url, server.Url + "/cdn");
			PatchSession session = StartPatch(server);
			Frames.RunUntil(() => NTitleManager.sm_Instance != null, 60);

			// The game server named by the update server gets the seed request; the tables come from the bundle.
			Assert.Equal(NSceneStage.SceneStage_Title, session.CurrentStage);
			Assert.Equal(game.Url, session.SelectGameServer);
			Frames.RunUntil(() => game.Request("RequestSeed") != null);
			Assert.Equal("Hello", NDataManager.sm_Instance.GetStringDataMap()[10]);
		}
	}

	[Fact]
	public void FailedStatusQueryAsksToRetryAndTheRetryGoesOn()
	{
		Frames.Reset();
		Resources.Folder = Path.Combine(PlayerStartTests.Root(), "Assets", "Resources");	// the message box prefab file
		using (FileServer server = new FileServer())
		{
			PatchSession session = StartPatch(server);
			Frames.RunUntil(() => NOkMessageBoxV4.sm_OkMessageBox != null);
			Assert.Equal(NSceneStage.SceneStage_Patch, session.CurrentStage);
			Assert.Equal(GameLoad.LoadAndDownloadStep.UDW, AssetLoader.CurrentStep);

			// A reply that is no status (a page in its place) counts as a failure too: asked again, then the box.
			lock (server.Files)
				server.Files["/udw"] = Encoding.UTF8.GetBytes("<html>Service Unavailable</html>");
			GameObject box = NOkMessageBoxV4.sm_OkMessageBox;
			box.GetComponent<NOkMessageBoxV4>().OnClick_Close();
			Frames.RunUntil(() => NOkMessageBoxV4.sm_OkMessageBox != null && NOkMessageBoxV4.sm_OkMessageBox != box);

			// The server comes back; the box's OK asks again and the patch goes on to the title.
			lock (server.Files)
				server.Files["/udw"] = Status("http://127.0.0.1:1/api/", server.Url + "/cdn");
			NOkMessageBoxV4.sm_OkMessageBox.GetComponent<NOkMessageBoxV4>().OnClick_Close();
			Frames.RunUntil(() => NTitleManager.sm_Instance != null, 60);
			Assert.Equal(NSceneStage.SceneStage_Title, session.CurrentStage);
		}
		Resources.Folder = null;
	}
}

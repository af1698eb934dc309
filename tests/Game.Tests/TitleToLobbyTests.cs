using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// On the title screen a returning player's tap (desktop build: no platform sign-in) logs in with the
// stored user id; the game goes through the lobby loading scene (its preloads; no CDN bundles) into the lobby, which
// starts asking for the player's data; once loaded, the back key offers to quit.
public class TitleToLobbyTests
{
	[Fact]
	public void TapOnTheTitleLogsInLoadsTheLobbyAndTheLobbyAsksForTheCards()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			server.On("UserLogin", req => new { session_key = "77:token", user_info = new { nick_name = "Hero" }, master_card = (object)null, chatServer = new string[0], chatGuildServer = new string[0] });

			// The objects kept across scenes; the assets come with the app (no CDN), the fade runs for real.
			GameObject keep = new GameObject("Managers");
			keep.AddComponent<NDontDestroy>();
			keep.AddComponent<AssetLoader>().m_TotalPackage = true;
			foreach (System.Type t in new[] { typeof(NConstants), typeof(NDataManager), typeof(NUserInstance), typeof(NGuildInven), typeof(NStageInstance), typeof(NCardTroopInven), typeof(NNotifyInven), typeof(NApplication) })
				keep.AddComponent(t);
			NSession session = keep.AddComponent<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			new GameObject("UI Camera").AddComponent<NDontDestroy>();
			Resources.Folder = System.IO.Path.Combine(PlayerStartTests.Root(), "Assets", "Resources");	// the fade and quit box prefab files
			NConfigManager.UserGuid = "device-1";
			EngineLoop.RunFrame();

			SceneManager.RegisterScene("sceneTitle", () =>
			{
				new GameObject("Title").AddComponent<NTitleManager>();
				new GameObject("TitleGui").AddComponent<NSceneTitleRootGui>();
			});
			SceneManager.RegisterScene("sceneLobbyLoading", () => new GameObject("LobbyLoading").AddComponent<NLobbyLoading>());
			SceneManager.RegisterScene("sceneLobbyLv1", () => new GameObject("Lobby").AddComponent<NRtLobbyManager>().m_SpawnObjList = new NPlayer[0]);
			SceneManager.LoadScene("sceneTitle");
			Frames.RunUntil(() => NSceneTitleRootGui.sm_Instance != null);

			NSceneTitleRootGui.sm_Instance.TouchScreen();
			Frames.RunUntil(() => NLobbyLoading.sm_Instance != null);
			Assert.Equal("device-1", (string)server.Request("UserLogin")["social_id"]);
			Assert.False(NPlatformLoginManager.authenticated(PlatformCode.AOS));

			// No guild: the plain lobby scene; the lobby's start fetches the tutorial list, then the card inventory.
			Frames.RunUntil(() => NRtLobbyManager.sm_RtInstance != null);
			Assert.Equal(NSceneStage.SceneStage_Lobby, session.CurrentStage);
			Frames.RunUntil(() => server.Request("CardInvenInfo") != null);
			Assert.NotNull(server.Request("TutorialList"));

			// The loading is over: the back key in the lobby asks whether to quit.
			NApplication.sm_Instance.QuestionAppQuit();
			Frames.RunUntil(() => NMessageBoxAppQuit.sm_Instance != null, 10);
			Resources.Folder = null;
		}
	}
}

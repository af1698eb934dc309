using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene manager and asset loader the game's dialogs open through, with the notice and message-box prefab
/// files (the boxes find their texts by child name).
/// </summary>
static class DialogShell
{
	public static NManagerBase Open()
	{
		// A total package loads every asset, bundle paths too, from Resources.
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		NManagerBase manager = Frames.Spawn<NManagerBase>();
		Frames.PrefabFiles("bundle/gui/notice/NPanelNoticePreFab", "Prefabs/UI/MsgBox/NOkMessageBoxPreFab",
			"Prefabs/UI/MsgBox/NOkMessageBoxV4PreFab", "Prefabs/UI/MsgBox/NPanelMessageBoxYesNo");
		return manager;
	}

	/// <summary>The content text of an open box, or null when none is open.</summary>
	public static string Text(GameObject box)
	{
		if (box == null)
			return null;
		return box.GetComponentsInChildren<UILabel>(true).First(l => l.gameObject.name == "spContentText").text;
	}

	/// <summary>The texts of the notices on screen.</summary>
	public static string[] Notices()
	{
		return Object.FindObjectsOfType<NNotice>().Select(n => n.NOTICE).ToArray();
	}

	public static void WriteResource(string path, string text)
	{
		string file = Path.Combine(Resources.Folder, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}
}

// Start-up. The patch stage's data load reads the table list, then the built-in string and slang tables.
// Lobby navigation, the stage stack and the stage-to-scene switch.
public class StartupTests
{
	[Fact]
	public void DataLoadReadsTheListedStringAndSlangTablesAndArmsTheFilter()
	{
		Frames.Reset();
		DialogShell.WriteResource("xml/xmlloadinglist.xml",
			"<list><StringPathData><xmlPath>Resources/xml/string.xml</xmlPath></StringPathData>" +
			"<SlangPathData><xmlPath>Resources/xml/slang.xml</xmlPath></SlangPathData></list>");
		DialogShell.WriteResource("xml/string.xml",
			"<rows><row><id>10</id><string>Hello</string></row><row><id>12</id><string>World</string></row>" +
			"<row><id>10</id><string>Again</string></row></rows>");
		DialogShell.WriteResource("xml/slang.xml", "<rows><row><string>darn</string></row><row><string></string></row></rows>");
		Frames.Spawn<AssetLoader>();
		NBadWordManager filter = Frames.Spawn<NBadWordManager>();
		NDataManager data = Frames.Spawn<NDataManager>();
		data.m_XmlLoadingPath = "Resources/xml/xmlLoadingList.xml";

		data.StartCoroutine(data.LoadDataCo());
		Frames.RunUntil(() => data.LoadComplete);

		// A repeated id keeps the first row; an empty slang row is skipped.
		Dictionary<int, string> strings = data.GetStringDataMap();
		Assert.Equal(2, strings.Count);
		Assert.Equal("Hello", strings[10]);
		Assert.Equal("World", strings[12]);
		Assert.Equal(new[] { "darn" }, filter.m_CensoredWords);
		Assert.True(NDataManager.sm_LoadedComplete);
	}

	[Fact]
	public void ChangeStageLoadsTheStagesSceneAndRecordsItsName()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		DialogShell.Open();
		bool built = false;
		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneLobbyLoading", () => { built = true; });

		NManagerBase.ChangeStage(NSceneStage.SceneStage_LobbyLoading);
		Frames.RunUntil(() => built);

		Assert.Equal("Resources/Scenes/sceneLobbyLoading", session.m_LastSceneName);
	}

	[Fact]
	public void StageStackReturnsToThePreviousScreenAndCutsBackOnReentry()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		session.PushSceneStage(NSceneStage.SceneStage_Lobby);
		session.PushSceneStage(NSceneStage.SceneStage_Hero);
		session.PushSceneStage(NSceneStage.SceneStage_Detail);
		Assert.Equal(NSceneStage.SceneStage_Hero, session.LastSceneStage());

		// Entering a screen already on the stack drops everything above it.
		session.PushSceneStage(NSceneStage.SceneStage_Hero);
		Assert.False(session.ExistSceneStage(NSceneStage.SceneStage_Detail));
		Assert.Equal(NSceneStage.SceneStage_Hero, session.GetSceneStage(0));

		// Back leaves the current screen and hands out the one below, which re-pushes itself on entry.
		Assert.Equal(NSceneStage.SceneStage_Lobby, session.PopSceneStage());
		Assert.False(session.ExistSceneStage(NSceneStage.SceneStage_Lobby));
		// With one screen left, back hands it out and empties the stack.
		session.PushSceneStage(NSceneStage.SceneStage_Lobby);
		Assert.Equal(NSceneStage.SceneStage_Lobby, session.PopSceneStage());
		Assert.Equal(NSceneStage.SceneStage_None, session.PopSceneStage());
	}
}

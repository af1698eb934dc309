using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial step views of Tuto.xml, played by taps on their talk frame and buttons.
[Collection("Player runs")]
public class TutorialViewTests
{
	// A new user, from the Player's start: registration leads to the startup event stage 90001, where tutorial 1's
	// battle step plays (the stage's override deck puts grade-4 Borin in Arel's place: he casts the ultimate 12001 by the tap
	// on the button over the skill icon), then the reward dialog showing row 1009's TutorialClear ruby; its OK sends TutorialClear.
	[Fact]
	public void NewUserPlaysTutorialOneByTapsAndTheRewardDialogShowsItsReward()
	{
		const string next = "NTutoTalkFrameGui(Clone)/Next OnClick";
		List<string> taps = new List<string> { "NSceneTitleRootGui(Clone)/Touch OnClick", "NNicknameLoginDlg(Clone)/NewAccount OnClick",
			"type NUserRegistDlg/Nickname Newbie", "NUserRegistDlg/Regist OnClick", "NYNMessageBox(Clone)/Yes OnClick", "wait 1", "?" };
		taps.AddRange(Enumerable.Repeat(new[] { next, "wait 1" }, 4).SelectMany(t => t));
		taps.AddRange(new[] { "NTutoStep_1_1(Clone)/E4/Btn OnClick", "?", "wait 2", next, "wait 1", "?", "NTutoRewardDlg(Clone)/BtnOk OnClick", "wait 1" });
		string log;
		string screen = PlayerStartTests.Play(out log, new[] { "replies-newuser" }, taps);

		Assert.DoesNotContain("player: no active object", screen);
		Assert.Contains("NTutoStep_1_1(Clone)", screen);
		Assert.Contains("[game] EventStageStart {\"stage_index\":90001", log);
		Assert.Contains("[game] TutorialStart {\"TutorialIndex\":1,", log);
		Assert.Contains("  hero4(Clone)\n  NCineSkill12001(Clone)", screen);
		Assert.DoesNotContain("Message_SkillPermission_Grade", screen);
		Assert.Contains("NTutoRewardDlg(Clone)", screen);
		Assert.Contains("Name \"Ruby\"\n          Count \"x50\"", screen);
		Assert.Contains("[game] TutorialClear {\"clearTutorialIndex\":1,", log);
	}

	// Tutorial 15 in the lobby offers the skip dialog; its Skip ends it (its manager is destroyed) and 9005 (a player with a
	// weapon) plays on a manager of its own: its lobby, hero and skill enhance steps by their taps, to its TutorialClear.
	[Fact]
	public void AfterASkipTutorial9005PlaysOnItsOwnManagerToItsClear()
	{
		const string next = "NTutoTalkFrameGui(Clone)/Next OnClick";
		List<string> taps = File.ReadAllLines(Path.Combine(PlayerStartTests.Root(), "stubs", "Player", "start.txt")).ToList();
		taps.AddRange(new[] { "NPanelSkipTutorialDlg(Clone)/BtnSkip OnClick", "wait 2", "?", next, "wait 1", next, "wait 4",
			"NTutoStep_9005_3(Clone)/E0/Next OnClick", "wait 2", next, "wait 3", "NTutoStep_9005_1(Clone)/E0/Item OnClick", "wait 2", next, "wait 1", next, "wait 3" });
		string log;
		string screen = PlayerStartTests.Play(out log, new[] { "replies-social-tuto" }, taps);

		Assert.DoesNotContain("player: no active object", screen);
		Assert.Contains("[game] TutorialSkip {\"skip_tuto_list\":[15,20,25,35,37,40,45],", log);
		string skipped = screen.Substring(screen.LastIndexOf("> ?"));
		Assert.Single(skipped.Split('\n'), l => l.Contains("NTutorialManagerGui(Clone)"));
		Assert.DoesNotContain("NTutoStep_15_2(Clone)", skipped);
		Assert.Contains("NTutoStep_9005_2(Clone)", skipped);
		Assert.Contains("[game] TutorialClear {\"clearTutorialIndex\":9005,", log);
	}
	// Tutorial 25's second step highlights and turns on the hero detail menu's first tab (m_TgMenuList[0]); the menu's
	// tabs switch its frames: the tab Start turns on shows its frame, a tap on another tab hides it.
	[Fact]
	public void TheHeroDetailMenuHasTheTabsTheEnhanceTutorialTaps()
	{
		Frames.Reset();
		Frames.PrefabFiles("bundle/gui/hero/NHeroDetailMenuGuiPrefab");
		NHeroDetailMenuGui menu = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("bundle/gui/hero/NHeroDetailMenuGuiPrefab", typeof(GameObject)))).GetComponent<NHeroDetailMenuGui>();
		Frames.RunUntil(() => menu.m_TgMenuList[1].value, 2); // no hero manager: the item tab
		Assert.Equal(3, menu.m_TgMenuList.Length);
		Assert.True(menu.m_DetailFrameList[1].gameObject.activeSelf);
		Assert.False(menu.m_DetailFrameList[2].gameObject.activeSelf);

		menu.transform.Find("Tabs/Skill").gameObject.SendMessage("OnClick");
		Assert.False(menu.m_TgMenuList[1].value);
		Assert.False(menu.m_DetailFrameList[1].gameObject.activeSelf);
		Assert.True(menu.m_DetailFrameList[2].gameObject.activeSelf);

		menu.m_TgMenuList[0].value = true; // as the tutorial's tap on the highlighted tab does
		Assert.False(menu.m_TgMenuList[2].value);
		Assert.False(menu.m_DetailFrameList[2].gameObject.activeSelf);
	}
	// Tutorial 45 plays in the lobby once the school's achievement 80001 is done: its Achievement row keeps the unit the
	// server sends, and the step that takes its reward opens.
	[Fact]
	public void TheSchoolAchievementStartsTutorialFortyFive()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			session.CurrentStage = NSceneStage.SceneStage_Lobby;
			DialogShell.Open();
			Frames.PrefabFiles("bundle/gui/tutorial/NTutorialManagerGui", "bundle/gui/tutorial/NTutoTalkFrameGui", "bundle/gui/tutorial/NTutoStep_45_1");
			NDataManager data = Frames.LoadTables();
			NUserInstance user = Frames.Spawn<NUserInstance>();
			NTutorialState done = NTutorialState.TutorialStart | NTutorialState.TutorialClear;
			user.m_Tutolist = new[] { 1, 10, 15, 20, 25, 35, 37, 40 }.Select(i => new NetTutorialInfo { TutorialIndex = (uint)i, TutorialState = done }).ToList();
			byte[] unit = new byte[13]; // id 80001, step 0, state Complete, count 1, no open conditions
			BitConverter.GetBytes(80001u).CopyTo(unit, 0);
			unit[6] = (byte)NAchieveState.Complete;
			unit[7] = 1;
			Frames.Spawn<NAchieveInven>().Recv_AchieveList(AchievementParser.Achievement.Parse(unit));

			user.ProcessTutorial();
			Frames.RunUntil(() => NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.TutoStepGui != null, 5);
			Assert.Equal(45, NTutorialManagerGui.sm_Instance.TutoIndex);
			Assert.Equal("NTutoStep_45_1(Clone)", NTutorialManagerGui.sm_Instance.TutoStepGui.name);
		}
	}
}

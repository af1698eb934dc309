using System.Collections.Generic;
using System.Linq;
using Xunit;

// The invade screen's own dialogs, opened by taps from the Player's start.
[Collection("Player runs")]
public class InvadeViewTests
{
	static readonly string[] s_ToInvade = { "NSceneTitleRootGui(Clone)/Touch OnClick", "type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick",
		"NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 2", "NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Invade OnClick", "wait 2" };

	static string Play(string[] replies, params string[] taps)
	{
		string log;
		string screen = PlayerStartTests.Play(out log, replies, s_ToInvade.Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Object reference not set", screen);
		return screen;
	}

	// The gather and gather-enhance buttons open their dialogs, filled from InvadeInfo (120 ore, mine level 1);
	// the troop row's formation and defence tool buttons open the camp and the defence tool dialog.
	[Fact]
	public void GatherFormationAndDefenceToolDialogsOpenFromTheInvadeScreen()
	{
		string screen = Play(new[] { "replies-pvp", "replies-pve" },
			"NSceneInvadeRootGui(Clone)/Gather OnClick", "wait 1", "NPanelInvadeGatherDlg(Clone)/GoldUp OnClick", "wait 1", "?",
			"NPanelInvadeGatherDlg(Clone)/Close OnClick", "wait 1", "NSceneInvadeRootGui(Clone)/GatherEnhance OnClick", "wait 1", "?",
			"NPanelInvadeGatheEnhanceDlg(Clone)/Close OnClick", "wait 1", "NSceneInvadeRootGui(Clone)/Tabs/Troop OnClick", "wait 1",
			"NSceneInvadeRootGui(Clone)/Right/Troop/Troop1/Formation OnClick", "wait 1", "?", "NPanelHeroCamp(Clone)/Close OnClick", "wait 1",
			"NSceneInvadeRootGui(Clone)/Right/Troop/Troop1/DefenceTool OnClick", "wait 1",
			"NPanelInvadeDefenceToolDlg(Clone)/List/Grid/NInvadeDefenceToolObj(Clone) OnClick", "wait 1",
			"NPanelInvadeDefenceToolDlg(Clone)/Select/LevelUp OnClick", "wait 1", "?");

		Assert.Contains("NPanelInvadeGatherDlg(Clone)", screen);
		Assert.Contains("GoldOreCount \"70\"", screen);
		Assert.Contains("ToGold \"1000\"", screen);
		Assert.Contains("NPanelInvadeGatheEnhanceDlg(Clone)", screen);
		Assert.Contains("NextGoldOreCount \"6000\"", screen);
		Assert.Contains("NPanelHeroCamp(Clone)", screen);
		Assert.Contains("NPanelInvadeDefenceToolDlg(Clone)", screen);
		Assert.Contains("Caption \"Label_Invade_LevelUp\"", screen);
	}

	// A hero tap on the troop row opens the troop dialog; an owned tool at level 30, enhance 5 shows Evolve,
	// whose tap opens the evolve dialog with its ruby and mithril prices.
	[Fact]
	public void HeroTapOpensTheTroopDialogAndAMaxedToolOpensEvolve()
	{
		string screen = Play(new[] { "replies-invade", "replies-pvp", "replies-pve" },
			"NSceneInvadeRootGui(Clone)/Tabs/Troop OnClick", "wait 1",
			"NSceneInvadeRootGui(Clone)/Right/Troop/Troop1/Slot1/NInvadeTroopCard(Clone) OnClick", "wait 1", "?",
			"NPanelInvadeTroopDlg(Clone)/Close OnClick", "wait 1", "NSceneInvadeRootGui(Clone)/Right/Troop/Troop1/DefenceTool OnClick", "wait 1",
			"NPanelInvadeDefenceToolDlg(Clone)/List/Grid/NInvadeDefenceToolObj(Clone) OnClick", "wait 1",
			"NPanelInvadeDefenceToolDlg(Clone)/Select/EvolveBtn OnClick", "wait 1", "?");

		Assert.Contains("NPanelInvadeTroopDlg(Clone)", screen);
		Assert.Contains("NPanelInvadeDefenceEvolveDlg(Clone)", screen);
		Assert.Contains("Caption \"Label_Invade_Evolution\"", screen);
		Assert.Contains("Ruby\n      Label \"200\"\n    Mithril\n      Label \"6\"", screen);
	}
}

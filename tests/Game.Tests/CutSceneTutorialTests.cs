using Xunit;

// From the Player's start by taps (replies-summon10: a hero summon x10): the x10 reveal's Open all and then its
// Close back to the summon shop; stage 1-2's start cut scene: its Next shows the next talk at once, the back key opens
// the skip box, and its Skip (the box's Yes) enters the battle.
[Collection("Player runs")]
public class CutSceneTutorialTests
{
	[Fact]
	public void TenSummonClosesToTheShopAndTheStartCutSceneAdvancesAndIsSkipped()
	{
		PlayerRun run = new PlayerRun("replies-summon10", "Menu/Shop OnClick", "NShopChoiceDlg(Clone)/SummonShop OnClick", "wait 2",
			"Hero/High_10 OnClick", "NPurchaseGuiPreFab(Clone)/Yes OnClick", "wait 3", "NSceneLottery10RootGui(Clone)/BtnOpenAll OnClick", "wait 2", "?",
			"NSceneLottery10RootGui(Clone)/BtnClose OnClick", "wait 2", "?", "NSceneSummonShopRootGui(Clone)/Back OnClick", "wait 2",
			"NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1", "NAdventureSlotSelectGui(Clone)#2 OnClick", "wait 1",
			"NStartAdventureGameDlg(Clone)/Start OnClick", "NCutGuiStepGui(Clone)/Next OnClick", "?", "NApplication QuestionAppQuit", "?",
			"NPanelMessageBoxYesNo(Clone)/No OnClick", "NSceneCutSceneRootGui(Clone)/Skip OnClick", "NPanelMessageBoxYesNo(Clone)/Yes OnClick", "wait 3", "?");

		Assert.Contains("Card9 {", run.Screens[0]);
		Assert.Contains("NSceneLottery10RootGui(Clone) {OnClick_Close, OnClick_OpenAll, OnClick_Skip, OnClick_ReTry}\n    BtnClose", run.Screens[0]);
		Assert.Contains("NSceneSummonShopRootGui(Clone)", run.Screens[1]);
		Assert.DoesNotContain("NLotteryManager", run.Screens[1]);
		// The second talk starts at 3 s: the Next, tapped as the talk shows, brings it at once.
		Assert.Contains("NCutGuiStepGui(Clone) {OnClick_Close, OnNotify_Close, OnClick_SkipText, OnNotify_UnActive}\n    Name \"Mira the Apprentice\"", run.Screens[2]);
		Assert.Contains("NPanelMessageBoxYesNo(Clone) {OnClick_Yes, OnClick_No, OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Title \"Label_Common_Notify\"\n    Message \"Message_CutScene_Skip\"", run.Screens[3]);
		Assert.DoesNotContain("NCutGuiStepGui(Clone)", run.Screens[4]);
		Assert.Contains("StageName \"Green Plains[Label_Difficulty_Easy_Color]1-2\"", run.Screens[4]);
		Assert.Contains("[game] AdventureStart {\"stage_index\":2,", run.Log);
	}
}

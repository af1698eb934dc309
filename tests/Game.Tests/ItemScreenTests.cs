using System;
using System.IO;
using System.Linq;
using Xunit;

// The item screen's info dialog, the item make scene's recipe panel, the package dialog and the achievement rows
// as a player reaches them: Player runs from stubs/Player/start.txt with taps on the views' buttons and rows.
[Collection("Player runs")]
public class ItemScreenTests
{
	static string Play(out string log, string[] replies, params string[] taps)
	{
		string root = PlayerStartTests.Root();
		string screen = PlayerStartTests.Play(out log, replies, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Exception:", screen);
		return screen;
	}

	// The text printed after the tap given (up to the tap "until" where given).
	static string After(string screen, string tap, string until = null)
	{
		int at = screen.IndexOf("> " + tap);
		Assert.True(at >= 0, "no tap " + tap);
		int end = until == null ? screen.Length : screen.IndexOf("> " + until, at);
		return screen.Substring(at, end - at);
	}

	// A hero's locked ring slot tells its level; the item screen's info dialog (NPanelItemInfoDlgGuiPrefab):
	// a hero's weapon slot opens it with the unequip button (ItemUnEquip after the price box), a bag row's lock button
	// sends its request, its forum button opens the forum page, its swap button marks the heroes' slots of which one
	// equips it (ItemEquip), an expired period item shows the period frame whose unlock button opens the unlock popup, as
	// does an expired hero's cover on the deck 2 tab (replies-itemequip); a hero's column opens the hero screen.
	[Fact]
	public void InfoDialogButtonsUnequipLockAndUnlockThePeriod()
	{
		string log;
		string screen = Play(out log, new[] { "replies-itemequip", "replies-itemrich" },
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3",
			"View/Hero1/Ring/Lock OnClick", "wait 1", "?", "NOkMessageBox(Clone)/Ok OnClick",
			"View/Hero1/Weapon OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/UnEquip OnClick", "wait 1",
			"NYSPriceDlg(Clone)/Yes OnClick", "wait 2",
			"pfItemInfoInInven(Clone)#2 OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/Lock OnClick", "wait 1",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Forum OnClick", "wait 1", "NForumWebPage(Clone)/Close OnClick",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Swap OnClick", "wait 1", "NPanelEquipSelectGui(Clone)/Select#1 OnClick", "wait 2",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Close OnClick",
			"pfItemInfoInInven(Clone)#5 OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/PeriodFrame/UnLock OnClick", "wait 1", "?",
			"NPanelPeriodUnLockGui(Clone)/Close OnClick", "NPanelItemInfoDlgGui(Clone)/Buttons/Close OnClick",
			"Troop2 OnClick", "wait 2", "View/Hero1/Card/Period OnClick", "wait 1", "?",
			"NPanelPeriodUnLockGui(Clone)/Close OnClick", "View/Hero1 OnClick", "wait 4", "?");
		Assert.Contains("spContentText \"Message_EquLock_30\"", After(screen, "View/Hero1/Ring/Lock OnClick", "NOkMessageBox(Clone)/Ok OnClick"));
		Assert.Contains("[game] ItemUnEquip {\"card_seq\":1001,\"item_seq\":2001", log);
		Assert.Contains("[game] ItemLockOrUnLock {\"ItemSeq\":2003", log);
		Assert.Contains("[game] ItemEquip {\"card_seq\":1002,\"item_seq\":2003", log);
		string period = After(screen, "NPanelItemInfoDlgGui(Clone)/PeriodFrame/UnLock OnClick", "Troop2 OnClick");
		Assert.Contains("    PeriodFrame\n      UnLock", period);
		Assert.Contains("NPanelPeriodUnLockGui(Clone)", period);
		string card = After(screen, "View/Hero1/Card/Period OnClick", "View/Hero1 OnClick");
		Assert.Contains("Name \"Fenn the Scout\"\n          Level \"Lv.1\"\n          Period", card);
		Assert.Contains("NPanelPeriodUnLockGui(Clone)", card);
		Assert.Contains("NSceneHeroRootGui(Clone)", After(screen, "View/Hero1 OnClick"));
	}

	// The item make scene's recipe panel: its material check opens the use-material list of the owned
	// item (picking the locked one asks to unlock it), a material row's info opens the item dialog whose get-info button lists the stages dropping it, and the
	// row's collect button does the same.
	[Fact]
	public void RecipePanelChecksMaterialsAndFindsWhereToCollect()
	{
		string log;
		string screen = Play(out log, new[] { "replies-itemrich" },
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "pfItemInfoInInven(Clone)#2 OnClick", "wait 1",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Combine OnClick", "wait 4",
			"Detail/UseMaterial OnClick", "wait 1", "?", "Item(Clone) OnClick", "wait 1", "NPanelMessageBoxYesNo(Clone)/Yes OnClick", "wait 1",
			"NItemCombineUseMaterialGui(Clone)/Close OnClick", "wait 1",
			"NItemCombineMaterial(Clone)/Info OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/GetInfo OnClick", "wait 1", "?",
			"NCollectDlgPreFab(Clone)/Close OnClick", "wait 1", "NItemCombineMaterial(Clone)/Collect OnClick", "wait 1", "?");
		string use = After(screen, "Detail/UseMaterial OnClick");
		Assert.Contains("NItemCombineUseMaterialGui(Clone) {OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Name \"Oak Staff\"", use);
		Assert.Contains("[game] ItemLockOrUnLock {\"ItemSeq\":2003", log);
		string info = After(screen, "NPanelItemInfoDlgGui(Clone)/Buttons/GetInfo OnClick", "NCollectDlgPreFab(Clone)/Close OnClick");
		string collect = After(screen, "NItemCombineMaterial(Clone)/Collect OnClick");
		Assert.Contains("Name \"Green Plains[Label_Difficulty_Easy_Color]1-1\"", info);
		Assert.DoesNotContain("NPanelItemInfoDlgGui(Clone)", collect);
		Assert.Contains("Name \"Green Plains[Label_Difficulty_Easy_Color]1-1\"", collect);
	}

	// An achievement row's reward item opens its info; achievements' reward buttons (NAchieveObjectGui.OnClick_Reward): the achievement dialog's row, the expedition
	// event's tile reward and the tile detail's reward each claim the complete daily achievement 1001 (refused here,
	// replies-achfail, so it stays complete for the next).
	[Fact]
	public void AchievementRewardButtonsClaimTheReward()
	{
		string log;
		string screen = Play(out log, new[] { "replies-achfail", "replies-reached" },
			"Menu/Achieve OnClick", "wait 2", "Row(Clone)/Reward/Item#1 OnClick", "wait 1", "?",
			"pfSimpleItemInfoDlgInBooks(Clone)/Close OnClick", "Row(Clone)#1 OnClick", "wait 2", "NOkMessageBox(Clone)/Ok OnClick",
			"NAchievementDlgPrefab(Clone)/Close OnClick", "Menu/SpecialEvent OnClick", "wait 2",
			"Tiles/T0/Reward OnClick", "wait 2", "NOkMessageBox(Clone)/Ok OnClick",
			"Tiles/T0/Mission OnClick", "wait 1", "NAchieveDetailDlgPrefab(Clone)/Achieve/Reward OnClick", "wait 2");
		Assert.Contains("pfSimpleItemInfoDlgInBooks(Clone) {", screen);
		Assert.Contains("Name \"Gold\"", After(screen, "Row(Clone)/Reward/Item#1 OnClick", "pfSimpleItemInfoDlgInBooks(Clone)/Close OnClick"));
		Assert.Equal(3, log.Split("[game] TakeAchievementReward {\"achievementIndex\":1001,").Length - 1);
	}
}

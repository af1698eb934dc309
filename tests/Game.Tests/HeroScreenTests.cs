using Xunit;

// The hero screens from the Player's start by a player's taps: the account skill row and its Learn,
// the compose direction's Retry and Back, the special compose's material dialog (also from the target's book card),
// the result dialogs' Close, the hero detail's Item tab (worn items, equip, comparison) and the deck's Power.
[Collection("Player runs")]
public class HeroScreenTests
{
	static string Screen(PlayerRun run, int i, string from)
	{
		string s = run.Screens[i];
		int at = s.IndexOf(from);
		Assert.True(at >= 0, "no " + from);
		return s.Substring(at);
	}

	// A skill row (the NPanelAccountSkillListGui's copy of its Row) opens the skill's detail; its Active learns it.
	// The list's Close closes it.
	[Fact]
	public void AccountSkillRowOpensTheDetailAndLearns()
	{
		PlayerRun run = new PlayerRun("replies-heroes-rich", "NSceneLobbyRootGui(Clone)/Menu/AccountSkill OnClick", "wait 1",
			"Row(Clone)#1 OnClick", "wait 1", "?", "NAccountSkillDetailDlg(Clone)/Active OnClick", "wait 2", "?",
			"NAccountSkillDlg(Clone)/Close OnClick", "wait 1", "?");
		Assert.Contains("LvName \"Lv.1 Quick Hands\"", Screen(run, 0, "NAccountSkillDetailDlg(Clone)"));
		Assert.Contains("Active \"Learned\"", run.Screens[1]);
		Assert.Contains("[game] UserSkillLearn", run.Log);
		Assert.DoesNotContain("NAccountSkillDlg(Clone)", run.Screens[2]);
	}

	// The direction scene's Retry asks and sends CardComposeRetry; its Back returns to the compose screen.
	[Fact]
	public void ComposeDirectionRetriesAndGoesBack()
	{
		PlayerRun run = new PlayerRun("replies-heroes-rich", "NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3",
			"HeroCard(Clone)#3 OnClick", "wait 2", "BtnCompose OnClick", "wait 3", "HeroCard(Clone) OnClick", "wait 1",
			"NSceneHeroComposeGui(Clone)/BtnCompose OnClick", "wait 1", "NYNMessageBox(Clone)/Yes OnClick", "wait 6",
			"BtnRetry OnClick", "wait 1", "NYNMessageBox(Clone)/Yes OnClick", "wait 6", "BtnBack OnClick", "wait 3", "?");
		Assert.Contains("[game] CardComposeRetry {\"cardSeq\":1020,\"cardIndex\":5", run.Log);
		Assert.Contains("NSceneHeroComposeGui(Clone)", run.Screens[0]);
		Assert.DoesNotContain("NHeroComposeDirectionManager", run.Screens[0]);
	}

	// Opened from Arel's book card, the special compose shows Arel's recipe; its slots' dialogs pick the
	// materials by taps and the compose sends CardSpecialRebirth.
	[Fact]
	public void SpecialComposeFromTheBookPicksMaterialsByTaps()
	{
		PlayerRun run = new PlayerRun("replies-heroes-rich", "NSceneLobbyRootGui(Clone)/Menu/Book OnClick",
			"NBookChoiceDlg(Clone)/HeroBook OnClick", "wait 2", "NBookCard(Clone)#6 OnClick", "wait 2", "BtnCompose OnClick", "wait 3", "?",
			"MatCard OnClick", "wait 1", "CardTemplate(Clone)#1 OnClick", "NSpecialComposeUseMaterialGui(Clone)/Close OnClick",
			"MatItem OnClick", "wait 1", "ItemTemplate(Clone)#1 OnClick", "NSpecialComposeUseMaterialGui(Clone)/Close OnClick", "wait 1",
			"NSceneHeroSpecialComposeGui(Clone)/BtnCompose OnClick", "wait 1", "NYNMessageBox(Clone)/Yes OnClick", "wait 3");
		Assert.Contains("SelectName \"Arel the Squire\"", run.Screens[0]);
		Assert.Contains("Name \"Rebirth Dust\"", run.Screens[0]);
		Assert.Contains("[game] CardSpecialRebirth {\"targetCardIndex\":1,\"matCardSeqList\":[1007],\"matItemSeqList\":[2102]", run.Log);
	}

	// The hero result dialogs (random level, enhance, period unlock, sell) close by their Close.
	[Fact]
	public void HeroResultDialogsCloseByTheirButton()
	{
		PlayerRun run = new PlayerRun("replies-heroes-rich", "NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3",
			"HeroCard(Clone)#7 OnClick", "wait 2", "BtnPeriodUnLock OnClick", "wait 1", "NPanelPeriodUnLockGui(Clone)/Close OnClick",
			"HeroCard(Clone)#1 OnClick", "wait 2", "BtnRandLv OnClick", "wait 1", "NOkPriceDlg(Clone)/Ok OnClick", "wait 3",
			"NRandomLevelResultDlg(Clone)/Close OnClick", "BtnEnhance OnClick", "wait 3", "HeroCard(Clone)#2 OnClick", "wait 1",
			"NSceneEnhanceRootGui(Clone)/BtnEnhance OnClick", "wait 1", "NYNMessageBox(Clone)/Yes OnClick", "wait 5", "?",
			"NEnhanceResultDlg(Clone)/Close OnClick", "NSceneEnhanceRootGui(Clone)/Back OnClick", "wait 3",
			"BtnSell OnClick", "wait 1", "SelectGrade OnClick", "wait 1", "Grade1 OnClick", "OK OnClick", "wait 2",
			"NHeroSellInfoGui(Clone)/Sell OnClick", "wait 1", "NYSPriceDlg(Clone)/Yes OnClick", "wait 3",
			"NSellRewardGui(Clone)/Close OnClick", "wait 1", "?");
		Assert.Contains("NEnhanceResultDlg(Clone)", run.Screens[0]);
		Assert.Contains("[game] CardRandLevel", run.Log);
		Assert.Contains("[game] CardListSell", run.Log);
		foreach (string dlg in new[] { "NRandomLevelResultDlg", "NEnhanceResultDlg", "NPanelPeriodUnLockGui", "NSellRewardGui" })
			Assert.DoesNotContain(dlg, run.Screens[1]);
	}

	// The item result dialogs (combine, enhance) close by their Close.
	[Fact]
	public void ItemResultDialogsCloseByTheirButton()
	{
		PlayerRun combine = new PlayerRun("replies-itemrich", "NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3",
			"pfItemInfoInInven(Clone)#2 OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/Combine OnClick", "wait 4",
			"Armors OnClick", "wait 1", "NItemCombineRecipe(Clone)#1 OnClick", "CombineButton OnClick", "wait 4", "?",
			"NItemCombineResultDlg(Clone)/Close OnClick", "wait 1", "?");
		PlayerRun enhance = new PlayerRun("replies-itemrich", "NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3",
			"pfItemInfoInInven(Clone)#3 OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/Enhance OnClick", "wait 4",
			"pfItemInfoInInven(Clone)#4 OnClick", "wait 1", "EnhanceButton OnClick", "wait 2", "?",
			"NItemEnhanceResultDlg(Clone)/Close OnClick", "wait 1", "?");
		Assert.Contains("NItemCombineResultDlg(Clone)", combine.Screens[0]);
		Assert.DoesNotContain("ResultDlg", combine.Screens[1]);
		Assert.Contains("NItemEnhanceResultDlg(Clone)", enhance.Screens[0]);
		Assert.DoesNotContain("ResultDlg", enhance.Screens[1]);
	}

	// The hero detail's Item tab shows the hero's worn items and the equipment; a tapped item opens the
	// comparison with the worn one, another is equipped (ItemEquip) and then worn; the worn armor's UnEquip takes it
	// off after the price box (ItemUnEquip), the gold falling by the price.
	[Fact]
	public void HeroItemTabShowsWornItemsComparesAndEquips()
	{
		PlayerRun run = new PlayerRun("replies-heroes-gear --replies stubs/Servers/replies-itemrich",
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2", "Tabs/Item OnClick", "wait 2",
			"pfItemInfoInInven(Clone)#4 OnClick", "wait 1", "?", "NCompareItemInfoDlgGui(Clone)/Close OnClick",
			"pfItemInfoInInven(Clone)#6 OnClick", "wait 1", "NCompareItemInfoDlgGui(Clone)/Equip/Equip OnClick", "wait 2", "?",
			"Item/Armor OnClick", "wait 1", "NCompareItemInfoDlgGui(Clone)/Equip/UnEquip OnClick", "wait 1", "?",
			"NYSPriceDlg(Clone)/Yes OnClick", "wait 2", "?");
		string cmp = Screen(run, 0, "NCompareItemInfoDlgGui(Clone)");
		Assert.Contains("Name \"Leather Armor\"", cmp.Substring(0, cmp.IndexOf("    Comp")));
		Assert.Contains("Name \"Chain Mail\"", cmp.Substring(cmp.IndexOf("    Comp")));
		Assert.Contains("NHeroDetailItemFrameGui(Clone)", run.Screens[0]);
		Assert.Contains("[game] ItemEquip {\"card_seq\":1001,\"item_seq\":2001", run.Log);
		Assert.Contains("Weapon {OnClick_ItemDetail, OnClick_ItemLock, OnClick_ItemDetail_Filter, OnClick_ItemDetailByItemData, OnClick_CombineChange, OnClick_OpenForum}\n            Name \"Iron Sword\"", run.Screens[1]);
		Assert.Contains("Gold\n        Count \"600,000\"", run.Screens[2]);
		Assert.Contains("Price \"500\"", Screen(run, 2, "NYSPriceDlg(Clone)"));
		Assert.Contains("[game] ItemUnEquip {\"card_seq\":1001,\"item_seq\":2005", run.Log);
		Assert.Contains("Armor {OnClick_ItemDetail, OnClick_ItemLock, OnClick_ItemDetail_Filter, OnClick_ItemDetailByItemData, OnClick_CombineChange, OnClick_OpenForum}\n            Name\n", run.Screens[3]);
		Assert.Contains("Gold\n        Count \"599,500\"", run.Screens[3]);
	}

	// Heroes put in the deck (TroopsCardChange) change the deck's Power.
	[Fact]
	public void DeckPowerFollowsTheDeck()
	{
		PlayerRun run = new PlayerRun("replies-heroes-rich", "NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "?",
			"HeroCard(Clone)#11 OnClick", "wait 2", "BtnTroopIn OnClick", "wait 2", "NHeroTroopInGui(Clone)#1 OnClick", "wait 2", "?",
			"HeroCard(Clone)#12 OnClick", "wait 2", "BtnTroopIn OnClick", "wait 2", "NHeroTroopInGui(Clone)#2 OnClick", "wait 1",
			"NPanelMessageBoxYesNo(Clone)/Yes OnClick", "wait 2", "?");
		Assert.Contains("Power \"701\"", run.Screens[0]);
		Assert.Contains("Power \"1,208\"", run.Screens[1]);
		Assert.Contains("Power \"1,311\"", run.Screens[2]);
		Assert.Contains("[game] TroopsCardChange {\"src_card_seq\":1005,\"troop_type\":1,\"troops_no\":1,\"dest_troop_pos\":2", run.Log);
	}
}

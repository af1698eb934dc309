using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One run of the servers' stand-in and the Player (as PlayerStartTests starts them) with the start's taps and then
/// the given ones: Screens holds the output of each "?" in turn, Log the servers' log.
/// </summary>
public sealed class PlayerRun
{
	public readonly List<string> Screens = new List<string>();
	public readonly string Log;

	public PlayerRun(string replies, params string[] taps)
	{
		string root = PlayerStartTests.Root();
		IEnumerable<string> start = File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Where(l => l != "?");
		string screen = PlayerStartTests.Play(out Log, replies != null ? new[] { replies } : new string[0], start.Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		string[] parts = screen.Split("\n> ?\n");
		for (int i = 1; i < parts.Length; i++)
			Screens.Add(parts[i].Split("\n> ")[0]);
	}
}

// The shop screens, from the Player's start with the taps a player makes: a shop tab shows its page,
// the 7-day package is bought with rubies, the daily gold package's page shows its cash product (which ends unpaid
// through the billing stand-in), a summon tab and its x10 button open that product's purchase, the account skill's description is filled.
[Collection("Player runs")]
public class ShopViewTests : IClassFixture<ShopViewTests.Run>
{
	public sealed class Run
	{
		public readonly PlayerRun P = new PlayerRun("replies-package7day",
			"Menu/Package7Day OnClick", "NPackage7DayDlg(Clone)/Buy OnClick", "wait 2", "?", "NPackage7DayDlg(Clone)/Close OnClick",
			"Menu/Shop OnClick", "NShopChoiceDlg(Clone)/CommonShop OnClick", "Tabs/Gold OnClick", "wait 1", "?",
			"NSceneShopRootGui(Clone)/Back OnClick",
			"Menu/PackageShop OnClick", "wait 2", "TabTemplate(Clone)#4 OnClick", "wait 1", "?",
			"RubyPage(Clone)/Gold/Buy OnClick", "NPurchaseGuiPreFab(Clone)/Yes OnClick", "wait 2", "?",
			"NSceneShopPackageRootGui(Clone)/Back OnClick",
			"Menu/Shop OnClick", "NShopChoiceDlg(Clone)/SummonShop OnClick", "wait 2", "Tabs/Item OnClick", "Item/High_10 OnClick", "wait 1", "?",
			"NPurchaseGuiPreFab(Clone)/Close OnClick", "NSceneSummonShopRootGui(Clone)/Back OnClick",
			"Menu/AccountSkill OnClick", "wait 1", "?");
	}

	readonly PlayerRun m_Run;
	public ShopViewTests(Run run) { m_Run = run.P; }

	[Fact]
	public void SevenDayPackageIsBoughtWithRubies()
	{
		Assert.Contains("[game] ShopPurchase {\"product_id\":80102", m_Run.Log);
		Assert.Contains("Ruby\n        Count \"200\"", m_Run.Screens[0]);
		Assert.Contains("Message_Shop_Purchase_Complete", m_Run.Screens[0]);
	}

	[Fact]
	public void ShopTabTapShowsItsPage()
	{
		Assert.Contains("NShopProductItem(Clone) {OnClick_Purchase}\n          Name \"1,000 Gold\"", m_Run.Screens[1]);
	}

	[Fact]
	public void DailyGoldPackagePageShowsItsCashProductWhichEndsUnpaid()
	{
		Assert.Contains("Gold\n          Buy\n            Price \"＄ 2.99\"", m_Run.Screens[2]);
		Assert.Contains("Message_Shop_Buy_Google_Error", m_Run.Screens[3]);
		Assert.Contains("[game] ShopRequestPurchaseID", m_Run.Log);
		Assert.DoesNotContain("[game] ShopPurchase {\"product_id\":80121", m_Run.Log);
	}

	[Fact]
	public void SummonShopTabAndTenSummonButtonOpenThePurchaseOfItsProduct()
	{
		Assert.Contains("Name \"Item Summon x10\"", m_Run.Screens[4]);
		Assert.Contains("Ruby \"270\"", m_Run.Screens[4]);
	}

	[Fact]
	public void AccountSkillDescriptionIsFilled()
	{
		Assert.Contains("Name \"Quick Hands\"\n          Desc \"10.\"", m_Run.Screens[5]);
	}

	// The shop has no way into the exchange dialog, so this takes the invade mine's enhance: two levels cost 30,000
	// against 12,000 gold, the dialog asks 6 rubies for 18,000 gold and its Exchange sends them.
	[Fact]
	public void ExchangeDialogSendsExchangeGold()
	{
		PlayerRun run = new PlayerRun("replies-pvp --replies stubs/Servers/replies-pve", "Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Invade OnClick",
			"wait 2", "NSceneInvadeRootGui(Clone)/GatherEnhance OnClick", "wait 1", "NPanelInvadeGatheEnhanceDlg(Clone)/Plus OnClick",
			"NPanelInvadeGatheEnhanceDlg(Clone)/Enchant OnClick", "NYNMessageBox(Clone)/Yes OnClick", "wait 1", "?",
			"NExchangeWealthDlgPreFab(Clone)/Exchange OnClick", "wait 2");
		Assert.Contains("Caption \"Exchange_Gold\"\n    Message \"Exchange_Ask\"\n    Uses\n      Ruby\n    UseCount \"6\"\n    Exchanges\n      Gold\n    ExchangeCount \"18,000\"", run.Screens[0]);
		Assert.Contains("[game] ExchangeGold {\"spendRubyNum\":6,", run.Log);
	}
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Views that the jobs reach: the Player from its start (stubs/Player/start.txt) tapping the views' buttons,
// or, where the path is long, the game's own call that opens the view.
[Collection("Player runs")]
public class PopupViewTests
{
	// The screen the Player prints for the start's taps and then these.
	static string Play(params string[] taps)
	{
		return Play(new string[0], taps);
	}

	static string Play(string[] replies, params string[] taps)
	{
		string root = PlayerStartTests.Root();
		string log;
		string screen = PlayerStartTests.Play(out log, replies, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Exception:", screen);
		return screen.Substring(screen.LastIndexOf("> ?"));
	}

	// Holding a hero's skill 0.7 s in an adventure battle opens the skill's tooltip and the AI lock widget over it.
	[Fact]
	public void HoldingABattleSkillOpensTheToolTipAndTheLock()
	{
		string screen = Play("NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1", "NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1",
			"NStartAdventureGameDlg(Clone)/Start OnClick", "wait 2", "NSceneGameRootGui(Clone)/DeckInfo/Hero1/Skill1/Icon OnPress true", "wait 1", "?");
		Assert.Contains("NSkillLockGui(Clone)\n              UnLock \"Unlocked\"", screen);
		Assert.Contains("Text \"Heavy Slash (Lv 1)", screen.Substring(screen.IndexOf("NPanelToolTip(Clone)")));
	}

	// The hero's recommended gear: tapping an item opens its info in the book form.
	[Fact]
	public void RecommendedGearOpensTheBookItemInfo()
	{
		string screen = Play("NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2",
			"BtnRecommend OnClick", "wait 1", "NRecommandItemDlg(Clone)/Rec1/Weapon OnClick", "wait 1", "?");
		Assert.Contains("Name \"Iron Sword\"", screen.Substring(screen.IndexOf("pfSimpleItemInfoDlgInBooks(Clone)")));
	}

	// The adventure stage's drop list: tapping a dropped item opens the simple item info.
	[Fact]
	public void DropListItemOpensTheSimpleItemInfo()
	{
		string screen = Play("NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1", "NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1",
			"DropItems OnClick", "wait 1", "NAdventureDropItemDlgGui(Clone)/Grid/RewardItem(Clone) OnClick", "wait 1", "?");
		Assert.Contains("Name \"Iron Ore\"", screen.Substring(screen.IndexOf("NPanelSimpleItemInfoDlgGuiPrefab(Clone)")));
	}

	// The hero's game view (practice): its ability button opens the deck's abilities, one row per hero.
	[Fact]
	public void PracticeAbilityButtonOpensTheDeckAbilities()
	{
		string screen = Play("NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2",
			"BtnGameView OnClick", "wait 5", "NScenePracticeRootGui(Clone)/GameGui/BtnAbility OnClick", "wait 1", "?");
		Assert.Contains("TxName \"Arel the Squire\"", screen.Substring(screen.IndexOf("NPanelDeckAbilityGuiDlg(Clone)")));
	}

	// An item's detail on the hero screen (NUpdateItemInfo.OnClick_ItemDetail) opens the comparison dialog with the item.
	[Fact]
	public void ItemDetailOnTheHeroScreenOpensTheComparison()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		session.CurrentStage = NSceneStage.SceneStage_Hero;
		DialogShell.Open();
		Frames.PrefabFiles("bundle/gui/item/NCompareItemInfoDlgGuiPrefab", "bundle/gui/item/pfItemInfoInInven");
		Frames.Spawn<NDataManager>();
		NDataManager.sm_Instance.DATA_ITEM_MAP[601] = new NItemData { m_ItemIndex = 601, m_ItemType = NItemType.Weapon };
		NUpdateItemInfo icon = Frames.Spawn<NUpdateItemInfo>();
		icon.Item_Inst = new NItemInstance(new NItemInfo { item_seq = 61UL, item_index = 601u, item_count = 1u });
		icon.OnClick_ItemDetail();
		Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<NPanelItemInfoComparisonDlgGui>() != null, 5);
		NPanelItemInfoComparisonDlgGui dlg = UnityEngine.Object.FindObjectOfType<NPanelItemInfoComparisonDlgGui>();
		Assert.Equal("NCompareItemInfoDlgGui(Clone)", dlg.name);
		Frames.RunUntil(() => dlg.GetComponentsInChildren<NUpdateItemInfo>().Any(u => u.Item_Inst == icon.Item_Inst), 5);
	}

	// An item's detail while visiting a hero opens the friend's item info with the item.
	[Fact]
	public void ItemDetailOnAVisitedHeroOpensTheFriendItemInfo()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		session.CurrentStage = NSceneStage.SceneStage_VisitHero;
		DialogShell.Open();
		Frames.PrefabFiles("bundle/gui/item/NPanelFriendItemInfoDlg", "bundle/gui/item/pfItemInfoDetail", "bundle/gui/item/NItemOptDescGuiPrefab");
		Frames.Spawn<NDataManager>();
		NDataManager.sm_Instance.DATA_ITEM_MAP[601] = new NItemData { m_ItemIndex = 601, m_ItemType = NItemType.Weapon };
		NUpdateItemInfo icon = Frames.Spawn<NUpdateItemInfo>();
		NItemInstance item = new NItemInstance(new NItemInfo { item_seq = 62UL, item_index = 601u, item_count = 1u });
		icon.Item_Inst = item;
		icon.OnClick_ItemDetail();
		Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<NPanelItemInfoDlgGui>() != null, 5);
		NPanelItemInfoDlgGui dlg = UnityEngine.Object.FindObjectOfType<NPanelItemInfoDlgGui>();
		Assert.Equal("NPanelFriendItemInfoDlg(Clone)", dlg.name);
		Frames.RunUntil(() => dlg.GetComponentsInChildren<NUpdateItemInfo>().Any(u => u.Item_Inst == item), 5);
	}

	// With the simple reward option on (the options' SimpleRewardOn), the won stage's reward panel Next opens the simple reward view
	// holding the dropped item (level-30 heroes of replies-herowon win stage 1-1 whatever the machine's load).
	[Fact]
	public void SimpleRewardOptionShowsTheSimpleRewardAfterAWin()
	{
		string screen = Play(new[] { "replies-herowon" }, "NSceneLobbyRootGui(Clone)/Menu/Option OnClick", "wait 1", "NGameOptionDlg(Clone)/Game/SimpleRewardOn OnClick",
			"NGameOptionDlg(Clone)/Close OnClick", "wait 1", "NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1",
			"NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1", "NStartAdventureGameDlg(Clone)/Start OnClick",
			"NSceneGameRootGui(Clone)/GameGui/BtnAuto OnClick", "NSceneGameRootGui(Clone)/GameGui/BtnX2 OnClick", "wait 20",
			"NPanelRewardGui(Clone)/Next OnClick", "wait 3", "?");
		Assert.Contains("Name \"Iron Ore\"", screen.Substring(screen.IndexOf("NPanelSimpleRewardDirectGui(Clone)")));
	}

	// During a season whose reward is waiting (replies-season: SeasonRewardId 2, RewardPvp row 2), the challenge screen's
	// season reward button sends PvpSeasonReward and shows the reward notice.
	[Fact]
	public void SeasonRewardButtonShowsTheRewardNotice()
	{
		string screen = Play(new[] { "replies-season", "replies-pve" }, "NSceneLobbyRootGui(Clone)/Menu/Battle OnClick",
			"NBattleSelectDlg(Clone)/PvP OnClick", "wait 2", "NSceneChallengeRootGui(Clone)/SeasonReward OnClick", "wait 2", "?");
		Assert.Contains("NChallengeRewardNoticeGui(Clone) {", screen);
		Assert.Contains("TierNum \"5\"", screen.Substring(screen.IndexOf("NChallengeRewardNoticeGui(Clone)")));
	}

	// A tap on a hero while the practice's deck abilities are open (NSmartPickManager -> OpenPlayerDetailDlg) opens that hero's abilities.
	[Fact]
	public void HeroTapWithTheDeckAbilitiesOpenShowsTheHerosAbilities()
	{
		Arena.Start();
		Frames.Spawn<NSession>();
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		Frames.Spawn<NGameManager>();
		Frames.PrefabFiles("bundle/gui/practice/NPanelPlayerAbilityGuiDlg", "bundle/gui/ingame/NRewardItemPreFab", "bundle/gui/item/NItemOptDescGuiPrefab");
		NRealTurnPlayer unit = Arena.Unit(1, NTeamFlag.User, 50, 10);
		Frames.Spawn<NPanelDeckAbilityGuiDlg>().OpenPlayerDetailDlg(unit);
		NPanelPlayerAbilityGuiDlg dlg = UnityEngine.Object.FindObjectOfType<NPanelPlayerAbilityGuiDlg>();
		Assert.Equal("NPanelPlayerAbilityGuiDlg(Clone)", dlg.name);
		Assert.EndsWith("_User", dlg.m_TxCardName.text);
	}
}

using System.IO;
using System.Linq;
using Xunit;

// The survival, raid, daily and visited-hero screens by the taps a player makes from the lobby (level-11 user of
// replies-pve): the survival season reward, reward table, ranker visit and deck; the ended raid boss's reward, raid 2's
// own boss and the rank tab; a raid not yet started by the server's clock, days behind the device's; Saturday's daily
// dungeon under its day's name.
[Collection("Player runs")]
public class ModeScreenTests
{
	/// <summary>
	/// Unlike the lobby notice test, the lines of start.txt are kept whole, so any "?" among them
	/// adds dumps before the test's own.
	/// </summary>
	static string Play(out string log, string[] replies, params string[] taps)
	{
		string screen = PlayerStartTests.Play(out log, replies,
			File.ReadAllLines(Path.Combine(PlayerStartTests.Root(), "stubs", "Player", "start.txt")).Concat(taps));
		// This fails any run in which a tap named an object that was not active at that moment.
		Assert.DoesNotContain("player: no active object", screen);
		return screen;
	}

	[Fact]
	public void SurvivalTakesTheSeasonRewardListsTheRewardTableVisitsARankerAndOpensTheDeck()
	{
		string log;
		string screen = Play(out log, new[] { "replies-survival", "replies-pvp", "replies-pve" },
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Survival OnClick", "wait 2",
			"NSceneSurvivalSelectRootGui(Clone)/Back OnClick", "wait 2", "?",
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Survival OnClick", "wait 2",
			"NSceneSurvivalSelectRootGui(Clone)/Info/SeasonReward OnClick", "wait 1", "?",
			"NSurvivalRewardNoticeGui(Clone)/Close OnClick", "NSceneSurvivalSelectRootGui(Clone)/RewardInfo OnClick", "wait 1",
			"NPanelSurvivalRewardTableDlg(Clone)/Tabs/First OnClick", "wait 1", "?", "NPanelSurvivalRewardTableDlg(Clone)/Close OnClick",
			"NSceneSurvivalSelectRootGui(Clone)/Ranks/Grid/Ranker0 OnClick", "wait 2", "NSceneVisitRootGui(Clone)/Menu/Hero OnClick", "wait 2",
			"NSceneVisitHeroRootGui(Clone)/HeroList/HighLow OnClick", "NSceneVisitHeroRootGui(Clone)/Back OnClick", "wait 2", "?",
			"NSceneVisitRootGui(Clone)/Back OnClick", "wait 2", "NSceneSurvivalSelectRootGui(Clone)/Deck OnClick", "wait 2", "?");
		// Piece 0 is the text before the first dump. Indexes from the front therefore depend on
		// how many "?" the start holds, while ^1 and ^2 count back from the last tap.
		string[] screens = screen.Split("> ?");
		// This is the dump after the survival screen's Back, which must have returned to the
		// lobby.
		Assert.Contains("  NSceneLobbyRootGui(Clone) {", screens[2]);
		Assert.DoesNotContain("  NSceneSurvivalSelectRootGui(Clone) {", screens[2]);
		// The DeathTempleReward request is what the SeasonReward tap sends.
		Assert.Contains("[game] DeathTempleReward", log);
		// Labels print their localization keys untranslated, so keys are what the assertions
		// expect.
		Assert.Contains("NSurvivalRewardNoticeGui(Clone) {OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Message \"Message_DeathTower_RewardNotice\"", screen);
		Assert.Contains("    Season\n      Grid\n        NSurvivalRewardObjGui(Clone)\n          Point \"Format_Rankings\"", screen);
		// The rows of the Season tab show a single rank format, while the rows of the First tab
		// use the range format.
		Assert.Contains("    First\n      Grid\n        NSurvivalRewardObjGui(Clone)\n          Point \"Format_RankingsRange\"", screen);
		// Tapping Ranker0 sends Visit with the first ranker's user_seq and nickname from
		// replies-survival.
		Assert.Contains("[game] Visit {\"user_seq\":\"91\",\"nickname\":\"Silva\"", log);
		Assert.Contains("[game] FriendCardInvenInfo", log);
		// After Back from the visited hero screen, the visit root is shown again.
		Assert.Contains("  NSceneVisitRootGui(Clone) {", screens[^2]);
		Assert.Contains("NSurvivalDeckManager {", screens[^1]);
		Assert.Contains("  NSceneHeroRootGui(Clone) {", screens[^1]);
	}

	[Fact]
	public void TheEndedRaidBossesTabTakesTheRewardOfRaidTwoNamedByItsOwnBoss()
	{
		string log;
		string screen = Play(out log, new[] { "replies-raidrank", "replies-pve" },
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Raid OnClick", "wait 2",
			"NSceneRaidRootGui(Clone)/Bosses/End OnClick", "wait 1", "NSceneRaidRootGui(Clone)/Bosses/Grid/NUpdateRaidBossInfo(Clone) OnClick", "wait 1",
			"NSceneRaidRootGui(Clone)/RaidInfo/Detail/Reward OnClick", "wait 1", "?", "NOkMessageBox(Clone)/Ok OnClick",
			"NSceneRaidRootGui(Clone)/RaidInfo/Tabs/Rank OnClick", "wait 1", "?",
			"NSceneRaidRootGui(Clone)/RaidInfo/Tabs/Detail OnClick", "wait 1", "NSceneRaidRootGui(Clone)/RaidInfo/Detail/ToShop OnClick", "wait 2", "?");
		// RaidReward and RaidRank carry the same RaidSeq, so both the reward and the rank tab act
		// on the boss picked from the End list.
		Assert.Contains("[game] RaidReward {\"RaidSeq\":502", log);
		Assert.Contains("        Name \"Sea Serpent\"", screen);
		Assert.Contains("spContentText \"Message_Raid_RaidReward\"", screen);
		Assert.Contains("[game] RaidRank {\"RaidSeq\":502", log);
		// The expected text includes the dump's exact indentation, so it also fixes where Card,
		// Rank, Level and Nick sit under the rank row.
		Assert.Contains("NUpdateRaidRankInfo(Clone) {OnClick_Visit}\n            Card {OnClick_Pic, OnClick_BooksDetail, OnClick_PickRaid, OnClick_Tuto, OnClick_PeriodUnLock}\n            Rank \"Format_Rankings\"\n            Level \"Lv.24\"\n            Nick \"Borin\"", screen);
		Assert.Contains("  NSceneShopRootGui(Clone) {", screen.Split("> ?")[^1]);
	}

	[Fact]
	public void ARaidStartingAnHourAfterTheServersClockStaysReadyOnADeviceClockDaysAhead()
	{
		string log;
		string screen = Play(out log, new[] { "replies-raid-ready", "replies-pve" },
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Raid OnClick", "wait 2",
			"NSceneRaidRootGui(Clone)/Start OnClick", "wait 1", "?");
		// The Ready state has to show in three places: the difficulty row, the time label and the
		// message box text.
		Assert.Contains("Difficulty \"Label_Difficulty_Easy_Color\"\n          Select\n          Ready\n", screen);
		Assert.Contains("TimeText \"Label_Raid_Ready_Time\"", screen);
		Assert.Contains("spContentText \"Message_Raid_State_Ready\"", screen);
	}

	[Fact]
	public void SaturdaysDailyDungeonStartsUnderItsDaysName()
	{
		string log;
		string screen = Play(out log, new[] { "replies-pve" },
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/Daily OnClick", "wait 2",
			"NSceneDailyDungeonRootGui(Clone)/Days/Sat OnClick", "NSceneDailyDungeonRootGui(Clone)/Start OnClick", "wait 1", "?",
			"NStartDailyGameDlg(Clone)/Start OnClick", "wait 2");
		Assert.Contains("StageName \"Saturday Dungeon [Label_Difficulty_Easy_Color]\"", screen);
		// dayOfWeek 6 matches System.DayOfWeek.Saturday.
		Assert.Contains("[game] DailyDungeonStart {\"StageIndex\":7021,\"dayOfWeek\":6", log);
	}
}

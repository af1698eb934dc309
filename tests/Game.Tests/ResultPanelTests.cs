using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The battle modes' result panels as a player taps them from the Player's start: their buttons back to the
// mode's screen or the lobby, the statistic with its five tabs, the show-deck toggle, the invade loss's zeros.
[Collection("Player runs")]
public class ResultPanelTests
{
	static readonly string[] s_Login = { "NSceneTitleRootGui(Clone)/Touch OnClick", "type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick",
		"NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 2" };

	static string[] Fight(string start, int seconds)
	{
		return new[] { start, "wait 3", "NSceneGameRootGui(Clone)/GameGui/BtnAuto OnClick", "NSceneGameRootGui(Clone)/GameGui/BtnX2 OnClick", "wait " + seconds };
	}

	// Gives the screens printed by each "?", then the servers' log.
	static string[] Play(string[] replies, params IEnumerable<string>[] taps)
	{
		string log;
		string output = PlayerStartTests.Play(out log, replies, s_Login.Concat(taps.SelectMany(t => t)));
		Assert.DoesNotContain("player: no active object", output);
		Assert.DoesNotContain("Exception", output);
		return output.Split("\n> ?\n").Skip(1).Select(s => s.Split("\n> ")[0]).Append(log).ToArray();
	}

	// The statistic rows' values on a screen.
	static int[] Values(string screen)
	{
		string dlg = screen.Substring(screen.IndexOf("NPanelBattleStatisticDlg(Clone)"));
		return Regex.Matches(dlg, "Value \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	static string Battle(string mode)
	{
		return "NSceneLobbyRootGui(Clone)/Menu/Battle OnClick\nNBattleSelectDlg(Clone)/" + mode + " OnClick\nwait 2";
	}

	// A road trial won (a weak rival, replies-roadtrial), then lost (a strong one): the won panel's statistic shows
	// each tab's own numbers (damage = AD + AP), its deck toggle and result button, its road trial button back to the
	// road trial screen; the lost panel shows the failed round, its grow-strong button opens that dialog and its lobby
	// button leads to the lobby. (Next and Repeat stay hidden in a road trial: NGameResultButtonContainer.SetButtonActive.)
	[Fact]
	public void ARoadTrialWonAndLostLeavesItsPanelByTheRoadTrialAndLobbyButtons()
	{
		string[] tabs = { "Ad", "Ap", "OnHit", "Heal" };
		string[] s = Play(new[] { "replies-roadtrial", "replies-pve-roadtrial", "replies-pve" }, Battle("RoadTrial").Split('\n'),
			Fight("NSceneRoadTrialRootGui(Clone)/BtnStart OnClick\nNPanelRoadTrialStartDlg(Clone)/BtnStart OnClick", 20),
			new[] { "NPanelRoadTrialRewardGui(Clone)/Statistic OnClick", "wait 1", "?" },
			tabs.SelectMany(t => new[] { "NPanelBattleStatisticDlg(Clone)/Tabs/" + t + " OnClick", "?" }),
			new[] { "NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1", "NPanelRoadTrialRewardGui(Clone)/ShowDeck OnClick", "?",
				"NPanelRoadTrialRewardGui(Clone)/ShowResult OnClick", "?", "NPanelRoadTrialRewardGui(Clone)/Buttons/BtnWorld OnClick", "wait 3", "?" },
			Fight("NSceneRoadTrialRootGui(Clone)/BtnStart OnClick\nNPanelRoadTrialStartDlg(Clone)/BtnStart OnClick", 20),
			new[] { "NPanelRoadTrialRewardGui(Clone)/Statistic OnClick", "wait 1", "?", "NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1",
				"NPanelRoadTrialRewardGui(Clone)/Buttons/BtnPowerUp OnClick", "wait 1", "?", "NPanelGrowStrongGui(Clone)/Close OnClick",
				"NPanelRoadTrialRewardGui(Clone)/Buttons/BtnLobby OnClick", "wait 3", "?" });

		Assert.Contains("[game] RoadTrialClearGame {\"gameResult\":{\"gameKey\":\"rt-1\",\"stageIndex\":2,\"result\":1,", s[11]);
		Assert.Contains("BtnWorld \"Label_InGame_To_RoadTrial\"", s[0]);
		Assert.Contains("Type \"BattleStatistic_Damage\"", s[0]);
		for (int i = 0; i < tabs.Length; i++)
			Assert.Contains("Type \"BattleStatistic_" + tabs[i] + "\"", s[i + 1]);
		int[] damage = Values(s[0]), ad = Values(s[1]), ap = Values(s[2]);
		Assert.Equal(damage, ad.Zip(ap, (a, b) => a + b));
		Assert.Contains(ad.Concat(ap), v => v > 0);
		Assert.Contains(Values(s[3]), v => v > 0);
		Assert.Contains(Values(s[4]), v => v > 0);
		Assert.Contains("        ShowResult\n", s[5]);
		Assert.DoesNotContain("        ShowResult\n", s[6]);
		Assert.Contains("NSceneRoadTrialRootGui(Clone)", s[7]);
		Assert.Contains("Result \"Label_RoadTrial_Reward_Fail\"", s[8]);
		Assert.Contains("\"stageIndex\":2,\"result\":2,", s[11]);
		Assert.DoesNotContain("BtnPowerUp", s[0]);
		Assert.Contains("NPanelGrowStrongGui(Clone)", s[9]);
		Assert.Contains("NSceneLobbyRootGui(Clone)", s[10]);
	}

	// An invade won, then lost with no ore (replies-invade-twice): both panels' World lead back to the invade screen,
	// the statistic opens, and the loss shows its progress and ore as "0".
	[Fact]
	public void InvadeResultsWorldReturnsToTheInvadeScreenAndALossShowsZeros()
	{
		string[] invade = { "NSceneInvadeRootGui(Clone)/Find OnClick", "NPanelInvadeStartDlg(Clone)/Start OnClick" };
		string[] s = Play(new[] { "replies-invade-twice", "replies-pvp", "replies-pve" }, Battle("Invade").Split('\n'),
			Fight(string.Join("\n", invade), 25), new[] { "NPanelInvadeRewardGui(Clone)/Statistic OnClick", "wait 1",
			"NPanelBattleStatisticDlg(Clone)/Tabs/Heal OnClick", "?", "NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1",
			"NPanelInvadeRewardGui(Clone)/Buttons/BtnWorld OnClick", "wait 3", "?" },
			Fight(string.Join("\n", invade), 25), new[] { "NPanelInvadeRewardGui(Clone)/Statistic OnClick", "wait 1", "?",
			"NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1", "NPanelInvadeRewardGui(Clone)/Buttons/BtnWorld OnClick", "wait 3", "?" });

		Assert.Contains("Progress \"100\"", s[0]);
		Assert.Contains("Type \"BattleStatistic_Heal\"", s[0]);
		Assert.Contains("NSceneInvadeRootGui(Clone)", s[1]);
		Assert.Contains("Progress \"0\"\n        GoldOre \"0\"", s[2]);
		Assert.Contains("NSceneInvadeRootGui(Clone)", s[3]);
		Assert.Contains("[game] InvadeClear {\"game_key\":\"inv-1\",\"session", s[4]);
	}

	// A survival fight of two level-1 heroes, lost on an early floor (replies-survival-short): the statistic opens;
	// "To Death Temple" leads back to the survival screen.
	[Fact]
	public void TheSurvivalResultsWorldReturnsToTheSurvivalScreen()
	{
		string[] s = Play(new[] { "replies-survival-short", "replies-survival", "replies-pve" }, Battle("Survival").Split('\n'),
			Fight("NSceneSurvivalSelectRootGui(Clone)/Start OnClick\nNPanelGameReadyGui(Clone)/GameStart OnClick", 25),
			new[] { "NPanelSurvivalRewardGui(Clone)/Statistic OnClick", "wait 1", "NPanelBattleStatisticDlg(Clone)/Tabs/OnHit OnClick", "?",
			"NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1", "NPanelSurvivalRewardGui(Clone)/Buttons/BtnWorld OnClick", "wait 4", "?" });

		Assert.Contains("BtnWorld \"Label_InGame_To_DeathTemple\"", s[0]);
		Assert.Contains("Type \"BattleStatistic_OnHit\"", s[0]);
		Assert.Contains("NSceneSurvivalSelectRootGui(Clone)", s[1]);
		Assert.Contains("[game] DeathTemplelClearGame", s[2]);
	}

	// A raid fought by ruby (replies-raid), then a challenge: each reward panel opens the statistic. The raid's clear
	// reports the damage the heroes dealt: the sum of the statistic's Ad and Ap rows (the deck's heroes).
	[Fact]
	public void TheRaidAndChallengeRewardPanelsOpenTheStatistic()
	{
		string[] s = Play(new[] { "replies-raid", "replies-pve" }, Battle("Raid").Split('\n'),
			Fight("NSceneRaidRootGui(Clone)/Start OnClick\nNPanelGameReadyGui(Clone)/GameStart OnClick\nNYNRubyMessageBox(Clone)/Yes OnClick", 20),
			new[] { "NPanelRaidRewardGui(Clone)/Statistic OnClick", "wait 1", "NPanelBattleStatisticDlg(Clone)/Tabs/OnHit OnClick", "?",
			"NPanelBattleStatisticDlg(Clone)/Tabs/Ad OnClick", "?", "NPanelBattleStatisticDlg(Clone)/Tabs/Ap OnClick", "?",
			"NPanelBattleStatisticDlg(Clone)/Close OnClick", "wait 1", "NPanelRaidRewardGui(Clone)/Buttons/BtnLobby OnClick", "wait 3" },
			Battle("PvP").Split('\n'), Fight("NSceneChallengeRootGui(Clone)/Start OnClick\nNPanelGameReadyGui(Clone)/GameStart OnClick", 20),
			new[] { "NPanelChallengerRewardGui(Clone)/Statistic OnClick", "wait 1", "NPanelBattleStatisticDlg(Clone)/Tabs/Ap OnClick", "?" });

		Assert.Contains("NPanelRaidRewardGui(Clone)", s[0]);
		Assert.Contains("Type \"BattleStatistic_OnHit\"", s[0]);
		Assert.Contains(Values(s[0]), v => v > 0);
		Assert.Contains("Type \"BattleStatistic_Ad\"", s[1]);
		Assert.Contains("Type \"BattleStatistic_Ap\"", s[2]);
		int damage = int.Parse(Regex.Match(s[4], "RaidGameClear \\{\"damage\":(\\d+)").Groups[1].Value);
		Assert.Equal(Values(s[1]).Sum() + Values(s[2]).Sum(), damage);
		Assert.Contains("NPanelChallengerRewardGui(Clone)", s[3]);
		Assert.Contains("Type \"BattleStatistic_Ap\"", s[3]);
		Assert.Contains("[game] PvpClearGame", s[4]);
	}

	// Stage 1-1 won (replies-herowon): the reward panel's statistic; the reward view's simple-reward button asks first,
	// and its yes hides the button.
	[Fact]
	public void TheAdventureRewardsStatisticAndTheSimpleRewardButton()
	{
		string[] s = Play(new[] { "replies-herowon" }, new[] { "NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1",
			"NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1" }, Fight("NStartAdventureGameDlg(Clone)/Start OnClick", 20),
			new[] { "NPanelRewardGui(Clone)/Statistic OnClick", "wait 1", "NPanelBattleStatisticDlg(Clone)/Tabs/Ad OnClick", "?",
			"NPanelBattleStatisticDlg(Clone)/Close OnClick", "NPanelRewardGui(Clone)/Next OnClick", "wait 2",
			"NPanelRewardDirectGui(Clone)/BtnShowSimple OnClick", "wait 1", "?", "NPanelMessageBoxYesNo(Clone)/Yes OnClick", "wait 1", "?" });

		Assert.Contains("Type \"BattleStatistic_Ad\"", s[0]);
		Assert.Contains("Message \"Label_To_SimpleReward\"", s[1]);
		Assert.Contains("    BtnShowSimple\n", s[1]);
		Assert.DoesNotContain("    BtnShowSimple\n", s[2]);
	}
}

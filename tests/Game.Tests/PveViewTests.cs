using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The PvE maps and PvP entry screens as a player taps them, from the Player's start (stubs/Player with its scene files
// and the views under Assets) against the servers' stand-in: the lobby's buttons, the adventure map's buttons, the
// world dialog, the difficulty dialog, the crystal dungeon's step toggles and the challenge screen's deck button; and
// a new user's registration going on into the startup stage. Each run is made once and shared by the tests.
[Collection("Player runs")]
public class PveViewTests
{
	static readonly Dictionary<string, string[]> s_Runs = new Dictionary<string, string[]>();

	static string Login()
	{
		return string.Join("\n", "NSceneTitleRootGui(Clone)/Touch OnClick", "type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick",
			"NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 2");
	}

	// A player who cleared world 1's last Epic stage (replies-pve-world1): a stage's drop items, the adventure at
	// Epic, chapter 2 and its crystal dungeon, then world 2; the road trial's skip and reset (replies-pve-roadtrial);
	// the challenge screen and its deck.
	static string[] World1Cleared()
	{
		return Run("world1", new[] { "replies-pve-world1", "replies-pve-roadtrial", "replies-pve" }, Login(),
			"NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 2",
			"NAdventureSlotSelectGui(Clone) OnClick", "wait 1", "NStartAdventureGameDlg(Clone)/Reward/DropItems OnClick", "wait 1", "?",
			"NAdventureDropItemDlgGui(Clone)/Close OnClick", "NStartAdventureGameDlg(Clone)/Close OnClick",
			"NSceneAdventureRootGui(Clone)/DifficultyMenu OnClick", "NAdventureDifficulty(Clone)/Epic OnClick", "wait 1",
			"NSceneAdventureRootGui(Clone)/ChapterRight OnClick", "wait 2", "?",
			"NAdventureCrystalSelectGui(Clone) OnClick", "wait 1", "?",
			"NStartCrystalDungeonDlg(Clone)/Steps/Normal OnClick", "wait 1", "?",
			"NStartCrystalDungeonDlg(Clone)/Close OnClick",
			"NSceneAdventureRootGui(Clone)/LandMarks/World2 OnClick", "wait 1",
			"NAdventureWorld2Dlg(Clone)/Chapters/C1 OnClick", "wait 2", "?",
			"NSceneAdventureRootGui(Clone)/ToLobby OnClick", "wait 2",
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/RoadTrial OnClick", "wait 2",
			"Gates/G3/NRoadTrialGate(Clone) OnClick", "wait 1", "NPanelRoadTrialSkipDlg(Clone)/Reward OnClick", "wait 1", "?",
			"NPanelRoadTrialSkipRewardDlg(Clone)/Close OnClick", "NPanelRoadTrialSkipDlg(Clone)/Clear OnClick", "wait 1", "?",
			"NPanelRoadTrialSkipConfirmDlg(Clone)/Skip OnClick", "wait 2",
			"NSceneRoadTrialRootGui(Clone)/Reward OnClick", "wait 1", "NPanelRoadTrialRewardDlg(Clone)/BtnReward OnClick", "wait 2",
			"NSceneRoadTrialRootGui(Clone)/BtnReset OnClick", "wait 1", "?",
			"NPanelRoadTrialResetDlg(Clone)/BtnInit OnClick", "wait 2", "NSceneRoadTrialRootGui(Clone)/Back OnClick", "wait 2",
			"NSceneLobbyRootGui(Clone)/Menu/Battle OnClick", "NBattleSelectDlg(Clone)/PvP OnClick", "wait 2", "?",
			"NSceneChallengeRootGui(Clone)/Deck OnClick", "wait 2", "?");
	}

	[Fact]
	public void WorldTwoIsEnteredFromItsLandmarkAfterWorldOnesLastEpicStage()
	{
		string screen = World1Cleared()[4];
		Assert.DoesNotContain("Message_Adventure_0002", screen);
		Assert.Contains("World \"World 2\"", screen);
		Assert.Contains("ChapterName \"Sand Desert\"", screen);
		Assert.Contains("NAdvChapterMap03(Clone)", screen);
	}

	[Fact]
	public void TheEpicDungeonsChapterTwoShowsWithItsStars()
	{
		string screen = World1Cleared()[1];
		Assert.DoesNotContain("NullReferenceException", World1Cleared()[10]);
		Assert.Contains("ChapterNo \"2.\"", screen);
		Assert.Contains("Epic \"Epic\"", screen);
		// the Epic stage of slot 1 was cleared with 3 stars: its slot shows its stars
		Assert.Contains("Name \"[FF7F00]2 - 1\"\n    Star1\n    Star2\n    Star3", screen);
		Assert.Contains("Total \"x 3/", screen);
	}

	[Fact]
	public void TheCrystalDungeonsStepToggleChangesTheNeededCharge()
	{
		string[] run = World1Cleared();
		Assert.Contains("ChapterName \"Dark Forest\"", run[2]);
		Assert.Contains("NeedPoint \"20%\"", run[2]);
		Assert.Contains("NeedPoint \"45%\"", run[3]);
	}

	[Fact]
	public void AStagesDropItemsOpenFromItsStartDialog()
	{
		string screen = World1Cleared()[0];
		Assert.Contains("NAdventureDropItemDlgGui(Clone)", screen);
		Assert.Contains("Name \"Iron Sword\"", screen);
	}

	[Fact]
	public void TheRoadTrialsGateSkipsAndItsResetAfterTheReward()
	{
		string[] run = World1Cleared();
		Assert.Contains("NPanelRoadTrialSkipRewardDlg(Clone)", run[5]);
		Assert.Contains("RubyPrice \"60\"", run[6]);
		Assert.Contains("NPanelRoadTrialResetDlg(Clone)", run[7]);
		foreach (string line in new[] { "[game] RoadTrialSkip {\"skipStageIndex\":3", "[game] RoadTrialReward", "[game] RoadTrialInit" })
			Assert.Contains(line, run[11]);
	}

	[Fact]
	public void TheChallengeDeckSceneLoadsFromTheDeckButton()
	{
		// the first entry shows the tier view of PvpInfo's pvp_point (150: Bronze)
		Assert.Contains("NSceneChallengeTierBronze(Clone)\n    TierName \"FormatTierChangeUp\"", World1Cleared()[8]);
		string screen = World1Cleared()[9];
		Assert.DoesNotContain("couldn't be loaded", World1Cleared()[10]);
		Assert.Contains("NChallengeDeckManager", screen);
		Assert.Contains("ModeName \"Label_Challenge_Manager\"", screen);
	}

	[Fact]
	public void ANewUsersRegistrationGoesOnIntoTheStartupEventStage()
	{
		string[] run = Run("newuser", new[] { "replies-newuser" }, string.Join("\n", "wait 5", "NSceneTitleRootGui(Clone)/Touch OnClick",
			"NNicknameLoginDlg(Clone)/NewAccount OnClick", "type NUserRegistDlg/Nickname Newbie", "NUserRegistDlg/Regist OnClick",
			"NYNMessageBox(Clone)/Yes OnClick", "wait 5"), "?");
		Assert.Contains("[game] EventStageStart {\"stage_index\":90001", run[2]);
		Assert.Contains("NSceneGameRootGui(Clone)", run[0]);
	}

	// Runs the servers (with the reply folders) and the Player on the taps once per name; gives the screens printed
	// by each "?", then the Player's whole output, then the servers' log.
	static string[] Run(string name, string[] replies, params string[] taps)
	{
		lock (s_Runs)
		{
			string[] done;
			if (s_Runs.TryGetValue(name, out done))
				return done;
			string log;
			string output = PlayerStartTests.Play(out log, replies, taps);
			List<string> parts = output.Split("\n> ?\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToList();
			parts.Add(output);
			parts.Add(log);
			s_Runs[name] = parts.ToArray();
			return s_Runs[name];
		}
	}

}

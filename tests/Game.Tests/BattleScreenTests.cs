using System.IO;
using System.Linq;
using Xunit;

// The battle screens' buttons (the practice target dialog, the skill icons, the tactical toggle and its
// command views, the ultimate skip) and the adventure, invade and collect views' rows, tapped from the Player's start.
[Collection("Player runs")]
public class BattleScreenTests
{
	// The screens printed by the taps' "?" after the start's (index 0: the first "?" after the start's own).
	static string[] Play(string[] replies, params string[] taps)
	{
		string log;
		string root = PlayerStartTests.Root();
		string screen = PlayerStartTests.Play(out log, replies, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Exception:", screen);
		return screen.Split("> ?\n").Skip(2).ToArray();
	}

	static int Count(string s, string part) { return s.Split(part).Length - 1; }

	// The hero's game view (practice): its target button opens the pick dialog (the game paused); an emptied target row
	// refuses the spawn, then grade 4's row at level 28 spawns Borin (model hero4) with a level-28 gauge. Team match gives
	// the player the same hero, whose ultimate shows the skip button; its tap asks to set the fast ultimate.
	[Fact]
	public void PracticeTargetDialogSpawnsTheChosenEnemyAndRefusesNone()
	{
		string[] s = Play(new string[0], "NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2",
			"BtnGameView OnClick", "wait 5", "NScenePracticeRootGui(Clone)/GameGui/BtnTarget OnClick", "wait 1",
			"NPraticeTargetPickDlg(Clone)/Targets/T1 OnClick", "NPraticeTargetPickDlg(Clone)/Spawn OnClick", "wait 1", "?",
			"NOkMessageBox(Clone)/Ok OnClick", "NScenePracticeRootGui(Clone)/GameGui/BtnTarget OnClick", "wait 1",
			"NPraticeTargetPickDlg(Clone)/EnemyGradeDown OnClick", "wait 1", "NPraticeTargetPickDlg(Clone)/EnemyLevelDown OnClick",
			"NPraticeTargetPickDlg(Clone)/EnemyLevelDown OnClick", "NPraticeTargetPickDlg(Clone)/Scroll/Grid/PracticeCard(Clone) OnClick", "wait 1", "?",
			"NPraticeTargetPickDlg(Clone)/Spawn OnClick", "wait 3", "?",
			"NScenePracticeRootGui(Clone)/GameGui/BtnTeamMatch OnClick", "wait 2", "NScenePracticeRootGui(Clone)/GameGui/BtnAuto OnClick",
			"NScenePracticeRootGui(Clone)/GameGui/BtnX2 OnClick", "NScenePracticeRootGui(Clone)/GameGui/BtnUltiSkip OnClick", "wait 1", "?");

		Assert.Contains("spContentText \"영웅을 배치해 주세요.\"", s[0]);
		Assert.DoesNotContain("NPraticeTargetPickDlg(Clone) {", s[0]);
		Assert.Contains("EnemyGrade \"4\"\n    EnemyLevel \"28\"", s[1]);
		Assert.Contains("T1 {OnClick_Pic, OnClick_BooksDetail, OnClick_PickRaid, OnClick_Tuto, OnClick_PeriodUnLock}\n        Name \"Borin the Guard\"", s[1]);
		Assert.Contains("NEnemyVitalGauge(Clone)\n    Hp\n    Mana\n    Level \"28\"", s[2]);
		Assert.Contains("hero4(Clone)", s[2]);
		Assert.DoesNotContain("NPraticeTargetPickDlg(Clone) {", s[2]);
		Assert.Contains("Message \"궁극기 4배속 재생을 설정하시겠습니까?", s[3]);
	}

	// An adventure battle: the skill icons' taps reach the skill's rules (an ultimate of a grade-1 hero, a skill short of
	// mana); the tactical toggle opens the command mode (time stopped), a hero marker its action menu, the action the
	// target markers, an enemy marker reserves the skill (refused for mana: one more such log) and the toggle closes it.
	// Before it, the adventure screen's reward event button shows the event's rows and the chapter tab changes chapter.
	[Fact]
	public void BattleSkillIconsAndTacticalToggleWorkByTaps()
	{
		string[] s = Play(new[] { "replies-burning" }, "NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1",
			"NSceneAdventureRootGui(Clone)/EventBurning OnClick", "NSceneAdventureRootGui(Clone)/Chapters/Chapter2 OnClick", "wait 2", "?",
			"NSceneAdventureRootGui(Clone)/Chapters/Chapter1 OnClick", "wait 2", "NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1",
			"NStartAdventureGameDlg(Clone)/Start OnClick", "wait 2", "NSceneGameRootGui(Clone)/DeckInfo/Hero1/Skill3/Icon OnClick",
			"NSceneGameRootGui(Clone)/DeckInfo/Hero1/Skill1/Icon OnClick", "wait 0.3", "?",
			"NSceneGameRootGui(Clone)/GameGui/BtnTactical OnClick", "wait 1", "?", "NTacticalSelectGui(Clone) OnClick", "wait 1", "?",
			"NTacticalAction(Clone) OnClick", "wait 1", "?", "NTacticalSelectGui(Clone) OnClick", "wait 1", "?",
			"NSceneGameRootGui(Clone)/GameGui/BtnTactical OnClick", "wait 1", "?");

		Assert.Contains("ChapterName \"Dark Forest\"", s[0]);
		Assert.Contains("Item(Clone)\n          Name \"Event_MultipleReward_1\"\n          Value \"x2\"", s[0]);
		Assert.Contains("Value \"x3\"", s[0]);
		Assert.Contains("Log \"Message_SkillPermission_Grade\"", s[1]);
		Assert.Contains("Log \"Message_SkillPermission_Mana\"", s[1]);
		Assert.Contains("Tactical {", s[2]);
		Assert.Contains("      SelectHero\n", s[2]);
		Assert.Equal(3, Count(s[2], "NTacticalSelectGui(Clone) {OnClick_Select}"));
		Assert.Contains("      SelectAction\n", s[3]);
		Assert.Contains("NTacticalCommandGui(Clone)\n    Frame\n      Grid\n        NTacticalAction(Clone) {OnClick_TacticalAction}", s[3]);
		Assert.Contains("      SelectTarget\n", s[4]);
		Assert.Contains("      SelectHero\n", s[5]);
		Assert.Equal(Count(s[4], "Log \"Message_SkillPermission_Mana\"") + 1, Count(s[5], "Log \"Message_SkillPermission_Mana\""));
		Assert.DoesNotContain("NTacticalSelectGui(Clone) {", s[6]);
		Assert.DoesNotContain("      SelectHero\n", s[6]);
	}

	// The lobby's invasion notice (a login whose history names Alba) offers revenge: its tap opens the invade screen,
	// whose troop row's auto deck button opens the auto deck dialog.
	[Fact]
	public void InvasionNoticeRevengeOpensInvadeAndItsAutoDeck()
	{
		string[] s = Play(new[] { "replies-invaded", "replies-pvp" }, "NPanelInvadeNotifyPopup(Clone)/Revenge OnClick", "wait 2",
			"NSceneInvadeRootGui(Clone)/Tabs/Troop OnClick", "wait 1", "NSceneInvadeRootGui(Clone)/Right/Troop/Troop1/AutoTroop OnClick", "wait 1", "?");

		Assert.Contains("NSceneInvadeRootGui(Clone)", s[0]);
		Assert.Contains("NPanelAutoDeckDlg(Clone)", s[0]);
	}

	// An item's collect list (item info's Collect): the first stage row's drop button opens that stage's drop list.
	[Fact]
	public void CollectRowOpensItsStageDrops()
	{
		string[] s = Play(new string[0], "NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "Etc OnClick", "wait 1",
			"pfItemInfoInInven(Clone)#4 OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/Collect OnClick", "wait 1",
			"NCollectDlgPreFab(Clone)/Scroll/Grid/Stage(Clone)/DropItem#1 OnClick", "wait 1", "?");

		Assert.Contains("NAdventureDropItemDlgGui(Clone) {OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    StageName \"Green Plains [Label_Difficulty_Easy_Color]1-1\"", s[0]);
		Assert.Contains("Name \"Iron Ore\"", s[0].Substring(s[0].IndexOf("NAdventureDropItemDlgGui(Clone)")));
	}
}

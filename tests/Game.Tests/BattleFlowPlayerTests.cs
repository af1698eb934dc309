/*
 * Plays the adventure flow through the Player harness of PlayerStartTests. It runs the recorded
 * start script without its "?" dumps, then the lobby's Adventure button, then each test's own taps
 * and waits. The test then checks the server traffic in the log and the screen dumped at each "?".
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// The adventure fight as a player taps it from the Player's start (base replies): the start dialog's Start,
// the battle's auto-skill and x2 buttons; the fight itself decides the stage.
[Collection("Player runs")]
public class BattleFlowPlayerTests
{
	/// <summary>
	/// Fails on any tap that found no object and on any exception text. Splitting on the "&gt; ?"
	/// prompt and skipping the first piece makes screens[0] the dump at the test's first "?".
	/// </summary>
	static string[] Run(out string log, params string[] taps)
	{
		string root = PlayerStartTests.Root();
		string screen = PlayerStartTests.Play(out log, new string[0], File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Where(l => l != "?")
			.Concat(new[] { "wait 1", "NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1" }).Concat(taps));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Exception", screen);
		return screen.Split("> ?\n").Skip(1).ToArray();
	}

	[Fact]
	public void ALostStageShowsTheGameOverPanelWhoseContinueSendsGameContinue()
	{
		string log;
		string[] screens = Run(out log, "NAdventureSlotSelectGui(Clone)#3 OnClick", "wait 1", "NStartAdventureGameDlg(Clone)/Start OnClick",
			"NSceneGameRootGui(Clone)/GameGui/BtnAuto OnClick", "NSceneGameRootGui(Clone)/GameGui/BtnX2 OnClick", "wait 25",
			"NPanelGameOver(Clone)/Continue/ByRuby OnClick", "wait 1", "?", "NYSPriceDlg(Clone)/Yes OnClick", "wait 3", "?");

		// The fight's report for stage 3 carries result 2, the loss that brings up the game-over
		// panel.
		Assert.Contains("\"result\":{\"gameKey\":\"adv-1\",\"stageIndex\":3,\"result\":2,", log);
		Assert.Contains("NPanelGameOver(Clone)", screens[0]);
		Assert.Contains("Title \"Defeat\"", screens[0]);
		Assert.Contains("NYSPriceDlg(Clone)", screens[0]);
		Assert.Contains("[game] GameContinue {\"gameMode\":1,\"wealthType\":2,\"game_key\":\"adv-1\",\"stage_index\":3,", log);
		Assert.DoesNotContain("NPanelGameOver(Clone)", screens[1]);
		Assert.Contains("Damage \"", screens[1]);
		Assert.Contains("NVitalGauge(Clone)", screens[1]);
		Assert.Contains("GameGui\n      Time", screens[1]);
	}
}

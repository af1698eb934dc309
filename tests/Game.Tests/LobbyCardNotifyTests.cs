using System;
using System.IO;
using System.Linq;
using Xunit;

// The lobby's new-hero notice (NLobbyNotifyManagerGui, NewHero): stage 1-1 won by level-30 heroes, whose clear reply
// gives the new main hero "Lio the Wanderer" (replies-herowon); back in the lobby the notice shows the hero.
[Collection("Player runs")]
public class LobbyCardNotifyTests
{
	[Fact]
	public void AHeroWonInBattleShowsInTheLobbysNotice()
	{
		string root = PlayerStartTests.Root();
		string log;
		string screen = PlayerStartTests.Play(out log, new[] { "replies-herowon" }, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt"))
			.Where(l => l != "?").Concat(new[] { "wait 1", "NSceneLobbyRootGui(Clone)/Menu/Adventure OnClick", "wait 1",
			"NAdventureSlotSelectGui(Clone)#1 OnClick", "wait 1", "NStartAdventureGameDlg(Clone)/Start OnClick",
			"NSceneGameRootGui(Clone)/GameGui/BtnAuto OnClick", "NSceneGameRootGui(Clone)/GameGui/BtnX2 OnClick", "wait 30",
			"NPanelRewardGui(Clone)/Next OnClick", "wait 2", "NPanelRewardDirectGui(Clone)/BtnNextSignal OnClick", "wait 2",
			"NPanelRewardDirectGui(Clone)/Buttons/BtnLobby OnClick", "wait 10", "?" }));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.Contains("Frame\n      NLobbyCardNotify(Clone)", screen);
		Assert.Contains("Name \"Lio the Wanderer\"", screen.Substring(screen.IndexOf("NLobbyCardNotify(Clone)")));
	}
}

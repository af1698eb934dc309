using System.IO;
using System.Linq;
using Xunit;

// The rune and devil crystal screens, from the Player's start with taps only: the lobby's Rune button opens the rune
// scene with its bag filled, a tapped hero takes a rune, the worn rune's slot takes it off; the crystal
// scene's info dialog shows the crystal; the lobby's daily package detail closes on a tap beside it, the option
// screen's resolution button and the hero skills' empty-slot buttons answer.
[Collection("Player runs")]
public class RuneCrystalTests : IClassFixture<RuneCrystalTests.Run>
{
	public sealed class Run
	{
		public readonly PlayerRun P = new PlayerRun(null,
			"NSceneLobbyRootGui(Clone)/Menu/Rune OnClick", "wait 3", "?",
			"HeroEquip/Deck2 OnClick", "Grid/pfItemInfoInInven(Clone)#13 OnClick", "wait 1",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Equip OnClick", "wait 2", "?",
			"HeroEquip/RuneAd OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/UnEquip OnClick", "wait 1",
			"NYSPriceDlg(Clone)/Yes OnClick", "wait 2", "?",
			"NSceneRuneRootGui(Clone)/Lobby OnClick", "wait 3",
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "Tabs/DevilCristal OnClick", "wait 1",
			"Grid/pfItemInfoInInven(Clone) OnClick", "wait 1", "NPanelItemInfoDlgGui(Clone)/Buttons/Equip OnClick", "wait 1",
			"View/Hero1/Card OnClick", "wait 3", "?");
		public readonly string Q = PlayerStartTests.Play(out _, new[] { "replies-lobby-daily" },
			File.ReadAllLines(Path.Combine(PlayerStartTests.Root(), "stubs", "Player", "start.txt")).Where(l => l != "?").Concat(new[] {
			"NSceneLobbyRootGui(Clone)/Menu/PackageRuby OnClick", "wait 1", "?", "NSceneLobbyRootGui(Clone)/CamDrag OnClick", "wait 1", "?",
			"NSceneLobbyRootGui(Clone)/Menu/Option OnClick", "NGameOptionDlg(Clone)/Tabs/Game OnClick", "NGameOptionDlg(Clone)/Game/Resolution0 OnClick",
			"NGameOptionDlg(Clone)/Close OnClick", "NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2",
			"Skills/Devil/NotCrystal OnClick", "wait 1", "?", "NOkMessageBox(Clone)/Ok OnClick", "Skills/Ultimate/Lock OnClick", "wait 1", "?" }));
	}

	readonly PlayerRun m_Run;
	readonly string m_Q;
	public RuneCrystalTests(Run run) { m_Run = run.P; m_Q = run.Q; }

	static string After(string screen, string name) { return screen.Substring(screen.IndexOf(name)); }

	// the rune scene opens from the lobby with its bag listed on entry
	[Fact]
	public void LobbyRuneButtonOpensTheFilledBag()
	{
		Assert.Contains("Name \"Rune of Might\"", After(m_Run.Screens[0], "NSceneRuneRootGui(Clone)"));
		Assert.Contains("      Count \"18\"", m_Run.Screens[0]);
	}

	// a tapped hero takes the rune picked from the bag: the equip request names both, its rune slot shows it;
	// the worn rune's slot opens its info dialog whose UnEquip takes it off and empties the slot
	[Fact]
	public void TappedHeroTakesARune()
	{
		Assert.Contains("[game] ItemEquip {\"card_seq\":1002,\"item_seq\":2011", m_Run.Log);
		Assert.Contains("RuneAd {", m_Run.Screens[1]);
		Assert.Contains("Name \"Rune of Might\"", After(m_Run.Screens[1], "RuneAd {").Split("RuneAp {")[0]);
		Assert.Contains("[game] ItemUnEquip {\"card_seq\":1002,\"item_seq\":2011", m_Run.Log);
		Assert.DoesNotContain("Name \"Rune of Might\"", After(m_Run.Screens[2], "RuneAd {").Split("RuneAp {")[0]);
	}

	// the crystal scene's info dialog is filled: name, grade and sell price
	[Fact]
	public void CrystalInfoDialogShowsTheCrystal()
	{
		string dlg = After(m_Run.Screens[3], "NPanelItemInfoDlgGui(Clone)");
		Assert.Contains("NSceneDevilCrystalRootGui(Clone)", m_Run.Screens[3]);
		Assert.Contains("Name \"Devil Crystal\"", dlg);
		Assert.Contains("Grade \"Label_Item_Grade_3\"", dlg);
		Assert.Contains("SellPrice \"3,374\"", dlg);
	}

	// the resolution button sets the screen height; a hero without a crystal or with its ultimate locked says so
	[Fact]
	public void ResolutionAndEmptySkillSlotButtonsAnswer()
	{
		Assert.DoesNotContain("player: no active object", m_Q);
		Assert.Contains("> NGameOptionDlg(Clone)/Game/Resolution0 OnClick\nlog: Screen Resolution Height = 640", m_Q);
		Assert.Contains("spContentText \"Skill_Enhance_NoneDevilCrystal\"", m_Q);
		Assert.Contains("spContentText \"SKill_Enhance_NoUltimate\"", m_Q);
	}

	// the daily ruby package's detail opens from its lobby button and closes on a tap on the lobby's drag area
	[Fact]
	public void DailyPackageDetailClosesOnTheDragArea()
	{
		string[] screens = m_Q.Split("\n> ?\n");
		Assert.Contains("PackageDetail\n            RemainTime \"Product_NS_Shop_Daily_Ruby", screens[1]);
		Assert.DoesNotContain(" PackageDetail\n", screens[2].Split("\n> ")[0]);
	}
}

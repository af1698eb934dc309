using Xunit;

// The special compose screen's skill info: from the Player's start, Arel the Squire's book page opens the special
// compose screen with Arel marked in its list but not shown; a tap takes the mark off and the next one chooses the card.
// Its SkillInfo button opens NUpdateHeroSkillInfoDlg with the card's skills.
[Collection("Player runs")]
public class HeroSkillInfoDlgTests
{
	[Fact]
	public void SkillInfoShowsTheChosenCardsSkills()
	{
		PlayerRun run = new PlayerRun(null, "NSceneLobbyRootGui(Clone)/Menu/Book OnClick", "NBookChoiceDlg(Clone)/HeroBook OnClick", "wait 2",
			"NBookCard(Clone)#6 OnClick", "wait 2", "BtnCompose OnClick", "wait 3", "HeroCard(Clone) OnClick", "HeroCard(Clone) OnClick", "wait 2",
			"NSceneHeroSpecialComposeGui(Clone)/SkillInfo OnClick", "wait 1", "?");
		string dlg = run.Screens[0].Substring(run.Screens[0].IndexOf("NUpdateHeroSkillInfoDlg(Clone)"));
		Assert.Contains("Skill1 {OnClick_Close}\n      Name \"Heavy Slash\"", dlg);
		Assert.Contains("Name \"Shield Bash\"", dlg);
		Assert.Contains("Name \"Leadership\"", dlg);
	}
}

using Xunit;

// The lobby's own buttons that had no view link (Menu/ItemMake, Menu/Notice), tapped from the Player's start.
[Collection("Player runs")]
public class LobbyButtonTests : IClassFixture<LobbyButtonTests.Run>
{
	public sealed class Run
	{
		public readonly PlayerRun P = new PlayerRun(null,
			"NSceneLobbyRootGui(Clone)/Menu/Notice OnClick", "wait 2", "?", "NEventWebPage(Clone)/Close OnClick", "wait 1",
			"NSceneLobbyRootGui(Clone)/Menu/ItemMake OnClick", "wait 3", "?");
	}

	readonly PlayerRun m_Run;
	public LobbyButtonTests(Run run) { m_Run = run.P; }

	// the notice button opens the event list page of the notice server
	[Fact]
	public void NoticeButtonOpensTheNoticeList()
	{
		Assert.Contains("NEventWebPage(Clone)", m_Run.Screens[0]);
		Assert.Contains("[www] GET /list?", m_Run.Log);
	}

	// the item make button opens the make screen with its first category's recipes
	[Fact]
	public void ItemMakeButtonOpensTheRecipeList()
	{
		string make = m_Run.Screens[1].Substring(m_Run.Screens[1].IndexOf("NSceneItemMakeRootGuiV3(Clone)"));
		Assert.Contains("Name \"Long Bow\"", make.Substring(make.IndexOf("    List")));
	}
}

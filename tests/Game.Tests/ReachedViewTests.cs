using Xunit;

// Views that a job reaches, opened from the Player's start by a player's taps (a QA
// user, replies-cheat, sees the shop's odds button; replies-reached holds an expedition event on daily achievement 1001, a
// purchase-step event and a mail of account experience enough for a level).
[Collection("Player runs")]
public class ReachedViewTests : IClassFixture<ReachedViewTests.Run>
{
	public sealed class Run
	{
		public readonly PlayerRun P = new PlayerRun("replies-reached --replies stubs/Servers/replies-cheat",
			"Menu/Compose OnClick", "wait 1", "?", "NComposeChoice(Clone)/Close OnClick",
			"Menu/SpecialEvent OnClick", "wait 2", "Tiles/T0/Mission OnClick", "wait 1", "?", "NAchieveDetailDlgPrefab(Clone)/Close OnClick",
			"TabTemplate(Clone)#2 OnClick", "wait 1", "PolicyBtn OnClick", "wait 1", "?",
			"NWebPage(Clone)/Close OnClick", "NEventDlg(Clone)/Close OnClick",
			"Menu/Shop OnClick", "NShopChoiceDlg(Clone)/CommonShop OnClick", "wait 2", "NSceneShopRootGui(Clone)/Chance OnClick", "wait 1",
			"type NPanelChanceTableDlg(Clone)/Input 2", "Column(Clone) OnClick", "wait 1", "?",
			"NPanelChanceTableDlg(Clone)/Close OnClick", "NSceneShopRootGui(Clone)/Back OnClick", "wait 2",
			"Menu/Post OnClick", "wait 2", "NPostObjectPrefab(Clone)/Take OnClick", "wait 1", "?", "wait 5", "?", "NPostBoxPrefab(Clone)/Close OnClick",
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "Etc OnClick", "wait 1", "pfItemInfoInInven(Clone)#4 OnClick", "wait 1",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Collect OnClick", "wait 1", "?", "NCollectDlgPreFab(Clone)/Move OnClick", "wait 3", "?");
	}

	readonly PlayerRun m_Run;
	public ReachedViewTests(Run run) { m_Run = run.P; }

	// the lobby's compose button opens the compose choice dialog (src/NSceneLobbyRootGui.cs:1192)
	[Fact]
	public void ComposeButtonOpensTheComposeChoice()
	{
		Assert.Contains("NComposeChoice(Clone) {OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Close", m_Run.Screens[0]);
	}

	// an expedition event tile's mission opens the achievement's detail (src/NEventMissionObjGui.cs:86)
	[Fact]
	public void ExpeditionMissionOpensTheAchievementDetail()
	{
		Assert.Contains("Achieve {OnClick_Detail, OnClick_Reward, OnClick_TakeReward, OnClick_ShortCut}\n      Name \"Clear a stage\"", m_Run.Screens[1]);
		Assert.Contains("Count \"1 / 1\"", m_Run.Screens[1]);
	}

	// the purchase-step event page's policy button opens the web page dialog (src/NShopInven.cs:818)
	[Fact]
	public void PolicyButtonOpensTheWebPage()
	{
		Assert.Contains("NWebPage(Clone) {OnClick_Back", m_Run.Screens[2]);
	}

	// a QA user's odds button: the typed table id lists the table's columns and the chosen column's entries
	[Fact]
	public void ChanceTableListsTheTypedTable()
	{
		Assert.Contains("InvenType \"ItemInven\"", m_Run.Screens[3]);
		Assert.Contains("Info(Clone) {OnClick_ChanceTableInfo}\n          Id \"3001\"\n          Chance \"16.67%\"", m_Run.Screens[3]);
	}

	// an item's collect button lists the adventure stages that drop it; Move goes to the adventure
	[Fact]
	public void CollectListsTheStagesThatDropTheItemAndMovesThere()
	{
		Assert.Contains("Name \"Green Plains[Label_Difficulty_Easy_Color]1-1\"\n          Selected", m_Run.Screens[6]);
		Assert.Contains("NSceneAdventureRootGui(Clone)", m_Run.Screens[7]);
	}

	// a mail's account experience raises the level: the level-up notice shows, then slides out and closes
	[Fact]
	public void LevelUpFromAMailShowsTheNoticeUntilItSlidesOut()
	{
		Assert.Contains("[game] PostTake", m_Run.Log);
		Assert.Contains("NNotifyObjGuiPrefab(Clone) {", m_Run.Screens[4]);
		Assert.Contains("Str \"Notify_UserLevelUp\"", m_Run.Screens[4]);
		Assert.DoesNotContain("NNotifyObjGuiPrefab(Clone)", m_Run.Screens[5]);
	}
}

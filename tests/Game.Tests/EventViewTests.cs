using Xunit;

// The lobby's dialogs, from the Player's start with the taps a player makes on the lobby's buttons
// and the dialogs' tabs: each opens on its first page and a tab tap shows its own page.
[Collection("Player runs")]
public class EventViewTests : IClassFixture<EventViewTests.Run>, IClassFixture<EventViewTests.Pages>
{
	public sealed class Run
	{
		public readonly PlayerRun P = new PlayerRun("replies-roulette",
			"Menu/SpecialEvent OnClick", "wait 2", "?", "TabTemplate(Clone)#3 OnClick", "wait 1", "Spin OnClick", "wait 3", "?",
			"NEventDlg(Clone)/Close OnClick",
			"Menu/Help OnClick", "wait 1", "LeftTabs/Equip OnClick", "TopTabs/Top2 OnClick", "wait 1", "?", "NHelpRootGui(Clone)/Close OnClick",
			"Menu/Collection OnClick", "wait 1", "?", "NCollectionDlgPrefab(Clone)/Close OnClick",
			"Menu/AdvSchool OnClick", "wait 1", "?", "NPanelAdvSchoolDlgPrefab(Clone)/Close OnClick",
			"Menu/Book OnClick", "NBookChoiceDlg(Clone)/HeroBook OnClick", "wait 2", "?",
			"NBookCard(Clone)#2 OnClick", "wait 2", "BtnBackStory OnClick", "wait 1", "?");
	}

	// replies-events: the events of types 1001, 1002, 1004, 1006, 1007, 1010 and 1012, one tab each in type order
	public sealed class Pages
	{
		public readonly PlayerRun P = new PlayerRun("replies-events", "Menu/SpecialEvent OnClick", "wait 2", "?",
			"TabTemplate(Clone)#2 OnClick", "wait 1", "?", "TabTemplate(Clone)#3 OnClick", "wait 1", "?",
			"TabTemplate(Clone)#4 OnClick", "wait 1", "?", "TabTemplate(Clone)#5 OnClick", "wait 1", "?",
			"TabTemplate(Clone)#6 OnClick", "wait 1", "?", "TabTemplate(Clone)#7 OnClick", "wait 1", "?");
	}

	readonly PlayerRun m_Run;
	readonly PlayerRun m_Pages;
	public EventViewTests(Run run, Pages pages) { m_Run = run.P; m_Pages = pages.P; }

	// each event tab shows its page with what it computes from the event and the tables
	[Fact]
	public void EventTabsShowTheirPages()
	{
		Assert.Contains("Desc \"Hero Summon x10: 10% ▶ 15% ▶ 20%\\nItem Summon: 5%\"", m_Pages.Screens[0]);
		Assert.Contains("Name \"Iron Sword x1\"", m_Pages.Screens[1]);
		Assert.Contains("NEventBurning(Clone)\n        Desc", m_Pages.Screens[2]);
		Assert.Contains("NEventChargeBonus(Clone)\n        Desc", m_Pages.Screens[3]);
		Assert.Contains("Name \"30분\"\n            State\n              Label \"--:--\"", m_Pages.Screens[4]);
		Assert.Contains("            Reward\n            Mission\n          T1", m_Pages.Screens[5]);
		Assert.Contains("Name \"1단계 프리미엄 패키지\"", m_Pages.Screens[6]);
		Assert.Contains("Price \"＄ 9.99\"", m_Pages.Screens[6]);
	}

	[Fact]
	public void EventDialogOpensOnItsFirstTabsPage()
	{
		Assert.Contains("Pages\n      NEventCollection(Clone)", m_Run.Screens[0]);
		Assert.Contains("Need \"5\"", m_Run.Screens[0]);
	}

	// the roulette tab's spin sends EventRoulette; the wheel's tween, when it stops, shows the result
	[Fact]
	public void RouletteSpinShowsItsResultWhenTheWheelStops()
	{
		Assert.Contains("[game] EventRoulette", m_Run.Log);
		Assert.Contains("NPanelRewardNoticePreFab(Clone)", m_Run.Screens[1]);
		Assert.Contains("Text \"Tag_Event_Roulette_Promote\"", m_Run.Screens[1]);
	}

	[Fact]
	public void HelpTabsShowTheirPage()
	{
		Assert.Contains("Equip_Help_02(Clone)\n        List\n          Page1 \"Enhance an item", m_Run.Screens[2]);
	}

	[Fact]
	public void CollectionOpensOnItsFirstCategory()
	{
		Assert.Contains("NCollectGroup(Clone) {OnClick_SelectGroup}\n          Name \"Squad of Three\"", m_Run.Screens[3]);
	}

	[Fact]
	public void AdventureSchoolOpensOnItsFirstTier()
	{
		Assert.Contains("NAdventureSchoolStep(Clone)", m_Run.Screens[4]);
		Assert.Contains("Name \"Reach level 5\"", m_Run.Screens[4]);
	}

	[Fact]
	public void HeroBookMarksTheHeroesNotOwned()
	{
		// Kael is not owned, Fenn is
		Assert.Contains("Name \"Kael the Ranger\"\n              Designation \"Ranger\"\n              NotExist", m_Run.Screens[5]);
		Assert.Contains("Name \"Fenn the Scout\"\n              Designation \"Scout\"\n            NBookCard", m_Run.Screens[5]);
	}

	[Fact]
	public void BookDetailsBackStoryOpensForTheHero()
	{
		Assert.Contains("Name \"Fenn the Scout\"", m_Run.Screens[6]);
		Assert.Contains("NPanelBackStoryDlg(Clone)", m_Run.Screens[6]);
		Assert.Contains("Story \"BackStory_3\"", m_Run.Screens[6]);
	}
}

using Xunit;

// A guest (the title's AuthGuest sign-in) buying a cash product gets the guest box instead of the store; the box's
// account link opens the options on their account tab.
[Collection("Player runs")]
public class GuestCashTests
{
	[Fact]
	public void AGuestsCashBuyOpensTheGuestBoxWhoseAccountLinkOpensTheOptions()
	{
		string log;
		string screen = PlayerStartTests.Play(out log, new string[0], new[] { "NSceneTitleRootGui(Clone)/AuthGuest OnClick",
			"type Nickname Hero", "NNicknameLoginDlg(Clone)/Login OnClick", "NSceneLobbyRootGui(Clone) UpdateNewMarks", "wait 2",
			"Menu/PackageShop OnClick", "wait 2", "TabTemplate(Clone)#4 OnClick", "wait 1", "RubyPage(Clone)/Gold/Buy OnClick",
			"NPurchaseGuiPreFab(Clone)/Yes OnClick", "wait 1", "?", "NPanelMessageBoxGuestCash(Clone)/AccountLink OnClick", "wait 1", "?" });
		Assert.DoesNotContain("player: no active object", screen);
		Assert.DoesNotContain("Exception:", screen);
		string[] parts = screen.Split("\n> ?\n");
		Assert.Contains("NPanelMessageBoxGuestCash(Clone) {OnClick_Purchase, OnClick_AccountLink", parts[1]);
		Assert.Contains("NGameOptionDlg(Clone) {", parts[2]);
		Assert.DoesNotContain("NPanelMessageBoxGuestCash", parts[2]);
		Assert.DoesNotContain("[game] ShopRequestPurchaseID", log);
	}
}

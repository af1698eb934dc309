using System.IO;
using System.Linq;
using Xunit;

// The cross promotion: the notice server's base info lists a campaign (replies-promotion), the lobby asks the
// promotion server which campaigns the player attends (a plain form naming their ids) and opens the promotion page
// with a row for each; tapping the row opens the campaign's page.
[Collection("Player runs")]
public class PromotionPageTests
{
	[Fact]
	public void LobbyOpensThePromotionPageWithTheAttendedCampaign()
	{
		string log;
		string screen = PlayerStartTests.Play(out log, new[] { "replies-promotion" },
			File.ReadAllLines(Path.Combine(PlayerStartTests.Root(), "stubs", "Player", "start.txt")).Concat(new[] {
			"NEventPromotionWebPage(Clone)/Scroll/Grid/NEventPromotionObj(Clone) OnClick", "wait 1" }));
		Assert.DoesNotContain("player: no active object", screen);
		Assert.Contains("NEventPromotionWebPage(Clone) {OnNotify_Close, OnNotify_UnActive, OnClick_Close}\n    Scroll\n      Grid\n        NEventPromotionObj(Clone) {OnClick_SendEvent}", screen);
		Assert.Contains("log: Application.OpenURL: http://ts-fcp.example:10085/api/click?campId=1001&ftt_gusn=77", screen);
		Assert.Contains("[www] POST /api/exposure/ campIdList=[1001]", log);
	}
}

using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The hero and item screens as a player reaches them: the servers' stand-in and the Player (stubs/Player) as
// processes, the taps of stubs/Player/start.txt and then taps on the views' buttons, tabs and list rows (the links
// of the prefab files under Assets/), with the screen (`?`) and the servers' log checked.
[Collection("Player runs")]
public class HeroItemViewTests
{
	sealed class Run
	{
		public string Screen;
		public string Log;

		// The last printed subtree of the object named (the screen after the last `?` holding it).
		public string Last(string name)
		{
			string[] lines = Screen.Split('\n');
			int at = Array.FindLastIndex(lines, l => l.TrimStart().StartsWith(name + " {") || l.TrimStart() == name);
			Assert.True(at >= 0, "no " + name + " on the screen");
			int indent = lines[at].Length - lines[at].TrimStart().Length;
			return string.Join("\n", lines.Skip(at).TakeWhile((l, i) => i == 0 || (l.Length - l.TrimStart().Length) > indent && !l.StartsWith(">")));
		}
	}

	static Run Play(string[] replies, params string[] taps)
	{
		string root = PlayerStartTests.Root();
		Run run = new Run();
		run.Screen = PlayerStartTests.Play(out run.Log, replies, File.ReadAllLines(Path.Combine(root, "stubs", "Player", "start.txt")).Concat(taps));
		Assert.DoesNotContain("player: no active object", run.Screen);
		Assert.DoesNotContain("Exception:", run.Screen);
		return run;
	}

	static string[] Names(string tree)
	{
		return Regex.Matches(tree, "Name \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
	}

	// The deck tabs (Deck1-3 -> NHeroDeckInfoGui.OnChange_TroopNo) fill the deck's slots on opening
	// and on each tab; deck 2 is asked of the server (TroopsInfo) and shows its heroes.
	[Fact]
	public void DeckTabsFillTheSlotsOnOpeningAndPerDeck()
	{
		Run run = Play(new[] { "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "?", "Deck2 OnClick", "wait 1", "?");
		string[] slots = Names(run.Last("Slots"));
		Assert.Equal(new[] { "Borin the Guard", "Selene the Witch" }, slots);
		string first = run.Screen.Substring(0, run.Screen.IndexOf("> Deck2 OnClick"));
		Assert.Contains("Slot3 {", first);
		Assert.Contains("Name \"Fenn the Scout\"", first.Substring(first.LastIndexOf("Slots")));
		Assert.Contains("[game] TroopsInfo {\"troops_no\":2,\"troops_type\":1", run.Log);
	}

	// The hero screen's auto deck button opens NPanelAutoDeckDlg; its "all" button fills the deck by role
	// and sends TroopsCardChangeAll; the deck's Power and the last slot's model (hero 1005) follow the new deck.
	[Fact]
	public void AutoDeckFillsTheDeckThroughTroopsCardChangeAll()
	{
		Run run = Play(new[] { "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "?", "AutoTroop OnClick", "wait 1", "Tanker OnClick", "AutoDeckAll OnClick", "wait 3", "?");
		Assert.Contains("[game] TroopsCardChangeAll", run.Log);
		Assert.Contains("Power \"701\"", run.Screen.Substring(0, run.Screen.IndexOf("> AutoTroop OnClick")));
		Assert.Contains("Power \"1,434\"", run.Last("DeckPower"));
		Assert.Contains("hero5_l(Clone)", run.Last("Player3"));
	}

	// The camp select dialog's current camp opens the camp enhance view (m_ShotCutEnhance); two levels
	// are priced and FormationEnhance is sent with the count.
	[Fact]
	public void CampEnhanceSendsFormationEnhance()
	{
		Run run = Play(new[] { "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "CampSelect OnClick", "wait 1", "Camp32 OnClick", "wait 1",
			"Plus OnClick", "?", "Enhance OnClick", "wait 2");
		string dlg = run.Last("NPanelHeroCampEnhance(Clone)");
		Assert.Contains("Price \"3,000\"", dlg);
		Assert.Contains("After \"Lv. 3\"", dlg);
		Assert.Contains("[game] FormationEnhance {\"formationType\":1,\"EnhanceCount\":2", run.Log);
	}

	// The sell dialog's total counts up to the heroes chosen by grade (NNumberToNumber with a duration).
	[Fact]
	public void HeroSellTotalCountsUpToTheChosenHeroes()
	{
		Run run = Play(new[] { "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "BtnSell OnClick", "wait 1", "SelectGrade OnClick", "wait 1",
			"Grade1 OnClick", "OK OnClick", "wait 2", "?");
		string sell = run.Last("NHeroSellInfoGui(Clone)");
		Assert.Contains("Count \"2\"", sell);
		Assert.Contains("Gold \"1,500\"", sell);
	}

	// The item screen's grid fills on entry (the gear tab) and again for each category tab.
	[Fact]
	public void ItemGridFillsOnEntryAndPerCategory()
	{
		Run run = Play(new[] { "replies-itemrich" },
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "?", "Accessory OnClick", "wait 1", "?", "Etc OnClick", "wait 1", "?");
		string[] parts = run.Screen.Split("> Accessory OnClick");
		string gear = parts[0].Substring(parts[0].LastIndexOf("    Inven {"));
		Assert.Contains("Name \"Long Bow\"", gear);
		Assert.DoesNotContain("Name \"Silver Ring\"", gear);
		string[] rest = parts[1].Split("> Etc OnClick");
		Assert.Contains("Name \"Silver Ring\"", rest[0].Substring(rest[0].LastIndexOf("    Inven {")));
		Assert.DoesNotContain("Name \"Long Bow\"", rest[0].Substring(rest[0].LastIndexOf("    Inven {")));
		Assert.Contains("Name \"Fire Essence\"", run.Last("Inven"));
	}

	// An item's Combine opens its recipe in the make screen (ItemCombine.xml's ids are the items made),
	// the recipe list of its category fills, a row opens its recipe, and combining sends that recipe.
	[Fact]
	public void CombineOpensTheItemsRecipe()
	{
		Run run = Play(new[] { "replies-itemrich" },
			"NSceneLobbyRootGui(Clone)/Menu/Item OnClick", "wait 3", "pfItemInfoInInven(Clone)#2 OnClick", "wait 1",
			"NPanelItemInfoDlgGui(Clone)/Buttons/Combine OnClick", "wait 4", "?", "Armors OnClick", "wait 1", "?",
			"NItemCombineRecipe(Clone)#1 OnClick", "CombineButton OnClick", "wait 2");
		string[] parts = run.Screen.Split("> Armors OnClick");
		string make = parts[0].Substring(parts[0].LastIndexOf("  NSceneItemMakeRootGuiV3(Clone)"));
		Assert.Contains("Name \"Oak Staff\"", make.Substring(make.IndexOf("    Detail"), make.IndexOf("    CombineButton") - make.IndexOf("    Detail")));
		Assert.Contains("Name \"Iron Ore\"", make);
		Assert.Equal(new[] { "Long Bow", "Oak Staff" }, Names(make.Substring(make.IndexOf("    List"))));
		Assert.Equal(new[] { "Chain Mail", "Leather Gloves" }, Names(run.Last("List")));
		Assert.DoesNotContain("Message_ItemBook_NoInfo_ItemMake", run.Screen);
		Assert.Contains("[game] ItemCombine {\"itemcombine_index\":3102", run.Log);
	}

	// The item book's make info opens NPanelItemMakeInfoDlgPreFab with the item's materials; its button
	// goes to the make screen on that recipe.
	[Fact]
	public void ItemBookMakeInfoLeadsToTheRecipe()
	{
		Run run = Play(new[] { "replies-itemrich" },
			"NSceneLobbyRootGui(Clone)/Menu/Book OnClick", "NBookChoiceDlg(Clone)/ItemBook OnClick", "wait 3", "pfItemInfoInInven(Clone)#2 OnClick", "wait 1",
			"MakeInfo OnClick", "wait 2", "?", "GotoItemMake OnClick", "wait 4", "?");
		Assert.Contains("Name \"Iron Ore\"", run.Screen.Substring(run.Screen.IndexOf("NPanelItemMakeInfoDlg(Clone)")));
		Assert.Contains("Name \"Oak Staff\"", run.Last("Detail"));
	}

	// A hero with a devil crystal: its detail's devil skill opens skill enhance on the devil slot.
	[Fact]
	public void DevilSkillOpensSkillEnhanceOnTheDevilSlot()
	{
		Run run = Play(new[] { "replies-heroes-devil", "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2", "Skills/Devil OnClick", "wait 4", "?");
		Assert.Contains("Sel", run.Last("Skill4"));
		Assert.Contains("Name \"Devil Pact\"", run.Last("Skill4"));
		Assert.Contains("Devil Pact", run.Last("Before"));
		Assert.DoesNotContain("Sel", run.Last("Skill1"));
	}

	// The hero detail's emotion button opens NPanelCardEmotionDlg with the partner heroes and emotions.
	[Fact]
	public void EmotionDialogListsPartnersAndEmotions()
	{
		Run run = Play(new[] { "replies-heroes-rich" },
			"NSceneLobbyRootGui(Clone)/Menu/Hero OnClick", "wait 3", "DeckInfo/Slots/Slot1 OnClick", "wait 2", "BtnEmotion OnClick", "wait 2", "?");
		string dlg = run.Last("NPanelCardEmotionDlg(Clone)");
		Assert.Contains("Name \"Mira the Apprentice\"", dlg);
		Assert.Contains("Chance \"50%\"", dlg);
		Assert.Contains("Level \"Lv.1\"", dlg);
	}
}

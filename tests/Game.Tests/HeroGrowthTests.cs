/*
 * These xUnit tests drive the hero growth flows (detail, enhance, random level, skill enhance,
 * special compose, promote, transcend and unlock) against a fake game server, and also check the
 * price and level tables directly. Most tests start a HeroWorld, register canned replies by
 * request name with On, run a session coroutine, pump frames until a visible change appears, then
 * check the request the server recorded and the resulting local state. Every step works through
 * shared singletons (session, user, data manager), so the world has to be started before Data and
 * Own, and a reply has to be registered before its request runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Hero detail, enhance and random level, skill enhance, special compose, promote, transcend.
public class HeroGrowthTests
{
	/// <summary>A table the data manager's loader fills (no public accessor).</summary>
	static Dictionary<int, T> Table<T>(string field)
	{
		// GetField looks up a non-public instance field of the data manager by name and returns
		// its live dictionary, so writes to it change what the manager reads. An unknown name
		// makes GetField return null, and the GetValue call then throws.
		return (Dictionary<int, T>)typeof(NDataManager).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(NDataManager.sm_Instance);
	}

	// The detail screen's CardDetailInfo reply gives the card its skills and clears its dirty mark.
	[Fact]
	public void CardDetailInfoGivesTheCardItsSkills()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(41, 101);
			// A newly owned card starts dirty, so the wait below can only end once the reply has
			// been handled.
			Assert.True(card.DirtyFlag);
			server.On("CardDetailInfo", req => new { skills = new[] { new { card_seq = 41, skill_index = 7001, skill_level = 3 } } });

			HeroWorld.Run(NSession.sm_Session.Process_CardDetailInfo(card.Card_Seq));
			// The request runs over frames, so assertions are only safe after this wait.
			Frames.RunUntil(() => !card.DirtyFlag);

			Assert.Equal(41UL, (ulong)server.Request("CardDetailInfo")["card_seq"]);
			Assert.Equal(new uint[] { 7001 }, card.BaseInfo.card_skill_info.Select(s => (uint)s.skill_index));
		}
	}

	// The detail screen's attack stat: base + factor per ability level (level, 1.3 an enhance, 2 a level past 30).
	[Fact]
	public void DetailAttackGrowsWithLevelEnhanceAndTranscendence()
	{
		// Only the started world is needed here, so the server is disposed at once.
		HeroWorld.Start().Dispose();
		NCardData data = HeroWorld.Data(101, 1);
		data.m_AbilityAmp = 1;
		data.m_AbilityDataId = 7;
		data.m_CardFactorId = 8;
		Table<NAbilityData>("m_AbilityDataMap")[7] = new NAbilityData { m_InitAD = 100 };
		Table<NCardFactorData>("m_CardFactorDataMap")[8] = new NCardFactorData { m_FactorAD = 10 };
		GameObject go = new GameObject("player");
		NPlayer player = go.AddComponent<NPlayer>();
		player.m_Ability = go.AddComponent<NAbilityBase>();
		player.m_Ability.m_Player = player;
		// The ability's back link to the player is set by hand before the player is built from the
		// card.
		player.SetTeamFlag(NTeamFlag.User);

		NCardInstance card = HeroWorld.Own(45, 101);
		// GetCardLevelExp(5, 1) is the exp at which a grade 1 card reaches level 5.
		card.m_CardExp = NDataManager.GetCardLevelExp(5, 1);
		card.SetEnchancePoint(26);
		player.BuildPlayerNoModel(card);
		// Level 5 plus 1.3 for each of the 2 enhance levels (26 points at 13 a level) gives 7.6
		// factor levels, and 100 + 10 × 7.6 = 176.
		Assert.Equal(176, player.m_Ability.GetTotalAdMax());

		// The player is not rebuilt, so the stat follows the card's later changes.
		card.m_CardTranscendence = 1;
		card.m_CardExp = NDataManager.GetTranscendenceCardLevelExp(32, 1);
		card.SetEnchancePoint(0);
		// Level 32 with no enhance counts 30 + 2 × 2 = 34 factor levels, and 100 + 10 × 34 = 440.
		Assert.Equal(100 + 340, player.m_Ability.GetTotalAdMax());
	}

	// Enhance sends the selected materials, takes the server's point and gold and drops the materials.
	[Fact]
	public void EnhanceAppliesThePointsAndConsumesTheMaterials()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 1);
			NCardInstance target = HeroWorld.Own(51, 101);
			NSession session = NSession.sm_Session;
			session.SelectCardGuid = target.CardGuid;
			session.m_SelectCardInstList.Add(HeroWorld.Own(52, 101));
			session.m_SelectCardInstList.Add(HeroWorld.Own(53, 101));
			server.On("CardEnhance", req => new { enhance_point = 26, after_gold = 500 });

			HeroWorld.Run(session.Process_CardEnhance());
			// The selection list is emptied only once the reply is handled.
			Frames.RunUntil(() => session.m_SelectCardInstList.Count == 0);

			// The material seqs go out in the order they were selected.
			Assert.Equal(new ulong[] { 52, 53 }, server.Request("CardEnhance")["mat_card_seq_list"].Select(t => (ulong)t));
			Assert.Equal(500, NUserInstance.sm_Instance.Gold);
			// Grade 1 needs 13 points a level: 26 points is level 2.
			Assert.Equal(2, target.GetCardEnhance());
			// Both materials leave the card dictionary, and the target stays.
			Assert.Null(HeroWorld.Dic.FindCardInst(52UL));
			Assert.Null(HeroWorld.Dic.FindCardInst(53UL));
			Assert.Same(target, HeroWorld.Dic.FindCardInst(51UL));
		}
	}

	// The enhance tables (points per level by grade, level cap, material points, gold price).
	[Fact]
	public void EnhancePointAndGoldTables()
	{
		// Points needed for one enhance level at grades 1, 3, 5 and 6.
		Assert.Equal(13u, NCardData.EnhancePoint(1));
		Assert.Equal(117u, NCardData.EnhancePoint(3));
		Assert.Equal(358u, NCardData.EnhancePoint(5));
		Assert.Equal(609u, NCardData.EnhancePoint(6));
		// Levels are whole levels of 13 points at grade 1, so 12 points is 0. 117 points would be
		// 9 levels, but the level stops at 5.
		Assert.Equal(0, NCardData.EnhancePoint2Enhance(1, 12));
		Assert.Equal(1, NCardData.EnhancePoint2Enhance(1, 13));
		Assert.Equal(5, NCardData.EnhancePoint2Enhance(1, 13 * 9));

		HeroWorld.Start().Dispose();
		HeroWorld.Data(101, 3).m_EnhanceAmp = 2;
		HeroWorld.Data(102, 1);
		List<NCardInstance> mats = new List<NCardInstance> { new NCardInstance(101), new NCardInstance(102) };
		// The grade 3 material counts 117 doubled by its amp of 2, and the grade 1 material adds
		// 13, so the sum is 247.
		Assert.Equal(117 * 2 + 13, NDataManager.GetHeroEnhanceAddPoint(mats));
		// Gold is 160 a point over (0.8 + 0.2 * grade), rounded to tens.
		Assert.Equal(2080, NDataManager.GetPriceHeroEnhanceGold(1, 13));
		// At grade 6 the divisor is 0.8 + 1.2 = 2, so 160 × 13 / 2 = 1040.
		Assert.Equal(1040, NDataManager.GetPriceHeroEnhanceGold(6, 13));
		// The list overload prices the materials' summed points, which are the 247 from above.
		Assert.Equal(NDataManager.GetPriceHeroEnhanceGold(4, 247), NDataManager.GetPriceHeroEnhanceGold(4, mats));
	}

	// The random-level reroll is paid in rubies from the reply.
	[Fact]
	public void RandomLevelTakesTheRubiesFromTheReply()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(61, 101);
			NUserInstance.sm_Instance.Ruby = 90;
			server.On("CardRandLevel", req => new { after_exp = 400, after_jewel = 40 });

			HeroWorld.Run(NSession.sm_Session.Process_CardRandLevel(card.CardGuid));
			// The reply's after_jewel replaces the rubies, and the wait ends on that value.
			Frames.RunUntil(() => NUserInstance.sm_Instance.Ruby == 40);
			Assert.Equal(61UL, (ulong)server.Request("CardRandLevel")["card_seq"]);
		}
	}

	// Card level from total exp, capped at 30 plus 2 a transcendence.
	[Fact]
	public void CardLevelFollowsExpAndTranscendence()
	{
		HeroWorld.Start().Dispose();
		int lv5 = NDataManager.GetCardLevelExp(5, 3);
		Assert.Equal(5, NDataManager.GetCardLevel(3, lv5, 0));
		Assert.Equal(4, NDataManager.GetCardLevel(3, lv5 - 1, 0));
		int lv32 = NDataManager.GetTranscendenceCardLevelExp(32, 3);
		Assert.Equal(30, NDataManager.GetCardLevel(3, lv32, 0));
		Assert.Equal(32, NDataManager.GetCardLevel(3, lv32, 1));
		Assert.Equal(31, NDataManager.GetCardLevel(3, lv32 - 1, 1));
	}

	// Skill enhance pays from the reply's gold and spends the stone stacks it sent, smallest first.
	[Fact]
	public void SkillEnhanceSpendsTheStonesSmallestStackFirst()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			NItemInven items = Frames.Spawn<NItemInven>();
			NDataManager.sm_Instance.DATA_ITEM_MAP[501] = new NItemData { m_ItemIndex = 501 };
			// There are two stacks of item 501: seq 81 with 5 and seq 82 with 2.
			NItemInstance big = new NItemInstance(new NItemInfo { item_seq = 81UL, item_index = 501u, item_count = 5u });
			NItemInstance small = new NItemInstance(new NItemInfo { item_seq = 82UL, item_index = 501u, item_count = 2u });
			items.AddItemInst(big);
			items.AddItemInst(small);
			HeroWorld.Data(101, 3);
			NSession.sm_Session.SelectCardGuid = HeroWorld.Own(71, 101).CardGuid;
			server.On("SkillEnhance", req => new { after_gold = 700, after_skill_level = 2 });

			List<NetUseMaterial> use = items.GetNetUseMaterials(501, 4);
			// Asking for 4 takes all 2 from the smaller stack 82 and the remaining 2 from stack
			// 81.
			Assert.Equal(new[] { "82:2", "81:2" }, use.Select(m => m.ItemSeq + ":" + m.UseCount));
			HeroWorld.Run(NSession.sm_Session.Process_SkillEnhance(9001, false, use));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 700);

			Assert.Equal(71UL, (ulong)server.Request("SkillEnhance")["base_card_seq"]);
			Assert.Equal(9001u, (uint)server.Request("SkillEnhance")["base_skill_index"]);
			// The emptied stack leaves the inventory, and stack 81 keeps 5 − 2 = 3.
			Assert.Null(items.FindItemInst(82UL));
			Assert.Equal(3, big.m_ItemCount);
		}
	}

	// Special compose joins the result card, drops the material cards and takes the reply's gold.
	[Fact]
	public void SpecialComposeJoinsTheResultAndDropsTheMaterials()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			HeroWorld.Data(301, 5);
			Frames.Spawn<NAchieveInven>();
			HeroWorld.Own(91, 101);
			HeroWorld.Own(92, 101);
			server.On("CardSpecialRebirth", req => new { po_gold = 1200, resultCardInfo = new { card_seq = 95, card_index = 301 } });

			HeroWorld.Run(NSession.sm_Session.Process_CardSpecialCompose(301, new List<ulong> { 91, 92 }, null, null));
			// The wait ends when the reply's result card (seq 95) is added.
			Frames.RunUntil(() => HeroWorld.Dic.FindCardInst(95UL) != null);

			Assert.Equal(301u, (uint)server.Request("CardSpecialRebirth")["targetCardIndex"]);
			Assert.Equal(1200, NUserInstance.sm_Instance.Gold);
			// The result card becomes the selection, and its guid is its seq written as a string.
			Assert.Equal("95", NSession.sm_Session.SelectCardGuid);
			// The grade comes from the data of index 301, which has grade 5.
			Assert.Equal(5, HeroWorld.Dic.FindCardInst(95UL).GetCardGrade());
			Assert.Null(HeroWorld.Dic.FindCardInst(91UL));
			Assert.Null(HeroWorld.Dic.FindCardInst(92UL));
		}
	}

	// Promote turns the card into the next card of its chain with the reply's exp and gold.
	[Fact]
	public void PromoteTurnsTheCardIntoItsNextForm()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3, 102);
			HeroWorld.Data(102, 4);
			NCardInstance card = HeroWorld.Own(111, 101);
			// This is the exp for level 7 at the promoted card's grade 4, so the level is read
			// with the new grade.
			int exp = NDataManager.GetCardLevelExp(7, 4);
			server.On("CardPromote", req => new { after_gold = 300, promote_card = new { card_seq = 111, card_index = 102, card_exp = exp, card_promotion = 1 } });

			// The material is passed by guid "112" and goes out as seq 112.
			HeroWorld.Run(NSession.sm_Session.Process_CardPromote(card.CardGuid, "112", null));
			Frames.RunUntil(() => card.BaseInfo.card_index == 102);

			Assert.Equal(112UL, (ulong)server.Request("CardPromote")["mat_card_seq"]);
			Assert.Equal(4, card.GetCardGrade());
			Assert.Equal(7, card.Level);
			Assert.Equal(300, NUserInstance.sm_Instance.Gold);
			// The promote price is 40000 per grade.
			Assert.Equal(4 * 40000, NDataManager.GetPriceHeroPromoteGold(4));
		}
	}

	// The card table links each promotion back to its source; the chain preview lays out low, mid, top.
	[Fact]
	public void PromoteChainIsLinkedBothWaysAndPreviewedInOrder()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			DialogShell.Open();
			DialogShell.WriteResource("xml/xmlloadinglist.xml", "<list><CardPathData><xmlPath>Resources/xml/card.xml</xmlPath></CardPathData></list>");
			// The last entry repeats id 101 with grade 1 and no show, but the loaded data keeps
			// grade 3.
			DialogShell.WriteResource("xml/card.xml", "<list>" +
				"<CardData><id>103</id><grade>5</grade><show>true</show></CardData>" +
				"<CardData><id>102</id><grade>4</grade><show>true</show><promote>103</promote></CardData>" +
				"<CardData><id>101</id><grade>3</grade><show>true</show><promote>102</promote></CardData>" +
				"<CardData><id>101</id><grade>1</grade></CardData></list>");
			NDataManager data = NDataManager.sm_Instance;
			data.m_XmlLoadingPath = "Resources/xml/xmlLoadingList.xml";
			data.StartCoroutine(data.LoadDataCo());
			// Loading is a coroutine, so the tables are read only after LoadComplete.
			Frames.RunUntil(() => data.LoadComplete);

			Assert.Equal(3, data.FindCardData(101).m_InitGrade);
			// Demote links are built backwards from each promote entry: 101 → 102 gives 102 a
			// demote of 101, and 101 itself, which no entry promotes to, keeps 0.
			Assert.Equal(0, data.FindCardData(101).m_DemoteIdx);
			Assert.Equal(101, data.FindCardData(102).m_DemoteIdx);
			Assert.Equal(102, data.FindCardData(103).m_DemoteIdx);

			NSceneEvolutionDetailManager preview = Frames.Spawn<NSceneEvolutionDetailManager>();
			// There is one player per chain step, so the preview can show all three.
			preview.m_EvolutionPlayers = new[] { Frames.Spawn<NPlayer>(), Frames.Spawn<NPlayer>(), Frames.Spawn<NPlayer>() };
			foreach (int main in new[] { 101, 102, 103 })
			{
				NSession.sm_Session.m_SelectCardDataIndex = main;
				preview.BuildScene();
				// Whichever card of the chain is selected, the preview lists the whole chain from
				// lowest to highest.
				Assert.Equal(new uint[] { 101, 102, 103 }, preview.CardInstList.Select(c => c.m_CardIndex));
			}
		}
	}

	// Transcend raises the card's transcendence (and its level cap) from the reply.
	[Fact]
	public void TranscendRaisesTheLevelCap()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 6);
			NCardInstance card = HeroWorld.Own(121, 101);
			// Grade 6 with no transcendence caps the level at 30.
			Assert.Equal(30, card.MaxLevel);
			server.On("CardTranscendence", req => new { card_transcendence = 1, after_gold = 800 });

			HeroWorld.Run(NSession.sm_Session.Process_CardTranscend(card.CardGuid, "122"));
			Frames.RunUntil(() => card.m_CardTranscendence == 1);

			Assert.Equal(122UL, (ulong)server.Request("CardTranscendence")["material_card_seq"]);
			// One transcendence adds 2 to the cap.
			Assert.Equal(32, card.MaxLevel);
			Assert.Equal(800, NUserInstance.sm_Instance.Gold);
			Assert.Equal(400000, NDataManager.GetPricePriceHeroTranscendenceGold(1));
		}
	}

	// A hero taken as transcend material is first freed: out of every deck, unlocked, back in the roster.
	[Fact]
	public void UnlockForUseTakesTheHeroOutOfEveryDeck()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 6);
			// The card sits in base decks 1 (slot 2) and 3 (slot 4) and in pvp deck 1 (slot 1).
			NCardInstance card = HeroWorld.Own(125, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 2), HeroWorld.Slot(NTroopsNo.TroopsNo_3, 4),
				HeroWorld.Slot(NTroopsNo.TroopsNo_1, 1, TroopType.Troop_Pvp));
			card.IsLock = true;
			server.On("CardUnLockForUse", req => new { });

			HeroWorld.Run(NSession.sm_Session.Process_UnLockForUse(card.CardGuid, true));
			Frames.RunUntil(() => !card.IsLock);

			// Both base decks end up empty, and the pvp slot position becomes 0.
			Assert.Empty(HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_1));
			Assert.Empty(HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_3));
			Assert.Equal(0, card.GetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1));
			// The freed card is listed under TroopsNo_None, the cards outside any deck.
			Assert.Equal(new ulong[] { 125 }, HeroWorld.Dic.GetTroopInfoList(NTroopsNo.TroopsNo_None).Select(c => c.Card_Seq));
		}
	}
}

/*
 * Tests the card roster and decks: how NTroopDic places cards from server replies into decks and
 * the unassigned roster, and how NSession's deck, formation, camp enhance and lock coroutines
 * change local state once the fake server answers. HeroWorld builds a fresh frame loop with the
 * singletons these paths use, registers card table rows, and builds the reply records that
 * PlacementCard takes. Tests that talk to the server start a coroutine with HeroWorld.Run and pump
 * frames until the expected state appears. They then check both the stored state and the body the
 * server received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hero tests' world: session on a loopback server, data tables, user and card inventory.</summary>
static class HeroWorld
{
	/// <summary>
	/// Resets the frame loop, then spawns the session bound to a new fake and the other singletons.
	/// The caller owns the returned server and disposes it.
	/// </summary>
	public static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NCardTroopInven>();
		Frames.Spawn<NConstants>();
		// One frame runs so the spawned objects are live before a test uses them.
		EngineLoop.RunFrame();
		return server;
	}

	/// <summary>A card table row as LoadCardData builds it.</summary>
	public static NCardData Data(int index, int grade, int promote = 0)
	{
		// Writing into DATA_CARD_MAP replaces any row with the same index. A card whose index has
		// no row is not placed by a TroopsInfo reply (see the first test), so tests register the
		// row first.
		NCardData data = new NCardData { m_CardIndex = index, m_InitGrade = grade, m_PromoteIdx = promote, m_EnhanceAmp = 1 };
		NDataManager.sm_Instance.DATA_CARD_MAP[index] = data;
		return data;
	}

	public static NetCardInfo Net(ulong seq, int index, params NetCardTroopInfo[] troops)
	{
		// With no slots given, card_troop_info is null rather than an empty list, which is how a
		// card in no deck arrives.
		return new NetCardInfo { card_seq = seq, card_index = (uint)index, card_troop_info = troops.Length > 0 ? troops.ToList() : null };
	}

	/// <summary>Places an owned card the way the inventory reply does.</summary>
	public static NCardInstance Own(ulong seq, int index, params NetCardTroopInfo[] troops)
	{
		// The card goes through PlacementCard, the same path a server reply takes, and is then
		// looked up by seq.
		NCardTroopInven.sm_Instance.TroopDic.PlacementCard(Net(seq, index, troops));
		return NCardTroopInven.sm_Instance.TroopDic.FindCardInst(seq);
	}

	/// <summary>
	/// Deck type defaults to the base deck. Pass Troop_Pvp or Troop_Invade for the others.
	/// </summary>
	public static NetCardTroopInfo Slot(NTroopsNo no, byte slot, TroopType type = TroopType.Troop_Base)
	{
		return new NetCardTroopInfo { troop_type = type, troop_no = no, troop_slot = slot };
	}

	public static NTroopDic Dic { get { return NCardTroopInven.sm_Instance.TroopDic; } }

	/// <summary>
	/// Coroutines started here advance only while Frames runs, so every call is followed by
	/// RunUntil.
	/// </summary>
	public static void Run(System.Collections.IEnumerator process) { NSession.sm_Session.StartCoroutine(process); }
}

// Roster and decks (troops info, deck slots, formation, lock).
public class HeroDeckTests
{
	/// <summary>
	/// Card 12 uses index 999, which has no table row, so it is left out of the roster. Only card
	/// 11 reaches deck 1, in slot 2.
	/// </summary>
	[Fact]
	public void TroopsInfoFillsTheSelectedDeckOnceAndSkipsUnknownCards()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			server.On("TroopsInfo", req => new { troop_card_list = new[] {
				HeroWorld.Net(11, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 2)),
				HeroWorld.Net(12, 999, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 1)) } });

			Assert.True(NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base));
			Frames.RunUntil(() => HeroWorld.Dic.FindCardInst(11UL) != null);

			// The request is for deck 1, the selected deck by default.
			Assert.Equal(1, (int)server.Request("TroopsInfo")["troops_no"]);
			List<NCardInstance> deck = HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
			Assert.Equal(new ulong[] { 11 }, deck.Select(c => c.Card_Seq));
			Assert.Equal(2, deck[0].GetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1));
			Assert.Null(HeroWorld.Dic.FindCardInst(12UL));
			// The deck is marked as fetched: a second call sends nothing.
			Assert.False(NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base));
		}
	}

	// Marking the roster dirty lets the next placement take the server's card info.
	[Fact]
	public void DirtyRosterTakesTheCardInfoOfTheNextPlacement()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(11, 101);
			// The card's own flag is cleared, so the update below comes from the dictionary-wide
			// flag set by SetDirtyFlag.
			card.DirtyFlag = false;

			HeroWorld.Dic.SetDirtyFlag(true);
			NetCardInfo net = HeroWorld.Net(11, 101);
			net.card_exp = 99;
			HeroWorld.Dic.PlacementCard(net);

			Assert.Equal(99u, (uint)card.BaseInfo.card_exp);
		}
	}

	// A dirty card the server moves to another deck leaves its old one.
	[Fact]
	public void DirtyCardMovedToAnotherDeckLeavesTheOldDeck()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(11, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 2));

			// Placing the same seq again with a slot in deck 2 moves the card, so deck 1's list no
			// longer holds it.
			HeroWorld.Dic.PlacementCard(HeroWorld.Net(11, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_2, 1)));

			Assert.DoesNotContain(card, HeroWorld.Dic.GetTroopInfoList(NTroopsNo.TroopsNo_1));
			Assert.Contains(card, HeroWorld.Dic.GetTroopInfoList(NTroopsNo.TroopsNo_2));
		}
	}

	// A card already in the ranked deck moved to another slot keeps one ranked entry.
	[Fact]
	public void RankedDeckCardMovedToAnotherSlotKeepsOneEntry()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(11, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 2, TroopType.Troop_Pvp));
			// Process_PvpDeckIn acts on the card whose guid is in SelectCardGuid, here card 11,
			// which sits in ranked deck 1, slot 2.
			NSession.sm_Session.SelectCardGuid = "11";

			HeroWorld.Run(NSession.sm_Session.Process_PvpDeckIn(3));
			Frames.RunUntil(() => card.GetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1) == 3);

			// Moving from slot 2 to 3 updates the card's one ranked entry in place; no second
			// entry is added.
			Assert.Single(card.BaseInfo.card_troop_info);
		}
	}

	// A card already in the roster takes the deck slot the reply gives it.
	[Fact]
	public void TroopsInfoPlacesAnOwnedCardIntoTheDeck()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(13, 101);
			server.On("TroopsInfo", req => new { troop_card_list = new[] {
				HeroWorld.Net(13, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 3)),
				HeroWorld.Net(14, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 1)) } });

			NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
			Frames.RunUntil(() => HeroWorld.Dic.FindCardInst(14UL) != null);

			Assert.Equal(3, card.GetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1));
			Assert.Equal(new ulong[] { 13, 14 }, HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_1).Select(c => c.Card_Seq).OrderBy(s => s));
			// Card 13 was already owned, so the reply updates that same instance, and only card 14
			// is new.
			Assert.Same(card, HeroWorld.Dic.FindCardInst(13UL));
		}
	}

	[Fact]
	public void PlacingACardOnAFilledSlotSendsTheOldOneBackToTheRoster()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance old = HeroWorld.Own(31, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 1));
			NCardInstance fresh = HeroWorld.Own(32, 101);
			server.On("TroopsCardChange", req => new { });

			// Card 32 is put into slot 1 of deck 1, which card 31 already holds.
			HeroWorld.Run(NSession.sm_Session.Process_TroopsCardChange(fresh, TroopType.Troop_Base, NTroopsNo.TroopsNo_1, 1));
			Frames.RunUntil(() => fresh.GetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1) == 1);

			Assert.Equal(32UL, (ulong)server.Request("TroopsCardChange")["src_card_seq"]);
			Assert.Equal(new ulong[] { 32 }, HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_1).Select(c => c.Card_Seq));
			// The displaced card reports slot 0 for that deck and is listed under TroopsNo_None,
			// the unassigned roster.
			Assert.Equal(0, old.GetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1));
			Assert.Equal(new ulong[] { 31 }, HeroWorld.Dic.GetTroopInfoList(NTroopsNo.TroopsNo_None).Select(c => c.Card_Seq));
		}
	}

	// The "no deck set" check before a battle looks at decks 1 to 4, not deck 1 only.
	[Fact]
	public void EmptyTroopLooksThroughEveryDeckOfThatType()
	{
		// This test sends no requests, so the server is disposed at once.
		HeroWorld.Start().Dispose();
		HeroWorld.Data(101, 3);
		HeroWorld.Own(15, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_1, 1));
		// Only a base deck card exists, so the invade type still counts as empty. A card in invade
		// deck 2 is then enough to make it non-empty, while PvP stays empty.
		Assert.True(HeroWorld.Dic.EmptyTroop(TroopType.Troop_Invade));
		HeroWorld.Own(16, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_2, 1, TroopType.Troop_Invade));
		Assert.False(HeroWorld.Dic.EmptyTroop(TroopType.Troop_Invade));
		Assert.True(HeroWorld.Dic.EmptyTroop(TroopType.Troop_Pvp));
	}

	[Fact]
	public void FormationChangeIsStoredForTheSelectedDeck()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			NCardTroopInven inven = NCardTroopInven.sm_Instance;
			// An empty disposition is loaded and deck 2 is selected, so the change below is stored
			// for deck 2 only.
			inven.Organized(new NetTroopsDisposition());
			inven.SelectedTroopsNo = NTroopsNo.TroopsNo_2;
			// No disposition value yet: the camp is the default 3-2.
			Assert.Equal(NFormationType.FormationType_32, inven.GetCampFormation(TroopType.Troop_Base, NTroopsNo.TroopsNo_2));

			HeroWorld.Run(NSession.sm_Session.Process_TroopsFormationChange(NFormationType.FormationType_41, TroopType.Troop_Base));
			Frames.RunUntil(() => inven.GetCampFormation(TroopType.Troop_Base, NTroopsNo.TroopsNo_2) == NFormationType.FormationType_41);

			// The request carries the selected deck, 2. Deck 1 keeps the default 3-2 formation.
			Assert.Equal(2, (int)server.Request("TroopsFormationChange")["troops_no"]);
			Assert.Equal(NFormationType.FormationType_32, inven.GetCampFormation(TroopType.Troop_Base, NTroopsNo.TroopsNo_1));
		}
	}

	[Fact]
	public void CampEnhanceRaisesOnlyThatCampsLevel()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			NUserInstance user = NUserInstance.sm_Instance;
			// Camp 2-3's level is noted before the change, to show that enhancing camp 4-1 leaves
			// it alone.
			int before = user.GetCampTypeLevel(NFormationType.FormationType_23);
			server.On("FormationEnhance", req => new { formationEnhanceLevel = 3, afterGold = 250 });

			// The second argument 2 is sent as EnhanceCount. The new level 3 and the gold 250 are
			// taken from the reply.
			HeroWorld.Run(NSession.sm_Session.Process_CampTypeEnhance(NFormationType.FormationType_41, 2));
			Frames.RunUntil(() => user.Gold == 250);

			Assert.Equal(2u, (uint)server.Request("FormationEnhance")["EnhanceCount"]);
			Assert.Equal(3, user.GetCampTypeLevel(NFormationType.FormationType_41));
			Assert.Equal(before, user.GetCampTypeLevel(NFormationType.FormationType_23));
		}
	}

	[Fact]
	public void LockAndUnlockFollowTheServerReply()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(21, 101);
			server.On("CardLockOrUnLock", req => new { });

			// The second argument 1 locks the card and is sent as IsLock true. The card's seq, 21,
			// is sent as CardSeq.
			HeroWorld.Run(NSession.sm_Session.Process_CardLockOrUnLock(card.CardGuid, 1));
			Frames.RunUntil(() => card.IsLock);
			Assert.True((bool)server.Request("CardLockOrUnLock")["IsLock"]);
			Assert.Equal(21UL, (ulong)server.Request("CardLockOrUnLock")["CardSeq"]);

			// The second argument 0 unlocks the card. The local flag clears once the reply
			// arrives.
			HeroWorld.Run(NSession.sm_Session.Process_CardLockOrUnLock(card.CardGuid, 0));
			Frames.RunUntil(() => !card.IsLock);
		}
	}
}

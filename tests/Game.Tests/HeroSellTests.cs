/*
 * Tests hero selling and period lifting against a fake game server. Each case starts a world with
 * HeroWorld.Start, registers hero data and owned cards, and scripts the server reply with
 * server.On. It then runs an NSession coroutine through HeroWorld.Run and waits with
 * Frames.RunUntil for a state change the reply causes, before asserting on the recorded request
 * and the client state. The price case calls the static formula directly, with no server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Selling heroes and lifting the time limit of period heroes.
public class HeroSellTests
{
	[Fact]
	public void SellingRemovesTheHeroesAndTakesTheServerGold()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			// Card 131 is placed in troop 2, so the test can check that selling also empties that
			// deck and not only the card map.
			HeroWorld.Own(131, 101, HeroWorld.Slot(NTroopsNo.TroopsNo_2, 1));
			HeroWorld.Own(132, 101);
			// Card 133 is owned but not sold; Assert.Same later checks that this very instance is
			// still found.
			NCardInstance kept = HeroWorld.Own(133, 101);
			NUserInstance.sm_Instance.Gold = 1000;
			// The wait below treats gold equal to 1500 as the sign the reply was applied, so the
			// client is expected to set gold to total_gold rather than add it to 1000, which would
			// give 2500.
			server.On("CardListSell", req => new { total_gold = 1500 });

			HeroWorld.Run(NSession.sm_Session.Process_CardListSell(new List<ulong> { 131, 132 }));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 1500);

			Assert.Equal(new ulong[] { 131, 132 }, server.Request("CardListSell")["card_sell_list"].Select(t => (ulong)t));
			Assert.Null(HeroWorld.Dic.FindCardInst(131UL));
			Assert.Null(HeroWorld.Dic.FindCardInst(132UL));
			Assert.Empty(HeroWorld.Dic.GetDeckCardList(TroopType.Troop_Base, NTroopsNo.TroopsNo_2));
			Assert.Same(kept, HeroWorld.Dic.FindCardInst(133UL));
		}
	}

	[Fact]
	public void ARefusedSaleKeepsTheHeroesAndTheGold()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			// Opens the dialog host so the error reply has somewhere to show NOkMessageBox.
			DialogShell.Open();
			HeroWorld.Data(101, 3);
			NCardInstance card = HeroWorld.Own(135, 101);
			NUserInstance.sm_Instance.Gold = 1000;
			// The same total_gold now comes with an error code; the test expects it to be ignored,
			// so it waits for the message box instead of a gold change.
			server.On("CardListSell", req => new { ret_code = WebResultCode.ERROR_DB_RS_NULL, total_gold = 1500 });

			HeroWorld.Run(NSession.sm_Session.Process_CardListSell(new List<ulong> { 135 }));
			Frames.RunUntil(() => NOkMessageBox.sm_OkMessageBox != null);

			Assert.Equal(1000, NUserInstance.sm_Instance.Gold);
			Assert.Same(card, HeroWorld.Dic.FindCardInst(135UL));
		}
	}

	[Fact]
	public void SellPriceGrowsWithGradeSquaredAndEnhance()
	{
		// grade^2 * 3000 / 8 * (2 + enhance), floored.
		Assert.Equal(750, NDataManager.GetPriceHeroSellGold(1, 0));
		// Worked: 3 squared is 9, 9 * 3000 / 8 = 3375, times (2 + 0) = 6750; grade 1 gives 375 * 2
		// = 750.
		Assert.Equal(6750, NDataManager.GetPriceHeroSellGold(3, 0));
		// Same base of 3375 times (2 + 3) = 16875.
		Assert.Equal(16875, NDataManager.GetPriceHeroSellGold(3, 3));
	}

	[Fact]
	public void LiftingAnExpiredHeroPeriodWithDiamondsMakesItPermanent()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			HeroWorld.Data(101, 3);
			NetCardInfo net = HeroWorld.Net(141, 101);
			// PeriodDisable marks the card as already expired, which is why the checks below see
			// the period ended and the percent at 1.
			net.expire_type = NItemExpireType.PeriodDisable;
			// The card instance is built by the troop dictionary from the net info, so the test
			// looks it up by sequence.
			NCardTroopInven.sm_Instance.TroopDic.PlacementCard(net);
			NCardInstance card = HeroWorld.Dic.FindCardInst(141UL);
			Assert.True(card.GetPeriodEndCheck());
			Assert.Equal(1f, card.GetPeriodPercent());
			server.On("RemovePeriodOfCard", req => new { DiamondCount = 50, ResultCardInfo = new { card_seq = 141, card_index = 101 } });

			// false goes with paying in diamonds (the ticket case passes true); the reply's
			// DiamondCount of 50 becomes the user's diamonds, which the wait uses as the
			// completion signal.
			HeroWorld.Run(NSession.sm_Session.Process_PeriodCard(card, false));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Diamond == 50);

			Assert.Equal(141UL, (ulong)server.Request("RemovePeriodOfCard")["CardSeq"]);
			Assert.False(card.GetPeriodCheck());
			Assert.Equal(0f, card.GetPeriodPercent());
		}
	}

	[Fact]
	public void LiftingAWeaponPeriodWithATicketSpendsOneWeaponTicket()
	{
		using (GameServerFake server = HeroWorld.Start())
		{
			NItemInven items = Frames.Spawn<NItemInven>();
			NDataManager.sm_Instance.DATA_ITEM_MAP[601] = new NItemData { m_ItemIndex = 601, m_ItemType = NItemType.Weapon };
			NDataManager.sm_Instance.DATA_ITEM_MAP[602] = new NItemData { m_ItemIndex = 602, m_ItemType = NItemType.ArPeriodRemove };
			NDataManager.sm_Instance.DATA_ITEM_MAP[603] = new NItemData { m_ItemIndex = 603, m_ItemType = NItemType.WePeriodRemove };
			// The sword is a weapon in PeriodDisable state, so it counts as expired; both ticket
			// kinds are owned so the test can check which one is spent.
			NItemInstance sword = new NItemInstance(new NItemInfo { item_seq = 151UL, item_index = 601u, item_count = 1u, expire_type = NItemExpireType.PeriodDisable });
			NItemInstance armorTicket = new NItemInstance(new NItemInfo { item_seq = 152UL, item_index = 602u, item_count = 3u });
			NItemInstance weaponTicket = new NItemInstance(new NItemInfo { item_seq = 153UL, item_index = 603u, item_count = 2u });
			items.AddItemInst(sword);
			items.AddItemInst(armorTicket);
			items.AddItemInst(weaponTicket);
			// Diamonds start at 70 and the final assert still expects 70, so a ticket payment must
			// leave diamonds untouched.
			NUserInstance.sm_Instance.Diamond = 70;
			Assert.True(sword.GetPeriodEndCheck());
			server.On("RemovePeriodOfItem", req => new { DiamondCount = 0, ResultItemInfo = new { item_seq = 151, item_index = 601 } });

			HeroWorld.Run(NSession.sm_Session.Process_PeriodItem(sword, true));
			Frames.RunUntil(() => !sword.GetPeriodCheck());

			// Only the weapon ticket 153 is sent as material; its count drops from 2 to 1, while
			// the armor ticket stays at 3.
			Assert.Equal(153UL, (ulong)server.Request("RemovePeriodOfItem")["use_material"][0]["ItemSeq"]);
			Assert.Equal(1, weaponTicket.m_ItemCount);
			Assert.Equal(3, armorTicket.m_ItemCount);
			Assert.Equal(70u, NUserInstance.sm_Instance.Diamond);
		}
	}
}

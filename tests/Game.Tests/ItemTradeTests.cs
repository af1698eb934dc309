/*
 * Checks the market, devil crystal binding, unbinding and enhancing, and rune materials against a
 * fake game server. Most tests call Start, then seed item rows and instances, register canned
 * replies with server.On, and start a session coroutine through Run. Frames.RunUntil then pumps
 * frames until the awaited state appears. Afterwards the tests check both the client state and the
 * request body the fake recorded, read back with server.Request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Player item trade (market). Devil crystal bind/unbind/enhance. Runes.
public class ItemTradeTests
{
	/// <summary>
	/// Overwrites any row at this index in the shared item table, so it needs NDataManager spawned
	/// first. Every row is permanent with a max count of 1, and grade is cast to byte.
	/// </summary>
	static void Row(int index, NItemType type, int grade = 1)
	{
		NDataManager.sm_Instance.DATA_ITEM_MAP[index] = new NItemData { m_ItemIndex = index, m_ItemType = type, m_ItemGrade = (byte)grade, m_ItemUseType = NItemUseType.Permanent, m_ItemCountMax = 1 };
	}

	/// <summary>
	/// Each instance has count 1 and tradableCount 2, so one listing leaves 1. The crystal test
	/// sets card to the hero's card_seq, 50.
	/// </summary>
	static NItemInstance Item(ulong seq, int index, ulong card = 0)
	{
		return new NItemInstance(new NItemInfo { item_seq = seq, item_index = (uint)index, item_count = 1, card_seq = card, tradableCount = 2 });
	}

	/// <summary>
	/// Frames.Reset clears the previous test's objects. The session must exist before its URLs are
	/// set. Game and trade calls both go to this one fake, and the returned fake is disposed by
	/// each test's using block.
	/// </summary>
	static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		NSession session = Frames.Spawn<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		session.SetTradeServerUrl(server.Url);
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NItemInven>();
		DialogShell.Open();
		return server;
	}

	/// <summary>
	/// Coroutines are hosted on the session object, so tests wait on their effects through
	/// Frames.RunUntil, never on the enumerator itself.
	/// </summary>
	static void Run(System.Collections.IEnumerator process)
	{
		NSession.sm_Session.StartCoroutine(process);
	}

	/// <summary>
	/// Every listing wraps the same item (seq 1, index 100), so only ProductSeq tells listings
	/// apart. The cancel test relies on this when it finds item 1 back in the bag.
	/// </summary>
	static NetTradeProductInfo Listing(string seq)
	{
		return new NetTradeProductInfo { ProductSeq = seq, ItemInfo = new NetItemInfo { item_seq = 1, item_index = 100 } };
	}

	[Fact]
	public void RegisteringMovesTheItemIntoMyListings()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NItemTradeInven>();
			Row(100, NItemType.Weapon);
			NItemInven.sm_Instance.AddItemInst(Item(1, 100));
			// The reply gives product_seq as the number 77, and the listing is expected to hold it
			// as the string "77".
			server.On("TradeProductRegister", req => new { product_seq = 77, after_gold = 950 });

			DateTime before = DateTime.Now;
			Run(NSession.sm_Session.Process_TradeProductRegister("1", 3000, NTradeDayType.Day_3));
			Frames.RunUntil(() => NItemTradeInven.sm_Instance.GetMyTradeCount() == 1);

			// Checks what was sent, not only what the client stored afterwards.
			Assert.Equal(3000L, (long)server.Request("TradeProductRegister")["product_price"]);
			Assert.Empty(NItemInven.sm_Instance.m_ItemMap);
			Assert.Equal(950L, NUserInstance.sm_Instance.Gold);
			NetTradeProductInfo mine = NItemTradeInven.sm_Instance.m_MyItemTradeMap[0];
			Assert.Equal("77", mine.ProductSeq);
			Assert.Equal(1ul, mine.ItemInfo.item_seq);
			// A listing uses up one of the item's trades and runs for the chosen days.
			Assert.Equal(1, mine.ItemInfo.tradableCount);
			// The expiry must fall between before and after the call, plus the 3 days picked with
			// Day_3.
			Assert.InRange(mine.ExpireDate, before.AddDays(3), DateTime.Now.AddDays(3));
			Assert.Equal("Message_ItemTrade_0003", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));
		}
	}

	[Fact]
	public void MarketListsPageOnAndBuyingTakesTheListingOff()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NItemTradeInven>();
			NItemTradeInven trade = NItemTradeInven.sm_Instance;
			// The fake picks the page by whether the request has a "min" value. Without one it
			// returns listings 1 and 2, otherwise listing 3; either way the total count is 3.
			server.On("TradeProductList", req => new { count = 3, productList = req["min"] == null ? new[] { Listing("1"), Listing("2") } : new[] { Listing("3") } });

			// The first page replaces the list; a later page adds to it.
			Run(NSession.sm_Session.Process_TradeProductList(NItemTradeCategory.Weapons, NItemGrade.ItemGrade_1, NTradeFilterType.Price, NTradeFilterOrderType.ASC, 0, 2));
			Frames.RunUntil(() => trade.m_ItemTradeProductMap.Count == 2);
			Run(NSession.sm_Session.Process_TradeProductList(NItemTradeCategory.Weapons, NItemGrade.ItemGrade_1, NTradeFilterType.Price, NTradeFilterOrderType.ASC, 2, 4));
			Frames.RunUntil(() => trade.m_ItemTradeProductMap.Count == 3);
			// Asking again from 0 brings the map back to 2 entries, which shows a first page
			// replaces rather than appends.
			Run(NSession.sm_Session.Process_TradeProductList(NItemTradeCategory.Weapons, NItemGrade.ItemGrade_1, NTradeFilterType.Price, NTradeFilterOrderType.ASC, 0, 2));
			Frames.RunUntil(() => trade.m_ItemTradeProductMap.Count == 2);
			// The count comes from the reply's count of 3, not from the 2 entries now held.
			Assert.Equal(3, trade.m_ProductCount);

			server.On("TradeProductBuy", req => new { after_gold = 40 });
			Run(NSession.sm_Session.Process_TradeProductBuy("2"));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 40);
			Assert.Equal(new[] { "1" }, trade.m_ItemTradeProductMap.Select(p => p.ProductSeq));
		}
	}

	[Fact]
	public void CancellingAListingReturnsTheItem()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NItemTradeInven>();
			Row(100, NItemType.Weapon);
			server.On("TradeProductMyList", req => new { productList = new[] { Listing("5"), Listing("6") } });
			Run(NSession.sm_Session.Process_TradeProductMyList());
			Frames.RunUntil(() => NItemTradeInven.sm_Instance.GetMyTradeCount() == 2);

			Run(NSession.sm_Session.Process_TradeProductCancle("5"));
			Frames.RunUntil(() => NItemTradeInven.sm_Instance.GetMyTradeCount() == 1);

			Assert.Equal("6", NItemTradeInven.sm_Instance.m_MyItemTradeMap[0].ProductSeq);
			// The cancelled listing's item, seq 1, is back in the bag. Row 100 gives it item data.
			Assert.Equal(100, NItemInven.sm_Instance.FindItemInst(1ul).ItemIndex);
		}
	}

	[Fact]
	public void BindingACrystalReplacesTheOldOneAndUnbindingReturnsIt()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NCardTroopInven>();
			Row(700, NItemType.DevilCrystal, 2);
			NDataManager.sm_Instance.DATA_CARD_MAP[1] = new NCardData { m_CardIndex = 1, m_InitGrade = 1 };
			NCardInstance hero = new NCardInstance(new NCardInfo { card_seq = 50, card_index = 1 });
			NCardTroopInven.sm_Instance.TroopDic.TroopJoin(hero);
			hero.EquipItem(Item(5, 700, 50));
			NItemInven.sm_Instance.AddItemInst(Item(6, 700));
			server.On("ItemDevilContract", req => new { after_gold = 300 });
			server.On("DevilContractCancle", req => new { after_diamond = 9 });

			// As NDevilCrystalManager.TryContract sends the chosen hero and crystal.
			Run(NSession.sm_Session.Process_DevilItemContract(hero.m_CardGuid, "6"));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 300);
			// After binding, only crystal 6 is on the hero. The empty bag below shows the old
			// crystal 5 did not come back to it.
			Assert.Equal(new ulong[] { 6 }, hero.EquipList.Select(i => i.ItemSeq));
			Assert.Equal("50", hero.EquipList[0].m_EquipCardGuid);
			Assert.Empty(NItemInven.sm_Instance.m_ItemMap);

			Run(NSession.sm_Session.Process_DevilContractCancle(hero.m_CardGuid));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Diamond == 9);
			Assert.Empty(hero.EquipList);
			// Unbinding returns crystal 6 to the bag with an empty equip guid, not null.
			Assert.Equal(string.Empty, NItemInven.sm_Instance.FindItemInst(6ul).m_EquipCardGuid);
		}
	}

	[Fact]
	public void CrystalEnhanceRaisesTheSkillLevelAndUsesUpTheMaterial()
	{
		using (GameServerFake server = Start())
		{
			Row(700, NItemType.DevilCrystal, 1);
			NItemInstance crystal = Item(6, 700);
			NItemInstance material = Item(7, 700);
			NItemInven.sm_Instance.AddItemInst(crystal);
			NItemInven.sm_Instance.AddItemInst(material);
			server.On("ItemDevilEnhance", req => new { item_enhance_point = 48, after_gold = 20 });

			Run(NSession.sm_Session.Process_ItemDevilEnhance(crystal, material));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 20);

			// Crystal points count as skill levels (6 a level at grade 1), past the equipment cap of 5.
			Assert.Equal(8, crystal.GetItemEnhance());
			// The material, seq 7, is used up and the crystal, seq 6, stays.
			Assert.Equal(new ulong[] { 6 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
			// Binding costs gold and unbinding diamonds, both by grade.
			Assert.Equal(80000, NDataManager.GetPriceDevilContract(2));
			Assert.Equal(26, NDataManager.GetPriceDevilUnContract(2));
		}
	}

	[Fact]
	public void CrystalEnhanceRefusesGoldOneShortOfTheShownCost()
	{
		using (GameServerFake server = Start())
		{
			Row(700, NItemType.DevilCrystal, 1);
			// Links the crystal row to a skill row, registered next by table name.
			NDataManager.sm_Instance.DATA_ITEM_MAP[700].m_SkillDataId = 700;
			Arena.Table<NSkillData>("m_SkillDataMap")[700] = new NSkillData { m_SkillIndex = 700 };
			NItemInstance crystal = Item(6, 700);
			NItemInstance material = Item(7, 700);
			NItemInven.sm_Instance.AddItemInst(crystal);
			NItemInven.sm_Instance.AddItemInst(material);
			Frames.Spawn<NDevilCrystalEnhanceManager>().m_ItemInstance = crystal;
			NSceneDevilCrystalEnhanceRootGui gui = Frames.Spawn<NSceneDevilCrystalEnhanceRootGui>();
			gui.m_Owner = Frames.Spawn<NUpdateItemInfo>();
			gui.m_NeedGoldLabel = Frames.Spawn<UILabel>();
			NUpdateItemInfo pick = Frames.Spawn<NUpdateItemInfo>();
			pick.Item_Inst = material;

			// Fills m_NeedGoldLabel, whose number sets the gold one line below.
			gui.UpdateGui();
			Assert.True(gui.SetMat(pick));
			// With gold one short of the label's cost, enhancing must not start.
			NUserInstance.sm_Instance.Gold = int.Parse(gui.m_NeedGoldLabel.text) - 1;
			gui.OnClick_Enhance();

			Assert.NotNull(NOkMessageBox.sm_OkMessageBox);
			// Request returns null because no ItemDevilEnhance request was ever sent.
			Assert.Null(server.Request("ItemDevilEnhance"));
		}
	}

	[Fact]
	public void RuneMaterialsMustShareOneGradeAndRouletteGoesStageByStage()
	{
		// No fake server is set up, only the session, data and dialog shell.
		Frames.Reset();
		Frames.Spawn<NSession>();
		Frames.Spawn<NDataManager>();
		DialogShell.Open();
		Row(800, NItemType.RuneAd, 1);
		Row(801, NItemType.RuneAd, 2);
		NRuneManager runes = Frames.Spawn<NRuneManager>();
		NItemInstance a = Item(1, 800), b = Item(2, 800), c = Item(3, 801);

		runes.AddMatItem(a);
		// Adding a twice; the count of 2 after b shows the duplicate was not added again.
		runes.AddMatItem(a);
		Assert.True(runes.IsAddAble(b));
		// c's row has grade 2 and a's has grade 1, so c is refused.
		Assert.False(runes.IsAddAble(c));
		runes.AddMatItem(b);
		Assert.Equal(2, runes.GetMaterialItemCount());
		runes.RemoveMatItem(a);
		Assert.False(runes.ExistMatItem(a));

		// Stage 1 is open at first; stage 2 asks for the earlier one.
		NRuneRoulette roulette = Frames.Spawn<NRuneRoulette>();
		// Stage 2 is tried before stage 1 has been used.
		roulette.OnClick_Roulette(2);
		Assert.Equal("이전단계룬룰렛필요", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));
		// Prices at indexes 0 and 4, as the roulette returns them.
		Assert.Equal(20, roulette.GetRuneRoulettePrice(0));
		Assert.Equal(70, roulette.GetRuneRoulettePrice(4));
	}
}

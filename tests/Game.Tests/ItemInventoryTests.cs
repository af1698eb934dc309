/*
 * Tests the item inventory and equip flows against a fake game server. Start resets frames, spawns
 * the session, data, user and inventory singletons, opens the dialog host and registers weapon row
 * 100; Row and Own add data rows and owned items. Most cases script a server reply, start an
 * NSession coroutine with Run, and wait with Frames.RunUntil on a change the reply causes. They
 * then check the request fields and the inventory. The material and filter cases call inventory
 * and GameSort queries directly, with no server.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Item inventory (reload, sell, lock, extend box). Equip/unequip on a hero.
public class ItemInventoryTests
{
	static void Row(int index, NItemType type, int grade = 1)
	{
		// Every row is a permanent item with a stack limit of 1, so each owned instance counts as
		// one item; the grade is narrowed to byte.
		NDataManager.sm_Instance.DATA_ITEM_MAP[index] = new NItemData { m_ItemIndex = index, m_ItemType = type, m_ItemGrade = (byte)grade, m_ItemUseType = NItemUseType.Permanent, m_ItemCountMax = 1 };
	}

	static NItemInstance Own(ulong seq, int index)
	{
		NItemInstance inst = new NItemInstance(new NItemInfo { item_seq = seq, item_index = (uint)index, item_count = 1 });
		NItemInven.sm_Instance.AddItemInst(inst);
		return inst;
	}

	static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		// The session is pointed at the fake server before any request runs.
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NItemInven>();
		DialogShell.Open();
		Row(100, NItemType.Weapon);
		return server;
	}

	static void Run(System.Collections.IEnumerator process)
	{
		// Coroutines run on the session object, so they advance only as Frames steps frames.
		NSession.sm_Session.StartCoroutine(process);
	}

	[Fact]
	public void ItemListReloadRebuildsTheInventoryKeepingNewFlags()
	{
		using (GameServerFake server = Start())
		{
			Own(1, 100).newItem = true;
			Own(2, 100);
			// The reload returns item 1 again, a new item 3, and item 4 with index 999, which has
			// no data row. The asserts expect 2 to be dropped, 4 to be left out, 1 to keep its
			// newItem flag and 3 to start without it.
			server.On("ItemListAll", req => new { item_inven_list = new object[] {
				new { item_seq = 1, item_index = 100, item_count = 1 },
				new { item_seq = 3, item_index = 100, item_count = 1 },
				new { item_seq = 4, item_index = 999, item_count = 1 } } });

			NItemInven.sm_Instance.UpdateItemInven(null, null);
			// Item 3 appearing is the sign the reply was applied.
			Frames.RunUntil(() => NItemInven.sm_Instance.FindItemInst(3ul) != null);

			Assert.Equal(new ulong[] { 1, 3 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
			Assert.True(NItemInven.sm_Instance.FindItemInst(1ul).newItem);
			Assert.False(NItemInven.sm_Instance.FindItemInst(3ul).newItem);
		}
	}

	[Fact]
	public void SellingItemsRemovesThemAndSetsTheServerGold()
	{
		using (GameServerFake server = Start())
		{
			Own(1, 100);
			Own(2, 100);
			Own(3, 100);
			NUserInstance.sm_Instance.Gold = 10;
			// after_gold sets gold outright: 10 becomes 5010, not 10 + 5010 = 5020.
			server.On("ItemListSell", req => new { after_gold = 5010 });

			Run(NSession.sm_Session.Process_ItemListSell(new List<ulong> { 1, 3 }));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 5010);

			Assert.Equal(new[] { 1L, 3L }, server.Request("ItemListSell")["item_sell_list"].Select(t => (long)t));
			Assert.Equal(new ulong[] { 2 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
		}
	}

	[Fact]
	public void LockIsSetOnlyWhenTheServerAccepts()
	{
		using (GameServerFake server = Start())
		{
			NItemInstance item = Own(1, 100);
			// Replies 0 when the request carries an IsLock field and 1 otherwise; the test expects
			// this to accept the lock (1) and refuse the unlock (0).
			server.On("ItemLockOrUnLock", req => new { ret_code = req["IsLock"] != null ? 0 : 1 });

			Run(NSession.sm_Session.Process_ItemLockOrUnLock("1", 1));
			Frames.RunUntil(() => item.IsLock);

			// A refused unlock leaves the item locked; the reload queued behind it shows the reply was handled.
			server.On("ItemListAll", req => new { item_inven_list = new object[0] });
			Run(NSession.sm_Session.Process_ItemLockOrUnLock("1", 0));
			NItemInven.sm_Instance.UpdateItemInven(null, null);
			Frames.RunUntil(() => NItemInven.sm_Instance.m_ItemMap.Count == 0);
			Assert.True(item.IsLock);
			// The refusal also leaves an OK message box open.
			Assert.NotNull(NOkMessageBox.sm_OkMessageBox);
		}
	}

	[Fact]
	public void InventoryBoxRaisesTheLimitsAndIsUsedUp()
	{
		using (GameServerFake server = Start())
		{
			Row(200, NItemType.InvenBox);
			NItemInstance box = Own(7, 200);
			Own(1, 100);
			// The reply sets both limits, and the box, item 7, is used up, leaving only item 1 in
			// the bag.
			server.On("InvenBoxExtend", req => new { item_inven_max_count = 150, card_inven_max_count = 90 });

			Run(NSession.sm_Session.Process_InvenBoxExtend(box));
			Frames.RunUntil(() => NUserInstance.sm_Instance.BaseInfo.item_inven_max_count == 150);

			Assert.Equal(7L, (long)server.Request("InvenBoxExtend")["ItemSeq"]);
			Assert.Equal(90u, (uint)NUserInstance.sm_Instance.BaseInfo.card_inven_max_count);
			Assert.Equal(new ulong[] { 1 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
		}
	}

	[Fact]
	public void EquipMovesTheItemOntoTheHeroAndUnequipReturnsIt()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NCardTroopInven>();
			Frames.Spawn<NAudioManager>();
			NDataManager.sm_Instance.DATA_CARD_MAP[1] = new NCardData { m_CardIndex = 1, m_InitGrade = 1 };
			NCardInstance hero = new NCardInstance(new NCardInfo { card_seq = 50, card_index = 1 });
			// The hero joins the troop dictionary so equip requests by card sequence 50 can find
			// it.
			NCardTroopInven.sm_Instance.TroopDic.TroopJoin(hero);
			NItemInstance oldWeapon = new NItemInstance(new NItemInfo { item_seq = 2, item_index = 100, item_count = 1, card_seq = 50 });
			// The old weapon is equipped directly and never enters the bag, so a bag count of zero
			// later shows that item 1 moved onto the hero.
			hero.EquipItem(oldWeapon);
			Own(1, 100);
			// ItemEquip has no scripted reply here. The unequip reply sets gold to 700 and
			// diamonds to 4; ruby is sent but not checked.
			server.On("ItemUnEquip", req => new { gold = 700, ruby = 3, diamond = 4 });

			// Arguments are the hero's and the item's sequence, as strings.
			Run(NSession.sm_Session.Process_ItemEquip("50", "1"));
			Frames.RunUntil(() => NItemInven.sm_Instance.m_ItemMap.Count == 0);

			// One item per slot type: the new weapon replaces the old one.
			Assert.Equal(new ulong[] { 1 }, hero.EquipList.Select(i => i.ItemSeq));
			Assert.Equal("50", hero.EquipList[0].m_EquipCardGuid);

			Run(NSession.sm_Session.Process_ItemUnEquip(50, 1));
			Frames.RunUntil(() => NItemInven.sm_Instance.m_ItemMap.Count == 1);

			Assert.Empty(hero.EquipList);
			// Unequip leaves m_EquipCardGuid as an empty string, not null.
			Assert.Equal(string.Empty, NItemInven.sm_Instance.FindItemInst(1ul).m_EquipCardGuid);
			Assert.Equal(700L, NUserInstance.sm_Instance.Gold);
			Assert.Equal(4u, NUserInstance.sm_Instance.Diamond);
		}
	}

	[Fact]
	public void MaterialQueriesCountStacksAndSpendTheSmallestFirst()
	{
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NItemInven>();
		NDataManager.sm_Instance.DATA_ITEM_MAP[500] = new NItemData { m_ItemIndex = 500, m_ItemType = NItemType.MaterialEnhance, m_ItemUseType = NItemUseType.Count, m_ItemCountMax = 10 };
		Row(100, NItemType.Weapon);
		// Three stacks of index 500, each with a sequence equal to its count (9, 2 and 5), under a
		// stack limit of 10.
		foreach (int n in new[] { 9, 2, 5 })
			NItemInven.sm_Instance.AddItemInst(new NItemInstance(new NItemInfo { item_seq = (ulong)n, item_index = 500, item_count = (uint)n }));
		Own(20, 100);
		// Item 21 carries 12 enhance points, which lets it pass the floor of 2 in the last count,
		// while item 20 does not.
		NItemInven.sm_Instance.AddItemInst(new NItemInstance(new NItemInfo { item_seq = 21, item_index = 100, item_count = 1, item_enhance_point = 12 }));

		// Taking 6 from the smallest stack up: stack 2 gives 2, stack 5 gives the remaining 4, and
		// stack 9 is untouched.
		List<NetUseMaterial> use = NItemInven.sm_Instance.GetNetUseMaterials(500, 6);
		Assert.Equal(new ulong[] { 2, 5 }, use.Select(m => m.ItemSeq));
		Assert.Equal(new uint[] { 2, 4 }, use.Select(m => m.UseCount));
		// Stacks add their counts, other items count one each; an enhance floor skips weaker ones.
		Assert.Equal(16, NItemInven.sm_Instance.GetItemInstCount(500, 0));
		// 16 is 9 + 2 + 5; here items 20 and 21 count one each.
		Assert.Equal(2, NItemInven.sm_Instance.GetItemInstCount(100, 0));
		Assert.Equal(1, NItemInven.sm_Instance.GetItemInstCount(100, 2));
		// Adding 5 to 16 held in stacks of 10 opens one more stack.
		Assert.Equal(1, NItemInven.sm_Instance.GetHaveItemCountByCountType(NItemInven.sm_Instance.FindItemInst(2ul), 5));
	}

	[Fact]
	public void InventoryFilterTabsMapToItemTypes()
	{
		List<NItemType> types = new List<NItemType>();
		GameSort.SortTool.ConvertFilterToItem(GameSort.FilterType.Weapon, ref types);
		// Converting the same filter twice leaves the list unchanged, so the conversion adds no
		// duplicates; the Weapon tab also brings in enhance materials.
		GameSort.SortTool.ConvertFilterToItem(GameSort.FilterType.Weapon, ref types);
		Assert.Equal(new[] { NItemType.Weapon, NItemType.MaterialEnhance }, types);

		types.Clear();
		// The Etc tab includes inventory boxes but no enhance materials, devil crystals or
		// necklaces.
		GameSort.SortTool.ConvertFilterToItem(GameSort.FilterType.Etc, ref types);
		Assert.Contains(NItemType.InvenBox, types);
		Assert.DoesNotContain(NItemType.MaterialEnhance, types);
		Assert.DoesNotContain(NItemType.DevilCrystal, types);
		Assert.DoesNotContain(NItemType.Necklace, types);
	}
}

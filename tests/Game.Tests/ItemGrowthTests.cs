/*
 * Item growth is tested through shared singletons: Row puts item data into NDataManager's map, Own
 * adds an owned instance to NItemInven, and Recipe builds combine recipes. All three write into
 * the singletons Start spawns, so they run after Start. Tests that need the server register a
 * reply with server.On and start a session Process_ coroutine with Run. They then pump frames
 * until something the reply sets shows up, and check both the request the fake received and the
 * state that was applied.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Item enhance. Awaken/amplify. Make/combine from recipes. Decompose.
public class ItemGrowthTests
{
	/// <summary>
	/// Each row's material key is its own index. A stackable row gets the Count use type and a
	/// maximum of 99; any other row is Permanent with a maximum of 1. Writing to the same index
	/// replaces the earlier row.
	/// </summary>
	static NItemData Row(int index, NItemType type, int grade = 1, bool stack = false)
	{
		NItemData data = new NItemData { m_ItemIndex = index, m_MaterialKey = index, m_ItemType = type, m_ItemGrade = (byte)grade,
			m_ItemUseType = stack ? NItemUseType.Count : NItemUseType.Permanent, m_ItemCountMax = stack ? 99 : 1 };
		NDataManager.sm_Instance.DATA_ITEM_MAP[index] = data;
		return data;
	}

	/// <summary>
	/// The instance is built from an NItemInfo holding only seq, index and count (1 by default), so
	/// any other field keeps its default.
	/// </summary>
	static NItemInstance Own(ulong seq, int index, int count = 1)
	{
		NItemInstance inst = new NItemInstance(new NItemInfo { item_seq = seq, item_index = (uint)index, item_count = (uint)count });
		NItemInven.sm_Instance.AddItemInst(inst);
		return inst;
	}

	/// <summary>
	/// Slots come in pairs of material then count. The material is either an NItemData or an int
	/// naming a sub-recipe's combine index, so Recipe(9, ring, 31, 1) gives one slot that needs one
	/// result of recipe 31.
	/// </summary>
	static NItemCombineData Recipe(int index, NItemData result, params object[] slots)
	{
		NItemCombineData recipe = new NItemCombineData { m_ItemCombineIndex = index, m_ItemData = result };
		for (int i = 0; i < slots.Length; i += 2)
		{
			// Each slot points back to its recipe through m_OwnerData.
			NItemCombineData.NItemCombineMaterialData slot = new NItemCombineData.NItemCombineMaterialData { m_OwnerData = recipe, m_MaterialItemCount = (int)slots[i + 1] };
			if (slots[i] is NItemData)
				slot.m_MaterialItemData = (NItemData)slots[i];
			else
				slot.m_MaterialCombineIndex = (int)slots[i];
			recipe.m_ItemCombineMaterialList.Add(slot);
		}
		// The recipe is stored under its index so that int slots in other recipes can refer to it.
		NDataManager.sm_Instance.DATA_ITEMCOMBINE_MAP[index] = recipe;
		return recipe;
	}

	/// <summary>
	/// Frames.Reset comes first, then the session is pointed at the fake server's URL before the
	/// data, user, inventory and constants singletons are spawned. DialogShell is opened so that
	/// message boxes can be read back.
	/// </summary>
	static GameServerFake Start()
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NItemInven>();
		Frames.Spawn<NConstants>();
		DialogShell.Open();
		return server;
	}

	/// <summary>
	/// The coroutine is hosted by the session object; the tests move it along with Frames.RunUntil.
	/// </summary>
	static void Run(System.Collections.IEnumerator process)
	{
		NSession.sm_Session.StartCoroutine(process);
	}

	[Fact]
	public void EnhanceSpendsTheMaterialsAndTakesTheServerPoints()
	{
		using (GameServerFake server = Start())
		{
			Row(100, NItemType.Weapon);
			NItemInstance owner = Own(10, 100);
			NItemInstance[] materials = { Own(11, 100), Own(12, 100) };
			// The reply's gold of 500 is what the wait below watches for, so the points can only
			// be checked once the reply has been applied.
			server.On("ItemEnhancePoint", req => new { enchance_point = 13, after_gold = 500 });

			// As NItemEnhanceManager.ItemEnhance hands the screen's choice to the session.
			NSession.sm_Session.m_SelectItemGuid = owner.m_ItemGuid;
			// The list is cleared before it is filled so that only these two instances are sent as
			// materials.
			NSession.sm_Session.m_SelectItemInstList.Clear();
			NSession.sm_Session.m_SelectItemInstList.AddRange(materials);
			Run(NSession.sm_Session.Process_ItemEnhancePoint());
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 500);

			// The materials go out by seq in list order, and afterwards only the owner, seq 10, is
			// left in the inventory.
			Assert.Equal(new[] { 11L, 12L }, server.Request("ItemEnhancePoint")["material_item_seq"].Select(t => (long)t));
			Assert.Equal(new ulong[] { 10 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
			Assert.Equal(13u, owner.EnhancePoint);
			// Grade 1 costs 6 points a level: 13 points is level 2.
			Assert.Equal(2, owner.GetItemEnhance());
		}
	}

	[Fact]
	public void EnhanceLevelTableSteps()
	{
		// No server is needed here; the level tables are read through a freshly spawned
		// NDataManager.
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		// Grade squared times 6 points per level, capped at level 5; grade 5 is scaled by 1.1.
		Assert.Equal(0, NDataManager.GetItemEnhance(1, 5));
		Assert.Equal(1, NDataManager.GetItemEnhance(1, 6));
		Assert.Equal(5, NDataManager.GetItemEnhance(1, 30));
		Assert.Equal(5, NDataManager.GetItemEnhance(1, 1000));
		Assert.Equal(0, NDataManager.GetItemEnhance(5, 164));
		Assert.Equal(1, NDataManager.GetItemEnhance(5, 165));
		// Devil crystals use the same points but go up to skill level 10.
		Assert.Equal(10, NDataManager.GetItemSkillLevel(1, 1000));
		Assert.Equal(18, NDataManager.GetItemEnhancePoint(1, 2));
		Assert.Equal(1600, NDataManager.GetPriceItemEnhanceGold(10));
		Assert.Equal(10, NDataManager.GetItemAmplify(11));
	}

	[Fact]
	public void DevilCrystalLevelSetKeepsItsLevelWhenItsPointsAreReadBack()
	{
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		Row(7001, NItemType.DevilCrystal, grade: 2);
		NItemInstance crystal = new NItemInstance(new NItemInfo { item_seq = 1, item_index = 7001 });

		// The level is set directly, and a new instance built from the same BaseInfo has to give
		// level 4 back from the stored points.
		crystal.SetEnchancePoint(4);

		Assert.Equal(4, new NItemInstance(crystal.BaseInfo).GetItemEnhance());
	}

	[Fact]
	public void AmplifyUsesProtectionOnlyWhenItFails()
	{
		using (GameServerFake server = Start())
		{
			// The protection flag is read from this panel's instance, so the panel has to exist.
			Frames.Spawn<NpanelAwakenItemGui>();
			Row(100, NItemType.Weapon);
			Row(500, NItemType.MaterialEnhance, 1, true);
			Row(501, NItemType.MaterialEnhance, 1, true);
			NItemInstance weapon = Own(10, 100);
			NItemInstance stones = Own(20, 500, 5);
			NItemInstance charm = Own(21, 501, 2);
			List<NetUseMaterial> protect = new List<NetUseMaterial> { new NetUseMaterial { ItemSeq = 21, UseCount = 1 } };

			// On success, two stones go (5 to 3), the amp level becomes the server's 4, and the
			// charm keeps both of its uses.
			server.On("ItemAmplify", req => new { IsSucc = true, result_item_amp_level = 4, Gold = 900 });
			Run(NSession.sm_Session.Process_ItemAmplify(weapon, new List<NetUseMaterial> { new NetUseMaterial { ItemSeq = 20, UseCount = 2 } }, protect));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 900);
			Assert.Equal(4u, weapon.AmpPoint);
			Assert.Equal(3, stones.m_ItemCount);
			Assert.Equal(2, charm.m_ItemCount);

			// A failure drops the level to the server's and spends the protection.
			server.On("ItemAmplify", req => new { IsSucc = false, failType = 1, result_item_amp_level = 2, Gold = 800 });
			// On failure, two more stones go (3 to 1), the charm drops from 2 to 1, the level
			// falls to the server's 2, and the panel's protection flag is set.
			Run(NSession.sm_Session.Process_ItemAmplify(weapon, new List<NetUseMaterial> { new NetUseMaterial { ItemSeq = 20, UseCount = 2 } }, protect));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 800);
			Assert.Equal(2u, weapon.AmpPoint);
			Assert.Equal(1, stones.m_ItemCount);
			Assert.Equal(1, charm.m_ItemCount);
			Assert.True(NpanelAwakenItemGui.sm_Instance.m_isProtection);
		}
	}

	[Fact]
	public void AwakenAddsTheServerBuffsToTheSameItem()
	{
		using (GameServerFake server = Start())
		{
			Frames.Spawn<NpanelAwakenItemGui>();
			Row(100, NItemType.Weapon);
			Row(500, NItemType.MaterialEnhance, 1, true);
			NItemInstance weapon = Own(10, 100);
			NItemInstance stones = Own(20, 500, 2);
			// The reply's ResultItem has the weapon's own seq 10, so its buffs land on the
			// existing instance instead of adding a new item.
			server.On("ItemAwaken", req => new { Gold = 70, ResultItem = new { item_seq = 10, item_index = 100, item_amp_point = 1, buffs = new[] { new { buffIdx = 33 } } } });

			Run(NSession.sm_Session.Process_ItemAwaken(weapon, new List<NetUseMaterial> { new NetUseMaterial { ItemSeq = 20, UseCount = 2 } }));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 70);

			Assert.Equal(new[] { 33 }, weapon.BaseInfo.buffs.Select(b => b.buffIdx));
			Assert.Equal(1, weapon.AwakenCount);
			// Both stones were used up, so their stack is gone from the inventory.
			Assert.Null(NItemInven.sm_Instance.FindItemInst(20ul));
		}
	}

	[Fact]
	public void CombinePicksFreeMaterialsAndAppliesTheResult()
	{
		using (GameServerFake server = Start())
		{
			NItemData ore = Row(300, NItemType.MaterialEnhance, 1, true);
			NItemData sword = Row(400, NItemType.Weapon, 2);
			NItemCombineData recipe = Recipe(9, sword, ore, 5);
			// The locked stack is never picked. Five ore are needed, so CombineCheck takes all 4
			// from seq 2 and 1 from seq 3, which gives the picked seqs {2, 3}.
			Own(1, 300, 3).IsLock = true;
			Own(2, 300, 4);
			Own(3, 300, 2);
			// The reply gives the counts left after the combine: seq 2 drops to 0 and disappears,
			// and seq 3 drops from 2 to 1.
			server.On("ItemCombine", req => new { after_gold = 100, mat_m_item_seq = "2,3", mat_m_item_count = "0,1",
				itemcombine_result = new { item_seq = 10, item_index = 400, item_count = 1 } });

			NItemInven.sm_Instance.SelectCombineData = recipe;
			Assert.False(NItemInven.sm_Instance.IsSelectMaterial(1));
			int index = 0, gold = 0;
			List<ulong> picked = null;
			Assert.True(NItemInven.sm_Instance.CombineCheck(ref index, ref picked, ref gold));
			Assert.Equal(9, index);
			Assert.Equal(new ulong[] { 2, 3 }, picked);
			Assert.Equal(2 * 2 * 3200, gold);

			Run(NSession.sm_Session.Process_ItemCombine(index, picked));
			// The wait ends when the result item, seq 10, shows up in the inventory.
			Frames.RunUntil(() => NItemInven.sm_Instance.FindItemInst(10ul) != null);

			Assert.Equal(100L, NUserInstance.sm_Instance.Gold);
			Assert.Null(NItemInven.sm_Instance.FindItemInst(2ul));
			Assert.Equal(1, NItemInven.sm_Instance.FindItemInst(3ul).m_ItemCount);
			Assert.Equal(3, NItemInven.sm_Instance.FindItemInst(1ul).m_ItemCount);
		}
	}

	[Fact]
	public void CombineNeedsEnoughMaterialCountingSubRecipes()
	{
		using (GameServerFake server = Start())
		{
			NItemData ore = Row(300, NItemType.MaterialEnhance, 1, true);
			NItemData ingot = Row(310, NItemType.MaterialEnhance, 1, true);
			NItemData ring = Row(400, NItemType.Ring, 2);
			Recipe(31, ingot, ore, 2);
			NItemCombineData ringRecipe = Recipe(9, ring, 31, 1);
			// One ore is short of the two the ingot recipe needs, so the ring's only slot cannot
			// be met.
			Own(1, 300, 1);

			// One ore makes no ingot: nothing is possible and the combine is refused.
			NItemInven.sm_Instance.UpdateItemCombinePossibleList();
			Assert.Empty(NItemInven.sm_Instance.ItemCombinePossibleList);
			NItemInven.sm_Instance.SelectCombineData = ringRecipe;
			int index = 0, gold = 0;
			List<ulong> picked = null;
			Assert.False(NItemInven.sm_Instance.CombineCheck(ref index, ref picked, ref gold));
			Assert.Equal("Message_HeroEvo_NeedMaterialErr", DialogShell.Text(NOkMessageBox.sm_OkMessageBox));

			// Two ores make the ingot, so the ring is possible through its sub-recipe, in the accessory tab only.
			NItemInven.sm_Instance.FindItemInst(1ul).m_ItemCount = 2;
			NItemInven.sm_Instance.UpdateItemCombinePossibleList();
			Assert.Contains(NItemInven.sm_Instance.ItemCombinePossibleList, n => n.m_ItemCombine == ringRecipe);
			Assert.True(NItemInven.sm_Instance.IsPossibleItemCombineCategory(NCombineCategory.Accessory));
			Assert.False(NItemInven.sm_Instance.IsPossibleItemCombineCategory(NCombineCategory.Weapons));
		}
	}

	[Fact]
	public void DecomposeRemovesTheItemsAndHandsOutTheParts()
	{
		using (GameServerFake server = Start())
		{
			Row(100, NItemType.Weapon);
			Own(1, 100);
			Own(2, 100);
			Own(3, 100);
			Row(500, NItemType.MaterialEnhance, 1, true);
			// The reply pays 4000 gold and 7 ruby and returns one package: 4 of item 500 under the
			// new seq 30.
			server.On("ItemDeCombine", req => new { po_gold = 4000, po_ruby = 7,
				packages = new[] { new { RewardReposit = NRewardReposit.ItemInven, RewardIndex = 500, RewardGuid = 30, RewardCount = 4, FinalCount = 4 } } });

			// Items 1 and 2 are decomposed with the ruby flag set to true, and item 3 is left
			// alone.
			Run(NSession.sm_Session.Process_ItemDeCombine(new List<ulong> { 1, 2 }, true));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 4000);

			Assert.True((bool)server.Request("ItemDeCombine")["isRuby"]);
			Assert.Equal(7u, NUserInstance.sm_Instance.Ruby);
			// The parts come back as a new stack in the inventory.
			Assert.Equal(new ulong[] { 3, 30 }, NItemInven.sm_Instance.m_ItemMap.Select(i => i.ItemSeq));
			Assert.Equal(4, NItemInven.sm_Instance.FindItemInst(30ul).m_ItemCount);
			Assert.True(NItemInven.sm_Instance.FindItemInst(30ul).newItem);
		}
	}
}

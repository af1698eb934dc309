/*
 * Drives one item enhance through a real stage change. Singletons are spawned and kept across
 * scene loads, and the enhance scene is registered as a builder that creates the manager and a
 * root GUI with empty item slots. ChangeStage loads the scene, which takes its base item from the
 * session's selected guid. Materials go in through the GUI, and OnClick_ItemEnhance sends
 * ItemEnhancePoint to the fake server. The result dialog and inventory are then checked, before
 * ChangePreStage returns to the item stage pushed earlier.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Item enhance from the enhance stage's screen through the manager, ItemEnhancePoint and the result dialog, and back.
public class ItemEnhanceStageTests
{
	static NItemInstance Own(ulong seq)
	{
		// Every owned item uses data index 100, so all share the weapon row the test registers.
		NItemInstance inst = new NItemInstance(new NItemInfo { item_seq = seq, item_index = 100, item_count = 1 });
		NItemInven.sm_Instance.AddItemInst(inst);
		return inst;
	}

	static NUpdateItemInfo Info(NItemInstance inst)
	{
		// Wraps an item in a bare NUpdateItemInfo on its own GameObject; passing null gives an
		// empty slot, as the scene builder does for the base and each material slot.
		NUpdateItemInfo info = new GameObject("Info").AddComponent<NUpdateItemInfo>();
		info.Item_Inst = inst;
		return info;
	}

	[Fact]
	public void EnhanceFromTheScreenShowsTheResultDialogAndGoesBack()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
			Frames.Spawn<NDataManager>();
			Frames.Spawn<NUserInstance>();
			Frames.Spawn<NItemInven>();
			Frames.Spawn<NCardTroopInven>();
			Frames.Spawn<NConstants>();
			DialogShell.Open();
			// Without DontDestroyOnLoad these objects would be destroyed when the enhance scene
			// loads, and the stage would lose session, data and inventory.
			foreach (Component c in new Component[] { NSession.sm_Session, NDataManager.sm_Instance, NUserInstance.sm_Instance, NItemInven.sm_Instance, NCardTroopInven.sm_Instance, NConstants.sm_Instance, AssetLoader.sm_Instance })
				Object.DontDestroyOnLoad(c.gameObject);
			NDataManager.sm_Instance.DATA_ITEM_MAP[100] = new NItemData { m_ItemIndex = 100, m_MaterialKey = 100, m_ItemType = NItemType.Weapon, m_ItemGrade = 1, m_ItemUseType = NItemUseType.Permanent, m_ItemCountMax = 1, m_EnhanceAmp = 1f };
			NItemInstance owner = Own(10);
			NItemInstance[] materials = { Own(11), Own(12) };
			NUserInstance.sm_Instance.Gold = 1000000;
			// The reply gives 13 enhance points and sets gold to 500; both are read back below.
			server.On("ItemEnhancePoint", req => new { enchance_point = 13, after_gold = 500 });

			Frames.PrefabFiles("bundle/gui/itemenhance/NItemEnhanceResultDlgPreFab");
			NSceneItemEnhanceRootGui gui = null;
			SceneManager.RegisterScene("sceneItemEnhance", () =>
			{
				new GameObject("ItemEnhance").AddComponent<NItemEnhanceManager>();
				gui = new GameObject("Gui").AddComponent<NSceneItemEnhanceRootGui>();
				gui.m_BaseItemInfo = Info(null);
				// The material slot array is sized from the GUI's own m_EnhanceItemCountMax.
				gui.m_MaterialItemInfos = new NUpdateItemInfo[gui.m_EnhanceItemCountMax];
				for (int i = 0; i < gui.m_MaterialItemInfos.Length; ++i)
					gui.m_MaterialItemInfos[i] = Info(null);
			});
			bool itemScene = false;
			SceneManager.RegisterScene("sceneItem", () => itemScene = true);

			// The item screen picks the base item and opens the enhance stage.
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Item;
			// Pushing the item stage gives the later ChangePreStage a stage to go back to, which
			// the final ToSceneStage assert checks.
			NSession.sm_Session.PushSceneStage(NSceneStage.SceneStage_Item);
			// The enhance screen picks its base item from this guid, which is why the wait
			// compares GetOwnerItemInst with owner.
			NSession.sm_Session.m_SelectItemGuid = owner.m_ItemGuid;
			NManagerBase.ChangeStage(NSceneStage.SceneStage_ItemEnhance);
			Frames.RunUntil(() => gui != null && gui.GetOwnerItemInst() == owner && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_ItemEnhance);

			foreach (NItemInstance m in materials)
				Assert.True(gui.AddItemInfo(Info(m)));
			int needGold = gui.GetNeedGold();
			Assert.True(needGold > 0);
			gui.OnClick_ItemEnhance();
			// m_EnhanceProcess turning false marks the end of the round trip; the result dialog is
			// looked up only after it.
			Frames.RunUntil(() => gui.m_EnhanceProcess == false);
			NItemEnhanceResultDlg result = Object.FindObjectOfType<NItemEnhanceResultDlg>();

			Assert.Equal(10UL, (ulong)server.Request("ItemEnhancePoint")["base_item_seq"]);
			Assert.Equal(new[] { 11L, 12L }, server.Request("ItemEnhancePoint")["material_item_seq"].Select(t => (long)t));
			Assert.Equal(500, (int)NUserInstance.sm_Instance.Gold);
			Assert.Null(NItemInven.sm_Instance.FindItemInst("11"));
			// Grade 1 costs 6 points a level: 13 points takes the weapon from +0 to +2.
			Assert.Equal("0", result.m_BaseEnhance.text);
			// Trace: 6 points reach +1 and 12 reach +2; the 1 point left over is short of the 18
			// needed for +3.
			Assert.Equal("2", result.m_ToEnhance.text);
			Assert.Equal(0, gui.GetMatCount);

			NItemEnhanceManager.sm_Instance.ChangePreStage();
			Frames.RunUntil(() => itemScene);
			Assert.Equal(NSceneStage.SceneStage_Item, NSession.sm_Session.ToSceneStage);
		}
	}
}

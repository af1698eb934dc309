/*
 * Client handlers for item requests to the game server: combining, enhancing, devil-crystal
 * contracts, equipping, listing and selling items. Each public coroutine fills a WebPacket
 * request, passes a callback to Send and then yields one frame; it does not wait for the callback.
 * The callback reads sender.RecvPacket, writes the returned currency and item state into shared
 * singletons such as NUserInstance, NItemInven and NCardTroopInven, and refreshes whichever GUI
 * singletons currently exist. Several callbacks read their own request fields back through
 * sender.SendPacket, so those fields must stay unchanged until the response is handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class NSession : MonoBehaviour
{
  //===============================================================================================
  //
  // Process_ItemCombine
  //
  //===============================================================================================
  public IEnumerator Process_ItemCombine(int itemCombineIndex, List<ulong> material_items)
  {
    // Coroutine that asks the server to combine material items into one new item. The server's
    // response sets gold, sets the remaining material counts, supplies the new item and can unlock
    // Google Play achievements.
    WebPacket.ItemCombine sender = new WebPacket.ItemCombine();

    sender.SendPacket.itemcombine_index = itemCombineIndex;
    // The request list may already exist on a fresh packet; it is created only when null, so the
    // AddRange below always has a list to append to.
    if (sender.SendPacket.material_item_seqs == null)
      sender.SendPacket.material_item_seqs = new List<ulong>();
    sender.SendPacket.material_item_seqs.AddRange(material_items.ToArray());

    sender.Send(delegate ()
    {
      // Everything from here runs inside the Send callback, after the server replies.
      WebPacket.ItemCombine.Response response = sender.RecvPacket;

      NUserInstance.sm_Instance.Gold = response.after_gold;

      // 재료 아이템들 카운트 수정
      string[] mat_m_item_seq = null;
      string[] mat_m_item_count = null;

      // Material sequences and counts arrive as two parallel comma-separated strings, for example
      // "101,102" and "3,0".
      if (!string.IsNullOrEmpty(response.mat_m_item_seq))
        mat_m_item_seq = response.mat_m_item_seq.Split(',');

      if (!string.IsNullOrEmpty(response.mat_m_item_count))
        mat_m_item_count = response.mat_m_item_count.Split(',');

      // Counts are applied only when both strings are present and split into the same number of
      // entries. A length mismatch skips every update rather than pairing values wrongly.
      if ((mat_m_item_seq != null) && (mat_m_item_count != null) && (mat_m_item_seq.Length == mat_m_item_count.Length))
      {
        for (int iMat = 0; iMat < mat_m_item_seq.Length; iMat++)
        {
          // Empty entries, such as the one produced by "101,,102", are skipped. The pair "101","3"
          // calls UpdateItemCount("101", 3).
          if (string.IsNullOrEmpty(mat_m_item_seq[iMat]) || string.IsNullOrEmpty(mat_m_item_count[iMat]))
            continue;

          NItemInven.sm_Instance.UpdateItemCount(mat_m_item_seq[iMat], NEncoder.StrToInt32(mat_m_item_count[iMat]));
        }
      }

      // The combined item is built from the server's itemcombine_result and added to the
      // inventory. The combine-possible list is rebuilt after that add, so it sees the new item.
      NItemInstance itemInst = new NItemInstance(NItemInfo.ConverToNItemInfo(response.itemcombine_result));

      if (NItemInven.sm_Instance != null)
      {
        NItemInven.sm_Instance.AddItemInst(itemInst);
        NItemInven.sm_Instance.UpdateItemCombinePossibleList();

        if (itemInst != null)
        {
          NItemData item_data = NDataManager.sm_Instance.FindItemData(itemInst.ItemIndex);
          if (item_data != null)
          {
            // A chat broadcast is sent only when the new item's grade is at least
            // BROADCAST_ITEM_GRADE.
            if (NConstantsCS.Chat.BROADCAST_ITEM_GRADE <= item_data.m_ItemGrade)
              NChatManager.Broadcast_Chat(NBroadcastChatWay.MakeItem, NChatType.GainItem, (uint)itemInst.ItemIndex);
          }
        }
      }

      if (NSceneLobbyRootGui.sm_Instance != null)
      {
        NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
      }

      if (NSceneItemMakeRootGuiV3.sm_Instance != null)
      {
        NSceneItemMakeRootGuiV3.sm_Instance.UpdateCombineDataSort(true);
        NSceneItemMakeRootGuiV3.sm_Instance.RefreshLastCombineData();
        NSceneItemMakeRootGuiV3.sm_Instance.UpdatePossibleCombineCategory();
        // The result item is handed to the make screen so it can play its result sequence.
        NSceneItemMakeRootGuiV3.sm_Instance.OnStart_Direct(itemInst);
      }

      if (NPanelTopMenu.sm_Instance != null)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      if (NPanelItemInvenGui.sm_Instance)
        NPanelItemInvenGui.sm_Instance.UpdateItemInvenGuiBySession();

      if (NAchieveInven.sm_Instance != null)
      {
        // Achievement 40101's progress drives the Google Play unlocks below. Nothing happens if
        // the player has no instance of it.
        NAchieveInven.AchieveInstance pAchieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(40101);
        if (pAchieveInst != null)
        {
          // allCount is the total progress across all steps of the achievement.
          uint allCount = 0;

          NAchieveData achieveData = NDataManager.sm_Instance.FindAchieveDataMap(40101);
          if (achieveData != null)
          {
            // Steps below the current Step are complete, so each one adds its full condition
            // count. Example: Step 2 with step conditions 1 and 5 gives 6. A missing step detail
            // adds nothing.
            for (int i = 0; i < pAchieveInst.Step; i++)
            {
              NAchieveData.DetailStep detStep = achieveData.GetDetail(i);
              if (detStep != null)
                allCount += detStep.m_ConditionCount;
            }
          }

          // Progress inside the current step is added last. Continuing the example, Count 3 makes
          // allCount 9.
          allCount += pAchieveInst.Count;

          // The thresholds 1, 5, 15, 30 and 50 are checked independently, so one combine can
          // unlock several at once. An allCount of 9 unlocks the first two.
          if (allCount >= 1)
          {
            GPAchievement tmp_node = GooglePlayManager.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_1");
            // An unlock is requested only when the achievement is known to GooglePlayManager and
            // not already unlocked.
            if (tmp_node != null && tmp_node.State != GPAchievementState.STATE_UNLOCKED)
              GooglePlayManager.Instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_1");
          }

          if (allCount >= 5)
          {
            GPAchievement tmp_node = GooglePlayManager.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_2");
            if (tmp_node != null && tmp_node.State != GPAchievementState.STATE_UNLOCKED)
              GooglePlayManager.Instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_2");
          }

          if (allCount >= 15)
          {
            GPAchievement tmp_node = GooglePlayManager.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_3");
            if (tmp_node != null && tmp_node.State != GPAchievementState.STATE_UNLOCKED)
              GooglePlayManager.Instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_3");
          }

          if (allCount >= 30)
          {
            GPAchievement tmp_node = GooglePlayManager.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_4");
            if (tmp_node != null && tmp_node.State != GPAchievementState.STATE_UNLOCKED)
              GooglePlayManager.Instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_4");
          }

          if (allCount >= 50)
          {
            GPAchievement tmp_node = GooglePlayManager.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_5");
            if (tmp_node != null && tmp_node.State != GPAchievementState.STATE_UNLOCKED)
              GooglePlayManager.Instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_5");
          }
        }
      }
    }
    );

    // The coroutine yields once and ends, whether or not the response has arrived.
    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemEnhancePoint
  //
  //===============================================================================================
  public IEnumerator Process_ItemEnhancePoint()
  {
    // Coroutine that sends the selected base item and material items for point enhancement. It
    // returns at once when nothing is selected.
    if (this.m_SelectItemInstList.Count <= 0)
    {
      yield break;
    }

    WebPacket.ItemEnhancePoint sender = new WebPacket.ItemEnhancePoint();
    // The base item is the session's selected item, given as a GUID string and parsed to ulong.
    sender.SendPacket.base_item_seq = System.Convert.ToUInt64(this.m_SelectItemGuid);
    // Materials are taken from the selection list, at most Item_Enhance_Mat_Max of them. Null
    // slots are skipped, so the list can be shorter than the maximum.
    sender.SendPacket.material_item_seq = new List<ulong>(NConstants.sm_Instance.Item_Enhance_Mat_Max);
    for (int i = 0; i < NConstants.sm_Instance.Item_Enhance_Mat_Max; ++i)
    {
      if (i < this.m_SelectItemInstList.Count && this.m_SelectItemInstList[i] != null)
      {
        NItemInstance pItemInstance = this.m_SelectItemInstList[i];
        sender.SendPacket.material_item_seq.Add(System.Convert.ToUInt64(pItemInstance.m_ItemGuid));
      }
    }

    sender.Send(delegate ()
    {
      WebPacket.ItemEnhancePoint.Response response = sender.RecvPacket;

      // The response carries the new gold total and the base item's new enhance point.
      NUserInstance.sm_Instance.Gold = response.after_gold;
      if (NPanelTopMenu.sm_Instance)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      // The base item is looked up in the item inventory first. If it is not there, it is looked
      // up through the card troop inventory, which holds items already equipped on cards.
      NItemInstance pBaseInst = NItemInven.sm_Instance.FindItemInst(sender.SendPacket.base_item_seq);
      if (pBaseInst == null)
        pBaseInst = NCardTroopInven.sm_Instance.FindItemInst(sm_Session.m_SelectItemGuid);
      // The item's current grade is kept and only the enhance point changes.
      if (pBaseInst != null)
        pBaseInst.SetEnchancePoint(pBaseInst.GetItemGrade(), response.enchance_point);

      uint removeCount = 0;
      // Each material sent in the request is removed from the inventory. The list is read back
      // from SendPacket, and a sequence of "0" is not removed.
      foreach (ulong mat_item_seq in sender.SendPacket.material_item_seq)
      {
        string itemSeq = mat_item_seq.ToString();
        if ((string.IsNullOrEmpty(itemSeq) == false) &&
            (true == string.Equals(itemSeq, "0")) == false)
        {
          removeCount++;
          NItemInven.sm_Instance.RemoveItem(itemSeq);
        }
      }

      if (NSceneItemEnhanceRootGui.sm_Instance != null)
      {
        NSceneItemEnhanceRootGui.sm_Instance.RefreshGui();
        // The enhance screen is refreshed before its result sequence starts.
        NSceneItemEnhanceRootGui.sm_Instance.OnStart_Direct();
      }

      if (NPanelTopMenu.sm_Instance != null)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      if (NPanelItemInvenGui.sm_Instance)
        NPanelItemInvenGui.sm_Instance.UpdateItemInvenGuiBySession();
    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_DevilItemContract
  //
  //===============================================================================================
  public IEnumerator Process_DevilItemContract(string cardGuid, string itemGuid)
  {
    // Coroutine that binds a devil contract item to a card. The item leaves the inventory,
    // replaces any item of the same type on the card, and the card's devil skill is rebuilt from
    // the server data.
    WebPacket.ItemDevilContract sender = new WebPacket.ItemDevilContract();
    sender.SendPacket.card_seq = System.Convert.ToUInt64(cardGuid);
    sender.SendPacket.item_seq = System.Convert.ToUInt64(itemGuid);

    sender.Send(delegate ()
    {
      WebPacket.ItemDevilContract.Response response = sender.RecvPacket;
      // The contract item is found and removed from the inventory before it is equipped, so it is
      // not listed in both places.
      NItemInstance pScroll = NItemInven.sm_Instance.FindItemInst(itemGuid);
      if (pScroll != null)
        NItemInven.sm_Instance.RemoveItem(pScroll);

      // 원래 장착되어 있는 거 지우기
      NCardInstance pCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
      NItemInstance pUnEquipItem = null;

      // Whatever the card already wears in the same item-type slot is unequipped first.
      if (pCard != null && pScroll != null)
        pUnEquipItem = pCard.GetEquipItem(pScroll.ItemData.m_ItemType);

      if (pUnEquipItem != null)
        pCard.UnEquip(pUnEquipItem);
      // 장착.. 스킬 재생성.
      if (pCard != null && pScroll != null)
      {
        // card_seq is set to the card's sequence before EquipItem, so the item records its owner
        // when it is attached.
        pScroll.BaseInfo.card_seq = pCard.Card_Seq;
        pCard.EquipItem(pScroll);

        // The devil skill is updated only when the item data defines a skill. It uses the
        // card_skill returned by the server.
        if (pScroll.ItemData != null && pScroll.ItemData.m_SkillData != null)
        {
          pCard.UpdateSkillInstance(NSKillInstType.Skill_Devil, pScroll.ItemData.m_SkillData, pScroll.ItemData,
            NCardSkillInfo.ConvertToNCardSkillInfo(response.card_skill));
        }
      }
      NUserInstance.sm_Instance.Gold = response.after_gold;

      if (NSceneDevilCrystalRootGui.sm_Instance != null)
      {
        // true starts the contract result sequence. The cancel handler passes false.
        NSceneDevilCrystalRootGui.sm_Instance.StartPresent(true);
      }

      if (NPanelTopMenu.sm_Instance != null)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }
    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_DevilContractCancle
  //
  //===============================================================================================
  public IEnumerator Process_DevilContractCancle(string cardGuid)
  {
    // Coroutine that cancels a card's devil contract. The server returns the new diamond total,
    // and the client removes the devil skill and returns the crystal to the inventory.
    WebPacket.DevilContractCancle sender = new WebPacket.DevilContractCancle();
    sender.SendPacket.card_seq = System.Convert.ToUInt64(cardGuid);

    sender.Send(
      delegate ()
      {
        WebPacket.DevilContractCancle.Response response = sender.RecvPacket;
        // 다이아 갱신
        if (NUserInstance.sm_Instance != null)
        {
          NUserInstance.sm_Instance.Diamond = response.after_diamond;
        }

        NCardInstance pCard = null;
        NItemInstance pItem = null;

        // 카드 스킬 제거
        if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
        {
          // The card is looked up only when the troop inventory and its dictionary exist;
          // otherwise pCard stays null and no equipment changes are made.
          pCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
        }

        if (pCard != null)
        {
          // The devil skill is removed before the DevilCrystal item is unequipped.
          pCard.RemoveSkillInstance(NSKillInstType.Skill_Devil);
          pItem = pCard.GetEquipItem(NItemType.DevilCrystal);
          if (pItem != null)
          {
            pCard.UnEquip(pItem);
            if (pItem.BaseInfo != null)
            {
              // card_seq 0 marks the item as owned by no card before it goes back into the
              // inventory.
              pItem.BaseInfo.card_seq = 0;
            }
          }
        }

        // pItem is set only when the card was found and wore a DevilCrystal. The inventory is
        // therefore unchanged when either is missing.
        if (NItemInven.sm_Instance != null && pItem != null)
        {
          NItemInven.sm_Instance.AddItemInst(pItem);
        }

        if (NPanelItemInvenGui.sm_Instance != null)
        {
          NPanelItemInvenGui.sm_Instance.UpdateItemInvenGuiBySession();
        }

        if (NPanelTopMenu.sm_Instance != null)
        {
          NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
        }

        // 연출
        if (NSceneDevilCrystalRootGui.sm_Instance != null)
        {
          NSceneDevilCrystalRootGui.sm_Instance.StartPresent(false);
        }
      }
      );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemDevilEnhance
  //
  //===============================================================================================
  public IEnumerator Process_ItemDevilEnhance(
    NItemInstance baseInst,
    NItemInstance matInst)
  {
    // Coroutine that feeds one devil item into another to raise its enhance point. Both item
    // sequences are read from BaseInfo when the request is built.
    WebPacket.ItemDevilEnhance sender = new WebPacket.ItemDevilEnhance();
    sender.SendPacket.base_item_seq = baseInst.BaseInfo.item_seq;
    sender.SendPacket.material_item_seq = matInst.BaseInfo.item_seq;

    sender.Send(
      delegate ()
      {
        WebPacket.ItemDevilEnhance.Response recvPacket = sender.RecvPacket;

        if (baseInst != null)
        {
          // The base item keeps its grade and takes the enhance point returned by the server.
          baseInst.SetEnchancePoint(baseInst.GetItemGrade(), (int)recvPacket.item_enhance_point);

          // 장착중이면 스킬 재 설정
          // 장착중이면 스킬을 갱신해준다.
          if (string.IsNullOrEmpty(baseInst.m_EquipCardGuid) == false)
          {
            if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
            {
              NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(baseInst.m_EquipCardGuid);
              if (cardInst != null)
              {
                cardInst.BuildSkillInstance();
              }
            }
          }

        }

        // The consumed material is removed from the inventory.
        if (matInst != null)
          NItemInven.sm_Instance.RemoveItem(matInst);

        if (NUserInstance.sm_Instance != null)
        {
          NUserInstance.sm_Instance.Gold = recvPacket.after_gold;
        }

        if (NSceneDevilCrystalEnhanceRootGui.sm_Instance != null)
        {
          // The enhance screen clears its material slot before showing the result.
          NSceneDevilCrystalEnhanceRootGui.sm_Instance.ClearMat();
          NSceneDevilCrystalEnhanceRootGui.sm_Instance.UpdateResult();
        }

        if (NPanelItemInvenGui.sm_Instance != null)
        {
          NPanelItemInvenGui.sm_Instance.UpdateItemInvenGuiBySession();
        }

        if (NPanelTopMenu.sm_Instance != null)
        {
          NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
        }
      }
      );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemEquip
  //
  //===============================================================================================
  public IEnumerator Process_ItemEquip(string cardGuid, string itemGuid, bool isClose = false)
  {
    // Coroutine that equips an inventory item on a card. isClose also closes the item info panel
    // after the swap.
    WebPacket.ItemEquip sender = new WebPacket.ItemEquip();
    sender.SendPacket.card_seq = System.Convert.ToUInt64(cardGuid);
    sender.SendPacket.item_seq = System.Convert.ToUInt64(itemGuid);

    sender.Send(delegate ()
    {
      WebPacket.ItemEquip.Response response = sender.RecvPacket;

      // The item is removed from the inventory first, because an equipped item is held by its card
      // rather than by the inventory.
      NItemInstance pEquipItemInstance = NItemInven.sm_Instance.FindItemInst(itemGuid);
      if (pEquipItemInstance != null)
      {
        // 인벤 덱에서.. 제거해서...
        NItemInven.sm_Instance.RemoveItem(pEquipItemInstance);
      }

      NCardInstance pCardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
      NItemInstance unEquipItem = null;

      // The card's current item of the same type, if any, is unequipped before the new item is
      // attached.
      if (pCardInstance != null && pEquipItemInstance != null)
        unEquipItem = pCardInstance.GetEquipItem(pEquipItemInstance.ItemData.m_ItemType);

      // 해당 아이템 이미 장착 돼 있으면.. 벗김.
      if (unEquipItem != null)
        pCardInstance.UnEquip(unEquipItem);

      if (pEquipItemInstance != null)
        pEquipItemInstance.BaseInfo.card_seq = System.Convert.ToUInt64(cardGuid);
      if (pCardInstance != null && pEquipItemInstance != null)
      {
        pCardInstance.EquipItem(pEquipItemInstance);
      }

      if (NRtHeroManager.sm_RtInstance && NRtHeroManager.sm_RtInstance.PlayerDetail != null && NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability != null)
      {
        // Player abilities are rebuilt from the card after the equipment change.
        NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability.BuildAbility(pCardInstance);
      }

      if ((isClose == true) && (NPanelItemInfoBaseGui.sm_Instance != null))
      {
        NPanelItemInfoBaseGui.sm_Instance.OnClick_Close();
      }

      if (NPanelItemInvenGui.sm_Instance != null)
      {
        // The removed item is passed to the inventory GUI refresh.
        NPanelItemInvenGui.sm_Instance.StartCoroutine(NPanelItemInvenGui.sm_Instance.ReflashItemInvenGuiCo(null, pEquipItemInstance));
      }

      if (NPanelItemViewGui.sm_Instance != null)
      {
        NPanelItemViewGui.sm_Instance.StartCoroutine(NPanelItemViewGui.sm_Instance.ReflashPanelItemViewCo());
      }

      if (NPanelCharDetail.sm_Instance != null)
      {
        NPanelCharDetail.sm_Instance.StartCoroutine(NPanelCharDetail.sm_Instance.ReflashPanelCharDetailCo());
      }

      if (NItemEquipGui.sm_Instance != null)
      {
        NItemEquipGui.sm_Instance.OnClick_Close();
      }

      if (NDetailManager.sm_Instance)
      {
        NDetailManager.sm_Instance.UpdatePlayer();
      }

      if (NHeroItemManager.sm_Instance)
      {
        NHeroItemManager.sm_Instance.UpdatePlayer();
      }

      if (NSceneHeroRootGui.sm_Instance)
      {
        NSceneHeroRootGui.sm_Instance.UpdateGui();
      }

      if (NScenePromoteRootGui.sm_Instance)
      {
        NScenePromoteRootGui.sm_Instance.RefreshGui();
      }

      if (NSceneRuneRootGui.sm_Instance)
      {
        NSceneRuneRootGui.sm_Instance.RefreshGui();
      }

      if (NSceneDetailRootGui.sm_Instance)
      {
        NSceneDetailRootGui.sm_Instance.UpdateGui();
      }

      // The equip sound plays after the GUI refreshes.
      NAudioManager.sm_Instance.Play("bundle/sound/ui/ui_equip.mp3", null, this.name, 1.0f);

      if (NSceneItemRootGui.sm_Instance != null)
      {
        NSceneItemRootGui.sm_Instance.UpdateNewMark();
      }
    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemListAll
  //
  //===============================================================================================
  public IEnumerator Process_ItemListAll()
  {
    // Coroutine that reloads the whole item inventory from the server. Items flagged as new keep
    // that flag across the reload.
    WebPacket.ItemListAll sender = new WebPacket.ItemListAll();
    sender.Send(delegate ()
    {
      WebPacket.ItemListAll.Response response = sender.RecvPacket;

      // Sequences of items currently flagged new are saved, because Clear below discards the
      // instances that hold the flag.
      List<ulong> beforNewItem = new List<ulong>();

      List<NItemInstance> itemInstList = NItemInven.sm_Instance.m_ItemMap;
      if (itemInstList != null)
      {
        foreach (NItemInstance itemInst in itemInstList)
        {
          if (itemInst.newItem == true)
          {
            beforNewItem.Add(itemInst.ItemSeq);
          }
        }
      }

      NItemInven.sm_Instance.Clear();
      // Dirty is reset right after Clear, before the server's items are added.
      NItemInven.sm_Instance.Dirty = false;

      foreach (NetItemInfo item_info in response.item_inven_list)
      {
        // Null entries are skipped. Entries whose item_index has no item data are logged and
        // dropped, so they never enter the inventory.
        if (item_info == null)
          continue;

        NItemData pItemData = NDataManager.sm_Instance.FindItemData(item_info.item_index);
        if (pItemData == null)
        {
          Debug.Log("Process_ItemListAll:: item_index " + item_info.item_index.ToString() + " item data cnt find.");
          continue;
        }

        NItemInstance pItemInstance = new NItemInstance(NItemInfo.ConverToNItemInfo(item_info));
        NItemInven.sm_Instance.AddItemInst(pItemInstance);
      }

      if (beforNewItem != null)
      {
        // The new flag is restored for each saved sequence that still exists. Sequences the server
        // no longer returned are ignored.
        foreach (ulong itemSeq in beforNewItem)
        {
          NItemInstance inst = NItemInven.sm_Instance.FindItemInst(itemSeq);
          if (inst != null)
          {
            inst.newItem = true;
          }
        }
      }

      if (NItemInven.sm_Instance != null)
      {
        NItemInven.sm_Instance.UpdateItemCombinePossibleList();

        // After the combine-possible list is rebuilt, every entry is flagged for notification.
        for (int i = 0; i < NItemInven.sm_Instance.ItemCombinePossibleList.Count; i++)
        {
          NItemInven.sm_Instance.ItemCombinePossibleList[i].m_Notify = true;
        }
      }

      if (NSceneLobbyRootGui.sm_Instance != null)
      {
        NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();

      }

      if (NManagerBase.sm_BaseInstance)
      {
        // The base manager is told that the reload has finished.
        NManagerBase.sm_BaseInstance.OnProcess_ItemListAll();
      }


    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemSell
  //
  //===============================================================================================
  public IEnumerator Process_ItemSell(string itemGuid)
  {
    // Coroutine that sells a single item, given as a GUID string. The response supplies the new
    // gold total.
    WebPacket.ItemSell sender = new WebPacket.ItemSell();
    sender.SendPacket.item_seq = itemGuid;

    sender.Send(delegate ()
    {
      WebPacket.ItemSell.Response response = sender.RecvPacket;

      // The item is removed locally only if it is still in the inventory.
      NItemInstance pItemInst = NItemInven.sm_Instance.FindItemInst(itemGuid);
      if (pItemInst != null)
      {
        NItemInven.sm_Instance.RemoveItem(pItemInst);
      }

      // 판매 획득 골드
      long usedGold = NUserInstance.sm_Instance.Gold;

      NUserInstance.sm_Instance.Gold = response.after_gold;

      if (NPanelItemInvenGui.sm_Instance != null)
      {
        // The removed instance is passed to the inventory GUI refresh, even when it was not found
        // and is null.
        NPanelItemInvenGui.sm_Instance.StartCoroutine(
          NPanelItemInvenGui.sm_Instance.ReflashItemInvenGuiCo(null, pItemInst)
        );
      }

      if (NPanelTopMenu.sm_Instance)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      // An open sell reward GUI only receives the new total. Otherwise the item screen opens one
      // with both the old and the new totals.
      if (NSellRewardGui.sm_Instance != null)
      {
        NSellRewardGui.sm_Instance.UpdateSellItemResult(NUserInstance.sm_Instance.Gold);
      }
      else
      {
        if (NSceneItemRootGui.sm_Instance != null)
        {
          NSceneItemRootGui.sm_Instance.OpenSellRewardGui(usedGold, NUserInstance.sm_Instance.Gold);
        }
      }

      NItemInven.sm_Instance.UpdateItemCombinePossibleList();

      if (NSceneLobbyRootGui.sm_Instance != null)
      {
        NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
      }

      if (NSceneItemRootGui.sm_Instance != null)
      {
        NSceneItemRootGui.sm_Instance.UpdateNewMark();
      }
    }

    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemListSell
  //
  //===============================================================================================
  public IEnumerator Process_ItemListSell(List<ulong> ItemSeqList)
  {
    // Coroutine that sells a list of items by sequence in one request. It does not cover the
    // screen while it waits.
    WebPacket.ItemListSell sender = new WebPacket.ItemListSell();

    sender.IsScreenCover = false;
    sender.SendPacket.item_sell_list.AddRange(ItemSeqList);

    sender.Send(delegate ()
    {
      WebPacket.ItemListSell.Response response = sender.RecvPacket;

      // 판매 획득 골드
      long usedGold = NUserInstance.sm_Instance.Gold;

      NUserInstance.sm_Instance.Gold = response.after_gold;

      // The sold sequences are read back from SendPacket. Each item still in the inventory is
      // removed from both the inventory and the inventory grid.
      for (int i = 0; i < sender.SendPacket.item_sell_list.Count; ++i)
      {
        NItemInstance pItemInst = NItemInven.sm_Instance.FindItemInst(sender.SendPacket.item_sell_list[i]);
        if (pItemInst != null)
        {
          NItemInven.sm_Instance.RemoveItem(pItemInst);

          if (NPanelItemInvenGui.sm_Instance)
          {
            NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(pItemInst);
          }
        }

        // The sell-info GUI drops each sold sequence even when no matching inventory item was
        // found.
        if (NItemSellInfoGui.sm_Instance)
          NItemSellInfoGui.sm_Instance.RemoveSellItemInfo(sender.SendPacket.item_sell_list[i]);
      }

      // The grid is repositioned once, after all removals, rather than once per item.
      if (NPanelItemInvenGui.sm_Instance)
        NPanelItemInvenGui.sm_Instance.RePosition(false);

      if (NPanelTopMenu.sm_Instance)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      NItemInven.sm_Instance.UpdateItemCombinePossibleList();

      if (NSceneLobbyRootGui.sm_Instance != null)
      {
        NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
      }

      NPopupMessageBox.ClosePopupMessageBox();

      // When the sell-info GUI still has a selection, it starts the next sale, so a series of
      // sales can follow one another.
      if (NItemSellInfoGui.sm_Instance != null)
      {
        if (!NItemSellInfoGui.sm_Instance.IsEmptySelect())
        {
          // 개별 판매
          NItemSellInfoGui.sm_Instance.StartItemSell();
        }
      }

      // If no reward GUI is open, one is pushed as a dialog from its prefab and given the gold
      // totals from before and after the sale.
      if (NSellRewardGui.sm_Instance != null)
      {
        NSellRewardGui.sm_Instance.UpdateSellItemResult(NUserInstance.sm_Instance.Gold);
      }
      else
      {
        if (NManagerBase.sm_BaseInstance != null)
        {
          GameObject go = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NSellRewardGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
          if (go != null)
          {
            NSellRewardGui pNSellRewardGui = go.GetComponent<NSellRewardGui>();
            if (pNSellRewardGui != null)
            {
              pNSellRewardGui.UpdateSellItemResult(usedGold, NUserInstance.sm_Instance.Gold);
            }
          }
        }
      }

      if (NSceneItemRootGui.sm_Instance != null)
      {
        NSceneItemRootGui.sm_Instance.UpdateNewMark();
      }
    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------

  //===============================================================================================
  //
  // Process_ItemUnEquip
  //
  //===============================================================================================
  public IEnumerator Process_ItemUnEquip(ulong card_seq, ulong item_seq)
  {
    // Coroutine that unequips an item from a card by sequence. The response sets gold, ruby and
    // diamond, and the item returns to the inventory.
    WebPacket.ItemUnEquip sender = new WebPacket.ItemUnEquip();
    sender.SendPacket.card_seq = card_seq;
    sender.SendPacket.item_seq = item_seq;

    sender.Send(delegate ()
    {
      WebPacket.ItemUnEquip.Response response = sender.RecvPacket;

      NUserInstance.sm_Instance.Gold = response.gold;
      NUserInstance.sm_Instance.Ruby = response.ruby;
      NUserInstance.sm_Instance.Diamond = response.diamond;

      // 인벤으로 돌려준다..
      NCardInstance pCardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(sender.SendPacket.card_seq);
      // The item is found on the card by the string form of item_seq. card_seq 0 marks it as owned
      // by no card before it is added to the inventory.
      if (pCardInstance != null)
      {
        // 해당 아이템 벗겨냄..
        NItemInstance pItemInstance = pCardInstance.GetEquipItemByGuid(item_seq.ToString());
        if (pItemInstance != null)
        {
          pCardInstance.UnEquip(pItemInstance);

          pItemInstance.BaseInfo.card_seq = 0;

          // 아이템 인벤에 넣어준다..
          NItemInven.sm_Instance.AddItemInst(pItemInstance);
        }
      }

      // Player abilities are rebuilt from the card, which is null when the card was not found.
      if (NRtHeroManager.sm_RtInstance && NRtHeroManager.sm_RtInstance.PlayerDetail && NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability)
      {
        NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability.BuildAbility(pCardInstance);
      }

      if (NPanelTopMenu.sm_Instance)
      {
        NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
      }

      if (NPanelItemInvenGui.sm_Instance)
      {
        NPanelItemInvenGui.sm_Instance.UpdateItemInvenGuiBySession();
      }

      if (NPanelItemViewGui.sm_Instance != null)
      {
        NPanelItemViewGui.sm_Instance.StartCoroutine(NPanelItemViewGui.sm_Instance.ReflashPanelItemViewCo());
      }

      if (NPanelCharDetail.sm_Instance != null)
      {
        NPanelCharDetail.sm_Instance.StartCoroutine(NPanelCharDetail.sm_Instance.ReflashPanelCharDetailCo());
      }

      if (NDetailManager.sm_Instance)
      {
        NDetailManager.sm_Instance.UpdatePlayer();
      }

      if (NHeroItemManager.sm_Instance)
      {
        NHeroItemManager.sm_Instance.UpdatePlayer();
      }

      if (NSceneHeroRootGui.sm_Instance)
      {
        NSceneHeroRootGui.sm_Instance.UpdateGui();
      }

      if (NScenePromoteRootGui.sm_Instance)
      {
        NScenePromoteRootGui.sm_Instance.RefreshGui();
      }

      if (NSceneRuneRootGui.sm_Instance)
      {
        NSceneRuneRootGui.sm_Instance.RefreshGui();
      }
    }
    );

    yield return null;
  }
  //-----------------------------------------------------------------------------------------------
}

/*
 * Base class for an item-detail panel that turns the buttons of an item into requests for enhance,
 * awaken, combine, equip, unequip, sell, lock, use and collect. Only one panel is reachable at a
 * time, through the static sm_Instance. Many actions take two steps. A Try_ method checks the
 * item, stores its GUID in the session's m_SelectItemGuid (or the sell target in m_SelItemInst),
 * and opens a confirm or price dialog. That dialog gets this object and a Send or OnTry method
 * name, and that method looks the item up again and starts a session coroutine. Derived panels
 * supply the lock and period refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class NPanelItemInfoBaseGui : NGuiBase
{
	/// <summary>
	/// Set by Awake and cleared by Close and OnNotify_Close, so a newer panel replaces any earlier
	/// one as the reachable instance.
	/// </summary>
	public static NPanelItemInfoBaseGui sm_Instance = null;
    /// <summary>
    /// Sell target shared by Try_Sell, OnTrySell and GetTotalSellPrice, since the dialog callbacks
    /// take no arguments.
    /// </summary>
    NItemInstance m_SelItemInst = null;
    
    public virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public virtual void Close()
    {
        // Destroys whichever panel is stored in sm_Instance, which is not necessarily this object,
        // then clears the reference.
        if (sm_Instance != null)
            UnityEngine.Object.Destroy(sm_Instance.gameObject);

        sm_Instance = null;
    }

    public override void OnNotify_Close()
    {
        sm_Instance = null;
        base.OnNotify_Close();
    }

	public void LateUpdate()
	{
        // Runs every frame after all Update calls, so the derived panel can refresh its period
        // display from the latest state.
        UpdatePriodTime();
	}

    public abstract void UpdateItemLock();
    public abstract void UpdatePriodTime();

    public void Try_Enhance(NItemInstance item_inst)
    {
        if (item_inst == null)
            return;

        // Devil crystals are enhanced as skills. The crystal's skill index is stored in the
        // session before the devil crystal manager switches to its skill-enhance view.
        if (item_inst.IsDevilCrystal())
        {
            if (NDevilCrystalManager.sm_Instance != null)
            {
                if (NSession.sm_Session && item_inst.ItemData != null && item_inst.ItemData.m_SkillData != null)
                {
                    NSession.sm_Session.m_SelectSkillIndex = item_inst.ItemData.m_SkillData.m_SkillIndex;
                }
                NDevilCrystalManager.sm_Instance.ChangeToSkillEnhance();
            }
        }
        else
        {
            // Items already at MAX_ITEM_ENHANCE_LEVEL or above only get a notice, and no scene
            // change happens.
            if (item_inst.GetItemEnhance() >= NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("CantEnhanceItemNoMore"), null, string.Empty);
            }
            else
            {
                if (NSession.sm_Session)
                {
                    // The GUID and item index are recorded first, so the enhance view opened below
                    // can find which item to show.
                    NSession.sm_Session.SetTryItemDetailGuid(item_inst.m_ItemGuid, item_inst.ItemData.m_ItemIndex);
                }

                // Only the first manager found, in this fixed order, is switched to item enhance.
                // For example, if both NItemManager and NHeroManager exist, only NItemManager
                // changes.
                if (NItemManager.sm_Instance != null)
                {
                    NItemManager.sm_Instance.ChangeToItemEnhance();
                }
                else if (NItemCombineManager.sm_Instance != null)
                {
                    NItemCombineManager.sm_Instance.ChangeToItemEnhance();
                }
                else if (NHeroItemManager.sm_Instance != null)
                {
                    NHeroItemManager.sm_Instance.ChangeToItemEnhance();
                }
                else if (NDetailManager.sm_Instance != null)
                {
                    NDetailManager.sm_Instance.ChangeToItemEnhance();
                }
                else if (NHeroManager.sm_Instance != null)
                {
                    NHeroManager.sm_Instance.ChangeToItemEnhance();
                }
            }
        }
    }
	public void Try_Awaken(NItemInstance item_inst)
	{
		if(item_inst == null)
			return;
		
		// Two gates in order. An item graded below 3 is rejected outright, and an item of high
		// enough grade must also be at the maximum enhance level before awakening.
		if(item_inst.GetItemGrade() < 3)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Amplify_0038"), null, string.Empty);
		}
		else
		{
			if(item_inst.GetItemEnhance () < NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Full_Enhant_For_Awaken"), null, string.Empty);
				return;
			}
			
			if(NSession.sm_Session)
			{
                NSession.sm_Session.SetTryItemDetailGuid(item_inst.m_ItemGuid, item_inst.ItemData.m_ItemIndex);
			}
			
			// This panel is closed before the awaken dialog is pushed, so both panels are not open
			// together.
			OnClick_Close();
			
			GameObject go = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelAwakenItemGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
			NpanelAwakenItemGui itemAwakenGui = go.GetComponent<NpanelAwakenItemGui>();
			// The awaken dialog is filled by a coroutine started on this component, passing the
			// item and 0.
			StartCoroutine(itemAwakenGui.UpdatePanelItemInfoCo(item_inst, 0));
			
			if(NPanelItemViewGui.sm_Instance != null)
			{
				// Clears the equip-selection list of the item view, if one exists, once the awaken
				// dialog is open.
				NPanelItemViewGui.sm_Instance.ClearPanelEquipSelectGuiList();
			}
		}
	}

    public void Try_Combine(NItemInstance item_inst)
    {
        if (item_inst == null)
            return;

        NItemCombineData combine_data = null;
        if (NDataManager.sm_Instance != null)
        {
            // Combine recipes are keyed by item index. An item with no recipe gets a notice and
            // nothing else happens.
            combine_data = NDataManager.sm_Instance.FindItemCombineDataMap(item_inst.ItemData.m_ItemIndex);
        }

        if (combine_data == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemBook_NoInfo_ItemMake"), null, string.Empty);
            return;
        }

        // In the adventure stage, the adventure start popup is queued with the current stage data.
        // If any link in that chain is null, the popup is skipped but the combine flow goes on.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Aventure)
        {
            if (NStageInstance.sm_Instance != null &&
                NStageInstance.sm_Instance.TryGameData != null &&
                NStageInstance.sm_Instance.TryGameData.TryStageData != null)
            {
                NPopupManager.sm_Instance.Add_Adventure(
                    "bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab",
                    NStageInstance.sm_Instance.TryGameData.TryStageData);
            }
        }

        // The recipe is handed to the inventory before the scene change, so the item-make stage
        // can read it.
        if (NItemInven.sm_Instance)
            NItemInven.sm_Instance.SelectCombineData = combine_data;

        if (NSession.sm_Session)
        {
            NSession.sm_Session.SetTryItemDetailGuid(item_inst.m_ItemGuid, item_inst.ItemData.m_ItemIndex);
        }

        // The scene is switched only when the game is not already in the item-make stage. Inside
        // that stage the recipe and GUID are updated and the panel stays open.
        if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_ItemMake)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemMake;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
            OnClick_Close();
        }
    }

	/// <summary>
	/// Same flow as Try_Combine, but it starts from item data instead of an owned item, so no item
	/// GUID is recorded in the session.
	/// </summary>
	public void Try_CombineData(NItemData itemData)
    {
        if (itemData == null)
            return;

        NItemCombineData combine_data = null;
        if (NDataManager.sm_Instance != null)
        {
            combine_data = NDataManager.sm_Instance.FindItemCombineDataMap(itemData.m_ItemIndex);
        }

        if (combine_data == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemBook_NoInfo_ItemMake"), null, string.Empty);
            return;
        }

        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Aventure)
        {
            if (NStageInstance.sm_Instance != null &&
                NStageInstance.sm_Instance.TryGameData != null &&
                NStageInstance.sm_Instance.TryGameData.TryStageData != null)
            {
                NPopupManager.sm_Instance.Add_Adventure(
                    "bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab",
                    NStageInstance.sm_Instance.TryGameData.TryStageData);
            }
        }

        if (NItemInven.sm_Instance)
            NItemInven.sm_Instance.SelectCombineData = combine_data;

        if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_ItemMake)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemMake;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
            OnClick_Close();
        }
    }

    public void Try_Equip(NItemInstance item_inst)
    {
        // The panel closes before any check, so it is gone even when equipping fails below.
        OnClick_Close();
        if (item_inst == null)
        {
            NOkMessageBox.OpenMessageBox("Error", "OnClick_Equip::no ItemInstance.", null, string.Empty);
            return;
        }

        // Without a session the stage falls back to SceneStage_Item, which routes the request to
        // the item-scene path.
        NSceneStage cur_stage = NSceneStage.SceneStage_Item;
        if (NSession.sm_Session != null)
            cur_stage = NSession.sm_Session.CurrentStage;

        switch (cur_stage)
        {
            case NSceneStage.SceneStage_Item:
                {
                    // In the item scene, devil crystals go to the session and open the crystal
                    // dialog. Other items go to the item view's equip flow and open the equip
                    // dialog.
                    if (item_inst.IsDevilCrystal())
                    {
                        NSession.sm_Session.DevilcrystalInst = item_inst;
                        if (NSceneItemRootGui.sm_Instance)
                            NSceneItemRootGui.sm_Instance.OnClick_OpenItemDevilcristalDlg();
                    }
                    else
                    {
                        if (NPanelItemViewGui.sm_Instance != null)
                        {
                            NPanelItemViewGui.sm_Instance.TryItemEquip(item_inst);
                            if (NSceneItemRootGui.sm_Instance)
                                NSceneItemRootGui.sm_Instance.OnClick_OpenItemEquipDlg();
                        }
                    }
                }
                break;

            case NSceneStage.SceneStage_Hero:
            case NSceneStage.SceneStage_Detail:
            case NSceneStage.SceneStage_HeroItem:
            case NSceneStage.SceneStage_Promote:
            case NSceneStage.SceneStage_SurvivalDeck:
            case NSceneStage.SceneStage_ChallengeDeck:
            case NSceneStage.SceneStage_Rune:
            case NSceneStage.SceneStage_RaidDeck:
			case NSceneStage.SceneStage_RoadTrialDeck:
                {
                    if (NSession.sm_Session != null)
                    {
                        // The Rune stage needs a hero already selected. In the other hero stages,
                        // a missing selection just finds no card and nothing happens.
                        if (cur_stage == NSceneStage.SceneStage_Rune &&
                            string.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
                        {
                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "장착할 영웅이 선택되어 있지 않습니다.", null, string.Empty);
                        }
                        else
                        {
                            NCardInstance card_inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
                            if (card_inst != null)
                            {
                                // 영웅 레벨제한 체크
                                switch (item_inst.GetItemType())
                                {
                                    case NItemType.Ring:
                                        if (card_inst.Level < (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING)
                                        {
                                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_EquLock_30"), NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING), null, string.Empty);
                                            return;
                                        }
                                        break;
                                    case NItemType.Necklace:
                                        if (card_inst.Level < (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE)
                                        {
                                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_EquLock_32"), NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE), null, string.Empty);
                                            return;
                                        }
                                        break;
                                }

                                // An item already worn by any hero is refused here with only a log
                                // entry, before any permission check.
                                if (!string.IsNullOrEmpty(item_inst.m_EquipCardGuid))
                                {
                                    Debug.Log("OnClick_EquipSelectGui::Item Already equipement.");
                                    return;
                                }

                                if (card_inst.EquipItemPermission(item_inst))
                                {
                                    // The hero's slot for this item type decides the route. An
                                    // empty slot equips at once with false as the last argument.
                                    // An occupied slot stores the GUID and asks for confirmation
                                    // through the manager's OnNotifyOverlapEquip callback.
                                    NItemInstance equip_item = card_inst.GetEquipItem(item_inst.ItemData.m_ItemType);
                                    if (equip_item == null)
                                    {
                                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemEquip(card_inst.m_CardGuid, item_inst.m_ItemGuid, false));
                                    }
                                    else
                                    {
                                        NSession.sm_Session.m_SelectItemGuid = item_inst.m_ItemGuid;
                                        NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Equip_0002"), NManagerBase.sm_BaseInstance, "OnNotifyOverlapEquip");
                                    }
                                }
                                else
                                {
                                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Equip_0003"), null, string.Empty);
                                }
                            }
                        }
                    }
                }
                break;

            case NSceneStage.SceneStage_DevilCrystal:
                {
                    if (NDevilCrystalManager.sm_Instance != null)
                    {
                        // In the devil crystal stage, equipping is handled as a contract request
                        // to the devil crystal manager.
                        NDevilCrystalManager.sm_Instance.AskContract(item_inst);
                    }
                }

                OnClick_Close();
                break;
        }
    }

    public void Try_UnEquip(NItemInstance item_inst)
    {
        if (item_inst == null)
            return;

        // Devil crystals are released through the devil crystal manager's uncontract prompt, with
        // no price, and the panel closes.
        if (item_inst.GetItemType() == NItemType.DevilCrystal)
        {
            if (NDevilCrystalManager.sm_Instance != null)
            {
                NDevilCrystalManager.sm_Instance.AskUnContract(item_inst);
            }

            OnClick_Close();
        }
        else
        {
            WealthType price_type = WealthType.None;
            int price = 0;
            // The unequip cost depends on the item grade. With no price entry for the grade, the
            // type stays None and the price stays 0.
            NPriceItemUnEquip priceItemUnEquip = NDataManager.GetPriceItemUnEquip(item_inst.GetItemGrade());
            if (priceItemUnEquip != null)
            {
                price_type = priceItemUnEquip.m_Type;
                price = priceItemUnEquip.m_Price;
            }

            // Only ruby costs are checked here before the dialog opens. Gold shortfalls are
            // handled later in SendUnEquip.
            if (price_type == WealthType.Ruby &&
                !NUserInstance.CheckWealthBalance(price_type, price, 2))
            {
                return;
            }

            string title = NUtil.Localize("Message_Common_EqClearChk_Name");
            string body = string.Format(NUtil.Localize("Message_Common_EqClearChk"), item_inst.GetItemName(), NDataManager.GetWealthNs(price_type), NUtil.GetMoneyString(price.ToString()));
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.m_SelectItemGuid = item_inst.m_ItemGuid;
            }

            // The price dialog gets this object and SendUnEquip as a string, so that name must
            // keep matching the method below.
            NYSPriceDlg.OpenNYSPriceDlg(title, body, NUtil.Localize("Label_Item_UnEquip"), price_type, price, this, "SendUnEquip");
        }
    }

	/// <summary>
	/// Confirm step of the unequip. It finds the item again from the stored session GUID in the
	/// troop dictionary, then works out the grade price again instead of trusting the earlier
	/// dialog.
	/// </summary>
	public virtual void SendUnEquip()
	{
		NItemInstance item_inst = null;
		if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			item_inst = NCardTroopInven.sm_Instance.TroopDic.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
		}
		
		if (item_inst == null)
		{
			return;
		}

        WealthType price_type = WealthType.None;
        int price = 0;
        NPriceItemUnEquip priceItemUnEquip = NDataManager.GetPriceItemUnEquip(item_inst.GetItemGrade());
        if (priceItemUnEquip != null)
        {
            price_type = priceItemUnEquip.m_Type;
            price = priceItemUnEquip.m_Price;
        }

        // A gold shortfall opens the ruby-to-gold exchange with SendUnEquip as its callback, so
        // the unequip is tried again after the exchange. Other currency types are only checked and
        // stop quietly if the balance is short.
        if (price_type == WealthType.Gold)
        {
            if (!NUserInstance.CheckWealthBalance(price_type, price, 0))
            {
                NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)price, this, "SendUnEquip");
                return;
            }
        }
        else
        {
            if (!NUserInstance.CheckWealthBalance(price_type, price, 1))
                return;
        }

		// The server request uses the card and item sequence numbers. An item with card_seq 0 is
		// logged as an error and not sent.
		if(item_inst.BaseInfo.card_seq == 0)
		{
			Debug.LogError("SendUnEquip::Item card_seq is zero.");
			return;
		}
		
		if(NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(
				NSession.sm_Session.Process_ItemUnEquip(item_inst.BaseInfo.card_seq, item_inst.BaseInfo.item_seq));
		}
		
		OnClick_Close();
	}

    public void Try_Sell(NItemInstance item_inst)
    {
        if (item_inst == null)
        {
            Debug.Log("OnClick_Sell::m_ItemInst is null.");
            return;
        }

        // Locked items and items worn by a hero cannot be sold. Each gets its own notice.
        if (item_inst.IsLock)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemSell_0001"), null, string.Empty);
            return;
        }

        if (!string.IsNullOrEmpty(item_inst.m_EquipCardGuid))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Cant_SellEquipItem"), null, string.Empty);
            return;
        }

        m_SelItemInst = item_inst;
        int selling_price = m_SelItemInst.GetSellPrice();
        int remain = (int)NUserInstance.sm_Instance.Gold;
        NItemData item_data = NDataManager.sm_Instance.FindItemDataByType(NItemType.Gold);
        // If the gold held plus the sale price would go above the Gold item's m_ItemCountMax, a
        // warning dialog is shown first with OnTrySell as its callback. Otherwise the sell
        // confirmation opens at once.
        if (item_data != null && (remain + selling_price) > item_data.m_ItemCountMax)
        {
            NSkipWealthDlg.OpenMessageBox(WealthType.Gold, this, "OnTrySell");
        }
        else
        {
            OnTrySell();
        }
    }

    /// <summary>
    /// Second step of the sale. It reads the target from m_SelItemInst, which Try_Sell must have
    /// set, stores its GUID in the session, and opens the price dialog that calls SendSellItem.
    /// </summary>
    public void OnTrySell()
    {
        if (m_SelItemInst == null)
        {
            return;
        }

        // 보유 골드 초과에 대한 처리
        int selling_price = GetTotalSellPrice();
        
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.m_SelectItemGuid = m_SelItemInst.m_ItemGuid;
        }
        
        string title = string.Format(NUtil.Localize("Message_Common_SellChk_Name"), m_SelItemInst.GetItemName());
        string body = string.Format(NUtil.Localize("Message_Common_SellChk"), m_SelItemInst.GetItemName(), selling_price);
        NYSPriceDlg.OpenNYSPriceDlg(title, body, NUtil.Localize("Label_Common_Sell"), WealthType.Gold, selling_price, this, "SendSellItem");
    }

    /// <summary>
    /// Cuts the sell price so that gold held plus price does not go above the cap. Example: 900
    /// gold held, cap 1000, price 300 gives 1200, which is 200 over, so 100 is returned. Without a
    /// Gold item entry, or when under the cap, the full price is returned. With no sell target it
    /// returns 0.
    /// </summary>
    private int GetTotalSellPrice()
    {
        if (m_SelItemInst == null) return 0;

        int selling_price = m_SelItemInst.GetSellPrice();
        int total_price = selling_price;
        int remain = (int)NUserInstance.sm_Instance.Gold;
        NItemData item_data = NDataManager.sm_Instance.FindItemDataByType(NItemType.Gold);
        if (item_data != null && (remain + total_price) > item_data.m_ItemCountMax)
        {
            total_price -= (remain + total_price) - item_data.m_ItemCountMax;
        }

        return total_price;
    }

	/// <summary>
	/// Confirm step of the sale. It finds the item again by the session GUID in the item inventory
	/// and sends it as a one-element list to the list-sell request.
	/// </summary>
	public virtual void SendSellItem()
	{
		NItemInstance item_inst = null;
		if (NItemInven.sm_Instance != null)
		{
			item_inst = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
		}
		
		if (item_inst == null)
		{
			return;
		}

		List<ulong> item_seq_list = new List<ulong>();
		item_seq_list.Add((ulong)item_inst.BaseInfo.item_seq);
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListSell(item_seq_list));
		
		OnClick_Close();
    }

    public void Try_Collect_Inst(NItemInstance item_inst)
    {
        if (item_inst == null)
            return;

        Try_Collect_Data(item_inst.ItemData);
    }

    public void Try_Collect_Data(NItemData item_data)
    {
        if (item_data == null)
            return;

        string errorText = string.Empty;
        // OpenColletDlg reports failure through its return value and fills errorText, which
        // becomes the body of the notice.
        if (!NCollectDlg.OpenColletDlg(item_data, out errorText))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Collection_Item"), errorText, null, string.Empty);
            return;
        }
    }

    public void Try_PeriodUnLock(NItemInstance item_inst)
    {
		if (item_inst == null)
			return;

        // The period unlock popup is pushed as a dialog. Its content is loaded by a coroutine on
        // this component, using the item and a guide text. If the prefab or component is missing,
        // nothing happens.
        GameObject go = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (go != null)
		{
            NPeriodCardUnLockPopup loader = go.GetComponent<NPeriodCardUnLockPopup>();
            if (loader != null)
            {
                StartCoroutine(loader.Load_Gui(item_inst, NUtil.Localize("Label_TimeLimit_Guide_1")));
            }
        }
    }

    public void Try_ItemBoxUse(NItemInstance item_inst)
    {
        if (item_inst == null)
            return;

        // Only inventory boxes and formation boxes get a question text. Any other type still opens
        // the yes/no box, with an empty body.
        string bodytext = string.Empty;
        if (item_inst != null)
        {
            if (item_inst.GetItemType() == NItemType.InvenBox)
            {
                bodytext = NUtil.Localize("Message_Question_InvenExtend");
            }
            else if (item_inst.GetItemType() == NItemType.FormationBox)
            {
                bodytext = NUtil.Localize("Message_Question_FormationEnhance");
            }
        }

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.m_SelectItemGuid = item_inst.m_ItemGuid;
        }
        // Confirming calls SendUseBox, which reads the GUID stored just above.
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), bodytext, this, "SendUseBox");
    }

	/// <summary>
	/// Finds the item again by the stored GUID and starts the request that matches its box type.
	/// The panel closes even when no item is found or the type matches neither box.
	/// </summary>
	public virtual void SendUseBox()
	{
		NItemInstance item_inst = null;
		if (NItemInven.sm_Instance != null)
		{
			item_inst = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
		}
		
		if (NSession.sm_Session != null && item_inst != null)
		{
			if (item_inst.GetItemType() == NItemType.InvenBox)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvenBoxExtend(item_inst));
			}
			else if (item_inst.GetItemType() == NItemType.FormationBox)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemFormationBox(item_inst));
			}
		}
		
		OnClick_Close();
    }

    /// <summary>
    /// Unlike Try_Equip, this keeps the panel open and skips the level and already-equipped checks.
    /// In the hero stages it always asks for confirmation when permission is granted, and
    /// SendItemSwap then does the equip.
    /// </summary>
    public void Try_ItemSwap(NItemInstance item_inst)
    {
        if (item_inst == null)
        {
            NOkMessageBox.OpenMessageBox("Error", "Try_ItemSwap::no ItemInstance.", null, string.Empty);
            return;
        }

        NSceneStage cur_stage = NSceneStage.SceneStage_Item;
        if (NSession.sm_Session != null)
            cur_stage = NSession.sm_Session.CurrentStage;

        switch (cur_stage)
        {
            case NSceneStage.SceneStage_Item:
                {
                    if (NPanelItemViewGui.sm_Instance != null)
                    {
                        NPanelItemViewGui.sm_Instance.TryItemEquip(item_inst);
                    }
                }
                break;

            case NSceneStage.SceneStage_Hero:
            case NSceneStage.SceneStage_Detail:
            case NSceneStage.SceneStage_HeroItem:
            case NSceneStage.SceneStage_Promote:
            case NSceneStage.SceneStage_SurvivalDeck:
            case NSceneStage.SceneStage_ChallengeDeck:
            case NSceneStage.SceneStage_Rune:
            case NSceneStage.SceneStage_RaidDeck:
			case NSceneStage.SceneStage_RoadTrialDeck:
                {
                    if (NSession.sm_Session != null)
                    {
                        NCardInstance card_inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
                        if (card_inst != null)
                        {
                            NSession.sm_Session.m_SelectItemGuid = item_inst.m_ItemGuid;
                            if (card_inst.EquipItemPermission(item_inst))
                            {
                                NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Equip_0002"), this, "SendItemSwap");
                            }
                            else
                            {
                                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Equip_0003"), null, string.Empty);
                            }
                        }
                    }
                }
                break;

            case NSceneStage.SceneStage_DevilCrystal:
                {
                    if (NDevilCrystalManager.sm_Instance != null)
                    {
                        NDevilCrystalManager.sm_Instance.AskContract(item_inst); 
                    }
                }

                OnClick_Close();
                break;
        }
    }

	public virtual void SendItemSwap()
	{
		// Resolves both the selected hero and the stored item again from the session, and stops
		// quietly if either is gone. It then equips with true as the last argument, where
		// Try_Equip passes false for an empty slot.
		NCardInstance card_inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if(card_inst == null)
		{
			return;
		}
		
		NItemInstance item_inst = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
		if(item_inst == null)
		{
			return;
		}
		
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemEquip(card_inst.m_CardGuid, item_inst.m_ItemGuid, true));
	}

    public void Try_ItemLock(NItemInstance item_inst)
    {
        if (item_inst == null)
        {
            return;
        }
        
        // Items worn by a hero are ignored, so their lock state cannot be changed from here.
        if (!string.IsNullOrEmpty(item_inst.m_EquipCardGuid))
        {
            return;
        }

        // The current lock state picks the argument: 0 for a locked item and 1 for an unlocked
        // one.
        if (item_inst.IsLock)
        {
            StartCoroutine(NSession.sm_Session.Process_ItemLockOrUnLock(item_inst.m_ItemGuid, 0));
        }
        else
        {
			StartCoroutine(NSession.sm_Session.Process_ItemLockOrUnLock(item_inst.m_ItemGuid, 1));
		}
	}

    public void Try_OpenForum_Inst(NItemInstance item_inst)
    {
        if (item_inst != null)
        {
            Try_OpenForum_Data(item_inst.ItemData);
        }
    }

	public void Try_OpenForum_Data(NItemData data)
	{
		if(data == null)
			return;

        // The forum page is opened for the item's index, so owned items and plain item data lead
        // to the same page.
        NForumWebpage.OpenForum(NForumWebpage.ForumType.Forum_Item, data.m_ItemIndex);
	}
}

/*
 * Lets the player pick one item from a choice-lottery post attachment and claim it. Start creates
 * the detail panel under m_wgInfoBase, then UpdateGui walks the attachment's chance table down to
 * item indices and adds one list row per distinct item through AddItemInfo. Choosing a row reaches
 * SetSelectItem, which highlights it, stores its list position in NPostInven.m_SelectIdx and fills
 * the detail panel, buff rows and period notice through SetChoiseItemInfo. OnClick_Select asks for
 * confirmation, and GetPeriodItem sends the stored post and index to the session and closes.
 * UpdateGui reads NPostInven.sm_Instance.m_PostInstanace, so that post must be set before Start
 * runs, for example by UpdateGuiCo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NPostItemChoiceGui : NAddScrollViewItem
{
    /// <summary>
    /// Points at the live dialog from Awake until OnDestroy, so other code can reach it without a
    /// lookup.
    /// </summary>
    public static NPostItemChoiceGui    sm_Instance             =  null;

    public NAddScrollViewItem   mItemBuffListView;
    public UILabel              m_TxNotice;
    public GameObject           m_spNoneSelect;
    [HideInInspector]
    public NUpdateItemInfo      m_SelectItem;
    [HideInInspector]
    public GameObject           m_spSelect;
    [HideInInspector]
    protected NUpdateItemInfo   m_SelectItemInfo;
    public GameObject           m_wgInfoBase;
    public GameObject           m_objInfoPrefab;

    [HideInInspector]
    public List<NUpdateItemInfo> m_ChoiseList   = new List<NUpdateItemInfo>();

    public void     Awake()
    {
        sm_Instance     =   this;
    }

    protected override void    Start()
    {
        base.Start();
        
        if (m_wgInfoBase != null && m_objInfoPrefab != null)
        {
            // The detail panel is created once per dialog; if either reference is missing,
            // m_spSelect stays null.
            m_spSelect = NGUITools.AddChild(m_wgInfoBase, m_objInfoPrefab);
			if (m_spSelect != null)
			{
				m_SelectItemInfo = m_spSelect.GetComponent<NUpdateItemInfo>();
			}
        }

        if (mItemBuffListView != null)
        {
            mItemBuffListView.ClearScrollView();
        }

        if (m_spNoneSelect != null)
        {
            m_spNoneSelect.SetActive(true);
        }

        if (m_spSelect != null)
        {
            m_spSelect.SetActive(false);
        }

        if (m_TxNotice != null)
        {
            m_TxNotice.gameObject.SetActive(false);
        }

        // UpdateGui fills the choice list first; SetChoiseItemInfo(null) then puts the detail side
        // into the nothing-selected state.
        UpdateGui();
        SetChoiseItemInfo(null);
    }

    protected override void    OnDestroy()
    {
        base.OnDestroy();

        if (mItemBuffListView != null)
        {
            mItemBuffListView.ClearScrollView();
        }

        sm_Instance     =   null;
    }

    public override void OnNotify_Close()
    {
        base.OnNotify_Close();

        // Resets the shared post and selection that UpdateGuiCo and SetSelectItem wrote, so they
        // are not left pointing at this dialog's choice.
        if (NPostInven.sm_Instance)
        {
            NPostInven.sm_Instance.m_PostInstanace = null;
            NPostInven.sm_Instance.m_SelectIdx = -1;
        }
    }

    /// <summary>
    /// Stores the post both as the one to take and as the one being shown, then waits for the end
    /// of the frame; the coroutine yields nothing else.
    /// </summary>
    public IEnumerator UpdateGuiCo(NPostInstance inst)
    {
        if (NPostInven.sm_Instance != null)
        {
            NPostInven.sm_Instance.m_Send_TakeInstance = inst;
            NPostInven.sm_Instance.m_PostInstanace = inst;
        }
        yield return new WaitForEndOfFrame();
    }

    public void UpdateGui()
    {
        bool select = false;

        if (m_SelectItem == null)
        {
            select  =   true;
        }

        m_spNoneSelect.SetActive(select);
        m_spSelect.SetActive(!select);

        List<NChanceTable.NChanceInfo>  chanceInfoList  =   new List<NChanceTable.NChanceInfo>();

        NChanceTable        chanceTable     =   null;
        if (NPostInven.sm_Instance != null)
        {
             // The chance id comes from the item attached to the post; if FindChanceTable returns
             // null the list stays empty.
             chanceTable = NDataManager.sm_Instance.FindChanceTable(NPostInven.sm_Instance.m_PostInstanace.m_PostAttachItem.ItemData.m_ChanceId);
        }

        if (chanceTable != null)
        {
            chanceInfoList   =   chanceTable.m_ChanceInfoList;
        }

        // Three levels: each chance info holds data entries, and each entry names a chance data
        // table whose m_DataList holds item indices. Indices of zero or below are skipped, and
        // AddItemInfo drops repeats, so an item listed in two tables appears once.
        for (int i = 0; i < chanceInfoList.Count; i++)
        {
            NChanceTable.NChanceInfo    chanceInfo  =   chanceInfoList[i];

            if (chanceInfo == null)
                continue;

            List<NChanceTable.NChanceInfoData>  chanceInfoData  =   chanceInfo.m_ChanceInfoData;
            if (chanceInfoData != null && chanceInfoData.Count > 0)
            {
                for (int j = 0; j < chanceInfoData.Count; j++)
                {
                    NChanceTable.NChanceInfoData    infoData    =   chanceInfoData[j];

                    if (infoData == null)
                        continue;

                    NChanceTableData    chanceTableData         =   NDataManager.sm_Instance.FindChanceTableData(infoData.m_DataId);

                    if (chanceTableData != null && chanceTableData.m_DataList != null && chanceTableData.m_DataList.Count > 0)
                    {
                        for (int k = 0; k < chanceTableData.m_DataList.Count; k++)
                        {
                            if (chanceTableData.m_DataList[k] > 0)
                            {
                                AddItemInfo(chanceTableData.m_DataList[k]);
                            }
                        }
                    }
                }
            }
        }
    }

    public void SetChoiseItemInfo(NUpdateItemInfo data)
    {
        bool    select  =   false;

        if (data != null)
        {
            select  =   true;
        }

        m_spNoneSelect.SetActive(!select);
        m_spSelect.SetActive(select);

        m_SelectItem    =   data;

        if (m_SelectItem != null)
        {
            if (m_SelectItemInfo != null)
            {
                    m_SelectItemInfo.Item_Data  =   m_SelectItem.Item_Data;
            }
        }
        else
        {
            if (m_SelectItemInfo != null)
                m_SelectItemInfo.Item_Data = null;
        }

        if (mItemBuffListView != null)
        {
            // Buff rows are rebuilt from scratch on every call, one per entry in the item's
            // m_BuffList; with no selection the list stays empty.
            mItemBuffListView.ClearScrollView();

            if (m_SelectItem != null && m_SelectItem.Item_Data != null)
            {
                foreach (NBuffData bd in m_SelectItem.Item_Data.m_BuffList)
                {
                    GameObject  GoSelectItemBuff = mItemBuffListView.AddItemSelf();
                    if (GoSelectItemBuff != null)
                    {
                        NItemOptDescGui itemOptDescGui = GoSelectItemBuff.GetComponent<NItemOptDescGui>();
                        if (itemOptDescGui != null)
                        {
                            // Each row fills in its own text in a coroutine started on this
                            // component.
                            StartCoroutine(itemOptDescGui.UpdateItemOptDescGuiCo(bd));
                        }
                    }
                }
            }

            mItemBuffListView.ResetPosition();
        }

        // A skill adds one more row after the buffs, except for DevilCrystal items; its text is
        // set directly instead of through the coroutine, with a buff count of 1.
        if (m_SelectItem != null && m_SelectItem.Item_Data != null && m_SelectItem.Item_Data.m_SkillData != null && m_SelectItem.Item_Data.m_ItemType != NItemType.DevilCrystal)
        {
            GameObject  GobuffItem = mItemBuffListView.AddItemSelf();
            if (GobuffItem != null)
            {
                int buffCount = 1;
                GobuffItem.SetActive(true);
                NItemOptDescGui itemOptDescGui = GobuffItem.GetComponent<NItemOptDescGui>();
                if (itemOptDescGui != null && itemOptDescGui.m_txItemOptDesc != null)
                {
                    itemOptDescGui.m_txItemOptDesc.text = m_SelectItem.Item_Data.m_SkillData.GetSkillDesc(null, buffCount);
                }
            }
        }

        if (m_TxNotice != null)
        {
            m_TxNotice.gameObject.SetActive(false);

            // Integer division truncates: a period of 3000 gives 2, and any period below 1440
            // gives 0.
            int periodTime  =   NConstantsCS.RemovePeriodDefine.ChoiceItemLotteryPeriod/1440;
            // The notice appears only for PeriodChoiceItemLottery attachments with a chosen row;
            // the switch picks the category word for weapons, armor pieces or accessories.
            if (NPostInven.sm_Instance.m_PostInstanace.m_PostAttachItem.GetItemType() == NItemType.PeriodChoiceItemLottery
                && m_SelectItem != null)
            {
                m_TxNotice.gameObject.SetActive(true);
                switch (m_SelectItem.Item_Data.m_ItemType)
                {
                    case NItemType.Weapon:  // 무기
                        m_TxNotice.text = string.Format(NUtil.Localize("Label_PeriodChoice"), periodTime, NUtil.Localize("Label_Item_Category_Weapon"));
                        break;
                    case NItemType.Armor:
                    case NItemType.Gloves:
                    case NItemType.Shose:
                        m_TxNotice.text = string.Format(NUtil.Localize("Label_PeriodChoice"), periodTime, NUtil.Localize("Label_Item_Category_Armors"));
                        break;
                    case NItemType.Ring:
                    case NItemType.Necklace:
                        m_TxNotice.text = string.Format(NUtil.Localize("Label_PeriodChoice"), periodTime, NUtil.Localize("Label_Item_Category_Accessory"));
                        break;
                }
            }
        }
    }

    public void OnClick_Select()
    {
        if (m_SelectItem != null && NItemInven.sm_Instance != null)
        {
            NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("PERIOD_ITEM_CHOICE"), new NEventDelegate(this, "GetPeriodItem"), null);
        }
    }

    public void     GetPeriodItem()
    {
        if (NPostInven.sm_Instance != null)
        {
            // The byte index is the list position stored by SetSelectItem; the request runs on the
            // session object, so it keeps going after this dialog closes on the next line.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTakelottery(NPostInven.sm_Instance.m_PostInstanace, (byte)NPostInven.sm_Instance.m_SelectIdx, true));
        }
        OnNotify_Close();
    }

    public void     AddItemInfo(int itemIdx)
    {
        // Skips an item index that is already listed, matching on each row's
        // Item_Data.m_ItemIndex; Find returns the matching component or null, and the component
        // converts to bool.
        if (m_ChoiseList.Find(delegate(NUpdateItemInfo item){return (item.Item_Data.m_ItemIndex == itemIdx);}))
        {
            return;
        }

        if (NDataManager.sm_Instance != null)
        {
            NItemData   itemData    =   NDataManager.sm_Instance.FindItemData(itemIdx);

            if (itemData != null)
            {
                // AddItemSelf creates the row in this dialog's own scroll view, and the row is
                // tracked only if it carries an NUpdateItemInfo.
                GameObject  newItemInfo = AddItemSelf();
                if (newItemInfo == null)
                {
                    Debug.Log("Not Find Object");
                }
                else
                {
                    NUpdateItemInfo insertItem  =   newItemInfo.GetComponent<NUpdateItemInfo>();
                    if (insertItem != null)
                    {
                        insertItem.IsPostCheck = true;
                        insertItem.Item_Data    =   itemData;
                        m_ChoiseList.Add(insertItem);

                    }
                }
            }
            
            // Runs after every add attempt, even when the item data was not found.
            ResetPosition();
        }
    }

    public void     SetSelectItem(NUpdateItemInfo data)
    {
        if (data != null && data.Item_Data != null && m_ChoiseList != null)
        {
            m_SelectItem = data;

            for (int i = 0; i < m_ChoiseList.Count; i++)
            {
                bool    bSel    =   false;

                // Because AddItemInfo keeps item indices unique, at most one row matches and is
                // marked selected, and its position is stored; every other row is cleared.
                // Example: choosing the third row sets m_SelectIdx to 2.
                if (data.Item_Data.m_ItemIndex == m_ChoiseList[i].Item_Data.m_ItemIndex)
                {
                    bSel    =   true;
                    if (NPostInven.sm_Instance)
                    {
                        NPostInven.sm_Instance.m_SelectIdx = i;
                    }
                }
                else
                {
                    bSel    =   false;
                }

                m_ChoiseList[i].SetSelected(bSel);
            }
        }

        // Invalid input keeps the earlier selection, which is shown again.
        if (m_SelectItem != null)
        {
            SetChoiseItemInfo(m_SelectItem);
        }
    }
}

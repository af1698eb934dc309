/*
 * Runs the collection dialog: a category tab picks which collection records are listed, the list
 * is sorted by progress and drawn as NCollectGroupGui rows, and the selected record's description,
 * rewards and claim button are shown beside it. Rows reach the dialog through sm_Instance and
 * report a click through SeleteCollectData. UpdateGui first lets NUserInstance and
 * NCollectionInven request their data and returns early when either sends a request, so the list
 * is rebuilt only on a later call with no request sent. OnClick_Take checks the claim rules again
 * and starts the clear request on the session.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NCollectionDlg : NGuiBase
{
    // Static ---------------------------------
    public static NCollectionDlg sm_Instance = null;
    // ------------------------------------------

    public UIScrollView m_Scroll;
    public UITable m_Table;
    public GameObject m_CollectPrefab;
    public UILabel m_SeleteDesc;

    public UIButton m_BtnReward;
    public UILabel m_LbReward;
    public UITable m_RewardTable;
    /// <summary>
    /// Reward slot objects. Each needs both an item and a card display component, and Start wraps
    /// the usable ones in RewardGO entries in array order.
    /// </summary>
    public GameObject[] m_Rewards;
    public UIToggle[] m_Toggles;

    // Product
    public class RewardGO
    {
        public GameObject go;
        public NUpdateItemInfo item;
        public NUpdateCardInstInfo card;
    }

    /// <summary>
    /// Tab categories. The value is the toggle index, and UpdateGui lists records whose category
    /// number is this index plus one, so toggle 0 (C1) shows category 1.
    /// </summary>
    private enum CollectCategory
    {
        None = -1,
        C1 = 0,
        C2,
        C3,
        Max,
    }
    List<RewardGO> m_RewardGOs = new List<RewardGO>();
    CollectCategory m_Category = CollectCategory.None;
    private int CatergoryIndex{get{return (int)m_Category;}}
    /// <summary>
    /// Key of the selected collection record: -1 until a row is chosen, and 0 when
    /// SeleteCollectData is given null.
    /// </summary>
    protected int m_SeletedDataKey = -1;

    // Init
    protected void Awake()
    {
        // singleton by instance
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();

        if(m_Rewards != null)
        {
            for(int i = 0; i < m_Rewards.Length ; i++)
            {
                if(m_Rewards[i] == null) continue;
                NUpdateItemInfo item = m_Rewards[i].GetComponent<NUpdateItemInfo>();
                NUpdateCardInstInfo card = m_Rewards[i].GetComponent<NUpdateCardInstInfo>();
                // Slots missing either component are hidden and left out of m_RewardGOs, so
                // UpdateReward never fills them.
                if(item == null ||card == null)
                {
                    m_Rewards[i].SetActive(false);
                    continue;
                }

                RewardGO go = new RewardGO();
                go.go = m_Rewards[i];
                go.item = item;
                go.card = card;
                m_RewardGOs.Add(go);
            }
        }

        int category = 0;
        // Only the first tab is switched on here; m_Category stays None until OnChage_Toggle
        // receives a switched-on toggle.
        if(m_Toggles != null && category < m_Toggles.Length && m_Toggles[category] != null)
        {
            m_Toggles[category].value = true;
        }

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.ItemBook);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // singleton
        sm_Instance = null;
    }

    public void UpdateGui(bool RefeshSeleteData = false)
    {
        if(NDataManager.sm_Instance == null) return;
        if(m_Table == null || m_CollectPrefab == null) return;

        // Each request call returns true when it sends, and the method then stops.
        // NCollectionInven sends only while its Dirty flag is set and clears that flag, so a
        // following call goes on to draw.
        if(NUserInstance.sm_Instance != null)
        {
            // Agent
            if(NUserInstance.sm_Instance.RequestExistedCardList(false))
            {
                // result recv next frame
                return;
            }
        }

        if(NCollectionInven.sm_Instance != null)
        {
            // Agent
            if(NCollectionInven.sm_Instance.RequestCollectInfo(false))
            {
                // result recv next frame
                return;
            }
        }

        // Active remove
        NGuiBase.UnActiveChild(m_Table.transform);

        // None is -1, so before any tab is chosen this is 0 and matches only records with category
        // 0.
        int selected_catergory = CatergoryIndex +1;

        // Filter
        List<NCollectData> data_list = new List<NCollectData>();
        Dictionary<int, NCollectData> collect_list = NDataManager.sm_Instance.DATA_COLLECT_MAP;
        foreach (KeyValuePair<int, NCollectData> item in collect_list)
        {
            if (selected_catergory != item.Value.m_Catergory) continue;
            data_list.Add(item.Value);
        }

        // Sort
        data_list.Sort(delegate(NCollectData s1, NCollectData s2) {
            float p1v = NCollectionInven.ProgressValue(s1);
            float p2v = NCollectionInven.ProgressValue(s2);
            if(p1v > p2v) return -1;
            else if(p1v < p2v) return 1;
            return 0;
        });

        // Fill
        for (int i = 0; i < data_list.Count; i++)
        {
            NCollectData collect = data_list[i];
            if (collect == null) continue;

            // Rows hidden above are reused before a new prefab instance is added under the table.
            GameObject go = NGuiBase.GetUnActiveChild<NCollectGroupGui>(m_Table.transform);
            if (go == null)
            {
                go = NGuiBase.AddChild(m_Table.gameObject, m_CollectPrefab, false);
            }

            if (go == null) continue;

			if(m_Scroll != null)
			{
				// Points the row's drag handler at this scroll view so dragging a row scrolls the
				// list.
				UIDragScrollView drag_view = go.GetComponent<UIDragScrollView>();
				if(drag_view != null) drag_view.scrollView = m_Scroll;
			}

            NCollectGroupGui group_gui = go.GetComponent<NCollectGroupGui>();
            if (group_gui != null) group_gui.Set(collect);
        }

		// Reset
		m_Table.Reposition();
		if(m_Scroll != null)
		{
			m_Scroll.ResetPosition();
		}

        // Tab changes pass true so the most complete record of the new list becomes selected.
        // Otherwise the earlier key is kept, and if its row is no longer shown, no row toggle is
        // set.
        if(RefeshSeleteData)
        {
            // 첫번째를 강제선택
            if ((data_list.Count > 0) && (data_list[0] != null))
            {
                m_SeletedDataKey = data_list[0].m_Index;
            }
        }

        // Slt
        UpdateSelete();
    }
	public void UpdateGui_Datakey(int data_key)
	{
		// Redraws only the row with this key, without re-filtering or re-sorting, then refreshes
		// the selection panel.
		NCollectGroupGui group_gui = FindNCollectGroupGui(data_key);
		if(group_gui != null)
		{
            group_gui.UpdateGui();
		}
        // Slt
        UpdateSelete();
	}
    public void UpdateSelete()
    {
        // Reward Active false
        if(m_RewardGOs != null)
        {
            // Every reward slot is hidden first, and UpdateReward switches back on only as many as
            // the selected reward uses, so slots from an earlier selection don't linger.
            for(int i = 0; i < m_RewardGOs.Count; i++)
            {
                if(m_RewardGOs[i] == null || m_RewardGOs[i].go == null) continue;
                m_RewardGOs[i].go.SetActive(false);
            }
        }

        // FindNCollectGroupGui looks only at active rows, so a key from another tab finds nothing
        // here.
        NCollectGroupGui group_gui = FindNCollectGroupGui(m_SeletedDataKey);
        if(group_gui != null && group_gui.m_TgSelected != null)
        {
            group_gui.m_TgSelected.value = true;
        }

        string sDesc = string.Empty;
        NCollectData collectData = null;
        if(NDataManager.sm_Instance != null)
        {
            collectData = NDataManager.sm_Instance.FindCollectData(m_SeletedDataKey);
        }
        // With no record found, the description is cleared and the reward slots stay hidden.
        if (collectData != null)
        {
            sDesc = NUtil.Localize(collectData.m_DescNS);

            // Reward
            NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(collectData.m_RewardID);
            UpdateReward(rewardData);
        }

        if(m_RewardTable != null)
        {
            m_RewardTable.Reposition();
        }

        if (m_SeleteDesc != null)
        {
            m_SeleteDesc.text = sDesc;
        }

        UpdateTakeButton();
    }
    protected void UpdateReward(NRewardData rewardData)
    {
        if(rewardData == null) return;
        if(m_RewardGOs == null) return;

        NCardData cardData = null;
        NItemData itemData = null;
        // itemData and cardData are declared outside the loop and reset for each reward. Item
        // data is checked before card data.
        int iCount = 1;

        // reward_pos moves to the next slot only when one is taken, so a null reward uses up no
        // slot. Rewards beyond the slot count are left undrawn.
        int reward_pos = 0;
        for (int i = 0; i < rewardData.m_Rewards.Count; i++)
        {
            NRewardData.NRewardBase reward = rewardData.m_Rewards[i];
            if (reward == null) continue;
            itemData = null;
            cardData = null;

            // Item and card rewards show the first entry of their list. Currency repositories are
            // drawn as item data from NConstants.GetWealthData. Any other repository leaves both
            // null, and the slot is drawn empty.
            switch (reward.Reposit)
            {
                case NRewardReposit.ItemInven:
                    {
                        NItemData[] items = reward.GetItems();
                        if (items != null && items.Length > 0) itemData = items[0];
                    }

                    break;
                case NRewardReposit.CardInven:
                    {
                        NCardData[] cards = reward.GetCards();
                        if (cards != null && cards.Length > 0) cardData = cards[0];
                    }
                    break;
                case NRewardReposit.GoldInven:
                case NRewardReposit.RubyInven:
                case NRewardReposit.FlagInven:
                case NRewardReposit.CrystalInven:
                case NRewardReposit.DiamondInven:
                case NRewardReposit.HonorInven:
                case NRewardReposit.ScalesInven:
                    itemData = NConstants.GetWealthData(reward.Reposit);
                    break;
            }

            // The slot shows the reward's minimum count.
            iCount = reward.GetCount(NRewardData.NRewardBase.CountType.Min);

            if (reward_pos >= m_RewardGOs.Count) continue;
            if (m_RewardGOs[reward_pos] == null) continue;
            RewardGO rewardgo = m_RewardGOs[reward_pos]; reward_pos++;

            if(rewardgo.go != null) rewardgo.go.SetActive(true);

            // Each slot holds both displays, so the one that doesn't match the reward is reset and
            // disabled and no earlier value stays visible.
            if (itemData != null)
            {
                if (rewardgo.card)
                {
                    rewardgo.card.InitCardInfo();
                    rewardgo.card.enabled = false;
                }
                if (rewardgo.item)
                {
                    NItemInstance itemInst = new NItemInstance(itemData);
                    itemInst.m_ItemCount = iCount;
                        
                    // Crystal, gold and ruby show only the count, lottery tickets show only their
                    // name, and any other item shows name and count.
                    switch(itemInst.GetItemType())
                    {
                        case NItemType.Crystal:
                        case NItemType.Gold:
                        case NItemType.Ruby:
                            rewardgo.item.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                            break;
                        case NItemType.PeriodCardLottery:
                        case NItemType.PeriodItemLottery:
                        case NItemType.HighCardLottery:
                        case NItemType.HighItemLottery:
                        case NItemType.NorCardLottery:
                        case NItemType.NorItemLottery:
                            rewardgo.item.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                            break;
                        default:
                            rewardgo.item.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
                            break;
                    }

                    rewardgo.item.enabled = true;
                    rewardgo.item.m_bTextValue = true;
                    rewardgo.item.Item_Inst = itemInst;
                }
            }
            else if(cardData != null)
            {
                if (rewardgo.item != null)
                {
                    rewardgo.item.InitItemInfo();
                    rewardgo.item.enabled = false;
                }
                if (rewardgo.card != null)
                {
                    rewardgo.card.enabled = true;
                    rewardgo.card.Card_Data = cardData;
                }
            }
            else
            {
                if (rewardgo.item != null)
                {
                    rewardgo.item.InitItemInfo();
                    rewardgo.item.enabled = false;
                }
                if (rewardgo.card != null)
                {
                    rewardgo.card.InitCardInfo();
                    rewardgo.card.enabled = false;
                }
            }
        }
    }
    protected void UpdateTakeButton()
    {
        // Btn
        if(m_BtnReward != null)
        {
            // 보상표시만 담당하고, 선택표시는 콜백에서
            bool bActive = false;
            // The button is enabled only while the selected collection is claimable, but the label
            // reflects only whether it has been taken. An unmet collection therefore reads as not
            // yet taken, with a disabled button.
            if (NCollectionInven.sm_Instance != null)
            {
                bActive = NCollectionInven.sm_Instance.IsPossibleTake(m_SeletedDataKey);
            }
            m_BtnReward.isEnabled = bActive;
        }
        // Label
        if(m_LbReward != null)
        {
            bool bTake = false;
            if (NCollectionInven.sm_Instance != null)
            {
                bTake = NCollectionInven.sm_Instance.IsTake(m_SeletedDataKey);
            }

            m_LbReward.text = (bTake) ? NUtil.Localize("TagRewardAlreadyTake") : NUtil.Localize("TagRewardTake");
        }
    }

    // Find
    private NCollectGroupGui FindNCollectGroupGui(int data_key)
    {
        if(m_Table == null) return null;
        for(int i = 0; i < m_Table.transform.childCount ; i++)
        {
            Transform child = m_Table.transform.GetChild(i);
            // Inactive children are rows hidden by UpdateGui and may still hold old data, so they
            // are skipped.
            if(child == null || child.gameObject.active == false) continue;
            NCollectGroupGui group_gui = child.GetComponent<NCollectGroupGui>();
            if(group_gui != null && group_gui.Data != null && group_gui.Data.m_Index == data_key)
            {
                return group_gui;
            }
        }
        return null;
    }

    public void SeleteCollectData(NCollectData data)
    {
        m_SeletedDataKey = 0;
        if (data != null)
        {
            m_SeletedDataKey = data.m_Index;
        }

        UpdateSelete();
    }

    public void OnChage_Toggle(int index)
    {
        if(m_Toggles == null) return;
        if(index >= m_Toggles.Length || m_Toggles[index] == null) return;

        // Calls for a toggle that is off are ignored, and picking the current category again does
        // nothing, so the list is rebuilt and its first record selected only on a real tab change.
        if(m_Toggles[index].value == false) return;

        // The toggle index is cast directly: toggle 0 is C1, 1 is C2 and 2 is C3.
        CollectCategory category = (CollectCategory)index;
        if(m_Category == category) return;

        m_Category = category;
        UpdateGui(true);
    }
    public void OnClick_Take()
    {
        // Refesh
        bool bPossible = false;
        // The claim rules are checked again here rather than relying on the button's enabled
        // state.
        if (NCollectionInven.sm_Instance != null)
        {
            bPossible = NCollectionInven.sm_Instance.IsPossibleTake(m_SeletedDataKey);
        }

        if (bPossible == false) return;

        NCollectData collectData = NDataManager.sm_Instance.FindCollectData(m_SeletedDataKey);
        if (NDataManager.sm_Instance != null)
        {
            collectData = NDataManager.sm_Instance.FindCollectData(m_SeletedDataKey);
        }
        if (collectData == null) return;

        NTroopsNo troopsno = NTroopsNo.TroopsNo_None;
        if(NCardTroopInven.sm_Instance)
        {
            troopsno = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        }
        // A selected troop is required because its number is sent with the clear request; without
        // one, nothing is sent.
        if (troopsno == NTroopsNo.TroopsNo_None) return;

        // 콜렉션 완료!! 요청
        if(NSession.sm_Session != null)
        {
            // The request runs as a coroutine on the session object, and the local taken list is
            // not changed here.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CollectionClear(Convert.ToUInt32(collectData.m_Index), collectData.m_CollectType, troopsno));
        }
    }
}

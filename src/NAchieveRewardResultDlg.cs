/*
 * Shows the rewards of an achievement claim as a grid of rows, plus a message line built from
 * localized strings. UpdateGui takes a list of NetRewardData, sums currency rewards per repository
 * and merges stackable items by index. It then emits rows in a fixed order: non-stackable items
 * and cards as they are met, merged stackable items next, and currencies last. Both AddGui
 * overloads reuse an inactive grid child found by GetUnActiveChild and instantiate m_Child only
 * when none is returned. The static sm_Instance is set in Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NAchieveRewardResultDlg : NGuiBase {
    public static NAchieveRewardResultDlg sm_Instance = null;

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public GameObject m_Child;
    public UILabel m_Message;

    #region -Behaviour-
    protected void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    #endregion
    #region -Function-
    /// <summary>
    /// The text is built from up to three localized lines joined by newlines. The direct-post
    /// notice comes first when isRewardPost is set, the full-inventory notice follows when
    /// isExceeding is set, and the touch-screen prompt always comes last. With both flags false,
    /// only the prompt appears; with both true, there are three lines. Each join checks for an
    /// empty message first, so no leading newline is produced.
    /// </summary>
    public void UpdateMessage(bool isExceeding, bool isRewardPost) {
        string message = string.Empty;
        if (isRewardPost) message = NUtil.Localize("Message_Achievement_Get_DirectPost");

        if (isExceeding) {
            string message2 = NUtil.Localize("Message_Goods_FullErr_MailAll");
            message = string.IsNullOrEmpty(message) ? message2 : string.Format("{0}\n{1}", message, message2);
        }

        string message3 = NUtil.Localize("Touch_Screen");
        message = string.IsNullOrEmpty(message) ? message3 : string.Format("{0}\n{1}", message, message3);
        if (null != m_Message) m_Message.text = message;
    }

    public void UpdateGui(List<NetRewardData> datas) {
        // A missing grid or template returns before anything is touched. A null datas returns only
        // after UnActiveChild has already run on the grid.
        if (null == m_Grid || null == m_Child) return;
        UnActiveChild(m_Grid);
        if (null == datas) return;

        #region -WealthData-
        // These hold per-currency totals. UInt32 addition is unchecked unless the build enables
        // checked arithmetic, so very large sums wrap around.
        UInt32 gold = 0;
        UInt32 ruby = 0;
        UInt32 flag = 0;
        UInt32 crystal = 0;
        UInt32 diamond = 0;
        UInt32 honor = 0;
        UInt32 scales = 0;
        #endregion
        // Stackable items are collected here so that several rewards with the same index become
        // one row with a summed count.
        List<RewardItemDataInfo> itemdatas = new List<RewardItemDataInfo>();

        foreach (NetRewardData data in datas) {
            switch (data.RewardReposit) {
                #region -WealthData-
                case NRewardReposit.GoldInven:
                    gold += data.RewardCount;
                    break;
                case NRewardReposit.RubyInven:
                    ruby += data.RewardCount;
                    break;
                case NRewardReposit.FlagInven:
                    flag += data.RewardCount;
                    break;
                case NRewardReposit.CrystalInven:
                    crystal += data.RewardCount;
                    break;
                case NRewardReposit.DiamondInven:
                    diamond += data.RewardCount;
                    break;
                case NRewardReposit.HonorInven:
                    honor += data.RewardCount;
                    break;
                case NRewardReposit.ScalesInven:
                    scales += data.RewardCount;
                    break;
                #endregion
                case NRewardReposit.ItemInven:     // 아이템 보상
                    NItemData _item = null;
                    if (null != NDataManager.sm_Instance)
                        _item = NDataManager.sm_Instance.FindItemData(data.RewardIndex);
                    // An item that NDataManager cannot find, or any item when NDataManager is
                    // absent, produces no row.
                    if (null != _item) {
                        if (_item.IsCountItem()) {
                            // 카운팅 아이템은 중복된것들 처리한다.
                            var findItem = itemdatas.Find(s => s.itemIndex == data.RewardIndex);
                            if (findItem != null) {
                                findItem.itemCount += data.RewardCount;
                            } else {
                                RewardItemDataInfo newItem = new RewardItemDataInfo();
                                newItem.itemIndex = data.RewardIndex;
                                newItem.itemCount = data.RewardCount;
                                itemdatas.Add(newItem);
                            }
                        } else {
                            // Non-stackable items get a row at once, in arrival order. Their row
                            // shows an amount of 1 unless the item is a wealth item.
                            AddGui(_item, data.RewardCount);
                        }
                    }
                    break;
                case NRewardReposit.CardInven:     // 카드 보상
                    NCardData _card = null;
                    if (null != NDataManager.sm_Instance)
                        _card = NDataManager.sm_Instance.FindCardData(data.RewardIndex);
                    // Cards are never merged, so each card reward gets its own row.
                    if (null != _card) AddGui(_card, data.RewardCount);
                    break;
                default:
                    break;
            }
        }

        // Merged stackable items are looked up again by index and added after all the per-reward
        // rows.
        if (itemdatas.Count > 0) {
            foreach (var itemData in itemdatas) {
                if (itemData != null) {
                    NItemData _item = null;
                    if (null != NDataManager.sm_Instance)
                        _item = NDataManager.sm_Instance.FindItemData(itemData.itemIndex);
                    if (null != _item) {
                        AddGui(_item, itemData.itemCount);
                    }
                }
            }
        }

        // Currency rows follow in this fixed order whatever their order in datas, and a currency
        // with a zero total gets no row. GetWealthData supplies an NItemData for the repository,
        // so the item overload can render it.
        if (ruby > 0) AddGui(NConstants.GetWealthData(NRewardReposit.RubyInven), ruby);
        if (diamond > 0) AddGui(NConstants.GetWealthData(NRewardReposit.DiamondInven), diamond);
        if (crystal > 0) AddGui(NConstants.GetWealthData(NRewardReposit.CrystalInven), crystal);
        if (gold > 0) AddGui(NConstants.GetWealthData(NRewardReposit.GoldInven), gold);
        if (flag > 0) AddGui(NConstants.GetWealthData(NRewardReposit.FlagInven), flag);
        if (honor > 0) AddGui(NConstants.GetWealthData(NRewardReposit.HonorInven), honor);
        if (scales > 0) AddGui(NConstants.GetWealthData(NRewardReposit.ScalesInven), scales);

        // The grid lays out the rows now active, then the scroll view is reset to its start.
        m_Grid.Reposition();
        if (null != m_ScrollView)
            m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Fills one row for an item: it binds the item to NUpdateItemInfo, writes the label from the
    /// localized format with the item name and an amount, and re-lays out the row's table.
    /// Components are found with GetComponentInChildren, so the first match in the row's hierarchy
    /// is used.
    /// </summary>
    private void AddGui(NItemData item_data, UInt32 count) {
        if (null == item_data || null == m_Grid) return;

        var go = GetUnActiveChild<UITable>(m_Grid.transform);
        if (null == go) go = AddChild(m_Grid.gameObject, m_Child);
        go.SetActive(true);

        NUpdateItemInfo node_info = go.GetComponentInChildren<NUpdateItemInfo>();
        UILabel node_name = go.GetComponentInChildren<UILabel>();
        UITable node_table = go.GetComponentInChildren<UITable>();

        if (null != node_info)
            node_info.Item_Data = item_data;
        if (null != node_name) {
            string str_name = string.Empty;
            string desc = string.Empty;
            // Stackable and wealth items show the count formatted by NUtil.GetMoneyString; every
            // other item always shows 1.
            var addMoney = item_data.IsCountItem() || item_data.IsWealthItem();
            if (addMoney) {
                desc = string.Format(NUtil.Localize("Fomat_Post_002"), item_data.GetItemNameNS(), NUtil.GetMoneyString(count.ToString()));
            } else {
                desc = string.Format(NUtil.Localize("Fomat_Post_002"), item_data.GetItemNameNS(), "1");
            }
            node_name.text = desc;
        }
            
        if (null != node_table)
            node_table.Reposition();
    }

    /// <summary>
    /// This is the card counterpart of the item row: it binds the card to NUpdateCardInstInfo and
    /// shows only the card name as the label.
    /// </summary>
    private void AddGui(NCardData card_data, UInt32 count) {
        if (null == card_data || null == m_Grid) return;

        var go = GetUnActiveChild<UITable>(m_Grid.transform);
        if (null == go) go = AddChild(m_Grid.gameObject, m_Child);
        go.SetActive(true);

        NUpdateCardInstInfo node_info = go.GetComponentInChildren<NUpdateCardInstInfo>();
        UILabel node_name = go.GetComponentInChildren<UILabel>();
        UITable node_table = go.GetComponentInChildren<UITable>();

        if (null != node_info)
            node_info.Card_Data = card_data;
        if (null != node_name) {
            string str_name = string.Empty;
            string desc = string.Empty;
            desc = card_data.GetCardNameNS();
            node_name.text = desc;
        }

        if (null != node_table)
            node_table.Reposition();
    }
    #endregion
    /// <summary>
    /// Accumulates one stackable item: its reward index and the running total of its counts.
    /// </summary>
    private class RewardItemDataInfo {
        public UInt32 itemIndex;
        public UInt32 itemCount;
    }
}

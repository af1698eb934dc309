/*
 * Shows one reward tier of the ruby charge bonus list. Init stores the tier index, the event info
 * and the needed amount, then fills the title label and the reward widgets, and picks a button.
 * UpdateGui can be called later with new event info to refresh the buttons. The event's UserData1
 * is compared with the needed amount to choose between the charge button and the get button. The
 * tier's claim state comes from one of UserData2 to UserData11, chosen by the index. Get starts a
 * server coroutine for this tier, and charge sends the player to the shop.
 */
using UnityEngine;

public class NEventChargeBonusItem : MonoBehaviour
{
    public UILabel m_TxName = null;

    public UIButton m_BtnCharge = null;
    public UIButton m_BtnGet = null;

    public NUpdateItemInfo m_RewardItem = null;
    public NUpdateCardInstInfo m_RewardCard = null;

    /// <summary>
    /// Stays -1 until Init runs. With -1, GetRewardState matches no case and returns 0, which reads
    /// as unclaimed.
    /// </summary>
    int m_Index = -1;
    public int Index { get { return m_Index; } }
    NetEventInfo m_EventInfo = null;

    /// <summary>
    /// Threshold compared against the event's UserData1, and also sent as the tier parameter when
    /// the reward is claimed.
    /// </summary>
    int m_NeedCount = 0;

    void Start()
    {

    }

    /// <summary>
    /// index selects the claim-state field: 0 to 9 map to UserData2 to UserData11. rewardItem is a
    /// reward data key. If no reward data is found for it, the reward widgets are left as they
    /// were.
    /// </summary>
    public void Init(int index, NetEventInfo eventInfo, int needCount, int rewardItem)
    {
        m_Index = index;
        m_EventInfo = eventInfo;
        m_NeedCount = needCount;

        if (m_TxName != null)
        {
            // The title shows the needed amount.
            m_TxName.text = string.Format("{0} 루비 충전에 도달", needCount);
        }

        if (NDataManager.sm_Instance != null)
        {
            NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(rewardItem);
            if (rewardData != null)
            {
                UpdateReward(rewardData);
            }
        }

        if (m_BtnCharge != null)
        {
            m_BtnCharge.gameObject.SetActive(false);
        }
        if (m_BtnGet != null)
        {
            m_BtnGet.gameObject.SetActive(false);
        }

        // Reads eventInfo right away, so this call expects Init to be given non-null event info.
        int rewardState = GetRewardState(m_EventInfo);
        UpdateRewardState(rewardState);
    }
    /// <summary>
    /// When event info exists, exactly one button ends up visible. Get shows when UserData1 has
    /// reached m_NeedCount, and charge shows otherwise. Example: need 100, UserData1 150 and state
    /// 1 gives a get button that is visible but greyed out.
    /// </summary>
    void UpdateRewardState(int rewardState)
    {
        if (m_EventInfo != null)
        {
            if (m_BtnCharge != null)
            {
                m_BtnCharge.gameObject.SetActive(false);
            }
            if (m_BtnGet != null)
            {
                m_BtnGet.gameObject.SetActive(false);
            }

            if (m_EventInfo.UserData1 >= m_NeedCount)
            {
                if (m_BtnGet != null)
                {
                    m_BtnGet.gameObject.SetActive(true);

                    // A state of zero or less counts as unclaimed and leaves get clickable. Any
                    // positive state disables it.
                    if (rewardState <= 0)
                    {
                        m_BtnGet.enabled = true;
                        m_BtnGet.SetState(UIButtonColor.State.Normal, true);
                    }
                    else
                    {
                        m_BtnGet.enabled = false;
                        m_BtnGet.SetState(UIButtonColor.State.Disabled, true);
                    }
                }
            }
            else
            {
                if (m_BtnCharge != null)
                {
                    m_BtnCharge.gameObject.SetActive(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Maps the tier index to its claim field. An index outside 0 to 9 falls through and returns 0.
    /// </summary>
    int GetRewardState(NetEventInfo eventInfo)
    {
        int result = 0;

        switch (m_Index)
        {
            case 0: result = eventInfo.UserData2; break;
            case 1: result = eventInfo.UserData3; break;
            case 2: result = eventInfo.UserData4; break;
            case 3: result = eventInfo.UserData5; break;
            case 4: result = eventInfo.UserData6; break;
            case 5: result = eventInfo.UserData7; break;
            case 6: result = eventInfo.UserData8; break;
            case 7: result = eventInfo.UserData9; break;
            case 8: result = eventInfo.UserData10; break;
            case 9: result = eventInfo.UserData11; break;
        }

        return result;
    }
    /// <summary>
    /// Refreshes only the buttons. The title and reward display set in Init stay unchanged.
    /// </summary>
    public void UpdateGui(NetEventInfo eventInfo)
    {
        m_EventInfo = eventInfo;
        if (m_EventInfo != null)
        {
            int rewardState = GetRewardState(m_EventInfo);
            UpdateRewardState(rewardState);
        }
    }

    /// <summary>
    /// Picks a single reward to display. A positive representative item index wins, and its count
    /// stays 1. Otherwise the first entry of the reward list is used.
    /// </summary>
    protected void UpdateReward(NRewardData rewardData)
    {
        if (rewardData == null)
            return;

        NCardData rewardCard = null;    //카드
        NItemData rewardItem = null;    //아이템
        int rewardCount = 1;            //보상수량

        if (rewardData.m_RepresentativeItemIndex > 0)
        {
            rewardItem = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
        }
        else
        {
            // Only the first reward entry is displayed. Any further entries are not shown in this
            // row.
            NRewardData.NRewardBase rewards = null;
            {
                if (rewardData.m_Rewards.Count > 0) {
					rewards = rewardData.m_Rewards [0];
				}

                if (rewards != null)
                {
                    switch (rewards.Reposit)
                    {
                        case NRewardReposit.ItemInven:
                            {
                                NItemData[] items = rewards.GetItems();
                                if (items != null && items.Length > 0)
                                {
                                    rewardItem = items[0];
                                }
                            }
                            break;
                        case NRewardReposit.CardInven:
                            {
                                NCardData[] cards = rewards.GetCards();
                                if (cards != null && cards.Length > 0)
                                {
                                    rewardCard = cards[0];
                                }
                            }
                            break;
                        // Currency repositories are turned into item data through GetWealthData,
                        // so they display like ordinary items.
                        case NRewardReposit.GoldInven:
                        case NRewardReposit.RubyInven:
                        case NRewardReposit.FlagInven:
                        case NRewardReposit.CrystalInven:
                        case NRewardReposit.DiamondInven:
                        case NRewardReposit.HonorInven:
						case NRewardReposit.ScalesInven:
                            {
                                rewardItem = NConstants.GetWealthData(rewards.Reposit);
                            }
                            break;
                    }

                    // The minimum count of the entry is what the row shows.
                    rewardCount = rewards.GetCount(NRewardData.NRewardBase.CountType.Min);
                }
            }
        }

        // An item takes precedence over a card. The other widget is cleared and disabled so that
        // only one reward shows.
        if (rewardItem != null)
        {
            if (m_RewardCard)
            {
                m_RewardCard.InitCardInfo();
                m_RewardCard.enabled = false;
            }

            if (m_RewardItem)
            {
                NItemInstance itemInst = new NItemInstance(rewardItem);
                itemInst.m_ItemCount = rewardCount;

                NItemType itemType = itemInst.GetItemType();
                // Crystal, gold and ruby show only the count, the listed lottery types show only
                // the name, and every other type shows the name and the count.
                switch (itemType)
                {
                    case NItemType.Crystal:
                    case NItemType.Gold:
                    case NItemType.Ruby:
                        m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                        break;
                    case NItemType.PeriodCardLottery:
                    case NItemType.PeriodItemLottery:
                    case NItemType.HighCardLottery:
                    case NItemType.HighItemLottery:
                    case NItemType.NorCardLottery:
                    case NItemType.NorItemLottery:
                        m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                        break;
                    default:
                        m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
                        break;
                }

                m_RewardItem.enabled = true;
                m_RewardItem.m_bTextValue = true;
                m_RewardItem.Item_Inst = itemInst;
            }
        }
        else if (rewardCard != null)
        {
            if (m_RewardItem != null)
            {
                m_RewardItem.InitItemInfo();
                m_RewardItem.enabled = false;
            }

            if (m_RewardCard != null)
            {
                m_RewardCard.enabled = true;
                m_RewardCard.Card_Data = rewardCard;
            }
        }
        else
        {
            if (m_RewardItem != null)
            {
                m_RewardItem.InitItemInfo();
                m_RewardItem.enabled = false;
            }

            if (m_RewardCard != null)
            {
                m_RewardCard.InitCardInfo();
                m_RewardCard.enabled = false;
            }
        }
    }

    /// <summary>
    /// The shop page is set before the scene load so the shop opens on the jewel page. The scene
    /// only changes when both the session and the manager exist. The event dialog is closed in
    /// either case.
    /// </summary>
    public void OnClick_Charge()
    {
		if (NShopInven.sm_Instance != null)
		{
			NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Jewel;
		}
        if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }

        if (NEventDlg.sm_Instance != null)
        {
            NEventDlg.sm_Instance.OnClick_Close();
        }
    }

    /// <summary>
    /// Sends the event number and this tier's needed amount. The buttons are not changed here.
    /// </summary>
    public void OnClick_Get()
    {
        if (m_EventInfo == null)
            return;

        NSession.sm_Session.StartCoroutine(
            NSession.sm_Session.Process_GameEventClear(
			   NEventType.RubyChargeBonus, (int)m_EventInfo.eventNum, m_NeedCount));
    }
}

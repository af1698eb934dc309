/*
 * Renders one attendance reward cell: reward icons, a claim button, and complete or missed
 * markers. UpdateGui first hides the markers and button and resets the offset node. For the
 * seven-day event attendance, it then compares the step day with the user's attendance progress to
 * choose the state. Finally it fills the card and item slots from the step's reward list. The
 * progress record found along the way is cached, and OnClick_Get sends its index to the server as
 * an attendance check.
 */
using System.Collections.Generic;

using UnityEngine;

public class NPackage7DayRewardGui : MonoBehaviour
{
    public UIGrid m_Grid;
    public GameObject m_ObjComplete;
    public GameObject m_ObjFail;
    public UIButton m_BtnGet;

    /// <summary>
    /// This node moves to m_GetPos while the claim button shows, and back to m_DefaultPos on each
    /// UpdateGui.
    /// </summary>
    public GameObject m_ObjPos;
    public Vector3 m_GetPos;
    public Vector3 m_DefaultPos;

    /// <summary>
    /// Anchor whose world position the dialog's selection effect moves to when this cell is the
    /// current day.
    /// </summary>
    public GameObject m_PosFx = null;

    /// <summary>
    /// Progress record cached by the last UpdateRewardFree. OnClick_Get does nothing while it is
    /// null.
    /// </summary>
    NetAttendenceInfo m_NetAttendenceInfo = null;

    /// <summary>
    /// Card and item slots are parallel by index: reward i uses entry i of each list. Rewards past
    /// a list's length get no slot in that list.
    /// </summary>
    public List<NUpdateCardInstInfo> m_RewardCardList = new List<NUpdateCardInstInfo>();
    public List<NUpdateItemInfo> m_RewardItemList = new List<NUpdateItemInfo>();

    /// <summary>
    /// Shows exactly one of the two markers. Either marker may be unassigned.
    /// </summary>
    private void SetComplete(bool complete)
    {
        if (m_ObjComplete != null)
        {
            m_ObjComplete.SetActive(complete);
        }

        if (m_ObjFail != null)
        {
            m_ObjFail.SetActive(!complete);
        }
    }

    /// <summary>
    /// There are three cases against the user's current day. If the step day equals it, the cell is
    /// today: claimable until TodayRewarded, complete afterwards. An earlier step day is a past
    /// day, resolved from the check list. A later step day keeps everything hidden. With no
    /// progress record, nothing is shown.
    /// </summary>
    private void UpdateRewardFree(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        m_NetAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo(AttendanceIndex);
        if (m_NetAttendenceInfo != null)
        {
            if (stepData.m_Day == m_NetAttendenceInfo.Day)
            {
                if (m_PosFx != null && AttendanceIndex == NShopPackageInven.ATTENDENCE_7DAY_EVENT) // 무료 7일
                    NPackage7DayDlg.sm_Instance.SetSelectFx(m_PosFx.transform.position);

                if (!m_NetAttendenceInfo.TodayRewarded)
                {
                    if (m_BtnGet != null)
                    {
                        m_BtnGet.gameObject.SetActive(true);
                    }

                    if (m_ObjPos != null)
                        m_ObjPos.transform.localPosition = m_GetPos;
                }
                else
                {
                    if (m_ObjComplete != null)
                    {
                        m_ObjComplete.SetActive(true);
                    }
                }
            }
            else
            {
                if (stepData.m_Day < m_NetAttendenceInfo.Day)
                {
                    // Every check entry for this attendance marks the day missed, until an entry
                    // with the same day marks it complete and ends the scan. For example, on day 3
                    // with entries for days 1 and 2, step 2 ends complete; with only a day-1
                    // entry, it ends missed. If there is no entry for this attendance, neither
                    // marker shows.
                    foreach (NetAttendenceCheckInfo checkInfo in NUserInstance.sm_Instance.m_AttendenceCheckList)
                    {
                        if (AttendanceIndex == checkInfo.AttendenceIndex)
                        {
                            SetComplete(false);
                            if (stepData.m_Day == checkInfo.Day)
                            {
                                SetComplete(true);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    private void UpdateRewardRuby(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        m_NetAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo(AttendanceIndex);
        if (m_NetAttendenceInfo != null)
        {
            if (stepData.m_Day <= m_NetAttendenceInfo.Day)
            {
                bool bAttendenceCheckInfo = false;
                foreach (NetAttendenceCheckInfo checkInfo in NUserInstance.sm_Instance.m_AttendenceCheckList)
                {
                    if (AttendanceIndex == checkInfo.AttendenceIndex)
                    {
                        bAttendenceCheckInfo = false;

                        if (stepData.m_Day == checkInfo.Day)
                        {
                            bAttendenceCheckInfo = true;
                            SetComplete(true);
                            break;
                        }
                    }
                }
                if (stepData.m_Day == m_NetAttendenceInfo.Attendence && m_PosFx != null)
                    NPackage7DayDlg.sm_Instance.SetSelectFx(m_PosFx.transform.position);

                if (!bAttendenceCheckInfo && stepData.m_Day == m_NetAttendenceInfo.Attendence && !m_NetAttendenceInfo.TodayRewarded)
                {
                    if (m_BtnGet != null)
                    {
                        m_BtnGet.gameObject.SetActive(true);
                    }

                    if (m_ObjPos != null)
                        m_ObjPos.transform.localPosition = m_GetPos;
                }
            }
        }
    }

    /// <summary>
    /// The visible state is reset first, so a reused cell never keeps the previous step's button or
    /// markers. A null step returns right after this reset, leaving the reward slots as they were.
    /// </summary>
    public void UpdateGui(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        if (m_ObjComplete != null)
            m_ObjComplete.SetActive(false);

        if (m_ObjFail != null)
            m_ObjFail.SetActive(false);

        if (m_BtnGet != null)
            m_BtnGet.gameObject.SetActive(false);

        if (stepData == null) return;

        if (m_ObjPos != null)
            m_ObjPos.transform.localPosition = m_DefaultPos;

        // Claim state is computed only for the seven-day event attendance. For any other index,
        // the cell shows rewards only.
        if (AttendanceIndex == NShopPackageInven.ATTENDENCE_7DAY_EVENT)
        {
            UpdateRewardFree(AttendanceIndex, stepData);
        }

        // Card slots start hidden. The loop below shows again only those that receive a card.
        foreach (NUpdateCardInstInfo cardInfoGui in m_RewardCardList)
        {
            if (cardInfoGui == null) continue;
            cardInfoGui.gameObject.SetActive(false);
        }

        NRewardData rewardData = stepData.m_RewardData;
        if (rewardData != null)
        {
            for (int i = 0; i < rewardData.m_Rewards.Count; ++i)
            {
                NRewardData.NRewardBase rewardItem = rewardData.m_Rewards[i];

                NCardData rewardCardData = null;
                NItemData rewardItemData = null;

                int count = 0;

                // By default, the item data is the wealth entry for the reward's repository and
                // the count is the reward's minimum count. The switch below replaces the item data
                // for item rewards and adds card data for card rewards.
                rewardItemData = NConstants.GetWealthData(rewardItem.Reposit);
                count = rewardItem.GetCount(NRewardData.NRewardBase.CountType.Min);

                switch (rewardItem.Reposit)
                {
                    case NRewardReposit.ItemInven:
                        // Only the first item is shown. If there is none, the default item data
                        // from above stays.
                        NItemData[] items = rewardItem.GetItems();
                        if (items != null && items.Length > 0)
                        {
                            rewardItemData = items[0];
                        }
                        break;
                    case NRewardReposit.CardInven:
                        // Only the first card is shown.
                        NCardData[] cards = rewardItem.GetCards();
                        if (cards != null && cards.Length > 0)
                        {
                            rewardCardData = cards[0];
                        }
                        break;
                    case NRewardReposit.GoldInven:
                    case NRewardReposit.RubyInven:
                    case NRewardReposit.FlagInven:
                    case NRewardReposit.CrystalInven:
                    case NRewardReposit.DiamondInven:
                    case NRewardReposit.HonorInven:
                    case NRewardReposit.ScalesInven:
                        // Currency repositories keep the wealth entry as their item data.
                        rewardItemData = NConstants.GetWealthData(rewardItem.Reposit);
                        break;
                    default:
                        break;
                }

                NUpdateCardInstInfo rewardCardInfoGui = null;
                NUpdateItemInfo rewardItemInfoGui = null;

                if (i < m_RewardCardList.Count)
                {
                    rewardCardInfoGui = m_RewardCardList[i];
                }

                if (i < m_RewardItemList.Count)
                {
                    rewardItemInfoGui = m_RewardItemList[i];
                }

                // Item data takes precedence: a card shows only when no item data was found. When
                // there is neither, both slots are reset and disabled.
                if (rewardItemData != null)
                {
                    // Unity's implicit bool test also treats a destroyed slot as absent here.
                    if (rewardCardInfoGui)
                    {
                        rewardCardInfoGui.InitCardInfo();
                        rewardCardInfoGui.enabled = false;
                    }

                    if (rewardItemInfoGui)
                    {
                        // A new item instance carries the reward count. For example, a minimum
                        // count of 500 for gold gives m_ItemCount 500, printed as a count.
                        NItemInstance itemInstance = new NItemInstance(rewardItemData);
                        itemInstance.m_ItemCount = count;

                        // Currencies print only the count, and lottery tickets and None print only
                        // the name. Other items print name and count only when the instance is a
                        // count item.
                        switch (itemInstance.GetItemType())
                        {
                            case NItemType.Crystal:
                            case NItemType.Flag:
                            case NItemType.Gold:
                            case NItemType.Ruby:
                            case NItemType.Diamond:
                            case NItemType.Honor:
                            case NItemType.Scales:
                                rewardItemInfoGui.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                                break;
                            case NItemType.HighCardLottery:
                            case NItemType.HighItemLottery:
                            case NItemType.NorCardLottery:
                            case NItemType.NorItemLottery:
                            case NItemType.ChoiceItemLottery:
                            case NItemType.ChoiceCardLottery:
                            case NItemType.PeriodChoiceCardLottery:
                            case NItemType.AttendChoiceCardLottery:
                            case NItemType.PeriodChoiceItemLottery:
                            case NItemType.PeriodCardLottery:
                            case NItemType.PeriodItemLottery:
                            case NItemType.None:
                                rewardItemInfoGui.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                                break;
                            default:
                                if (itemInstance.IsCountItem())
                                    rewardItemInfoGui.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
                                else
                                    rewardItemInfoGui.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                                break;
                        }

                        rewardItemInfoGui.gameObject.SetActive(true);
                        rewardItemInfoGui.enabled = true;
                        rewardItemInfoGui.Item_Inst = itemInstance;
                    }
                }
                else if (rewardCardData != null)
                {
                    if (rewardItemInfoGui != null)
                    {
                        rewardItemInfoGui.InitItemInfo();
                        rewardItemInfoGui.enabled = false;
                    }

                    if (rewardCardInfoGui != null)
                    {
                        rewardCardInfoGui.gameObject.SetActive(true);
                        rewardCardInfoGui.enabled = true;
                        rewardCardInfoGui.Card_Data = rewardCardData;
                    }
                }
                else
                {
                    if (rewardItemInfoGui != null)
                    {
                        rewardItemInfoGui.InitItemInfo();
                        rewardItemInfoGui.enabled = false;
                    }

                    if (rewardCardInfoGui != null)
                    {
                        rewardCardInfoGui.InitCardInfo();
                        rewardCardInfoGui.enabled = false;
                    }
                }
            }
        }

        if (m_Grid != null)
        {
            // Forces the grid to lay out now, so the slots shown or hidden above are packed.
            m_Grid.repositionNow = true;
            m_Grid.Reposition();
        }
    }

    public void OnClick_Get()
    {
        if (m_NetAttendenceInfo != null)
        {
            // The coroutine runs on this component, so it stops if this cell's object is destroyed
            // or deactivated before it finishes.
            StartCoroutine(NSession.sm_Session.Process_AttendenceCheck(m_NetAttendenceInfo.AttendenceIndex));
        }
    }
}

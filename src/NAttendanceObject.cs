/*
 * Draws one step of an attendance reward strip. Each time the object is enabled, it fetches the
 * user's attendance record for key 0 and the table entry for that record's index. It then reads
 * the step keyed by m_StepIndex to show the day number, a clear marker and the reward. Days
 * claimed before today are tinted. The reward appears in either the item widget or the card
 * widget, and the other widget is reset and disabled. SetClear is called separately to show the
 * clear object and replay its tweens from the start.
 */
using UnityEngine;

public class NAttendanceObject : MonoBehaviour
{
    /// <summary>
    /// Cast to ushort to key the step map. A value with no matching step leaves the whole display
    /// unchanged.
    /// </summary>
    public int m_StepIndex; // 1 ~ xx
    public Color m_ClearColor;
    public UILabel m_DayLabel;
    public GameObject m_ClearObject;

    // 카드 Item 출력에 필요한 객체들
    public NUpdateCardInstInfo m_RewardCard;
    public NUpdateItemInfo m_RewardItem;

    void Start()
    {
    }

    protected void OnEnable()
    {
        // Refreshing on every enable means re-activating the object after attendance changes
        // redraws it from current data.
        UpdateGui();
    }

    public void UpdateGui()
    {
        NetAttendenceInfo Attendence = null;
        if (NUserInstance.sm_Instance != null)
            Attendence = NUserInstance.sm_Instance.FindAttendenceInfo(0);

        // The early returns reset nothing, so the widgets keep whatever a previous refresh showed.
        if (Attendence == null)
            return;

        NAttendanceData NewData = null;
        if (NDataManager.sm_Instance != null)
            NDataManager.sm_Instance.DATA_ATTENDANCE_MAP.TryGetValue(Attendence.AttendenceIndex, out NewData);

        if (NewData == null)
            return;

        if (!NewData.m_Step.ContainsKey((ushort)m_StepIndex))
            return;

        ushort CurDay = NewData.m_Step[(ushort)m_StepIndex].m_Day;
        NRewardData RewardData = NewData.m_Step[(ushort)m_StepIndex].m_RewardData;

        if (m_DayLabel != null)
            m_DayLabel.text = CurDay.ToString();

        // Example: with Attendence.Day 3 and TodayRewarded false, steps for days 1 and 2 are clear
        // and day 3 is not. Once TodayRewarded is true, day 3 also counts as clear.
        bool isClearDay = (CurDay < Attendence.Day) || (CurDay == Attendence.Day && Attendence.TodayRewarded);
        bool isToday = (CurDay == Attendence.Day);

        if (m_ClearObject)
            m_ClearObject.SetActive(isClearDay);

        Color curColor = Color.white;

        // Only clear days before today get m_ClearColor. Today stays white even after it is
        // claimed, and future days are white too.
        if (isClearDay && !isToday)
            curColor = m_ClearColor;

        if (m_RewardItem != null)
        {
            if (m_RewardItem.SpIcon != null)
                m_RewardItem.SpIcon.color = curColor;

            if (m_RewardItem.TxName != null)
                m_RewardItem.TxName.color = curColor;
        }
        if (m_DayLabel != null)
            m_DayLabel.color = curColor;

        // With no reward data, neither reward widget is touched.
        if (RewardData != null)
        {
            NCardData chkCardData = null;
            NItemData chkItemData = null;
            int chkCount = 1;

            NRewardData.NRewardBase chkReawrd = null;

            // A representative item index above zero takes the place of the reward list. In that
            // path chkCount stays 1, because GetCount is only read from a list entry.
            if (RewardData.m_RepresentativeItemIndex > 0 && NDataManager.sm_Instance != null)
                chkItemData = NDataManager.sm_Instance.FindItemData(RewardData.m_RepresentativeItemIndex);
            else
            {
                // Only the first entry of m_Rewards decides what is displayed.
                if (RewardData.m_Rewards.Count > 0)
                    chkReawrd = RewardData.m_Rewards[0];

                if (chkReawrd != null)
                {
                    switch (chkReawrd.Reposit)
                    {
                        case NRewardReposit.ItemInven:
                            NItemData[] Items = chkReawrd.GetItems();
                            if (Items != null && Items.Length > 0)
                                chkItemData = Items[0];
                            break;
                        case NRewardReposit.CardInven:
                            NCardData[] Cards = chkReawrd.GetCards();
                            if (Cards != null && Cards.Length > 0)
                                chkCardData = Cards[0];
                            break;
                        case NRewardReposit.GoldInven:
                        case NRewardReposit.RubyInven:
                        case NRewardReposit.FlagInven:
                        case NRewardReposit.CrystalInven:
                        case NRewardReposit.DiamondInven:
                        case NRewardReposit.HonorInven:
                        case NRewardReposit.ScalesInven:
                            // Currency rewards are displayed as the item data that GetWealthData
                            // returns for their repository.
                            chkItemData = NConstants.GetWealthData(chkReawrd.Reposit);
                            break;
                    }

                    // The count is read with CountType.Min. It is set even when the switch matched
                    // no case and found neither an item nor a card.
                    chkCount = chkReawrd.GetCount(NRewardData.NRewardBase.CountType.Min);
                }
            }

            // The item branch is checked first. The widget that is not used is reset and disabled,
            // so a reward from an earlier refresh does not stay visible.
            if (chkItemData != null)
            {
                if (m_RewardCard)
                {
                    m_RewardCard.InitCardInfo();
                    m_RewardCard.enabled = false;
                }

                if (m_RewardItem)
                {
                    NItemInstance MakeItemInst = new NItemInstance(chkItemData);
                    MakeItemInst.m_ItemCount = chkCount;

                    // Currency types print the count. None and the lottery types print the name
                    // only. Any other type prints NameCount if IsCountItem is true, otherwise
                    // GradeName.
                    switch (MakeItemInst.GetItemType())
                    {
                        case NItemType.Gold:
                        case NItemType.Ruby:
                        case NItemType.Flag:
                        case NItemType.Crystal:
                        case NItemType.Diamond:
                        case NItemType.Honor:
                        case NItemType.Scales:
                            m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                            break;
                        case NItemType.None:
                        case NItemType.NorCardLottery:
                        case NItemType.NorItemLottery:
                        case NItemType.HighCardLottery:
                        case NItemType.HighItemLottery:
                        case NItemType.ChoiceCardLottery:
                        case NItemType.ChoiceItemLottery:
                        case NItemType.PeriodCardLottery:
                        case NItemType.PeriodItemLottery:
                        case NItemType.PeriodChoiceCardLottery:
                        case NItemType.PeriodChoiceItemLottery:
                        case NItemType.AttendChoiceCardLottery:
                            m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                            break;

                        default:
                            {
                                m_RewardItem.m_NameType = (MakeItemInst.IsCountItem()) ?
                                    NUpdateItemInfo.NamePrintType.NameCount :
                                    NUpdateItemInfo.NamePrintType.GradeName ;                                    
                            }                            
                            break;
                    }

                    m_RewardItem.enabled = true;
                    m_RewardItem.Item_Inst = MakeItemInst;
                }
            }
            else if (chkCardData != null)
            {
                if (m_RewardItem != null)
                {
                    m_RewardItem.InitItemInfo();
                    m_RewardItem.enabled = false;
                }

                if (m_RewardCard != null)
                {
                    m_RewardCard.enabled = true;
                    m_RewardCard.Card_Data = chkCardData;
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
    }

    public void SetClear()
    {
        if (m_ClearObject == null)
            return;

        // The clear object is shown here whether or not UpdateGui judged the day clear.
        m_ClearObject.SetActive(true);
        UITweener[] Tweeners = m_ClearObject.GetComponents<UITweener>();

        if (Tweeners == null)
            return;

        foreach (UITweener TW in Tweeners)
        {
            // Setting tweenFactor back to 0 before enabling makes each tweener replay from its
            // start on every call.
            TW.tweenFactor = 0.0f;
            TW.enabled = true;
        }
    }
}

/*
 * Shows the first ruby purchase event page. Start reads the enabled event for that type, shows its
 * date and hour range, and shows the reward icon. The shortcut button opens the jewel page of the
 * shop scene and closes the event dialog.
 */
using UnityEngine;

public class NEventFirstRubyPurchase : NEventPage
{
    public UILabel m_TxEventTime;
    public UILabel m_TxEventDesc;
    public UISprite m_SpIcon;

    private void Start()
    {
        NetEventInfo eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopFirstRubyPurchase);
        m_EventInfo = eventInfo;

        if (eventInfo != null)
        {
            if (m_TxEventTime != null)
            {
                // Only whole hours are shown, for example beginHour 9 becomes 09:00:00 after the
                // yyyy-MM-dd date.
                string beginTime = string.Format("{0:00}:00:00", eventInfo.beginHour);
                string endTime = string.Format("{0:00}:00:00", eventInfo.endHour);
                m_TxEventTime.text = string.Format("{0} {1} ~ {2} {3}",
                                                    eventInfo.beginDate.ToString("yyyy-MM-dd"),
                                                    beginTime,
                                                    eventInfo.endDate.ToString("yyyy-MM-dd"),
                                                    endTime);
            }

            // A reward id of zero or less leaves the icon unchanged.
            if (m_SpIcon != null && eventInfo.rewardId > 0)
            {
                NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(eventInfo.rewardId);
                if (rewardData != null)
                {
                    NEventInven.sm_Instance.UpdateReward(m_SpIcon.GetComponent<NUpdateCardInstInfo>(), m_SpIcon.GetComponent<NUpdateItemInfo>(), rewardData);
                }
            }
        }
    }
    /// <summary>
    /// First chooses the jewel page in the shop, then requests the shop scene, and then closes the
    /// event dialog through its static instance.
    /// </summary>
    public void OnClick_Shotcut()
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
}

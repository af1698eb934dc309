using UnityEngine;

/// <summary>
/// One exchange tier of the collection event: the reward, how many collected items it costs, and
/// an exchange button that is usable only once enough are collected.
/// </summary>
public class NEventCollectionItem : MonoBehaviour
{
	public UILabel m_TxNeedCount = null;
	public UIButton m_BtnExchange = null;
	public NUpdateItemInfo m_RewardItem = null;
	public NUpdateCardInstInfo m_RewardCard = null;

	protected int m_Index = 0;
	protected int m_NeedCount = 0;
	protected NetEventInfo m_EventInfo = null;

	public void Init(int index, NetEventInfo eventInfo, int needCount, int rewardItem)
	{
		m_Index = index;
		m_NeedCount = needCount;

		if (m_TxNeedCount != null)
			m_TxNeedCount.text = NUtil.GetMoneyString(needCount.ToString());

		if (NDataManager.sm_Instance != null && NEventInven.sm_Instance != null)
			NEventInven.sm_Instance.UpdateReward(m_RewardCard, m_RewardItem, NDataManager.sm_Instance.FindRewardData(rewardItem));

		UpdateGui(eventInfo);
	}

	public void UpdateGui(NetEventInfo eventInfo)
	{
		m_EventInfo = eventInfo;
		if (m_BtnExchange != null)
			m_BtnExchange.isEnabled = eventInfo != null && eventInfo.UserData1 >= m_NeedCount;
	}

	// The tier is sent one-based; the reward arrives by post.
	public void OnClick_Exchange()
	{
		if (m_EventInfo == null || m_EventInfo.UserData1 < m_NeedCount)
			return;

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GameEventClear(NEventType.ExchangeObject, (int)m_EventInfo.eventNum, m_Index + 1));
	}
}

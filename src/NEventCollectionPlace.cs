using UnityEngine;

/// <summary>
/// One place where the collection event's item drops, with how many a clear there gives
/// (Data1..Data5 of the event, by place).
/// </summary>
public class NEventCollectionPlace : MonoBehaviour
{
	public UILabel m_TxPlace = null;
	public UILabel m_TxRewardCount = null;

	protected int m_Index = 0;

	public void Init(int index, NetEventInfo eventInfo, int rewardCount)
	{
		m_Index = index;

		if (m_TxPlace != null)
			m_TxPlace.text = NUtil.Localize(string.Format("Event_Collection_Place_{0}", index + 1));
		if (m_TxRewardCount != null)
			m_TxRewardCount.text = string.Format("x{0}", rewardCount);
	}

	public void UpdateGui(NetEventInfo eventInfo)
	{
		if (eventInfo == null || m_TxRewardCount == null)
			return;

		int[] counts = { eventInfo.Data1, eventInfo.Data2, eventInfo.Data3, eventInfo.Data4, eventInfo.Data5 };
		if (m_Index >= 0 && m_Index < counts.Length)
			m_TxRewardCount.text = string.Format("x{0}", counts[m_Index]);
	}
}

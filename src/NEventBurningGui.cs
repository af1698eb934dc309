using UnityEngine;

/// <summary>
/// One boost of the multiple-reward event on the adventure screen: type 1..5 names which reward
/// is boosted and Data1..Data5 by how much.
/// </summary>
public class NEventBurningGui : MonoBehaviour
{
	public UILabel m_TxName = null;
	public UILabel m_TxValue = null;

	public void SetEvent(NetEventInfo eventInfo, int type)
	{
		if (eventInfo == null)
			return;

		int[] values = { eventInfo.Data1, eventInfo.Data2, eventInfo.Data3, eventInfo.Data4, eventInfo.Data5 };
		if (type < 1 || type > values.Length)
			return;

		if (m_TxName != null)
			m_TxName.text = NUtil.Localize(string.Format("Event_MultipleReward_{0}", type));
		if (m_TxValue != null)
			m_TxValue.text = string.Format("x{0}", values[type - 1]);
	}
}

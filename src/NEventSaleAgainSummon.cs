/*
 * Fills a repurchase-discount event page with the event's date range and one discount line per
 * product, and offers a shortcut to the summon shop. Start does all the filling once. UpdateDesc
 * turns one event entry into a line, and only non-empty lines are joined with newlines.
 */
using UnityEngine;

public class NEventSaleAgainSummon : NEventPage
{
	[SerializeField]
	public UILabel m_TxEventTime = null;
	
	[SerializeField]
	public UILabel m_TxEventDesc = null;

	// Use this for initialization
	void Start()
	{
		// m_EventInfo keeps this first event. The per-product lookups below only reuse the local
		// variable.
		NetEventInfo eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount);

		this.m_EventInfo = eventInfo;

		if(null != eventInfo)
		{
			if(null != m_TxEventTime)
			{
				// Hours are padded to two digits. For example, beginHour 9 gives "09:00:00", shown
				// after the begin date as yyyy-MM-dd.
				string sTime = string.Format("{0:00}:00:00", eventInfo.beginHour);
				string eTime = string.Format("{0:00}:00:00", eventInfo.endHour);

				m_TxEventTime.text = string.Format("{0} {1} ~ {2} {3}", eventInfo.beginDate.ToString("yyyy-MM-dd"), sTime, eventInfo.endDate.ToString("yyyy-MM-dd"), eTime);
			}

			if(null != m_TxEventDesc)
			{

				m_TxEventDesc.text = string.Empty;
				string	strText = string.Empty;
				bool	bNewLine = false;

				// The four products are checked in this fixed order. A newline goes before a line
				// only when an earlier line was added, so there are no blank or trailing lines.
				eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, 10103);
				strText = UpdateDesc(eventInfo, 10103);
				if (string.IsNullOrEmpty(strText) == false)
				{
					bNewLine = true;
					m_TxEventDesc.text += strText;
				}

				eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, 10203);
				strText = UpdateDesc(eventInfo, 10203);
				if (string.IsNullOrEmpty(strText) == false)
				{
					if (bNewLine == true) m_TxEventDesc.text += "\n";
					bNewLine = true;
					m_TxEventDesc.text += strText;
				}

				eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, 10102);
				strText = UpdateDesc(eventInfo, 10102);
				if (string.IsNullOrEmpty(strText) == false)
				{
					if (bNewLine == true) m_TxEventDesc.text += "\n";
					bNewLine = true;
					m_TxEventDesc.text += strText;
				}

				eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, 10202);
				strText = UpdateDesc(eventInfo, 10202);
				if (string.IsNullOrEmpty(strText) == false)
				{
					if (bNewLine == true) m_TxEventDesc.text += "\n";
					bNewLine = true;
					m_TxEventDesc.text += strText;
				}
			}
		}

	}

	/// <summary>
	/// Returns an empty string when there is no event, no description label or no product data, and
	/// the caller then skips that product.
	/// </summary>
	private string UpdateDesc(NetEventInfo eventInfo, int productIndex)
	{
		string strText = string.Empty;

		if (null != eventInfo && m_TxEventDesc != null)
		{
			NProductData pData = NDataManager.sm_Instance.FindProductData(productIndex);
			if (null != pData)
			{
				strText = pData.GetProductNameNS();
				strText += string.Format(": {0}%", eventInfo.Data1);
				if (eventInfo.Data2 > 0)
				{
					// Lists the rising steps from Data1 by Data2 up to Data3. For example, Data1
					// 10, Data2 5 and Data3 25 give "Name: 10% ▶ 15% ▶ 20% ▶ 25%". A Data2 of 0 or
					// less shows only the first value.
					int nextValue = eventInfo.Data1 + eventInfo.Data2;
					while (nextValue <= eventInfo.Data3)
					{
						if (nextValue > eventInfo.Data3)
						{
							nextValue = eventInfo.Data3;
						}
						strText += string.Format(" ▶ {0}%", nextValue);
						nextValue += eventInfo.Data2;
					}
				}
			}
		}
		return strText;
	}

	// shotcut
	public void		OnClick_Shotcut()
	{
		// Switches to the summon shop stage when session and manager exist, then closes the event
		// dialog either way.
		if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SummonShop;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}

		if (NEventDlg.sm_Instance != null)
		{
			NEventDlg.sm_Instance.OnClick_Close();
		}
	}
}

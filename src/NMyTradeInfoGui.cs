/*
 * Drives the "my trade" tab, where the player picks one item, a price and a listing duration, and
 * the panel checks them before opening the registration confirm dialog. It swaps two child panels
 * under one frame: an item picker and the list of the player's current listings. Opening one
 * closes the other. Selection state lives in m_SelectTradeItemInfo and m_TradeDayType. Each
 * selection or duration change ends in UpdateSelectTradeItem, which redraws the tax, cost, count
 * and button states from that state. The listing list is fetched again from the server only when
 * the trade inventory marks it dirty.
 */
using UnityEngine;
using System.Collections.Generic;

public class NMyTradeInfoGui : MonoBehaviour
{
	/// <summary>
	/// Item slot widget whose Item_Inst holds the selected item; a null Item_Inst means nothing is
	/// selected.
	/// </summary>
	public NUpdateItemInfo m_SelectTradeItemInfo = null;
	
	public UILabel m_label_TradeCount = null;
	public UILabel m_label_TradeTex = null;
	public UILabel m_label_TradeRegisterCost = null;
	public UIInput	m_inputItemPrice = null;
	
	/// <summary>
	/// Static, so the last toggle value is shared by every instance and readable without a
	/// reference; it is copied from m_ToggleWealth on each UpdateSelectTradeItem.
	/// </summary>
	[HideInInspector]
	public static bool	m_IsDia = false;
	
	public UIToggle	m_ToggleWealth = null;
	public UIToggle[] m_DurationDayToggles = null;

	public GameObject m_ItemSelectBtn = null;
	public GameObject m_ItemCancelBtn = null;
	public GameObject m_ItemRegisterBtn = null;

	public GameObject m_PanelItemTradeSelectObj = null;
	public GameObject m_PanelMyTradeListObj = null;
	
	/// <summary>
	/// The opening methods close and null one of these two child panels before reusing or creating
	/// the other.
	/// </summary>
	NPanelItemInvenGui m_PanelItemInvenGui = null;
	NPanelMyItemTradeListGui m_MyItemTradeListGui = null;

    public UIWidget m_ItemTradeInfoGuiFrame = null;
		
	/// <summary>
	/// The chosen listing duration; it drives the tax label here and is passed unchanged to the
	/// confirm dialog.
	/// </summary>
	private NTradeDayType m_TradeDayType = NTradeDayType.Day_1;
	
	void Awake()
	{
		// Refreshing in Awake makes the first activation fetch the listings if they are marked
		// dirty.
		UpdateMyTradeInfo();
	}
	
	// Use this for initialization
	protected void Start() 
	{
	
	}
	
	public void UpdateMyTradeInfo()
	{
		// The dirty flag gates the server round trip; when it is clear, the cached listings and
		// the current selection are kept.
		if (NItemTradeInven.sm_Instance != null &&
		    NItemTradeInven.sm_Instance.MyTradeDirtyFlag == true)
		{
			ResetSelectMyItemTradeInfo();
			NItemTradeInven.sm_Instance.ClearMyTrade();

			// The request runs as a coroutine on the session object, so it outlives this component
			// and its result arrives later, not before this method returns.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TradeProductMyList());
		}
	}
	
	public void UpdateMyItemTradeInvenGuiBySession()
	{
		UpdateMyItemTradeList();
	}
	
	/// <summary>
	/// Maps the first checked toggle by position: index 0 gives 1, 1 gives 3 and 2 gives 5. With no
	/// checked toggle, or a checked one past index 2, the result is 0.
	/// </summary>
	public int GetItemTradeDuration()
	{
		if (m_DurationDayToggles != null)
		{
			for (int i = 0; i < m_DurationDayToggles.Length; ++i)
			{
				if (m_DurationDayToggles[i] != null && m_DurationDayToggles[i].value == true)
				{
					if (i == 0)
						return 1;
					else if (i == 1)
						return 3;
					else if (i == 2)
						return 5;		
				}
			}
		}
		
		return 0;
	}
	
	public void SetSelectMyItemTradeInfo(NUpdateItemInfo updateItemInfo)
	{
		// Resetting first returns the duration to one day and clears the price before the new item
		// is shown.
		ResetSelectTradeItem();
		
		if (m_SelectTradeItemInfo != null)
		{
			m_SelectTradeItemInfo.Item_Inst = updateItemInfo.Item_Inst;
		}
		
		UpdateSelectTradeItem();
		
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			// The inventory panel takes a list, so the one item is wrapped to mark it as checked
			// there.
			List<NItemInstance> itemInstList = new List<NItemInstance>();
			itemInstList.Add(updateItemInfo.Item_Inst);
			
			NPanelItemInvenGui.sm_Instance.UpdateCheck(itemInstList);
			
			itemInstList.Clear();
		}
	}
	
	public void ResetSelectMyItemTradeInfo()
	{
		if (m_SelectTradeItemInfo != null)
		{
			m_SelectTradeItemInfo.Item_Inst = null;
			m_SelectTradeItemInfo.InitItemInfo();
		}
		
		ResetSelectTradeItem();
		UpdateSelectTradeItem();
	}
	
	/// <summary>
	/// Button rules: with an item, Select hides and Cancel and Register show; without one, Select
	/// and Cancel show and Register hides.
	/// </summary>
	public void UpdateSelectTradeItem()
	{
		if (m_SelectTradeItemInfo != null)
		{
			if (m_label_TradeTex != null)
			{
			    // Tax rate by duration: one day 3%, three days 5%, seven days 7%.
			    switch (m_TradeDayType)
			    {
			        case NTradeDayType.Day_1: m_label_TradeTex.text = "3%"; break;
			        case NTradeDayType.Day_3: m_label_TradeTex.text = "5%"; break;
			        case NTradeDayType.Day_7: m_label_TradeTex.text = "7%"; break;
			    }
			}
			
			if (m_SelectTradeItemInfo.Item_Inst != null)
			{
				if (m_label_TradeRegisterCost != null)
				{
					// The registration cost is grade × 250, truncated to int; e.g. grade 3 gives
					// 750 and the label reads "750Gold". The same formula is checked against the
					// player's gold in OnClick_ItemTradeRegister.
					int tradeCost = (int)(m_SelectTradeItemInfo.Item_Inst.GetItemGrade() * 100 * 2.5);
					m_label_TradeRegisterCost.text = tradeCost.ToString() + "Gold";
				}
				
				if (m_SelectTradeItemInfo.Item_Inst.BaseInfo != null)
				{
					if (m_label_TradeCount != null)
					{
						m_label_TradeCount.text = m_SelectTradeItemInfo.Item_Inst.BaseInfo.tradableCount.ToString();
					}	
				}
				
				if (m_ItemSelectBtn != null)
				{
					m_ItemSelectBtn.SetActive(false);
				}
				
				if (m_ItemCancelBtn != null)
				{
					m_ItemCancelBtn.SetActive(true);
				}		

				if (m_ItemRegisterBtn != null)
				{
					m_ItemRegisterBtn.SetActive(true);
				}
			}
			else
			{
				if (m_ItemSelectBtn != null)
				{
					m_ItemSelectBtn.SetActive(true);
				}
				
				if (m_ItemCancelBtn != null)
				{
					m_ItemCancelBtn.SetActive(true);
				}		

				if (m_ItemRegisterBtn != null)
				{
					m_ItemRegisterBtn.SetActive(false);
				}
			}
		}

		if (m_ToggleWealth != null)
		{
			// Runs even when m_SelectTradeItemInfo is null, so the wealth flag is updated on every
			// refresh.
			m_IsDia = m_ToggleWealth.value;
		}
	}
	
	public void ResetSelectTradeItem()
	{
		// Resets only the duration, labels, price and toggles; the selected item itself is cleared
		// by ResetSelectMyItemTradeInfo.
		m_TradeDayType = NTradeDayType.Day_1;
		
		if (m_label_TradeRegisterCost != null)
		{
			m_label_TradeRegisterCost.text = "0Gold";
		}
		
		if (m_label_TradeCount != null)
		{
			m_label_TradeCount.text = string.Empty;
		}
		
		if (m_inputItemPrice != null)
		{
			if (m_inputItemPrice.label != null)
			{
				m_inputItemPrice.value = "0";
			}
		}
		
		// Checking the first toggle matches the Day_1 set above, so the UI and the stored duration
		// agree.
		if (m_DurationDayToggles != null && 0 < m_DurationDayToggles.Length)
		{
			if (m_DurationDayToggles[0] != null)
			{
				m_DurationDayToggles[0].value = true;
			}
		}
	}
	
	public void OnClick_OpenItemTradeSelectDlg()
	{	
		// Closing the listing panel first keeps the picker and the list from both being children
		// of the frame.
		if (m_MyItemTradeListGui != null)
		{
			m_MyItemTradeListGui.OnClick_Close();
			m_MyItemTradeListGui = null;
		}
		
        if (m_ItemTradeInfoGuiFrame != null && m_PanelItemTradeSelectObj != null)
        {
            // An existing picker is refreshed rather than created again.
            if (m_PanelItemInvenGui != null)
            {
                m_PanelItemInvenGui.UpdateGui();
            }
            else
            {
                GameObject createObj = NGuiBase.AddChild(m_ItemTradeInfoGuiFrame.gameObject, m_PanelItemTradeSelectObj, false);
                if (createObj != null)
                {
                    m_PanelItemInvenGui = createObj.GetComponent<NPanelItemInvenGui>();
                    if (m_PanelItemInvenGui != null)
                    {
                        m_PanelItemInvenGui.UpdateGui();
                    }
                }
            }
        }
		
		UpdateSelectTradeItem();
	}

	public void UpdateMyItemTradeList()
	{
		// Mirror of OnClick_OpenItemTradeSelectDlg: the picker is closed, and the listing panel is
		// reused or created.
		if (m_PanelItemInvenGui != null)
		{
			m_PanelItemInvenGui.OnClick_Close();
			m_PanelItemInvenGui = null;
		}
		
        if (m_ItemTradeInfoGuiFrame != null && m_PanelMyTradeListObj != null)
        {
            if (m_MyItemTradeListGui != null)
            {
                m_MyItemTradeListGui.UpdateMyItemTradeInvenGuiBySession();
            }
            else
            {
                GameObject createObj = NGuiBase.AddChild(m_ItemTradeInfoGuiFrame.gameObject, m_PanelMyTradeListObj, false);
                if (createObj != null)
                {
                    m_MyItemTradeListGui = createObj.GetComponent<NPanelMyItemTradeListGui>();
                    if ( m_MyItemTradeListGui )
                    {
                        m_MyItemTradeListGui.UpdateMyItemTradeInvenGuiBySession();
                    }
                }
            }
        }

		UpdateSelectTradeItem();
	}
	
	public void OnClick_CancelTradeItem()
	{
		// Clears the selection before switching back to the listing view.
		ResetSelectMyItemTradeInfo();
		UpdateMyItemTradeList();
	}
	
	public void OnClick_ItemTradeRegister()
	{
		if (NItemTradeInven.sm_Instance != null)
        {  
            // At 10 or more listings the request stops here, before any price or gold check.
            if (NItemTradeInven.sm_Instance.GetMyTradeCount() >= 10 )
            {
                // 등록 제한 10개
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                             NUtil.Localize("Message_ItemTrade_0012"),
                                             null,
                                             string.Empty);
				return;
            }
		}

		if (m_SelectTradeItemInfo != null &&
		    m_SelectTradeItemInfo.Item_Inst != null)
		{
			if (m_inputItemPrice != null)
			{
				// The price comes from the input text. Zero or less shows the price prompt, and
				// 100,000,000 is the highest value allowed; e.g. 100000001 shows the limit
				// message.
				int tradePrice = NEncoder.StrToInt32(m_inputItemPrice.value);
				if (tradePrice > 0)
				{
					if (tradePrice > 100000000)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
						                             NUtil.Localize("Message_ItemTrade_0010"),
						                             null,
				                                 	string.Empty);
					}
					else
					{
						int tradeCost = (int)(m_SelectTradeItemInfo.Item_Inst.GetItemGrade() * 100 * 2.5);

						string reason;
						string rewardMessage;
						long overValue;
						// Only the registration cost is checked against gold here; the reason and
						// message shown come back from the balance check itself.
						if (NUserInstance.CheckWealthBalance(WealthType.Gold, tradeCost, out reason, out rewardMessage, out overValue) == false)
						{
							NOkMessageBox.OpenMessageBox(reason,
						                             rewardMessage,
						                             null,
                                                     string.Empty);
				            return;
						}
				
						if (NItemTradeManager.sm_Instance != null)
						{
							// No packet is sent here; the confirm dialog sends the registration
							// once the player accepts.
							NItemTradeManager.sm_Instance.OpenItemTradeRegisterInfoDlg(m_SelectTradeItemInfo, 
							                                                           tradePrice, 
							                                                           m_TradeDayType);
						}
					}
				}
				else
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
					                             NUtil.Localize("Message_ItemTrade_0004"),
					                             null,
					                             string.Empty);
				}
			}	
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
			                             NUtil.Localize("Message_ItemTrade_0005"),
			                             null,
			                             string.Empty);
		}
	}
	
	public void OnClick_TradeDuration(int nValue)
	{
		// The toggle is set only for an index within the array; the day type below is set for any
		// value.
		if (m_DurationDayToggles != null && nValue < m_DurationDayToggles.Length)
		{
			if (m_DurationDayToggles[nValue] != null)
			{
				m_DurationDayToggles[nValue].value = true;
			}
		}
		
		switch (nValue)
		{
			case 0:	m_TradeDayType = NTradeDayType.Day_1;	break;
			case 1:	m_TradeDayType = NTradeDayType.Day_3;	break;
			case 2:	m_TradeDayType = NTradeDayType.Day_7;	break;

			// Any index other than 0, 1 or 2 falls back to one day.
			default: m_TradeDayType = NTradeDayType.Day_1;	break;
		}
		
		UpdateSelectTradeItem();
	}
}

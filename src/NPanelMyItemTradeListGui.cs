/*
 * Rebuilds the scroll list of the player's own listings from the trade inventory's cached list and
 * shows how many of the 10 slots are in use. Rows are hidden, one is added per non-null listing,
 * and then the grid is re-sorted and the counter updated.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelMyItemTradeListGui : NAddScrollViewItem 
{	
    public UILabel m_label_MyTradeRegisterCount = null;

	void Awake() 
	{
	}
	
	protected void Start() 
	{
	}

	public void UpdateMyItemTradeInvenGuiBySession()
	{
		UnActiveChild();

		List<NetTradeProductInfo>	updateInfoInvenMap = null;
		
		// Both singletons must exist; otherwise the rows stay hidden and the counter is not
		// touched.
		if (NSession.sm_Session  && NItemTradeInven.sm_Instance)
			updateInfoInvenMap = NItemTradeInven.sm_Instance.m_MyItemTradeMap;
		
		if(updateInfoInvenMap == null )
			return;
		
		foreach(NetTradeProductInfo uItem in updateInfoInvenMap)
		{		
			if(uItem == null )
				continue;
			
        	GameObject newObj = AddItemSelf();
			if (newObj == null)
				continue;
			
			NMyItemTradeObjectGui updateGui = newObj.GetComponent<NMyItemTradeObjectGui>();
			if (updateGui)
			{
				updateGui.SetTradeProductInfo(uItem);
			}
		}
        ResetPosition(); //UIGrid Sort
		
		UpdateItemTradeCounter();
	}
    
    public void UpdateItemTradeCounter()
    {
        if( NItemTradeInven.sm_Instance != null )
        {          
            int itemTradeCount = NItemTradeInven.sm_Instance.m_MyItemTradeMap.Count;
            if( m_label_MyTradeRegisterCount != null )
            {
                // "/10" matches the ten-listing limit checked on registration.
                m_label_MyTradeRegisterCount.text = itemTradeCount.ToString() + "/10";
            }
        }
    }
}

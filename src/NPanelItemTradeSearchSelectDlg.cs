/*
 * Lists every item whose name contains the typed search text, so the player can pick one to search
 * the market for. UpdateGui runs guard checks and then rebuilds the rows from the item data table,
 * giving each row its item data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class NPanelItemTradeSearchSelectDlg : NAddScrollViewItem
{
	public static NPanelItemTradeSearchSelectDlg sm_Instance = null;
	
	[HideInInspector]
	public string m_TradeSearchItemName = null;
	
	void Awake()
	{
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	public void UpdateGui()
	{
		StartCoroutine(UpdateGuiCo());
	}
	
	/// <summary>
	/// The coroutine has no yield that waits, so it runs to its end inside the StartCoroutine call.
	/// </summary>
	IEnumerator UpdateGuiCo()
	{
		if (NDataManager.sm_Instance == null)
			yield break;
		
		// Search text under two characters is ignored, and the previous rows remain.
		if (m_TradeSearchItemName.Length < 2)
			yield break;

		UpdateItemInven();
	}
	
	public void UpdateItemInven()
	{
		// Existing rows are hidden first, so a new search replaces the old results.
		UnActiveChild();

		Dictionary<int, NItemData> itemDataMap = NDataManager.sm_Instance.DATA_ITEM_MAP;
		foreach (KeyValuePair<int, NItemData> kvp in itemDataMap)
		{
			NItemData element = kvp.Value;
			if (element != null)
			{
				string itemName = element.GetItemNameNS();
				// Contains is case-sensitive, so "Sword" does not match "sword".
				if (itemName.Contains(m_TradeSearchItemName) == true)
				{
					// Add Object
					GameObject newObj = AddItemSelf();

					if (newObj == null)
						continue;

					newObj.gameObject.SetActive(true);
					NItemTradeSearchItemObjectGui itemObjectGui = newObj.GetComponent<NItemTradeSearchItemObjectGui>();
					if (itemObjectGui)
					{
						itemObjectGui.SetItemData(element);
					}
				}
			}
		}
	}
}

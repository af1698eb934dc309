/*
 * Keeps two lists of trade product entries in one scene-wide instance: the player's own entries
 * (m_MyItemTradeMap) and a product listing (m_ItemTradeProductMap). Each list has its own add,
 * remove and find methods. Lookups match on ProductSeq, and removing by sequence first finds the
 * entry and then removes that reference. Two dirty flags are raised at Start and whenever a list
 * is emptied here, and they are read or lowered only through the public properties, so other code
 * decides when they are consumed. Adding or removing one entry leaves the flags unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NItemTradeInven : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake and set back to null in OnDestroy, so it is null before Awake and after
	/// the object is destroyed.
	/// </summary>
	public static NItemTradeInven sm_Instance = null;

    /// <summary>
    /// Set to true at Start, in Clear and in ClearMyTrade; adding or removing a single entry does
    /// not change it.
    /// </summary>
    protected bool m_MyTradeDirty = false;
    protected bool m_TradeProductDirty = false;

    
    [HideInInspector]
    public List<NetTradeProductInfo> m_MyItemTradeMap;
    [HideInInspector]
    public List<NetTradeProductInfo> m_ItemTradeProductMap;
    [HideInInspector]
    public int m_ProductCount = 0;

    public bool MyTradeDirtyFlag
    {
        get { return m_MyTradeDirty; }
        set { m_MyTradeDirty = value; }
    }
    public bool TradeProductDirtyFlag
    {
        get { return m_TradeProductDirty; }
        set { m_TradeProductDirty = value; }
    }

    private void Awake() 
	{
		sm_Instance = this;

        // The lists are created in Awake, so any call into them before Awake runs finds them null.
        m_MyItemTradeMap = new List<NetTradeProductInfo>();

        m_ItemTradeProductMap = new List<NetTradeProductInfo>();
	}

	private void Start()
	{
        // Start raises both flags so that the first reader sees both lists as needing a refresh.
        m_MyTradeDirty = true;
        m_TradeProductDirty = true;
	}
	
	private void OnDestroy() 
	{
		sm_Instance = null;
	}

    /// <summary>
    /// Empties both lists and raises both flags; ClearMyTrade does the same for the player's own
    /// list only.
    /// </summary>
    public void Clear()
    {
        m_MyTradeDirty = true;
        m_TradeProductDirty = true;
        m_MyItemTradeMap.Clear();
        m_ItemTradeProductMap.Clear();
    }

    public void ClearMyTrade()
    {
        m_MyTradeDirty = true;
        m_MyItemTradeMap.Clear();
    }

    public Int32 GetMyTradeCount()
    {
        return m_MyItemTradeMap.Count;
    }

    public void AddMyItemTradeInfo(NetTradeProductInfo tradeItemInfo)
    {
        // Null entries are rejected here, so the find lambdas never see a null element. Duplicates
        // are not checked: the same entry can be added twice, and Remove then takes out only the
        // first occurrence.
        if(tradeItemInfo == null)
        {            
            Debug.Log("AddItem::itemInst is null.");
            return;
        }

        m_MyItemTradeMap.Add(tradeItemInfo);
    }

    public void RemoveMyItemTradeInfo(String product_seq)
    {
        NetTradeProductInfo item;
        // Only the first entry whose ProductSeq matches is removed, so if two entries share a
        // sequence the second one stays in the list.
        if (FindMyItemTradeInfo(product_seq, out item))
        {
            RemoveMyItemTradeInfo(item);
        }
    }

    public void RemoveMyItemTradeInfo(NetTradeProductInfo tradeItemInfo)
    {
        if (tradeItemInfo != null)
        {            
            m_MyItemTradeMap.Remove(tradeItemInfo);
        }
    }

    public bool FindMyItemTradeInfo(string product_seq, out NetTradeProductInfo itemInfo)
    {
        // itemInfo is always assigned before returning, so callers get null whenever the result is
        // false.
        itemInfo = null;
        if (product_seq == null)
        {
            return false;
        }

        // List.Find returns the first match or null. The comparison is an ordinal string equality,
        // so sequences that differ only in case do not match.
        itemInfo = m_MyItemTradeMap.Find(item => item.ProductSeq == product_seq);                                       // 목록에 해당 item이 있는지 찾는다.

        if (itemInfo != null)
        {            
            return true;
        }

        return false;
    }

    public void AddItemTradeProductInfo(NetTradeProductInfo tradeItemInfo)
    {
        if (tradeItemInfo == null)
        {
            Debug.Log("AddItem::itemInst is null.");
            return;
        }

        m_ItemTradeProductMap.Add(tradeItemInfo);
    }

    public void RemoveItemTradeProductInfo(String product_seq)
    {
        NetTradeProductInfo item;
        // Works the same way as RemoveMyItemTradeInfo, but on the product listing.
        if (FindItemTradeProductInfo(product_seq, out item))
        {
            RemoveItemTradeProductInfo(item);
        }
    }

    public void RemoveItemTradeProductInfo(NetTradeProductInfo tradeItemInfo)
    {
        if (tradeItemInfo != null)
        {
            m_ItemTradeProductMap.Remove(tradeItemInfo);
        }
    }

    public bool FindItemTradeProductInfo(string product_seq, out NetTradeProductInfo itemInfo)
    {
        itemInfo = null;
        if (product_seq == null)
        {
            return false;
        }

        itemInfo = m_ItemTradeProductMap.Find(item => item.ProductSeq == product_seq);                                       // 목록에 해당 item이 있는지 찾는다.

        if(itemInfo != null)
        {            
            return true;
        }

        return false;
    }
}

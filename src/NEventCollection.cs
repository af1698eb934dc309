/*
 * Event page for the collection exchange event. It shows the event period, the event item and its
 * count from UserData1. It builds exchange rows from pairs of need count and reward and place rows
 * from reward counts, each read from fixed data fields. Every frame, Update pushes the current
 * event info to the exchange rows. UpdateGui re-fetches the event and refreshes the count, the
 * exchange rows and the place rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class NEventCollection : NEventPage
{
    public UISprite m_SpEventItem = null;
	public UILabel m_TxEventItemCount = null;
    public UILabel m_TxEventItemName = null;

    public GameObject m_CollectionItemPrefab = null;
    public GameObject m_CollectionPlacePrefab = null;
    public UIGrid m_GridItem = null;
    public UIGrid m_GridPlace = null;

	public UILabel m_TxEventTime = null;

    List<NEventCollectionItem> m_ItemList = new List<NEventCollectionItem>();
    List<NEventCollectionPlace> m_PlaceList = new List<NEventCollectionPlace>();

    void Start()
    {
        NetEventInfo eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ExchangeObject);
        m_EventInfo = eventInfo;

		if (eventInfo != null)
		{
			if (m_TxEventTime != null)
			{
				// Hours are padded to two digits and shown on the hour. Dates use a year-month-day
				// format.
				string beginTime = string.Format("{0:00}:00:00", eventInfo.beginHour);
				string endTime = string.Format("{0:00}:00:00", eventInfo.endHour);

				m_TxEventTime.text = string.Format("{0} {1}\n ~ {2} {3}", eventInfo.beginDate.ToString("yyyy-MM-dd"), beginTime, 
					eventInfo.endDate.ToString("yyyy-MM-dd"), endTime);
			}
		}
        Init();
    }

    void Init()
    {
        if (NDataManager.sm_Instance != null)
        {
            // The sprite and the name come from the item data at a fixed index.
            NItemData itemData = NDataManager.sm_Instance.FindItemData(7001);

            if (m_SpEventItem != null)
            {
                m_SpEventItem.spriteName = itemData.GetItemSpriteName();
            }
            if (m_TxEventItemName != null)
            {
                m_TxEventItemName.text = itemData.GetItemNameNS();
            }
        }

        if (NEventInven.sm_Instance != null)
        {
            m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ExchangeObject);
            if (m_EventInfo == null)
            {
                return;
            }
            // Copies the collected count into the inventory's EventItemCount.
            NEventInven.sm_Instance.EventItemCount = m_EventInfo.UserData1;

        }
		if(m_TxEventItemCount != null)
		{
			m_TxEventItemCount.text = NUtil.GetMoneyString(m_EventInfo.UserData1.ToString());
		}

		if (m_CollectionItemPrefab != null &&
			m_GridItem != null)
		{
            m_CollectionItemPrefab.SetActive(false);

            if (m_EventInfo != null)
            {
                // Six exchange slots read need count and reward pairs four fields apart.
                // CreateItem skips a slot when either value is not positive, but the slot index
                // keeps its position.
                CreateItem(0, m_EventInfo, m_EventInfo.Data7, m_EventInfo.Data8);
                CreateItem(1, m_EventInfo, m_EventInfo.Data11, m_EventInfo.Data12);
                CreateItem(2, m_EventInfo, m_EventInfo.Data15, m_EventInfo.Data16);
                CreateItem(3, m_EventInfo, m_EventInfo.Data19, m_EventInfo.Data20);
                CreateItem(4, m_EventInfo, m_EventInfo.Data23, m_EventInfo.Data24);
                CreateItem(5, m_EventInfo, m_EventInfo.Data27, m_EventInfo.Data28);
            }
        }
        
        if (m_CollectionPlacePrefab != null &&
            m_GridPlace != null)
        {
            m_CollectionPlacePrefab.SetActive(false);

            if (m_EventInfo != null)
            {
                // Five place slots read their reward counts from Data1 to Data5. A slot whose
                // count is not positive is skipped.
                CreatePlace(0, m_EventInfo, m_EventInfo.Data1);
                CreatePlace(1, m_EventInfo, m_EventInfo.Data2);
                CreatePlace(2, m_EventInfo, m_EventInfo.Data3);
                CreatePlace(3, m_EventInfo, m_EventInfo.Data4);
                CreatePlace(4, m_EventInfo, m_EventInfo.Data5);
            }
        }
    }
     
    /// <summary>
    /// Clones the hidden template under the item grid. Only clones that carry the component are
    /// recorded in m_ItemList.
    /// </summary>
    void CreateItem(int index, NetEventInfo eventInfo, int needCount, int rewardItem)
    {
        if (needCount > 0 && rewardItem > 0)
        {
            GameObject obj = NGUITools.AddChild(m_GridItem.gameObject, m_CollectionItemPrefab);
            if (obj != null)
            {
                NEventCollectionItem item = obj.GetComponent<NEventCollectionItem>();
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    item.Init(index, eventInfo, needCount, rewardItem);

                    m_ItemList.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as CreateItem, but for the place grid and m_PlaceList.
    /// </summary>
    void CreatePlace(int index, NetEventInfo eventInfo, int rewardCount)
    {
        if (rewardCount > 0)
        {
            GameObject obj = NGUITools.AddChild(m_GridPlace.gameObject, m_CollectionPlacePrefab);
            if (obj != null)
            {
                NEventCollectionPlace item = obj.GetComponent<NEventCollectionPlace>();
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    item.Init(index, eventInfo, rewardCount);

                    m_PlaceList.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Item rows are refreshed every frame with the stored event info. Place rows are refreshed
    /// only in UpdateGui.
    /// </summary>
    protected override void Update()
	{
		base.Update ();

        if (m_EventInfo == null)
        {
            return;
        }

        foreach (NEventCollectionItem item in m_ItemList)
        {
            if (item == null)
                continue;

            item.UpdateGui(m_EventInfo);
        }
    }

    /// <summary>
    /// If no event is enabled, the widgets stay as they are, but m_EventInfo becomes null, which
    /// stops the per-frame refresh in Update.
    /// </summary>
    public override void UpdateGui()
    {
        m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ExchangeObject);
        if (m_EventInfo != null)
        {
            if(m_TxEventItemCount != null)
            {
                m_TxEventItemCount.text = NUtil.GetMoneyString(m_EventInfo.UserData1.ToString());
            }

            foreach (NEventCollectionItem item in m_ItemList)
            {
                if (item == null)
                    continue;

                item.UpdateGui(m_EventInfo);
            }

            foreach (NEventCollectionPlace place in m_PlaceList)
            {
                if (place == null)
                    continue;

                place.UpdateGui(m_EventInfo);
            }
        }
    }
}

/*
 * Builds the event window and switches between its pages. Start creates one hidden page per event
 * type it knows under m_PageParent, then creates a tab for each enabled event that passes the tab
 * and date checks, in ascending event-type order, and turns on the first. Tabs, pages, tab labels
 * and captions are linked by NEventType keys in four dictionaries. OnClick_Tab hides every page
 * and shows the selected one, and ActiveTab shows or hides a tab at run time. sm_Instance is set
 * in Awake and cleared in OnDestroy, so pages can reach the dialog while it exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class NEventDlg : NGuiBase
{
    public UIGrid m_TabParent;
    public GameObject m_TabPrefab;
    public UIScrollView m_TabScrollView;
    public Transform m_PageParent;
    public UILabel m_TxCaption;

    /// <summary>
    /// Tab toggles keyed by event type, filled in Start only for events that got a tab object with
    /// a UIToggle.
    /// </summary>
    private Dictionary<NEventType, UIToggle> m_TabList = new Dictionary<NEventType, UIToggle>();
    private Dictionary<NEventType, GameObject> m_PageList = new Dictionary<NEventType, GameObject>();
    /// <summary>
    /// Tab labels and caption texts. AddPage fills these even when the page prefab fails to load,
    /// so such a tab still gets a label but has no page to show.
    /// </summary>
    private Dictionary<NEventType, string> m_TabName = new Dictionary<NEventType, string>();
    private Dictionary<NEventType, string> m_PageName = new Dictionary<NEventType, string>();

    public static NEventDlg sm_Instance = null;
    
    // Methods
    private void AddPage(NEventType eventType, string prefab, string tabName, string pageName)
    {
        // Because Dictionary.Add throws on a duplicate key, each event type can be registered only
        // once. The page is created inactive, so it stays hidden until OnClick_Tab shows it.
        GameObject prefabObj = AssetLoader.LoadAsset<GameObject>(prefab, true, GameLoad.CachingType.Mortality_LoadStep);
        if(prefabObj == null)
        {
            Debug.LogError("event page res cant find " + prefab);
        }
        m_TabName.Add(eventType, tabName);
        m_PageName.Add(eventType, pageName);
        if(prefabObj != null)
        {
            GameObject pageObj = AddChild(m_PageParent.gameObject, prefabObj, false);
            if(pageObj != null)
            {
                pageObj.SetActive(false);
                m_PageList.Add(eventType, pageObj);
            }
        }
    }

    /// <summary>
    /// Returns default(T) when the type has no page, the stored page is null, or it lacks the
    /// component.
    /// </summary>
    public T GetPage<T>(NEventType eventType)
    {
        if(m_PageList.ContainsKey(eventType) == true)
        {
            GameObject page = m_PageList[eventType];
            if(page != null)
            {
                T comp = page.GetComponent<T>();
                if(comp != null)
                {
                    return comp;
                }
            }
        }
        return default(T);
    }
    protected void Awake()
    {
        // Set in Awake, which runs before any Start, so other scripts can reach the dialog from
        // their own Start.
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();

        if(m_TxCaption != null)
        {
            m_TxCaption.text = string.Empty;
        }

        if (m_TabPrefab != null)
        {
            m_TabPrefab.SetActive(false);
        }

        // Without the event inventory nothing is built, and the Account1stDone call at the end is
        // skipped too.
        if(NEventInven.sm_Instance == null)
        {
            return;
        }

        {
            // A tab parent that already has children ends Start here. This check comes before
            // AddPage, so a second build cannot reach the duplicate-key Adds. It also skips
            // Account1stDone.
            if(m_TabParent != null && m_TabParent.transform.childCount > 0)
            {
                return;            
            }
            

            // Only the types listed here get a page and a label. An enabled event of any other
            // type can still get a tab, but it has an empty name and no page.
            AddPage(NEventType.ShopRepurchaseDiscount,"bundle/gui/event/NEventSaleAgainSummon.prefab", NUtil.Localize("Event_RepurchaseDiscount_Tab"), NUtil.Localize("Event_RepurchaseDiscount"));
            AddPage(NEventType.MultipleReward, "bundle/gui/event/NEventBurning.prefab", NUtil.Localize("Event_MultipleReward"), NUtil.Localize("Event_MultipleReward"));
            AddPage(NEventType.ExchangeObject, "bundle/gui/event/NEventCollection.prefab", NUtil.Localize("Event_Exchange"), NUtil.Localize("Event_Exchange"));
            AddPage(NEventType.ShopFirstRubyPurchase, "bundle/gui/event/NEventFirstRubyPurchase.prefab", NUtil.Localize("Event_FirstRubyPurchase_Tab"), NUtil.Localize("Event_FirstRubyPurchase"));
            AddPage(NEventType.RubyChargeBonus, "bundle/gui/event/NEventChargeBonus.prefab", NUtil.Localize("Event_RubyChargeBonus"), NUtil.Localize("Event_RubyChargeBonus"));
            AddPage(NEventType.LoginTimeReward, "bundle/gui/event/NEventJoin.prefab", NUtil.Localize("Event_LoginTimeReward"), NUtil.Localize("Event_LoginTimeReward"));
            AddPage(NEventType.DiceGame, "bundle/gui/event/NEventDiceGui.prefab", NUtil.Localize("Event_DiceGame"), NUtil.Localize("Event_DiceGame"));
            AddPage(NEventType.RouletteGame, "bundle/gui/event/NEventRouletteGui.prefab", NUtil.Localize("Event_RouletteGame"), NUtil.Localize("Event_RouletteGame"));
            AddPage(NEventType.Expedition, "bundle/gui/event/NEventExpeditionGui.prefab", NUtil.Localize("Event_Expdition"), NUtil.Localize("Event_Expdition"));
            AddPage(NEventType.PurchaseStep, "bundle/gui/event/NEventChargeStep.prefab", NUtil.Localize("Event_PurchaseStep"), NUtil.Localize("Event_PurchaseStep"));

            
            List<NetEventInfo> eventInfoList = NEventInven.sm_Instance.GetEnableEventListByType();
            // Orders entries by the numeric value of eventType, so the tab order follows the enum.
            // For example, types 3, 1, 2 become 1, 2, 3.
            eventInfoList.Sort(delegate(NetEventInfo i1, NetEventInfo i2)
            {
                if(i1.eventType > i2.eventType)
                {
                    return 1;
                }
                if(i1.eventType < i2.eventType)
                {
                    return -1;
                }

                return 0;
            });

            // First pass: creates a tab object for each entry that is a tab event and inside its
            // enabled dates. Each such event type may occur once, because m_TabList.Add throws on
            // a repeated key.
            for (int i = 0; i < eventInfoList.Count; i++)
            {
                NetEventInfo eventInfo = eventInfoList[i];
                if(NEventInven.sm_Instance.IsEventTab(eventInfo) == false)
                {
                    continue;
                }
                if(NEventInven.sm_Instance.IsEnableDate(eventInfo) == false)
                {
                    continue;
                }

                GameObject tabObj = AddChild(m_TabParent.gameObject, m_TabPrefab, false);
                if(tabObj == null)
                {
                    continue;
                }

                UIToggle uiToggle = tabObj.GetComponent<UIToggle>();
                if(uiToggle != null)
                {
                    m_TabList.Add(eventInfo.eventType, uiToggle);
                }
            }


            // Second pass: only the first tab found in sorted order is switched on through value.
            // Every later tab is set off with Set(false, false).
            bool firstActiveTab = false;
            for (int i = 0;i < eventInfoList.Count; i++ )
            {
                NetEventInfo eventInfo = eventInfoList[i];
                if(eventInfo == null)
                {
                    continue;
                }
                if(NEventInven.sm_Instance.IsEventTab(eventInfo) == false)
                {
                    continue;
                }

                if(m_TabList.ContainsKey(eventInfo.eventType) == false)
                {
                    continue;
                }

                UIToggle uiToggle = m_TabList[eventInfo.eventType];
                if(uiToggle == null)
                {
                    continue;
                }

                uiToggle.gameObject.SetActive(true);
                if(firstActiveTab == false)
                {
                    firstActiveTab = true;
                    uiToggle.value = true;
                }
                else
                {
                    uiToggle.Set(false, false);
                }

                NEventTab tab = uiToggle.GetComponent<NEventTab>();
                if(tab == null)
                {
                    continue;
                }
                
                // Index holds the enum value as an int. OnClick_Tab casts that int back to
                // NEventType to find the tab.
                tab.Index = (int)eventInfo.eventType;
                tab.EventType = eventInfo.eventType;
                if(m_TabName.ContainsKey(eventInfo.eventType) == true)
                {
                    tab.SetName(m_TabName[eventInfo.eventType]);
                }
                else
                {
                    tab.SetName(string.Empty);
                }
            }

            // Lays out the grid right away rather than on a later frame, then scrolls the tab list
            // back to its start.
            if(m_TabParent != null)
            {
                m_TabParent.repositionNow = false;
                m_TabParent.Reposition();
            }
            if(m_TabScrollView != null)
            {
                m_TabScrollView.ResetPosition();
                if(m_TabScrollView.panel != null)
                {
                    m_TabScrollView.panel.Refresh();
                }
            }
        }


        // Reached only when the build above ran in this Start.
        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.Event);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }    
    public void ActiveTab(NetEventInfo eventInfo, bool active)
    {
        // When NEventInven is missing, the IsEventTab filter is skipped and only the m_TabList
        // lookup decides.
        if(NEventInven.sm_Instance != null && NEventInven.sm_Instance.IsEventTab(eventInfo) == false)
        {
            return;
        }

        if(m_TabList.ContainsKey(eventInfo.eventType) == false)
        {
            return;
        }

        UIToggle uiToggle = m_TabList[eventInfo.eventType];
        if(uiToggle == null)
        {
            return;
        }

        uiToggle.gameObject.SetActive(active);

		// Every page is hidden whether the tab is being shown or hidden. No other tab is selected
		// and the caption is left as it was.
		foreach(KeyValuePair<NEventType, GameObject> kvp in m_PageList) 
		{
			GameObject page = kvp.Value;
			if(page == null)
			{
				continue;
			}

			page.SetActive(false);
		}
		
		NEventTab tab = uiToggle.GetComponent<NEventTab>();
		// The grid is laid out again only when the toggle carries an NEventTab.
		if(tab == null)
		{
			return;
		}
		
		if(m_TabParent != null)
		{
			m_TabParent.repositionNow = false;
			m_TabParent.Reposition();
		}
		if(m_TabScrollView != null)
		{
			m_TabScrollView.ResetPosition();
			if(m_TabScrollView.panel != null)
			{
				m_TabScrollView.panel.Refresh();
			}
		}
    }
    
    void Update()
    {
        // Uses the server clock when a session exists, otherwise the local clock.
        // OnChangeLoginTime is called on every frame in which the calendar date differs from the
        // last login date.
        var serveTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
        if (NUserInstance.sm_Instance != null)
        {
            if (NUserInstance.sm_Instance.LastLoginTime.Date != serveTimeNow.Date)
            {
                NUserInstance.sm_Instance.OnChangeLoginTime();
            }
        }
    }
    public void UpdateGui()
    {
		// Refreshes only the pages that are currently active, then refreshes the new-marks on all
		// tabs.
		foreach(KeyValuePair<NEventType, GameObject> kvp in m_PageList) 
		{
			GameObject page = kvp.Value;
			if(page == null)
			{
				continue;
			}

            if(page != null && page.activeSelf == false)
            {
                continue;
            }

			NEventPage pageScript = page.GetComponent<NEventPage>();
			if(pageScript != null)
			{
				pageScript.UpdateGui();
			}
		}

        UpdateNewMark();
	}
    
    /// <summary>
    /// 해당 페이지 표시 O/X
    /// </summary>
    public void OnClick_Tab(int tagPage)
    {
        // tagPage is the event type as an int, as stored in NEventTab.Index.
        if(m_TabList.ContainsKey((NEventType)tagPage) == false)
        {
            return;
        }
        
        // Acts only while the toggle is on, so a tab being switched off does not change the page.
        if(m_TabList[(NEventType)tagPage].value == false)
        {
            return;
        }
        NEventTab tab = m_TabList[(NEventType)tagPage].GetComponent<NEventTab>();
        if(tab == null)
        {
            return;
        }

        if(NEventInven.sm_Instance != null)
        {
            // Records the type that was opened last.
            NEventInven.sm_Instance.LastEventType = tab.EventType;
        }

        if(m_PageName.ContainsKey(tab.EventType) == true)
        {
            m_TxCaption.text = m_PageName[tab.EventType];
        }
        else
        {
            m_TxCaption.text = string.Empty;
        }

		// Hides all pages, then shows at most one. If the type has no page, for example because
		// its prefab failed to load, every page stays hidden.
		foreach(KeyValuePair<NEventType, GameObject> kvp in m_PageList) 
		{
			GameObject page = kvp.Value;
			if(page == null)
			{
				continue;
			}
			
			page.SetActive(false);
		}

		if(m_PageList.ContainsKey(tab.EventType))
		{
			GameObject page = m_PageList[tab.EventType];
			if(page != null)
			{
				page.SetActive(true);
			}
		}
    }

    public void UpdateNewMark()
    {
        // Does nothing before Start has created any tab.
        if(m_TabList == null || m_TabList.Count <= 0)
        {
            return;
        }

        foreach(KeyValuePair<NEventType, UIToggle> kvp in m_TabList)
        {
            if(kvp.Value == null)
            {
                continue;
            }
            NEventTab tab = kvp.Value.GetComponent<NEventTab>();
            if(tab == null)
            {
                continue;
            }
            
            tab.UpdateNewMark();
        }
    }
}

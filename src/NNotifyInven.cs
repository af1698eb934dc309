/*
 * Queues in-game notification entries and turns them into popup dialogs one at a time, half a
 * second apart. It times them with unscaled device time, so pausing or slowing game time does not
 * stall them. AddNotify filters and enqueues entries, Update drains the queue, and _AddNotify
 * spawns a popup and gives it a slot number from 0 to 4 that the popup uses to position itself.
 * Each popup calls ClearNotifyObj when it closes, which resets the slot counter once none remain.
 * The class also holds event and notice URL lists, page indices, and JSON-shaped classes for
 * notice data.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;
using System;

/// <summary>
/// Notify 창에 보여야 할 데이터 관리
///  Time.timeScale 에 영향을 안 받기 위해서 디바이스 타임을 직접 체크함
/// </summary>
public class NNotifyInven : MonoBehaviour
{
	public static NNotifyInven sm_Instance = null;
	public enum NNotifyType
	{
        UserLevelUp,
        OpenInfiTower,
        OpenPvp,
        OpenDaily,
        OpenRaid,
        CardLevelMax,
        ItemCombine,
        ClearAdv_Easy,
        ClearAdv_Normal,
        ClearAdv_Epic,
		Achievement,
	};

	public class NNotifyInfo
	{
		public NNotifyType m_NotifyType = NNotifyType.UserLevelUp;
		public string m_String = null;
	}

	/// <summary>
	/// Popups currently on screen; each is removed through ClearNotifyObj.
	/// </summary>
	protected List<NNotifyObjGui> m_NotifyObjGuiList = null;
	/// <summary>
	/// Pending entries in arrival order; index 0 is shown next.
	/// </summary>
	protected List<NNotifyInfo> m_NotifyInfoList = null;
	protected float m_ProcTime = 0.0f;
	/// <summary>
	/// Next slot number handed to a popup, cycling from 0 to 4.
	/// </summary>
	protected int m_OrderingCnt = 0;

	public List<NOTICE_URL_INFO> m_EventUrlList = null;
	public List<NOTICE_URL_INFO> m_NoticeUrlList = null;

	public List<NOTICE_URL_INFO> DATA_EVENT_URL_LIST
	{
		get{ return m_EventUrlList; }
	}
	public List<NOTICE_URL_INFO> DATA_NOTICE_URL_LIST
	{
		get{ return m_NoticeUrlList; }
	}

	public int m_EventPage = 0;
	public int m_GameNoticePage = 0;
	bool m_Noticeflag = false;
	public bool NoticeFlag
	{
		get{ return m_Noticeflag; }
		set{ m_Noticeflag = value; }
	}

	void Awake()
	{
		sm_Instance = this;
		m_NotifyObjGuiList = new List<NNotifyObjGui>();
		m_NotifyInfoList = new List<NNotifyInfo>();

		m_EventPage = 0;
		m_GameNoticePage = 0;
	}
	void Start()
	{
		// These lists are created in Start rather than Awake, so they are null if read before this
		// object's Start runs.
		m_EventUrlList = new List<NOTICE_URL_INFO>();
		m_NoticeUrlList = new List<NOTICE_URL_INFO>();
	}
	void Update()
	{
		if (null != m_NotifyInfoList &&
			m_NotifyInfoList.Count > 0)
		{
			// Time only accumulates while entries wait. With three entries queued at once, they
			// appear about 0.5, 1.0 and 1.5 seconds later.
			m_ProcTime += Time.unscaledDeltaTime;
			if (m_ProcTime >= 0.5f)
			{
				_AddNotify(m_NotifyInfoList[0]);
				// The entry is removed even when _AddNotify declines to show it, so a skipped
				// entry is dropped rather than retried.
				m_NotifyInfoList.RemoveAt(0);
				m_ProcTime = 0.0f;
			}
		}
	}
	void OnDestroy()
	{
		sm_Instance = null;
	}

	public int GetNotifyObjGuiListCount()
	{
		// Counts queued entries still waiting, not popups on screen.
		return m_NotifyInfoList.Count;
	}

	public void AddNotify(NNotifyType notifyType, string str = "")
	{
		// Achievement and item-combine entries are discarded when their feature is disabled in
		// config.
		if (false == NConfigManager.EnableAchieve && NNotifyType.Achievement == notifyType)
			return;

		if (false == NConfigManager.EnableCombine && NNotifyType.ItemCombine == notifyType)
			return;

		NNotifyInfo notifyInfo = new NNotifyInfo();

		notifyInfo.m_NotifyType = notifyType;
		notifyInfo.m_String = str;

		m_NotifyInfoList.Add(notifyInfo);

		// The level-up entry is queued first, then at most one unlock entry for the first
		// content-lock level that equals the new user level. The unlock popup therefore follows
		// the level-up popup.
		if(notifyType == NNotifyType.UserLevelUp)
        {
            if (NUserInstance.sm_Instance.UserLevel == NConstantsCS.ContentsLock.infiTowerUserLevel)
            {
                NNotifyInven.sm_Instance.AddNotify(NNotifyType.OpenInfiTower, string.Empty);
            }
            else if (NUserInstance.sm_Instance.UserLevel == NConstantsCS.ContentsLock.pvpUserLevel)
            {
                NNotifyInven.sm_Instance.AddNotify(NNotifyType.OpenPvp, string.Empty);
            }
            else if (NUserInstance.sm_Instance.UserLevel == NConstantsCS.ContentsLock.dailyUserLevel)
            {
                NNotifyInven.sm_Instance.AddNotify(NNotifyType.OpenDaily, string.Empty);
            }
            else if (NUserInstance.sm_Instance.UserLevel == NConstantsCS.ContentsLock.raidUserLevel)
            {
                NNotifyInven.sm_Instance.AddNotify(NNotifyType.OpenRaid, string.Empty);
            }
        }
	}

	public void ClearNotifyObj(NNotifyObjGui notifyObjGui)
	{
		if (null != m_NotifyObjGuiList)
		{
			m_NotifyObjGuiList.Remove(notifyObjGui);

			// Once every popup has closed, the next popup starts again from slot 0.
			if (0 == m_NotifyObjGuiList.Count)
			{
				m_OrderingCnt = 0;
			}
		}
	}
	protected void _AddNotify(NNotifyInfo notifyInfo)
	{
		if (null != NSceneGameRootGui.sm_Instance)
		{
			// While the game GUI is hidden, nothing is shown and the dequeued entry is lost.
			if (false == NSceneGameRootGui.sm_Instance.ShowGameGui)
				return;
		}

		GameObject gameObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NNotifyObjGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (null == gameObj)
		{
			return;
		}

		NNotifyObjGui component = gameObj.GetComponent<NNotifyObjGui>();
		if (null == component)
		{
			// A prefab without the popup component is destroyed, so no empty dialog is left open.
			UnityEngine.GameObject.Destroy(gameObj);
			return;
		}
		
		// 정보 갱신
		component.InitNotify(notifyInfo.m_NotifyType, notifyInfo.m_String, m_OrderingCnt);
		m_OrderingCnt++;
		// The slot wraps after 4: slots go 0, 1, 2, 3, 4 and then back to 0, so at most five
		// positions are used.
		if (m_OrderingCnt > 4)
		{
			m_OrderingCnt = 0;
		}

		m_NotifyObjGuiList.Add(component);
	}
    
    // 공지사항 url을 저장하는 클래스
    public class NOTICE_URL_INFO
    {
        public string URL;
        public string Link;
    }
	// 공지사항 url
	public class NOTICE_URL_LIST
	{
        public string Count;
        public List<NOTICE_URL_INFO> List;
	}

	// 가져온 공지사항 list
	public class NOTICE_JSON_Data
	{
		public NOTICE_URL_LIST Event;
		public NOTICE_URL_LIST Notice;
		public string Notice2;
	}
}

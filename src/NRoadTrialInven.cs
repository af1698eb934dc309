/*
 * Holds the client's road-trial state as a scene singleton: the NetRoadTrialInfo, season timing
 * fields, and the current opponent in NRoadTrialMatchInfo. Other components read it to get the
 * search price and to tell whether the player is searching, which means state 1 with no matched
 * deck. PacketTrialInfo requests fresh info from the session only while a dirty flag is set. Clear
 * raises that flag again and empties the match info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NRoadTrialInven : MonoBehaviour
{
	public static NRoadTrialInven sm_Instance = null;
	public static bool IsValid() { return sm_Instance != null; }

	protected NetRoadTrialInfo m_RoadTrialInfo;

	[HideInInspector]
	public ulong SeasonId;

	[HideInInspector]
	public DateTime StartDT;
	[HideInInspector]
	public DateTime EndDT;
	[HideInInspector]
	public DateTime CalculateEndDT;

	public NetRoadTrialInfo RoadTrialInfo
	{
		set { m_RoadTrialInfo = value; }
		get { return m_RoadTrialInfo; }
	}

	protected bool m_DirtyFlag_Info = true;
	public bool DirtyFlag_Info
	{
		set { m_DirtyFlag_Info = value; }
	}

	#region RoadTrialMatchInfo
	public class NRoadTrialMatchInfo
	{
		public ulong m_User_seq = 0;
		public string m_Nick_name = System.String.Empty;
		public UInt32 m_User_Skill = 0;
		public UInt32 m_User_exp = 0;

		public NCardInfo m_Master_card = null;

		public NTroopDic m_TroopDic = new NTroopDic();

		public NFormationType m_Fmt = NFormationType.FormationType_None;
		public byte m_Fmt_lv = 0;

		// 길드 정보
		public List<NetGuildSkillSimpleInfo> m_GuildSkillInfoList = null;

		public void Clear()
		{
			m_User_seq = 0;
			m_Nick_name = System.String.Empty;
			m_User_Skill = 0;
			m_User_exp = 0;
			m_Master_card = null;
			m_Fmt = NFormationType.FormationType_None;
			m_Fmt_lv = 0;
			if (null != m_TroopDic)
				m_TroopDic.Clear();
			if (m_GuildSkillInfoList != null)
				m_GuildSkillInfoList.Clear();
		}

		public bool IsNormal
		{
			get
			{
				// A match counts as valid only with a nonzero user sequence and a non-empty
				// nickname, so a freshly cleared instance fails this check.
				return (m_User_seq > 0 && !string.IsNullOrEmpty(m_Nick_name));
			}
		}
	}
	#endregion

	// 로드트라이얼 검색 정보
	protected NRoadTrialMatchInfo m_RoadTrialMatchInfo;
	public NRoadTrialMatchInfo RoadTrialMatchInfo { get { return m_RoadTrialMatchInfo; } }

	// 새로운 보상 도착확인 
	private bool m_NewRewardFlag;
	public bool NewRewardFlag
	{
		get { return m_NewRewardFlag; }
		set { m_NewRewardFlag = value; }
	}

	// 최초 입장여부 
	private bool m_RoadTrialInit;
	public bool RoadTrialInit
	{
		get { return m_RoadTrialInit; }
		set { m_RoadTrialInit = value; }
	}

	//
	// Use this for initialization
	//
	void Awake()
	{
		sm_Instance = this;
		m_RoadTrialMatchInfo = new NRoadTrialMatchInfo();
	}

	void Start ()
	{
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	public void Clear()
	{
		m_DirtyFlag_Info = true;
		if (null != m_RoadTrialMatchInfo)
		{
			m_RoadTrialMatchInfo.Clear();
		}
	}

	public bool PacketTrialInfo()
	{
		if (m_DirtyFlag_Info == true)
		{
			// The flag drops before the request starts, so repeated calls send one request until
			// Clear or DirtyFlag_Info raises it again. True is returned even when no session
			// exists.
			m_DirtyFlag_Info = false;
			if (null != NSession.sm_Session)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialInfo());
			}
			return true;
		}

		return false;
	}

	// 만들어진 덱이 있는가?
	public bool IsExistMatchDeck()
	{
		if (null != m_RoadTrialMatchInfo && 
			!m_RoadTrialMatchInfo.m_TroopDic.Empty())
		{
			return true;
		}
		return false;
	}

	// 검색 비용
	public int GetSearchPrice()
	{
		// 지속적으로 검색요청시 비용 발생
		// (서버에서 온 검색 카운트 * MATCH_GOLD_NUM)
		int matchCount = 1;
		if (null != m_RoadTrialInfo)
		{
			matchCount = m_RoadTrialInfo.matchCount;
		}

		// The cost grows linearly with matchCount, which is 1 when no info is loaded, and is
		// capped at 3000. For example, a product of 3500 returns 3000, and a matchCount of 0 gives
		// a price of 0.
		int searchPrice = (int)NConstantsCS.RoadTrialDefine.MATCH_GOLD_NUM * matchCount;

		if (searchPrice > 3000)
		{
			searchPrice = 3000;
		}

		return searchPrice;
	}

	// 매칭 상태인데 매치된 덱이 없다면 검색 상태
	public bool IsSearchState()
	{
		// 매치 결과 상황
		if (null != m_RoadTrialInfo &&
			m_RoadTrialInfo.roadTrialState == 1 && !IsExistMatchDeck())
		{
			return true;
		}
		return false;
	}
}

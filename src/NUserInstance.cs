/*
 * Holds the signed-in player's client-side state as a Unity singleton component: currency
 * balances, stage progress and clear stars, tutorial progress, attendance records, last-played
 * selections, and flags for owned cards. Awake publishes the instance through sm_Instance and
 * creates an empty NUserInfo. Most balance properties read and write that BaseInfo object, while
 * crystal, dagger and skull are also mirrored into WealthInfo objects. After StartWealthSync,
 * Update polls those objects about once a second and asks them to refresh from the server when
 * they report dirty. Static helpers apply server reward lists to inventories and balances, check
 * capacity and balance before receiving or spending, and unlock Google Play achievements. Clear
 * resets the per-account state for a new login, and StartWealthSync must then be called again to
 * resume polling.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NUserInstance : MonoBehaviour
{
  /// <summary>
  /// Gate for the polling in Update. StartWealthSync sets it and ClearWealth resets it, so after
  /// Clear no WealthInfo refresh requests are sent until StartWealthSync is called again.
  /// </summary>
  protected bool m_UpdateWealthSync = false;
	/// <summary>
	/// Unscaled seconds accumulated since the last poll in Update. StartWealthSync seeds it with 1
	/// so that the very next Update crosses the one-second threshold and polls at once, instead of
	/// waiting a full second.
	/// </summary>
	protected float m_ProcTime = 0f;

	/// <summary>
	/// Ensures a WealthInfo exists for Crystal, Dagger and Skull, keeping any entry that is already
	/// stored so its counts and timers survive repeated calls. No LightKey entry is created here,
	/// which is why TowerKey normally falls back to BaseInfo.light_key.
	/// </summary>
	public void CreateWealthInfo()
	{
		if(!m_WealthInfoMap.ContainsKey(WealthType.Crystal))
		{
			m_WealthInfoMap[WealthType.Crystal] = new CrystalInfo();
		}

		if(!m_WealthInfoMap.ContainsKey(WealthType.Dagger))
		{
			m_WealthInfoMap[WealthType.Dagger] = new DaggerInfo();
		}

		if(!m_WealthInfoMap.ContainsKey(WealthType.Skull))
		{
			m_WealthInfoMap[WealthType.Skull] = new SkullInfo();
		}
	}

	/// <summary>
	/// Drops every WealthInfo object and stops polling. Afterwards the crystal, dagger and skull
	/// getters fall back to BaseInfo, because GetWealthInfo returns null until CreateWealthInfo
	/// runs again.
	/// </summary>
	public void ClearWealth()
	{
	  m_UpdateWealthSync = false;

		if (m_WealthInfoMap != null)
			m_WealthInfoMap.Clear();
	}

	/// <summary>
	/// CreateWealthInfo has to run before the flag is raised; otherwise Update would poll an empty
	/// map. Setting m_ProcTime to 1 makes the first poll happen on the next frame.
	/// </summary>
	public void StartWealthSync()
	{
		CreateWealthInfo();

		m_UpdateWealthSync = true;
		m_ProcTime = 1f;
	}

	/// <summary>
	/// WealthType to WealthInfo map that the wealth getters prefer over BaseInfo whenever an entry
	/// exists and reports IsReady.
	/// </summary>
	protected Dictionary<WealthType, WealthInfo> m_WealthInfoMap = new Dictionary<WealthType, WealthInfo>();
	/// <summary>
	/// Scratch set rebuilt on every poll, holding at most two entries: the top menu's main wealth
	/// and the current game mode's wealth. Keeping it as a field avoids allocating a new dictionary
	/// every second.
	/// </summary>
	protected Dictionary<WealthType, WealthInfo> m_CheckWealthInfos = new Dictionary<WealthType, WealthInfo>();
	/// <summary>
	/// Once per unscaled second while syncing, asks the WealthInfo objects that are currently on
	/// screen to refresh. The timer is reset before the early returns, so a missing session key or
	/// a failed seed-time check skips the whole second rather than retrying on the next frame. A
	/// null session does not block the poll; only a present session with an empty key does.
	/// </summary>
	private void Update()
	{
		if(m_UpdateWealthSync == true)
		{
			m_ProcTime += Time.unscaledDeltaTime;

			// Unscaled time is used so that a slowed or paused Time.timeScale does not delay the
			// refresh.
			if(m_ProcTime >= 1f)
			{
			  m_ProcTime = 0f;

          if(NSession.sm_Session != null && string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) == true)
					return;

					if(NApplication.sm_Instance != null && NApplication.sm_Instance.CheckSeedTime() == false)
						return;

					m_CheckWealthInfos.Clear();

          // The top menu's main wealth and the game mode's wealth can be the same type. The
          // ContainsKey checks keep the scratch map from throwing on a duplicate Add, so each
          // WealthInfo is visited once per poll.
          if(NPanelTopMenu.sm_Instance != null)
          {
            WealthType eWealth = NPanelTopMenu.sm_Instance.MainWealthType;
            WealthInfo pInfo = null;
          
            if(m_WealthInfoMap.TryGetValue(eWealth, out pInfo) == true)
            {
              if(m_CheckWealthInfos.ContainsKey(eWealth) == false)
              {
                m_CheckWealthInfos.Add(eWealth, pInfo);
              }
            }
          }

        	if(NGameManager.sm_GameManager != null)
            {
              WealthType eGWealth = NGameManager.sm_GameManager.GetWealthByMode();
              WealthInfo pGinfo = null;

              if(m_WealthInfoMap.TryGetValue(eGWealth, out pGinfo) == true)
              {
                if(m_CheckWealthInfos.ContainsKey(eGWealth) == false)
                {
                  m_CheckWealthInfos.Add(eGWealth, pGinfo);
                }
              }
            }

					// Server time is preferred so that remaining-time calculations match the
					// server clock. Local time is used only when there is no session.
					DateTime curTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

					// Update_RemainedTime runs for every collected entry, locked ones included, so
					// countdowns keep moving. A refresh request is sent only when the entry is
					// both unlocked and dirty at curTime, which keeps requests from stacking while
					// one is pending.
					foreach(KeyValuePair<WealthType, WealthInfo> pair in m_CheckWealthInfos)
					{
            pair.Value.Update_RemainedTime(curTime);
            if(pair.Value.IsLock == true)
              continue;
						if(pair.Value.IsDirty(curTime) == false)
							continue;

            pair.Value.Request_WealthInfo();
					}
			}
		}
	}

	/// <summary>
	/// Returns null for any type with no entry. After ClearWealth, or for LightKey, that makes the
	/// typed getters use BaseInfo.
	/// </summary>
	public WealthInfo GetWealthInfo(WealthType eWealth)
	{
		WealthInfo pInfo = null;
		if(m_WealthInfoMap.TryGetValue(eWealth, out pInfo) == true)
			return pInfo;

		return null;
	}

	/// <summary>
	/// Pushes a new count into the mirrored WealthInfo, if one exists. The uint is cast to int for
	/// SetCount; types without an entry are ignored, so only BaseInfo holds the value.
	/// </summary>
	public void UpdateWealthCount(WealthType eWealth, uint count)
	{
		WealthInfo pInfo = null;
		if(m_WealthInfoMap.TryGetValue(eWealth, out pInfo) == true)
		{
			pInfo.SetCount((int)count);
		}
	}

	/// <summary>
	/// Reads the mirrored count directly and returns 0 when no entry exists. Unlike the
	/// Crystal-style getters, it does not check IsReady and does not fall back to BaseInfo.
	/// </summary>
	public uint GetWealthCount(WealthType eWealth)
	{
		WealthInfo pInfo = null;
		if(m_WealthInfoMap.TryGetValue(eWealth, out pInfo) == true)
		{
			return pInfo.Count;
		}

		return 0;
	}

  public NUserInfo BaseInfo
	{
		get { return _baseUserInfo;  }
		set { _baseUserInfo = value; }
	}	

	/// <summary>
	/// True only while an instance exists and its m_UserType ranks numerically above
	/// UserType_General. With no instance, it is false.
	/// </summary>
	public static bool IsCommander
	{
		get { return (sm_Instance != null) ? ((int)sm_Instance.m_UserType > (int)UserType.UserType_General) : false; }
	}

	ulong MasterCardSeq
	{
		get; set;
	}

	public NCardInstance MasterCardInst
	{
		get; set;
	}

	/// <summary>
	/// Stored as ObscuredUInt in BaseInfo, like most values below, so every read and write passes
	/// through the anti-cheat type's conversions.
	/// </summary>
	public uint SkillIndex
	{
		get { return (uint)BaseInfo.user_skill; }
		set { BaseInfo.user_skill = (ObscuredUInt)value; }
	}

	/// <summary>
	/// Prefers the WealthInfo count once that object is ready, because the polled server value may
	/// be newer than BaseInfo. The setter writes both stores, so a value assigned here is seen
	/// whichever source the getter picks. Crystal, GCrystal, SkulStamina and TowerKey follow the
	/// same pattern.
	/// </summary>
	public uint Dagger
	{
		get 
		{
		  WealthInfo pInfo = GetWealthInfo(WealthType.Dagger);
		  if(pInfo != null && pInfo.IsReady == true)
		  {
		    return pInfo.Count;
		  }
		  
			return (uint)BaseInfo.dagger;
		}
		set
		{
			BaseInfo.dagger = (ObscuredUInt)value;
			UpdateWealthCount(WealthType.Dagger, value);
		}
	}

	/// <summary>
	/// Level-based cap for crystal auto-charge, applied to the crystal WealthInfo on level-up in
	/// ApplyRewardDatas. Below level 20 it is 10 + (level-1)*2, so level 1 gives 10 and level 19
	/// gives 46. From 20 to 29 it is 48 + (level-20)*3, so level 25 gives 63. From 30 on it is 78 +
	/// (level-30)*4, so level 35 gives 98. Without an instance or BaseInfo, it returns
	/// GCRYSTAL_AUTO_CHARGE_CNT_MAX.
	/// </summary>
	public uint CrystalAutoChargeCount
	{
		get 
		{
			uint uiAutoCrystalChargeCount = NConstantsCS.WealthDefine.GCRYSTAL_AUTO_CHARGE_CNT_MAX;

			if (sm_Instance != null && BaseInfo != null)
			{
				uint uiUserLv = (uint)UserLevel;
				if (uiUserLv < 20)
				{
					uiAutoCrystalChargeCount = 10 + (uiUserLv - 1) * 2;
				}
				else if (uiUserLv < 30)
				{
					uiAutoCrystalChargeCount = 48 + (uiUserLv - 20) * 3;
				}
				else
				{
					uiAutoCrystalChargeCount = 78 + (uiUserLv - 30) * 4;
				}
			}

			return uiAutoCrystalChargeCount;
		}
	}

	public uint Crystal
	{
		get 
		{
		  WealthInfo pInfo = GetWealthInfo(WealthType.Crystal);
		  if(pInfo != null && pInfo.IsReady == true)
		  {
		    return pInfo.Count;
		  }
		  
			return (uint)BaseInfo.crystal;
		}
		set
		{
			BaseInfo.crystal = (ObscuredUInt)value;
			UpdateWealthCount(WealthType.Crystal, value);
		}
	}

	/// <summary>
	/// Same storage and same fallback as Crystal; both names read and write the Crystal WealthInfo
	/// and BaseInfo.crystal.
	/// </summary>
	public uint GCrystal
	{
		get 
		{
          WealthInfo pInfo = GetWealthInfo(WealthType.Crystal);
          if(pInfo != null && pInfo.IsReady == true)
		  {
		    return pInfo.Count;
		  }
		  
		  
			return (uint)BaseInfo.crystal;
		}
		set
		{
			BaseInfo.crystal = (ObscuredUInt)value;
			UpdateWealthCount(WealthType.Crystal, value);
		}
	}

	public uint SkulStamina
	{
		get 
		{
		  WealthInfo pInfo = GetWealthInfo(WealthType.Skull);
		  if(pInfo != null && pInfo.IsReady == true)
		  {
		    return pInfo.Count;
		  }
		  
			return (uint)BaseInfo.skull;
		}
		set
		{
			BaseInfo.skull = (ObscuredUInt)value;
			UpdateWealthCount(WealthType.Skull, value);
		}
	}


	/// <summary>
	/// Reads WealthType.LightKey, but CreateWealthInfo never adds that entry, so in practice the
	/// getter returns BaseInfo.light_key and the setter's UpdateWealthCount call finds nothing to
	/// update.
	/// </summary>
	public uint TowerKey
	{
		get 
		{
		  WealthInfo pInfo = GetWealthInfo(WealthType.LightKey);
		  if(pInfo != null && pInfo.IsReady == true)
		  {
		    return pInfo.Count;
		  }
		  
			return (uint)BaseInfo.light_key;
		}
		set
		{
			BaseInfo.light_key = (ObscuredUInt)value;
			UpdateWealthCount(WealthType.LightKey, value);
		}
	}	
	
	public uint Daily
	{
		get { return (uint)BaseInfo.daily; }
		set { BaseInfo.daily = (ObscuredUInt)value; }
	}

	public uint Ruby
	{
		get { return (uint)BaseInfo.ruby; }
		set { BaseInfo.ruby = (ObscuredUInt)value; }
	}

	public uint Diamond
	{
		get { return (uint)BaseInfo.diamond; }
		set { BaseInfo.diamond = (ObscuredUInt)value; }
	}

	/// <summary>
	/// Exposed as long but stored as uint. The setter narrows the value to uint before storing, so
	/// only values within the uint range survive a round trip.
	/// </summary>
	public long Gold
	{
		get { return (uint)BaseInfo.gold; }
		set { BaseInfo.gold = (ObscuredUInt)(uint)value; }
	}

	public uint Honor
	{
		get { return (uint)BaseInfo.honor; }
		set { BaseInfo.honor = (ObscuredUInt)value; }
	}

	public uint Scales
	{
		get { return (uint)BaseInfo.scales; }
		set { BaseInfo.scales = (ObscuredUInt)value; }
	}

	public uint Flag
	{
		get { return (uint)BaseInfo.flag; }
		set { BaseInfo.flag = (ObscuredUInt)value; }
	}

	public uint Mileage
	{
		get { return (uint)BaseInfo.mileage; }
		set { BaseInfo.mileage = (ObscuredUInt)value; }
	}

	public uint UserExp
	{
	  get { return (uint)BaseInfo.user_exp; }
	  set { BaseInfo.user_exp = (ObscuredUInt)value; }
	}

  public string m_NickName
  {
    get { return BaseInfo.nick_name; }
    set { BaseInfo.nick_name = value; }
  }

	public DateTime m_SupportGoldTime
	{
		get { return BaseInfo.support_gold_time; }
		set { BaseInfo.support_gold_time = value; }
	}

 /// <summary>
 /// Starts true so that the first lobby visit treats its info as stale. This class only stores the
 /// flag; other code sets and clears it.
 /// </summary>
 protected bool m_Dirty_LobbyInfo = true;
	public bool Dirty_LobbyInfo
	{
		get { return m_Dirty_LobbyInfo; }
		set { m_Dirty_LobbyInfo = value; }
	}

  public Dictionary<uint, NCardLIbraryInfo> ExistedCardData
	{
		get { return m_ExistedCardData;	}
	}
	/// <summary>
	/// Stored in BaseInfo, so Clear, which replaces BaseInfo, also resets it.
	/// </summary>
	public DateTime m_LastStaminaTime
	{
		get { return BaseInfo.stamina_update_time; }
		set { BaseInfo.stamina_update_time = value; }
	}

  public bool NotifyUserLevel
	{
		get { return m_NotifyUserLevel; }
		set { m_NotifyUserLevel = value; }
	}

	public int LastStageIdx
	{
		get { return m_LastStageIdx; }
		set { m_LastStageIdx = value; }
	}

	/// <summary>
	/// Setting 0 only hides the raid marker and keeps the stored season. A new non-zero value is
	/// stored and shows the marker, while repeating the current value changes nothing. For example,
	/// setting 7 when 5 is stored shows the marker; setting 7 again does not fire ShowRaid.
	/// </summary>
	public ulong LastRaid
	{
		get { return m_LastRaid; }
		set
		{
			if(value == 0)
			{
				ShowRaid = false;
			}
			else if(m_LastRaid != value)
			{
				m_LastRaid = value;
				ShowRaid = true;
			}
		}
	}

	/// <summary>
	/// Any assignment below the raid unlock level is forced to false, and every assignment, even an
	/// unchanged one, tells the lobby GUI to refresh through OnBattleNew.
	/// </summary>
	public bool ShowRaid
	{
		get { return m_bShowRaid; }
		set	
		{
			if (UserLevel < NConstantsCS.ContentsLock.raidUserLevel)
				m_bShowRaid = false;
			else
				m_bShowRaid = value;

			if (NSceneLobbyRootGui.sm_Instance)
				NSceneLobbyRootGui.sm_Instance.OnBattleNew();
		}
	}

  DateTime m_LastLoginTime = new DateTime();
  public DateTime LastLoginTime
  {
    get { return m_LastLoginTime; }
    set { m_LastLoginTime = value; }
  }
  /// <summary>
  /// Formation types map to array slots at their enum value minus one, so a camp type of 1 reads
  /// slot 0. An enum value of 0, or one past the array, returns 1. In-range slots return their
  /// stored value, which Clear resets to 0.
  /// </summary>
  public int GetCampTypeLevel(NFormationType camptype)
  {
    int iNum = (int)camptype - 1;
    if(iNum >= 0 && iNum < m_CampTypeLevelList.Length)
    {
      return m_CampTypeLevelList[iNum];
    }
    return 1;
  }

  /// <summary>
  /// Uses the same enum-minus-one slot mapping as GetCampTypeLevel and silently ignores values out
  /// of range.
  /// </summary>
  public void SetCampTypeLevel(NFormationType camptype, int value)
  {
    int iNum = (int)camptype - 1;
    if (iNum >= 0 && iNum < m_CampTypeLevelList.Length)
    {
      m_CampTypeLevelList[iNum] = value;
    }
  }

  /// <summary>
  /// Public hand-off fields: a bool plus the target stage data that other screens set to request a
  /// move to an adventure or collection stage.
  /// </summary>
  public bool AdvMoveStage;
	public NStageData AdvMoveStageData;
	public bool CollectMoveStage;
	public NStageData CollectMoveStageData;

	/// <summary>
	/// Compared numerically against UserType_General by IsCommander.
	/// </summary>
	[HideInInspector]
	public UserType m_UserType;
	public string m_UserId;	

	/// <summary>
	/// Shop page chosen by the most recent CheckWealthBalance call and read by GoShop. It is
	/// static-call state shared across callers, so whichever check ran last decides the page GoShop
	/// opens.
	/// </summary>
	[HideInInspector]
	public NShopPage m_NSopPage = NShopPage.ShopPage_None;
	[HideInInspector]
	public bool m_ContinueTuto;

	/// <summary>
	/// Set in Awake and nulled in OnDestroy. Every static helper here checks it, so they do nothing
	/// or return false while no instance is alive.
	/// </summary>
	public static NUserInstance sm_Instance = null;
	public static NUserInstance Instance() { return sm_Instance; }

	private NUserInfo _baseUserInfo;	

	[HideInInspector]
	public bool m_Dirty_WorldStepDepth;

	/// <summary>
	/// Per-card-index library info filled by the existed-card request. While m_Dirty_ExistedCard is
	/// true, UpdateExistedCard leaves it untouched.
	/// </summary>
	protected Dictionary<uint, NCardLIbraryInfo> m_ExistedCardData = null;
  protected bool m_NotifyUserLevel = false;
  /// <summary>
  /// Starts true so that the first RequestExistedCardList call fetches from the server; Clear
  /// raises it again for the next account.
  /// </summary>
  protected bool m_Dirty_ExistedCard = true;

  /// <summary>
  /// Public flags and history that this class only stores; other components read and write them.
  /// </summary>
  public DateTime m_Occupation_time;
  public bool m_AdventureWealthPass;
  public bool m_AdventurePeriodCardPass;
  public bool m_AdventurePeriodItemPass;
  public bool m_AdventureOverridePass;

  public List<NetTutorialInfo> m_Tutolist;

  [HideInInspector]
  public NetInvadeHistory m_Invade_history;

  /// <summary>
  /// Publishes the singleton before anything else so that other Awake or Start code can reach it.
  /// The stage depth array is sized to NStageDepth_Max, and GetStageDepth and SetStageDepth bound
  /// their indices by that length.
  /// </summary>
  void Awake()
	{
    sm_Instance = this;
		_baseUserInfo = new NUserInfo();

    m_ExistedCardData = new Dictionary<uint, NCardLIbraryInfo>();
    m_StageDepthList = new ObscuredInt[(int)NStageDepth.NStageDepth_Max];
    MasterCardInst = null;
	}

  /// <summary>
  /// Marks every world and difficulty pair as needing a crystal info request, so the first
  /// Request_AdventureCrystalInfo call for each pair goes to the server.
  /// </summary>
  void Start()
  {
		m_Dirty_WorldStepDepth = true;
		for (int i = 0; i < (int)NAdvStageDepth.NAdvStageDepth_Max; i++)
		{
			for (int l = 0; l < (int)NLevelOfDifficulty.Max; l++)
			{
				m_Dirty_ChapterInfo[i, l] = true;
			}
		}
  }

  void OnDestroy()
  {
    sm_Instance = null;
  }

	/// <summary>
	/// Resets per-account state for a new login: a fresh BaseInfo, attendance lists, stage progress
	/// and stars, camp levels, tutorial list, raid season and wealth mirrors. m_ExistedCardData is
	/// kept, but its dirty flag is raised, so UpdateExistedCard ignores cards until the next
	/// RequestExistedCardList call. ClearWealth also stops polling.
	/// </summary>
	public void Clear()
	{
    MasterCardInst = null;
		m_UserId = string.Empty;
		_baseUserInfo = new NUserInfo();

    // These two lists are field-initialized and never reassigned in this class, so no null check
    // is needed before Clear here.
    m_AttendenceInstance.Clear();
    m_AttendenceCheckList.Clear();

    if (m_StageDepthList != null)
    {
      for (int i = 0; i < m_StageDepthList.Length; i++)
        m_StageDepthList[i] = 0;
    }	

		   m_StageClearStars.Clear();

		m_Dirty_WorldStepDepth = true;
		if (m_Dirty_ChapterInfo != null)
		{
			for (int i = 0; i < (int)NAdvStageDepth.NAdvStageDepth_Max; i++)
			{
				for (int l = 0; l < (int)NLevelOfDifficulty.Max; l++)
				{
					m_Dirty_ChapterInfo[i, l] = true;
				}
			}
		}

    if (m_CampTypeLevelList != null)
    {
      for(int i=0; i<m_CampTypeLevelList.Length; i++)
      {
        m_CampTypeLevelList[i] = 0;
      }
    }

		m_Tutolist = null;
		// Writes the field directly, skipping the LastRaid setter, so ShowRaid and the lobby
		// refresh are not triggered during a reset.
		m_LastRaid = 0u;

		ClearWealth();
	  m_Dirty_ExistedCard = true;
	}

	/// <summary>
	/// Records the login time and marks the shop, package and event inventories as needing a
	/// day-based refresh. Each inventory is touched only if its own singleton exists. The time is
	/// stored through sm_Instance rather than this object.
	/// </summary>
	public void OnChangeLoginTime()
	{
    DateTime curTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
    sm_Instance.LastLoginTime = curTime;

    if (NShopPackageInven.sm_Instance)
    {
      NShopPackageInven.sm_Instance.DirtyDay_7DayEvent = true;
      NShopPackageInven.sm_Instance.DirtyDay_7DayRuby = true;
    }

    if (NShopInven.sm_Instance)
    {
      NShopInven.sm_Instance.DirtyFlag = true;
      NShopInven.sm_Instance.DirtyDay = true;
    }

    if (NShopPackageInven.sm_Instance)
    {
      NShopPackageInven.sm_Instance.DirtyDay = true;
    }

    if (NEventInven.sm_Instance)
    {
      NEventInven.sm_Instance.OnChangeLoginTime();
    }
	}
	/// <summary>
	/// Starts at most one crystal-info request per chapter and difficulty: the flag is cleared
	/// before the coroutine starts, so repeated calls return false until Start, Clear or another
	/// writer sets the flag again. Chapters outside the first dimension also return false. The
	/// difficulty value is used as the second index as given.
	/// </summary>
	public bool Request_AdventureCrystalInfo(int chapter, NLevelOfDifficulty difficulty)
	{
		if( m_Dirty_ChapterInfo != null &&
		    chapter >= 0 && chapter < m_Dirty_ChapterInfo.GetLength(0) &&
			m_Dirty_ChapterInfo[chapter, (int)difficulty])
		{
			m_Dirty_ChapterInfo[chapter, (int)difficulty] = false;
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureCrystalInfo(chapter, difficulty));
			return true;
		}
		return false;
	}

  #region Stage
  /// <summary>
  /// Stage progress is a single high-water mark per depth type: index N counts as cleared when the
  /// stored depth is at least N. For example, depth 12 clears stages 1 to 12.
  /// </summary>
  public bool IsClearStage(NStageDepth stageDepth, int index)
  {
    return GetStageDepth(stageDepth) >= index;
  }

  public int GetStageDepth(NStageDepth stageDepth)
  {
    // Depth types past the array, such as NStageDepth_Max itself, report 0, meaning nothing
    // cleared.
    if ((int)stageDepth >= m_StageDepthList.Length)
      return 0;

    return (int)m_StageDepthList[(int)stageDepth];
  }

  /// <summary>
  /// For Adventure, reports the difficulty of the stage the player would play next: the stage at
  /// depth+1, or the current stage when the next one belongs to a locked world or does not exist.
  /// For example, with depth 12, stage 13's difficulty is used unless stage 13's world is locked.
  /// Every other depth type, and any lookup failure, gives Easy.
  /// </summary>
  public NLevelOfDifficulty GetLevelOfDifficulty(NStageDepth stageDepth)
  {
    if ((int)stageDepth >= m_StageDepthList.Length)
      return NLevelOfDifficulty.Easy;

    int stageIndex = GetStageDepth(stageDepth);
    if (stageDepth == NStageDepth.Adventure)
    {
      NStageData nextStage = null;
      if (NDataManager.sm_Instance != null)
      {
        nextStage = NDataManager.sm_Instance.FindStageData(stageIndex + 1);
        if (nextStage != null)
        {
          NWorldData worldData = NDataManager.sm_Instance.FindWorldDataMap((int)nextStage.m_World);
          // lock상태라면 스테이지index얻을 때, 데이터 갱신이 되지 않았으므로 이쪽으로 오지 않도록. 
          if (worldData != null && worldData.m_LockWorkd == true)
          {
            nextStage = NDataManager.sm_Instance.FindStageData(stageIndex); // 이동되지 않은 이전 currentStage의 데이터
          }
        }
        if (nextStage == null)
          nextStage = NDataManager.sm_Instance.FindStageData(stageIndex);
      }
      if (nextStage != null)
        return nextStage.m_LevelOfDifficulty;
    }
    return NLevelOfDifficulty.Easy;
  }

  // 현재 진행된 스테이지를 설정한다.
  public void SetStageDepth(NStageDepth stageDepth, int depth, bool check_clear = true)
  {
    // With check_clear true, any depth already reached is ignored, so progress only moves forward:
    // stored 10, a call with 8 leaves 10 and a call with 11 stores 11. Passing false lets a caller
    // lower the value, for example when restoring from server data.
    if (IsClearStage(stageDepth, depth) && check_clear == true)
      return;

    if ((int)stageDepth > m_StageDepthList.Length)
      return;

    m_StageDepthList[(int)stageDepth] = depth;
  }

  // stageIdx : 스테이지 번호
  // result   : return 된 값은 0, 1, 2, 3 중의 하나, 0 이면 Clear하지 못함
  public byte GetStageClearStar(int stageIdx)
  {
    // Returns the stored grade, or 0 when the stage has no record, which callers read as not
    // cleared.
    if (m_StageClearStars.ContainsKey(stageIdx))
      return m_StageClearStars[stageIdx];

    return 0;
  }

  /// <summary>
  /// True only when every stage of the chapter at difficulty index lod has a stored grade of at
  /// least MAX_CLEAR_STAR. Any null stage, missing record or lower grade gives false, as do a
  /// missing chapter or data manager and an lod past the list. A difficulty whose stage list is
  /// empty counts as perfect, because the loop never runs.
  /// </summary>
  public bool IsPerfectChapterClear(int chater, int lod)
  {
    if (NDataManager.sm_Instance == null)
      return false;

    NChapterData chapterData = NDataManager.sm_Instance.FindChapterData(chater);
    if (chapterData == null)
      return false;

    if (lod >= chapterData.m_StageList.Length)
      return false;

    if (chapterData.m_StageList[lod] == null)
      return false;

    foreach (NStageData stageData in chapterData.m_StageList[lod])
    {
      if (stageData == null)       
        return false;

      if (m_StageClearStars.ContainsKey(stageData.m_StageIndex) == false)
				return false;
						
      if (m_StageClearStars[stageData.m_StageIndex] < NConstantsCS.AdventureDefine.MAX_CLEAR_STAR)
        return false;
    }

    return true;
  }

  //스테이지 클리어 등급 설정
  //stageIdx : 스테이지 번호
  //value    : 1, 2, 3 중의 하나의 값이 입력
  public void SetStageClearStar(int stageIdx, byte grade)
  {
    // Stage 0 and grade 0 are rejected, so 0 never gets stored as a record. Grades only increase:
    // with 2 stored, setting 1 keeps 2 and setting 3 stores 3.
    if (stageIdx == 0 || grade == 0)
      return;

    if (m_StageClearStars.ContainsKey(stageIdx) == false)
      m_StageClearStars.Add(stageIdx, grade);
    else
    {
      if (m_StageClearStars[stageIdx] < grade)
        m_StageClearStars[stageIdx] = grade;
    }
  }

  // 123,123,231
  public void SetStageClearStar(int chater, NLevelOfDifficulty difficulty, string clearstar)
  {
    // Parses a comma-separated grade list in which position i stands for stage number i+1 of the
    // given chapter and difficulty. For example, "3,0,2" stores 3 for stage 1, skips stage 2
    // because 0 is ignored, and stores 2 for stage 3. Each stored grade goes through
    // SetStageClearStar, so existing higher grades are kept.
    if (string.IsNullOrEmpty(clearstar))
      return;

    string[] starList = clearstar.Split(new char[] { ',' });
    if (starList == null)
      return;

    for (int i = 0; i < starList.Length; i++)
    {
      byte star = 0;
      // Convert.ToByte throws on empty text, non-numbers and values above 255. Catching here skips
      // only that entry and keeps the remaining positions aligned with their stage numbers.
      try
      {
        star = Convert.ToByte(starList[i]);
      }
      catch (Exception)
      {
        continue;
      }

      if (star == 0)
        continue;

      int stageindex = 0;
      if (NDataManager.sm_Instance != null)
      {
        NStageData stageData = NDataManager.sm_Instance.FindStageData(chater, i + 1, difficulty);
        if (stageData != null)
        {
          stageindex = stageData.m_StageIndex;
        }
      }

      // A stage number with no stage data, or no data manager, leaves the index at 0 and is
      // skipped.
      if (stageindex == 0)
        continue;

      SetStageClearStar(stageindex, star);
    }
  }
  #endregion

	public int GetAdvStageDepthMax()
	{
		return 0;
	}

	/// <summary>
	/// Matches by card GUID against MasterCardInst. An empty GUID, or no master card set, is never
	/// a match.
	/// </summary>
	public bool IsMasterCard(string cardGuid)
	{
		if (string.IsNullOrEmpty(cardGuid))
			return false;

		if (MasterCardInst != null && MasterCardInst.m_CardGuid == cardGuid)
		  return true;

		return false;
	}

  /// <summary>
  /// Recomputed from BaseInfo.user_exp on every read, so callers such as ApplyRewardDatas can
  /// compare the level before and after an exp change without any cached value going stale.
  /// </summary>
  public int UserLevel
	{
		get 
		{
			return NDataManager.GetUserLevel(Convert.ToInt32((uint)BaseInfo.user_exp));
		}
	}

  /// <summary>
  /// Returns true when the player is below RequiredLevel and the content must be blocked; in that
  /// case it also opens a localized notice naming the content and the level. False means the level
  /// is high enough and nothing is shown.
  /// </summary>
  public bool UserLevelMessage(string contentsName, int RequiredLevel)
	{
		if (UserLevel < RequiredLevel)
		{
			string NotEnoughUserLevel = string.Format(NUtil.Localize("Format_ShotUserLevelByContent"), contentsName, RequiredLevel);
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NotEnoughUserLevel);
			return true;
		}

		return false;
	}


	/// <summary>
	/// Uses the Epic difficulty's last stage for the given world and compares it with adventure
	/// progress. A world with no such stage, index 0, is never reported as cleared.
	/// </summary>
	public bool IsClearAdventure(NAdvStageDepth advStageDepth)
	{
		int lastStageIndex = 0;
		if (NDataManager.sm_Instance != null)
			lastStageIndex = NDataManager.sm_Instance.GetLastStageIndex(advStageDepth, NLevelOfDifficulty.Epic);

		if (lastStageIndex > 0 && lastStageIndex <= GetStageDepth(NStageDepth.Adventure))
			return true;

		return false;
	}

	/// <summary>
	/// adventure - 모험모드
	/// story - 스토리모드
	/// adventure_normal - 월드
	/// chapter - 챕터
	/// Stage - 스테이지
	/// </summary>
	protected ObscuredInt[] m_StageDepthList;

  /// <summary>
  /// Best grade per stage index, filled by the SetStageClearStar overloads and emptied by Clear.
  /// </summary>
  protected Dictionary<int, byte> m_StageClearStars = new Dictionary<int, byte>();

	/// <summary>
	/// Indexed by world and then difficulty. A true entry lets Request_AdventureCrystalInfo send
	/// one request for that pair; Start and Clear set every entry to true.
	/// </summary>
	[HideInInspector]
	public bool[,] m_Dirty_ChapterInfo = new bool[(int)NAdvStageDepth.NAdvStageDepth_Max, (int)NLevelOfDifficulty.Max];
	public int[] m_CampTypeLevelList = new int[(int)NFormationType.Max];

	/// <summary>
	/// Worlds below NAdvStageDepth_Normal10 are measured against Adventure progress and
	/// NAdvStageDepth_DragonBalley against Story progress. Every other world returns false even if
	/// its last stage exists.
	/// </summary>
	public bool IsClearAdventure(NAdvStageDepth advStageDepth, NLevelOfDifficulty levelOfDifficulty)
	{
		int lastStageIndex = 0;
		if (NDataManager.sm_Instance != null)
			lastStageIndex = NDataManager.sm_Instance.GetLastStageIndex(advStageDepth, levelOfDifficulty);

		if (advStageDepth < NAdvStageDepth.NAdvStageDepth_Normal10)
		{
			if (lastStageIndex > 0 && GetStageDepth(NStageDepth.Adventure) >= lastStageIndex)
				return true;
		}
		else if (NAdvStageDepth.NAdvStageDepth_DragonBalley == advStageDepth)
		{
			if (lastStageIndex > 0 && GetStageDepth(NStageDepth.Story) >= lastStageIndex)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Looks the stage up in NDataManager and uses Adventure progress. An unknown index yields null
	/// stage data and so false.
	/// </summary>
	public bool IsClearStage(int stageIdx)
	{
		return IsClearStage(NDataManager.sm_Instance.FindStageData(stageIdx));
	}

	/// <summary>
	/// Only Adventure depth is consulted, whatever mode the stage belongs to.
	/// </summary>
	public bool IsClearStage(NStageData stageData)
	{
		if (stageData == null)
			return false;

		if (stageData.m_StageIndex <= GetStageDepth(NStageDepth.Adventure))
			return true;

		return false;
	}

	/// <summary>
	/// 지정한 챕터가 클리어되었는지 확인한다.
	/// </summary>
	/// <param name="chapter">챕터</param>
	/// <param name="world">월드</param>
	/// <param name="levelOfDifficulty">난이도</param>
	/// <returns>클리어되었으면 true를 반환</returns>
	public bool IsClearChapter(int chapter, NLevelOfDifficulty levelOfDifficulty, NAdvStageDepth world)
	{
		// Same split as the two-argument IsClearAdventure, but scoped to one chapter's last stage.
		// A missing data manager or chapter gives index 0 and false.
		var nLastStageIndex = NDataManager.sm_Instance ? NDataManager.sm_Instance.GetLastStageIndex(chapter, levelOfDifficulty, world) : 0;

		if (nLastStageIndex == 0)
			return false;

		if (world < NAdvStageDepth.NAdvStageDepth_Normal10)
		{
			if (nLastStageIndex <= GetStageDepth(NStageDepth.Adventure))
				return true;
		}
		else if (NAdvStageDepth.NAdvStageDepth_DragonBalley == world)
		{
			if (nLastStageIndex <= GetStageDepth(NStageDepth.Story))
				return true;
		}

		return false;
	}

  /// <summary>
  /// Applies a server reward list to the client. Cards and items are added to their inventories;
  /// most currencies are overwritten with FinalCount, which is treated as the new balance and not a
  /// delta; account exp adds RewardCount. Cards, six-grade cards and items are counted along the
  /// way and passed to UpdateAchievement once at the end, so the achievement and GUI refreshes run
  /// once per list. A null list does nothing, and null entries are skipped.
  /// </summary>
  public static void ApplyRewardDatas(NetRewardData[] reward_array)
  {
    if (reward_array == null)
      return;

    int nGetCardCnt = 0;
    int nGetCard6Grade = 0;
    int nGetItemCnt = 0;

    foreach (NetRewardData reward_data in reward_array)
    {
      if (reward_data == null)
        continue;

      switch (reward_data.RewardReposit)
      {
        case NRewardReposit.CardInven:
          {
            if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
            {
              // HP and MP rates for the new card start at 100, and the card is flagged new so the
              // GUI can mark it. A non-zero is_lock locks it.
              NCardInstance card_inst = new NCardInstance(new NCardInfo
              {
                card_index = reward_data.RewardIndex,
                card_seq = reward_data.RewardGuid,
                road_trial_hp_rate = 100,
                road_trial_mp_rate = 100
              });
              card_inst.newCard = true;
              card_inst.IsLock = reward_data.is_lock > 0;

              var bIsBattle = false;
              if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game)
              {
                bIsBattle = true;
              }
              // During a game scene, a main card is queued for notification only when no card of
              // its group is owned yet. This check must come before TroopJoin, because once the
              // card joins, the group lookup would find the card itself.
              if (bIsBattle)
              {
                // 튜토리얼 표시로 2개이상 카드중복 처리
                if (NCardTroopInven.sm_Instance.TroopDic.FindCardInstByGroup(card_inst.CardData.m_CardGroup) == null &&
                    card_inst.IsMainCard())
                  NCardTroopInven.sm_Instance.AddCardNotifyList(card_inst);
              }
              NCardTroopInven.sm_Instance.TroopDic.TroopJoin(card_inst);

              if (sm_Instance != null)
              {
                // Registers the card in the owned-card library so its max-level flag is tracked;
                // this is skipped while that library is marked dirty.
                sm_Instance.UpdateExistedCard(card_inst);
              }

              ++nGetCardCnt;
              if (6 == card_inst.GetCardGrade())
              {
                ++nGetCard6Grade;
              }
            }
          }
          break;

        case NRewardReposit.ItemInven:
          {
            if (NItemInven.sm_Instance != null)
            {
              // An item whose GUID already exists only has its count replaced by FinalCount; a new
              // GUID creates an instance flagged new. nGetItemCnt is incremented even when no item
              // inventory exists.
              NItemInstance item_inst = NItemInven.sm_Instance.FindItemInst(reward_data.RewardGuid);
              if (item_inst == null)
              {
                item_inst = new NItemInstance(new NItemInfo
                {
                  item_index = reward_data.RewardIndex,
                  item_seq = reward_data.RewardGuid,
                  item_count = (UInt16)reward_data.FinalCount,
                });
                item_inst.newItem = true;
                item_inst.IsLock = reward_data.is_lock > 0;
                NItemInven.sm_Instance.AddItemInst(item_inst);
              }
              else
              {
        item_inst.m_ItemCount = (int)reward_data.FinalCount;
              }
            }

            if (NItemInven.sm_Instance != null)
            {
              NItemInven.sm_Instance.UpdateItemCombinePossibleList();
              // Each combinable recipe is announced once: m_Notify is set before the notice is
              // sent, so later rewards do not repeat it. With combining disabled in config, the
              // flag is still set and no notice is sent.
              for (int i = 0; i < NItemInven.sm_Instance.ItemCombinePossibleList.Count; i++)
              {
                if (NItemInven.sm_Instance.ItemCombinePossibleList[i].m_Notify == false)
                {
                  NItemInven.sm_Instance.ItemCombinePossibleList[i].m_Notify = true;
                  if (NConfigManager.EnableCombine == true)
                  {
                    NItemCombineData combineData = NItemInven.sm_Instance.ItemCombinePossibleList[i].m_ItemCombine;
                    NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ItemCombine, combineData.m_ItemData.GetItemNameNS());
                  }
                }
              }
            }

            ++nGetItemCnt;
          }
          break;

        case NRewardReposit.GoldInven:
          {
            if (sm_Instance != null)
            {
              // FinalCount is narrowed to Int32 before reaching the long Gold property.
              sm_Instance.Gold = (Int32)reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.RubyInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Ruby = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.CrystalInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Crystal = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.DaggerInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Dagger = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.LightKeyInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.TowerKey = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.SkullInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.SkulStamina = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.DiamondInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Diamond = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.HonorInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Honor = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.ScalesInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Scales = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.FlagInven:
          {
            if (sm_Instance != null)
            {
              sm_Instance.Flag = reward_data.FinalCount;
            }
          }
          break;

        case NRewardReposit.AccountExpInven:
          {
            if (sm_Instance != null)
            {
              // The level is sampled before and after adding exp, so a single reward that crosses
              // several levels reports them all. For example, going from level 4 to level 6 sends
              // 2 to the Account_LevelUp achievement. Only an actual level gain raises the flag,
              // the notice and the new crystal auto-charge cap.
              int preUserLevel = sm_Instance.UserLevel;
              sm_Instance.UserExp += reward_data.RewardCount;
              int nowUserLevel = sm_Instance.UserLevel;

              int subUserLevel = nowUserLevel - preUserLevel;
              if (subUserLevel > 0 && NAchieveInven.sm_Instance != null)
              {
                NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Account_LevelUp, 0, (uint)subUserLevel);
                sm_Instance.NotifyUserLevel = true;

                if (NNotifyInven.sm_Instance)
                  NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.UserLevelUp);

                var cCrystalInfo = sm_Instance.GetWealthInfo(WealthType.Crystal);
                if (cCrystalInfo != null)
                {
                  cCrystalInfo.SetAutoChargeMaxCount(sm_Instance.CrystalAutoChargeCount);
                }
              }

              // 구글 업적
              if (nowUserLevel >= 5)
              {
                var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_USER_LEVEL_5>");
                if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
                {
                  SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_USER_LEVEL_5>");
                }
              }
              if (nowUserLevel >= 15)
              {
                var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_USER_LEVEL_15>");
                if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
                {
                  SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_USER_LEVEL_15>");
                }
              }
              if (nowUserLevel >= 30)
              {
                var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_USER_LEVEL_30>");
                if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
                {
                  SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_USER_LEVEL_30>");
                }
              }
              if (nowUserLevel >= 40)
              {
                var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_USER_LEVEL_40>");
                if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
                {
                  SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_USER_LEVEL_40>");
                }
              }
            }
          }
          break;

        // These reposit types are recognized but need no client change; listing them keeps them
        // out of the error log in the default branch.
        case NRewardReposit.CardExpInven:
          break;

        case NRewardReposit.ItemInvenFromTrade:
          // 실제 아이템인벤에 추가되지 않으나 보상 목록에 넣어주기 때문에 처리.
          break;

        case NRewardReposit.MileageInven:
          // 사용하지 않는 마일리지 보상에 대한 처리
          break;

        default:
          Debug.LogError("Unkown Reposit Type : " + reward_data.RewardReposit.ToString());
          break;
      }
    }

    UpdateAchievement(nGetCardCnt, nGetCard6Grade, nGetItemCnt);
  }

  /// <summary>
  /// Adds a single card received outside a reward list and then runs the same achievement and GUI
  /// refresh. The passed NetCardInfo itself gets HP and MP rates of 100 before conversion. Unlike
  /// ApplyRewardDatas, no lock state is set and no notification is queued.
  /// </summary>
  public static void ApplyRewardCard(NetCardInfo newNetCardInfo)
  {
    if (newNetCardInfo == null)
      return;

    int nGetCardCnt = 0;
    int nGetCard6Grade = 0;
    int nGetItemCnt = 0;

    if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
    {
      newNetCardInfo.road_trial_hp_rate = 100;
      newNetCardInfo.road_trial_mp_rate = 100;

      NCardInstance card_inst = new NCardInstance(NCardInfo.ConverToNCardInfo(newNetCardInfo));
      card_inst.newCard = true;
      NCardTroopInven.sm_Instance.TroopDic.TroopJoin(card_inst);

      if (sm_Instance != null)
      {
        sm_Instance.UpdateExistedCard(card_inst);
      }

      ++nGetCardCnt;
      if (6 == card_inst.GetCardGrade())
      {
        ++nGetCard6Grade;
      }
    }

    UpdateAchievement(nGetCardCnt, nGetCard6Grade, nGetItemCnt);
  }
  /// <summary>
  /// Runs Google Play achievement checks for what was just received and refreshes the collection,
  /// item-combine and lobby new-mark views. Card and item totals come from the in-game achievements
  /// 30001 and 40001, and the six-grade check counts owned six-grade cards. Each unlock call is
  /// sent only for achievements that are known and not yet unlocked.
  /// </summary>
  public static void UpdateAchievement(int nGetCardCnt, int nGetCard6Grade, int nGetItemCnt)
  {
    if (nGetCardCnt > 0)
    {
      // main 카드 획득 업적
      NAchieveInven.AchieveInstance cAchieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(30001);
      if (cAchieveInst != null)
      {
        // Reconstructs the lifetime total: the condition counts of all completed steps, 0 to
        // Step-1, plus progress within the current step. For example, Step 2 with conditions 10
        // and 30 and Count 15 gives 55, which passes the 50 threshold but not 100.
        uint iRealtimeCnt = 0u;

        NAchieveData cAchieveData = NDataManager.sm_Instance.FindAchieveDataMap(30001);
        if (cAchieveData != null)
        {
          for (int i = 0; i < cAchieveInst.Step; i++)
          {
            NAchieveData.DetailStep DetailStep = cAchieveData.GetDetail(i);
            if (DetailStep != null)
            {
              iRealtimeCnt = iRealtimeCnt + DetailStep.m_ConditionCount;
            }
          }
        }
        iRealtimeCnt = iRealtimeCnt + cAchieveInst.Count;

        if (iRealtimeCnt >= 50)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_CARD_50>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_CARD_50>");
          }
        }
        if (iRealtimeCnt >= 100)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_CARD_100>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_CARD_100>");
          }
        }
        if (iRealtimeCnt >= 500)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_CARD_500>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_CARD_500>");
          }
        }
        if (iRealtimeCnt >= 1000)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_CARD_1000>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_CARD_1000>");
          }
        }
      }
    }

    // 6성 카드 획득 업적
    if (nGetCard6Grade > 0)
    {
      var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_GRADE6_CARD_1>");
      if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
      {
        // Uses the owned six-grade count rather than the number just received, so 5 can unlock
        // even when this reward had only one.
        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 1)
        {
          SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_GRADE6_CARD_1>");
        }
      }
      achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_GRADE6_CARD_5>");
      if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
      {
        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 5)
        {
          SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_GRADE6_CARD_5>");
        }
      }
    }

    if (nGetItemCnt > 0)
    {
      // 재료 획득 업적
      NAchieveInven.AchieveInstance cAchieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(40001);
      if (cAchieveInst != null)
      {
        uint iRealtimeCnt = 0;

        NAchieveData cAchieveData = NDataManager.sm_Instance.FindAchieveDataMap(40001);
        if (cAchieveData != null)
        {
          for (int i = 0; i < cAchieveInst.Step; i++)
          {
            NAchieveData.DetailStep DetailStep = cAchieveData.GetDetail(i);
            if (DetailStep != null)
            {
              iRealtimeCnt = iRealtimeCnt + DetailStep.m_ConditionCount;
            }
          }
        }
        iRealtimeCnt = iRealtimeCnt + cAchieveInst.Count;

        // Item thresholds use strict comparison, unlike the card ones: a total of exactly 50 does
        // not pass the 50 check.
        if (iRealtimeCnt > 50)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_ITEM_50>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_ITEM_50>");
          }
        }
        if (iRealtimeCnt > 100)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_ITEM_100>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_ITEM_100>");
          }
        }
        if (iRealtimeCnt > 500)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_ITEM_500>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_ITEM_500>");
          }
        }
        if (iRealtimeCnt > 1000)
        {
          var achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<ACHIEVEMENT_ID_ITEM_1000>");
          if (achievement != null && achievement.State != GPAchievementState.STATE_UNLOCKED)
          {
            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<ACHIEVEMENT_ID_ITEM_1000>");
          }
        }
      }
    }


    // These refreshes depend only on the counts passed in. The lobby new marks refresh on every
    // call, even one with all counts at zero.
    if (NCollectionInven.sm_Instance != null && nGetCardCnt > 0)
    {
      NCollectionInven.sm_Instance.UpdateNewCollection();
    }
    if (NItemInven.sm_Instance != null && nGetItemCnt > 0)
    {
      NItemInven.sm_Instance.UpdateItemCombinePossibleList();
    }
    if (NSceneLobbyRootGui.sm_Instance != null)
    {
      NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
    }
  }

    // 실제 아이템 스팩만큼 체크, 실제 인벤토리에 들어가는 스팩
  // NetRewardData의 Count가 1보다 큰 경우에도 스팩상으로는 1개를 먹는 것으로 처리(화폐류 및 스태미나 제외)
  public static int RewardItemInvenCheckSumCount(NRewardData.NRewardBase reward)
  {
    // Counts inventory slots one reward would take: each non-null item needs one slot unless it is
    // a stackable item whose existing stack can hold the added amount without exceeding its max.
    // For example, a stack of 90 with max 99 absorbs 5 more and needs no slot, while 20 more needs
    // one. Amounts above one are still a single slot. It relies on NItemInven.sm_Instance for the
    // stack lookup.
    Int32 checksumcount = 0;
    NItemData[] itemdata = reward.GetItems();
    if (itemdata != null)
    {
      foreach (NItemData data in itemdata)
      {
        if (data == null)
          continue;

        if (data.IsCountItem() == true)
        {
          NItemInstance forcount = NItemInven.sm_Instance.FindCountItemInstByIndexNoMax(data.m_ItemIndex);
          if (forcount != null && forcount.m_ItemCount + data.m_ItemCount <= data.m_ItemCountMax)
            continue;
        }
        checksumcount += 1; 
      }
    }
    return checksumcount;
      }

  // PRESERVE_START
  // 보상 받기 전에 인벤토리 체크 로직
  public static bool CheckRepositAvailableSpace(out string error_message, NRewardData reward_data)
    {
    // Checks every reward in the bundle before anything is granted and stops at the first one that
    // does not fit, leaving that reposit's localized message in error_message. Item rewards are
    // sized in slots by RewardItemInvenCheckSumCount, and all others by the reward's maximum
    // count. A missing instance or bundle returns false with an empty message.
    error_message = string.Empty;
    if (NUserInstance.sm_Instance == null || reward_data == null)
      return false;

    foreach (NRewardData.NRewardBase reward in reward_data.m_Rewards)
    {
      if (reward == null)
        continue;
      if (reward.Reposit == NRewardReposit.ItemInven)
      {
        // A single lottery-type item needing one slot is checked against the card inventory
        // instead of the item inventory. If one slot is needed but the reward holds several items,
        // no check runs for that reward.
        if (RewardItemInvenCheckSumCount(reward) == 1)
        {
          NItemData[] itemdata = reward.GetItems();
          if (itemdata.Length == 1)
          {
            if (itemdata[0].m_ItemType == NItemType.HighCardLottery ||
                itemdata[0].m_ItemType == NItemType.NorCardLottery ||
                itemdata[0].m_ItemType == NItemType.PeriodCardLottery ||
                itemdata[0].m_ItemType == NItemType.PeriodItemLottery ||
                itemdata[0].m_ItemType == NItemType.ChoiceCardLottery ||
                itemdata[0].m_ItemType == NItemType.PeriodChoiceCardLottery ||
                itemdata[0].m_ItemType == NItemType.AttendChoiceCardLottery)
            {
              if (CheckRepositAvailableSpace(out error_message, NRewardReposit.CardInven, RewardItemInvenCheckSumCount(reward)) == false)
                return false;
            }
            else
            {
              if (CheckRepositAvailableSpace(out error_message, reward.Reposit, RewardItemInvenCheckSumCount(reward)) == false)
                return false;
            }
          }
        }
        else
        {
          if (CheckRepositAvailableSpace(out error_message, reward.Reposit, RewardItemInvenCheckSumCount(reward)) == false)
            return false;
        }
      }
      else
      {
        if (CheckRepositAvailableSpace(out error_message, reward.Reposit, reward.GetCount(NRewardData.NRewardBase.CountType.Max)) == false)
          return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Compares free space in one reposit with check_num. For inventories, free space is the BaseInfo
  /// max minus the current count; for wealth, it is the wealth cap constant minus the balance. For
  /// example, a cap of 100 with a balance of 95 fits 5 but not 6. A dirty card or item inventory
  /// returns true without counting. Reposits with no case leave space at 0, so they fail for any
  /// check_num above 0 with an empty message.
  /// </summary>
  public static bool CheckRepositAvailableSpace(out string error_message, NRewardReposit reposit, Int64 check_num = 1)
  {
    error_message = string.Empty;
    if (sm_Instance == null)
      return false;

    Int64 available_space = 0;
    switch (reposit)
    {
      case NRewardReposit.CardInven:
        if (NCardTroopInven.sm_Instance == null || NCardTroopInven.sm_Instance.TroopDic == null)
          return false;
        if (NCardTroopInven.sm_Instance.DirtyFlag == true)
          return true;
        available_space = (uint)sm_Instance.BaseInfo.card_inven_max_count - NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList().Count;
        error_message = NUtil.Localize("ERROR_NOT_ENOUGH_CARD_INVENTORY");
        break;
      case NRewardReposit.ItemInven:
        if (NItemInven.sm_Instance == null)
          return false;
        if (NItemInven.sm_Instance.Dirty == true)
          return true;
        available_space = (uint)sm_Instance.BaseInfo.item_inven_max_count - NItemInven.sm_Instance.m_ItemMap.Count;
        error_message = NUtil.Localize("ERROR_NOT_ENOUGH_ITEM_INVENTORY");
        break;
      case NRewardReposit.GoldInven:
        available_space = NConstantsCS.WealthDefine.GOLD_CNT_MAX - sm_Instance.Gold;
        string goldname = NUtil.Localize("Item_NS_Gold");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), goldname);
        break;
      case NRewardReposit.RubyInven:
        available_space = NConstantsCS.WealthDefine.RUBY_CNT_MAX - sm_Instance.Ruby;
        string rubyname = NUtil.Localize("Item_NS_Ruby");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), rubyname);
        break;
      case NRewardReposit.FlagInven:
        available_space = NConstantsCS.WealthDefine.FLAG_CNT_MAX - sm_Instance.Flag;
        string flagname = NUtil.Localize("Item_NS_Flag");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), flagname);
      break;
      case NRewardReposit.CrystalInven:
        available_space = NConstantsCS.WealthDefine.CRYSTAL_CNT_MAX - sm_Instance.Crystal;
        string crystalname = NUtil.Localize("Item_NS_Cristal");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), crystalname);
        break;
      case NRewardReposit.DiamondInven:
        available_space = NConstantsCS.WealthDefine.DIA_CNT_MAX - sm_Instance.Diamond;
        string diamondname = NUtil.Localize("Item_NS_Dia");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), diamondname);
        break;
      case NRewardReposit.HonorInven:
        available_space = NConstantsCS.WealthDefine.HONOR_CNT_MAX - sm_Instance.Honor;
        string honorname = NUtil.Localize("Item_NS_Honor");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), honorname);
        break;
      case NRewardReposit.ScalesInven:
        available_space = NConstantsCS.WealthDefine.SCALES_CNT_MAX - sm_Instance.Scales;
        string scalesname = NUtil.Localize("Item_NS_DragonScales");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), scalesname);
        break;
      case NRewardReposit.DaggerInven:
        available_space = NConstantsCS.WealthDefine.DAGGER_CNT_MAX - sm_Instance.Dagger;
        string daggername = NUtil.Localize("Item_NS_Dagger");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), daggername);
        break;
      case NRewardReposit.LightKeyInven:
        available_space = NConstantsCS.WealthDefine.LIGHTKEY_CNT_MAX - sm_Instance.TowerKey;
        string towerkeyname = NUtil.Localize("Item_NS_TowerKey");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), towerkeyname);
        break;
      case NRewardReposit.SkullInven:
        available_space = NConstantsCS.WealthDefine.SKULL_CNT_MAX - sm_Instance.SkulStamina;
        string skullname = NUtil.Localize("Item_NS_Skull");
        error_message = string.Format(NUtil.Localize("Message_Goods_FullErr_Mail"), skullname);
        break;
    }

    // The message is prepared before the comparison and cleared on success, so callers can rely on
    // it being empty whenever true is returned.
    bool check = available_space >= check_num;
    if (check == true)
      error_message = string.Empty;

    return check;
  }
  // PRESERVE_END

  public static bool CheckWealthBalance(WealthType eWealth, Int32 check_count)
  {
    // Convenience overloads that discard the outputs they do not need and show no popup (PoupType
    // 0).
    String title;
    String strmessage;
    Int64 short_wealth;
    return CheckWealthBalance(eWealth, check_count, out title, out strmessage, out short_wealth, 0);
  }

  public static bool CheckWealthBalance(WealthType eWealth, Int32 check_count, out string name, out string error)
  {
    Int64 short_wealth;
    return CheckWealthBalance(eWealth, check_count, out name, out error, out short_wealth, 0);
  }

  public static bool CheckWealthBalance(WealthType eWealth, Int32 check_count, out Int64 short_wealth)
  {
    String title;
    String strmessage;
    return CheckWealthBalance(eWealth, check_count, out title, out strmessage, out short_wealth, 0);
  }

  /// <summary>
  /// Reports whether the balance covers check_count and fills in a localized title, a message and
  /// the shortfall. short_wealth is check_count minus the balance: needing 50 ruby with 30 gives 20
  /// and false, and with 80 it gives -30 and true. PoupType 2 selects the shop-oriented message
  /// variants. As a side effect, it sets m_NSopPage: Ticket for crystal, Gold for gold and Jewel
  /// for ruby, and None for everything else. Portal and unlisted types return false.
  /// </summary>
  public static bool CheckWealthBalance(WealthType eWealth, Int32 check_count, out string name, out string error, out Int64 short_wealth, int PoupType = 0)
  {
    name = string.Empty;
    error = string.Empty;
    short_wealth = 0;

    if (sm_Instance == null)
      return false;
    sm_Instance.m_NSopPage = NShopPage.ShopPage_None;
    switch (eWealth)
    {
      case WealthType.Crystal:
        sm_Instance.m_NSopPage = NShopPage.ShopPage_Ticket;
        name = NUtil.Localize("Message_Common_NotEnoughCristal_Name");
        if (PoupType != 2)
          error = NUtil.Localize("Message_Common_NotEnoughCristal");
        else
        {
          string itemName = NUtil.Localize("Item_NS_Cristal");
          error = string.Format(NUtil.Localize("Message_Goods_LackErr"), itemName);
        }
        short_wealth = check_count - sm_Instance.Crystal;
        return sm_Instance.Crystal >= check_count;

      case WealthType.Dagger:
        name = NUtil.Localize("Message_Common_NotEnoughDagger_Name");
        error = NUtil.Localize("Message_Common_NotEnoughDagger");
        short_wealth = check_count - sm_Instance.Dagger;
        return sm_Instance.Dagger >= check_count;

      case WealthType.Flag:
        name = NUtil.Localize("Message_Common_NotEnoughFlag_Name");
        short_wealth = check_count - sm_Instance.Flag;
        error = string.Format(NUtil.Localize("Message_Common_NotEnoughFlagCount"), short_wealth);
        return sm_Instance.Flag >= check_count;

      case WealthType.Gold:
        sm_Instance.m_NSopPage = NShopPage.ShopPage_Gold;
        name = NUtil.Localize("Message_Common_NotEnoughGold_Name");
        short_wealth = check_count - sm_Instance.Gold;
        if (PoupType != 2)
          error = string.Format(NUtil.Localize("Message_Common_NotEnoughGoldCount"), short_wealth);
        else
        {
          string itemName = NUtil.Localize("Item_NS_Gold");
          error = string.Format(NUtil.Localize("Message_Goods_LackErr"), itemName);
        }
        return sm_Instance.Gold >= check_count;

      case WealthType.Ruby:
        sm_Instance.m_NSopPage = NShopPage.ShopPage_Jewel;
        name = NUtil.Localize("Message_Common_NotEnoughtJewel_Name");
        short_wealth = check_count - sm_Instance.Ruby;

        if (PoupType != 2)
          error = string.Format(NUtil.Localize("Message_Common_NotEnoughtJewelCount"), short_wealth);
        else
        {
          string strRuby = string.Format(NUtil.Localize("Message_Common_NotEnoughtJewelCount"), short_wealth);
          error = string.Format("{0}\n{1}", strRuby, NUtil.Localize("Message_GoToShop"));
        }
        return sm_Instance.Ruby >= check_count;

      case WealthType.Honor:
        name = NUtil.Localize("Message_Common_NotEnoughtHonor_Name");
        short_wealth = check_count - sm_Instance.Honor;
        error = string.Format(NUtil.Localize("Message_Common_NotEnoughtHonorCount"), short_wealth);
        return sm_Instance.Honor >= check_count;

      case WealthType.Diamond:
        name = NUtil.Localize("Message_Common_NotEnoughtDiamond_Name");
        short_wealth = check_count - sm_Instance.Diamond;
        error = string.Format(NUtil.Localize("Message_Common_NotEnoughtDiamondCount"), short_wealth);
        return sm_Instance.Diamond >= check_count;

      case WealthType.DragonScales:
        name = NUtil.Localize("Message_Common_NotEnoughtScales_Name");
        short_wealth = check_count - sm_Instance.Scales;
        error = string.Format(NUtil.Localize("Message_Common_NotEnoughtScalesCount"), short_wealth);
        return sm_Instance.Scales >= check_count;

      case WealthType.LightKey:
        name = NUtil.Localize("Message_Common_NotEnoughtLightKey_Name");
        error = NUtil.Localize("Message_Common_NotEnoughtLightKey");
        short_wealth = check_count - sm_Instance.TowerKey;
        return sm_Instance.TowerKey >= check_count;

      case WealthType.Portal:
        return false;

      case WealthType.Skull:
        name = NUtil.Localize("Message_Common_NotEnoughtSkull_Name");
        error = NUtil.Localize("Message_Common_NotEnoughtSkull");
        short_wealth = check_count - sm_Instance.SkulStamina;
        return sm_Instance.SkulStamina >= check_count;
    }
    return false;
  }

  /// <summary>
  /// Like the base check, but on failure opens a popup: PoupType 1 shows a plain OK box, and
  /// PoupType 2 shows a price dialog given this instance, the shortfall and the string "GoShop",
  /// which matches the GoShop method below. Any other type only returns false.
  /// </summary>
  public static bool CheckWealthBalance(WealthType eWealth, Int32 check_count, int PoupType)
  {
    Int64 short_wealth = 0;
    string name = string.Empty;
    string error = string.Empty;

    if (CheckWealthBalance(eWealth, check_count, out name, out error, out short_wealth, PoupType) == false)
    {
      switch(PoupType)
      {
        case 1:
          NOkMessageBox.OpenMessageBox(name, error);
          break;
        case 2:
          NYSPriceDlg.OpenNYSPriceDlg(name, error, string.Empty, eWealth, (int)short_wealth, sm_Instance, "GoShop");
          break;
      }

      return false;
    }

    return true;
  }

  /// <summary>
  /// Opens the shop at the page left in m_NSopPage by the last balance check; None leaves the
  /// shop's page as it was. In the shop scene only the tab is refreshed. Elsewhere the target scene
  /// is set before LoadToSceneStage, which needs it already in place.
  /// </summary>
  public void GoShop()
  {
    if (NShopInven.sm_Instance != null && m_NSopPage != NShopPage.ShopPage_None)
    {
      NShopInven.sm_Instance.TryShopPage = sm_Instance.m_NSopPage;
    }
    if (NSession.sm_Session)
    {
      if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Shop)
      {
        if (NSceneShopRootGui.m_Instance != null)
        {
          NSceneShopRootGui.m_Instance.UpdateTabPage();
        }
      }
      else
      {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
        NManagerBase.sm_BaseInstance.LoadToSceneStage();
      }
    }
  }

  #region NTutorial
  // 강제튜토리얼 튜토리얼 인덱스
  public bool IsForceTutorial()
  {
    // The player is in the forced tutorial phase while the highest finished tutorial index is
    // below the collection tutorial's index.
    if (GetLastTutorialIndex() < GetForceTutorial())
      return true; // 강제 튜토리얼 상태

    return false;
  }

  // 강제튜토리얼 튜토리얼 인덱스
  public int GetForceTutorial()
  {
    return NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION;
  }

  //지정한 튜토리얼의 클리어 여부. 
  public bool IsTutorialClear(int tutoIdx)
  {
    // Only the first list entry with the index is looked at. The tutorial counts as clear when the
    // NEED_NOTICE2 bit is set in its state; a missing list or entry means not clear.
    if (m_Tutolist != null)
    {
      for (int i = 0; i < m_Tutolist.Count; ++i)
      {
        if (m_Tutolist[i].TutorialIndex == tutoIdx)
        {
          int nTutoState = (int)m_Tutolist[i].TutorialState;
          if ((nTutoState & (int)NetTutorialState.NEED_NOTICE2) != 0)
          {
            return true;
          }
          return false;
        }
      }
    }
    return false;
  }

  // 튜토리얼 시작
  public IEnumerator ProcessTutorialCo()
  {
    // Defers ProcessTutorial to the end of the frame so that the scene's GUI from this frame is in
    // place before a tutorial is shown over it.
    yield return new WaitForEndOfFrame();
    ProcessTutorial();
    yield return null;
  }

  /// <summary>
  /// Chooses and starts the tutorial that fits the current scene. Outside the forced phase, the
  /// item-based tutorials 9005, 9000 and 9010 come first, and the first one whose item is owned
  /// returns early even if the scene does not match, so nothing later runs that call. The
  /// hard-stage tutorials follow. Then the next mainline tutorial from GetNextTutorialIndex is
  /// handled in both phases. The second PlayTutorial argument selects the step used for each scene.
  /// </summary>
  public virtual void ProcessTutorial()
  {
    NSceneStage curStage = NSceneStage.SceneStage_None;
    if (NSession.sm_Session)
      curStage = NSession.sm_Session.CurrentStage;

    {
      int nNextTuto = GetNextTutorialIndex();
      if (IsForceTutorial() == false)
      {
        // 9005 장비강화 튜토리얼
        if (IsTutorialClear(9005) == false)
        {
          NItemInstance pItemInst = null;
          if (NItemInven.sm_Instance != null)
          {
            // Scans item types from EquipWeapon up to, but not including, EquipHammer and stops at
            // the first owned item.
            for (int i = (int)NItemType.EquipWeapon; i < (int)NItemType.EquipHammer; ++i)
            {
              pItemInst = NItemInven.sm_Instance.FindItemInstByType((NItemType)i);
              if (pItemInst != null)
                break;
            }
          }
          if (pItemInst != null)
          {
            if (curStage == NSceneStage.SceneStage_Lobby)
            {
              NTutorialManagerGui.PlayTutorial(9005, 2);
            }
            else if (curStage == NSceneStage.SceneStage_Hero)
            {
              NTutorialManagerGui.PlayTutorial(9005, 3);
            }
            else if (curStage == NSceneStage.SceneStage_SkillEnhance)
            {
              NTutorialManagerGui.PlayTutorial(9005, 1);
            }
            return;
          }
        }

        // 9000 아이템 제조 튜토리얼
        if (IsTutorialClear(9000) == false)
        {
          NItemInstance pItemInst = null;
          if (NItemInven.sm_Instance != null)
          {
            pItemInst = NItemInven.sm_Instance.FindItemInstByType(NItemType.Material);
          }
          if (pItemInst != null)
          {
            if (curStage == NSceneStage.SceneStage_Lobby)
            {
              NTutorialManagerGui.PlayTutorial(9000, 2);
            }
            else if (curStage == NSceneStage.SceneStage_ItemMake)
            {
              NTutorialManagerGui.PlayTutorial(9000, 1);
            }
            return;
          }
        }

        // 9010 차원석 진화
        if (IsTutorialClear(9010) == false)
        {
          NItemInstance pItemInst = null;
          if (NItemInven.sm_Instance != null)
          {
            pItemInst = NItemInven.sm_Instance.FindItemInstByType(NItemType.DevilCrystal);
          }
          if (pItemInst != null)
          {
            if (curStage == NSceneStage.SceneStage_Lobby)
            {
              NTutorialManagerGui.PlayTutorial(9010, 2);
            }
            else if (curStage == NSceneStage.SceneStage_Hero)
            {
              NTutorialManagerGui.PlayTutorial(9010, 3);
            }
            else if (curStage == NSceneStage.SceneStage_DevilCrystal)
            {
              NTutorialManagerGui.PlayTutorial(9010, 1);
            }
            return;
          }
        }

        // 9020 고난이도 10-1 스테이지 2웨이브
        if (IsTutorialClear(9020) == false && curStage == NSceneStage.SceneStage_Game)
        {
          if(NStageInstance.sm_Instance != null)
          {
            NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
            // Triggers only in stage 30, on wave index 1, while that stage is not yet cleared.
            if (NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex == 1 && stagedata != null && stagedata.m_StageIndex == 30 && IsClearStage(stagedata) == false)  // 고난이도 Zone10_1Hard
              NTutorialManagerGui.PlayTutorial(9020, 1);
          }
        }

        // 9025 고난이도 10-2 스테이지. SkipButton 튜토리얼
        if (IsTutorialClear(9025) == false && curStage == NSceneStage.SceneStage_Game)
        {
          if (NStageInstance.sm_Instance != null)
          {
            NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;

            if (stagedata != null && stagedata.m_StageIndex == 40 && IsClearStage(stagedata) == false)  // 고난이도 Zone10_2Hard
              NTutorialManagerGui.PlayTutorial(9025, 1);
          }
        }

        // 9030 고난이도 10-3 스테이지. SkipButton 튜토리얼
        if (IsTutorialClear(9030) == false && curStage == NSceneStage.SceneStage_Game)
        {
          if (NStageInstance.sm_Instance != null)
          {
            NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
            if (stagedata != null && stagedata.m_StageIndex == 41 && IsClearStage(stagedata) == false)  // 고난이도 Zone10_3Hard
              NTutorialManagerGui.PlayTutorial(9030, 1);
          }
        }
      }

      // nNextTuto is read before the optional tutorials above run, so whatever those start does
      // not change which mainline case is taken here.
      switch (nNextTuto)
      {
        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL:                       // 1 스크롤, 롱 드래그 튜토리얼
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL) == false)
            {
              if (curStage == NSceneStage.SceneStage_Game)
              {
                NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                if (stageData != null && stageData.m_StageIndex == 90001 && NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex == 0)
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL, 1);
              }
              else if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL, 2);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG:                         // 10 배속
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG) == false)
            {
              if (curStage == NSceneStage.SceneStage_Game)
              {
                if (NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex == 1)
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG, 1);
              }
              else if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG, 2);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY:            // 15 난이도 선택
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY) == false)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Aventure)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE:                      // 20 바로가기 1단계
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE) == false)
            {
              // The steps differ depending on whether stage 1 is already cleared: cleared players
              // get steps 1, 2 or 5, and others get steps 3 or 4.
              if (IsClearStage(1))
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE, 2);
                }
                else if (curStage == NSceneStage.SceneStage_Hero)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE, 1);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE, 5);
                }
              }
              else
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE, 3);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE, 4);
                }
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2:                     // 25 바로가기 2단계
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2) == false)
            {
              if (IsClearStage(2))
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 3);
                }
                else if (curStage == NSceneStage.SceneStage_Hero)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 2);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 6);
                }
                else if (curStage == NSceneStage.SceneStage_Enhance)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 1);
                }
              }
              else
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 5);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DIRECT_MOVE2, 4);
                }
              }

            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION:                         // 35 침공 진입
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION) == false)
            {
              if (curStage == NSceneStage.SceneStage_Game)
              {
                NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                if (stageData != null && stageData.m_StageIndex == 3 && NEnemyManager.sm_Instance != null && NEnemyManager.sm_Instance.m_WaveIndex == 1)
                {
                  // Instead of showing the invasion step at once, a coroutine waits for a battle
                  // condition in stage 3, wave 1; see CheckTutorial6.
                  StartCoroutine(CheckTutorial6());
                }
              }
              else if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION, 3);
              }
              else if (curStage == NSceneStage.SceneStage_Aventure)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION, 2);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE:                     // 37 아이템 조합
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE) == false)
            {
              if (IsClearStage(3))
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE, 5);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE, 4);
                }
                else if (curStage == NSceneStage.SceneStage_Item)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE, 1);
                }
              }
              else
              {
                if (curStage == NSceneStage.SceneStage_Lobby)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE, 3);
                }
                else if (curStage == NSceneStage.SceneStage_Aventure)
                {
                  NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ITEM_COMBINE, 2);
                }
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_GET_ITEM:                         // 40 아이템 획득
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_GET_ITEM) == false)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_GET_ITEM, 1);
              }
              else if (curStage == NSceneStage.SceneStage_Aventure)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_GET_ITEM, 4);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION:                       // 45 컬렉션
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION) == false)
            {
              if (curStage == NSceneStage.SceneStage_Lobby && NAchieveInven.sm_Instance != null)
              {
                // The step depends on achievement 80001: still at step 0 and not complete or
                // rewarded gives step 2, while a later step, or a complete or rewarded step 0,
                // gives step 1. Without that achievement instance, nothing plays.
                NAchieveInven.AchieveInstance checkedAchieve = NAchieveInven.sm_Instance.FindAchieveInstances(80001);
                if (checkedAchieve != null)
                {
                  if (checkedAchieve.Step == 0)
                  {
                    if (checkedAchieve.State == NAchieveState.Complete || checkedAchieve.State == NAchieveState.Rewarded)
                    {
                      NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION, 1);
                    }
                    else
                    {
                      NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION, 2);
                    }
                  }
                  else
                  {
                    NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_COLLECTION, 1);
                  }
                }
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INFINITE_TOWER:                   // 50 무한의 탑
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INFINITE_TOWER) == false &&
                UserLevel >= NConstantsCS.ContentsLock.infiTowerUserLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INFINITE_TOWER, 2);
              }
              else if (curStage == NSceneStage.SceneStage_InfiniteSelect)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INFINITE_TOWER, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_PVP:                              // 55 챌린지
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_PVP) == false &&
                UserLevel >= NConstantsCS.ContentsLock.pvpUserLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_PVP, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Challenge)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_PVP, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DAILY:                            // 60 날별교전 튜토리얼
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DAILY) == false &&
                UserLevel >= NConstantsCS.ContentsLock.dailyUserLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DAILY, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Daily)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_DAILY, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_RAID:                             // 65 레이드 튜토리얼
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_RAID) == false &&
                UserLevel >= NConstantsCS.ContentsLock.raidUserLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_RAID, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Raid)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_RAID, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADVENTURE_ROAD:                   // 70 모험의 길
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADVENTURE_ROAD) == false &&
                UserLevel >= NConstantsCS.ContentsLock.roadTrialLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADVENTURE_ROAD, 2);
              }
              else if (curStage == NSceneStage.SceneStage_RoadTrial)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_ADVENTURE_ROAD, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_CONVADE:                          // 75 침입
          {
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_CONVADE) == false &&
                UserLevel >= NConstantsCS.ContentsLock.invadeUserLevel)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_CONVADE, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Invade)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_CONVADE, 1);
              }
            }
          }
          break;

        case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_SKILL_ENHANCE:                    // 80 스킬 강화
          {
            // Requires stage 141 cleared and a last played difficulty, read from the saved world
            // data, equal to Hard.
            if (IsTutorialClear(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_SKILL_ENHANCE) == false &&
                IsClearStage(141) && //GlobalVoice:1-1치명타 클리어
                    LastLevelOfDifficulty == (int)NLevelOfDifficulty.Hard)
            {
              if (curStage == NSceneStage.SceneStage_Lobby)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_SKILL_ENHANCE, 2);
              }
              else if (curStage == NSceneStage.SceneStage_Aventure)
              {
                NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_SKILL_ENHANCE, 1);
              }
            }
          }
          break;
      }
    }
  }

  /// <summary>
  /// Returns the tutorial resource paths to prepare, based on the last finished tutorial: none
  /// finished in stage 90001 gives the scroll and drag paths, scroll finished in 90001 gives only
  /// the drag path, and index 6 in stage 4 gives the invasion path. Any other combination returns
  /// null. It dereferences NStageInstance.sm_Instance without a null check.
  /// </summary>
  public string[] GetTutorialPathList()
  {
    NSceneStage curStage = NSceneStage.SceneStage_None;
    if (NSession.sm_Session)
      curStage = NSession.sm_Session.CurrentStage;

		string[] strList = null;

    switch (GetLastTutorialIndex())
    {
      case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_NONE:
				{
					NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
					if (stagedata != null && stagedata.m_StageIndex == 90001)
					{
						strList = new string[2];
						strList[0] = NTutorialManagerGui.GetTutorialPath(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL, 0);
						strList[1] = NTutorialManagerGui.GetTutorialPath(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG, 0);
					}
				}
        break;

      case NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_MOVE_SCROLL:
				{
					NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
					if (stagedata != null && stagedata.m_StageIndex == 90001)
					{
						strList = new string[1];
						strList[0] = NTutorialManagerGui.GetTutorialPath(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_LONG_DRAG, 0);
					}
				}
        break;

      case 6:
				{
					NStageData stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
					if (stagedata != null && stagedata.m_StageIndex == 4)
					{
						strList = new string[1];
						strList[0] = NTutorialManagerGui.GetTutorialPath(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION, 0);
					}
				}
        break;
    }

		return strList;
  }

  /// <summary>
  /// Polls every frame during BattleBegin and starts invasion step 1 once either tracked unit falls
  /// below half of its max life, either unit is missing, or 10 scaled seconds pass. For example, a
  /// max life of 1000 and a current 480 gives 0.48, which triggers. The loop ends without a
  /// tutorial if the game leaves BattleBegin, and it never runs if the player unit was not found,
  /// since totalHp stays 0.
  /// </summary>
  protected IEnumerator CheckTutorial6()
  {
    float totalHp = 0;
    float eTotalHp = 0;
    bool pSkill = false;
    int baseCardGroup = 1; // 단일 라이트 헴의 그룹 인덱스
    int tarCardGroup = 1031; //  침공1의 3번째 몹 (싱글)
    int skill = 354; //단일 라이트 헴의 궁극기 인덱스
    float procTime = 0f;
    NPlayer pPlayer = NDeckManager.sm_Instance.FindPlayerByCardGroup(baseCardGroup);
    NPlayer ePlayer = NEnemyManager.sm_Instance.FindPlayerByCardGroup(tarCardGroup);

    if (pPlayer != null)
    {
      totalHp = pPlayer.m_Ability.GetTotalLifeMax();
    }

    if(ePlayer != null)
    {
      eTotalHp = ePlayer.m_Ability.GetTotalLifeMax();
    }

    while (totalHp > 0f)
    {
      if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.GetGameState() != NGameState.NGameState_BattleBegin)
      {
        break;
      }

      if (pSkill == true && ePlayer != null)
      {
        if (ePlayer.m_Ai.IsSkillSync() == false)
        {
          pSkill = false;
          NSkillData skillData = NDataManager.sm_Instance.FindSkillData(skill);

          if (skillData != null)
          {
            ePlayer.m_Ai.SetAiState_Skill(skillData, null, false, ePlayer.transform.position, ePlayer.transform.rotation);
          }
        }
      }

      float curTotalHp = 0f;
      if (pPlayer != null)
      {
        curTotalHp = pPlayer.m_Ability.Hp;
      }

      float curETotalHp = 0f;
      if (ePlayer != null)
      {
        curETotalHp = ePlayer.m_Ability.Hp;
      }

      // Time.deltaTime is scaled, so the 10-second fallback stops advancing while the game is
      // paused through timeScale.
      procTime += Time.deltaTime;

      if (((curTotalHp / totalHp) < 0.5f) ||
          ((curETotalHp / eTotalHp) < 0.5f) ||
             pPlayer == null || ePlayer == null ||
             procTime >= 10f)
      {
        NTutorialManagerGui.PlayTutorial(NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_INVASION, 1);
        break;
      }

      yield return new WaitForEndOfFrame();
    }

    yield return null;
  }

  //  NRewardData 에 재화를 지급하는 경우 보유 한도 체크
  public bool CheckWealthType(NRewardData rewardData, NGameMode gameMode, out string message)
  {
    // For gold, ruby, honor and scale rewards, checks whether the minimum reward amount would push
    // the balance to its cap, and returns false with the first capped wealth's localized name.
    // Other reposits are not checked, and a null bundle passes. CheckItemData has no DragonScales
    // case, so scale rewards always pass here.
    string strTemp = string.Empty;
    message = string.Empty;

    if (rewardData != null)
    {
      WealthType wealthtype = WealthType.None;
      NItemData newitem = null;
      Int32 addcount = 1;

      NRewardData.NRewardBase reward = null;
      for (int i = 0; i < rewardData.m_Rewards.Count; i++)
      {
        reward = rewardData.m_Rewards[i];
        if (reward == null)
          continue;

        bool check = false;
        switch (reward.Reposit)
        {
          case NRewardReposit.GoldInven:
            check = true;
            wealthtype = WealthType.Gold;
            break;

          case NRewardReposit.RubyInven:
            check = true;
            wealthtype = WealthType.Ruby;
            break;

          case NRewardReposit.HonorInven:
            check = true;
            wealthtype = WealthType.Honor;
            break;

          case NRewardReposit.ScalesInven:
            check = true;
            wealthtype = WealthType.DragonScales;
            break;
        }

        if (check == true)
        {
          newitem = NConstants.GetWealthData(reward.Reposit);
          addcount = reward.GetCount(NRewardData.NRewardBase.CountType.Min);
          strTemp = CheckItemData(wealthtype, gameMode, addcount);
          if (strTemp.Length > 0)
          {
            message = strTemp;
            return false;
          }
        }
      }
    }
    return true;
  }

  /// <summary>
  /// Checks each listed wealth against its cap and joins the names of all that are full, for
  /// example "Gold, Ruby" as localized names, into message; the result is false if any were found.
  /// Challenge mode counts the PvP win honor as the incoming amount, and other modes use 0.
  /// </summary>
  public bool CheckWealthType(List<WealthType> wealthTypeList, NGameMode gameMode, out string message)
  {
    message = string.Empty;

    if (wealthTypeList != null)
    {
      string strTotal = string.Empty;
      string strTemp = string.Empty;
      Int32 wealthcount = 0;

      for (int i = 0; i < wealthTypeList.Count; i++)
      {
        strTemp = string.Empty;

        switch (gameMode)
        {
          case NGameMode.Challenge:
              strTemp = CheckItemData(wealthTypeList[i], gameMode, NConstantsCS.Pvp.WIN_HONOR);
            break;
          default:
              strTemp = CheckItemData(wealthTypeList[i], gameMode);
            break;
        }

        if (strTemp.Length > 0)
        {
          if (wealthcount == 0)
          {
            strTotal = strTemp;
          }
          else if (strTotal.Length > 0)
          {
            strTotal = string.Format("{0}, {1}", strTotal, strTemp);
          }
          wealthcount += 1;
        }
      }

      message = strTotal;
      if (strTotal.Length > 0)
      {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Returns the localized name of the wealth when the balance plus addItemCount reaches or exceeds
  /// the item data's max, and an empty string otherwise. Reaching the cap counts: a max of 1000, a
  /// balance of 990 and an add of 10 is flagged. Only gold, ruby and honor are checked, and a
  /// missing data manager returns empty.
  /// </summary>
  public string CheckItemData(WealthType wealthType, NGameMode gameMode = NGameMode.None, Int32 addItemCount = 0)
  {
    NItemData newitem = null;
    string err_message = string.Empty;

    if (NDataManager.sm_Instance)
    {
      switch (wealthType)
      {
        case WealthType.Gold:
          newitem = NDataManager.sm_Instance.FindItemDataByType(NItemType.Gold);
          if (Gold + addItemCount >= newitem.m_ItemCountMax)
            err_message = NUtil.Localize("Item_NS_Gold");
          break;

        case WealthType.Ruby:
          newitem = NDataManager.sm_Instance.FindItemDataByType(NItemType.Ruby);
          if (Ruby + addItemCount >= newitem.m_ItemCountMax)
            err_message = NUtil.Localize("Item_NS_Ruby");
          break;

        case WealthType.Honor:
          newitem = NDataManager.sm_Instance.FindItemDataByType(NItemType.Honor);
          if (Honor + addItemCount >= newitem.m_ItemCountMax)
            err_message = NUtil.Localize("Item_NS_Honor");
          break;
      }
    }

    return err_message;
  }

  // 지금까지 튜토리얼을 진행한 마지막 인덱스
  public int GetLastTutorialIndex()
  {
    // Highest tutorial index below TUTORIAL_STEP_MIN_PROTOCOL whose state has the NEED_NOTICE2
    // bit, regardless of list order. Higher indices are left out of this count. With no list or no
    // such entry, the result is TUTORIAL_INDEX_NONE.
    int result = NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_INDEX_NONE;
    if (m_Tutolist != null)
    {
      int nNeedNotice2 = (int)NetTutorialState.NEED_NOTICE2;
      for (int i = 0; i < m_Tutolist.Count; ++i)
      {
        NetTutorialInfo TutorialInfo = m_Tutolist[i];
        if (TutorialInfo == null)
          continue;

        int nTutoState = (int)TutorialInfo.TutorialState;
        if (TutorialInfo.TutorialIndex < NTutorialManagerGui.E_TUTORIAL_INDEX.TUTORIAL_STEP_MIN_PROTOCOL &&
            result < TutorialInfo.TutorialIndex && (nTutoState & nNeedNotice2) != 0)       //nNeedNotice2 = 안내가 끝났다.
        {
          result = (int)TutorialInfo.TutorialIndex;
        }
      }
    }
    return result;
  }

  // 다음에 진행할 튜토리얼의 인덱스
  public int GetNextTutorialIndex()
  {
    // Takes the first entry, in the map's enumeration order, whose tutorial index is above the
    // last finished one. If none is above it, the last index itself is returned.
    int lastIndex = GetLastTutorialIndex();

    foreach (KeyValuePair<int, NTutoData> pair in NDataManager.sm_Instance.DATA_TUTODATA_MAP)
    {
      if (pair.Value.m_TutoIndex > lastIndex)
      {
        lastIndex = pair.Value.m_TutoIndex;
        break;
      }
    }

    return lastIndex;
  }

  /// <summary>
  /// Get-or-create: a missing index gets a new NetTutorialInfo with default state appended to the
  /// list, so the caller always receives an entry it can fill in. The list is created on first use.
  /// </summary>
  public NetTutorialInfo GetTutorialInfo(int tutorialIndex)
  {
    if (m_Tutolist == null)
      m_Tutolist = new List<NetTutorialInfo>();

    NetTutorialInfo netInfo = null;
    for (int i = 0; i < m_Tutolist.Count; ++i)
    {
      if (m_Tutolist[i].TutorialIndex == tutorialIndex)
      {
        netInfo = m_Tutolist[i];
        break;
      }
    }

    if (netInfo == null)
    {
      netInfo = new NetTutorialInfo();
      netInfo.TutorialIndex = (uint)tutorialIndex;
      m_Tutolist.Add(netInfo);
    }
    return netInfo;
  }

  /// <summary>
  /// Lazily loads the world save values from PlayerPrefs keys "Adv" plus each enum name, for enum
  /// values from LastPlayDifficulty up to, but not including, Story_SkillCheck; missing keys read
  /// as 0. Values are kept as bytes, so only 0 to 255 survive. A type with no entry returns 0. If
  /// SetWorldSaveData runs first, the list starts empty and PlayerPrefs is never read, since
  /// loading happens only while the list is null.
  /// </summary>
  public int GetWorldSaveData(NSaveData saveData)
  {
    int val = 0;

    if (m_WorldSaveDataList == null)
    {
      m_WorldSaveDataList = new List<NetSaveData>();

      for (int i = (int)NSaveData.LastPlayDifficulty; i < (int)NSaveData.Story_SkillCheck; ++i)
      {
        NSaveData loadSaveData = (NSaveData)i;
        var net_save = new NetSaveData();
        net_save.type = loadSaveData;
        net_save.data = (byte)PlayerPrefs.GetInt("Adv" + loadSaveData.ToString());

        m_WorldSaveDataList.Add(net_save);
      }
    }

    if (m_WorldSaveDataList != null)
    {
      for (int i = 0; i < m_WorldSaveDataList.Count; ++i)
      {
        if (m_WorldSaveDataList[i]!= null && m_WorldSaveDataList[i].type == saveData)
        {
          val = m_WorldSaveDataList[i].data;
          break;
        }
      }
    }

    return val;
  }

  /// <summary>
  /// Updates or appends the entry and marks the list dirty only when the stored byte actually
  /// changes or a new entry is added. Values are cast to byte, so 300 is stored as 44. Nothing is
  /// written to PlayerPrefs until SendWorldSaveData.
  /// </summary>
  public void SetWorldSaveData(NSaveData saveData, int val)
  {
    if (m_WorldSaveDataList == null)
      m_WorldSaveDataList = new List<NetSaveData>();

    bool isSetedData = false;
    for (int i = 0; i < m_WorldSaveDataList.Count; ++i)
    {
      if (m_WorldSaveDataList[i] != null &&
          m_WorldSaveDataList[i].type == saveData)
      {
        if (m_WorldSaveDataList[i].data != (byte)val)
        {
          m_WorldSaveDirty = true;
        }
        m_WorldSaveDataList[i].data = (byte)val;
        isSetedData = true;
        break;
      }
    }

    if (isSetedData == false)
    {
      var net_save = new NetSaveData();
      net_save.type = saveData;
      net_save.data = (byte)val;
      m_WorldSaveDataList.Add(net_save);
      m_WorldSaveDirty = true;
    }
  }

  /// <summary>
  /// Story counterpart of GetWorldSaveData, using the key prefix "Story" and the same lazy-load and
  /// byte rules.
  /// </summary>
  public int GetStorySaveData(NSaveData saveData)
  {
    int val = 0;

    if (m_StorySaveDataList == null)
    {
      m_StorySaveDataList = new List<NetSaveData>();

      for (int i = (int)NSaveData.LastPlayDifficulty; i < (int)NSaveData.Story_SkillCheck; ++i)
      {
        NSaveData loadSaveData = (NSaveData)i;
        var net_save = new NetSaveData();
        net_save.type = loadSaveData;
        net_save.data = (byte)PlayerPrefs.GetInt("Story" + loadSaveData.ToString());

        m_StorySaveDataList.Add(net_save);
      }
    }

    if (m_StorySaveDataList != null)
    {
      for (int i = 0; i < m_StorySaveDataList.Count; ++i)
      {
        if (m_StorySaveDataList[i] != null && m_StorySaveDataList[i].type == saveData)
        {
          val = m_StorySaveDataList[i].data;
          break;
        }
      }
    }

    return val;
  }

  /// <summary>
  /// Story counterpart of SetWorldSaveData. It raises m_StorySaveDirty, which SendStorySaveData
  /// checks.
  /// </summary>
  public void SetStorySaveData(NSaveData saveData, int val)
  {
    if (m_StorySaveDataList == null)
      m_StorySaveDataList = new List<NetSaveData>();

    bool isSetedData = false;
    for (int i = 0; i < m_StorySaveDataList.Count; ++i)
    {
      if (m_StorySaveDataList[i] != null &&
          m_StorySaveDataList[i].type == saveData)
      {
        if (m_StorySaveDataList[i].data != (byte)val)
        {
          m_StorySaveDirty = true;
        }
        m_StorySaveDataList[i].data = (byte)val;
        isSetedData = true;
        break;
      }
    }

    if (isSetedData == false)
    {
      var net_save = new NetSaveData();
      net_save.type = saveData;
      net_save.data = (byte)val;
      m_StorySaveDataList.Add(net_save);
      m_StorySaveDirty = true;
    }
  }

  // WorldSaveData 리스트를 일괄 셋팅
  bool m_WorldSaveDirty = false;
  /// <summary>
  /// Cache behind GetWorldSaveData and SetWorldSaveData. m_WorldSaveDirty, just above, marks it as
  /// holding changes not yet written to PlayerPrefs.
  /// </summary>
  public List<NetSaveData> m_WorldSaveDataList = null;
  /// <summary>
  /// Writes every cached world value to PlayerPrefs only when something changed, and clears the
  /// dirty flag first. PlayerPrefs.Save is not called here.
  /// </summary>
  public void SendWorldSaveData()
  {
    if (m_WorldSaveDataList != null && m_WorldSaveDirty == true)
    {
      m_WorldSaveDirty = false;

      for (int i = 0; i < m_WorldSaveDataList.Count; ++i)
      {
        NetSaveData saveData = m_WorldSaveDataList[i];
        if (saveData == null)
          continue;

        PlayerPrefs.SetInt("Adv" + saveData.type.ToString(), saveData.data);
      }
    }
  }

  // 스토리모드 세이브 데이터 리스트를 일괄 셋팅
  bool m_StorySaveDirty = false;
  /// <summary>
  /// Cache behind the story save accessors. m_StorySaveDirty, just above, marks it as holding
  /// changes not yet written.
  /// </summary>
  public List<NetSaveData> m_StorySaveDataList = null;
  /// <summary>
  /// Story counterpart of SendWorldSaveData, using keys prefixed "Story".
  /// </summary>
  public void SendStorySaveData()
  {
    if (m_StorySaveDataList != null && m_StorySaveDirty == true)
    {
      m_StorySaveDirty = false;

      for (int i = 0; i < m_StorySaveDataList.Count; ++i)
      {
        NetSaveData saveData = m_StorySaveDataList[i];
        if (saveData == null)
          continue;

        PlayerPrefs.SetInt("Story" + saveData.type.ToString(), saveData.data);
      }
    }
  }

  /// <summary>
  /// These properties are views over the cached save lists. Setting one only marks the list dirty;
  /// persistence happens in SendWorldSaveData or SendStorySaveData.
  /// </summary>
  public int LastLevelOfDifficulty
  {
    get { return GetWorldSaveData(NSaveData.LastPlayDifficulty); }
    set { SetWorldSaveData(NSaveData.LastPlayDifficulty, value); }
  }

  public int LastAdvWorld
  {
    get { return GetWorldSaveData(NSaveData.LastPlayWorld); }
    set { SetWorldSaveData(NSaveData.LastPlayWorld, value); }
  }

  public int LastChapter
  {
    get { return GetWorldSaveData(NSaveData.LastPlayChapter); }
    set { SetWorldSaveData(NSaveData.LastPlayChapter, value); }
  }

  public int LastAdvStage
  {
    get { return GetWorldSaveData(NSaveData.LastPlayStage); }
    set { SetWorldSaveData(NSaveData.LastPlayStage, value); }
  }

  public int LastStoryLevelOfDifficulty
  {
    get { return GetStorySaveData(NSaveData.LastPlayDifficulty); }
    set { SetStorySaveData(NSaveData.LastPlayDifficulty, value); }
  }

  public int LastStoryWorld
  {
    get { return GetStorySaveData(NSaveData.LastPlayWorld); }
    set { SetStorySaveData(NSaveData.LastPlayWorld, value); }
  }

  public int LastStoryChapter
  {
    get { return GetStorySaveData(NSaveData.LastPlayChapter); }
    set { SetStorySaveData(NSaveData.LastPlayChapter, value); }
  }

  public int LastStoryStage
  {
    get { return GetStorySaveData(NSaveData.LastPlayStage); }
    set { SetStorySaveData(NSaveData.LastPlayStage, value); }
  }

  protected int m_LastStageIdx; //마지막으로 플레이한 무한의 탑 스테이지 정보. 인덱스.

  protected ulong m_LastRaid; // 최신으로 업데이트된 Raid 시즌
  protected bool m_bShowRaid; // 최신으로 업데이트된 Raid 시즌을 조회하였는지. false면 NEW 아이콘 표시하고, true면 표시하지 않는다.
  #endregion //NTutorial

  /// <summary>
  /// An account skill is usable once UserLevel reaches its m_RequestLevel. An unknown index, or no
  /// data manager, is never usable.
  /// </summary>
  public bool IsActivePossibleASkill(int index)
  {
    NAccountSkillData skillData = null;
    if (NDataManager.sm_Instance != null)
      skillData = NDataManager.sm_Instance.FindAccountSkillData(index);

    if (skillData != null)
      return (UserLevel >= skillData.m_RequestLevel);

    return false;
  }

  // 객체 보유중인 카드 리스트 요청
  public bool RequestExistedCardList(bool bForce = false)
  {
    // Starts the server fetch when the cache is dirty or a refresh is forced. The dirty flag is
    // cleared before the coroutine starts, so a second call in the meantime does not send a
    // duplicate request. With no session, the flag is still cleared and nothing is sent.
    if (m_Dirty_ExistedCard || bForce)
    {
      m_Dirty_ExistedCard = false;
      if (NSession.sm_Session != null)
      {
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ExistedCardList());
      }
    }
    return false;
  }

  /// <summary>
  /// Keeps the owned-card library current as cards arrive. Calls are ignored while the cache is
  /// dirty, because the pending fetch will replace it. An unknown card index gets a new entry, and
  /// is_max_level is sticky: once a card of that index has reached MaxCardLevel, later lower-level
  /// copies do not clear it.
  /// </summary>
  public void UpdateExistedCard(NCardInstance card)
  {
    if (m_Dirty_ExistedCard)
      return;

    if (card == null)
      return;

    if (m_ExistedCardData == null)
      m_ExistedCardData = new Dictionary<uint, NCardLIbraryInfo>();

    NCardLIbraryInfo dexInfo = null;
    bool bValue = m_ExistedCardData.TryGetValue(card.m_CardIndex, out dexInfo);
    if (bValue == false)
    {
      dexInfo = new NCardLIbraryInfo();
      dexInfo.card_index = card.m_CardIndex;
      m_ExistedCardData.Add(dexInfo.card_index, dexInfo);
    }

    // 이미 한번 체크한 카드는 다시는 체크하지 않는다. 최대 레벨이 되면 확인하는 것이 의미가 없다.
    if (dexInfo.is_max_level)
      return;
    else
      dexInfo.is_max_level = (card.Level >= NConstantsCS.Restriction.MaxCardLevel);
  }

  #region NAttendance
  /// <summary>
  /// Wraps one server attendance record together with the time it was last seen as rewarded, which
  /// drives the once-a-day re-check.
  /// </summary>
  public class AttendenceInstance
  {
    public AttendenceInstance(NetAttendenceInfo info)
    {
      net = info;
      CheckNow();
    }
    public NetAttendenceInfo net;
    public DateTime check_time;
    public bool test_send = false;

    /// <summary>
    /// Stamps check_time with the current server time only when today's reward has been taken;
    /// otherwise it stays at DateTime.MinValue.
    /// </summary>
    public void CheckNow()
    {
      check_time = DateTime.MinValue;
      if (net != null &&
          net.TodayRewarded == true)
      {
        check_time = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
      }
    }

    /// <summary>
    /// For an already rewarded record, another check is needed once the day-of-month differs from
    /// check_time; for example, stamped on the 5th and asked on the 6th gives true. For a record
    /// not yet rewarded, it stays true while net.Day is within GetAttendenceDayMax. A null record
    /// needs no check.
    /// </summary>
    public bool NeedAttendenceCheck()
    {
      if (net == null)
        return false;

      if (net.TodayRewarded == true)
      {
        // 출석보상을 이미 받은 데이터는 하루에 한번만 체크한다
        DateTime curTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
        return (check_time.Day != curTime.Day);
      }
      else
      {
        // 출석체크 유지기간이 끝나면 더 이상 체크하지 않는다.
        return net.Day <= NConstants.sm_Instance.GetAttendenceDayMax();
      }
    }
  }
  // 출석정보 동기화 처리 단계
  public List<AttendenceInstance> m_AttendenceInstance = new List<AttendenceInstance>();
  /// <summary>
  /// Per-day check records searched by FindAttendenceCheckInfo and emptied by Clear.
  /// </summary>
  public List<NetAttendenceCheckInfo> m_AttendenceCheckList = new List<NetAttendenceCheckInfo>();
  /// <summary>
  /// Time of the last update request sent by Check_UpdateAttendence. MinValue means none has been
  /// sent, so no throttle applies.
  /// </summary>
  DateTime m_AttendenceUpdateTime = DateTime.MinValue;
  /// <summary>
  /// Linear search matching both the attendance index and the day; returns null when no record
  /// matches.
  /// </summary>
  public NetAttendenceCheckInfo FindAttendenceCheckInfo(uint attendenceIndex, byte day)
  {
    foreach (NetAttendenceCheckInfo checkInfo in m_AttendenceCheckList)
    {
      if (checkInfo.AttendenceIndex == attendenceIndex &&
          checkInfo.Day == day)
        return checkInfo;
    }
    return null;
  }
  /// <summary>
  /// Replaces all attendance instances with the received ones. A null or empty list leaves none,
  /// and null entries are skipped.
  /// </summary>
  public void BuildAttendenceInstance(List<NetAttendenceInfo> recv)
  {
    m_AttendenceInstance.Clear();

    if (recv == null || recv.Count <= 0)
      return;

    for (int i = 0; i < recv.Count; i++)
    {
      if (recv[i] == null)
        continue;
      AddAttendenceInst(recv[i]);
    }
  }
  void AddAttendenceInst(NetAttendenceInfo info)
  {
    if (info == null)
      return;

    AttendenceInstance inst = new AttendenceInstance(info);
    m_AttendenceInstance.Add(inst);
  }
  /// <summary>
  /// Lookup by attendance index. A literal 0 argument resolves to the byte overload below, which
  /// searches by check type, because byte is the better conversion target than uint.
  /// </summary>
  public AttendenceInstance FindAttendence(uint index)
  {
    return m_AttendenceInstance.Find(s => s.net != null && s.net.AttendenceIndex == index);
  }

  /// <summary>
  /// Requests an attendance update only for the check-type-0 record, since FindAttendence(0) binds
  /// to the byte overload, and only once today's reward is taken and a new day has started. A
  /// further request is suppressed until SERVER_SYNC_WAIT_TIME seconds have passed since the last
  /// one.
  /// </summary>
  public void Check_UpdateAttendence()
  {
    AttendenceInstance inst = FindAttendence(0);
    if (inst == null || inst.net == null)
      return;

    if (inst.net.TodayRewarded == false)
      return;

    bool updateByData = inst.NeedAttendenceCheck();
    if (updateByData == false)
      return;

    DateTime curTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
    if (m_AttendenceUpdateTime > DateTime.MinValue)
    {
      double updateTime = (curTime - m_AttendenceUpdateTime).TotalSeconds;
      if (updateTime <= NConstants.SERVER_SYNC_WAIT_TIME)
        updateByData = false;
    }

    if (updateByData == true)
    {
      if (NSession.sm_Session != null)
      {
        m_AttendenceUpdateTime = curTime;
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AttendenceUpdate());
      }
    }
  }

  // 수신된 출석정보는 AttendenceInstance로 변경하여 출석체크정보와 갱신한다
  public void Recv_UpdateAttendence(List<NetAttendenceInfo> infos)
  {
    // Incoming infos replace the whole local set through BuildAttendenceInstance.
    BuildAttendenceInstance(infos);
  }

  public NetAttendenceInfo FindAttendenceInfo(uint attendenceIndex)
  {
    AttendenceInstance inst = FindAttendence(attendenceIndex);
    return inst != null ? inst.net : null;
  }

  /// <summary>
  /// Returns the first instance whose attendance data has the given check type. Instances with no
  /// data entry, or with no data manager, are skipped.
  /// </summary>
  public AttendenceInstance FindAttendence(byte check_type = 0)
  {
    for (int i = 0; i < m_AttendenceInstance.Count; i++)
    {
      if (m_AttendenceInstance[i] == null || m_AttendenceInstance[i].net == null)
        continue;

      NAttendanceData data = null;
      if (NDataManager.sm_Instance != null)
        data = NDataManager.sm_Instance.FindAttendanceDataMap(m_AttendenceInstance[i].net.AttendenceIndex);

      if (data == null)
        continue;

      if (data.m_CheckType == check_type)
        return m_AttendenceInstance[i];
    }
    return null;
  }

  public NetAttendenceInfo FindAttendenceInfo(byte check_type = 0)
  {
    AttendenceInstance inst = FindAttendence(check_type);
    return inst != null ? inst.net : null;
  }

  /// <summary>
  /// Updates an existing record in place, matching on the uint attendance index, or appends a new
  /// instance. check_time is not restamped on an in-place update.
  /// </summary>
  public void SetAttendenceInfo(NetAttendenceInfo info)
  {
    if (info == null)
      return;

    AttendenceInstance inst = FindAttendence(info.AttendenceIndex);
    if (inst == null)
      AddAttendenceInst(info);
    else
    {
      inst.net.AttendenceIndex = info.AttendenceIndex;
      inst.net.Attendence = info.Attendence;
      inst.net.Day = info.Day;
      inst.net.TodayRewarded = info.TodayRewarded;
    }
  }
  #endregion //NAttendance

  /// <summary>
  /// Sends the first-account event once: only while the config flag is unset and Adventure progress
  /// is at least 3. The flag is set before the request starts, so a later call does not resend even
  /// if no session exists.
  /// </summary>
  public void Account1stDone(NAccount1st account1st)
  {
    if (NConfigManager.Account1stDone == false && GetStageDepth(NStageDepth.Adventure) >= 3)
    {
      NConfigManager.Account1stDone = true;
      if (NSession.sm_Session != null)
      {
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Account1st(account1st));
      }
    }
  }
}

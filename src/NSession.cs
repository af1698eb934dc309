/*
 * Central session singleton on a Unity object. It holds the server address tables, the session
 * key, the server clock offset, the player's current card, item and skill selections, and a stack
 * of scene stages, and it wipes the per-account inventory singletons on reset. The instance is
 * created on first use by sm_Session, and Awake registers it and fills the address tables before
 * any lookup can run. Lobby login data enters through ResetByServerData, which sets the key and
 * clock, fills user and troop state, then sends the player to registration or the lobby.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using FlatBuffers;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class NSession : MonoBehaviour
{
	/// <summary>
	/// Keys of urlSelector. SelectGameServer resolves whichever member selecteServer holds.
	/// </summary>
	public enum ServerList
	{
		UDW_RECV,
		QA,
		Dev,
		Local
	};


	[HideInInspector]
	public ServerList selecteServer;

	public enum UDWServerList
	{
		TEST,
		LIVE,
	};

	/// <summary>
	/// Key into UDWurlSelector used by GetUDWSystemURL. It must be TEST or LIVE, because
	/// ConnectionUDWSystemSetting adds only those two.
	/// </summary>
	public UDWServerList UDWSelecteServer;

	/// <summary>
	/// When true, OnNotify_ConnectLost also shows the raw error text in a box, before the localized
	/// notice.
	/// </summary>
	public bool debug_packet_box = false;

	protected Dictionary<UDWServerList, string> UDWurlSelector = new Dictionary<UDWServerList, string>();
	protected Dictionary<ServerList, string> urlSelector = new Dictionary<ServerList, string>();

	protected string urlTradeServer = System.String.Empty;
	protected string urlGuildServer = System.String.Empty;

	protected string m_SelectCardGuid = System.String.Empty;

	private bool m_bSessionKeyExpire = false;

	[HideInInspector]
	public List<NCardInstance> m_SelectCardInstList;
	[HideInInspector]
	public List<NItemInstance> m_SelectItemInstList;
	[HideInInspector]
	public int m_SelectCardDataIndex = 0;
	[HideInInspector]
	public int m_SelectItemDataIndex = 0;
	public NItemInstance DevilcrystalInst;
	[HideInInspector]
	public int m_SelectCardLevel = 0;
	[HideInInspector]
	public int m_SelectCardEnhance = 0;
	[HideInInspector]
	public string m_SelectItemGuid = System.String.Empty;
	[HideInInspector]
	public NItemCombineData m_SelectItemCombineData;
	/// <summary>
	/// -1 means no skill is selected.
	/// </summary>
	[HideInInspector]
	public int m_SelectSkillIndex = -1;

	public uint SelectChannel = 0;


	public List<string> m_CommunityServerList = new List<string>();
	public int m_ConnectServerIndex = -1;

	protected string m_CommunityServerIP = string.Empty;
	protected ushort m_CommunityServerPort = 1605;

	public List<string> m_ChatGuildServerList = new List<string>();
	protected string m_ChatGuildServerIP = string.Empty;
	protected ushort m_GuildServerPort = 1605;

	protected DateTime m_LastHeartBeatTime = DateTime.MinValue;
	protected DateTime m_RecvHeartBeatTime = DateTime.MinValue;

	[HideInInspector]
	private bool m_IsPostOpen;
	[HideInInspector]
	private int m_PostTab = -1;
	[HideInInspector]
	public bool DirtyDisplay = true;

	#region [??]
	/// <summary>
	/// Creates the session on first access. It uses the base manager's prefab, or else loads the
	/// asset at m_SessionPath, then instantiates it and adds an NSession component. Returns null if
	/// there is no base manager or no prefab can be found, so callers that must not create one
	/// should use IsValid instead.
	/// </summary>
	public static NSession sm_Session
	{
		get
		{
			if (_instance == null)
			{
				if (NManagerBase.sm_BaseInstance != null)
				{
					GameObject session = NManagerBase.sm_BaseInstance.m_SessionPrefab;
					if (session == null && !System.String.IsNullOrEmpty(NManagerBase.sm_BaseInstance.m_SessionPath))
						session = AssetLoader.LoadAsset<GameObject>(NManagerBase.sm_BaseInstance.m_SessionPath);
					if (session != null)
					{
						GameObject ins = Instantiate(session);
						_instance = ins.AddComponent<NSession>();
					}
				}
			}

			return _instance;
		}
	}
	public static NSession Instance() { return sm_Session; }
	/// <summary>
	/// Reports whether a session exists without triggering the creation in sm_Session.
	/// </summary>
	public static bool IsValid() { return _instance != null; }

	public void OnHackAppQuit()
	{
		NApplication.AppQuit();
	}

	/// <summary>
	/// The message is appended to a fixed prefix to form the localization key. The message box is
	/// given this object and the method name as a string, so renaming OnHackAppQuit means updating
	/// that string too.
	/// </summary>
	public void DidOnHackDetected(string message)
	{
		Debug.LogFormat("DidOnHackDetected - {0}", message );
		string codeErrMsg = "ERROR_XIGNCODE_" + message;
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize(codeErrMsg), this, "OnHackAppQuit");
	}

	/// <summary>
	/// Returns an empty string, not null, when the selected server has no entry.
	/// </summary>
	public string SelectGameServer
	{
		get
		{
			if (urlSelector.ContainsKey(selecteServer)) return urlSelector[selecteServer];
			return System.String.Empty;
		}
	}

	public string TradeServer
	{
		get { return urlTradeServer; }
	}

	public string GuildServer
	{
		get { return urlGuildServer; }
	}

	public Dictionary<ServerList, string> GetServerList()
	{
		return urlSelector;
	}

	/// <summary>
	/// Runs once from Awake. The UDW_RECV entry starts out holding only its own enum name, and
	/// Set_UDW_Gameserver later replaces it with a real address. Dictionary.Add throws on a
	/// duplicate key, so a second call would fail.
	/// </summary>
	protected virtual void ConnectionSetting()
	{
		urlSelector.Add(ServerList.UDW_RECV, ServerList.UDW_RECV.ToString());//0
		urlSelector.Add(ServerList.QA, "http://qa-server.example:1205/api/");//1
		urlSelector.Add(ServerList.Dev, "https://dev-server.example:1205/api/");//2
		urlSelector.Add(ServerList.Local, "http://localhost:65148/api/");//3

		SetTradeServerUrl("https://dev-server.example:1405/api/");

		selecteServer = ServerList.UDW_RECV;
	}

	/// <summary>
	/// Overwrites the entry if it exists, otherwise adds it, so this can be called any number of
	/// times.
	/// </summary>
	public void Set_UDW_Gameserver(string url)
	{
		if (urlSelector.ContainsKey(ServerList.UDW_RECV))
			urlSelector[ServerList.UDW_RECV] = url;
		else
			urlSelector.Add(ServerList.UDW_RECV, url);
	}

	public void SetTradeServerUrl(string url)
	{
		urlTradeServer = url;
	}

	public void SetGuildServerUrl(string url)
	{
		urlGuildServer = url;
	}

	/// <summary>
	/// Also called from Awake. Because it uses Add, calling it again on the same instance throws
	/// ArgumentException.
	/// </summary>
	public void ConnectionUDWSystemSetting()
	{
		UDWurlSelector.Add(UDWServerList.TEST, "http://ts-udw.example:10030/API/GetServiceInfo.aspx");
		UDWurlSelector.Add(UDWServerList.LIVE, "http://udw.example:10030/API/GetServiceInfo.aspx");
	}

	public string GetUDWSystemURL()
	{
		// The indexer throws KeyNotFoundException if UDWSelecteServer has no entry.
		return UDWurlSelector[UDWSelecteServer];
	}

	public string SessoinKey { get; protected set; }

	public bool IsSessionKeyExpire()
	{
		return m_bSessionKeyExpire;
	}

	public void ResetSessionKeyExpire()
	{
		m_bSessionKeyExpire = false;
	}

	public string SelectCardGuid
	{
		get { return m_SelectCardGuid; }
		set { m_SelectCardGuid = value; }
	}

	public string CommunityServerIP
	{
		get { return m_CommunityServerIP; }
		set { m_CommunityServerIP = value; }
	}

	public ushort CommunityServerPort
	{
		get { return m_CommunityServerPort; }
		protected set { m_CommunityServerPort = value; }
	}

	public string ChatGuildServerIP
	{
		get { return m_ChatGuildServerIP; }
		set { m_ChatGuildServerIP = value; }
	}

	public ushort GuildServerPort
	{
		get { return m_GuildServerPort; }
		protected set { m_GuildServerPort = value; }
	}

	public DateTime m_ServerTime { get; protected set; }
	public TimeSpan m_ServerOffsetTime { get; protected set; }

	protected NSceneStage m_SceneStage;
	public NSceneStage CurrentStage
	{ get { return m_SceneStage; } set { m_SceneStage = value; } }

	protected NSceneStage m_ToSceneStage;
	public NSceneStage ToSceneStage
	{ get { return m_ToSceneStage; } set { m_ToSceneStage = value; } }

	protected NSceneStage m_ToSubSceneStage;
	public NSceneStage ToSubSceneStage
	{ get { return m_ToSubSceneStage; } set { m_ToSubSceneStage = value; } }

	protected NSessionAction m_SessionAction;
	public NSessionAction SessionAction
	{
		get { return m_SessionAction; }
		set { m_SessionAction = value; }
	}

	public delegate void EventDisplayDelegate(bool active);
	public static event EventDisplayDelegate DidEventDisplay;
	bool _eventflag = false;
	/// <summary>
	/// The setter raises DidEventDisplay on every assignment, even when the value does not change.
	/// The three flags below behave the same way with their own events.
	/// </summary>
	public bool EventFlag
	{
		get { return _eventflag; }
		set
		{
			_eventflag = value;
			if (DidEventDisplay != null)
				DidEventDisplay(_eventflag);
		}
	}


	public delegate void EventSurvayDisplayDelegate(bool active);
	public static event EventSurvayDisplayDelegate DidSurvayEventDisplay;
	bool _survayeventflag = false;
	public bool SurvayEventflag
	{
		get { return _survayeventflag; }
		set
		{
			_survayeventflag = value;
			if (DidSurvayEventDisplay != null)
				DidSurvayEventDisplay(_survayeventflag);
		}
	}


	public delegate void AdvSchoolDisplayDelegate(bool active);
	public static event AdvSchoolDisplayDelegate DidAdvSchoolDisplay;
	bool _advschoolflag = false;
	public bool AdvSchoolflag
	{
		get { return _advschoolflag; }
		set
		{
			_advschoolflag = value;
			if (DidAdvSchoolDisplay != null)
				DidAdvSchoolDisplay(_advschoolflag);
		}
	}


	public delegate void NoticeEventDisplayDelegate(bool active);
	public static event NoticeEventDisplayDelegate DidNoticeEventDisplay;
	bool _NoticeEventflag = false;
	public bool NoticeEventflag
	{
		get { return _NoticeEventflag; }
		set
		{
			_NoticeEventflag = value;
			if (DidNoticeEventDisplay != null)
				DidNoticeEventDisplay(_NoticeEventflag);
		}
	}

	[HideInInspector]
	public string m_LastSceneName;
	#endregion
	/// <summary>
	/// Registers the instance first, then fills both address tables. m_RandTroopList gets a fixed
	/// length of 3, which bounds the wave indices accepted by SetRandTroop and GetRandTroop.
	/// </summary>
	void Awake()
	{
		_instance = this;
		ConnectionSetting();
		ConnectionUDWSystemSetting();

		m_SelectCardInstList = new List<NCardInstance>();
		m_SelectItemInstList = new List<NItemInstance>();
		m_RandTroopList = new int[3];
	}

	void Start()
	{
	}

	void OnDestroy()
	{
		_instance = null;
	}

	void Update()
	{
		UpdateCoSend();
		UpdateHeartBeat();
	}

	/// <summary>
	/// Order: drop the session key and channel, clear every inventory singleton, then reset the
	/// user's last-played positions and deck.
	/// </summary>
	public void Reset()
	{
		this.SessoinKey = System.String.Empty;
		SelectChannel = 0;

		Clear();
		ResetConfig();
	}

	/// <summary>
	/// Does nothing unless the user singleton exists. LastDeck is reset to 1 and then copied into
	/// the troop inventory's selected troop, so both agree.
	/// </summary>
	public void ResetConfig()
	{
		if (NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.LastAdvStage = 0;
			NUserInstance.sm_Instance.LastAdvWorld = 0;

			NUserInstance.sm_Instance.LastChapter = 0;
			NUserInstance.sm_Instance.LastLevelOfDifficulty = 0;
			NUserInstance.sm_Instance.LastRaid = 0ul;
			NUserInstance.sm_Instance.LastStageIdx = 0;

			NUserInstance.sm_Instance.LastStoryChapter = 0;
			NUserInstance.sm_Instance.LastStoryLevelOfDifficulty = 0;
			NUserInstance.sm_Instance.LastStoryStage = 0;
			NUserInstance.sm_Instance.LastStoryWorld = 0;

			NConfigManager.Account1stDone = false;
			NConfigManager.LastDeck = 1;

			if (NCardTroopInven.sm_Instance != null)
				NCardTroopInven.sm_Instance.SelectedTroopsNo = (NTroopsNo)NConfigManager.LastDeck;
		}
	}

	/// <summary>
	/// Each singleton is checked before use, so a missing manager is skipped. The chat manager is
	/// tested by Unity's object truth test, which is also false for a destroyed object. The shop is
	/// marked dirty before it is cleared.
	/// </summary>
	public void Clear()
	{
		if (NChatManager.sm_Instance)
			NChatManager.sm_Instance.Clear();

		if (NItemInven.sm_Instance != null)
			NItemInven.sm_Instance.Clear();

		if (NPostInven.sm_Instance != null)
			NPostInven.sm_Instance.Clear();

		if (NGuildInven.sm_Instance != null)
			NGuildInven.sm_Instance.Clear();

		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.Clear();

		if (NCardTroopInven.sm_Instance != null)
			NCardTroopInven.sm_Instance.Clear();

		if (NStageInstance.sm_Instance != null)
			NStageInstance.sm_Instance.Clear();

		if (NInfiniteInven.sm_Instance != null)
			NInfiniteInven.sm_Instance.Clear();

		if (NInvadeInven.sm_Instance != null)
			NInvadeInven.sm_Instance.Clear();

		if (NChallengeInven.sm_Instance != null)
			NChallengeInven.sm_Instance.Clear();

		if (NCrystalInven.sm_Instance != null)
			NCrystalInven.sm_Instance.Clear();

		if (NQuestInven.sm_Instance != null)
			NQuestInven.sm_Instance.Clear();

		if (NAchieveInven.sm_Instance != null)
			NAchieveInven.sm_Instance.Clear();

		if (NRaidInven.sm_Instance != null)
			NRaidInven.sm_Instance.Clear();

		if (NFriendInven.sm_Instance != null)
			NFriendInven.sm_Instance.Clear();

		if (NStoryInven.sm_Instance != null)
			NStoryInven.sm_Instance.Clear();

		if (NRoadTrialInven.sm_Instance != null)
			NRoadTrialInven.sm_Instance.Clear();

		if (NCollectionInven.sm_Instance != null)
			NCollectionInven.sm_Instance.Clear();

		if (NShopInven.sm_Instance != null)
		{
			NShopInven.sm_Instance.DirtyFlag = true;
			NShopInven.sm_Instance.Clear();
		}

		if (NShopPackageInven.sm_Instance != null)
			NShopPackageInven.sm_Instance.Clear();
	}

	/// <summary>
	/// Local time shifted by the offset stored in SetServerTime. For example, if the server
	/// reported 12:00:05 while the local clock read 12:00:00, every later call adds 5 seconds.
	/// </summary>
	public DateTime GetServerTimeNow()
	{
		return System.DateTime.Now + m_ServerOffsetTime;
	}

	/// <summary>
	/// Computes enhance × 1348 + 375. For example, enhance 0 gives 375 and enhance 3 gives 4044 +
	/// 375 = 4419.
	/// </summary>
	static public int GetItemEnhanceNeedGold(NItemInstance itemInst)
	{
		int needGold = itemInst.GetItemEnhance() * 2 * 674 + 375;

		return needGold;
	}

	public void SetTryItemDetailGuid(string itemGuid, int itemIdx)
	{
		m_SelectItemGuid = itemGuid;
		m_SelectItemDataIndex = itemIdx;
	}

	protected List<NSceneStage> m_SceneStageStack = new List<NSceneStage>();
	/// <summary>
	/// Keeps one copy of each stage. If the stage is already present, entries are removed from the
	/// top down through its most recent occurrence before it is appended. For example, [A, B, C]
	/// with B pushed becomes [A] and then [A, B].
	/// </summary>
	public void PushSceneStage(NSceneStage sceneStage)
	{
		if (m_SceneStageStack.Exists(ss => ss == sceneStage))
		{
			for (int i = m_SceneStageStack.Count - 1; i >= 0; --i)
			{
				bool isExit = false;
				if (m_SceneStageStack[i] == sceneStage)
					isExit = true;

				m_SceneStageStack.RemoveAt(i);

				if (isExit)
					break;
			}
		}

		m_SceneStageStack.Add(sceneStage);
	}

	/// <summary>
	/// Removes the top entry only if another lies below it, then removes and returns the new top.
	/// For example, [A, B, C] returns B and leaves [A]. [A] returns A and leaves the stack empty.
	/// An empty stack returns SceneStage_None.
	/// </summary>
	public NSceneStage PopSceneStage()
	{
		NSceneStage ss = NSceneStage.SceneStage_None;

		if (m_SceneStageStack.Count > 1)
		{
			int currPos = m_SceneStageStack.Count - 1;
			m_SceneStageStack.RemoveAt(currPos);
		}

		if (m_SceneStageStack.Count > 0)
		{
			int lastPos = m_SceneStageStack.Count - 1;
			ss = m_SceneStageStack[lastPos];
			m_SceneStageStack.RemoveAt(lastPos);
		}

		return ss;
	}

	/// <summary>
	/// Depth 0 is the top of the stack and depth 1 the entry below it. Depths past the bottom clamp
	/// to the bottom, and negative depths clamp to the top. On an empty stack the clamp gives -1,
	/// so the bounds check fails and SceneStage_None is returned.
	/// </summary>
	public NSceneStage GetSceneStage(int depth)
	{
		NSceneStage ss = NSceneStage.SceneStage_None;
		int index = m_SceneStageStack.Count - (depth + 1);
		index = Mathf.Clamp(index, 0, m_SceneStageStack.Count - 1);
		if (index >= 0 && index < m_SceneStageStack.Count)
		{
			ss = m_SceneStageStack[index];
		}

		return ss;
	}

	public NSceneStage LastSceneStage()
	{
		return GetSceneStage(1);
	}

	public void ClearSceneStage()
	{
		m_SceneStageStack.Clear();
	}

	public bool ExistSceneStage(NSceneStage sceneStage)
	{
		for (int i = 0; i < m_SceneStageStack.Count; ++i)
		{
			if (m_SceneStageStack[i] == sceneStage)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Always returns 0 and ignores the card.
	/// </summary>
	public int GetAddCastlePoint(NCardInstance cardInst)
	{
		return 0;
	}

	/// <summary>
	/// Resolution order: the hero manager's troop type if that manager exists, else the running
	/// game mode, else the current scene stage. The result defaults to Troop_Base. Upgrade-style
	/// stages such as enhance and compose yield None.
	/// </summary>
	public TroopType GetStageTroopType()
	{
		if (NHeroManager.sm_Instance != null)
			return NHeroManager.sm_Instance.GetTroopType();

		TroopType tt = TroopType.Troop_Base;
		if (NGameManager.sm_GameManager)
		{
			switch (NGameManager.sm_GameManager.GetGameMode())
			{
				case NGameMode.Challenge:
				case NGameMode.PvPFriend:
					tt = TroopType.Troop_Pvp; break;
				case NGameMode.Invade:
					tt = TroopType.Troop_Invade; break;
				case NGameMode.GuildWar:
					tt = TroopType.Troop_Guild; break;
				case NGameMode.Raid:
					tt = TroopType.Troop_Raid; break;
				case NGameMode.RoadTrial:
					tt = TroopType.Troop_RoadTrial; break;
				case NGameMode.DeathTemple:
					tt = TroopType.Troop_DeathTemple; break;
				case NGameMode.Story:
				default:
					break;
			}
		}
		else
		{
			switch (CurrentStage)
			{
				case NSceneStage.SceneStage_Friend:
				case NSceneStage.SceneStage_Challenge:
				case NSceneStage.SceneStage_LobbyVisit: 					
					tt = TroopType.Troop_Pvp; break;
				case NSceneStage.SceneStage_Invade: 
					tt = TroopType.Troop_Invade; break;
				case NSceneStage.SceneStage_Guild: 
					tt = TroopType.Troop_Guild; break;
				case NSceneStage.SceneStage_Raid: 
					tt = TroopType.Troop_Raid; break;
				case NSceneStage.SceneStage_Survival: 
					tt = TroopType.Troop_DeathTemple; break;
				case NSceneStage.SceneStage_Promote:
				case NSceneStage.SceneStage_Enhance:
				case NSceneStage.SceneStage_Compose:
				case NSceneStage.SceneStage_SpecialCompose:
				case NSceneStage.SceneStage_Transcend:
				case NSceneStage.SceneStage_VisitHero:
					tt = TroopType.None;
					break;
				default: break;
			}
		}

		return tt;
	}

	/// <summary>
	/// Maps the stage at the given stack depth, found through GetSceneStage, to a troop type. Each
	/// deck stage maps like its main stage, GameView gives None, and anything unlisted gives
	/// Troop_Base.
	/// </summary>
	public TroopType GetPreStageTroopType(int depth)
	{
		TroopType tt = TroopType.Troop_Base;
		switch (GetSceneStage(depth))
		{
			case NSceneStage.SceneStage_Hero: tt = TroopType.Troop_Base; break;
			case NSceneStage.SceneStage_RoadTrial:
			case NSceneStage.SceneStage_RoadTrialDeck: tt = TroopType.Troop_RoadTrial; break;
			case NSceneStage.SceneStage_Survival:
			case NSceneStage.SceneStage_SurvivalDeck: tt = TroopType.Troop_DeathTemple; break;
			case NSceneStage.SceneStage_Challenge:
			case NSceneStage.SceneStage_ChallengeDeck: tt = TroopType.Troop_Pvp; break;
			case NSceneStage.SceneStage_Raid:
			case NSceneStage.SceneStage_RaidDeck: tt = TroopType.Troop_Raid; break;
			case NSceneStage.SceneStage_Invade: tt = TroopType.Troop_Invade; break;
			case NSceneStage.SceneStage_Guild: tt = TroopType.Troop_Guild; break;
			case NSceneStage.SceneStage_GameView: tt = TroopType.None; break;
			default: break;
		}

		return tt;
	}

	/// <summary>
	/// Sizes the crystal inventory's chapter info from the number of loaded chapters. It is skipped
	/// if either manager or the map is missing.
	/// </summary>
	public void OnXmlLoadComplete()
	{
		if (NDataManager.sm_Instance != null)
		{
			Dictionary<int, NChapterData> chapterMap = NDataManager.sm_Instance.GetChapterDataMap();
			if (chapterMap != null)
			{
				if (NCrystalInven.sm_Instance != null)
					NCrystalInven.sm_Instance.InitCrystalChapterInfo(chapterMap.Count);
			}
		}
	}

	/// <summary>
	/// Reads and writes Unity's global time scale, so a change affects the whole game and not only
	/// this session.
	/// </summary>
	public static float TimeScale { get { return Time.timeScale; } set { Time.timeScale = value; } }

	/// <summary>
	/// Stores the difference between server time and local time at this moment. GetServerTimeNow
	/// relies on it.
	/// </summary>
	private void SetServerTime(DateTime server_time)
	{
		m_ServerTime = server_time;
		m_ServerOffsetTime = m_ServerTime - DateTime.Now;
	}

	public void ResetByServerData(LobbyInfo lobbyInfo)
	{
		// Writes through sm_Session, not this, so it updates the registered singleton.
		sm_Session.SessoinKey = lobbyInfo.SessionKey;

		IFormatProvider provider = new System.Globalization.CultureInfo("ko-KR", true);
		// The server time must match yyyyMMddHHmmss exactly, for example 20240101093000, or
		// ParseExact throws FormatException and the rest of this method does not run.
		SetServerTime(System.DateTime.ParseExact(lobbyInfo.ServerTime, "yyyyMMddHHmmss", provider));

		NUserInstance.sm_Instance.BaseInfo.nick_name = lobbyInfo.NickName;
		NUserInstance.sm_Instance.BaseInfo.user_exp = (uint)lobbyInfo.UserExp;
		NUserInstance.sm_Instance.BaseInfo.diamond = (uint)lobbyInfo.Diamond;
		NUserInstance.sm_Instance.BaseInfo.gold = (uint)lobbyInfo.Gold;
		NUserInstance.sm_Instance.BaseInfo.ruby = (uint)lobbyInfo.Ruby;
		NUserInstance.sm_Instance.BaseInfo.crystal = (uint)lobbyInfo.Crystal;

		// The master card is placed and linked only when both its sequence and its index are
		// non-zero.
		if ((lobbyInfo.MasterCardSeq != 0) && (lobbyInfo.MasterCardIndex != 0))
		{
			ulong masterCardSeq = lobbyInfo.MasterCardSeq;
			int masterCardTmid = lobbyInfo.MasterCardIndex;

			NetCardInfo new_card_info = new NetCardInfo();
			new_card_info.card_seq = masterCardSeq;
			new_card_info.card_index = (uint)masterCardTmid;
			NCardTroopInven.sm_Instance.TroopDic.PlacementCard(new_card_info);

			NUserInstance.sm_Instance.MasterCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(masterCardSeq);
		}

		NetTroopsDisposition troop_dep = new NetTroopsDisposition();
		troop_dep.formation_1 = lobbyInfo.LobbyTroopInfo.Formation1;
		troop_dep.fmt_32_level = lobbyInfo.LobbyTroopInfo.Camp32Level;
		troop_dep.fmt_23_level = lobbyInfo.LobbyTroopInfo.Camp23Level;
		troop_dep.fmt_41_level = lobbyInfo.LobbyTroopInfo.Camp41Level;
		troop_dep.fmt_14_level = lobbyInfo.LobbyTroopInfo.Camp14Level;

		// Convert.ToUInt16 throws OverflowException if a camp level is negative or above 65535.
		NUserInstance.sm_Instance.SetCampTypeLevel((NFormationType.FormationType_32), Convert.ToUInt16(troop_dep.fmt_32_level));
		NUserInstance.sm_Instance.SetCampTypeLevel((NFormationType.FormationType_23), Convert.ToUInt16(troop_dep.fmt_23_level));
		NUserInstance.sm_Instance.SetCampTypeLevel((NFormationType.FormationType_41), Convert.ToUInt16(troop_dep.fmt_41_level));
		NUserInstance.sm_Instance.SetCampTypeLevel((NFormationType.FormationType_14), Convert.ToUInt16(troop_dep.fmt_14_level));

		// Troops are organized from the formation data before the lobby's cards are placed.
		NCardTroopInven.sm_Instance.Organized(troop_dep);
		NCardTroopInven.sm_Instance.TroopDic.PlacementCard(lobbyInfo);

		// An empty nickname routes to registration, and any other value enters the lobby.
		if (String.IsNullOrEmpty(NUserInstance.sm_Instance.BaseInfo.nick_name))
			NTitleManager.sm_Instance.ChangeEnterRegist();
		else
			NTitleManager.sm_Instance.EnterLobby();
	}

	protected int[] m_RandTroopList;
	/// <summary>
	/// Wave indices at or above the array length (3) are ignored here, and GetRandTroop returns 0
	/// for them.
	/// </summary>
	public void SetRandTroop(int waveIdx, int troopIdx)
	{
		if (waveIdx < m_RandTroopList.Length)
		{
			m_RandTroopList[waveIdx] = troopIdx;
		}
	}

	public int GetRandTroop(int waveIdx)
	{
		if (waveIdx < m_RandTroopList.Length)
		{
			return m_RandTroopList[waveIdx];
		}
		return 0;
	}

	/// <summary>
	/// Zeroes every wave entry. The return value is always 0.
	/// </summary>
	public int ClearRandTroop()
	{
		for (int i = 0; i < m_RandTroopList.Length; ++i)
		{
			m_RandTroopList[i] = 0;
		}
		return 0;
	}

	/// <summary>
	/// Closes any open popup and touch-blocking box before opening the notice. Confirming the
	/// notice calls ProcConnectLost, which is named by a string.
	/// </summary>
	public void OnNotify_ConnectLost(string packetName, string err)
	{
		if (sm_Session.debug_packet_box)
			NOkMessageBox.OpenMessageBox("Error", err, null);

		NPopupMessageBox.ClosePopupMessageBox();
		NPopupNoTouchBox.ClosePopupNoTouchBox();

		NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"), this, "ProcConnectLost");
	}

	/// <summary>
	/// Stays put on patch, title, lobby and loading stages. From any other stage it changes to the
	/// lobby.
	/// </summary>
	public void ProcConnectLost()
	{
		switch (CurrentStage)
		{
			case NSceneStage.SceneStage_Patch:
			case NSceneStage.SceneStage_Title:
			case NSceneStage.SceneStage_Lobby:
			case NSceneStage.SceneStage_LobbyLoading:
			case NSceneStage.SceneStage_AventureLoading:
			case NSceneStage.SceneStage_GameLoading:
			case NSceneStage.SceneStage_CutSceneLoading:
			case NSceneStage.SceneStage_GameViewLoading:
			case NSceneStage.SceneStage_RegistLoading:
				break;
			default:
				NManagerBase.ChangeStage(NSceneStage.SceneStage_Lobby);
				break;
		}
	}
}

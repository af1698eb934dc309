/// <summary>
/// Holds the client's guild state as a Unity singleton. It keeps a cache of guild instances keyed
/// by guild sequence, and state for the player's own guild: its sequence, grade and permissions,
/// join requests, recommendations, rankings, dispatched troop cards, history, and lab, skill and
/// training records. Request_ methods check dirty flags and server-time intervals, and when a fetch
/// is due they start a coroutine on the NSession session. Push_ and Update_ methods fold the
/// returned data into the caches. Clear resets identity, re-arms every fetch flag through
/// DirtyClear and empties caches through InfoClear. Static helpers turn lab and skill levels into
/// gold costs and ability values.
/// </summary>
public class NGuildInven : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Zero means the player has no guild. ExistGuild tests for that value, and MyGuildInst uses
	/// this value as its key into the guild cache.
	/// </summary>
	public ulong GuildSeq
	{
		get { return m_GuildSeq; }
		set { m_GuildSeq = value; }
	}
	public NGuildGrade GuildGrade
	{
		get { return m_GuildGrade; }
		set { m_GuildGrade = value; }
	}
	public NGuildLastScreen GuildLastScreen
	{
		get { return m_GuildLastScreen; }
		set {
			// The guild root GUI, when it exists, is told to lock its last screen on every
			// assignment, even when the value does not change.
			if( NSceneGuildRootGui.sm_Instance )
				NSceneGuildRootGui.sm_Instance.m_LockLastScreen = true;
			m_GuildLastScreen = value;
		}
	}
	/// <summary>
	/// Returns null while NUserInstance.sm_Instance is missing, and also until Push_GuildInfo has
	/// cached an entry under GuildSeq. Setting GuildSeq alone is not enough for the own guild to be
	/// found.
	/// </summary>
	public NGuildInstance MyGuildInst
	{
		get {
			if( NUserInstance.sm_Instance != null ) {
				if( _GuildInsts.ContainsKey( m_GuildSeq ) )
					return _GuildInsts[m_GuildSeq];
			}
			return null;
		}
	}
	public NGuildWarInstance GuildWarInst { get { return m_GuildWarInst; } }
	/// <summary>
	/// Reads and writes through the current war instance. Without a war the getter yields 0 and the
	/// setter does nothing.
	/// </summary>
	public ulong EnemyGuildSeq
	{
		get {
			if( m_GuildWarInst != null )
				return m_GuildWarInst.NetGuildWarInfo.enemy_guild_seq;
			return 0;
		}
		set {
			if( m_GuildWarInst != null ) {
				m_GuildWarInst.NetGuildWarInfo.enemy_guild_seq = value;
			}
		}
	}

	/// <summary>
	/// A countdown in seconds that Update lowers by deltaTime while it is positive. The setter
	/// clamps to zero, so a frame that overshoots lands on 0 rather than a negative value. For
	/// example, 0.01 minus 0.016 becomes 0.
	/// </summary>
	[UnityEngine.HideInInspector]
	public float myToggleRefreshTime
	{
		get {
			return m_myToggleRefreshTime;
		}
		set {
			m_myToggleRefreshTime = value;
			if( m_myToggleRefreshTime <= 0.0f ) {
				m_myToggleRefreshTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// A countdown for the enemy side that works the same way as myToggleRefreshTime: Update
	/// decrements it and the setter clamps it at zero.
	/// </summary>
	[UnityEngine.HideInInspector]
	public float enemyToggleRefreshTime
	{
		get {
			return m_enemyToggleRefreshTime;
		}
		set {
			m_enemyToggleRefreshTime = value;
			if( m_enemyToggleRefreshTime <= 0.0f ) {
				m_enemyToggleRefreshTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// Clamped at zero like the toggle timers. Update in this class does not count this one down,
	/// so it changes only when assigned.
	/// </summary>
	[UnityEngine.HideInInspector]
	public float CastleRefreshDelayTime
	{
		get {
			return m_CastleRefreshDelayTime;
		}
		set {
			m_CastleRefreshDelayTime = value;
			if( m_CastleRefreshDelayTime <= 0.0f ) {
				m_CastleRefreshDelayTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// Returns None when the own guild is not cached, and the setter is dropped in that case. The
	/// state lives on the guild instance, not here.
	/// </summary>
	public NGuildWarState WarState
	{
		get {
			if( MyGuildInst != null )
				return MyGuildInst.War_State;
			return NGuildWarState.None;
		}
		set {
			if( MyGuildInst != null ) {
				MyGuildInst.War_State = value;
			}
		}
	}

	/// <summary>
	/// Server-time baselines for the throttled requests below. Before the first assignment they
	/// hold default(DateTime), so the elapsed span is enormous and the first throttled check
	/// passes.
	/// </summary>
	public System.DateTime LastRewardTime	{ get; set; }
	public System.DateTime LastRecommendTime	{ get; set; }
	public System.DateTime LastHistoryTime	{ get; set; } 

	/// <summary>
	/// Advanced only by Request_GuildInfo, and only when it fetches the player's own guild.
	/// </summary>
	public System.DateTime LastGuildInfoTime	{ get; set; }
	public System.DateTime LastRepairTime { get; set; }

	public System.DateTime LastNewMemberTime	{ get; set; }					//길드원 최근 가입 정보용

	public System.DateTime LastGuildMyInfoTime { get; set; }
	public System.DateTime LastGuildGoldInfoTime { get; set; }

	public System.DateTime LastGuildLabInfoTime { get; set; }
	public System.DateTime LastGuildSkillInfoTime { get; set; }



	/// <summary>
	/// The cooldown ends RepairCoolTimeMax seconds after LastRepairTime, and the result is that end
	/// minus server now. If the cooldown is 600 s and the repair was 200 s ago, 400 s remain. The
	/// value turns negative once the cooldown has passed, and it is TimeSpan.MinValue without a
	/// session.
	/// </summary>
	public System.TimeSpan RemainRepairTime {
		get {
			if( NSession.sm_Session != null ) {
				System.DateTime nextTime = LastRepairTime.AddSeconds( NConstantsCS.GuildSetting.RepairCoolTimeMax );
				return nextTime - NSession.sm_Session.GetServerTimeNow();
			}
			return System.TimeSpan.MinValue;
		}
	}
	/// <summary>
	/// Uses the same end time as RemainRepairTime and returns true once that time is at or before
	/// server now. Without a session it returns false.
	/// </summary>
	public bool PossibleRepair {
		get {
			if( NSession.sm_Session != null ) {
				System.DateTime nextTime = LastRepairTime.AddSeconds( NConstantsCS.GuildSetting.RepairCoolTimeMax );
				if( nextTime <= NSession.sm_Session.GetServerTimeNow() ) {
					return true;
				}
			}
			return false;
		}
	}
	public System.DateTime LastEngineerSendTime { get; set; }
	/// <summary>
	/// Works like RemainRepairTime, with LastEngineerSendTime and EngineerSendCoolTimeMax as the
	/// cooldown inputs.
	/// </summary>
	public System.TimeSpan RemainEngineerSendTime {
		get {
			if( NSession.sm_Session != null ) {
				System.DateTime nextTime = LastEngineerSendTime.AddSeconds( NConstantsCS.GuildSetting.EngineerSendCoolTimeMax );
				return nextTime - NSession.sm_Session.GetServerTimeNow();
			}
			return System.TimeSpan.MinValue;
		}
	}
	/// <summary>
	/// Returns true once the engineer-send cooldown has elapsed on server time, and false when no
	/// session exists.
	/// </summary>
	public bool PossibleEngineerSend {
		get {
			if( NSession.sm_Session != null ) {
				System.DateTime nextTime = LastEngineerSendTime.AddSeconds( NConstantsCS.GuildSetting.EngineerSendCoolTimeMax );
				if( nextTime <= NSession.sm_Session.GetServerTimeNow() ) {
					return true;
				}
			}
			return false;
		}
	}
	public bool ExistGuild { get { return m_GuildSeq == 0 ? false : true; } }
	/// <summary>
	/// Compares the own guild's master nickname with the player's nickname using case-sensitive
	/// ordinal equality. It returns false when the own guild is not cached, even if GuildSeq is
	/// set.
	/// </summary>
	public bool IsMaster {
		get {
			if( !ExistGuild )
				return false;
			if( MyGuildInst != null && NUserInstance.sm_Instance != null ) {
				string sNickName = NUserInstance.sm_Instance.m_NickName;
				if( System.String.Equals( MyGuildInst.Master_Nickname, sNickName ) )
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Defaults to 1 when the own guild is not cached. Otherwise it clamps into 1..MaxGuildLevel,
	/// so a Level of 0 reads as 1 and an oversized level reads as the maximum.
	/// </summary>
	public int GuildLevel {
		get {
			int nVal = 1;
			if( MyGuildInst != null ) {
				nVal = UnityEngine.Mathf.Clamp( MyGuildInst.Level, 1, (int)NConstantsCS.Restriction.MaxGuildLevel );
			}
			return nVal;
		}
	}

	/// <summary>
	/// True while any outgoing join request is held in _Requests.
	/// </summary>
	public bool IsJoinRequest		{ get { return _Requests.Count == 0 ? false : true; } }
	/// <summary>
	/// Requests and RequestRecvs return array copies, so callers cannot change the stored lists.
	/// Recommends and RankList hand out the live lists.
	/// </summary>
	public NetGuildJoinReqInfo[] Requests         { get { return _Requests.ToArray(); } }
	public NetGuildJoinReqRecvInfo[] RequestRecvs { get { return _RequestRecvs.ToArray(); } }
	public System.Collections.Generic.List<NetGuildInfo> Recommends { get { return _Recommends; } }
	public System.Collections.Generic.List<NetGuildInfo> RankList { get { return _RankList; } }
	public int GetRankListCount { get { return _RankList.Count; } }
	public void ClearRankList() { _RankList.Clear(); }
	/// <summary>
	/// Push_Rank sorts the list by ascending rank, so this is the smallest rank on the current
	/// page. It falls back to 1 when the list is empty or its first entry is null.
	/// </summary>
	public int GetFirstRank {
		get {
			int nFirstRank = 1;
			if( _RankList.Count > 0 && _RankList[0] != null ) {
				nFirstRank = (int)_RankList[0].rank;
			}
			return nFirstRank;
		}
	}

	/// <summary>
	/// Integer division turns the first rank into a page number. With RANK_PAGE_MAX 20, first rank
	/// 1 gives 1/20+1 = 1, and first rank 41 gives 41/20+1 = 3.
	/// </summary>
	public int GetRankPage { get { return GetFirstRank / NConstantsCS.GuildDefine.RANK_PAGE_MAX + 1; } }

	public ulong SearchInfo { get; set; }
	public NCardInstance[] SendTroops { get { return _SendTroops.ToArray(); } }
	public bool IsFirstRequestSendTroops { get { return m_SendTroopRequestPage == 0; } }
	/// <summary>
	/// True when more sent-troop sequences are known than card instances have been loaded into
	/// _SendTroops.
	/// </summary>
	public bool IsRemainSendTroops {
		get {
			if( _SendTroopSeqs.Count > _SendTroops.Count ) {
				return true;
			}
			return false;
		}
	}

	public ulong[] MySendTroops { get { return _MySendTroops.ToArray(); } }
	public ulong[] SendTroopSeqs { get { return _SendTroopSeqs.ToArray(); } }

	public int LastAttackGateNum { get; set; }

	/// <summary>
	/// Creates an empty permission object on first read, so HaveAuthority never dereferences null.
	/// </summary>
	public NetGuildPermission GuildPermission
	{
		get {
			if( m_GuildPermission == null ) {
				m_GuildPermission = new NetGuildPermission();
			}
			return m_GuildPermission;
		}
		set { m_GuildPermission = value; }
	}

	/// <summary>
	/// Stays null until AddGuildHistoryList runs for the first time.
	/// </summary>
	public System.Collections.Generic.List<NetGuildHistory> GuildHistoryList
	{
		get { return m_GuildHistoryList; }
	}

	public System.Collections.Generic.List<NetGuildLabInfo> GuildLabInfo
	{
		get { return m_GuildLabInfo; }
		set { m_GuildLabInfo = value; }
	}

	/// <summary>
	/// The first assignment adopts the given list object itself. Later assignments merge by
	/// skillSeq: matching entries are updated in place and unknown ones are appended. Entries
	/// absent from the new list stay. A null value is ignored once a list exists.
	/// </summary>
	public System.Collections.Generic.List<NetGuildSkillInfo> GuildSkillInfo
	{
		get { 
			return m_GuildSkillInfo; 
		}
		set { 
			if( m_GuildSkillInfo == null ) {
				m_GuildSkillInfo = value;
			}
			else {
				if( value != null ) {
					for( int i = 0; i < value.Count; ++i ) {
						NetGuildSkillInfo sNewInfo = value[i];
						if( sNewInfo == null )
							continue;
						NetGuildSkillInfo currentNetInfo = m_GuildSkillInfo.Find( s => s.skillSeq == sNewInfo.skillSeq );
						if( currentNetInfo == null ) {
							m_GuildSkillInfo.Add( sNewInfo );
						}
						else {
							// Fields are copied into the existing object instead of replacing it,
							// so references that other code already holds see the new values.
							currentNetInfo.skillSeq = sNewInfo.skillSeq;
							currentNetInfo.skillLevel = sNewInfo.skillLevel;
							currentNetInfo.skillState = sNewInfo.skillState;
							currentNetInfo.skillResearchDate = sNewInfo.skillResearchDate;
						}
					}
				}
			}
			// Runs after every assignment, including a null one, so NewSkill always matches the
			// stored list.
			Update_NewSkill();
		}
	}

	public System.Collections.Generic.List<NetGuildTrainingInfo> TrainingInfoList
	{
		get { return m_TrainingInfoList; }
		set { m_TrainingInfoList = value; }
	}

	//NGuildMyInfo.cs -----------------------------------
	public bool IsReward { get { bool bIsReward = m_IsAttendReward || m_IsContributivenessReward || m_IsTaxReward; return bIsReward; } }
	/// <summary>
	/// The number of labs in the Research state, as last counted by Update_NewLab.
	/// </summary>
	public int NewLab { get { return m_NewLab; } }
	public int NewSkill { get { return m_NewSkill; } }
	public bool NewTraining { get { return m_NewTraining; } }
	/// <summary>
	/// True when a reward flag is set, when any skill is in research, when a training has finished,
	/// or when m_IsGuildReqMember is set. NewLab does not take part.
	/// </summary>
	public bool IsLobbyNew { get { return IsReward || NewSkill > 0 || NewTraining || m_IsGuildReqMember; } }
	/// <summary>
	/// Registers this component as the shared instance. If another NGuildInven awakens later, it
	/// replaces this reference.
	/// </summary>
	private void Awake()
	{
		sm_Instance = this;
	}

	protected void Start()
	{
	}

	/// <summary>
	/// Clears the shared reference unconditionally, even if another instance had already replaced
	/// it.
	/// </summary>
	private void OnDestroy()
	{
		sm_Instance = null;
	}

	/// <summary>
	/// m_ProcTime wraps back to zero every 10 seconds. The timers are lowered through their
	/// property setters, so they stop exactly at zero.
	/// </summary>
	protected void Update()
	{
		m_ProcTime += UnityEngine.Time.deltaTime;
		if( m_ProcTime >= 10.0f ) {
			m_ProcTime = 0.0f;
		}
		if( myToggleRefreshTime > 0.0f ) {
			myToggleRefreshTime -= UnityEngine.Time.deltaTime;
		}
		if( enemyToggleRefreshTime > 0.0f ) {
			enemyToggleRefreshTime -= UnityEngine.Time.deltaTime;
		}
	}

	/// <summary>
	/// Resets the player's guild identity and war instance first. It then re-arms every fetch flag
	/// and empties the caches, so the next Request_ calls fetch fresh data.
	/// </summary>
	public void Clear()
	{
		m_GuildSeq = 0;
		m_GuildGrade = NGuildGrade.Normal;
		m_GuildWarInst = null;

		DirtyClear();
		InfoClear();
	}

	/// <summary>
	/// Setting each flag to true makes the matching Request_ method fetch on its next call,
	/// whatever its timer says. The reward and notification flags are cleared, so IsReward and
	/// IsLobbyNew read false until new data arrives. The Last*Time stamps are left untouched.
	/// </summary>
	public void DirtyClear()
	{
		m_Dirty_GuildWarSimpleInfo = true;
		m_Dirty_Recommends = true;
		m_Dirty_GuildJoinReqList = true;
		m_Dirty_GuildJoinReqRecvList = true;
		m_Dirty_GuildSendTroopsList = true;
		m_Dirty_GuildLabTechInfo = true;
		m_Dirty_GuildLabSkillInfo = true;
		m_Dirty_GuildTrainingInfo = true;

		m_Dirty_GuildCastleInfo = true;
		m_Dirty_EnemyGuildCastleInfo = true;
		m_Dirty_GuildWarInfo = true;
		m_Dirty_SubMasterPermission = true;
		m_Dirty_MemberNotify = true;
		m_IsGuildNewMember = false;
		m_IsGuildReqMember = false;


		m_Dirty_GuildMyInfoUpdate = true;
		m_Dirty_GuildGoldInfoUpdate = true;
		m_Dirty_GuildRewardInfo = true;
		m_Dirty_Attend = true;
		m_IsAttendReward = false;
		m_IsContributivenessReward = false;
		m_IsTaxReward = false;

		m_Dirty_MyGuildTroopFormationInfo = true;
	}

	/// <summary>
	/// Empties the collections but keeps the list objects. Because an empty GuildSkillInfo list
	/// remains, the next skill assignment merges into it rather than adopting the incoming list.
	/// </summary>
	public void InfoClear()
	{
		if( _Requests != null )
			_Requests.Clear();
		if( _RequestRecvs != null )
			_RequestRecvs.Clear();
		if( _Recommends != null )
			_Recommends.Clear();
		if( _GuildInsts != null )
			_GuildInsts.Clear();
		SearchInfo = 0;

		if( _SendTroopSeqs != null )
			_SendTroopSeqs.Clear();
		if( _SendTroops != null )
			_SendTroops.Clear();
		if( _MySendTroops != null )
			_MySendTroops.Clear();
		if( _RankList != null )
			_RankList.Clear();

		if( m_GuildHistoryList != null ) 
			m_GuildHistoryList.Clear();
		if( m_GuildLabInfo != null )
			m_GuildLabInfo.Clear();
		if( m_GuildSkillInfo != null )
			m_GuildSkillInfo.Clear();
		if( m_TrainingInfoList != null )
			m_TrainingInfoList.Clear();
	}


	//guildmark
	public int FindGuildMarkIndex( string strName )
	{
		// The prefix is found with IndexOf but removed by length from the start, so names are
		// expected to begin with the prefix. The remainder goes to Int32.Parse, which throws on
		// non-digits. Feeding back GetGuildMarkFrame(7) yields 7. A name matching neither prefix
		// yields 0.
		if( strName.IndexOf( NConstantsCS.GuildSetting.GuildMarkFramePrefix ) >= 0 ) {
			string strNumber = strName.Substring( NConstantsCS.GuildSetting.GuildMarkFramePrefix.Length );
			if( strNumber != strName ) {
				return System.Int32.Parse( strNumber );
			}
		}
		if( strName.IndexOf( NConstantsCS.GuildSetting.GuildMarkSymbolPrefix ) >= 0 ) {
			string strNumber = strName.Substring( NConstantsCS.GuildSetting.GuildMarkSymbolPrefix.Length );
			if( strNumber != strName ) {
				return System.Int32.Parse( strNumber );
			}
		}
		return 0;
	}

	/// <summary>
	/// The 00 format pads to at least two digits, so 7 becomes 07 while 123 stays 123.
	/// FindGuildMarkIndex parses these names back.
	/// </summary>
	public string GetGuildMarkFrame( int idx )
	{
		return string.Format( "{0}{1:00}", NConstantsCS.GuildSetting.GuildMarkFramePrefix, idx );
	}

	public string GetGuildMarkSymbol( int idx )
	{
		return string.Format( "{0}{1:00}", NConstantsCS.GuildSetting.GuildMarkSymbolPrefix, idx );
	}

	//Guild_History------------------------------------------------------------
	public bool Request_GuildHistory( bool forceReq = false )
	{
		// Without forceReq, a fetch happens at most once per minute of server time. forceReq
		// bypasses that limit and also zeroes m_GuildHistoryTail, which GetLastHistoryIndex
		// reports.
		if( NSession.sm_Session == null )
			return false;
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		System.TimeSpan deltaChatLogTime2 = serverTime - LastHistoryTime;
		bool bRequest = false;

		// The comparison is strict. Exactly 60 s since the last request is not enough, while 61 s
		// (1.016 minutes) triggers a fetch.
		if( deltaChatLogTime2.TotalMinutes > 1 ) {
			bRequest = true;
		}

		if( bRequest || forceReq ) {
			LastHistoryTime = serverTime;
			if( forceReq ) {
				m_GuildHistoryTail = 0;
			}
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildHistoryList() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// A guild not yet in the cache is always fetched. For the player's own guild, a fetch also
	/// happens after 10 minutes or when forced. For other guilds already cached, force has no
	/// effect. Returns false without a session.
	/// </summary>
	public bool Request_GuildInfo( ulong guild_seq, bool force = false )
	{
		bool bRequestIgnoreTime = false;
		if( !_GuildInsts.ContainsKey( guild_seq ) ) {
			bRequestIgnoreTime = true;
		}
		if( GuildSeq == guild_seq ) {
			System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
			System.TimeSpan deltaChatLogTime2 = serverTime - LastGuildInfoTime;
			if( deltaChatLogTime2.TotalMinutes > 10 || force ) {
				bRequestIgnoreTime = true;
				LastGuildInfoTime = serverTime;
			}
		}
		if( bRequestIgnoreTime && NSession.sm_Session != null ) {
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildInfo( guild_seq, false ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Feeds each element to the single-item overload. A null array is ignored.
	/// </summary>
	public void Push_GuildInfo( NetGuildInfo[] nets )
	{
		if( nets == null )
			return;
		foreach( NetGuildInfo net in nets ) {
			Push_GuildInfo( net );
		}
	}

	/// <summary>
	/// Creates a cache entry for an unseen guild. For a known guild it only replaces BaseInfo, so
	/// members and other per-guild state survive the update.
	/// </summary>
	public void Push_GuildInfo( NetGuildInfo net )
	{
		if( net == null )
			return;
		ulong guild_seq = System.Convert.ToUInt64( net.guild_seq );
		if( !_GuildInsts.ContainsKey( guild_seq ) ) {
			_GuildInsts.Add( guild_seq, new NGuildInstance( net ) );
		}
		else {
			_GuildInsts[guild_seq].BaseInfo = net;
		}
	}

	/// <summary>
	/// Makes sure an entry exists for a guild known only by sequence and name, by pushing a minimal
	/// NetGuildInfo. Sequence 0 returns null.
	/// </summary>
	public NGuildInstance Push_GuildInst( ulong guildSeq, string guildName )
	{
		if( guildSeq <= 0 )
			return null;
		NGuildInstance inst = Find_GuildInst( guildSeq );
		if( inst == null ) {
			NetGuildInfo info = new NetGuildInfo();
			info.guild_seq = guildSeq;
			info.guild_name = guildName;
			Push_GuildInfo( info );
			inst = Find_GuildInst( guildSeq );
		}
		return inst;
	}

	public NGuildInstance Find_GuildInst( ulong guild_seq )
	{
		if( _GuildInsts.ContainsKey( guild_seq ) ) {
			return _GuildInsts[guild_seq];
		}
		return null;
	}

	public NetGuildInfo Find_NetGuildInfo( ulong guild_seq )
	{
		if( _GuildInsts.ContainsKey( guild_seq ) ) {
			return _GuildInsts[guild_seq].BaseInfo;
		}
		return null;
	}

	/// <summary>
	/// Gives the same answer as IsExist_JoinReq, but tolerates a null _Requests list.
	/// </summary>
	public bool Exit_RequestGuild( ulong guild_seq )
	{
		if( _Requests == null )
			return false;
		return _Requests.Find( s => s.guild_seq == guild_seq ) == null ? false : true;
	}


	//Guild Member----------------------------------------
	public bool Request_GuildMemberList( ulong guild_seq, bool force = false )
	{
		// Requires a session and a cached guild. Otherwise it returns false without fetching.
		if( NSession.sm_Session == null )
			return false;
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst == null )
			return false;
		//5분지난 데이터는 무조건 다시 요청하도록
		if( inst != null && !inst.m_Dirty_Members ) {
			// Member data older than 5 minutes, measured from m_Dirty_Members_Time, is marked
			// dirty, so the check below fetches again.
			if( (NSession.sm_Session.GetServerTimeNow() - inst.m_Dirty_Members_Time).TotalMinutes > 5 ) {
				inst.m_Dirty_Members = true;
			}
		}
		// The flag is cleared and the time stamped before the coroutine starts. This stops
		// repeated calls from launching more fetches while one is still running.
		if( inst != null && (inst.m_Dirty_Members || force) ) {
			inst.m_Dirty_Members = false;
			inst.m_Dirty_Members_Time = NSession.sm_Session.GetServerTimeNow();
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildMemberList( guild_seq ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces a guild's member list wholesale. An uncached guild is ignored. guild_membercnt is
	/// refreshed only through Push_GuildMember, so a null or empty array clears _Members without
	/// changing that count.
	/// </summary>
	public void Push_GuildMembers( ulong guild_seq, NetGuildMemberInfo[] members )
	{
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst != null ) {
			inst._Members.Clear();
			if( members != null ) {
				for( int i = 0; i < members.Length; ++i ) {
					NetGuildMemberInfo net = members[i];
					if( net == null )
						continue;
					Push_GuildMember( guild_seq, net );
				}
			}
		}
	}

	/// <summary>
	/// Inserts or replaces the member by user_seq, then syncs guild_membercnt. Convert.ToByte
	/// throws OverflowException if the count ever exceeds 255.
	/// </summary>
	public void Push_GuildMember( ulong guild_seq, NetGuildMemberInfo member )
	{
		if( guild_seq == 0 || member == null )
			return;
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst != null ) {
			if( inst._Members.ContainsKey( member.user_seq ) ) {
				inst._Members[member.user_seq] = member;
			}
			else {
				inst._Members.Add( member.user_seq, member );
			}
			if( inst.BaseInfo != null ) {
				inst.BaseInfo.guild_membercnt = System.Convert.ToByte( inst._Members.Count );
			}
		}
	}

	/// <summary>
	/// Removes the member and syncs the cached member count. Unknown guilds or users are ignored.
	/// </summary>
	public void Pop_GuildMember( ulong guild_seq, ulong user_seq )
	{
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst != null && inst._Members.ContainsKey( user_seq ) ) {
			inst._Members.Remove( user_seq );
			if( inst.BaseInfo != null ) {
				inst.BaseInfo.guild_membercnt = System.Convert.ToByte( inst._Members.Count );
			}
		}
	}

	/// <summary>
	/// Returns the member of the given guild with that user_seq, or null when the guild or member
	/// is not cached.
	/// </summary>
	public NetGuildMemberInfo Find_GuildMember( ulong guild_seq, ulong user_seq )
	{
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst != null && inst._Members.ContainsKey( user_seq ) ) {
			return inst._Members[user_seq];
		}
		return null;
	}

	/// <summary>
	/// Searches every cached guild, not just the player's own. It returns the first match in
	/// dictionary enumeration order.
	/// </summary>
	public NetGuildMemberInfo Find_GuildMember( ulong user_seq )
	{
		foreach( System.Collections.Generic.KeyValuePair<ulong, NGuildInstance> pair in _GuildInsts ) {
			if( pair.Value._Members.ContainsKey( user_seq ) ) {
				return pair.Value._Members[user_seq];
			}
		}
		return null;
	}

	/// <summary>
	/// String.Compare is culture-sensitive and case-sensitive here. The first member whose nickname
	/// compares equal is returned.
	/// </summary>
	public NetGuildMemberInfo Find_GuildMemberByNickName( ulong guild_seq, string nick_name )
	{
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst != null ) {
			foreach( System.Collections.Generic.KeyValuePair<ulong,NetGuildMemberInfo> pair in inst._Members ) {
				if( System.String.Compare( pair.Value.user_nickname, nick_name ) == 0 ) {
					return pair.Value;
				}
			}
		}
		return null;
	}


	//Guild_JoinReqList-----------------------------------
	public bool Request_GuildJoinReqList()
	{
		// Runs only for a player without a guild. The coroutine runs on this component rather than
		// the session, so it ends if this object is destroyed or deactivated.
		if( NSession.sm_Session == null ) { return false; }
		if( !ExistGuild && m_Dirty_GuildJoinReqList ) {
			m_Dirty_GuildJoinReqList = false;
			StartCoroutine( NSession.sm_Session.Process_GuildJoinReqList() );
			return true;
		}
		return false;
	}


	/// <summary>
	/// Reports whether an outgoing join request to that guild is already held.
	/// </summary>
	public bool IsExist_JoinReq( ulong guild_seq )
	{
		for( int i = 0; i < _Requests.Count; ++i ) {
			if( _Requests[i].guild_seq == guild_seq )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Replaces the whole outgoing list. A null or empty array leaves it empty.
	/// </summary>
	public void Push_JoinReqList( NetGuildJoinReqInfo[] array )
	{
		_Requests.Clear();
		if( array != null && array.Length > 0 ) {
			_Requests.AddRange( array );
		}
	}

	/// <summary>
	/// Appends without a duplicate check, so the same guild can appear twice.
	/// </summary>
	public void Push_JoinReq( NetGuildJoinReqInfo guild )
	{
		if( guild != null ) {
			_Requests.Add( guild );
		}
	}

	/// <summary>
	/// Removes only the first request found for that guild.
	/// </summary>
	public void Pop_JoinReq( ulong guild_seq )
	{
		for( int i = 0; i < _Requests.Count; ++i ) {
			if( _Requests[i].guild_seq == guild_seq ) {
				_Requests.RemoveAt( i );
				break;
			}
		}
	}


	//Guild_Recommends----------------------------------
	public bool Request_GuildRecommendList()
	{
		// After at least one minute of server time the flag is re-armed. A flag set by DirtyClear
		// triggers a fetch immediately, whatever the timer says.
		if( NSession.sm_Session == null ) { return false; }
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		System.TimeSpan deltaTime = serverTime - LastRecommendTime;
		if( deltaTime.TotalMinutes >= 1.0d ) {
			m_Dirty_Recommends = true;
			LastRecommendTime = serverTime;
		}
		if( m_Dirty_Recommends ) {
			m_Dirty_Recommends = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildRecommendList() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// page_mark is reduced to -1, 0 or +1 before moving the first rank by one page. With
	/// RANK_PAGE_MAX 20 and first rank 21, a mark of -5 becomes -1 and requests from 1. From first
	/// rank 1 the same move gives -19, so the method returns false.
	/// </summary>
	public bool Request_GuildRankList( int page_mark = 0, bool myGuildRank = false, bool bForce = false )
	{
		if( NSession.sm_Session == null ) { return false; }
		
		if( page_mark < 0 )
			page_mark = -1;
		else if( page_mark > 0 )
			page_mark = 1;

		int firstRank = GetFirstRank;
		firstRank = firstRank + ( NConstantsCS.GuildDefine.RANK_PAGE_MAX * page_mark );
		if( firstRank < 0 )
			return false;

		NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildRankList( firstRank, myGuildRank ) );
		return true;
	}

	/// <summary>
	/// Replaces the recommendation list. A null array leaves it empty.
	/// </summary>
	public void Push_Recommends( NetGuildInfo[] guilds )
	{
		_Recommends.Clear();
		if( guilds != null ) {
			_Recommends.AddRange( guilds );
		}
	}

	/// <summary>
	/// A null or empty response keeps the previous page. Otherwise the page is replaced, the own
	/// guild's rank and rank point are copied from its entry when present, and the list is sorted
	/// by ascending rank.
	/// </summary>
	public void Push_Rank( NetGuildInfo[] guilds )
	{
		if( guilds == null || guilds.Length <= 0 )
			return;
		ClearRankList();
		_RankList.AddRange( guilds );

		NGuildInstance myGuild = MyGuildInst;
		if( myGuild != null ) {
			NetGuildInfo myRankInfo = System.Array.Find<NetGuildInfo>( guilds, s => s.guild_seq == myGuild.Seq );
			if( myRankInfo != null ) {
				myGuild.Rank = myRankInfo.rank;
				myGuild.RankPoint = myRankInfo.rank_point;
			}
		}

		_RankList.Sort( delegate( NetGuildInfo a, NetGuildInfo b )
		{
			// Pairs containing a null compare as equal, so null entries keep no defined position.
			if( a != null && b != null ){
				if( a.rank > b.rank )
					return 1;
				if( a.rank < b.rank )
					return -1;
				return 0;
			}
			return 0;
		} );
	}

	//Guild_JoinReqRecvList------------------------------------
	public bool Request_GuildJoinReqRecvList()
	{
		// Runs only for a player with a guild. The received list is emptied at once, so views show
		// nothing until Push_GuildJoinReqRecvList delivers the response.
		if( ExistGuild && m_Dirty_GuildJoinReqRecvList ) {
			m_Dirty_GuildJoinReqRecvList = false;
			_RequestRecvs.Clear();
			if( NSession.sm_Session != null ) {
				NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildJoinReqRecvList() );
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Re-arms the dirty flag on every delivery, so the next Request_GuildJoinReqRecvList call
	/// fetches again.
	/// </summary>
	public void Push_GuildJoinReqRecvList( NetGuildJoinReqRecvInfo[] array )
	{
		m_Dirty_GuildJoinReqRecvList = true;
		_RequestRecvs.Clear();
		if( array != null && array.Length > 0 ) {
			_RequestRecvs.AddRange( array );
		}
	}

	/// <summary>
	/// Received requests are matched by the applicant's user_seq, and only the first match is
	/// removed.
	/// </summary>
	public void Pop_GuildJoinReqRecv( ulong seq )
	{
		for( int i = 0; i < _RequestRecvs.Count; ++i ) {
			if( _RequestRecvs[i].user_seq == seq ) {
				_RequestRecvs.RemoveAt( i );
				break;
			}
		}
	}

	//Guild_Troop------------------------------------
	public void Update_MySendTroops()
	{
		// Rebuilds the list from the troop inventory's IsSendTroop flags. If the inventory or its
		// dictionary is missing, the method returns before clearing, so the old list stays.
		if( NCardTroopInven.sm_Instance == null )
			return;
		if( NCardTroopInven.sm_Instance.TroopDic == null )
			return;

		_MySendTroops.Clear();
		
		foreach( System.Collections.Generic.List<NCardInstance> troops in NCardTroopInven.sm_Instance.TroopDic.m_TroopInfoList ) {
			if( troops == null )
				continue;
			for( int i = 0; i < troops.Count; ++i ) {
				NCardInstance cardInst = troops[i];
				if( !cardInst.IsSendTroop )
					continue;
				// Push_MySendTroops drops sequence 0 and duplicates, so a card present in two
				// troop lists is recorded once.
				Push_MySendTroops( (ulong)cardInst.BaseInfo.card_seq );
			}
		}
	}

	/// <summary>
	/// Clears IsSendTroop on each card that can still be found in the troop inventory, then empties
	/// the sequence list.
	/// </summary>
	public void Clear_MySendTroops()
	{
		for( int i = 0; i < _MySendTroops.Count; ++i ) {
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst( _MySendTroops[i] );
			if( cardInst != null )
				cardInst.IsSendTroop = false;
		}
		_MySendTroops.Clear();
	}

	/// <summary>
	/// Returns true for any non-null array, even when every element was rejected as zero or
	/// duplicate.
	/// </summary>
	public bool Push_MySendTroops( ulong[] seqs )
	{
		if( seqs != null ) {
			foreach( ulong seq in seqs ) {
				Push_MySendTroops( seq );
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true only when the sequence was newly added.
	/// </summary>
	public bool Push_MySendTroops( ulong seq )
	{
		if( seq == 0 )
			return false;
		if( !_MySendTroops.Contains( seq ) ) {
			_MySendTroops.Add( seq );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also clears the card's IsSendTroop flag in the troop inventory, when the inventory and the
	/// card are available.
	/// </summary>
	public bool Pop_MySendTroops( ulong seq )
	{
		if( _MySendTroops.Contains( seq ) ) {
			_MySendTroops.Remove( seq );
			if( NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null ) {
				NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst( seq );
				if( cardInst != null )
					cardInst.IsSendTroop = false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs only for a player with a guild, and at most once until the dirty flag is set again.
	/// </summary>
	public bool Request_GuildCardList()
	{
		if( ExistGuild && m_Dirty_GuildSendTroopsList ) {
			m_Dirty_GuildSendTroopsList = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildCardList() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds each card through the single-item overload. A null array is ignored.
	/// </summary>
	public void Push_GuildSendTroopsList( NetGuildCardInfo[] infos )
	{
		if( infos != null ) {
			foreach( NetGuildCardInfo info in infos ) {
				Push_GuildSendTroopsList( info );
			}
		}
	}

	/// <summary>
	/// Cards already present by card_seq are skipped, so existing instances are not refreshed. A
	/// new card is built from the network fields, and it is placed in a guild deck slot only when
	/// troop_slot_pos is positive. DirtyFlag marks it for redraw.
	/// </summary>
	public void Push_GuildSendTroopsList( NetGuildCardInfo info )
	{
		if( info == null )
			return;

		if( _SendTroops.Find( S => S.Card_Seq == info.card_seq ) == null ) {
			NCardInfo netCard = new NCardInfo( info.card_index );
			netCard.user_seq = info.user_seq;
			netCard.card_seq = info.card_seq;
			netCard.card_exp = info.card_exp;
			netCard.card_enhance_point = info.card_enhance_point;
			if( info.troop_slot_pos > 0 ) {
				netCard.SetDeckSlotPos( TroopType.Troop_Guild, (NTroopsNo)info.troop_num, info.troop_slot_pos );
			}
			NItemInfo[] equipItems = null;

			NCardInstance cardInst = new NCardInstance( netCard );
			if( equipItems != null ) {
				foreach( NItemInfo itemInfo in equipItems ) {
					if( itemInfo != null ) {
						cardInst.EquipItem( itemInfo );
					}
				}
			}
			cardInst.Owner_NickName = info.nick_name;
			cardInst.DirtyFlag = true;
			_SendTroops.Add( cardInst );
		}
	}

	/// <summary>
	/// Removes the first card whose Card_Seq matches.
	/// </summary>
	public void Pop_GuildSendTroopsList( ulong seq )
	{
		for( int i = 0; i < _SendTroops.Count; ++i ) {
			if( seq == _SendTroops[i].Card_Seq ) {
				_SendTroops.Remove( _SendTroops[i] );
				break;
			}
		}
	}

	public void ClearSendTroops()
	{
		_SendTroops.Clear();
	}


	//길드성 정보 획득
	public void SetLastGuildCastle()
	{
	}

	/// <summary>
	/// Fetches castle info for GuildSeq once until the flag is re-armed.
	/// </summary>
	public bool Request_GuildCastleInfo()
	{
		if( m_Dirty_GuildCastleInfo ) {
			m_Dirty_GuildCastleInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildCastleInfo( GuildSeq ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// The flag is cleared before the war check. Without a war instance, this call and later ones
	/// return false until DirtyClear re-arms the flag.
	/// </summary>
	public bool Request_EnemyGuildCastleInfo()
	{
		if( m_Dirty_EnemyGuildCastleInfo ) {
			m_Dirty_EnemyGuildCastleInfo = false;
			if( m_GuildWarInst != null ) {
				NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildCastleInfo( m_GuildWarInst.NetGuildWarInfo.enemy_guild_seq ) );
				return true;
			}
		}
		return false;
	}

	public bool Request_CastleTroopList( ulong guild_seq, ulong castle_seq )
	{
		if( NSession.sm_Session == null )
			return false;
		NGuildInstance inst = Find_GuildInst( guild_seq );
		if( inst == null )
			return false;
		return false;
	}

	//길드전상태에 따라 화면을 바꿔줄 때 필요
	public bool Request_GuildWarInfo()
	{
		// Fetches the war info once until the dirty flag is set again.
		if( m_Dirty_GuildWarInfo ) {
			m_Dirty_GuildWarInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildWarInfo() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gate values map to array slots as gate minus one, so gate 1 uses index 0. Each guild
	/// instance keeps one dirty flag per gate. An uncached guild, a missing array or an index past
	/// its end returns false.
	/// </summary>
	public bool Request_GuildWarCastleTroop( ulong guildSeq, NGuildGate guildGate )
	{
		NGuildInstance guildInst = Find_GuildInst( guildSeq );
		if( guildInst != null ) {
			int idx = ( int )guildGate - 1;
			if( guildInst.m_Dirty_GuildWarCastleTroop != null && idx < guildInst.m_Dirty_GuildWarCastleTroop.Length ) {
				if( guildInst.m_Dirty_GuildWarCastleTroop[idx] ) {
					guildInst.m_Dirty_GuildWarCastleTroop[idx] = false;
					NSession.sm_Session.StartCoroutine
						( NSession.sm_Session.Process_GuildWarCastleTroop( guildSeq, guildGate ) );
					return true;
				}
			}
		}
		return false;
	}

	//NLobbyGuildForm.cs
	public void Start_Request_GuildWarSimpleInfo( bool restart = false )
	{
		// Only one polling coroutine exists at a time, tracked in m_IEWarSimpleInfo. restart stops
		// the current one first, and without a guild nothing starts.
		if( !ExistGuild )
			return;
		if( restart ) {
			Stop_Request_GuildWarSimpleInfo();
		}
		if( m_IEWarSimpleInfo != null )
			return;
		m_IEWarSimpleInfo = Request_GuildWarSimpleInfo();
		if( m_IEWarSimpleInfo != null )
			StartCoroutine( m_IEWarSimpleInfo );
	}

	/// <summary>
	/// The coroutine itself calls this with refresh true, so it only drops its own handle rather
	/// than stopping itself. The flag is re-armed either way.
	/// </summary>
	public void Stop_Request_GuildWarSimpleInfo( bool refresh = false )
	{
		if( m_IEWarSimpleInfo != null && !refresh ) {
			StopCoroutine( m_IEWarSimpleInfo );
		}
		m_IEWarSimpleInfo = null;
		m_Dirty_GuildWarSimpleInfo = true;
	}

	/// <summary>
	/// When data is fresh, the coroutine waits the full WarSimpleInfoTime_Max seconds rather than
	/// the remaining time. The stamp it records is the time taken before the wait. With a maximum
	/// of 30 and a fetch 10 s ago, it waits 30 s and then records the earlier time.
	/// </summary>
	private System.Collections.IEnumerator Request_GuildWarSimpleInfo()
	{
		System.DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if( m_Dirty_GuildWarSimpleInfo == false ) {
			System.TimeSpan accDateTime = now - m_WarSimpleInfoLastTime;
			if( accDateTime.TotalSeconds < NConstantsCS.GuildSetting.WarSimpleInfoTime_Max ) {
				yield return new UnityEngine.WaitForSeconds( ( float )NConstantsCS.GuildSetting.WarSimpleInfoTime_Max );
			}
		}
		// Dropping the handle before the fetch starts lets the Start_Request_GuildWarSimpleInfo
		// call in Recv_GuildWarSimpleInfo create the next poll, so polling continues as a chain.
		Stop_Request_GuildWarSimpleInfo( true );
		m_Dirty_GuildWarSimpleInfo = false;
		m_WarSimpleInfoLastTime = now;
		if( NSession.sm_Session ) {
			StartCoroutine( NSession.sm_Session.Process_GuildWarSimpleInfo() );
		}
		yield break;
	}

	/// <summary>
	/// Acts only in the lobby or guild scenes. It first schedules the next poll, then compares the
	/// previous war state with the current one. A change to War notifies everyone. A change from
	/// Matching to None notifies only the master. Any other change shows nothing.
	/// </summary>
	public void Recv_GuildWarSimpleInfo( NGuildWarState prepState )
	{
		if( NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Lobby
			|| NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Guild ) {
			Start_Request_GuildWarSimpleInfo();
			if( NGuildInven.sm_Instance.MyGuildInst == null )
				return;
			if( prepState == NGuildInven.sm_Instance.MyGuildInst.War_State )
				return;
			switch( NGuildInven.sm_Instance.MyGuildInst.War_State ) {
				case NGuildWarState.None:
					if( prepState == NGuildWarState.Matching ) {
						if( NGuildInven.sm_Instance.IsMaster == true ) {
							NOkMessageBox.OpenMessageBox( NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize("대전상대길드못찾음"), null, string.Empty );
						}
					}
					break;
				case NGuildWarState.War:
					NOkMessageBox.OpenMessageBox( NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize("길드전시작메세지"), null, string.Empty );
					break;
			}
		}
	}

	/// <summary>
	/// UInt64.Parse throws on non-numeric text. Null or empty input returns null.
	/// </summary>
	public NCardInstance Find_CardInst( string seq )
	{
		if( System.String.IsNullOrEmpty( seq ) )
			return null;
		return Find_CardInst( System.UInt64.Parse( seq ) );
	}

	/// <summary>
	/// Only the sent-troop list is searched.
	/// </summary>
	public NCardInstance Find_CardInst( ulong seq )
	{
		return Find_CardInst_InSendTroops( seq );
	}

	public NCardInstance Find_CardInst_InSendTroops( ulong seq )
	{
		foreach( NCardInstance cardInst in _SendTroops ) {
			if( cardInst.Card_Seq == seq )
				return cardInst;
		}
		return null;
	}



	//GuildSkill------------------------------------------------------------
	public bool Request_GuildSkillInfo( bool force = false, uint complete_key = 0 )
	{
		// force skips the timer. Otherwise more than 10 s since the last request re-arms the flag.
		// complete_key is passed unchanged to the session's fetch.
		if( NSession.sm_Session == null )
			return false;
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if( force ) {
			LastGuildSkillInfoTime = serverTime;
			m_Dirty_GuildLabSkillInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSkillInfo( complete_key ) );
			return true;
		}
		System.TimeSpan deltaTime = serverTime - LastGuildSkillInfoTime;
		if( deltaTime.TotalSeconds > 10 ) {
			m_Dirty_GuildLabSkillInfo = true;
		}
		if( m_Dirty_GuildLabSkillInfo ) {
			LastGuildSkillInfoTime = serverTime;
			m_Dirty_GuildLabSkillInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSkillInfo( complete_key ) );
			return true;
		}
		return false;
	}

	//GuildLab------------------------------------------------------------
	public bool Request_GuildLabInfo( bool force = false, NGuildLaboratory completeLab = NGuildLaboratory.Max )
	{
		// Works like Request_GuildSkillInfo, including the 10 s window. completeLab defaults to
		// Max and is passed to the fetch unchanged.
		if( NSession.sm_Session == null )
			return false;
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if( force ) {
			LastGuildLabInfoTime = serverTime;
			m_Dirty_GuildLabTechInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildLabInfo( completeLab ) );
			return true;
		}
		System.TimeSpan deltaTime = serverTime - LastGuildLabInfoTime;
		if( deltaTime.TotalSeconds > 10 ) {
			m_Dirty_GuildLabTechInfo = true;
		}
		if( m_Dirty_GuildLabTechInfo ) {
			LastGuildLabInfoTime = serverTime;
			m_Dirty_GuildLabTechInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildLabInfo( completeLab ) );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Training info has no timer. It is fetched only when the flag is set or force is given.
	/// </summary>
	public bool Request_GuildTrainingInfo( bool force = false )
	{
		if( NSession.sm_Session == null )
			return false;
		if( m_Dirty_GuildTrainingInfo || force ) {
			m_Dirty_GuildTrainingInfo = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildTrainingInfo() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks the user up in the player's own guild only. It returns Normal when that guild is not
	/// cached.
	/// </summary>
	public NGuildGrade GetGuildGrade( ulong user_seq )
	{
		NGuildInstance inst = Find_GuildInst( GuildSeq );
		if( inst != null ) {
			return inst.GetGuildGrade( user_seq );
		}
		return NGuildGrade.Normal;
	}

	/// <summary>
	/// Returns the first member graded Master, skipping null entries.
	/// </summary>
	public NetGuildMemberInfo GetMaster()
	{
		if( MyGuildInst != null ) {
			foreach( NetGuildMemberInfo info in MyGuildInst.Memebers ) {
				if( info == null )
					continue;
				if( info.guild_member_grade == NGuildGrade.Master ) {
					return info;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first Master's user_seq, or 0 when there is no own guild or no master.
	/// </summary>
	public ulong GetMasterUserSeq()
	{
		if( MyGuildInst != null ) {
			foreach( NetGuildMemberInfo info in MyGuildInst.Memebers ) {
				if( info == null )
					continue;
				if( info.guild_member_grade == NGuildGrade.Master ) {
					return info.user_seq;
				}
			}
		}
		return 0;
	}

	//길드전 시작할 때 -----------------------
	public void SetGuildWarInfo( NetGuildWarInfo guildWarInfo )
	{
		// Each call replaces the war instance, so EnemyGuildSeq and WarState-related reads switch
		// to the new war.
		m_GuildWarInst = new NGuildWarInstance( guildWarInfo );
	}

	/// <summary>
	/// The numbers are not zero-padded, so 9, 5, 21, 0 produces 9:5 - 21:0.
	/// </summary>
	public string GetGuildEnableTime()
	{
		return string.Format( "{0}:{1} - {2}:{3}", m_Guild_war_start_hour, m_Guild_war_start_minute, m_Guild_war_end_hour, m_Guild_war_end_minute );
	}

	/// <summary>
	/// The score is kills*30 + damage/600 + 100 per empty enemy gate slot, out of 5 slots, using
	/// integer division. Two kills, 6000 damage and a 3-card enemy deck give 60+10+200 = 270.
	/// Missing managers or an uncached enemy guild contribute 0.
	/// </summary>
	public static int GetTotalGateDamage()
	{
		int decktotalDamage = 0;
		int deckKillDeck = 0;
		int enemyEmptyPoint = 0;

		if( sm_Instance ) {
			NGuildGate guildGate = sm_Instance.GuildWarInst.TryGuildGate;
			NGuildInstance enemyGuildInst = sm_Instance.Find_GuildInst( sm_Instance.EnemyGuildSeq );
			if( enemyGuildInst != null ) {
				int count = 5;
				NCardInstance[] enemyCastleTroop = enemyGuildInst.GuildCastleInst.TroopDic.GetDeckCardArray( TroopType.Troop_Guild, ( NTroopsNo )guildGate );
				if( enemyCastleTroop != null )
					count = UnityEngine.Mathf.Clamp( count - enemyCastleTroop.Length, 0, 5 );
				enemyEmptyPoint = count * 100;
			}
		}
			
		if( NEnemyManager.sm_Instance )
			decktotalDamage = NEnemyManager.sm_Instance.DeckTotalDamage;
		if( NEnemyManager.sm_Instance )
			deckKillDeck = NEnemyManager.sm_Instance.DeckTotalKill;
		return (deckKillDeck * 30 + decktotalDamage / 600 + enemyEmptyPoint);
	}

	/// <summary>
	/// A master holds every authority. A submaster holds exactly those granted in GuildPermission.
	/// Any other grade, or an unlisted authority, yields false.
	/// </summary>
	public bool HaveAuthority( NGuildAuthority guildAuthority )
	{
		bool haveAuthority = false;
		if( GuildGrade == NGuildGrade.Master )
			haveAuthority = true;
		else if( GuildGrade == NGuildGrade.SubMaster ) {
			switch( guildAuthority ) {
				case NGuildAuthority.Deportation:
					haveAuthority = GuildPermission.deportation;
					break;
				case NGuildAuthority.Join:
					haveAuthority = GuildPermission.join;
					break;
				case NGuildAuthority.Laboratory:
					haveAuthority = GuildPermission.laboratory;
					break;
				case NGuildAuthority.Notice:
					haveAuthority = GuildPermission.notice;
					break;
				case NGuildAuthority.JoinCondition:
					haveAuthority = GuildPermission.joincondition;
					break;
				case NGuildAuthority.SendTroop:
					haveAuthority = GuildPermission.sendtroop;
					break;
				case NGuildAuthority.Dungeon:
					haveAuthority = GuildPermission.dungeon;
					break;
				case NGuildAuthority.Gold:
					haveAuthority = GuildPermission.gold;
					break;
			}
		}
		return haveAuthority;
	}

	/// <summary>
	/// Requires Gold authority, and the player's member record is found by nickname in the own
	/// guild. Without it the result is 0.
	/// </summary>
	public byte GetSendGoldCount()
	{
		if( HaveAuthority( NGuildAuthority.Gold )
				&& MyGuildInst != null && NUserInstance.sm_Instance != null ) {
			NetGuildMemberInfo memberInfo = Find_GuildMemberByNickName( MyGuildInst.Seq, NUserInstance.sm_Instance.m_NickName );
			if( memberInfo != null ) {
				return memberInfo.gold_send_cnt;
			}
		}
		return 0;
	}

	/// <summary>
	/// Writes the count into the player's cached member record under the same authority and lookup
	/// rules as GetSendGoldCount.
	/// </summary>
	public void SetSendGoldCount( byte sendGold )
	{
		if( HaveAuthority( NGuildAuthority.Gold )
				&& MyGuildInst != null && NUserInstance.sm_Instance != null ) {
			NetGuildMemberInfo memberInfo = Find_GuildMemberByNickName( MyGuildInst.Seq, NUserInstance.sm_Instance.m_NickName );
			if( memberInfo != null ) {
				memberInfo.gold_send_cnt = sendGold;
			}
		}
	}

	/// <summary>
	/// Fetches submaster permissions once until the flag is re-armed.
	/// </summary>
	public bool Request_GuildSubMasterPermission()
	{
		if( m_Dirty_SubMasterPermission ) {
			m_Dirty_SubMasterPermission = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSubMasterPermission() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// More than 5 minutes since LastNewMemberTime re-arms the flag, so a fetch happens at most
	/// every 5 minutes unless DirtyClear re-arms it.
	/// </summary>
	public bool Request_GuildMemberNotify()
	{
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		System.TimeSpan deltaTime = serverTime - LastNewMemberTime;
		if( deltaTime.TotalMinutes > 5 ) {
			m_Dirty_MemberNotify = true;
		}
		if( m_Dirty_MemberNotify ) {
			LastNewMemberTime = serverTime;
			m_Dirty_MemberNotify = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildMemberNotify() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// bImmediately bypasses the flag. Otherwise the interval is 5 minutes, and the stamp is
	/// updated whenever a fetch starts.
	/// </summary>
	public bool Request_GuildMyInfoUpdate( bool bImmediately = false )
	{
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		System.TimeSpan deltaTime = serverTime - LastGuildMyInfoTime;
		if( deltaTime.TotalMinutes > 5 ) {
			m_Dirty_GuildMyInfoUpdate = true;
		}
		if( m_Dirty_GuildMyInfoUpdate || bImmediately ) {
			LastGuildMyInfoTime = serverTime;
			m_Dirty_GuildMyInfoUpdate = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildMyInfoUpdate() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// bImmediately fetches at once. Otherwise the gold info refetches after more than one minute,
	/// or when the flag is set.
	/// </summary>
	public bool Request_GuildGoldInfoUpdate( bool bImmediately = false )
	{
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if( bImmediately ) {
			//길드 마스터 출석 보상을 받은 직후라서..
			LastGuildGoldInfoTime = serverTime;
			m_Dirty_GuildGoldInfoUpdate = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildGoldInfo() );
			return true;
		}
		System.TimeSpan deltaTime = serverTime - LastGuildGoldInfoTime;
		if( deltaTime.TotalMinutes > 1 ) {
			m_Dirty_GuildGoldInfoUpdate = true;
		}
		if( m_Dirty_GuildGoldInfoUpdate ) {
			LastGuildGoldInfoTime = serverTime;
			m_Dirty_GuildGoldInfoUpdate = false;
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildGoldInfo() );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Updates every matching member in the own guild. m_GuildGrade is not changed, even when
	/// userSeq is the player.
	/// </summary>
	public void UpdateChangeGuildGrade( ulong userSeq, NGuildGrade grade )
	{
		if( MyGuildInst != null ) {
			foreach( NetGuildMemberInfo guildMemberInfo in MyGuildInst.Memebers ) {
				if( guildMemberInfo != null && guildMemberInfo.user_seq == userSeq ) {
					guildMemberInfo.guild_member_grade = grade;
				}
			}
		}
	}

	/// <summary>
	/// Only the day of the month is compared. A stamp on the 3rd and a server time on the 4th
	/// trigger both fetches, while the same day number in another month does not. Both fetches
	/// share LastRewardTime. The method returns true when either flag was consumed.
	/// </summary>
	public bool Request_Guild_AttendenceAndRewardInfo()
	{
		System.DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if( !m_Dirty_Attend ) {
			if( LastRewardTime.Day != serverTime.Day ) {
				m_Dirty_Attend = true;
			}
		}
		if( !m_Dirty_GuildRewardInfo ) {
			if( LastRewardTime.Day != serverTime.Day ) {
			    m_Dirty_GuildRewardInfo = true;
			}
		}
		if( m_Dirty_Attend || m_Dirty_GuildRewardInfo ) {
			LastRewardTime = serverTime;
		}

		bool retReget = false;

		if( m_Dirty_Attend ) {
			retReget = true;
			m_Dirty_Attend = false;
			if( NSession.sm_Session != null ) {
				NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildAttendence() );
			}
		}

		if( m_Dirty_GuildRewardInfo ) {
			retReget = true;
			m_Dirty_GuildRewardInfo = false;
			if( NSession.sm_Session != null ) {
				NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildRewardInfo() );
			}
		}
		return retReget;
	}

	/// <summary>
	/// This method never clears the flag, so each call while it is true starts another fetch.
	/// </summary>
	public void Request_MyGuildTroopFormationInfo()
	{
		if( m_Dirty_MyGuildTroopFormationInfo ) {
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildTroopFormationInfo( GuildSeq ) );
		}
	}

	/// <summary>
	/// Returns 0 while no history list exists. Otherwise it returns the count recorded at the last
	/// non-empty AddGuildHistoryList call.
	/// </summary>
	public ulong GetLastHistoryIndex()
	{
		ulong ret = 0;
		if( m_GuildHistoryList != null ) {
			ret = ( ulong ) m_GuildHistoryTail;
		}
		return ret;
	}
	/// <summary>
	/// Incoming entries already held are dropped, and each held entry cancels at most one incoming
	/// match. The tail is set to the new count, and the list is sorted newest first. Nothing
	/// changes when every entry was a duplicate. A null argument makes AddRange throw.
	/// </summary>
	public void AddGuildHistoryList( System.Collections.Generic.List<NetGuildHistory> guildHistoryList )
	{
		if( m_GuildHistoryList == null ) {
			m_GuildHistoryList = new System.Collections.Generic.List<NetGuildHistory>();
		}

		System.Collections.Generic.List<NetGuildHistory> addList = new System.Collections.Generic.List<NetGuildHistory>();
		addList.AddRange( guildHistoryList );

		for( int j = 0; j < m_GuildHistoryList.Count; ++j ) {
			NetGuildHistory h1 = m_GuildHistoryList[j];
			for( int i = 0; i < addList.Count; ++i ) {
				NetGuildHistory h2 = addList[i];
				// Two entries count as the same when Sub_Cd, reg_time and History_Data are all
				// equal.
				if( h1.Sub_Cd == h2.Sub_Cd && h1.reg_time == h2.reg_time && h1.History_Data == h2.History_Data ) {
					addList.RemoveAt( i );
					break;
				}
			}
		}
		if( addList.Count == 0 )
			return;
		m_GuildHistoryList.AddRange( addList );
		m_GuildHistoryTail = m_GuildHistoryList.Count;

		// The sort orders by descending reg_time, so the newest entries come first.
		m_GuildHistoryList.Sort( ( NetGuildHistory a, NetGuildHistory b ) => {
			if( a != null && b != null ) {
				if( a.reg_time > b.reg_time ) {
					return -1;
				}
				return 1;
			}
			return 0;
		} );
	}

	public void ClearGuildHistoryList()
	{
		if( m_GuildHistoryList != null )
			m_GuildHistoryList.Clear();
	}

	/// <summary>
	/// Returns the training record for the card, or null when there is none or no list exists.
	/// </summary>
	public NetGuildTrainingInfo FindGuildTraininfo( ulong cardSeq )
	{
		if( m_TrainingInfoList != null ) {
			return m_TrainingInfoList.Find( s => s.cardSeq == cardSeq );
		}
		return null;
	}

	/// <summary>
	/// Removes the card's training record when one exists.
	/// </summary>
	public void RemoveGuildTraininfo( ulong cardSeq )
	{
		NetGuildTrainingInfo info = FindGuildTraininfo( cardSeq );
		if( info != null && m_TrainingInfoList != null ) {
			m_TrainingInfoList.Remove( info );
		}
	}

	/// <summary>
	/// Slot capacity comes from the Training lab level, and no lab means 0 slots. The result is
	/// true only when a list exists and has fewer entries than the capacity.
	/// </summary>
	public bool IsEmptyGuildTrainSlot()
	{
		int maxSlot = 0;
		NetGuildLabInfo labInfo = sm_Instance.FindGuildLabinfo( NGuildLaboratory.Training );
		if( labInfo != null ) {
			maxSlot = GetLabAbility_Training_TrainMemberCnt( labInfo.labLevel );
		}
		if( m_TrainingInfoList != null && maxSlot > m_TrainingInfoList.Count ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns capacity minus trainees. It goes negative when more records exist than the lab level
	/// allows, and equals the full capacity when no list exists.
	/// </summary>
	public int GetGuildTrainSlotCount()
	{
		int maxSlot = 0;
		NetGuildLabInfo labInfo = sm_Instance.FindGuildLabinfo( NGuildLaboratory.Training );
		if( labInfo != null ) {
			maxSlot = GetLabAbility_Training_TrainMemberCnt( labInfo.labLevel );
		}
		if( m_TrainingInfoList != null ) {
			return maxSlot - m_TrainingInfoList.Count;
		}
		return maxSlot;
	}

	/// <summary>
	/// Returns the first lab of that type, or null when there is none or no list exists.
	/// </summary>
	public NetGuildLabInfo FindGuildLabinfo( NGuildLaboratory guildTechType )
	{
		if( m_GuildLabInfo != null ) {
			return m_GuildLabInfo.Find( s => s.labType == guildTechType );
		}
		return null;
	}

	/// <summary>
	/// Merges by labType the same way the GuildSkillInfo setter merges by skillSeq, then recounts
	/// NewLab. A null or empty array returns before any recount.
	/// </summary>
	public void UpdateGuildLabinfo( NetGuildLabInfo[] array )
	{
		if( array == null || array.Length <= 0 )
			return;
		if( m_GuildLabInfo == null ) {
			m_GuildLabInfo = new System.Collections.Generic.List<NetGuildLabInfo>();
		}
		for( int i = 0; i < array.Length; ++i ) {
			if( array[i] == null )
				continue;
			NetGuildLabInfo currentNetInfo = m_GuildLabInfo.Find( s => s.labType == array[i].labType );
			if( currentNetInfo == null ) {
				m_GuildLabInfo.Add( array[ i ] );
			}
			else {
				currentNetInfo.labType = array[ i ].labType;
				currentNetInfo.labLevel = array[ i ].labLevel;
				currentNetInfo.labState = array[ i ].labState;
				currentNetInfo.labResearchDate = array[ i ].labResearchDate;
			}
		}
		Update_NewLab();
	}

	/// <summary>
	/// Counts non-null labs in the Research state and stores the count for NewLab.
	/// </summary>
	public void Update_NewLab()
	{ 
		int cnt = 0;
		if( m_GuildLabInfo != null ) {
			for( int i = 0; i < m_GuildLabInfo.Count; ++i ) {
				if( m_GuildLabInfo[i] == null )
					continue;
				if( m_GuildLabInfo[i].labState == NGuildLabState.Research ) {
					cnt++;
				}
			}
		}
		m_NewLab = cnt;
	}
	
	/// <summary>
	/// A trainee counts as finished once trainingEnterDate plus the card's maximum training minutes
	/// is at or before server now. Entering at 10:00 with 90 minutes finishes at 11:30. Cards
	/// missing from the troop inventory are skipped, and the first finished trainee stops the scan.
	/// </summary>
	public void Update_NewTraining()
	{
		bool newTrain = false;
		if( TrainingInfoList != null ) {
			ushort level = 0;
			NetGuildLabInfo info = FindGuildLabinfo( NGuildLaboratory.Training );
			if( info != null ) {
				level = info.labLevel;
			}
			int maxSlot = GetLabAbility_Training_TrainMemberCnt( level );

			System.DateTime nowTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
			for( int i = 0; i < TrainingInfoList.Count; ++i ) {
				if( TrainingInfoList[i] == null )
					continue;
				NCardInstance cardInst = null;
				if( NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null ) {
					cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst( TrainingInfoList[i].cardSeq );
				}
				if( cardInst == null )
					continue;
				
				double maxLevelTrainningMinute = cardInst.MaxLevelTrainingTime( false );
				System.DateTime finishTime = TrainingInfoList[i].trainingEnterDate.AddMinutes( maxLevelTrainningMinute );
				if( nowTime >= finishTime ) {
					newTrain = true;
					break;
				}
			}
		}
		m_NewTraining	= newTrain;
	}

	/// <summary>
	/// Counts non-null skills in the Research state and stores the count for NewSkill.
	/// </summary>
	public void Update_NewSkill()
	{
		int cnt = 0;
		if( m_GuildSkillInfo != null ) {
			for( int i = 0; i < m_GuildSkillInfo.Count; ++i ) {
				if( m_GuildSkillInfo[i] == null )
					continue;
				if( m_GuildSkillInfo[i].skillState == NGuildSkillState.Research ) {
					cnt++;
				}
			}
		}
		m_NewSkill = cnt;
	}

	/// <summary>
	/// Each stored skill's static data is looked up to read its type, so NDataManager.sm_Instance
	/// must exist. The first skill with a matching type is returned.
	/// </summary>
	public NetGuildSkillInfo FindGuildSkillinfo( NGuildSkillType guildSkillType )
	{
		if( m_GuildSkillInfo != null ) {
			for( int i = 0; i < m_GuildSkillInfo.Count; ++i ) {
				if( m_GuildSkillInfo[i] == null )
					continue;
				NGuildSkillData data = NDataManager.sm_Instance.FindGuildSkillData( ( int ) m_GuildSkillInfo[i].skillSeq );
				if( data != null && data.m_GuildSkillType == guildSkillType ) {
					return m_GuildSkillInfo[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on skillSeq cast to int, and returns the first hit or null.
	/// </summary>
	public NetGuildSkillInfo FindGuildSkillinfo( int guildSkillSeq )
	{
		if( m_GuildSkillInfo != null ) {
			return m_GuildSkillInfo.Find( s => ( int ) s.skillSeq == guildSkillSeq );
		}
		return null;
	}

	/// <summary>
	/// The cost is level*SKILL_BASE_GOLD + level²*SKILL_MUL_GOLD, truncated to uint. With a base of
	/// 100 and a multiplier of 10, level 3 costs 300+90 = 390.
	/// </summary>
	public static uint GuildSkillResearchGold( ushort skillLevel )
	{
		uint researchGold = ( uint ) ( skillLevel * NConstantsCS.GuildDefine.SKILL_BASE_GOLD
				+ System.Math.Pow( skillLevel, 2 ) * NConstantsCS.GuildDefine.SKILL_MUL_GOLD );
		return researchGold;
	}

	/// <summary>
	/// Uses the same quadratic shape as the skill cost. The Castle lab has its own base and
	/// multiplier constants, and every other lab shares the DEVELOP constants.
	/// </summary>
	public static uint GuildLabResearchGold( NGuildLaboratory labType, ushort labLevel )
	{
		if( labType == NGuildLaboratory.Castle )
			return ( uint ) ( labLevel * NConstantsCS.GuildDefine.CASTLE_DEVELOP_BASE_GOLD
				+ System.Math.Pow( labLevel, 2 ) * NConstantsCS.GuildDefine.CASTLE_DEVELOP_MUL_GOLD );

		return ( uint ) ( labLevel * NConstantsCS.GuildDefine.DEVELOP_BASE_GOLD
				+ System.Math.Pow( labLevel, 2 ) * NConstantsCS.GuildDefine.DEVELOP_MUL_GOLD );
	}


	//능력치 계산 -------------------------------------
	public static int GetLabAbility_Castle_MaxGuildMember( ushort level )
	{
		// Each of these ability helpers computes level*MUL + BASE and rounds with
		// Mathf.RoundToInt, which sends exact halves to the even integer. A result of 2.5 becomes
		// 2, and 3.5 becomes 4.
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_CASTLE_MEMBER_MUL + NConstantsCS.GuildLaboratory.ABILITY_CASTLE_MEMBER_BASE );
	}

	public static int GetLabAbility_Castle_GuildSupportGold( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_CASTLE_SUPPORT_MUL + NConstantsCS.GuildLaboratory.ABILITY_CASTLE_SUPPORT_BASE );
	}

	public static int GetLabAbility_Castle_MaxGuildSupportGold( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_CASTLE_MAX_SUPPORT_MUL + NConstantsCS.GuildLaboratory.ABILITY_CASTLE_MAX_SUPPORT_BASE );
	}

	public static int GetLabAbility_Castle_Building( ushort level )
	{
		// Has no base term, so level 0 always gives 0.
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_CASTLE_BUILDING_MUL );
	}

	public static int GetLabAbility_Training_TrainMemberCnt( ushort level )
	{
		// Level 0 always gives no slots. Otherwise the count is level/ABILITY_TRAINING_SLOT_MAX +
		// SUM, rounded and clamped to MIN..MAX. With a maximum of 5, a sum of 1 and a minimum of
		// 1, level 7 gives 2.4, which rounds to 2.
		if( level == 0 )
			return 0;
		return UnityEngine.Mathf.Clamp( UnityEngine.Mathf.RoundToInt( level / ( float ) NConstantsCS.GuildLaboratory.ABILITY_TRAINING_SLOT_MAX + NConstantsCS.GuildLaboratory.ABILITY_TRAINING_SLOT_SUM ), NConstantsCS.GuildLaboratory.ABILITY_TRAINING_SLOT_MIN, NConstantsCS.GuildLaboratory.ABILITY_TRAINING_SLOT_MAX );
	}

	public static int GetLabAbility_Training_NextTrainMemberCnt( ushort level )
	{
		// Scans upward from the current level for the first level that yields more slots, and
		// returns the current level when none exists below MAX_SKILL_LEVEL. With the constants
		// above, level 7 has 2 slots and level 8 reaches 2.6, which rounds to 3, so the result is
		// 8.
		int current = GetLabAbility_Training_TrainMemberCnt( level );
		int ret = level;
		for( int i = level; i < NConstantsCS.GuildLaboratory.MAX_SKILL_LEVEL; ++i ) {
			int another = GetLabAbility_Training_TrainMemberCnt( ( ushort ) i );
			if( current < another ) {
				ret = i;
				break;
			}
		}
		return ret;
	}

	public static int GetLabAbility_Training_ExpPerTime( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MUL + NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_BASE );
	}

	public static int GetLabAbility_DevelopSkillMin( int level )
	{
		// Uses pure integer arithmetic, with no rounding step.
		return ( level * NConstantsCS.GuildDefine.DEVELOP_SKILL_MUL_MIN + NConstantsCS.GuildDefine.DEVELOP_SKILL_BASE_MIN );
	}

	public static int GetLabAbility_Shop_ProductLevel( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_SHOP_SLOT_MUL + NConstantsCS.GuildLaboratory.ABILITY_SHOP_SLOT_BASE );
	}

	public static int GetLabAbility_Shop_PurchaseCnt( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_SHOP_COUNT_MUL + NConstantsCS.GuildLaboratory.ABILITY_SHOP_COUNT_BASE );
	}

	public static int GetLabAbility_Dungeon_Difficult( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_DIFFICULT_MUL + NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_DIFFICULT_BASE );
	}

	public static int GetLabAbility_Dungeon_DunCnt( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_COUNT_MUL + NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_COUNT_BASE );
	}

	public static int GetLabAbility_Dungeon_DunUseCnt( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_USE_MUL + NConstantsCS.GuildLaboratory.ABILITY_DUNGEON_USE_BASE );
	}

	public static int GetLabAbility_Skill_SkillLevel( ushort level )
	{
		// The lab level maps one to one onto the skill level.
		return level;
	}

	public static int GetLabAbility_Gate_GateLevel( ushort level )
	{
		return UnityEngine.Mathf.RoundToInt( level * NConstantsCS.GuildLaboratory.ABILITY_GATE_LEVEL_MUL + NConstantsCS.GuildLaboratory.ABILITY_GATE_LEVEL_BASE );
	}

	public static float GetSkillAbility_Ad( ushort level )
	{
		// The skill helpers use the same linear form as the lab helpers, but round with
		// Mathf.Round and return the result as a float.
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_AD_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_AD_BASE );
	}

	public static float GetSkillAbility_Armor( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_ARMOR_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_ARMOR_BASE );
	}

	public static float GetSkillAbility_CardChance( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_CARD_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_CARD_BASE );
	}

	public static float GetSkillAbility_GoldPersent( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_GOLD_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_GOLD_BASE );
	}

	public static float GetSkillAbility_Ap( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_AP_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_AP_BASE );
	}

	public static float GetSkillAbility_Resist( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_RESIST_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_RESIST_BASE );
	}

	public static float GetSkillAbility_ItemChance( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_ITEM_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_ITEM_BASE );
	}

	public static float GetSkillAbility_Life( ushort level )
	{
		return UnityEngine.Mathf.Round( level * NConstantsCS.GuildSkill.ABILITY_SKILL_LIFE_MUL + NConstantsCS.GuildSkill.ABILITY_SKILL_LIFE_BASE );
	}



	/// <summary>
	/// Set by Awake and cleared by OnDestroy. Static helpers and other classes reach the guild
	/// state through this reference.
	/// </summary>
	public static NGuildInven sm_Instance = null;
	public static bool IsValid() { return sm_Instance != null; }


	private float m_ProcTime;
	protected ulong m_GuildSeq;
	protected NGuildGrade m_GuildGrade = NGuildGrade.Normal;
	protected NGuildLastScreen m_GuildLastScreen;
	/// <summary>
	/// Holds every guild seen so far, the player's own and others, keyed by guild sequence.
	/// MyGuildInst, the member lookups and the per-gate dirty flags all read from here.
	/// </summary>
	private System.Collections.Generic.Dictionary<ulong, NGuildInstance> _GuildInsts = new System.Collections.Generic.Dictionary<ulong, NGuildInstance>();
	private NGuildWarInstance m_GuildWarInst;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildWarSimpleInfo = true;

	//===========================================
	[UnityEngine.HideInInspector]
	public bool m_Dirty_Recommends = true;

	/// <summary>
	/// Outgoing join requests sent by a player who has no guild.
	/// </summary>
	private System.Collections.Generic.List<NetGuildJoinReqInfo> _Requests = new System.Collections.Generic.List<NetGuildJoinReqInfo>();
	// < guild_seq, NetGuildJoinReqInfo >
	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildJoinReqList = true;


	/// <summary>
	/// Join requests received by the player's guild. Entries are removed by the applicant's
	/// user_seq.
	/// </summary>
	private System.Collections.Generic.List<NetGuildJoinReqRecvInfo> _RequestRecvs = new System.Collections.Generic.List<NetGuildJoinReqRecvInfo>();
	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildJoinReqRecvList = true;

	[UnityEngine.HideInInspector]
	public byte m_Guild_war_start_hour;
	[UnityEngine.HideInInspector]
	public byte m_Guild_war_start_minute;
	[UnityEngine.HideInInspector]
	public byte m_Guild_war_end_hour;
	[UnityEngine.HideInInspector]
	public byte m_Guild_war_end_minute;

	private System.Collections.Generic.List<NetGuildInfo> _Recommends = new System.Collections.Generic.List<NetGuildInfo>();

	private System.Collections.Generic.List<NetGuildInfo> _RankList = new System.Collections.Generic.List<NetGuildInfo>();


	/// <summary>
	/// Card instances built from guild card data, unique by card sequence.
	/// </summary>
	private System.Collections.Generic.List<NCardInstance> _SendTroops = new System.Collections.Generic.List<NCardInstance>();
	/// <summary>
	/// Sequences of the player's own cards that are marked as sent. Zero and duplicates are never
	/// stored.
	/// </summary>
	private System.Collections.Generic.List<ulong> _MySendTroops = new System.Collections.Generic.List<ulong>();
	/// <summary>
	/// Sequences that IsRemainSendTroops compares with the count of loaded cards.
	/// </summary>
	private System.Collections.Generic.List<ulong> _SendTroopSeqs = new System.Collections.Generic.List<ulong>();
	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildSendTroopsList = true;

	//===========================================
	[UnityEngine.HideInInspector]
	protected float m_myToggleRefreshTime;
	[UnityEngine.HideInInspector]
	protected float m_enemyToggleRefreshTime;
	[UnityEngine.HideInInspector]
	protected float m_CastleRefreshDelayTime;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildLabTechInfo = true;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildLabSkillInfo = true;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildTrainingInfo = true;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildCastleInfo = true;
	[UnityEngine.HideInInspector]
	public bool m_Dirty_EnemyGuildCastleInfo = true;

	/// <summary>
	/// Server time taken at the start of the last poll, before any wait.
	/// </summary>
	private System.DateTime m_WarSimpleInfoLastTime;
	/// <summary>
	/// The active polling coroutine, or null when none is running. It is checked to avoid starting
	/// a second one.
	/// </summary>
	private System.Collections.IEnumerator m_IEWarSimpleInfo;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildWarInfo = true;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_SubMasterPermission = true;
	[UnityEngine.HideInInspector]
	public bool m_Dirty_MemberNotify = true;
	//길드원 가입하면 알람을 위한 변수
	[UnityEngine.HideInInspector]
	public bool m_IsGuildNewMember = false; 
	[UnityEngine.HideInInspector]
	public bool m_IsGuildReqMember = false;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildMyInfoUpdate = true;
	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildGoldInfoUpdate = true;
	[UnityEngine.HideInInspector]
	public bool m_Dirty_GuildRewardInfo = true;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_Attend = true;
	[UnityEngine.HideInInspector]
	public bool m_IsAttendReward = false; 
	[UnityEngine.HideInInspector]
	public bool m_IsContributivenessReward = false; 
	[UnityEngine.HideInInspector]
	public int m_ContributivenessRewardIndex = 0; 
	[UnityEngine.HideInInspector]
	public bool m_IsTaxReward = false; 
	[UnityEngine.HideInInspector]
	public int m_TaxRewardIndex;

	[UnityEngine.HideInInspector]
	public bool m_Dirty_MyGuildTroopFormationInfo = true;
	private uint m_SendTroopRequestPage;

	//================길드 역사 정보============S
	protected System.Collections.Generic.List<NetGuildHistory> m_GuildHistoryList;
	/// <summary>
	/// Entry count after the last non-empty history append. Only a forced history request resets
	/// it, and InfoClear does not.
	/// </summary>
	protected int m_GuildHistoryTail;

	protected NetGuildPermission m_GuildPermission;
	private System.Collections.Generic.List<NetGuildLabInfo> m_GuildLabInfo;
	private System.Collections.Generic.List<NetGuildSkillInfo> m_GuildSkillInfo;
	private System.Collections.Generic.List<NetGuildTrainingInfo> m_TrainingInfoList;

	//NGuildMyInfo.cs -----------------------------------
	protected int m_NewLab = 0;
	/// <summary>
	/// Cached counts behind NewSkill and NewTraining, recomputed by the Update_ methods.
	/// </summary>
	protected int m_NewSkill = 0;
	protected bool m_NewTraining = false;

}

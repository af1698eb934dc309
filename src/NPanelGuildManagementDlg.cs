/*
 * A guild management dialog with three tab frames: the join request list, the join settings and
 * the sub-master authority settings. On Start it asks NGuildInven for the join request list, then
 * fills the buttons, join conditions, intro and public toggles from the player's guild. Each edit
 * is checked against NGuildInven.HaveAuthority or the player's grade. When an edit is not allowed,
 * the controls go back to the guild's values and a message box is shown. Allowed changes are sent
 * through NSession coroutines, and OnDestroy can queue a member list refresh that runs on the
 * session after this dialog is gone.
 */
using UnityEngine;

public class NPanelGuildManagementDlg : NGuiBase
{
	//==============================
	// *** Instance
	//==============================

	public static NPanelGuildManagementDlg sm_Instance = null;


	//==============================
	// *** Variable
	//==============================

	public UIToggle[] m_TgFrameList = null;
	/// <summary>
	/// Each tab panel pairs with m_TgFrameList by index: 0 is the request list, 1 the join settings
	/// and 2 the authority panel.
	/// </summary>
	public GameObject[] m_FrameList = null;
	/// <summary>
	/// The order maps to permission fields: 0 deportation, 1 joincondition, 2 join, 3 sendtroop, 4
	/// laboratory, 5 dungeon, 6 notice, 7 gold. UpdateGuildSubMasterPermission reads in this order
	/// and OnClick_GuildPermission writes in it, so the two must stay in step.
	/// </summary>
	public UIToggle[] m_TgAuthorityList = null;
	/// <summary>
	/// Element 0 is on when the guild auto-registers (Autoreg above 0) and element 1 is its
	/// opposite. Only element 0 is read when saving.
	/// </summary>
	public UIToggle[] m_TgPublicList = null;
	public UILabel m_TxJoinUserLevel = null;
	public UILabel m_TxJoinBattle = null;
	/// <summary>
	/// These hold the pending join conditions set through SetGuildJoinCondition_*.
	/// OnClick_GuildInfoEdit compares them with the guild's stored values to decide whether the
	/// conditions changed.
	/// </summary>
	protected int m_JoinUserLevel = 0;
	protected int m_JoinBattle = 0;
	public UILabel m_TxGuildIntro = null;
	public GameObject m_btnClosure = null;
	public GameObject m_btnSecede = null;

	/// <summary>
	/// When set by other code, OnDestroy requests a fresh guild member list.
	/// </summary>
	[HideInInspector]
	public bool m_UpdateDirty_MemberNotify = false;


	//==============================
	// *** MonoBehaviour Methods
	//==============================

	void Awake()
	{
		// Set in Awake so the instance is reachable before Start runs.
		sm_Instance = this;
	}

	protected override void Start()
	{
		// The join request list is requested first, then the fields are filled from data already
		// cached.
		if ( null != NGuildInven.sm_Instance )
		{ // 가입신청 목록 갱신 요청
			NGuildInven.sm_Instance.Request_GuildJoinReqRecvList();
		}

		UpdateGuildManagementDlg();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Cleared before the refresh below so nothing reaches a destroyed dialog through the
		// static.
		sm_Instance = null;

		// The dirty flag is cleared and stamped with server time before the request starts. The
		// coroutine runs on the session object, because a coroutine started on this destroyed
		// MonoBehaviour would stop.
		if ( m_UpdateDirty_MemberNotify && null != NGuildInven.sm_Instance )
		if ( null != NGuildInven.sm_Instance.MyGuildInst )
		{ // Session 상관없이 갱신
			NGuildInven.sm_Instance.MyGuildInst.m_Dirty_Members = false;
			NGuildInven.sm_Instance.MyGuildInst.m_Dirty_Members_Time = NSession.sm_Session.GetServerTimeNow();
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildMemberList( NGuildInven.sm_Instance.MyGuildInst.Seq ) );
		}
	}


	//==============================
	// *** Method
	//==============================

	void UpdateGuildManagementDlg()
	{
		// If there is no inventory the guild stays null and the method returns, so the grade
		// default is never used.
		NGuildInstance kMyGuildInfo = null;
		NGuildGrade kGuildGrade = NGuildGrade.Normal;
		if ( null != NGuildInven.sm_Instance )
		{
			kMyGuildInfo = NGuildInven.sm_Instance.MyGuildInst;
			kGuildGrade = NGuildInven.sm_Instance.GuildGrade;
		}
		
		if ( null == kMyGuildInfo ) return;
		
		// 버튼
		if ( null != m_btnSecede )
		{
			// Exactly one of the two buttons shows: secede for non-masters and closure for the
			// master.
			m_btnSecede.SetActive( NGuildGrade.Master != kGuildGrade );
		}
		if ( null != m_btnClosure )
		{
			m_btnClosure.SetActive( kGuildGrade == NGuildGrade.Master );
		}

		// 가입 조건
		m_JoinUserLevel = (int)kMyGuildInfo.ConditionUserLevel;
		// The values go through the setters so the labels get formatted, or show Label_None for 0.
		m_JoinBattle = (int)kMyGuildInfo.ConditionUserBattlePoint;
		SetGuildJoinCondition_UserLevel( m_JoinUserLevel );
		SetGuildJoinCondition_Battle( m_JoinBattle );
	
		// 길드 소개
		if ( null != m_TxGuildIntro )
		{
			m_TxGuildIntro.text = kMyGuildInfo.Intro;
		}

		// 공개설정
		if ( null != m_TgPublicList )
		{
			if ( null != m_TgPublicList[0] )
			{
				// Autoreg 0 turns on toggle 1; any positive value turns on toggle 0.
				m_TgPublicList[0].value = (0<kMyGuildInfo.Autoreg) ? true : false;
			}
			if ( null != m_TgPublicList[1] )
			{
				m_TgPublicList[1].value = (0<kMyGuildInfo.Autoreg) ? false : true;
			}
		}
	}

	public void OnToggle_RequestFrame()
	{
		// The handler acts only when tab toggle 0 is on, so the event for the tab being switched
		// off does nothing. It shows frame 0, hides the other frames and skips null entries.
		if ( null != m_TgFrameList &&
			 0 < m_TgFrameList.Length &&
			 null != m_TgFrameList[0] )
		if ( m_TgFrameList[0].value )
		if ( null != m_FrameList )
		{
			for ( int i=0; i<m_FrameList.Length; ++i )
			{
				if ( null == m_FrameList[i] ) continue;

				if ( 0 == i )
				{
					m_FrameList[i].SetActive( true );
				}
				else
				{
					m_FrameList[i].SetActive( false );
				}
			}
		}
	}

	public void OnToggle_JoinSetting()
	{
		// This is the same pattern for tab 1: the join settings frame.
		if ( null != m_TgFrameList &&
			 1 < m_TgFrameList.Length &&
			 null != m_TgFrameList[1] )
		if ( m_TgFrameList[1].value )
		if ( null != m_FrameList )
		{
			for ( int i=0; i<m_FrameList.Length; ++i )
			{
				if ( null == m_FrameList[i] ) continue;

				if ( 1 == i )
				{
					m_FrameList[i].SetActive( true );
				}
				else
				{
					m_FrameList[i].SetActive( false );
				}
			}
		}
	}

	public void OnToggle_Authority()
	{
		// This is the same pattern for tab 2, which also refreshes the permissions when the
		// authority frame opens.
		if ( null != m_TgFrameList &&
			 2 < m_TgFrameList.Length &&
			 null != m_TgFrameList[2] )
		if ( m_TgFrameList[2].value )
		if ( null != m_FrameList )
		{
			for ( int i=0; i<m_FrameList.Length; ++i )
			{
				if ( null == m_FrameList[i] ) continue;

				if ( 2 == i )
				{
					m_FrameList[i].SetActive( true );

					// 체크
					if ( null != NGuildInven.sm_Instance )
					{
						// When the request returns false, the cached GuildPermission is applied at
						// once; otherwise the toggles are left as they are here.
						if ( !NGuildInven.sm_Instance.Request_GuildSubMasterPermission() )
						{ // 요청 설정물이 없는 경우 갱신
							UpdateGuildSubMasterPermission();
						}
					}
				}
				else
				{
					m_FrameList[i].SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Copies the cached sub-master permission into the authority toggles. It does nothing if there
	/// is no permission or no toggle list, and indices beyond the array length are skipped.
	/// </summary>
	public void UpdateGuildSubMasterPermission()
	{
		NetGuildPermission pkPermission = null;
		if ( null != NGuildInven.sm_Instance )
		{
			pkPermission = NGuildInven.sm_Instance.GuildPermission;
		}

		if ( null == pkPermission ||
			 null == m_TgAuthorityList ) return;

		if ( 0 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[0] )
		{
			m_TgAuthorityList[0].value = pkPermission.deportation;
		}
		if ( 1 < m_TgAuthorityList.Length && 
			 null != m_TgAuthorityList[1] )
		{
			m_TgAuthorityList[1].value = pkPermission.joincondition;
		}
		if ( 2 < m_TgAuthorityList.Length && 
			 null != m_TgAuthorityList[2] )
		{
			m_TgAuthorityList[2].value = pkPermission.join;
		}
		if ( 3 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[3] )
		{
			m_TgAuthorityList[3].value = pkPermission.sendtroop;
		}
		if ( 4 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[4] )
		{
			m_TgAuthorityList[4].value = pkPermission.laboratory;
		}
		if ( 5 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[5] )
		{
			m_TgAuthorityList[5].value = pkPermission.dungeon;
		}
		if ( 6 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[6] )
		{
			m_TgAuthorityList[6].value = pkPermission.notice;
		}
		if ( 7 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[7] )
		{
			m_TgAuthorityList[7].value = pkPermission.gold;
		}
	}

	public void OnClick_OpenGuildJoinUserLevelDlg()
	{
		// Only members with JoinCondition authority can open the level condition popup; others get
		// a permission message.
		if ( NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.JoinCondition ) )
		{
			if ( null != NGuildManager.sm_Instance )
			{
				NGuildManager.sm_Instance.PushDialog( "bundle/gui/guild/NPanelGuildJoinLevelConditionDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
			}
		}
		else
		{	// 변경 권한이 없다. 
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
		}
	}

	public void OnClick_OpenGuildJoinBattleDlg()
	{
		// The battle condition popup uses the same JoinCondition gate.
		if ( NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.JoinCondition ) )
		{
			if ( null != NGuildManager.sm_Instance )
			{
				NGuildManager.sm_Instance.PushDialog( "bundle/gui/guild/NPanelGuildJoinBattleConditionDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
			}
		}
		else
		{	// 변경 권한이 없다. 
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
		}
	}

	/// <summary>
	/// Stores the pending level and updates only its label. Nothing is sent until
	/// OnClick_GuildInfoEdit runs. For example, 30 fills the format string with 30, while 0 or a
	/// negative value shows Label_None.
	/// </summary>
	public void SetGuildJoinCondition_UserLevel( int joinUserLevel )
	{
		m_JoinUserLevel = joinUserLevel;
		

		if ( null != m_TxJoinUserLevel )
		{
			if ( m_JoinUserLevel > 0 )
			{
				m_TxJoinUserLevel.text = string.Format( NUtil.Localize("Fomat_Guild_Condition_Level"), m_JoinUserLevel );
			}
			else
			{
				m_TxJoinUserLevel.text = NUtil.Localize("Label_None");
			}
		}
	}
	
	/// <summary>
	/// This is the battle point version of the same store-and-label step, with 0 or below shown as
	/// Label_None.
	/// </summary>
	public void SetGuildJoinCondition_Battle( int joinBattle )
	{
		m_JoinBattle = joinBattle;
		
		if ( null != m_TxJoinBattle )
		{
			if ( m_JoinBattle > 0 )
			{
				m_TxJoinBattle.text = string.Format( NUtil.Localize("Fomat_Guild_Condition_Battle"), m_JoinBattle );
			}
			else
			{
				m_TxJoinBattle.text = NUtil.Localize("Label_None");;
			}
		}
	}
	
	/// <summary>
	/// Builds a NetGuildInfo from two groups: the join conditions with the public flag, and the
	/// intro. Each group is filled only if it changed and the member holds that group's authority.
	/// A bad word in the intro, or no change at all, stops the save with a message.
	/// </summary>
	public void OnClick_GuildInfoEdit()
	{
		NGuildInstance kMyGuildInfo = null;
		if ( null != NGuildInven.sm_Instance )
		{
			kMyGuildInfo = NGuildInven.sm_Instance.MyGuildInst;
		}
		
		if ( null == kMyGuildInfo ) return;

		NetGuildInfo kNetGuildInfo = new NetGuildInfo();
		// A missing public toggle counts as off, so byAutoReg is 0.
		byte byAutoReg = ((null != m_TgPublicList && null != m_TgPublicList[0])
						  ? m_TgPublicList[0].value : false) ? (byte)1 : (byte)0;
		bool dirty_condition = false;

		// For example, if the guild has level 10 and m_JoinUserLevel is 20, dirty_condition
		// becomes true even when battle points and Autoreg are unchanged.
		if ( (int)kMyGuildInfo.ConditionUserLevel != m_JoinUserLevel ||
			 (int)kMyGuildInfo.ConditionUserBattlePoint != m_JoinBattle ||
			 kMyGuildInfo.Autoreg != byAutoReg )
		{
			dirty_condition = true;
		}


		// A condition change without JoinCondition authority aborts the whole save, including any
		// intro change.
		if ( dirty_condition && !NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.JoinCondition ) )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION_JOIN_CONDITION"), null, string.Empty ); 
			return;
		}
		if ( dirty_condition )
		{
			kNetGuildInfo.condition_user_level = (uint)m_JoinUserLevel;
			kNetGuildInfo.condition_user_battle_point = (uint)m_JoinBattle;
			kNetGuildInfo.guild_autoreg = byAutoReg;
		}


		bool dirty_notice = false;
		// CompareTo returns 0 only for equal text, so any edit marks the intro as changed.
		if ( null != m_TxGuildIntro && (0 != kMyGuildInfo.Intro.CompareTo( m_TxGuildIntro.text )) )
		{
			dirty_notice = true;
		}
		// The bad-word check runs even when the intro is unchanged.
		if ( NBadWordManager.sm_Instance.IsBadWordContain(m_TxGuildIntro.text))
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr5"), null, string.Empty ); 
			return;
		}

		if ( dirty_notice && !NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.Notice ) )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION_NOTICE"), null, string.Empty ); 
			return;
		}
		if ( dirty_notice )
		{
			kNetGuildInfo.guild_intro = m_TxGuildIntro.text;
			// The guild's current notice is sent along with the new intro.
			kNetGuildInfo.guild_notice = kMyGuildInfo.Notice;
		}


		if ( !dirty_condition && !dirty_notice )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION_NO_CHANGE"), null, string.Empty ); 
			return;
		}
		
		if ( NSession.sm_Session != null )
		{
			// Both flags are passed so the session knows which parts of kNetGuildInfo are filled.
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildInfoEdit( kNetGuildInfo, dirty_condition, dirty_notice, false ) );
		}
	}

	/// <summary>
	/// Only the master may save permissions. When there is no inventory, the grade check is
	/// skipped.
	/// </summary>
	public void OnClick_GuildPermission()
	{
		if ( null != NGuildInven.sm_Instance )
		{
			if(NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master )
			{
				NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
				return;
			}
		}


		// Fields with no matching toggle keep NetGuildPermission's defaults.
		NetGuildPermission kPermission = new NetGuildPermission();
		if ( 0 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[0] )
		{
			kPermission.deportation = m_TgAuthorityList[0].value;
		}
		if ( 1 < m_TgAuthorityList.Length && 
			 null != m_TgAuthorityList[1] )
		{
			kPermission.joincondition = m_TgAuthorityList[1].value;
		}
		if ( 2 < m_TgAuthorityList.Length && 
			 null != m_TgAuthorityList[2] )
		{
			kPermission.join = m_TgAuthorityList[2].value;
		}
		if ( 3 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[3] )
		{
			kPermission.sendtroop = m_TgAuthorityList[3].value;
		}
		if ( 4 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[4] )
		{
			kPermission.laboratory = m_TgAuthorityList[4].value;
		}
		if ( 5 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[5] )
		{
			kPermission.dungeon = m_TgAuthorityList[5].value;
		}
		if ( 6 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[6] )
		{
			kPermission.notice = m_TgAuthorityList[6].value;
		}
		if ( 7 < m_TgAuthorityList.Length &&
			 null != m_TgAuthorityList[7] )
		{
			kPermission.gold = m_TgAuthorityList[7].value;
		}
		
		if ( NSession.sm_Session != null )
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSubMasterPermissionEdit( kPermission ) );
		}
	}

	/// <summary>
	/// With JoinCondition authority the toggle keeps its new value until OnClick_GuildInfoEdit
	/// saves it. Without that authority, both toggles are reset to the guild's Autoreg and a
	/// message is shown.
	/// </summary>
	public void OnClick_ToggleAutoReg()
	{
		NGuildInstance kMyGuildInfo = null;
		if ( null != NGuildInven.sm_Instance )
		{
			kMyGuildInfo = NGuildInven.sm_Instance.MyGuildInst;
		}
		
		if ( null == kMyGuildInfo ) return;
		
		if ( !NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.JoinCondition ) )
		{
			// 공개설정
			if ( null != m_TgPublicList )
			{
				if ( null != m_TgPublicList[0] )
				{
					m_TgPublicList[0].value = (0<kMyGuildInfo.Autoreg) ? true : false;
				}
				if ( null != m_TgPublicList[1] )
				{
					m_TgPublicList[1].value = (0<kMyGuildInfo.Autoreg) ? false : true;
				}
			}
			
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
		}
	}

	/// <summary>
	/// Without Notice authority the typed intro is replaced by the guild's stored intro; with it,
	/// the text waits for OnClick_GuildInfoEdit.
	/// </summary>
	public void OnSubmit_ChangeGuildIntro()
	{
		NGuildInstance kMyGuildInfo = null;
		if ( null != NGuildInven.sm_Instance )
		{
			kMyGuildInfo = NGuildInven.sm_Instance.MyGuildInst;
		}
		
		if ( null == kMyGuildInfo ) return;
		
		if ( !NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.Notice ) )
		{ // 복구
			if ( null != m_TxGuildIntro )
			{
				m_TxGuildIntro.text = kMyGuildInfo.Intro;
			}

			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
		}
	}

	/// <summary>
	/// Closure is refused while the guild's War_State is anything but None. It is also refused for
	/// non-masters, and for a master whose guild still has more than one member. Otherwise a yes/no
	/// box asks for confirmation.
	/// </summary>
	public void OnClick_Closure()
	{
		if ( null != NGuildInven.sm_Instance &&
			 null != NGuildInven.sm_Instance.MyGuildInst &&
			 NGuildWarState.None != NGuildInven.sm_Instance.MyGuildInst.War_State )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildWarIsNotClosure"), null, string.Empty ); 
			return;
		}

		NGuildGrade kGuildGrade = NGuildGrade.Normal;
		if ( null != NGuildInven.sm_Instance )
		{
			kGuildGrade = NGuildInven.sm_Instance.GuildGrade;
		}

		if ( kGuildGrade == NGuildGrade.Master )
		{
			if ( null != NGuildInven.sm_Instance &&
				 null != NGuildInven.sm_Instance.MyGuildInst &&
				 NGuildInven.sm_Instance.MyGuildInst.Member_Count > 1)
			{ // 해체 예외 처리
				NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NotGuildClosure"), null, string.Empty ); 
				return;
			}

			// The callback is found by the method name "Send_Closure", so renaming that method
			// breaks the confirmation.
			NMessageBoxYesNo.OpenMessageBoxYesNo( NUtil.Localize("Message_GuildClosure"),
												  new NEventDelegate( this, "Send_Closure" ), null );
		}
		else
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null, string.Empty ); 
		}
	}

	/// <summary>
	/// Starts the closure request and closes the dialog at once, without waiting for the result.
	/// </summary>
	public void Send_Closure()
	{
		if ( NSession.sm_Session != null )
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildClosure() );
		}

		OnClick_Close();
	}

	/// <summary>
	/// Masters cannot secede; everyone else is asked to confirm, and "Send_Secede" is also bound by
	/// name.
	/// </summary>
	public void OnClick_Secede()
	{
		NGuildGrade kGuildGrade = NGuildGrade.Normal;
		if ( null != NGuildInven.sm_Instance )
		{
			kGuildGrade = NGuildInven.sm_Instance.GuildGrade;
		}

		if ( kGuildGrade == NGuildGrade.Master )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_MasterIsNotSecede"), null, string.Empty ); 
			return;
		}

		NMessageBoxYesNo.OpenMessageBoxYesNo( NUtil.Localize("Message_GuildSecede"),
											  new NEventDelegate( this, "Send_Secede" ), null );
	}

	/// <summary>
	/// Starts the secede request and closes the dialog without waiting.
	/// </summary>
	public void Send_Secede()
	{
		if ( NSession.sm_Session != null )
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSecede() );
		}
		
		OnClick_Close();
	}
}

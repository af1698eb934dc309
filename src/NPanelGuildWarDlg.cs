/*
 * Shows the enemy guild during a guild war: its name, level, mark, the castle gate widgets, the
 * current war phase and a countdown to that phase's deadline. Start fills the static parts through
 * UpdateGuildWarDlg and then asks the guild inventory for enemy castle data through
 * RefreshCastleInfo. UpdateGuildWarDlg turns on the per-frame countdown in Update only for a phase
 * after Ready. Update turns it off again once the deadline passes and requests fresh war info.
 * Timers kept on NGuildInven.sm_Instance space out the castle refresh requests.
 */
using UnityEngine;
using System;

public class NPanelGuildWarDlg : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code can reach the open dialog or see that
	/// none is open.
	/// </summary>
	public static NPanelGuildWarDlg sm_Instance = null;

	/// <summary>
	/// Gate widgets, paired by index with the lobby's gate marks in UpdateGuildWarDlg.
	/// </summary>
	public NGuildCastleGateGui[] m_GateList;

	public UILabel			m_TxGuildWarStep;
	public UILabel			m_TxGuildWarTime;

	public NGuildMark		m_Mark;
	public UILabel			m_TxGuildName;
	public UILabel			m_TxGuildLevel;

	/// <summary>
	/// Gates the countdown in Update; set by UpdateGuildWarDlg and cleared when the phase deadline
	/// passes.
	/// </summary>
	protected bool m_UpdateGuildWarStep = false;

	//-----------------------------------------------------------
	//-----------------------------------------------------------
	// Use this for initialization
	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
		
		UpdateGuildWarDlg();
		RefreshCastleInfo();
	}

	// Called when the object is destroyed
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	void Update() 
	{
		if (!m_UpdateGuildWarStep) return;

		NGuildWarState curGuildWarState = NGuildWarState.None;
		if (NGuildInven.sm_Instance != null)
			curGuildWarState = NGuildInven.sm_Instance.WarState;

		// 길드전 단계와 남은 시간
		NGuildWarInstance apGuildWarInstance = null;
		if (NGuildInven.sm_Instance != null)
			apGuildWarInstance = NGuildInven.sm_Instance.GuildWarInst;

		if(apGuildWarInstance != null)
		{
			// Server time is preferred so the countdown follows the server's deadlines; local time
			// is used only when there is no session.
			DateTime curTime = ( NSession.sm_Session != null ) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

			TimeSpan timeSpan = TimeSpan.Zero;
			// A state other than Ready, War or Rest leaves timeSpan at zero, which the check below
			// treats as a passed deadline.
			switch(curGuildWarState)
			{
			case NGuildWarState.Ready:	
				// For example, a ready_dt 90 seconds after curTime gives a 90-second span for
				// NUtil.GetTimeString.
				timeSpan = apGuildWarInstance.NetGuildWarInfo.ready_dt - curTime;
				
				// 남은 시간
				if(m_TxGuildWarTime != null)
				{
					m_TxGuildWarTime.text = String.Format("{0} {1}", NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(timeSpan)); 
				}
				break;
			case NGuildWarState.War:
				timeSpan = apGuildWarInstance.NetGuildWarInfo.war_dt - curTime;
				
				// 남은 시간
				if(m_TxGuildWarTime != null)
				{
					m_TxGuildWarTime.text = String.Format("{0} {1}",  NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(timeSpan)); 
				}
				break;
			case NGuildWarState.Rest:
				timeSpan = apGuildWarInstance.NetGuildWarInfo.rest_dt - curTime;
				
				// 남은 시간
				if(m_TxGuildWarTime != null)
				{
					m_TxGuildWarTime.text = String.Format("{0} {1}", NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(timeSpan)); 
				}
				break;
			}

			// 적 길드 징표
			if (apGuildWarInstance.NetGuildWarInfo != null && m_Mark != null)
			{
				// The mark is rebuilt from the two enemy layer indexes on every frame while the
				// countdown runs.
				System.Collections.Generic.List<int> layer_index_list = new System.Collections.Generic.List<int>();
				layer_index_list.Add(apGuildWarInstance.NetGuildWarInfo.enemy_guild_mark_layer1);
				layer_index_list.Add(apGuildWarInstance.NetGuildWarInfo.enemy_guild_mark_layer2);
				m_Mark.InitGuildMark(layer_index_list.ToArray());
			}

			// With no phase deadline left, the attack dialog is closed and war info is requested
			// again. The step update then stays off until UpdateGuildWarDlg turns it back on.
			if (NGuildInven.sm_Instance)
			{
				if (timeSpan <= TimeSpan.Zero)
				{
					if (NGuildWarAttackDlg.sm_Instance)
						NGuildWarAttackDlg.sm_Instance.OnClick_Close();

					m_UpdateGuildWarStep = false;
					NGuildInven.sm_Instance.m_Dirty_GuildWarInfo = true;
					NGuildInven.sm_Instance.Request_GuildWarInfo();
				}
				else if (NGuildInven.sm_Instance.CastleRefreshDelayTime > 0f && NPanelGuildCastleDlg.sm_Instance == null)
				{
					NGuildInven.sm_Instance.CastleRefreshDelayTime -= Time.deltaTime;
					if (NGuildInven.sm_Instance.CastleRefreshDelayTime <= 0f)
					{
						RefreshCastleInfo(false);
					}
				}
			}
		}
	}

	public void UpdateGuildWarDlg()
	{
		NGuildLobby apGuildLobby = null;

		NRtGuildManager apRtGuildManager = NGuildManager.sm_Instance as NRtGuildManager;
		if( apRtGuildManager != null )
			apGuildLobby = apRtGuildManager.GuildLobby;	

		// Zero is passed to the gates and to the guild lookup when there is no war instance.
		UInt64 enemySeq = 0;
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildWarInst != null)
		{
			enemySeq = NGuildInven.sm_Instance.GuildWarInst.NetGuildWarInfo.enemy_guild_seq;
		}

		// 문 갯수랑 보호막 상태
		if(m_GateList != null && apGuildLobby != null && apGuildLobby.m_GateMark != null)
		{
			// The count comes from the lobby's marks, so m_GateList needs at least that many
			// slots.
			for(int i = 0;i < apGuildLobby.m_GateMark.Length;i++)
			{
				if(m_GateList[i] != null)
				{
					m_GateList[i].m_AttachObj = apGuildLobby.m_GateMark[i];
					m_GateList[i].UpdateGuildCastleGateGui(enemySeq);
				}
			}
		}


		// 적 길드 정보
		NGuildInstance apGuildInst = null;
		if (NGuildInven.sm_Instance != null)
			apGuildInst = NGuildInven.sm_Instance.Find_GuildInst(enemySeq);

		if(apGuildInst != null)
		{
			// 길드 이름
			if(m_TxGuildName != null)
			{
				m_TxGuildName.text = apGuildInst.GuildName;
			}

			// 길드 레벨
			if(m_TxGuildLevel != null)
			{
				m_TxGuildLevel.text = String.Format("Lv.{0}", apGuildInst.Level);
			}


			NGuildWarState curGuildWarState = NGuildWarState.None;
			if (NGuildInven.sm_Instance != null)
				curGuildWarState = NGuildInven.sm_Instance.WarState;

			// 길드전 단계
			if (curGuildWarState > NGuildWarState.Ready && NGuildInven.sm_Instance != null)
			{
				if (m_TxGuildWarStep)
					m_TxGuildWarStep.text = NUtil.Localize("GuildWar_" + curGuildWarState.ToString()) ;
				m_UpdateGuildWarStep = true;
			}
		}
	}

	public void OnClick_ShowMyGuild()
	{
		if (NPanelGuildCastleDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
		{
            // The own-castle dialog is pushed only if it is not open yet, and this dialog then
            // closes.
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildCastleDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			OnClick_Close();
		}
	}

    /// <summary>
    /// Expects NGuildInven.sm_Instance to exist. With timeCheck true, nothing happens while
    /// enemyToggleRefreshTime is still positive. Otherwise the method marks the enemy castle data
    /// dirty, requests it and restarts that timer at GUILD_STATE_TOGGLE_DELAYTIME. Update passes
    /// false when its own delay runs out.
    /// </summary>
    public void RefreshCastleInfo(bool timeCheck = true)
	{
		if (timeCheck && NGuildInven.sm_Instance.enemyToggleRefreshTime > 0)
			return;

		NGuildInven.sm_Instance.m_Dirty_EnemyGuildCastleInfo = true;
		NGuildInven.sm_Instance.Request_EnemyGuildCastleInfo();
		NGuildInven.sm_Instance.enemyToggleRefreshTime = NConstantsCS.GuildWarDefine.GUILD_STATE_TOGGLE_DELAYTIME;
	}



}

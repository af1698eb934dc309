/*
 * Draws the guild castle panel. Start fills the gate markers, the tax label and the war buttons
 * from NGuildInven and the guild manager's lobby, then asks for castle info. Once
 * m_UpdateGuildWarStep is set, Update counts down the current war phase against server time. When
 * a phase deadline passes, it requests fresh war info; otherwise it runs down
 * CastleRefreshDelayTime and refreshes castle info at zero. Buttons push other guild dialogs only
 * while that dialog's sm_Instance is null, so none opens twice.
 */
using UnityEngine;
using System;

public class NPanelGuildCastleDlg : NGuiBase
{
	/// <summary>
	/// Entry i is paired with the lobby's m_GateMark[i]; the loop in UpdateGuildCastleDlg runs to
	/// the lobby array's length, so this array needs at least that many entries.
	/// </summary>
	public NGuildCastleGateGui[] m_GateList = null;

	public UILabel m_TxTax = null;
    public UILabel m_TxSupportGold = null;

	public UILabel m_TxGuildWarStep = null;
	public UILabel m_TxGuildWarTime = null;
	public UILabel m_TxGuildWarEnableTime = null;
    public UILabel m_TxGuildWarMatch = null;

    public GameObject m_BtnShowEnemyGuildObj = null;
    public GameObject m_BtnGuildWarObj = null;
    public GameObject m_BtnCastleWarObj = null;
    public GameObject m_BtnGuildWarRewardObj = null;

    public GameObject   m_NewGuildWarReward     = null;

    public GameObject m_GuildSendDeckTroopPrefab = null;
    public GameObject m_GuildGateManagementPrefab = null;

    /// <summary>
    /// Turns on the per-frame countdown in Update. UpdateGuildCastleDlg sets it in Ready or a later
    /// state when no war info request was issued or the state changed; nothing in this class sets
    /// it back to false.
    /// </summary>
    protected            bool            m_UpdateGuildWarStep             = false;

	/// <summary>
	/// War state seen last, first taken in Awake; UpdateGuildCastleDlg compares the current state
	/// against it to spot a phase change.
	/// </summary>
	[HideInInspector]	NGuildWarState m_GuildWarState  = NGuildWarState.None;

	#region Overrides

	protected virtual void Awake()
	{
		sm_Instance = this;

		if(NGuildInven.sm_Instance != null)
		{
			m_GuildWarState = NGuildInven.sm_Instance.WarState;
		}
	}

	protected override void Start()
	{
		base.Start();
		UpdateGuildCastleDlg();

		RefreshCastleInfo();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	void Update() 
	{		
		if(m_UpdateGuildWarStep == false) return;

		NGuildWarState warState = NGuildWarState.None;
		if(NGuildInven.sm_Instance != null)
		{
			warState = NGuildInven.sm_Instance.WarState;
		}

		NGuildWarInstance war_inst = null;
		if(NGuildInven.sm_Instance != null)
		{
			war_inst = NGuildInven.sm_Instance.GuildWarInst;
		}

		if(war_inst != null)
		{
			// Without a session the local clock is used, so the countdown can differ from the
			// server's.
			DateTime serverTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

			TimeSpan leftTime = TimeSpan.Zero;

			// Each phase counts down to its own deadline; for example, in Ready with ready_dt 90
			// seconds after server now, leftTime is 1:30 and the label shows the localized prefix
			// then that time. Any other state leaves leftTime at zero and the label unchanged.
			switch(warState)
			{
				case NGuildWarState.Ready: 
					leftTime = war_inst.NetGuildWarInfo.ready_dt - serverTimeNow;

					if(m_TxGuildWarTime != null)
					{
						m_TxGuildWarTime.text = string.Format("{0} {1}", NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(leftTime));
					}
				break;

				case NGuildWarState.War:
					leftTime = war_inst.NetGuildWarInfo.war_dt - serverTimeNow;

					if(m_TxGuildWarTime != null)
					{
						m_TxGuildWarTime.text = string.Format("{0} {1}", NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(leftTime));
					}
				break;

				case NGuildWarState.Rest:
					leftTime = war_inst.NetGuildWarInfo.rest_dt - serverTimeNow;

					if(m_TxGuildWarTime != null)
					{
						m_TxGuildWarTime.text = string.Format("{0} {1}", NUtil.Localize("Fomat_PeriodTime_Colon"), NUtil.GetTimeString(leftTime));
					}
				break;
			}

			if(NGuildInven.sm_Instance)
			{
				// A passed deadline in Ready or a later state clears the refresh delay and marks
				// war info dirty before requesting it, so the reply replaces the old phase data.
				if(warState >= NGuildWarState.Ready && leftTime <= TimeSpan.Zero)
				{
					m_UpdateGuildWarStep = true;
					NGuildInven.sm_Instance.CastleRefreshDelayTime = 0;
                    NGuildInven.sm_Instance.m_Dirty_GuildWarInfo = true;
					NGuildInven.sm_Instance.Request_GuildWarInfo();
				}
                else if (warState > NGuildWarState.None && NPanelGuildWarDlg.sm_Instance == null && NGuildInven.sm_Instance.CastleRefreshDelayTime > 0)
                {
                    NGuildInven.sm_Instance.CastleRefreshDelayTime -= Time.deltaTime;
                    if (NGuildInven.sm_Instance.CastleRefreshDelayTime <= 0)
                        RefreshCastleInfo(false);
                }
			}
		}

		
	}
	#endregion

    
	#region Local Functions
    
    /// <summary>
    /// Rebuilds gate markers, tax, war buttons and labels from the lobby and the player's guild
    /// instance; with no guild instance only the new-reward marker is touched.
    /// </summary>
    public void UpdateGuildCastleDlg()
	{
        NGuildLobby	lLobby = null;

		NRtGuildManager guildMgr = NGuildManager.sm_Instance as NRtGuildManager;
		if(guildMgr != null)
		{
			lLobby = guildMgr.GuildLobby;
		}

        UInt64  guildSeq = 0;
		if(NGuildInven.sm_Instance != null)
		{
			guildSeq =  NGuildInven.sm_Instance.GuildSeq;
		}

        if (m_GateList != null && lLobby != null && lLobby.m_GateMark != null)
		{
			for (Int32 i = 0; i < lLobby.m_GateMark.Length; ++i)
			{
				if (m_GateList[i] != null)
				{
					m_GateList[i].m_AttachObj = lLobby.m_GateMark[i];
					m_GateList[i].UpdateGuildCastleGateGui(guildSeq);
				}
			}
		}
        NGuildInstance guildInst = null;
		if(NGuildInven.sm_Instance != null)
		{
			guildInst = NGuildInven.sm_Instance.Find_GuildInst(guildSeq);
		}
        if (guildInst != null)
		{
            if (m_TxTax != null)
				m_TxTax.text = string.Format("{0}%", guildInst.TaxRatio);

			NGuildWarState warState = NGuildWarState.None;
			if(NGuildInven.sm_Instance != null)
			{
				warState = NGuildInven.sm_Instance.WarState;
			}
			
			// Relies on the NGuildWarState order: states below Ready show the war and reward
			// buttons, the enable time and the matching text.
			if(warState < NGuildWarState.Ready)
			{
				if(m_BtnGuildWarObj) m_BtnGuildWarObj.SetActive(true);
				if(m_BtnCastleWarObj) m_BtnCastleWarObj.SetActive(false);
				if(m_BtnShowEnemyGuildObj) m_BtnShowEnemyGuildObj.SetActive(false);
				if(m_BtnGuildWarRewardObj) m_BtnGuildWarRewardObj.SetActive(true);
				
				if(m_TxGuildWarEnableTime && NGuildInven.sm_Instance != null)	
				{
					m_TxGuildWarEnableTime.text = NGuildInven.sm_Instance.GetGuildEnableTime();
				}

				if(m_TxGuildWarMatch)
				{
					m_TxGuildWarMatch.text = NUtil.Localize("GuildWar_" + warState.ToString());
				}
			}
			else
			{
				if(m_BtnGuildWarObj) m_BtnGuildWarObj.SetActive(false);
				if(m_BtnCastleWarObj) m_BtnCastleWarObj.SetActive(false);
				if(m_BtnShowEnemyGuildObj) m_BtnShowEnemyGuildObj.SetActive(true);
				if(m_BtnGuildWarRewardObj) m_BtnGuildWarRewardObj.SetActive(false);

				// Always true in this branch, since the outer test already excluded states below
				// Ready.
				if(warState >= NGuildWarState.Ready)
				{
					if(m_TxGuildWarStep)
					{
						m_TxGuildWarStep.text = NUtil.Localize("GuildWar_" + warState.ToString());
					}

					bool requested = false;

					if(NGuildInven.sm_Instance != null)
					{
						requested = NGuildInven.sm_Instance.Request_GuildWarInfo();
					}

					// 포에버 갱신을 위한 플래그
					if(requested == false)
					{
						m_UpdateGuildWarStep = true;
					}

					// A state change since the last call also starts the countdown and records the
					// new state.
					if(m_GuildWarState != warState)
					{
						m_GuildWarState = warState;
						m_UpdateGuildWarStep = true;
					}
				}
			}

            if (m_TxSupportGold)
                m_TxSupportGold.text = NUtil.GetMoneyString(0.ToString());
		}

		// Hidden on every call, whatever the guild state.
		if(m_NewGuildWarReward != null)  m_NewGuildWarReward.SetActive(false);

	}

    
	#region Button Action

    /// <summary>
    /// Opens the tax dialog from its bundle path, once.
    /// </summary>
    public void OnClick_GuildTex()
    {
        if (NPanelGuildTexDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTexDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

	// 동맹원 파견
    public void OnClick_SendTroop()
    {
        // Uses the prefab set in the inspector instead of a bundle path, and does nothing if it is
        // unset.
        if (NPanelGuildSendDeckTroopDlg.sm_Instance == null && NGuildManager.sm_Instance != null && m_GuildSendDeckTroopPrefab != null)
            NGuildManager.sm_Instance.PushDialog(m_GuildSendDeckTroopPrefab);
    }
	
	// 길드 지원
    public void OnClick_GuildSupportGold()
    {
        // Only shows a notice box; no support action runs.
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"), null, string.Empty);
	}

	// 길드 전쟁
    public void OnClicl_GuildWar()
    {
        // Guild war and castle war buttons both open the same matching dialog.
        if (NPanelGuildWarMatchingDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildWarMatchingDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	// 성 쟁탈전
	public void OnClicl_CastleWar()
	{
        if (NPanelGuildWarMatchingDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildWarMatchingDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

    // 길드 전쟁 도움말
	public void OnClicl_GuildWarHelp()
	{
        if (NPanelGuildWarHelpDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildWarHelpDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

    // 파견 도움말
    public void OnClicl_TroopSendHelp()
    {
        if (NPanelGuildTroopSendHelpDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTroopSendHelpDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

	// 길드 간판 터치시
	// 매칭 중 길드에게 정보의 제공
	public void OnClick_ShowEnemyGuild()
	{
		// Ready or War opens the war dialog and closes this panel; Rest shows the war result; any
		// other state does nothing.
		if(NGuildInven.sm_Instance)
		{
            if(NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
            {
                if (NPanelGuildWarDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
                {
                    NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildWarDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
				
                    // Reached only when the war dialog was actually pushed.
                    OnClick_Close();
                }
            }
            else if (NGuildInven.sm_Instance.WarState == NGuildWarState.Rest)
            {
				OnClick_GuildWarReward();
            }
        }
	}

	public void OnClick_GuildWarReward()
	{
		if(NSession.sm_Session != null)
		{
			// Started on the session object, so the coroutine keeps running after this panel is
			// destroyed.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.process_GuildWarResult());
		
		}
	}
	#endregion
	
	/// <summary>
	/// Dereferences NGuildInven.sm_Instance without a check, so it must exist. With timeCheck,
	/// nothing happens while myToggleRefreshTime is positive; otherwise castle info is marked
	/// dirty, requested, and the throttle restarts at GUILD_STATE_TOGGLE_DELAYTIME.
	/// </summary>
	public void RefreshCastleInfo(bool timeCheck = true)
	{
        if (timeCheck && NGuildInven.sm_Instance.myToggleRefreshTime > 0)
            return;

        NGuildInven.sm_Instance.m_Dirty_GuildCastleInfo = true;
		NGuildInven.sm_Instance.Request_GuildCastleInfo();
        NGuildInven.sm_Instance.myToggleRefreshTime = NConstantsCS.GuildWarDefine.GUILD_STATE_TOGGLE_DELAYTIME;
    }
	#endregion

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other code uses it to tell whether this panel is
	/// open.
	/// </summary>
	public static NPanelGuildCastleDlg sm_Instance = null;
}

/*
 * Runs the guild lobby window, which shows authority-gated edit controls, "new" badges and a
 * refresh cooldown. Start calls UpdateGuildLobbyDlg. That method sets the refresh label, shows the
 * tax and notice editors only for members with the Gold or Notice authority, and updates the
 * badges from NGuildInven. OnClick_GuildReflash starts a 10-second cooldown and sends the guild
 * info, my-info and history requests. Update counts that cooldown down each frame, driving a
 * countdown label and a fill sprite. The remaining click handlers push guild dialog prefabs
 * through NGuildManager, most of them only when that dialog's static instance is null.
 */
using UnityEngine;

public class NPanelGuildLobbyDlg : NGuiBase
{
	public static NPanelGuildLobbyDlg sm_Instance = null;
	
	public GameObject m_TaxSet = null;
	
	public UILabel m_TxGuildRefresh = null;
	public UISprite m_spGuildRefresh = null;
	public UISprite m_SpNoticeEdit = null;
	
	public GameObject m_NewRewardMarkObj;
	public GameObject m_NewJoinMarkObj;
	public GameObject m_NewTrainingMarkObj;
	public GameObject m_NewSkillMarkObj;
	public UILabel m_NewSkillCount;

    /// <summary>
    /// Seconds left before another refresh is allowed; 0 means the refresh button is usable.
    /// </summary>
    protected float m_GuildRefreshTime = 0.0f;

	protected virtual void Awake() { sm_Instance = this; }
	
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		UpdateGuildLobbyDlg();		
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Example: with 7.6 seconds left the label shows "7" and the sprite fill is 0.76; when the
		// time reaches zero or below it is pinned at 0, the label is cleared and the fill emptied.
		if (m_GuildRefreshTime > 0.0f)
		{
			m_GuildRefreshTime -= Time.deltaTime;
			if (m_GuildRefreshTime <= 0.0f) 
			{
				m_GuildRefreshTime = 0.0f;
				if (m_TxGuildRefresh != null) 
				{
					m_TxGuildRefresh.text = string.Empty;
				}
				
				if (m_spGuildRefresh != null) 
				{
					m_spGuildRefresh.fillAmount = 0.0f;
				}
			}
			else 
			{
				if (m_TxGuildRefresh != null) 
				{
					m_TxGuildRefresh.text = string.Format("{0}", Mathf.FloorToInt(m_GuildRefreshTime));
				}
				
				if (m_spGuildRefresh != null) 
				{
					// The divisor 10 matches the cooldown length set in OnClick_GuildReflash, so
					// the fill runs from full to empty over the cooldown.
					m_spGuildRefresh.fillAmount = Mathf.Clamp((m_GuildRefreshTime / 10.0f), 0.0f , 1.0f);
				}
			}
		}
	}
	
	private void UpdateGuildLobbyDlg()
	{
		if (m_TxGuildRefresh != null) 
		{
			if (m_GuildRefreshTime > 0.0f) 
			{
				// This shows the raw float string, whereas Update floors to whole seconds.
				m_TxGuildRefresh.text = m_GuildRefreshTime.ToString();
			}
			else 
			{
				m_TxGuildRefresh.text = string.Empty;
			}
		}
		
		//피세금 권한이 없는 사람은 피세금 설정 버튼 못누르게
		if(m_TaxSet != null)
		{
			// The tax button is hidden when NGuildInven is absent, as well as when the Gold
			// authority is missing.
			m_TaxSet.SetActive( (NGuildInven.sm_Instance != null) && NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Gold) );
		}
		
		if (m_SpNoticeEdit != null) 
		{
			m_SpNoticeEdit.gameObject.SetActive(
				(NGuildInven.sm_Instance != null) 
				&& NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Notice));
		}
		
		UpdateGuildNewMark();
	}
	
	// 길드 New 표시
	public void UpdateGuildNewMark()
	{
		// These defaults stay in effect when NGuildInven is absent, so every badge is hidden and
		// the skill count shows "0".
		bool IsReward 			= false;		// 길드보상이 있는지
		bool IsReqMember 		= false;		// 길드원 요청이 있는지(초대)
		int iNewSkillCount 		= 0;			// 열리는 스킬갯수
		bool IsNewTraining 		= false;		// 길드수련이 있는지
		
        if (NGuildInven.sm_Instance != null)
        {
			IsReward 		= NGuildInven.sm_Instance.IsReward;
			IsReqMember		= NGuildInven.sm_Instance.m_IsGuildReqMember;
			iNewSkillCount	= NGuildInven.sm_Instance.NewSkill;
			IsNewTraining	= NGuildInven.sm_Instance.NewTraining;
        }
		
		// 길드보상
		if( m_NewRewardMarkObj != null )
		{
			m_NewRewardMarkObj.gameObject.SetActive(IsReward);
		}
		
		// 길드원 요청(길드원 가입콜)
		if( m_NewJoinMarkObj != null )
		{
			m_NewJoinMarkObj.SetActive(IsReqMember);	
		}
		
		// 길드수련
		if( m_NewTrainingMarkObj != null )
		{
			m_NewTrainingMarkObj.SetActive(IsNewTraining);	
		}
		
		// 스킬개발
		if( m_NewSkillMarkObj != null )
		{
			m_NewSkillMarkObj.gameObject.SetActive(iNewSkillCount > 0);
		}
		
		// The count label is written even when the count is 0, while the skill badge above is
		// shown only for a positive count.
		if( m_NewSkillCount != null )
		{
			m_NewSkillCount.text = iNewSkillCount.ToString();
		}		
	}
	
	//길드 정보 reflash
	public void OnClick_GuildReflash()
	{
		// Clicks during the cooldown are ignored.
		if (m_GuildRefreshTime > 0.0f)
			return;
		
		// The cooldown starts before the NGuildInven check, so it runs even when no request is
		// sent.
		m_GuildRefreshTime = 10.0f;
		if (m_TxGuildRefresh != null) 
		{
			m_TxGuildRefresh.text = m_GuildRefreshTime.ToString();
		}
		
		if (NGuildInven.sm_Instance == null)
		{
			return;
		}
		
		// 길드 정보 요청(문파창에 표시)
		NGuildInven.sm_Instance.Request_GuildInfo(NGuildInven.sm_Instance.GuildSeq, true);
		
		// 내 길드 정보 요청(내 길드 정보는 업데이트 된건지)
		NGuildInven.sm_Instance.Request_GuildMyInfoUpdate(true);
		
		// 길드 히스토리 요청
		NGuildInven.sm_Instance.Request_GuildHistory(true);
		
		// 길드 정보3(길드원 요청요청(초대))
		if (NGuildInven.sm_Instance.MyGuildInst != null) 
		{
			// Members are not requested here; only the dirty flag on the guild instance is set.
			NGuildInven.sm_Instance.MyGuildInst.m_Dirty_Members = true;
		}
	}
	
	public void OnClick_NoticeEdit()
	{
		// The authority check applies only when NGuildInven exists; without it the code goes on to
		// the notice dialog push.
		if (NGuildInven.sm_Instance != null 
			&& NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Notice) == false)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.", null, string.Empty);
			return;
		}
		
        if (NPanelGuildNoticeDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildNoticeDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

    public void OnClick_GuildEdit()
    {
        if (NPanelGuildManagementDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildManagementDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

	public void OnClick_RankDetail()
	{		
		// 창 표시
		if( NPanelGuildRankDlg.sm_Instance == null && NGuildManager.sm_Instance != null ) 
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelMyGuildRankDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
	
	public void OnClick_TexEdit()
	{  
        if (NPanelGuildTexDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTexDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
	
	public void OnClick_GoldReflash()
	{
		//네트워크 요청 보내고 리스폰스 받는 함수
		if((bool)NSession.sm_Session)
		{
		    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildGoldInfo());
		}
	}
	
	//길드보상버튼 클릭
	public void OnClick_GuildReward()
	{
		//창 표시
        if (NGuildManager.sm_Instance != null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildCommonRewardDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	//길드수련 클릭
	public void OnClick_GuildTraninig()
	{
		if(NGuildManager.sm_Instance != null && NGuildTrainingGui.sm_Instance == null)
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTrainingDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
	
	public void OnClick_GuildSkillDev()
	{
		// This one also pushes without checking for an already open skill lab dialog.
		if( NGuildManager.sm_Instance != null ) 
			NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildSkillLabDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
}

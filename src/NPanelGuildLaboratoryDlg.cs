/*
 * Drives the guild laboratory window, which switches between a tech frame and a skill frame. Awake
 * publishes the instance in a static field and OnDestroy clears it. Start asks NGuildInven for
 * laboratory info. The two toggle callbacks route through SetGuildLaboratoryMode, which shows only
 * the frame whose index matches the mode. It then issues the matching request, and when that
 * request call returns false it refreshes the tech or skill GUI directly. UpdateGuildLaboratoryDlg
 * fills the level and gold labels from the player's guild.
 */
using UnityEngine;

// 길드 연구소 창
public class NPanelGuildLaboratoryDlg : NGuiBase
{
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy, so it is non-null only while this window
	/// exists.
	/// </summary>
	public static NPanelGuildLaboratoryDlg sm_Instance = null;
	
    /// <summary>
    /// The numeric value of each mode is used as an index into m_FrameList: Tech is 0 and Skill is
    /// 1.
    /// </summary>
    public enum NGuildLaboratoryMode
    {
		Tech,
		Skill,
	}
	
	/// <summary>
	/// Null entries are skipped, and any entry past the last mode index is always hidden when a
	/// mode is set.
	/// </summary>
	public GameObject[] m_FrameList = null;
	
	public UILabel m_TxGuildLevel = null;
	public UILabel m_TxGuildGold = null;
	
	public NGuildTechGui m_GuildTechGui = null;
	public NGuildSkillGui m_GuildSkillGui = null;
	
	protected virtual void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
		
		if (NGuildInven.sm_Instance != null)
		{
			// 연구소 정보 요청
			if( NGuildInven.sm_Instance.Request_GuildLabInfo( false, NGuildLaboratory.Max ) == false )
			{
				// This runs only when the request call returns false; otherwise the tech GUI is
				// not updated here.
				m_GuildTechGui.UpdateGuildTechGui();
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	public void UpdateGuildLaboratoryDlg()
	{
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null) 
		{
			if (m_TxGuildLevel != null) 
			{
				// A guild at level 12 shows as "Lv.12".
				m_TxGuildLevel.text = string.Format("Lv.{0}", NGuildInven.sm_Instance.MyGuildInst.Level);
			}
			
			if (m_TxGuildGold != null) 
			{
				m_TxGuildGold.text = NUtil.GetMoneyString( NGuildInven.sm_Instance.MyGuildInst.Gold.ToString() );
			}			
		}
	}
	
	// 길드연구소 Toggle변경
	public void OnToggle_GuildTech( UIToggle tg )
	{
		// A toggle calls back both when it turns on and when it turns off, so only the callback
		// that turns on changes mode.
		if( tg != null && tg.value == true ) 
		{
			SetGuildLaboratoryMode( NGuildLaboratoryMode.Tech );
		}
	}

	public void OnToggle_GuildSkill( UIToggle tg )
	{
		if( tg != null && tg.value == true ) 
		{
			SetGuildLaboratoryMode( NGuildLaboratoryMode.Skill );
		}
	}	
	
	private void SetGuildLaboratoryMode( NGuildLaboratoryMode mode )
	{
		if( m_FrameList != null )
		{
			int iMode = (int)mode;
			
			for( int i = 0; i < m_FrameList.Length; i++ )
			{
				if( m_FrameList[i] == null )
					continue;
				
				// For Skill, iMode is 1: m_FrameList[1] is activated and m_FrameList[0] and every
				// later frame are deactivated.
				if( i == iMode )
				{
					m_FrameList[i].SetActive(true);
				}
				else
				{
					m_FrameList[i].SetActive(false);
				}
			}
		}
		
		// 기술
		if( mode == NGuildLaboratoryMode.Tech )
		{
			if( m_GuildTechGui != null )
			{
				// 연구소 정보 요청
				if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.Request_GuildLabInfo( false, NGuildLaboratory.Max ) == false )
				{
					m_GuildTechGui.UpdateGuildTechGui();
				}
			}
		}
		// 스킬
		else if( mode == NGuildLaboratoryMode.Skill )
		{
			if( m_GuildSkillGui != null )
			{
				// 스킬정보 요청
				if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.Request_GuildSkillInfo( false, 0 ) == false )
				{				
					m_GuildSkillGui.UpdateGuildSkillGui();
				}				
			}		
		}
	}
	
	// Help창 표시
	public void OnClick_OpenHelp()
	{	
		if( NHelpInven.sm_Instance != null )
		{
			// Opens the guild help tab at entry 2.
			NHelpInven.sm_Instance.OpenHelp( NHelpLeftTabType.Guild, 2 );
		}
	}
}

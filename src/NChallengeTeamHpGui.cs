/*
 * Drives one team's banner in a PvP battle: point total, nickname, leader portrait and a team HP
 * bar. Init fills the banner from the player's or the enemy's PvP info, according to m_TeamFlag,
 * and then turns on per-frame updates. Stop turns them off. Each Update refreshes the team's
 * maximum HP through InitTotalHp, adds up the current HP of living members and sets both fill
 * widgets to that share. The maximum only ever grows, so as members die the bar drops instead of
 * rescaling.
 */
using UnityEngine;

public class NChallengeTeamHpGui : MonoBehaviour {
	public NTeamFlag    m_TeamFlag;
	
	public UILabel      m_TxPvpPoint;
	public UILabel		m_TxNickName;
	public UISprite		m_SpTitlePic;
	
    public UISprite		m_SpTeamHp;
	public NFillSpring	m_fillTeamHp;
	
	// 관리
	private	bool        m_Proc				= false;	
	
	/// <summary>
	/// Largest sum of living members' maximum life seen since Init reset it; InitTotalHp never
	/// lowers it.
	/// </summary>
	int m_TotalHp = 0;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if ( !m_Proc)
		{
			return ;
		}
        
		// Runs every frame, so members that enter the manager's list after Init are still added to
		// the maximum.
		InitTotalHp();
		
		// Stays 0 until a living member is found, and returning here avoids dividing by zero
		// below.
		if( m_TotalHp == 0 )
		{
			return;
		}
		
		// Team Hp
		int finalHp = 0;
		
		if( m_TeamFlag == NTeamFlag.User )	
		{
			if( NDeckManager.sm_Instance != null )
			{
				foreach( var player in NDeckManager.sm_Instance.m_PlayerList )
				{
					// Dead, null or empty slots add nothing, so a defeated member's share is
					// simply missing from the sum.
					if( player == null || player.m_Death || player.m_Player == null )				
						continue;						
										
					finalHp += player.m_Player.m_Ability.Hp;
				}
			}
		}
		else if( m_TeamFlag == NTeamFlag.Enemy )
		{						
			if ( NEnemyManager.sm_Instance != null )
			{
				foreach( var player in NEnemyManager.sm_Instance.m_PlayerList )
				{
					if( player == null || player.m_Death || player.m_Player == null )				
						continue;						
											
					finalHp += player.m_Player.m_Ability.Hp;
				}
			}
		}

		// For example, 1500 current out of 3000 maximum gives 0.5; the clamp keeps the result
		// between 0 and 1.
		float Hp = Mathf.Clamp( finalHp/(float)m_TotalHp, 0.0f, 1.0f );		
		
		if( m_fillTeamHp != null )
		{
			m_fillTeamHp.SetFillAmount(Hp);
			
		}
		
		if( m_SpTeamHp != null )
		{
			m_SpTeamHp.fillAmount = Hp;
		}
	}
	

	public void Init()
	{
	    // Returning here leaves m_Proc unchanged, so a banner that was never started stays idle.
	    if( NSession.sm_Session == null || NChallengeInven.sm_Instance == null )
	    {
	        return ;
	    }
		// Reset so the maximum is rebuilt for this battle rather than carried over from an earlier
		// one.
		m_TotalHp = 0;
	    NCardInstance[] stardroop = null;

        if ( m_TeamFlag == NTeamFlag.User )
        {
            // 아군 주력대원
            if( !NCardTroopInven.sm_Instance.TroopDic.Empty() )
            {
                stardroop = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray( TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1 );
                // 기본정보 : 내 점수, 닉네임, 대원사진...
            
            }
            
            if( m_TxPvpPoint != null )
            {  
			    m_TxPvpPoint.text = NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint.ToString() ;    
		    }
            
            if( m_TxNickName != null )
            {
                m_TxNickName.text = NUserInstance.sm_Instance.m_NickName;
            }
			
			if(m_SpTitlePic != null && NUserInstance.sm_Instance.MasterCardInst != null && NUserInstance.sm_Instance.MasterCardInst.m_CardData != null )
			{	
				m_SpTitlePic.atlas = NUserInstance.sm_Instance.MasterCardInst.GetCardAtlas();
				m_SpTitlePic.spriteName = NUserInstance.sm_Instance.MasterCardInst.GetCardSpriteName();
			}
			
        }
        else if( m_TeamFlag == NTeamFlag.Enemy )
        {
            // PvpEnemy 주력대원
            if( !NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.Empty() )
            {
                stardroop = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.GetDeckCardArray( TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1 );
                // 기본정보 : 상대방 점수, 닉네임, 대원사진...
                
            }            
			
            if( m_TxPvpPoint != null )
            {  
			    m_TxPvpPoint.text = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_PvpPoint.ToString() ;    
		    }
            
            if( m_TxNickName != null )
            {
                m_TxNickName.text = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName;
            }
			
			if(m_SpTitlePic != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.m_CardData != null )
			{	
				m_SpTitlePic.atlas = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.m_CardData.GetCardAtlas();
				m_SpTitlePic.spriteName = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.m_CardData.GetCardSpriteName();
			}
			
        }
		
		// Set last, so Update only starts once the banner fields have been filled.
		m_Proc = true;
	}
	
	
	public void InitTotalHp()
	{
		int totalHp = 0;
		NCardInstance[] stardroop = null;
	    if( m_TeamFlag == NTeamFlag.User )
        {
			
			if( NDeckManager.sm_Instance != null )
			{
				foreach( var player in NDeckManager.sm_Instance.m_PlayerList )
				{
					if( player == null || player.m_Death || player.m_Player == null )				
						continue;
										
					totalHp += player.m_Player.m_Ability.GetTotalLifeMax();
				}
			}
		}
        else if( m_TeamFlag == NTeamFlag.Enemy )
        {           						
			if ( NEnemyManager.sm_Instance != null )
			{
				foreach( var player in NEnemyManager.sm_Instance.m_PlayerList )
				{
					if( player == null || player.m_Death || player.m_Player == null )				
						continue;
										
					totalHp += player.m_Player.m_Ability.GetTotalLifeMax();
				}
			}
		}
		
		// Keeps the larger value. With 3000 at first and then a member of 1000 dying, this frame
		// sums 2000 but m_TotalHp stays 3000, so the bar shows two thirds.
		if( m_TotalHp < totalHp )
        {
        	m_TotalHp = totalHp;
        }

    }
    
    /// <summary>
    /// m_TotalHp is kept here and only cleared by the next Init.
    /// </summary>
    public void Stop()
	{
		m_Proc = false;
	}
}

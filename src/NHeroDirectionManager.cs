/*
 * Base manager for hero upgrade presentation scenes, with a focused target player and a pool of
 * material players. Awake registers the static instance and clears the session's selected card
 * list; OnDestroy clears the backups, the instance and the list again. Build_TargetPlayer finds
 * the session's selected card in the troop inventory, keeps a backup copy, and rebuilds the target
 * at full HP and mana in an idle pose. Material slots are free while inactive:
 * Init_MaterialPlayers empties and deactivates them all, and SetCardInMaterialPlayer fills the
 * first free one.
 */
using UnityEngine;
using System;

public class NHeroDirectionManager : NManagerBase
{
    /// <summary>
    /// Set by the latest Awake and cleared in OnDestroy.
    /// </summary>
    public static NHeroDirectionManager	sm_DirectionInstance	= null;	

	// 현 화면의 초점강조 대상 히어로와 그 재료로 사용할 히어로.
	public NPlayer						m_TargetPlayer;
	public NPlayer[] 					m_MaterialPlayers;
	public GameObject					m_SpawnEffPrefab;

	protected NCardInstance 			m_TargetCardInst	= null;
	protected NCardInstance				m_BackUpTarget		= null;
	protected NCardInstance[]			m_BackupMaterials	= null;

	/// <summary>
	/// 0 when no backup has been taken.
	/// </summary>
	public int BackUpMatCount { get { return m_BackupMaterials != null ? m_BackupMaterials.Length : 0; } }


	protected override void Awake()
	{
		base.Awake();

		sm_DirectionInstance	= this;

		if( NSession.sm_Session != null )
		{
			NSession.sm_Session.m_SelectCardInstList.Clear();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		ClearBackUp();

		sm_DirectionInstance	= null;

		if( NSession.sm_Session != null )
		{
			NSession.sm_Session.m_SelectCardInstList.Clear();
		}
	}
		
	// 영웅 연출을 한후 레벨 수치가 0가 되었다가 복구되는 현상을 막기 위함(연출효과를 정상으로 돌리기 위함)
	protected virtual void ClearBackUp()
	{
		m_BackUpTarget			= null;
		m_BackupMaterials		= null;
	}


	protected virtual void Build_TargetPlayer()
	{
        if( NSession.sm_Session != null && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic!=null )
        {	
			m_TargetCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst( NSession.sm_Session.SelectCardGuid );
			// The backup is a separate instance built from the target.
			if( m_TargetCardInst != null )
				m_BackUpTarget = new NCardInstance( m_TargetCardInst );
		}

        if( m_TargetPlayer != null && m_TargetCardInst != null )
        {
			m_TargetPlayer.BuildPlayer( m_TargetCardInst );	// 타겟카드 바꾼다.
			// 어빌리티 초기화
			m_TargetPlayer.m_Ability.Hp				= m_TargetPlayer.m_Ability.GetTotalLifeMax();
			m_TargetPlayer.m_Ability.Mana			= m_TargetPlayer.m_Ability.GetTotalManaMax();

			if( m_TargetPlayer.m_Ai != null )	// 애니 초기화
			{
				m_TargetPlayer.m_Ai.AniState_Stand(1);
				m_TargetPlayer.m_Ai.PlayAniState( "idlestand", 0, 0.0f );
			}			
        }
	}
	
	protected virtual void Init_MaterialPlayers()
	{			
		if( m_MaterialPlayers == null ) return;

		// 퍼블릭으로 설정된 슬레이브 영웅들 전부 초기화 하기
		foreach( NPlayer iPlayer in m_MaterialPlayers )
		{
			if( iPlayer == null )
				continue;

			// Clearing CardInst stops FindPlayerByCard from matching this slot, and deactivating
			// it frees the slot for reuse.
			iPlayer.CardInst = null;
			iPlayer.ClearModel();
			iPlayer.gameObject.SetActive( false );
		}
	}

	protected virtual void SetCardInMaterialPlayer(NCardInstance card)
	{
		if( m_MaterialPlayers == null || card == null )
			return;

		// 슬레이 중 하나에 앞서 재료선택창에서 선택한 영웅을 설정하기
		foreach( NPlayer iPlayer in m_MaterialPlayers )
		{
			if( iPlayer == null )
				continue;
			// 비활성화 상태가 아니라면 스폰 불가능
			if( iPlayer.gameObject.activeSelf == true )
				continue;
			
			iPlayer.gameObject.SetActive( true );			
			iPlayer.SetRenderModel( true );
			iPlayer.BuildPlayer( card );

			// 어빌리티 초기화
			iPlayer.m_Ability.Hp = iPlayer.m_Ability.GetTotalLifeMax();
			iPlayer.m_Ability.Mana = iPlayer.m_Ability.GetTotalManaMax();
			
			if( iPlayer.m_Ai != null )	// 애니 초기화
			{
				iPlayer.m_Ai.AniState_Stand(1);
				iPlayer.m_Ai.PlayAniState( "idlestand", 0, 0.0f );
			}			

			// 대상 이펙트 재생
			if( m_SpawnEffPrefab != null )
			{
				GameObject objEffect = GameObject.Instantiate( m_SpawnEffPrefab );
				if( objEffect != null )
				{
					objEffect.transform.position = iPlayer.transform.position;
				}
			}

			// Only one slot is filled; if every slot is active, the card is not shown.
			break;
		}

	}	
	
	protected virtual NPlayer FindPlayerByCard( NCardInstance card )
	{
		if( m_MaterialPlayers == null || m_MaterialPlayers.Length == 0 )
			return null;
		
		// Returns the first slot holding this exact card reference, or null when none does.
		return Array.Find( m_MaterialPlayers, s => s.CardInst == card );
	}
	
	protected NCardInstance GetMaterialCard( int index )
	{
		// Returns null without a backup or when the index is past its end.
		return m_BackupMaterials != null && index < m_BackupMaterials.Length ?  m_BackupMaterials[index] : null;
	}
	
	public virtual void BackUp_MaterialCards()
	{
		// An empty selection list leaves the previous backup in place.
		if( NSession.sm_Session != null && NSession.sm_Session.m_SelectCardInstList.Count > 0 )
			m_BackupMaterials = NSession.sm_Session.m_SelectCardInstList.ToArray();
	}
}

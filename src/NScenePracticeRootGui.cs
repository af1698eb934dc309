/*
 * Practice-mode root GUI that adds buttons to pick targets, reset, copy the enemy team and open
 * ability info. The first three buttons share one guard. They refuse with a log line while any
 * player on either side has a positive AI lock time, and otherwise switch the tactical toggle off
 * and cancel any skill in use. Only then do they act. Reset and team copy both end by starting the
 * manager's SpawnInitCo, so both sides are rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

public class NScenePracticeRootGui : NSceneGameRootGui {


	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

	}

	/// <summary>
	/// True if any ally or enemy player has a positive LockAiTime. Allies are checked first, and
	/// enemies are skipped once a match is found.
	/// </summary>
	private bool IsUltimateSkill()
	{
		bool is_ultimate = false;
		if(NDeckManager.sm_Instance != null)
		{
			foreach(NPlayerStateInfo deck_player_state in NDeckManager.sm_Instance.m_PlayerList)
			{
				if(deck_player_state.m_Player.m_Ai.LockAiTime > 0.0f)
				{
					is_ultimate = true;
					break;
				}
			}
		}

		if(!is_ultimate)
		{
			if(NEnemyManager.sm_Instance != null)
			{
				foreach(NPlayerStateInfo enemy_player_state in NEnemyManager.sm_Instance.m_PlayerList)
				{
					if(enemy_player_state.m_Player.m_Ai.LockAiTime > 0.0f)
					{
						is_ultimate = true;
						break;
					}
				}
			}
		}

		return is_ultimate;
	}

	//============================================================
	// 연습모드 대상 설정
	//============================================================
	public void OnClick_OpenPracticeTaget()
	{
		// A refusal only writes a game log line and changes no state.
		if(IsUltimateSkill())
		{
			if(NGameManager.sm_GameManager)
			{
				NGameManager.sm_GameManager.AddGameLog("궁극기 사용중 입니다.");
			}

			return ;
		}

		// The tactical toggle is turned off before any practice action.
		if(NSceneGameRootGui.sm_Instance != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
		{
			NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
		}

		//============================================================
		// 쓰고 있는 스킬이 있다면 취소
		//============================================================
		if(NGameManager.sm_GameManager)
		{
			NGameManager.sm_GameManager.CancelSkill();
		}
		//============================================================


		if(NPracticeManager.sm_Instance != null)
		{
			NPracticeManager.sm_Instance.OpenPracticeTagetPickDlg();
		}
	}
		
	//============================================================
	// 연습모드 초기화
	//============================================================
	public void OnClick_InitPractical()
	{
		if(IsUltimateSkill())
		{
			if(NGameManager.sm_GameManager)
			{
				NGameManager.sm_GameManager.AddGameLog("궁극기 사용중 입니다.");
			}
			
			return ;
		}

		
		if(NSceneGameRootGui.sm_Instance != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
		{
			NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
		}
		
		//============================================================
		// 쓰고 있는 스킬이 있다면 취소
		//============================================================
		if(NGameManager.sm_GameManager)
		{
			NGameManager.sm_GameManager.CancelSkill();
		}
		//============================================================

		if(NPracticeManager.sm_Instance != null)
		{
			// Respawns both sides from the current lists without changing them.
			NPracticeManager.sm_Instance.StartCoroutine(NPracticeManager.sm_Instance.SpawnInitCo());
		}
	}

	//============================================================
	// 연습모드 팀 배치
	//============================================================
	public void OnClick_TeamMath()
	{
		if(IsUltimateSkill())
		{
			if(NGameManager.sm_GameManager)
			{
				NGameManager.sm_GameManager.AddGameLog("궁극기 사용중 입니다.");
			}
			
			return ;
		}
		
		if(NSceneGameRootGui.sm_Instance != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
		{
			NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
		}
		
		//============================================================
		// 쓰고 있는 스킬이 있다면 취소
		//============================================================
		if(NGameManager.sm_GameManager)
		{
			NGameManager.sm_GameManager.CancelSkill();
		}
		//============================================================


		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.GetTroopsNo(TroopType.Troop_Base);

		List<NCardInstance>		playerCardInstanceList 	= NSession.sm_Session.m_SelectCardInstList;
		// The session's list is cleared in place, so every holder of that list sees it emptied.
		playerCardInstanceList.Clear();
		List<NCardInstance>		enemyCardInstanceList 	= NPracticeManager.sm_Instance.EnemyDeckList;


		for(int i = 0; i < enemyCardInstanceList.Count; ++i)
		{
			// Checks CardData by reference against cards already copied in this loop. An enemy
			// deck of A, B, A yields only A and B.
			bool is_same_card = false;
			foreach(NCardInstance card_inst in playerCardInstanceList)
			{
				if(card_inst.CardData == enemyCardInstanceList[i].CardData)
				{
					is_same_card = true;
					break;
				}
			}

			if(!is_same_card)
			{
				int deckSlotPos 	= enemyCardInstanceList[i].GetDeckSlotPos(TroopType.Troop_Base, troopsNo);

				NCardInstance		CreateCard		= new NCardInstance(enemyCardInstanceList[i]);
				// Each copy keeps the enemy card's slot position for troopsNo.
				CreateCard.SetDeckSlotPos(TroopType.Troop_Base, troopsNo, (byte)deckSlotPos);
				
				playerCardInstanceList.Add(CreateCard);
			}
		}



		if(NPracticeManager.sm_Instance != null)
		{
			// After copying, both sides are respawned from the updated lists.
			NPracticeManager.sm_Instance.StartCoroutine(NPracticeManager.sm_Instance.SpawnInitCo());
		}
	}

	public void OnClick_OpenAbilityInfo()
	{
		// The dialog is pushed only when none is open, so repeated clicks do not stack it.
		if(NPanelDeckAbilityGuiDlg.sm_Instance == null)
			NPracticeManager.sm_Instance.PushDialog("bundle/gui/practice/NPanelDeckAbilityGuiDlg.prefab",
			                                        GameLoad.CachingType.Mortality_LoadStep);
	}
}

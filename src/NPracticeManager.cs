/*
 * Runs practice mode on top of the real-time game manager. Start copies the session's selected
 * cards into a separate enemy deck list, which the target pick dialog later rebuilds. SpawnInitCo
 * takes the ally side and then the enemy side through the same sequence: clear buffs, destroy the
 * gauge, spawn, rebuild the gauge, reset cooldowns, and collect the living players for the camera.
 * When both sides are done it closes the loading block, refreshes the GUI and enters the battle
 * begin state. SetCurrentStage is overridden so the session never switches to the normal game
 * stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPracticeManager : NRealTurnGameManager {

	 /// <summary>
	 /// Set in Awake and cleared in OnDestroy. IsValid hides the base version and only checks this
	 /// field.
	 /// </summary>
	 public static NPracticeManager sm_Instance = null;
	 public static new bool IsValid() { return sm_Instance != null; }

	public GameObject m_PracticeTargetPickPreFab;
	/// <summary>
	/// Created empty in Awake and filled in Start or by the target pick dialog. SpawnInitCo uses
	/// its count for the loading slider.
	/// </summary>
	protected List<NCardInstance>	m_EnemyDeckList;
	public List<NCardInstance>	EnemyDeckList{  get { return m_EnemyDeckList; } }

	public NPracticeManager()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;

		m_EnemyDeckList = new List<NCardInstance>();
	}
	
	protected override void Start()
	{
		// Goes through the override below, so the session records GameView as its current stage.
		SetCurrentStage(NSceneStage.SceneStage_GameView);
		
		base.Start();


		if(NSession.sm_Session != null 
			&& NSession.sm_Session.m_SelectCardInstList != null)
		{
			for(int i = 0; i < NSession.sm_Session.m_SelectCardInstList.Count; ++i)
			{
				NCardInstance card_inst = NSession.sm_Session.m_SelectCardInstList[i];
				if(card_inst != null)
				{
					NCardInstance	CreateCard = new NCardInstance(card_inst);
					// A slot position of 0 for the selected troop gets i+1, so the third list
					// entry becomes slot 3. Cards that already have a slot keep it.
					if(CreateCard.GetDeckSlotPos(TroopType.Troop_Base,
						NCardTroopInven.sm_Instance.SelectedTroopsNo) == 0)
					{
						CreateCard.SetDeckSlotPos(TroopType.Troop_Base,
							NCardTroopInven.sm_Instance.SelectedTroopsNo,(byte)(i+1));
					}
					
					m_EnemyDeckList.Add(CreateCard);
				}
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	//============================================================
	protected override void SetCurrentStage(NSceneStage curStage)
	{
		// Game stage requests are dropped so practice never leaves the GameView stage through this
		// path.
		if(curStage == NSceneStage.SceneStage_Game) 
			return ;
		
		if(NSession.sm_Session)
		{
			// The old current stage must be saved before it is overwritten.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = curStage;
			
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}
	//============================================================
	public virtual void OpenPracticeTagetPickDlg()
	{
		// Without an assigned prefab the button does nothing.
		if(m_PracticeTargetPickPreFab != null)
		{
			PushDialog(m_PracticeTargetPickPreFab);
		}

	}

	public IEnumerator SpawnInitCo()
	{
		// Collects the GameObjects of living players from both sides for the camera. It stays
		// empty if neither manager exists.
		List<GameObject> chaseList = new List<GameObject>();

		NLoadingBlockGui.OpenLoadingBlockGui(NUtil.Localize("Loading_Block_SpawnDeck") , 2);
		// Waits one frame after opening the loading block, before any spawning starts.
		yield return null;

		if(sm_Instance != null 
			&& sm_Instance.EnemyDeckList != null
			&& NSession.sm_Session != null
			&& NSession.sm_Session.m_SelectCardInstList != null)
		{
			// Slider maximum is selected cards plus enemy deck cards, for example 3 + 5 = 8.
			NLoadingBlockGui.SetSliderMax(
				NSession.sm_Session.m_SelectCardInstList.Count 
				+ sm_Instance.EnemyDeckList.Count);
		}

		if(NDeckManager.sm_Instance != null)
		{
			List<NPlayerStateInfo>	userList = new List<NPlayerStateInfo>();
			// Buffs are cleared while walking a snapshot of the player list, not the live list.
			userList.AddRange(NDeckManager.sm_Instance.m_PlayerList);
			
			foreach(NPlayerStateInfo state_info in userList)
			{
				if(state_info == null || state_info.m_Death) continue;
				
				if(state_info.m_Player == null) continue;
				state_info.m_Player.m_Ability.ClearBuffInstALL();
			}
			
			userList = null;


			//============================================================
			//기존 리듬 게이지 삭제 후 새로 생성
			NDeckManager.sm_Instance.DestroyDeckGauge();

			//============================================================
			// 배치
			yield return NDeckManager.sm_Instance.StartCoroutine(NDeckManager.sm_Instance.SpawnGameViewCo());

			//============================================================
			// 게이지 생성
			NDeckManager.sm_Instance.CreateDeckGauge();

			// Runs only after SpawnGameViewCo has finished, so it sees the newly spawned players.
			foreach(NPlayerStateInfo state_info in NDeckManager.sm_Instance.m_PlayerList)
			{
				if(state_info == null || state_info.m_Death) continue;
				
				if(state_info.m_Player == null) continue;
				state_info.m_Player.m_SkillInven.ResetSkillCool();
				chaseList.Add(state_info.m_Player.gameObject);
			}

			NDeckManager.sm_Instance.SetDeckEmotion(false);
		}
			
		yield return null;
		//============================================================


		if(NEnemyManager.sm_Instance != null)
		{
			// Same sequence as the ally side, but spawning goes through SpawnGameViewWave.
			List<NPlayerStateInfo>	userList = new List<NPlayerStateInfo>();
			userList.AddRange(NEnemyManager.sm_Instance.m_PlayerList);
			
			foreach(NPlayerStateInfo state_info in userList)
			{
				if(state_info == null || state_info.m_Death) continue;
				
				if(state_info.m_Player == null) continue;
				state_info.m_Player.m_Ability.ClearBuffInstALL();
			}
			
			userList = null;



			//============================================================
			//기존 리듬 게이지 삭제 후 새로 생성
			NEnemyManager.sm_Instance.DestroyDeckGauge();
			
			//============================================================
			// 배치
			yield return NEnemyManager.sm_Instance.StartCoroutine(NEnemyManager.sm_Instance.SpawnGameViewWave());


			//============================================================
			// 게이지 생성
			NEnemyManager.sm_Instance.CreateDeckGauge();
			

			foreach(NPlayerStateInfo state_info in NEnemyManager.sm_Instance.m_PlayerList)
			{
				if(state_info == null || state_info.m_Death) continue;
				
				if(state_info.m_Player == null) continue;
				state_info.m_Player.m_SkillInven.ResetSkillCool();
				chaseList.Add(state_info.m_Player.gameObject);
			}


			NEnemyManager.sm_Instance.SetDeckEmotion(false);
		}

		// The loading block is closed only once both sides have been spawned.
		NLoadingBlockGui.CloseLoadingBlockGui();
		
		if(m_MainCamera != null)
		{
			m_MainCamera.SetChaseList(chaseList);
		}
		
		if(NSceneGameRootGui.sm_Instance != null)
		{
			// Gui갱신
			NSceneGameRootGui.sm_Instance.InitDeckInfoGuiAllPlayer();
		}
		
		if(sm_RtInstance != null)
		{
			// Battle begin is set last, after spawning, the camera and the GUI refresh.
			sm_RtInstance.SetGameState(NGameState.NGameState_BattleBegin);
		}
	}
	
	public IEnumerator SpawnEnemyCo(float waitTime)
	{
		// A waitTime of zero or less skips the delay. The pick dialog passes 0.
		if(waitTime > 0.0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		// Nested on this manager, so the spawn stops if this manager is destroyed.
		yield return StartCoroutine(SpawnInitCo());

	}
}

/*
 * Shows the pre-battle dialog for one floor of the angel or dragon tower: it names the floor,
 * lists the floor's monsters and rewards, estimates the enemy's strength and lets the player pick
 * one of the base troops before starting. The static stage, tower and floor fields are read in
 * OnEnable, so they have to be set before the dialog is enabled. OnEnable computes the enemy
 * power, and UpdateDeckPowerInfo then compares it with the selected troop's power to color the
 * labels and show a difficulty rank. A troop change goes through OnChange_Troop, which either
 * sends a troop info request or redraws the camp slots at once via UpdateChangeTroopNo. Starting
 * checks the deck and keys, then sends the start request with a stage index offset by the floor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NStartInfiGameDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static NStartInfiGameDlg    sm_Instance = null;
    /// <summary>
    /// Stage whose monsters, rewards and enemy power are shown; OnDestroy clears it.
    /// </summary>
    public static NStageData           sm_TryStageData;
    public static bool                 sm_IsAngelTower;	// 무한의 탑에서 천사의 탑인지, 용의 탑인지 여부
    /// <summary>
    /// Zero-based floor: it is shown plus one and added to the stage offset when the game starts.
    /// </summary>
    public static int				   sm_Floor;

    public UILabel m_StageName;

    public UIToggle[] m_TogglesDeckSelect;  // 편대 선택용 토글
    public GameObject[] m_CampDecks;            // 캠프별 영웅 Parents
		public NStageMonsterFrame 	m_StageMonsterFrame;
		public NInfiniteRewardBlock m_RewardBlock;
    /// <summary>
    /// Card slot widgets of the camp deck now shown, refilled by UpdateChangeTroopNo.
    /// </summary>
    protected NUpdateCardInstInfo[] m_CardInfos;

    public UILabel	m_lbCampName;
    public UILabel m_lbMyDeckTroopPower;
    public UILabel m_lbDeckTotalPower;  // 몬스터 전체 전투력
    /// <summary>
    /// Reset and recomputed in OnEnable for the current stage.
    /// </summary>
    int m_EnemyTotalPower = 0;              // 몬스터 전체 전투력

    public UISprite m_spPowerArrow;     // 파워 화살

    /// <summary>
    /// Slot widgets of each camp deck, gathered once in InitCampList and indexed the same way as
    /// m_CampDecks.
    /// </summary>
    protected List<NUpdateCardInstInfo>[] m_CampCardList;

    protected bool m_WaitForServer = false;

    /// <summary>
    /// Troop the dialog works with. OnEnable copies it from NCardTroopInven, and OnChange_Troop
    /// limits it to TroopsNo_1 through TroopsNo_3 and writes it back.
    /// </summary>
    protected NTroopsNo m_SelectTroop = NTroopsNo.TroopsNo_1;
    protected NFormationType m_SelectTroopCamp = NFormationType.FormationType_32;       // 선택한 덱편대가 속한 캠프

    //-----------------------------------------------------------------------------------------------
    void Awake()
    {
        sm_Instance = this;

        // The camp slot lists are gathered here, before any UpdateChangeTroopNo call needs them.
        InitCampList();
    }

    //----------------------------------------------------------------------------------------
    protected override void Start()
    {       
        base.Start();
        
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
				// Clearing the stage as well means that a later OnEnable without a newly assigned
				// stage skips the stage display and the enemy power.
				sm_TryStageData = null;
    }
    void OnEnable()
	{
		if (sm_TryStageData != null) 
		{
			if(m_StageName != null)
			{
				if(sm_IsAngelTower == true)
				{
					// Floors are zero-based, so sm_Floor 0 is shown as floor 1.
					m_StageName.text = string.Format(NUtil.Localize("Fomat_Infi_AngelTower_Floor"),sm_Floor+1);
				}
				else
				{
					m_StageName.text = string.Format(NUtil.Localize("Fomat_Infi_DragonTower_Floor"),sm_Floor+1);
				}
				
			}
			
			if (m_StageMonsterFrame != null) 
			{
				m_StageMonsterFrame.m_StageData = sm_TryStageData;
				m_StageMonsterFrame.StartUpdateGui ();
			}

			if(m_RewardBlock != null)
			{
				m_RewardBlock.SetStageData(sm_TryStageData,false);				
			}

		}



        if (NCardTroopInven.sm_Instance != null)
        {
            //덱 선택 갱신
            m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
        }

        if (sm_TryStageData != null)
        {
			// Enemy power is the average troop power of the first non-null wave. Each troop's
			// cards are built at the stage level and equipped before being measured, and the loop
			// breaks after that wave.
			m_EnemyTotalPower = 0;
			foreach(NSpawnTroopData spawn in sm_TryStageData.m_SpawnWaveTroopList)
			{
				if(spawn == null){
					continue;
				}
	
				List<int> tList = spawn.m_TroopList;
				if(tList != null)
				{
					int nTmpTotal = 0;
					int nCount = 0;
					for(int i=0;i<tList.Count;i++)
					{
						NTroopData t = NDataManager.sm_Instance.FindTroopData(tList[i]);
						if(t == null){
							continue;
						}

						List<NCardInstance> CardList = new List<NCardInstance>();			
						foreach (int n in t.m_CardList)
						{
							NCardData cData = NDataManager.sm_Instance.FindCardData(n);
							if (cData == null)
								continue;

							NCardInstance inst = new NCardInstance(cData);
							inst.Level = (int)sm_TryStageData.m_StageLevel;				

							NCardManager.EquipPlayer(t, inst);

							CardList.Add(inst);

						}


						nTmpTotal += NCardManager.GetTotalDeckBattleAbility(CardList.ToArray(), null, true, NTeamFlag.Enemy);
						
						nCount++;	
					}

					if(nCount > 0){
						// Averages over the troops found; for example, troops of 3000 and 5000
						// give 4000. A wave whose troops have no data adds 0.
						nTmpTotal /= nCount;
					}
	
					m_EnemyTotalPower += nTmpTotal;

				}
					
				break;	
			}

			//적 보정치
			if(sm_TryStageData.m_SpawnWaveTroopList.Count > 0){
				// Each entry in the wave list, null ones included, adds 2 percent; for example, 5
				// waves turn 4000 into 4000 × 1.10 = 4400.
				m_EnemyTotalPower = (int)(m_EnemyTotalPower * (1.0f + sm_TryStageData.m_SpawnWaveTroopList.Count * 0.02f));
			}

	
			// This number is replaced by the difficulty rank when UpdateDeckPowerInfo runs just
			// below.
			if(m_lbDeckTotalPower){		
				m_lbDeckTotalPower.text = NUtil.GetMoneyString(m_EnemyTotalPower.ToString());		
			}
        }

        // Power is compared only once m_EnemyTotalPower is ready; Init_Troop then checks the
        // toggle for the troop read above.
        UpdateDeckPowerInfo();
        Init_Troop();
    }

    void Init_Troop()
    {
        // The toggle index is the troop number minus one, never below zero.
        int index = Mathf.Clamp((int)(m_SelectTroop - 1),0,(int)m_SelectTroop);

        if (index < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[index] != null)
        {
            // 현재 선택된 덱에 따라서 토글을 활성화 해준다.
            m_TogglesDeckSelect[index].value = true;
        }
    }

    public void OnChange_Troop(int TroopNo)
    {
        int index = Mathf.Clamp(TroopNo - 1, 0, TroopNo);

        if (index < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[index] != null)
        {
            // A toggle being turned off is ignored, so only the newly checked toggle changes the
            // troop.
            if(m_TogglesDeckSelect[index].value == false)
            {
                return;
            }

            NTroopsNo trp = (NTroopsNo)TroopNo;

            // TroopsNo_None falls back to the first troop, and anything above TroopsNo_3 is
            // rejected before any state changes.
            if(trp == NTroopsNo.TroopsNo_None)
            {
                trp = NTroopsNo.TroopsNo_1;
            }
            if (trp > NTroopsNo.TroopsNo_3)
            {
                Debug.Log("OnChange_Troop::troopIdxs(" + TroopNo.ToString() + ") over limit.");
                return;
            }

            m_SelectTroop = trp;

            bool isSend = false;
            if(NCardTroopInven.sm_Instance != null)
            {
                m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
                NCardTroopInven.sm_Instance.SelectedTroopsNo = trp;
                // When the request goes out, the camp slots are not redrawn here; otherwise
                // UpdateChangeTroopNo redraws them from the data already held.
                isSend = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
            }

            if (!isSend)
            {               
                UpdateChangeTroopNo();
            }

            UpdateDeckPowerInfo();
        }
    }
    public void OnClick_ChangeHero()
    {
        // Moving to the hero scene is refused while a game is in progress.
        if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_InGame_Cant_To_Hero"), null, string.Empty);
            return;
        }

        if (NPopupManager.sm_Instance != null)
        {
            // The popup manager is given this dialog's prefab path along with the current tower
            // and floor before the scene change.
            NPopupManager.sm_Instance.Add_Infinite("bundle/gui/Infinite/NStartInfiGameDlgPreFab.prefab", sm_IsAngelTower, sm_Floor, 0.2f);     
        }

        // 영웅 씬으로 이동
        if (NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
        }
    }

    //----------------------------------------------------------------------------------------
    public void OnClick_StartInfiDungeon()
    {
        if(NCardTroopInven.sm_Instance == null || NItemInven.sm_Instance == null)
        {
            return;
        }

        string strTitle = string.Empty;
        string strText  = string.Empty;     

        // The chosen troop is written back, so the inventory's selection matches the deck checked
        // below.
        NCardTroopInven.sm_Instance.SelectedTroopsNo = m_SelectTroop;

        NCardInstance[] myCards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, m_SelectTroop);       

        if (myCards.Length == 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("입장영웅배치"), null, string.Empty);
            return;
        }

        // The start request goes out only while an NInfiniteSelectManager or an
        // NGameResultButtonContainer instance exists.
        if (NInfiniteSelectManager.sm_Instance != null || NGameResultButtonContainer.sm_Instance != null)
        {
            StartInfiDungeon();
        }
    }

    //----------------------------------------------------------------------------------------
    void StartInfiDungeon()
    {
        string strTitle = string.Empty;
        string strText  = string.Empty;     

        // 열쇠 부족!
        if (!NUserInstance.CheckWealthBalance(WealthType.LightKey, 1, out strText, out strTitle))
        {
            NOkMessageBox.OpenMessageBox(strText, strTitle, null, string.Empty);
            return;
        }

        // 인피니트 스테이지 인덱스
        int tMinStageIdx = 0;
        // On the selection screen, the base stage index comes from the tower's pattern and is
        // saved in NInfiniteInven.m_StageOffset; without that screen, the saved offset is reused.
        if (NInfiniteSelectManager.sm_Instance != null)
        {
            tMinStageIdx                   = NInfiniteSelectManager.sm_Instance.GetPatternStageIndex(sm_IsAngelTower);
            NInfiniteInven.sm_Instance.m_StageOffset = tMinStageIdx;
        }
        else if (NInfiniteInven.sm_Instance != null)
        {
            tMinStageIdx = NInfiniteInven.sm_Instance.m_StageOffset;
        }

        if (NStageInstance.sm_Instance != null)
        {
            if (NInfiniteInven.sm_Instance != null)
            {
                NInfiniteInven.sm_Instance.LastTryFloor = sm_Floor;
            }

            // The stage index is the offset plus the zero-based floor; for example, offset 100 and
            // floor 4 send 104.
            int tStageIdx = tMinStageIdx + sm_Floor;

            if (sm_IsAngelTower)
            {
                NStageInstance.sm_Instance.SendStartInfinityTowerGame(tStageIdx);
            }
            else
            {
                NStageInstance.sm_Instance.SendStartInfinityDragonGame(tStageIdx);
            }               
        }
    }

    //---------------------------------------------------------------------------------------
    // 덱 교환
    public void UpdateChangeTroopNo()
    {
        // 캠프 찍기
        NFormationType CampType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, this.m_SelectTroop);
        // A missing camp falls back to FormationType_32, and a camp level below 1 is shown as 1.
        if (CampType == NFormationType.FormationType_None)
            CampType = NFormationType.FormationType_32;
        int CampLevel = NUserInstance.sm_Instance.GetCampTypeLevel(CampType);
        if (CampLevel <= 0)
            CampLevel = 1;

        if(m_lbCampName)
        {
            m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(CampType), CampLevel);
        }

        NCardInstance[] myOldCards = null;
        if (NCardTroopInven.sm_Instance != null)
        {
            myOldCards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, m_SelectTroop);
        }

        int campIndex = 0;
        if (m_CampDecks != null)
        {
            // The camp index is the stored m_SelectTroopCamp value minus one, clamped to 0 through
            // 4; only the deck at that index stays active.
            campIndex = Mathf.Clamp((int)m_SelectTroopCamp - 1, 0, 4);
            for (int i = 0; i < m_CampDecks.Length; ++i)
            {
                if (m_CampDecks[i] == null)
                {
                    continue;
                }

                if (campIndex != i)
                {
                    // 켜져 있으면 꺼줌
                    m_CampDecks[i].SetActive(false);
                }
                else
                {
                    m_CampDecks[i].SetActive(true);
                    m_CardInfos = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
                }
            }
        }
        // The list gathered in InitCampList replaces the components just found, when one exists
        // for this index.
        if (m_CampCardList != null)
        {
            if (campIndex < m_CampCardList.Length)
            {
                m_CardInfos = m_CampCardList[campIndex].ToArray();
            }
        }
	
        // 비우고	
        if (m_CardInfos != null)
        {
            // Every slot is first emptied and hidden, so cards from a previous troop do not
            // remain.
            for (int i = 0; i < m_CardInfos.Length; ++i)
            {
                if (m_CardInfos[i] == null)
                {
                    continue;
                }

                m_CardInfos[i].Card_Inst = null;
                m_CardInfos[i].InitCardInfo();	
                m_CardInfos[i].gameObject.SetActive(false);
            }

            if (myOldCards != null)
            {
                for (int i = 0; i < myOldCards.Length; ++i)
                {
                    if (myOldCards[i] == null)
                    {
                        continue;
                    }
					        
                    // Deck slot positions are one-based: position 3 fills m_CardInfos[2], and
                    // positions of 0 or less are skipped.
                    int nSlotIndex = myOldCards[i].GetDeckSlotPos(TroopType.Troop_Base, m_SelectTroop) - 1;
                    if(nSlotIndex < 0)
                    {
                        continue; 
                    }
                    if (nSlotIndex < m_CardInfos.Length && m_CardInfos[nSlotIndex] != null)
                    {
                        m_CardInfos[nSlotIndex].gameObject.SetActive(true);
                        m_CardInfos[nSlotIndex].Card_Inst = myOldCards[i];

                    }
                }
            }
        }

        // 전투력                        
        UpdateDeckPowerInfo();                               
    }

    //--------------------------------------------------------------------------
    // 덱 캠프 배치 미리 카드 리스트 만들어두기
    private void InitCampList()
    {
        if (m_CampDecks != null)
        {
            m_CampCardList = new List<NUpdateCardInstInfo>[m_CampDecks.Length];
            for (int i = 0; i < m_CampDecks.Length; ++i)
            {
                NUpdateCardInstInfo[] cards = null;
                // 활성화 상태로 전투력 체크해야됨
                m_CampDecks[i].SetActive(true);
                // GetComponentsInChildren without arguments skips inactive objects, which is why
                // each deck is active here; it is hidden again right after.
                cards = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
                if (cards != null)
                {
                    m_CampCardList[i] = new List<NUpdateCardInstInfo>();
                    for (int j = 0; j < cards.Length; ++j)
                    {
                        m_CampCardList[i].Add(cards[j]);
                    }
                }

                m_CampDecks[i].SetActive(false);
            }
        }
    }

    //------------------------------------------------------------------------------
    public void UpdateDeckPowerInfo()
    {
        int user_total_power = 0;

        // Power is measured for the inventory's selected troop, which OnEnable, OnChange_Troop and
        // OnClick_StartInfiDungeon keep equal to m_SelectTroop.
        NTroopsNo loadedNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        NCardInstance[] myCards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, loadedNo);
        if (myCards != null)
        {
            user_total_power = NCardManager.GetTotalDeckBattleAbility(myCards, null, true, NTeamFlag.User);
        }

        // The comparison index picks both the label color and the difficulty text key; for
        // example, index 2 reads Combat_LevelOfDifficulty_2.
        int compIndex = NUtil.ComparePowerIndex(user_total_power, m_EnemyTotalPower);

        Color tColor = NUtil.PowerColor(compIndex);

        if (m_lbMyDeckTroopPower != null)
        {
            m_lbMyDeckTroopPower.text = NUtil.GetMoneyString(user_total_power.ToString());
            m_lbMyDeckTroopPower.color = tColor;
        }

        if (m_spPowerArrow != null)
        {
            // The arrow sprite is hidden on every call.
            m_spPowerArrow.gameObject.SetActive(false);
        }

		string tRank = NUtil.Localize(string.Format("Combat_LevelOfDifficulty_{0}",compIndex));

        if (m_lbDeckTotalPower != null)
        {
            m_lbDeckTotalPower.color = tColor;

			m_lbDeckTotalPower.text = tRank;
        }
    }
}

/*
 * Sets up and drives the result-screen buttons shown after a stage ends. SetButtonActive picks
 * which navigation buttons appear and what their labels say, based on game mode, win or loss,
 * tutorial state and any pending wave-clear cutscene. It then shows the container and, after a
 * delay, the continue GUI. Click handlers that can interrupt an auto-repeat run go through
 * RepeatCheck, which can defer the action to a yes/no box that later calls the matching Change*
 * method by name. m_CurrentStageIndex and m_CurrentStageData are captured in
 * SetButtonActive(true), so ChangeToNext and ChageToRepeat depend on it having run first.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Scene component exposed through the static sm_Instance, which Start sets and OnDestroy clears.
/// </summary>
public class NGameResultButtonContainer : MonoBehaviour
{ 
    /// <summary>
    /// Stays null until Start runs, so other code that reads it in the same frame as Awake finds no
    /// instance.
    /// </summary>
    public static NGameResultButtonContainer sm_Instance = null;

    /// <summary>
    /// Seconds ContinueGuiSet waits before showing the continue GUI; at 0 or below there is no
    /// yield, so the GUI is shown inside the StartCoroutine call itself.
    /// </summary>
    public float m_ContinueGuiFadeTime = 3.0f;

    /// <summary>
    /// Activated or deactivated to match bShow at the end of every SetButtonActive call, even when
    /// the game manager is missing.
    /// </summary>
    public GameObject m_ButtonContainer;
	/// <summary>
	/// Made visible with empty text only in Adventure mode while the repeat option is on.
	/// </summary>
	public UILabel m_RepeatCounter;
	/// <summary>
	/// Text set by UpdateBtnGui from the current game mode.
	/// </summary>
	public UILabel m_BeforGameMode;
	public UILabel m_LabelToLobby;
	public UILabel m_LabelToNext;
	public UILabel m_LabelToWorld;
	/// <summary>
	/// Repositioned after the mode switch has toggled buttons, so the layout follows the final set
	/// of active buttons.
	/// </summary>
	public UIGrid m_Grid;
    /// <summary>
    /// Shown in Adventure mode only when NGameOption reports GameRepeat.
    /// </summary>
    public GameObject m_RepeatEffect;

    public GameObject m_BtnVisit;
    public GameObject m_BtnPowerUp;
    public GameObject m_BtnRepeat;
    public GameObject m_BtnLobby;
    public GameObject m_BtnNext;
    public GameObject m_BtnWorld;
    public GameObject m_BtnGuild;
    public GameObject m_BtnSurvival;

    /// <summary>
    /// Repositioned after the lobby and event notify objects have been toggled.
    /// </summary>
    public UIGrid m_GridNotify;
    public GameObject m_LobbyNotify;
    public GameObject m_EventNotify;

    public NContinueGui m_ContinueGui = null;

    /// <summary>
    /// Ends up null if no stage index was captured or FindStageData found nothing; ChageToRepeat's
    /// Adventure case then does nothing.
    /// </summary>
    public NStageData m_CurrentStageData = null;        // 재도전 할수있는 스테이지 데이터 정보.

    // 로비로 가기를 클릭했나.?
    private bool m_ClickToLobby = false;

    // 재도전할 스테이지 인덱스.
    private int m_CurrentStageIndex = 0;                // 재도전할 스테이지 인덱스.

    /// <summary>
    /// Empty; registration in sm_Instance happens in Start instead.
    /// </summary>
    public void Awake()
    {
    }

	// Use this for initialization
	void Start () 
    {
        sm_Instance = this;
	}
	
    public void OnDestroy()
    {
        // 올바른 종료과정을 가지지 않고 강제로 끝난경우도 대비.
        sm_Instance = null;
    }

    /// <summary>
    /// With bShow false, only hides the container and the continue GUI. With true, and only while
    /// the game manager exists, it first resets Power-up, Visit, Repeat and Next to hidden, then
    /// re-enables buttons per mode, then hides repeat, world and next again when a wave story will
    /// play. After all that it shows the container and schedules the continue GUI.
    /// </summary>
    public void SetButtonActive(bool bShow)
    {
        if (bShow)
        {
            if (NGameManager.sm_GameManager != null)
            {
                // 실패페널을 보는지 여부.
                bool bLostPanel = false;

                // bLostPanel drives the win/loss choice in most modes: power-up on a loss, repeat
                // or next on a win. Raid recomputes it from boss HP.
                if (!NStageInstance.sm_Instance.ResultGameData.Success)
                {
                    bLostPanel = true;
                }

                // 파워업 / 방문하기 버튼 상태 초기화.
                if (m_BtnPowerUp)
                    m_BtnPowerUp.SetActive(false);

                if (m_BtnVisit)
                    m_BtnVisit.SetActive(false);

                // Repeat and Next are cleared along with Power-up and Visit. Modes whose case does
                // not turn them back on, such as CrystalDungeon, DailyDungeon and DeathTemple, end
                // with both hidden.
                if (m_BtnRepeat)
                    m_BtnRepeat.SetActive(false);

                if (m_BtnNext)
                    m_BtnNext.SetActive(false);

                // Below tutorial index 3 the lobby button is relabelled; nothing here restores the
                // label once the index reaches 3.
                if (NUserInstance.sm_Instance.GetLastTutorialIndex() < 3 && m_LabelToLobby != null)
                {
                    m_LabelToLobby.text = NUtil.Localize("Label_Next");
                }

                // 재도전할 스테이지 인덱스 설정.
                if (m_CurrentStageIndex == 0 && NDataManager.sm_Instance != null &&
                    NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null &&
                    NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                {
                    // Runs only while the index is still 0, so the stage seen at the first show is
                    // kept for the life of this component. For example, if TryStageData has index
                    // 12, index 12 and its data are stored, and ChangeToNext later looks up 13.
                    m_CurrentStageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
                    m_CurrentStageData = NDataManager.sm_Instance.FindStageData(m_CurrentStageIndex);
                }

				// 로비 알림 활성화 선처리.
				if (m_LobbyNotify != null) 
				{
					// The checks run in order and stop once one is true; the achievement-title
					// check also needs NConfigManager.EnableAchieve.
					bool bLoobyNotify = false;

					//카드조합
					if(!bLoobyNotify && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.IsRemainCardNotify)
						bLoobyNotify = true;

					//업적
					if(!bLoobyNotify && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAdvSchoolComplete)
						bLoobyNotify = true;

					//칭호
					if(!bLoobyNotify && NConfigManager.EnableAchieve && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAchieveComplete)
						bLoobyNotify = true;

					m_LobbyNotify.SetActive(bLoobyNotify);
				}

                // 이벤트 입장 알림.
                if (NShopPackageInven.sm_Instance != null && NShopPackageInven.sm_Instance.IsNotify7Day())
                {
                    // Shown only when the shop package inventory exists and IsNotify7Day is true;
                    // hidden in every other case.
                    if (m_EventNotify != null)
                    {
                        m_EventNotify.SetActive(true);
                    }
                }
                else
                {
                    // 이벤트 아이콘을 사용하지 않은경우.
                    if (m_EventNotify != null)
                    {
                        m_EventNotify.SetActive(false);
                    }
                }

                if (m_GridNotify)
                    m_GridNotify.Reposition();

                // Modes without a case here keep only the reset state from above plus whatever
                // label text they already had.
                switch (NGameManager.sm_GameManager.GetGameMode())
                {
                    // 모험 QA 추가 강제 튜터리얼
                    case NGameMode.Adventure:
                        bool bIsTutorial = false;

                        if (NUserInstance.sm_Instance != null)
                        {
                            bIsTutorial = NUserInstance.sm_Instance.IsForceTutorial();
                        }

                        // IsTutorial ends up true only when the forced tutorial is off. It gates
                        // Power-up, Repeat, Next and World in this case, so a forced tutorial
                        // hides all four.
                        bool IsTutorial = true;

                        // 옵션이 강제 튜터리얼인 경우 재도전/다음스테이지 비활성화.
                        if (bIsTutorial)
                        {
                            IsTutorial = false;
                        }

                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel && IsTutorial);

                        if (m_BtnRepeat != null)
                            m_BtnRepeat.SetActive(IsTutorial);

                        if (m_BtnNext != null)
                        {
                            // Next needs a win and no forced tutorial, and is then hidden anyway
                            // for an epic stage. A won, non-forced, non-epic stage shows it.
                            bool IsShowNext = !bLostPanel && IsTutorial;

                            if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null && NStageInstance.sm_Instance.TryGameData.TryStageData.CheckEpic())
                            {
                                IsShowNext = false;
                            }


                            // 강제 튜터리얼이 아닌경우.
                            m_BtnNext.SetActive(IsShowNext);
                        }

                        if (m_BtnWorld != null)
                            m_BtnWorld.SetActive(IsTutorial);

                        // Without an NGameOption instance, auto repeat is treated as off.
                        bool isAutoRepeat = NGameOption.sm_Instance != null ? NGameOption.sm_Instance.GameRepeat : false;

                        if(m_RepeatEffect != null)
                            m_RepeatEffect.SetActive(isAutoRepeat);

                        if (m_RepeatCounter != null)
                        {
                            m_RepeatCounter.gameObject.SetActive(isAutoRepeat);
                            m_RepeatCounter.text = string.Empty;
                        }

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_World");
                        }

                        break;
                    // Only the label changes here; Repeat and Next stay hidden from the reset
                    // above.
                    case NGameMode.CrystalDungeon:
                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_World");
                        }
                        break;
                    // 승부처 미션 팝업창.
                    case NGameMode.Challenge:
                        // Challenge shows Power-up after a loss and Repeat after a win, and Visit
                        // in both cases.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_BtnRepeat)
                        {
                            m_BtnRepeat.SetActive(!bLostPanel);
                        }

                        if (m_BtnVisit)
                        {
                            m_BtnVisit.SetActive(true);
                        }

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_Challenge");
                        }

                        break;
                    case NGameMode.PvPFriend:
                        // Same as Challenge, except World is explicitly hidden.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_BtnRepeat)
                        {
                            m_BtnRepeat.SetActive(!bLostPanel);
                        }

                        if (m_BtnWorld != null)
                        {
                            m_BtnWorld.SetActive(false);
                        }

                        if (m_BtnVisit)
                        {
                            m_BtnVisit.SetActive(true);
                        }

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_Friend");
                        }
                        break;
                    // 무한의 탑 미션팝업창.
                    case NGameMode.Dragon:
                    // Dragon and Infinity share this branch. Next shows after a win only if stage
                    // index + 1 exists; for example, after stage 40 a missing stage 41 hides Next.
                    case NGameMode.Infinity:
                        // QA 버튼활성처리.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_BtnNext)
                        {
                            m_BtnNext.SetActive(!bLostPanel);

                            // 다음 무한탑 스테이지가 없을때 다음 버튼 비활성.
                            NStageData NextData = NDataManager.sm_Instance.FindStageData(NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex + 1);
                            if (NextData == null)
                            {
                                m_BtnNext.SetActive(false);
                            }
                        }

                        if (m_LabelToNext)
                        {
                            m_LabelToNext.text = NUtil.Localize("Label_Next_Floor");
                        }

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_Exit");
                        }

                        break;
                    case NGameMode.Raid:            //레이드의 경우, 보스의 체력이 0이 아닐 때만 다음스테이지.
                        // Raid ignores Success: while the boss has HP left (e.g. 1 or more),
                        // Power-up and Repeat both show. At 0 HP both hide.
                        if (NStageInstance.sm_Instance.ResultGameData.Raid_BossHp > 0)
                            bLostPanel = true;
                        else
                            bLostPanel = false;

                        // QA 버튼활성처리.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_BtnRepeat)
                        {
                            m_BtnRepeat.SetActive(bLostPanel);
                        }

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_Raid");
                        }
                        break;
                    case NGameMode.DailyDungeon:
                        // QA 버튼활성처리.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_Day");
                        }
                        break;
                    case NGameMode.DeathTemple:
                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_DeathTemple");
                        }
                        break;
                    case NGameMode.RoadTrial:
                        // QA 버튼활성처리.
                        if (m_BtnPowerUp)
                            m_BtnPowerUp.SetActive(bLostPanel);

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_RoadTrial");
                        }
                        break;
                    //스토리는 445_스토리 던전_로비로 버튼 삭제
                    case NGameMode.Story:
                        // Story hides the lobby button and always shows World; this is the only
                        // case that touches m_BtnLobby.
                        if (m_BtnLobby != null)
                            m_BtnLobby.SetActive(false);

                        if (m_BtnWorld != null)
                            m_BtnWorld.SetActive(true);

                        if (m_LabelToWorld != null)
                        {
                            m_LabelToWorld.text = NUtil.Localize("Label_InGame_To_Story");
                        }
                        break;
                }

                if (m_Grid)
                    m_Grid.Reposition();

                // Runs after the switch so m_BeforGameMode matches the current mode.
                UpdateBtnGui();

                if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                {
                    // A wave-clear cutscene counts as a pending story. In Adventure and Story,
                    // that holds only when TryGameData.m_ShowStory is set; in other modes the
                    // cutscene alone is enough.
                    bool bWaveStory = false;

                    if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_WaveClearCutScene != null)
                    {
                        bWaveStory = true;

                        if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Adventure ||
                            NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Story)
                        {
                            if (NStageInstance.sm_Instance != null)
                                bWaveStory = NStageInstance.sm_Instance.TryGameData.m_ShowStory;
                        }
                    }

                    // From post-game state on, and outside Story mode, a pending story hides
                    // Repeat, World and Next. Only buttons that are already active are touched, so
                    // none hidden earlier get re-shown.
                    if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.GetGameState() >= NGameState.NGameState_PostGame &&
                        NGameManager.sm_GameManager.GetGameMode() != NGameMode.Story)
                    {
                        if (m_BtnRepeat && m_BtnRepeat.activeSelf)
                        {
                            //submiss #3650 반복 hide
                            m_BtnRepeat.SetActive(!bWaveStory);
                        }
                        if (m_BtnWorld != null && m_BtnWorld.activeSelf)
                        {
                            m_BtnWorld.SetActive(!bWaveStory);
                        }

                        if (m_BtnNext != null && m_BtnNext.activeSelf)
                        {
                            m_BtnNext.SetActive(!bWaveStory);
                        }
                    }
                }
            }
        }

        // Reward Button Container 
        if( m_ButtonContainer != null )
            m_ButtonContainer.SetActive( bShow );

        // On hide the continue GUI is turned off at once; on show it is turned on after
        // m_ContinueGuiFadeTime through ContinueGuiSet.
        if (m_ContinueGui != null)
        {
            if (!bShow)
            {
                m_ContinueGui.SetGui(false);
            }
            else
            {
                StartCoroutine(ContinueGuiSet());
            }
        }
    }

    /// <summary>
    /// Re-checks m_ContinueGui after the wait, since the reference may have been cleared while
    /// waiting.
    /// </summary>
    private IEnumerator ContinueGuiSet()
    {

        if (m_ContinueGuiFadeTime > 0f)
        {
            yield return new WaitForSeconds(m_ContinueGuiFadeTime);

        }

        if (m_ContinueGui != null)
        {
            m_ContinueGui.SetGui(true);
        }
    }

    /// <summary>
    /// CrystalDungeon and Story have no case here, so m_BeforGameMode keeps its earlier text in
    /// those modes. Infinity and Dragon share the tower label.
    /// </summary>
    public void UpdateBtnGui()
    {
        if (NGameManager.sm_GameManager != null)
        {
            switch (NGameManager.sm_GameManager.GetGameMode())
            {
                case NGameMode.Adventure:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_World");
                    }
                    break;
                case NGameMode.Challenge:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Challenge");
                    }
                    break;
                case NGameMode.PvPFriend:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Friend");
                    }
                    break;
                case NGameMode.Infinity:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Tower");
                    }
                    break;
                case NGameMode.Dragon:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Tower");
                    }
                    break;
                case NGameMode.Raid:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Raid");
                    }
                    break;
                case NGameMode.DailyDungeon:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_Day");
                    }
                    break;
                case NGameMode.DeathTemple:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_DeathTemple");
                    }
                    break;
                case NGameMode.RoadTrial:
                    if (m_BeforGameMode != null)
                    {
                        m_BeforGameMode.text = NUtil.Localize("Label_InGame_To_RoadTrial");
                    }
                    break;
            }
        }
    }


    public void OpenRepeat()
    {
    
    }


    /// <summary>
    /// This and the next few scene handlers skip RepeatCheck and do not call StopRepeatGame; they
    /// only ask the game manager for a scene change when it exists.
    /// </summary>
    public void OnClick_ChangeToGuild()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Guild);
        }
    }

    public void OnClick_ChangeToSurvival()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Survival);
        }
    }

    public void OnClick_ChangeToRoadTrial()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_RoadTrial);
        }
    }

    public void OnClick_ChangeToInvade()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Invade);
        }
    }


    public void OnClick_ChangeToDailyDungeon()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Daily);
        }
    }

    /// <summary>
    /// m_ClickToLobby blocks repeat clicks, but it is set only after RepeatCheck passes. If the
    /// yes/no box opens instead, its callback targets ChangeToLobby, not this handler, so the flag
    /// stays unset on that path.
    /// </summary>
    public void OnClick_ChangeToLobby()
    {
        if (m_ClickToLobby) return;

        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChangeToLobby") == false)
        {
            return;
        }

        if (NPopupManager.sm_Instance != null)
            NPopupManager.sm_Instance.RemovePopInfo("bundle/gui/lobby/NBattleSelectDlgPrefab.prefab", NSceneStage.SceneStage_Lobby);

        m_ClickToLobby = true;

        ChangeToLobby();
    }

    /// <summary>
    /// Stops any auto-repeat run first. Only past post-game state (strictly greater) does a pending
    /// wave-clear cutscene take over from the lobby change; at post-game or earlier it goes
    /// straight to the lobby.
    /// </summary>
    public void ChangeToLobby()
    {
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }

        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState > NGameState.NGameState_PostGame)
        {
            if (NGameManager.sm_GameManager.ExistWaveClearCutScene == true)
            {
                NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_WaveClearCutScene);
            }
            else
            {
                NGameManager.sm_GameManager.ChangeToLobby();
            }

            return;
        }

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeToLobby();
        }
    }

    /// <summary>
    /// Goes through RepeatCheck with the name ChangeToAdventrueWorld, which the yes/no box calls
    /// back if the user confirms.
    /// </summary>
    public void OnClick_AdventrueWorld()
    {
        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChangeToAdventrueWorld") == false)
        {
            return;
        }

        ChangeToAdventrueWorld();
    }

    /// <summary>
    /// In Story mode with a wave-clear cutscene, that cutscene state is entered instead of leaving.
    /// Otherwise the current scene stage reported by the game manager is re-entered.
    /// </summary>
    public void ChangeToAdventrueWorld()
    {
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }


        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.GetGameMode() == NGameMode.Story &&
            NGameManager.sm_GameManager.ExistWaveClearCutScene == true)
        {
            NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_WaveClearCutScene);
        }
        else
        {
            if (NGameManager.sm_GameManager != null)
            {
                NGameManager.sm_GameManager.ChangeSceneNotify(NGameManager.sm_GameManager.GetSceneStage());
            }
        }
    }


    /// <summary>
    /// Same RepeatCheck flow as the other handlers, with ChangeBeforMode as the deferred target.
    /// </summary>
    public void OnClick_BeforeMode()
    {
        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChangeBeforMode") == false)
        {
            return;
        }

        ChangeBeforMode();
    }

    /// <summary>
    /// Stops any repeat run, then re-enters the game manager's current scene stage, with no
    /// cutscene check.
    /// </summary>
    public void ChangeBeforMode()
    {
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify(NGameManager.sm_GameManager.GetSceneStage());
        }
    }

    /// <summary>
    /// Goes straight to the Raid scene, with no repeat check.
    /// </summary>
    public void OnClick_Raid()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeSceneNotify( NSceneStage.SceneStage_Raid );
        }
    }

    /// <summary>
    /// Records the lobby as the current stage and pushes it on the session's stage stack before
    /// moving to the Hero scene. This runs only when both the game manager and the session exist.
    /// </summary>
    public void OnClick_Hero()
    {
        if (NGameManager.sm_GameManager != null && NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Lobby;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);

            NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
        }
    }

    /// <summary>
    /// Deferred target name is ChangeToNext, used if the repeat stop option is not met and the user
    /// confirms.
    /// </summary>
    public void OnClick_NextStage()
    {
        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChangeToNext") == false)
        {
            return;
        }

        ChangeToNext();
    }


    /// <summary>
    /// A pending wave-clear cutscene takes priority over every mode below. The next stage is always
    /// m_CurrentStageIndex + 1 from the captured index, not from the current TryStageData.
    /// </summary>
    public void ChangeToNext()
    {
        // 반복 예약중이던 게임이라면,정지.
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }

        if (NGameManager.sm_GameManager == null)
        {
            UnityEngine.Debug.Log("NPanelRewardGui::OnClick_NextStage::NGameManager.sm_GameManager is null.");

            return;
        }

        // 연출 설정.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.ExistWaveClearCutScene == true)
        {
            NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_WaveClearCutScene);

            return;
        }

        switch (NGameManager.sm_GameManager.GetGameMode())
        {
            case NGameMode.Adventure:
            case NGameMode.CrystalDungeon:
                NStageData NextData = null;
                // Example: with index 12, stage 13 is looked up; if it is missing, or the user is
                // below QA and stage 13's world is locked or has no world data, the "no next
                // stage" message is shown.
                NextData = NDataManager.sm_Instance.FindStageData(m_CurrentStageIndex + 1);

                if (NextData != null)
                {
                    // Users below QA cannot go into a locked world or one with no world
                    // data. Either case ends in the "no next stage" message.
                    if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_UserType < UserType.QA)
                    {
                        NWorldData nNextWorld = NDataManager.sm_Instance.FindWorldDataMap((int)NextData.m_World);

                        if (nNextWorld != null && nNextWorld.m_LockWorkd)
                        {
                            NextData = null;
                        }
                        if (nNextWorld == null)
                        {
                            NextData = null;
                        }
                    }
                }

                if (NextData != null)
                {
                    // 설정후 다음맵으로 이동.
                    NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)NextData.m_LevelOfDifficulty;
                    NUserInstance.sm_Instance.LastChapter = (int)NextData.m_Chapter;
                    NUserInstance.sm_Instance.LastAdvWorld = (int)NextData.m_World;

                    NStageInstance.sm_Instance.TryGameData.TryStageData = NextData;

                    // The start dialog also needs NConstants to exist; without it the progress
                    // above is updated but no dialog opens.
                    if (NManagerBase.sm_BaseInstance != null && NConstants.sm_Instance != null)
                    {
                        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                    }
                }
                else
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0004"), null);
                }

                break;
            // Invade delegates to the game manager's ChangeToNext with true.
            case NGameMode.Invade:
                NGameManager.sm_GameManager.ChangeToNext(true);
                break;
            case NGameMode.Raid:
            case NGameMode.DailyDungeon:
            case NGameMode.DeathTemple:
            case NGameMode.RoadTrial:
                // These modes return to the previous stage through the game manager instead of
                // starting a next stage.
                NGameManager.sm_GameManager.ChangePreStage();
                break;
            case NGameMode.Infinity:
                //무한의탑
            case NGameMode.Dragon:
                // With no TryGameData or infinite inventory, nothing happens for these modes.
                if (NStageInstance.sm_Instance.TryGameData != null && NInfiniteInven.sm_Instance)
                {
                    // 다음무한의탑 스테이지 데이터 설정.
                    NStageData nStageData = NDataManager.sm_Instance.FindStageData(m_CurrentStageIndex + 1);
                    if (nStageData != null)
                    {
                        // 보스사이드는 다음 무한의 탑으로 이동.
                        NStageInstance.sm_Instance.TryGameData.TryStageData = nStageData;

                        // 게임시작 팝업 준비.
                        NStartInfiGameDlg.sm_TryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                        NStartInfiGameDlg.sm_IsAngelTower = NConfigManager.LastTower;
                        NStartInfiGameDlg.sm_Floor = NInfiniteInven.sm_Instance.LastTryFloor + 1;

                        // 게임시작 팝업 오픈.
                        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/Infinite/NStartInfiGameDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                    }
                    else
                    {
                        // 무한에서만 else 가된다.
                        // 다음 무한의 탑으로 이동.
                        NGameManager.sm_GameManager.ChangePreStage();
                    }
                }
                break;
            default:
                NGameManager.sm_GameManager.ChangePreStage();
                break;
        }
    }

    /// <summary>
    /// Deferred target name is ChageToRepeat, spelled as the method is.
    /// </summary>
    public void OnClick_Repeat()
    {
        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChageToRepeat") == false)
        {
            return;
        }

        ChageToRepeat();
    }

    /// <summary>
    /// Restarts the same content per mode; Infinity, like any mode without a case, does nothing
    /// here.
    /// </summary>
    public void ChageToRepeat()
    {
        // 반복 예약중이던 게임이라면,정지.
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }


        if (NGameManager.sm_GameManager == null)
        {
            return;
        }


        switch (NGameManager.sm_GameManager.GetGameMode())
        {
            case NGameMode.Adventure:
                // Replays m_CurrentStageData captured at the first show, restoring it into
                // TryStageData before the start dialog opens.
                if (NManagerBase.sm_BaseInstance != null && m_CurrentStageData != null)
                {
                    NStageInstance.sm_Instance.TryGameData.TryStageData = m_CurrentStageData;

                    NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                }
                break;
            case NGameMode.Raid:
                // The ready dialog reads these static title and troop names, so they are set
                // before it is pushed.
                NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Raid_Ready");
                NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Raid");
                NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                break;
            case NGameMode.Challenge:
                if (NChallengeInven.sm_Instance != null)
                {
                    // Outside a season no game starts. Server time is used when a session exists,
                    // otherwise local time. A season start still ahead of that time gives the
                    // fixed 23:00~24:00 settlement message; otherwise a general closed message is
                    // shown.
                    if (NChallengeInven.sm_Instance.m_PvpInfo.IsSeason == false)
                    {
                        System.DateTime serverDateTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                        System.DateTime seasonBeginTime = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonStartTime;
						string msg = string.Empty;
						if(seasonBeginTime > serverDateTime)
						{
							msg = string.Format("{0}\n 23:00 ~ 24:00 \n{1}", NUtil.Localize("TagChallengeCalculateSeason"), NUtil.Localize("Sys_Msg_ReferenceNoticePlz"));
						}
						else
	                        msg = string.Format("{0}\n{1}", NUtil.Localize("Message_Challenge_0004"), NUtil.Localize("Sys_Msg_ReferenceNoticePlz"));

                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), msg, null);

                        return;
                    }

                    // In season, a new PvP game request is sent straight away.
                    NStageInstance.sm_Instance.SendStartPvpGame();
                }
                break;
			case NGameMode.PvPFriend:
				NStageInstance.sm_Instance.SendStartPvpGameWithFriend();
				break;
            case NGameMode.Dragon:
                if (NStageInstance.sm_Instance.TryGameData != null && NInfiniteInven.sm_Instance)
                {
                    // 다음보스스테이지 데이터 준비.
                    NStartInfiGameDlg.sm_TryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

                    // 게임시작 팝업 준비.
                    NStartInfiGameDlg.sm_IsAngelTower = NConfigManager.LastTower;
                    // Repeat keeps the same floor (LastTryFloor), unlike ChangeToNext, which adds
                    // 1.
                    NStartInfiGameDlg.sm_Floor = NInfiniteInven.sm_Instance.LastTryFloor;

                    // 게임시작 팝업 오픈.
                    NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/Infinite/NStartInfiGameDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the grow-strong dialog with no repeat check or repeat stop.
    /// </summary>
    public void Onclick_GrowStrong()
    {
        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/growstrong/NPanelGrowStrongGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

    /// <summary>
    /// Deferred target name is ChangeToVisit.
    /// </summary>
    public void Onclick_Visit()
    {
        NGameMode m = NGameMode.None;

        if (NGameManager.sm_GameManager != null)
        {
            m = NGameManager.sm_GameManager.GetGameMode();
        }

        if (RepeatCheck(m, "ChangeToVisit") == false)
        {
            return;
        }

        ChangeToVisit();
    }

    /// <summary>
    /// Callback target for RepeatCheck. It dereferences NGameManager without a null check. Only
    /// Challenge and PvPFriend start a visit.
    /// </summary>
    public void ChangeToVisit()
    {
        // 반복 예약중이던 게임이라면,정지.
        if (NRepeatGameInven.sm_Instance != null)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }

        switch (NGameManager.sm_GameManager.GetGameMode())
        {
            case NGameMode.Challenge:
                if (NChallengeInven.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo != null)
                {
                    if (NSession.sm_Session != null)
                    {
                        // An enemy with m_Seq 0 is treated as a bot and cannot be visited; the
                        // message is shown and nothing else happens.
                        if (NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq == 0)
                        {
                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_VISIT_BOT_CANT_VISIT"), null);
                            return;
                        }

                        // Challenge is pushed on the session stage stack before the visit starts.
                        // The visit coroutine runs on the session object, so it is tied to that
                        // object's lifetime rather than this panel's.
                        NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Challenge;

                        NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq,
                                                                                             NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName,
                                                                                             TroopType.Troop_Pvp));
                    }
                }
                break;
            case NGameMode.PvPFriend:
                if (NChallengeInven.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo != null)
                {
                    if (NSession.sm_Session != null)
                    {
                        if (NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq == 0)
                        {
                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_VISIT_BOT_CANT_VISIT"), null);
                            return;
                        }

                        // Same as the Challenge visit, except Friend is the stage pushed for the
                        // return.
                        NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Friend;

                        NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq,
                                                                                             NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName,
                                                                                             TroopType.Troop_Pvp));
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Starts another PvP game directly, with no season check and no repeat stop.
    /// </summary>
    public void EndChallengeContinue_Repeat()
    {
        NStageInstance.sm_Instance.SendStartPvpGame();
    }

    /// <summary>
    /// Returns true when no auto-repeat run is active for the mode. Otherwise it returns
    /// IsStopOptionSatisfaction, and when that is false it also opens a yes/no box whose callback
    /// calls callMethed on this object by name. Example: in an Adventure repeat run with the stop
    /// option unmet, OnClick_NextStage gets false and returns, and confirming then runs
    /// ChangeToNext.
    /// </summary>
    public bool RepeatCheck(NGameMode mode, string callMethed)
    {
        // 마지막 몬스터를 처리하느라 게임진행상태는 진행중일수도있다.
        if (NRepeatGameInven.sm_Instance != null && NRepeatGameInven.sm_Instance.IsRepeatGame(mode))
        {
            // 옵션 설정에 부합하는지.
            bool isRepeatStopOption = NRepeatGameInven.sm_Instance.IsStopOptionSatisfaction;

            // 옵션에 부합하지 않으면.
            if(isRepeatStopOption == false)
                NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Adventure_OffContinue"), new NEventDelegate(this, callMethed), null);

            return isRepeatStopOption;
        }

        return true;
    }



}

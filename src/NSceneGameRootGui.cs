/*
 * Runs the in-battle HUD for a stage. Start fills the stage title according to the game mode,
 * sizes the wave progress bar and its point markers, and decides which toggle and debug buttons
 * stay visible. Each frame, Update moves the progress bar toward the current wave ratio and counts
 * down the ultimate-skip button timer. Other game code calls the remaining methods to show or fade
 * HUD groups, attach a boss gauge, swap step GUIs, open the pause dialog and fly drop icons into a
 * grid. Awake sets the static sm_Instance and OnDestroy clears it. Start must run before Update,
 * because Update reads the Invade wave count that Start stores in m_MaxWaveIdx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single HUD root for a battle scene. Awake, Start and OnDestroy call the NSceneRootGuiBase
/// versions first and then add their own work.
/// </summary>
public class NSceneGameRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Assigned in Awake and reset to null in OnDestroy. If two roots exist, the one that ran Awake
    /// last is the one stored here. IsValid only tests this reference.
    /// </summary>
    public static NSceneGameRootGui sm_Instance = null;
    public static bool IsValid() { return sm_Instance != null; }
    public GameObject m_GameGuiGroup;
    public GameObject m_GameGuiGroupRight;
    public GameObject m_GameDragTacticalGroup;
    public GameObject m_GameStepGroup;
    public UISprite m_BackBtn;
    /// <summary>
    /// Start sets the value to 0, and Update then raises it toward a 0..1 wave ratio. Start also
    /// uses this widget's width to space the point markers.
    /// </summary>
    public UISlider m_GameProgress;  // 웨이브 진행도 
    public GameObject m_objTime;
    /// <summary>
    /// One marker per wave. Start hides every marker, then shows the first totalWaveCount markers,
    /// but only when that count fits in the array.
    /// </summary>
    public GameObject[] m_GameProgressPoint;
    public UIGrid m_GameProgressGrid;
    public UILabel m_StageName;
    public GameObject m_DeckInfoFrame;
    public GameObject m_TacticalFrame;
    /// <summary>
    /// These flags hold the last visibility that ShowDeckInfo and ShowTactical were asked for.
    /// Those methods return early when the request matches the flag, so a repeated call does not
    /// restart the fade. Both flags start false, so a first call with false does nothing.
    /// </summary>
    bool m_ShowDeckInfoFrame = false;
    bool m_ShowTacticalFrame = false;

    public GameObject m_BtnAccObj;          // 배속
    public GameObject m_BtnAutoObj;         // 패시브
    public GameObject m_BtnPauseObj;        // 중지
    public GameObject m_BtnChatObj;         // 채팅창
    public GameObject m_BtnClearObj;        // 웨이브 클리어
    public GameObject m_BtnAbilityObj;      // 어빌리티
    public GameObject m_BtnUltiSkipObj;     // 궁극기 배속
    public UISprite m_SpriteAcc;            // 배속토글버튼
    public UISprite m_SpriteAutoSkill;      // 패시브 토글 버튼
    public GameObject m_BtnRepeat;          // 아드벤쳐
    public UILabel m_lbContinueCount;       //아드벤쳐.


    public NDeckInfoGui[] m_DeckInfoGuiList;

    public UIGrid m_GridDeckInfo;

    /// <summary>
    /// Uniform target scales used by ZoomDeckInfo. The selected deck slot grows to m_ZoomInScale
    /// and every other slot goes to m_ZoomOutScale.
    /// </summary>
    public float m_ZoomInScale;
    public float m_ZoomOutScale;

    public GameObject m_GamePauseDlgPrefab;
    public GameObject m_SkillPresentDlgPrefab;
    /// <summary>
    /// Guard against repeated pause clicks. While the coroutine is still waiting, further clicks
    /// start nothing. The coroutine clears the flag after it pushes the dialog.
    /// </summary>
    protected bool m_OpenProcGamePauseDlg = false;

    /// <summary>
    /// Starts true. ShowDeckInfo and ShowTactical reactivate an inactive frame only while this flag
    /// is true.
    /// </summary>
    private bool m_ShowGameGui = true;

    public bool ShowGameGui => m_ShowGameGui;

    public UIToggle m_TgTactical;
    public UILabel m_lbTime;            // 웨이브 공격 시간 표시

    public GameObject m_DropIconPrefab;
    public string[] m_DropIconNameList;
    public UIGrid m_Grid_DropIcon;

    public GameObject m_TacticalToolTipPos;

    /// <summary>
    /// Set by CreateBossVitalGauge and destroyed and cleared by ClaerBossVitalGaugeObj.
    /// IsBossVitalGauge reports whether it is non-null.
    /// </summary>
    protected NVitalGauge m_BossVitalGauge = null;

    /// <summary>
    /// Countdown in seconds for hiding the ultimate-skip button, set through
    /// SetBtnUltiSkipObjOffTime. A value of 0 means no countdown is running.
    /// </summary>
    private float m_UltiSkipObjOffTime = 0f;
    /// <summary>
    /// Last shown state requested for the ultimate-skip button. ShowBtnUltiSkipObj starts a fade
    /// only when a request differs from this value.
    /// </summary>
    bool m_bUltSKip = false;

    // 웨이브 비율 출력 기준
    int m_MaxWaveIdx = 0;

    /// <summary>
    /// World positions of spawn spot 0 and of spawn spot number totalWaveCount, recorded in Start.
    /// They stay at zero when those spots are not present.
    /// </summary>
    private Vector3 m_StageBegin = Vector3.zero;
    private Vector3 m_StageEnd = Vector3.zero;

    public bool IsBossVitalGauge()
    {
        if (m_BossVitalGauge != null)
            return true;
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        // Registered after base.Awake, so other objects can reach this root from their own Start.
        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();


        // Without a game manager the mode stays None, and the title falls through to the default
        // branch.
        NGameMode gameMode = NGameMode.None;
        if (NGameManager.sm_GameManager != null)
        {
            gameMode = NGameManager.sm_GameManager.GetGameMode();
        }

        switch (gameMode)
        {
            case NGameMode.DeathTemple:
                {
                    if (m_StageName != null)
                    {
                        m_StageName.text = NUtil.Localize("Label_BattleMenu_Temple");
                    }
                }
                break;
            case NGameMode.RoadTrial:       //로드 트라이얼
                {
                    if (m_StageName != null)
                    {
                        // The title shows the next stage to clear. For example, a stageClearIndex
                        // of 4 gives "<label>-5". The number falls back to 1 when the inventory or
                        // its info is missing.
                        int stageIndex = 1;
                        if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null)
                        {
                            stageIndex = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1;
                        }
                        m_StageName.text = string.Format("{0}-{1}", NUtil.Localize("Label_InGame_To_RoadTrial"), stageIndex);
                    }
                }
                break;
            case NGameMode.Invade:
                {
                    if (m_StageName != null)
                    {
                        // The title is built from the last nickname in the current invade info. It
                        // stays empty when there is no info.
                        string userName = string.Empty;
                        if (NInvadeInven.sm_Instance != null)
                        {
                            NInvadeInfoInstance invadeInfo = NInvadeInven.sm_Instance.FindInvadeInfo();
                            if (invadeInfo != null)
                            {
                                userName = invadeInfo.m_Last_Nick_name;
                            }
                        }
                        m_StageName.text = string.Format(NUtil.Localize("Format_Invade_InGame"), userName);
                    }
                }
                break;
            case NGameMode.DailyDungeon:
                {
                    if (m_StageName != null)
                    {
                        System.DayOfWeek day = System.DayOfWeek.Monday;
                        // The stage offset from START_STAGE_INDEX, divided by 4, picks the
                        // weekday, so four stage indices share a day. For example, offset 9 gives
                        // 9/4 = 2, which is Wednesday. Any result outside 0..6 leaves Monday.
                        switch (((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex - NConstantsCS.DailyDungeon.START_STAGE_INDEX) / 4)
                        {
                            case 0: day = System.DayOfWeek.Monday; break;
                            case 1: day = System.DayOfWeek.Tuesday; break;
                            case 2: day = System.DayOfWeek.Wednesday; break;
                            case 3: day = System.DayOfWeek.Thursday; break;
                            case 4: day = System.DayOfWeek.Friday; break;
                            case 5: day = System.DayOfWeek.Saturday; break;
                            case 6: day = System.DayOfWeek.Sunday; break;
                        }
                        // Epic reuses the Hard key. Every other difficulty uses its enum name,
                        // giving keys of the form Label_Difficulty_<name>_Color.
                        string dif = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty.ToString();
                        if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic)
                            dif = "Hard";
                        string levelString = NUtil.Localize(string.Format( "Label_Difficulty_{0}_Color", dif));

                        // The localized Chapter<DayName> text and the colored difficulty text are
                        // joined with a hyphen.
                        m_StageName.text = string.Format("{0}-{1}", NUtil.Localize(string.Format("Chapter{0}", day.ToString())), levelString);
                    }
                }
                break;
            case NGameMode.Infinity:
                {
                    // 무한의 탑 이름 출력
                    if (m_StageName != null)
                    {
                        // The stage's m_Slot fills the floor number in the localized format. The
                        // Dragon branch below does the same with its own format key.
                        m_StageName.text = string.Format(NUtil.Localize("Fomat_Infi_AngelTower_Floor"), NStageInstance.sm_Instance.TryGameData.TryStageData.m_Slot);
                    }
                }
                break;
            case NGameMode.Dragon:
                {
                    // 레이드 이름 출력
                    if (m_StageName != null)
                    {
                        m_StageName.text = string.Format(NUtil.Localize("Fomat_Infi_DragonTower_Floor"), NStageInstance.sm_Instance.TryGameData.TryStageData.m_Slot);
                    }
                }
                break;
            default:
                {
                    // Uses the stage data's own name, or an empty title when the stage chain is
                    // not available.
                    string stageName = string.Empty;
                    if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null
                        && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                    {
                        stageName = NStageInstance.sm_Instance.TryGameData.TryStageData.GetStageName();
                    }

                    if (m_StageName != null)
                    {
                        m_StageName.text = stageName;
                    }
                }
                break;

        }

        // 게이지 초기화
        if (m_GameProgress != null)
        {
            // Normally one point per spawn wave. Invade mode replaces this with a fixed 3 and also
            // stores it in m_MaxWaveIdx, because Update divides by that value in Invade mode.
            int totalWaveCount = 0;
            if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null
                && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
            {
                totalWaveCount = NStageInstance.sm_Instance.TryGameData.TryStageData.m_SpawnWaveTroopList.Count;

                if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Invade)
                {
                    m_MaxWaveIdx = 3;
                    totalWaveCount = m_MaxWaveIdx;
                }
            }
            // The bar starts empty, and Update fills it over time.
            m_GameProgress.value = 0f;

            if (m_GameProgressPoint != null)
            {
                int i = 0;
                for (i = 0; i < m_GameProgressPoint.Length; i++)
                {
                    m_GameProgressPoint[i].SetActive(false);
                }

                // If there are more waves than markers, for example 5 waves and 4 markers, every
                // marker stays hidden.
                if (totalWaveCount <= m_GameProgressPoint.Length)
                {
                    for (i = 0; i < totalWaveCount; i++)
                    {
                        m_GameProgressPoint[i].SetActive(true);
                    }
                }
            }


            if (m_GameProgressGrid != null)
            {
                UIWidget progressWidget = m_GameProgress.GetComponent<UIWidget>();
                if (progressWidget != null)
                {
                    Bounds boundSize = progressWidget.CalculateBounds();
                    if (boundSize.size.x > 0f)
                    {
                        int cellWidth = 0;
                        if (totalWaveCount > 0)
                        {
                            // The bar width minus a 24 px margin is split evenly over the waves.
                            // For example, a width of 424 gives 400 / 5 waves = 80 px per cell.
                            // The subtraction result is cast to int before the integer division.
                            // With zero waves the width stays 0.
                            cellWidth = (int)(boundSize.size.x - 24f) / totalWaveCount;
                        }

                        m_GameProgressGrid.cellWidth = cellWidth;
                        m_GameProgressGrid.Reposition();
                    }
                }
            }


            // The end position needs a spawn spot at index totalWaveCount. For example, 3 waves
            // need at least 4 spots. The Unity object test on that spot also rejects a destroyed
            // spot.
            if (totalWaveCount > 0 && NDeckManager.sm_Instance != null &&
                NDeckManager.sm_Instance.m_SpawnSpotList != null && NDeckManager.sm_Instance.m_SpawnSpotList.Length > 0 &&
                NDeckManager.sm_Instance.m_SpawnSpotList[0] != null)
            {
                m_StageBegin = NDeckManager.sm_Instance.m_SpawnSpotList[0].transform.position;

                if (NDeckManager.sm_Instance.m_SpawnSpotList.Length > totalWaveCount
                    && NDeckManager.sm_Instance.m_SpawnSpotList[totalWaveCount])
                {
                    m_StageEnd = NDeckManager.sm_Instance.m_SpawnSpotList[totalWaveCount].transform.position;
                }
            }
        }

        if (m_Grid_DropIcon != null)
        {
            // Removes any icons left under the drop grid, because SpawnDropGuiCo adds a child to
            // it for every drop.
            NGUITools.DestroyChildren(m_Grid_DropIcon.transform);
        }

        // The speed and auto-skill sprites are synced from the options only when the try state is
        // the game state.
        if (NStageInstance.sm_Instance != null &&
            NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_Game)
        {
            UpdateAccToggle();
            UpdateAutoToggle();
        }

        if (m_BtnClearObj != null)
        {
            // Only a button that is active in the prefab is re-checked here. A button that starts
            // inactive stays hidden, even in the editor.
            if (m_BtnClearObj.activeSelf == true)
            {
                if (Application.isEditor == true)  //웨이브 강제 클리어는 에디터에서만 on
                {
                    m_BtnClearObj.SetActive(true);
                }
                else
                {
                    m_BtnClearObj.SetActive(false);
                }
            }
        }

        if (m_BtnAbilityObj != null)
        {
            // Uses the same rule as the clear button: the user-type check is reached only when the
            // button starts active.
            if (m_BtnAbilityObj.activeSelf == true)
            {
                if (Application.isEditor == true)  //에디터에서는 항상 on
                {
                    m_BtnAbilityObj.SetActive(true);
                }
                else
                {
                    // Outside the editor the ability button is kept only for GM or higher
                    // user types. This relies on the order of UserType values.
                    if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_UserType >= UserType.GM)
                    {
                        m_BtnAbilityObj.SetActive(true);
                    }
                    else
                    {
                        m_BtnAbilityObj.SetActive(false);
                    }
                }
            }
        }

        if (m_BtnUltiSkipObj != null)
        {
            // Hidden at start. ShowBtnUltiSkipObj reactivates it when it is asked to fade in.
            m_BtnUltiSkipObj.SetActive(false);
        }

        // Shows 00:00 until the real time arrives.
        SetTime(0.0f);

        UpdateAutoRepeat();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the singleton, so IsValid returns false once this root is gone.
        sm_Instance = null;
    }

    /// <summary>
    /// Shows the repeat button and its counter only when the repeat inventory reports the current
    /// mode as repeating. The stored current count is zero-based, so the first run reads "1 /
    /// target". When ADVENTURE_REPEAT_COUNT_MAX is 0, a localized free-repeat message replaces the
    /// count.
    /// </summary>
    public void UpdateAutoRepeat()
    {
        if (m_BtnRepeat != null)
        {
            NGameMode gameMode = NGameMode.None;
            if (NGameManager.sm_GameManager != null)
            {
                gameMode = NGameManager.sm_GameManager.GetGameMode();
            }

            bool repeateFlag = false;
            int current = 0;
            int target = 0;
            if (NRepeatGameInven.sm_Instance != null)
            {
                repeateFlag = NRepeatGameInven.sm_Instance.IsRepeatGame(gameMode);
                if (repeateFlag == true)
                {
                    current = NRepeatGameInven.sm_Instance.GetStopOptionCurrent(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount) + 1;
                    target = NRepeatGameInven.sm_Instance.GetStopOptionTarget(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount);
                }
            }

            m_BtnRepeat.SetActive(repeateFlag);
            if (m_lbContinueCount)
            {
                m_lbContinueCount.gameObject.SetActive(repeateFlag);

                // activeSelf reflects the SetActive call just above, so the text is written only
                // when the label is shown.
                if (m_lbContinueCount.gameObject.activeSelf)
                {
                    string message = (NConstants.ADVENTURE_REPEAT_COUNT_MAX == 0) ? NUtil.Localize("Message_AdventureContinue_Ingame_Free") : string.Format("{0} / {1}", current, target);
                    m_lbContinueCount.text = message;
                }
            }

        }
    }

    /// <summary>
    /// A null boss returns at once. Otherwise the gauge prefab is loaded from the bundle, pushed
    /// under the game GUI group, bound to the boss and anchored. When the prefab loads, the stage
    /// name, progress bar and drop grid are hidden even if the push returned null.
    /// </summary>
    public virtual void CreateBossVitalGauge(NPlayer bossPlayer)
    {
        if (bossPlayer == null)
        {
            return;
        }

        GameObject bossVitalGaugeObj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NBossVitalGaugePreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
        if (bossVitalGaugeObj != null)
        {
            GameObject createBossVitalGauge = NGameManager.sm_GameManager.PushDialog(sm_Instance.m_GameGuiGroup, bossVitalGaugeObj);
            if (createBossVitalGauge != null)
            {
                m_BossVitalGauge = createBossVitalGauge.GetComponent<NVitalGauge>();
                if (m_BossVitalGauge != null)
                {
                    m_BossVitalGauge.SetAttachPlayer(bossPlayer);
                }



                createBossVitalGauge.transform.localPosition = Vector3.zero;
                UIWidget vitalWidget = createBossVitalGauge.GetComponent<UIWidget>();
                if (vitalWidget != null)
                {
                    // Anchors the gauge widget to the root of the UI camera's hierarchy, so its
                    // layout follows that root rather than the group it was pushed into.
                    vitalWidget.SetAnchor(NGUITools.GetRoot(NGameManager.sm_GameManager.m_UiCam).transform);
                }


            }

            ShowStageName(false);
            // Hiding the progress bar also turns the time display on, since ShowGameProgress keeps
            // the two opposite.
            ShowGameProgress(false);

            if(m_Grid_DropIcon != null)
            {
                m_Grid_DropIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing when no gauge exists. Otherwise it destroys the gauge and shows the drop grid
    /// again. The stage name and progress bar are left as they are.
    /// </summary>
    public virtual void ClaerBossVitalGaugeObj()
    {
        if (m_BossVitalGauge != null)
        {
            Destroy(m_BossVitalGauge.gameObject);
            m_BossVitalGauge = null;

            if (m_Grid_DropIcon != null)
            {
                m_Grid_DropIcon.gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Enables every disabled TweenAlpha on this object. What happens when those tweens finish
    /// depends on how they are set up.
    /// </summary>
    public void FadeOutAfterDestroy()
    {
        TweenAlpha[] twAlpha = GetComponents<TweenAlpha>();
        foreach (TweenAlpha alpha in twAlpha)
        {
            if (alpha.enabled == false)
            {
                alpha.enabled = true;
            }
        }
    }

    /// <summary>
    /// First hides every slot. Then, for each player entry that has a player, it shows the slot for
    /// m_DeckSlot, which is 1-based: slot 1 uses element 0. A slot of 0, or one beyond the array,
    /// is skipped. The grid is repositioned after these activation changes.
    /// </summary>
    public void InitDeckInfoGuiAllPlayer()
    {
        if (m_DeckInfoGuiList == null)
            return;

        for (int i = 0; i < m_DeckInfoGuiList.Length; i++)
        {
            NDeckInfoGui deckInfoGui = m_DeckInfoGuiList[i];
            if (deckInfoGui != null)
            {
                deckInfoGui.gameObject.SetActive(false);
            }
        }

        int count = NDeckManager.sm_Instance.m_PlayerList.Count;
        for (int i = 0; i < count; i++)
        {
            NPlayerStateInfo playerStateInfo = NDeckManager.sm_Instance.m_PlayerList[i];
            if (playerStateInfo == null || playerStateInfo.m_Player == null)
                continue;

            NDeckInfoGui deckInfoGui = null;

            int guiIndex = playerStateInfo.m_DeckSlot - 1;
            if (guiIndex >= 0 && guiIndex < m_DeckInfoGuiList.Length)
            {
                deckInfoGui = m_DeckInfoGuiList[guiIndex];
            }


            if (deckInfoGui != null)
            {
                deckInfoGui.InitDeckInfoGui(playerStateInfo.m_Player);
                deckInfoGui.gameObject.SetActive(true);
            }
        }

        if (m_GridDeckInfo)
        {
            m_GridDeckInfo.repositionNow = true;
            m_GridDeckInfo.Reposition();
        }
    }

    /// <summary>
    /// Passes the flag only to the first slot attached to nPlayer, then stops looking.
    /// </summary>
    public void EnableSkillGui(NPlayer nPlayer, bool enableFalg)
    {
        foreach (NDeckInfoGui deckInfoGui in m_DeckInfoGuiList)
        {
            if (deckInfoGui == null)
                continue;

            if (deckInfoGui.AttachPlayer == nPlayer)
            {
                deckInfoGui.EnableSkillGui(enableFalg);
                break;
            }
        }
    }

    /// <summary>
    /// This flag and the two below are plain booleans exposed through properties for other code to
    /// set and read.
    /// </summary>
    protected bool m_AiUserLock = false;

    public bool AiUserLock
    {
        get => m_AiUserLock;
        set => m_AiUserLock = value;
    }

    protected bool m_AiEnemyLock = false;

    public bool AiEnemyLock
    {
        get => m_AiEnemyLock;
        set => m_AiEnemyLock = value;
    }

    protected bool m_AiBaseLock = false;

    public bool AiBaseLock
    {
        get => m_AiBaseLock;
        set => m_AiBaseLock = value;
    }


    /// <summary>
    /// Each frame the target ratio is (wave index + 1) / maxCount, capped at 1. maxCount is a
    /// constant in DeathTemple, m_MaxWaveIdx in Invade, and the wave list count otherwise.
    /// </summary>
    protected virtual void Update()
    {
        if (m_GameProgress != null)
        {
            int maxCount = 0;
            int idx = 0;

            if (NStageInstance.sm_Instance != null &&
                NStageInstance.sm_Instance.TryGameData != null
                && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
            {
                if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.DeathTemple)
                {
                  maxCount = NConstantsCS.Survival.MaxSuvivalWave;
                }
                // 인베이드 모드 웨이브 갯수
                else if(NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Invade)
                {
                    maxCount = m_MaxWaveIdx;
                }
                else
                {
                    maxCount = NStageInstance.sm_Instance.TryGameData.TryStageData.m_SpawnWaveTroopList.Count;
                }
            }

            if (NEnemyManager.sm_Instance != null)
            {
                idx = NEnemyManager.sm_Instance.m_WaveIndex + 1;
            }


            // Before a wave index exists, or when the count is 0, the bar does not move, which
            // also avoids a division by zero.
            if (idx > 0 && maxCount > 0)
            {
                float progress = idx / (float)maxCount;
                if (progress > 1f)
                {
                    progress = 1f;
                }

                // The bar climbs 0.2 per second and snaps to the target when the next step would
                // pass it. For example, going from 0.25 to 0.5 takes about 1.25 s. If the bar is
                // above a lower target, it snaps straight down.
                float dt = Time.deltaTime * 0.2f;
                if ((m_GameProgress.value + dt) > progress)
                {
                    m_GameProgress.value = progress;
                }
                else
                {
                    m_GameProgress.value += dt;
                }
            }
        }

        // Counts down while positive. The button fades out when time runs out, or earlier when the
        // game manager reports that no ultimate is playing.
        if (m_UltiSkipObjOffTime > 0f)
        {
            m_UltiSkipObjOffTime -= Time.deltaTime;

            if (m_UltiSkipObjOffTime <= 0f || NGameManager.sm_GameManager.IsUltimatePlaying() == false)
            {
                m_UltiSkipObjOffTime = 0f;
                ShowBtnUltiSkipObj(false);
            }
        }
    }

    // Clickable: Game Labels Button
    public void OnClick_UltimateSkip()
    {
        // Asks for confirmation. The Yes callback reaches DoUltimateSkip by its method name
        // through NEventDelegate, so the name must stay in step.
        NMessageBoxYesNo.OpenMessageBoxYesNo("궁극기 4배속 재생을 설정하시겠습니까?\r\n(옵션에서 변경 가능)", new NEventDelegate(this, "DoUltimateSkip"), null);
    }

    /// <summary>
    /// Always sets the skip option. Speed-up begins only when no acceleration time is running and
    /// the ultimate's main cutscene is found. The remaining cutscene time becomes the acceleration
    /// time; for example, Duration 8 and RunningTime 3 give 5 s. AddUltiAcceleration is then added
    /// to the time scale.
    /// </summary>
    public void DoUltimateSkip()
    {
        NConfigManager.OnSkipUltimate = true;

        // 배속 시간 설정
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.HiperAccelerationTime == 0f)
        {
            NPlayer useUltSkPlayer = NGameManager.sm_GameManager.FindUseUltimateSkillPlayer();
            if (useUltSkPlayer != null)
            {
                CinemaDirector.Cutscene c = useUltSkPlayer.m_CineHandle.GetMainCutScene();
                if (c != null)
                {
                    NGameManager.sm_GameManager.HiperAccelerationTime = c.Duration - c.RunningTime;
                    NSession.TimeScale = NSession.TimeScale + NConstantsCS.GameSetting.AddUltiAcceleration;

                    ShowBtnUltiSkipObj(false);
                }
            }
        }
    }
    // Clickable: Game Labels Button
    public void OnClick_X2()
    {
        if (NGameOption.sm_Instance != null)
        {
            NGameOption.sm_Instance.Acceleration = !NGameOption.sm_Instance.Acceleration;
        }
        UpdateAccToggle();
    }

    // Clickable: Game Labels Button
    public void OnClick_Repeat()
    {   
        if (NGameManager.sm_GameManager)
        {
            // Confirmation calls EndAdventureContinue by name through NEventDelegate.
            NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Adventure_OffContinue"), new NEventDelegate(this, "EndAdventureContinue"), null);
        }
    }

    /// <summary>
    /// Hides the repeat button and stops repeating. The counter label is left unchanged.
    /// </summary>
    public void EndAdventureContinue()
    {
        if (m_BtnRepeat)
        {
            m_BtnRepeat.SetActive(false);
        }
        if (NRepeatGameInven.sm_Instance)
        {
            NRepeatGameInven.sm_Instance.StopRepeatGame();
        }
    }


    // Clickable: Game Labels Button
    public virtual void OnClick_AutoSkill()
    {
        if (NGameOption.sm_Instance)
        {
            NGameOption.sm_Instance.AutoSkill = !NGameOption.sm_Instance.AutoSkill;
        }
        UpdateAutoToggle();
    }

    // Update AccToggle function state
    public virtual void UpdateAccToggle()
    {
        // Leaves the sprite untouched when the option or the manager is missing, or while a
        // cutscene is playing. Otherwise the sprite is visible exactly when speed-up is on.
        if (NGameOption.sm_Instance == null || NGameManager.sm_GameManager == null)
            return;

        if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
        {
            return;
        }

        bool isFlag = false;
        if (NGameOption.sm_Instance != null)
            isFlag = NGameOption.sm_Instance.Acceleration; // x2 
        if (m_SpriteAcc)
        {
            m_SpriteAcc.gameObject.SetActive(isFlag);
        }
    }

    // Update AutoToggle function state
    public virtual void UpdateAutoToggle()
    {
        // Unlike UpdateAccToggle, there is no cutscene check. The sprite is off whenever the
        // option object is missing.
        bool isFlag = false;
        if (NGameOption.sm_Instance != null)
            isFlag = NGameOption.sm_Instance.AutoSkill;

        if (m_SpriteAutoSkill)
        {
            m_SpriteAutoSkill.gameObject.SetActive(isFlag);
        }
    }

    /// <summary>
    /// Works as a toggle: an open pause dialog is closed. Opening is refused from the exit state
    /// onward, and in Challenge or PvPFriend mode before the Start state. Both checks rely on the
    /// order of NGameState values.
    /// </summary>
    public void OnClick_GamePause()
    {
        if (NGameManager.sm_GameManager != null && m_GamePauseDlgPrefab != null)
        {
            if (NGamePauseDlg.sm_Instance != null)
            {
                NGamePauseDlg.sm_Instance.OnClick_Close();
            }
            else
            {
                if (NGameManager.sm_GameManager.GetGameState() >= NGameState.NGameState_ExitGame)
                {
                    return;
                }

                if (NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge || NGameManager.sm_GameManager.GetGameMode() == NGameMode.PvPFriend)
                {
                    if (NGameManager.sm_GameManager.GetGameState() < NGameState.NGameState_Start)
                    {
                        return;
                    }
                }

                if (m_OpenProcGamePauseDlg == false)
                {
                    m_OpenProcGamePauseDlg = true;
                    StartCoroutine(OpenGamePauseDlgCo());
                }
            }
        }
    }

    IEnumerator OpenGamePauseDlgCo()
    {
        // Checks again each frame at end of frame, so the dialog opens only once MonopolyTime has
        // dropped to 0.
        while (NGameManager.sm_GameManager.MonopolyTime > 0f)// sys 동시 제어 부분
        {
            yield return new WaitForEndOfFrame();
        }

        NGameManager.sm_GameManager.PushDialog(m_GamePauseDlgPrefab);
        m_OpenProcGamePauseDlg = false;
    }

    /// <summary>
    /// Does nothing in this class; derived roots may override it.
    /// </summary>
    public virtual void OnClick_OpenAbilityInfo()
    {
    }

    /// <summary>
    /// Does nothing in this class; derived roots may override it.
    /// </summary>
    public virtual void OnClick_ClearWave()
    {
    }

    // 내부 컨텐츠 연출 클리어
    public void ClearGameGui()
    {
        if (m_GameStepGroup == null)
        {
            Debug.Log("NSceneGameRootGui::ClearGameGui::m_GameStepGroup is null.");
            return;
        }

        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // during the loop. DetachChildren then empties the group at once, so GUI added in the same
        // frame, as SetGameGui does, is the only child.
        for (int i = 0; i < m_GameStepGroup.transform.childCount; i++)
        {
            Destroy(m_GameStepGroup.transform.GetChild(i).gameObject);
        }

        m_GameStepGroup.transform.DetachChildren();
    }

    /// <summary>
    /// Adds the prefab as a new child of the step group and keeps existing step GUIs. Panels get
    /// their text refreshed right away.
    /// </summary>
    public GameObject AddGameGui(GameObject guiRes)
    {
        if (guiRes == null)
        {
            Debug.Log("NSceneGameRootGui::AddGameGui::guiRes is null.");
            return null;
        }

        if (m_GameStepGroup == null)
        {
            Debug.Log("NSceneGameRootGui::AddGameGui::m_GameStepGroup is null.");
            return null;
        }

        GameObject guiObj = NGuiBase.AddChild(m_GameStepGroup, guiRes, false);
        if (guiObj != null)
        {
            NPanelGuiBase panelGui = guiObj.GetComponent<NPanelGuiBase>();
            if (panelGui != null)
            {
                panelGui.UpdatePanelGuiText();
            }
        }


        return guiObj;
    }

    public GameObject SetGameGui(GameObject guiRes)
    {
        // Clears the group before any checks, so even a null guiRes removes the current step GUI.
        ClearGameGui();

        if (guiRes == null)
        {
            Debug.Log("NSceneGameRootGui::SetGameGui::guiRes is null.");
            return null;
        }

        if (m_GameStepGroup == null)
        {
            Debug.Log("NSceneGameRootGui::SetGameGui::m_GameStepGroup is null.");
            return null;
        }

        GameObject guiObj = NGuiBase.AddChild(m_GameStepGroup, guiRes, false);
        if (guiObj != null)
        {
            NPanelGuiBase panelGui = guiObj.GetComponent<NPanelGuiBase>();
            if (panelGui != null)
            {
                panelGui.UpdatePanelGuiText();
            }
        }

        return guiObj;
    }

    /// <summary>
    /// Loads the prefab from a bundle path. A missing asset logs twice and returns null. Unlike the
    /// prefab overload, this one does not refresh panel text.
    /// </summary>
    public GameObject AddGameGui(string guiRes)
    {
        GameObject prefabObj = AssetLoader.LoadAsset<GameObject>(guiRes, true, GameLoad.CachingType.Mortality_LoadStep);
        if (prefabObj == null)
        {
            Debug.Log("not exist " + guiRes);
        }


        if (prefabObj == null)
        {
            Debug.Log("NSceneGameRootGui::AddGameGui::guiRes is null.");
            return null;
        }

        if (m_GameStepGroup == null)
        {
            Debug.Log("NSceneGameRootGui::AddGameGui::m_GameStepGroup is null.");
            return null;
        }

        return NGuiBase.AddChild(m_GameStepGroup, prefabObj, false);
    }

    /// <summary>
    /// Does nothing in this class; derived roots may override it to react to state changes.
    /// </summary>
    public virtual void OnNotify_GameState(NGameState gameState)
    {
    }


    public void SetBtnUltiSkipObjOffTime(float offTime)
    {
        // Update counts this value down each frame. A value of 0 or less means no countdown.
        m_UltiSkipObjOffTime = offTime;
    }


    /// <summary>
    /// Acts only when the request differs from m_bUltSKip. The object is activated so the tween can
    /// run, then faded 0→1 to show or 1→0 to hide, starting from the beginning. After hiding, the
    /// object stays active at alpha 0.
    /// </summary>
    public void ShowBtnUltiSkipObj(bool show)
    {
        if (m_BtnUltiSkipObj != null)
        {
            if (m_bUltSKip != show)
            {
                if (!m_BtnUltiSkipObj.activeSelf)
                {
                    m_BtnUltiSkipObj.SetActive(true);
                }

                m_bUltSKip = show;

                TweenAlpha tweenAlpha = m_BtnUltiSkipObj.GetComponent<TweenAlpha>();
                if (tweenAlpha != null)
                {
                    tweenAlpha.from = (show == true) ? 0f : 1f;
                    tweenAlpha.to = (show == true) ? 1f : 0f;
                    tweenAlpha.tweenFactor = 0f;
                    tweenAlpha.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// The progress bar and the time display are kept opposite: showing one hides the other.
    /// </summary>
    public void ShowGameProgress(bool show)
    {
        if (m_GameProgress != null)
        {
            m_GameProgress.gameObject.SetActive(show);
        }

        if (m_objTime)
        {
            m_objTime.SetActive(!show);
        }
    }

    public void ShowStageName(bool show)
    {
        if (m_StageName != null)
        {
            m_StageName.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Forwards the request to both the player side and the enemy side.
    /// </summary>
    public void ShowDeckGauge(bool show)
    {
        if (NDeckManager.sm_Instance != null)
        {
            NDeckManager.sm_Instance.ShowDeckGauge(show);
        }

        if (NEnemyManager.sm_Instance != null)
        {
            NEnemyManager.sm_Instance.ShowDeckGauge(show);
        }
    }

    public void ShowGameGuiGroup(bool show)
    {
        if (m_GameGuiGroup != null)
        {
            m_GameGuiGroup.SetActive(show);
        }
    }
    public void ShowGameDragTacticalGroup(bool show)
    {
        if (m_GameDragTacticalGroup != null)
        {
            m_GameDragTacticalGroup.SetActive(show);
        }
    }
    public void ShowAccBtn(bool show)
    {
        if (m_BtnAccObj != null)
        {
            m_BtnAccObj.SetActive(show);
        }
    }

    public void ShowAutoBtn(bool show)
    {
        if (m_BtnAutoObj != null)
        {
            m_BtnAutoObj.SetActive(show);
        }
    }

    /// <summary>
    /// Fades from the widget's current alpha, so a fade cut off halfway carries on from where it
    /// stopped. For example, at alpha 0.4, showing tweens from 0.4 to 1. Hiding leaves the frame
    /// active at alpha 0 rather than deactivating it.
    /// </summary>
    public void ShowDeckInfo(bool show)
    {
        if (m_ShowDeckInfoFrame == show)
        {
            return;
        }

        m_ShowDeckInfoFrame = show;

        if (m_DeckInfoFrame != null)
        {
            if (m_DeckInfoFrame.activeSelf == false && m_ShowGameGui == true)
            {
                m_DeckInfoFrame.SetActive(true);
            }

            UIWidget widget = m_DeckInfoFrame.GetComponent<UIWidget>();
            TweenAlpha alpha = m_DeckInfoFrame.GetComponent<TweenAlpha>();
            if (alpha != null)
            {
                if (show)
                {
                    alpha.from = widget.color.a;
                    alpha.to = 1.0f;
                }
                else
                {
                    alpha.from = widget.color.a;
                    alpha.to = 0.0f;
                }

                alpha.tweenFactor = 0.0f;
                alpha.enabled = true;
            }
        }
    }

    /// <summary>
    /// Forwards the flag to every deck slot that exists.
    /// </summary>
    public void ShowDeckUltimateSkill(bool show)
    {
        if (m_DeckInfoGuiList != null)
        {
            foreach (NDeckInfoGui deckInfoGui in m_DeckInfoGuiList)
            {
                if (deckInfoGui != null)
                {
                    deckInfoGui.ShowUltimateSkill(show);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flag-and-fade rule as ShowDeckInfo, applied to the tactical frame with its
    /// own flag.
    /// </summary>
    public void ShowTactical(bool show)
    {
        if (m_ShowTacticalFrame == show)
        {
            return;
        }

        m_ShowTacticalFrame = show;

        if (m_TacticalFrame != null)
        {
            if (m_TacticalFrame.activeSelf == false && m_ShowGameGui == true)
            {
                m_TacticalFrame.SetActive(true);
            }

            UIWidget widget = m_TacticalFrame.GetComponent<UIWidget>();
            TweenAlpha alpha = m_TacticalFrame.GetComponent<TweenAlpha>();
            if (alpha != null)
            {
                if (show)
                {
                    alpha.from = widget.color.a;
                    alpha.to = 1.0f;
                }
                else
                {
                    alpha.from = widget.color.a;
                    alpha.to = 0.0f;
                }

                alpha.tweenFactor = 0.0f;
                alpha.enabled = true;
            }
        }
    }

    /// <summary>
    /// The slot attached to nPlayer grows and gets its select frame, while every other slot
    /// shrinks. Slots without a TweenScale change neither their scale nor their select frame. Each
    /// tween restarts from the slot's current scale.
    /// </summary>
    public void ZoomDeckInfo(NPlayer nPlayer)
    {
        if (m_DeckInfoGuiList == null)
            return;

        foreach (NDeckInfoGui deckInfoGui in m_DeckInfoGuiList)
        {
            if (deckInfoGui == null)
                continue;

            TweenScale tweenScale = deckInfoGui.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                if (nPlayer == deckInfoGui.AttachPlayer)
                {
                    tweenScale.from = deckInfoGui.transform.localScale;
                    tweenScale.to = new Vector3(m_ZoomInScale, m_ZoomInScale, m_ZoomInScale);
                    deckInfoGui.ShowSelectFrame(true);
                }
                else
                {
                    tweenScale.from = deckInfoGui.transform.localScale;
                    tweenScale.to = new Vector3(m_ZoomOutScale, m_ZoomOutScale, m_ZoomOutScale);
                    deckInfoGui.ShowSelectFrame(false);
                }

                tweenScale.tweenFactor = 0.0f;
                tweenScale.enabled = true;
            }
        }
    }

    /// <summary>
    /// Clears the select frame on every slot, even one without a TweenScale, and tweens the scale
    /// back to one from its current value.
    /// </summary>
    public void UnZoomDeckInfo()
    {
        if (m_DeckInfoGuiList == null)
            return;

        foreach (NDeckInfoGui deckInfoGui in m_DeckInfoGuiList)
        {
            if (deckInfoGui == null)
                continue;

            deckInfoGui.ShowSelectFrame(false);

            TweenScale tweenScale = deckInfoGui.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.from = deckInfoGui.transform.localScale;
                tweenScale.to = Vector3.one;
                tweenScale.tweenFactor = 0.0f;
                tweenScale.enabled = true;
            }
        }
    }

    /// <summary>
    /// Returns the first slot whose attached player equals nPlayer, or null. A null argument
    /// matches a slot with no attached player.
    /// </summary>
    public NDeckInfoGui FindDeckInfoGui(NPlayer nPlayer)
    {
        if (m_DeckInfoGuiList == null)
            return null;

        foreach (NDeckInfoGui deckInfoGui in m_DeckInfoGuiList)
        {
            if (deckInfoGui == null)
                continue;

            if (deckInfoGui.AttachPlayer == nPlayer)
            {
                return deckInfoGui;
            }
        }

        return null;
    }

    public virtual void OpenChatDlg()
    {
        // The Unity object test is true when no chat window exists or the old one was destroyed.
        // In that case a new window is pushed; otherwise the existing one is reactivated. Either
        // way UpdateChatGuiCo is started on it.
        if (NGameChatGui.sm_NGameChatGui == false)
        {
            GameObject chatGuiObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/chat/NChatWindowV2PreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (chatGuiObj != null)
            {
                NGameChatGui gameChatGui = chatGuiObj.GetComponent<NGameChatGui>();
                if (gameChatGui != null)
                {
                    gameChatGui.StartCoroutine(gameChatGui.UpdateChatGuiCo());
                }
            }
        }
        else
        {
            GameObject chatGui = NGameChatGui.sm_NGameChatGui.gameObject;
            if (chatGui != null)
            {
                chatGui.SetActive(true);
                NGameChatGui.sm_NGameChatGui.StartCoroutine(NGameChatGui.sm_NGameChatGui.UpdateChatGuiCo());
            }
        }
    }

    /// <summary>
    /// Runs whenever the tactical toggle changes. Turning it on is refused during the intro camera
    /// path or before command is unlocked. While MonopolyTime is positive the opening is reserved.
    /// Otherwise the tactical mode is switched. Turning it off closes the tactical system if it is
    /// open.
    /// </summary>
    public void OnToggle_Tactical()
    {
        if (m_TgTactical != null && NTacticalSystemGui.sm_Instance != null)
        {
            if (m_TgTactical.value == true)
            {
                // 카메라 연출 처리
                if (NRealTurnGameManager.sm_RtInstance != null && NRealTurnGameManager.sm_RtInstance.m_CamIntroPath != null)
                {
                    CameraPathAnimator path = NRealTurnGameManager.sm_RtInstance.m_CamIntroPath.GetComponent<CameraPathAnimator>();
                    if (path != null && path.isPlaying)
                    {
                        NGameManager.sm_GameManager.AddGameLog(NUtil.Localize("Label_Ingame_Command_Mission"));

                        // Setting value notifies the toggle's listeners, so this method runs again
                        // through the off branch.
                        m_TgTactical.value = false;
                        return;
                    }
                }


                // Command is allowed from adventure stage depth 3, or when tutorial 35 is playing,
                // or the next tutorial index is at least 35, or in GameView mode.
                bool commandFlag = true;

                int stageDepth = 0;
                if (NUserInstance.sm_Instance)
                {
                    stageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
                }

                if (stageDepth < 3)
                {
                    commandFlag = false;
                }

                if (commandFlag == false
                    && NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying()
                    && NTutorialManagerGui.sm_Instance.TutoIndex == 35)
                {
                    commandFlag = true;
                }

                if (commandFlag == false && NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.GetNextTutorialIndex() >= 35)
                {
                    commandFlag = true;
                }

                if (commandFlag == false && NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.GetGameMode() == NGameMode.GameView)
                {
                    commandFlag = true;
                }

                if (commandFlag == false)
                {
                    if (NGameManager.sm_GameManager)
                    {
                        NGameManager.sm_GameManager.AddGameLog(NUtil.Localize("Label_Ingame_Command_Fail"));
                    }

                    NTacticalSystemGui.sm_Instance.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
                    // Set with notify false resets the toggle without calling this method again.
                    m_TgTactical.Set(false, false);
                    return;
                }

                if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.MonopolyTime > 0f)
                {
                    NTacticalSystemGui.sm_Instance.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
                    m_TgTactical.Set(false, false);
                    // The toggle is reset, and the open request is queued with the tactical system
                    // to take effect later.
                    NTacticalSystemGui.sm_Instance.ReserveOpen(Vector3.zero);
                    return;
                }

                NTacticalSystemGui.sm_Instance.SwitchTacticalMode(Vector3.zero);
            }
            else
            {
                if (NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem() == true)
                {
                    NTacticalSystemGui.sm_Instance.SetTacticalMode(NTacticalSystemGui.NTacticalMode.Select_None);
                }
            }

            // In GameView mode the top HUD is hidden while the toggle is on.
            if (NGameManager.sm_GameManager && NGameManager.sm_GameManager.GetGameMode() == NGameMode.GameView)
            {
                ShowGameTopGui(!m_TgTactical.value);
            }
        }
    }

    /// <summary>
    /// Hides both frames at once. When the coroutine wakes, it shows them again only if the game
    /// state is BattleBegin at that moment. A time of 0 or less means no wait, and the state check
    /// runs within this call.
    /// </summary>
    public void GameDeckInfoHideUp(float showUpTime)
    {
        ShowDeckInfo(false);
        ShowTactical(false);

        StartCoroutine(GameDeckInfoHideUpCo(showUpTime));
    }

    IEnumerator GameDeckInfoHideUpCo(float showUpTime)
    {
        if (showUpTime > 0f)
        {
            yield return new WaitForSeconds(showUpTime);
        }

        if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin)
        {
            ShowDeckInfo(true);
            ShowTactical(true);
        }
    }

    /// <summary>
    /// Formats seconds as mm:ss. TimeSpan.Minutes drops whole hours, so 3725 s shows "02:05". The
    /// fraction of a second is dropped, so 65.7 s shows "01:05".
    /// </summary>
    public virtual void SetTime(float fTime)
    {
        double elapsedTimeVal = (double)fTime;
        TimeSpan timeSpan = TimeSpan.FromSeconds(elapsedTimeVal);
        string timeText = string.Format("{0}:{1}", timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));

        if (m_lbTime)
        {
            m_lbTime.text = timeText;
        }
    }

    /// <summary>
    /// Sets the step group, game group, tactical frame and deck frame active or inactive directly,
    /// without fades and without touching the show flags. Hiding also passes the wave-purpose
    /// instance to Destroy and clears its reference, so showing again does not bring it back. Vital
    /// gauges on both sides follow the same flag.
    /// </summary>
    public void ShowGameAllGui(bool show)
    {
        if (sm_Instance != null)
        {
            if (m_GameStepGroup)
            {
                m_GameStepGroup.SetActive(show);
            }

            if (m_GameGuiGroup)
            {
                m_GameGuiGroup.SetActive(show);
            }


            if (m_TacticalFrame)
            {
                m_TacticalFrame.SetActive(show);
            }

            if (m_DeckInfoFrame)
            {
                m_DeckInfoFrame.SetActive(show);
            }

            if (show == false && NWavePurposeGui.sm_Instance != null)
            {
                Destroy(NWavePurposeGui.sm_Instance);
                NWavePurposeGui.sm_Instance = null;
            }


            if (NDeckManager.sm_Instance != null)
            {
                foreach (NPlayerStateInfo playerInfo in NDeckManager.sm_Instance.m_PlayerList)
                {
                    if (playerInfo.m_VitalGauge != null)
                    {
                        playerInfo.m_VitalGauge.gameObject.SetActive(show);
                    }
                }
            }

            if (NEnemyManager.sm_Instance != null)
            {
                foreach (NPlayerStateInfo playerInfo in NEnemyManager.sm_Instance.m_PlayerList)
                {
                    if (playerInfo.m_VitalGauge != null)
                    {
                        playerInfo.m_VitalGauge.gameObject.SetActive(show);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like ShowGameAllGui, but it switches the step group, the right-hand group and the deck
    /// frame, and leaves the tactical frame and main group alone.
    /// </summary>
    public void ShowGameTopGui(bool show)
    {
        if (sm_Instance != null)
        {
            if (m_GameGuiGroupRight)
            {
                m_GameStepGroup.SetActive(show);
            }

            if (m_GameGuiGroupRight)
            {
                m_GameGuiGroupRight.SetActive(show);
            }

            if (m_DeckInfoFrame)
            {
                m_DeckInfoFrame.SetActive(show);
            }

            if (show == false && NWavePurposeGui.sm_Instance != null)
            {
                Destroy(NWavePurposeGui.sm_Instance);
                NWavePurposeGui.sm_Instance = null;
            }

            if (NDeckManager.sm_Instance != null)
            {
                foreach (NPlayerStateInfo playerInfo in NDeckManager.sm_Instance.m_PlayerList)
                {
                    if (playerInfo.m_VitalGauge != null)
                    {
                        playerInfo.m_VitalGauge.gameObject.SetActive(show);
                    }
                }
            }

            if (NEnemyManager.sm_Instance != null)
            {
                foreach (NPlayerStateInfo playerInfo in NEnemyManager.sm_Instance.m_PlayerList)
                {
                    if (playerInfo.m_VitalGauge != null)
                    {
                        playerInfo.m_VitalGauge.gameObject.SetActive(show);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The icon index is the spawn type's value minus 1, with 0 as the floor; for example, value 2
    /// gives index 1. The upper clamp bound is the value itself, so it never lowers the index.
    /// Every hidden child sprite with that name is shown and resized to its sprite.
    /// </summary>
    public void ShowDropIcon(NPlayerStateInfo.NDeathSpawnType deathSpawnType, bool show)
    {
        if (m_Grid_DropIcon != null)
        {
            int iconIndex = Mathf.Clamp(((int)deathSpawnType - 1), 0, (int)deathSpawnType);
            for (int i = 0; i < m_Grid_DropIcon.transform.childCount; i++)
            {
                UISprite dropIcon = m_Grid_DropIcon.transform.GetChild(i).GetComponent<UISprite>();
                if (dropIcon != null && dropIcon.spriteName == m_DropIconNameList[iconIndex] && dropIcon.enabled == false)
                {
                    dropIcon.enabled = true;
                    dropIcon.MakePixelPerfect();
                }
            }
        }
    }

    /// <summary>
    /// After the optional delay, the coroutine adds a hidden icon to the drop grid and launches a
    /// projectile from the dead unit's screen position to that icon. The icon stays hidden until
    /// ShowDropIcon enables it. Every listed spawn type loads the same projectile prefab; any other
    /// type loads nothing.
    /// </summary>
    public IEnumerator SpawnDropGuiCo(float waitTime, GameObject spawnObj, NPlayerStateInfo.NDeathSpawnType deathSpawnType)
    {
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        GameObject uiCamObj = NGameManager.sm_GameManager.UI_Cam;
        GameObject projectileGuiPrefab = null;
        NProjectileGui projectileGui = null;
        switch (deathSpawnType)
        {
            case NPlayerStateInfo.NDeathSpawnType.Gold:
                projectileGuiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/projGui_Gold.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                break;
            case NPlayerStateInfo.NDeathSpawnType.HighCard:
                projectileGuiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/projGui_Gold.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                break;
            case NPlayerStateInfo.NDeathSpawnType.NorCard:
                projectileGuiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/projGui_Gold.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                break;
            case NPlayerStateInfo.NDeathSpawnType.HighItem:
                projectileGuiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/projGui_Gold.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                break;
            case NPlayerStateInfo.NDeathSpawnType.NorItem:
                projectileGuiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/projGui_Gold.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                break;
        }

        if (projectileGuiPrefab != null && uiCamObj != null)
        {
            GameObject createDropIconObj = null;
            if (m_DropIconNameList != null && m_Grid_DropIcon != null && m_DropIconPrefab != null)
            {
                int iconIndex = Mathf.Clamp(((int)deathSpawnType - 1), 0, (int)deathSpawnType);
                // Skips types that have no matching sprite name, so the name lookup below stays
                // inside the list.
                if (iconIndex < m_DropIconNameList.Length)
                {
                    createDropIconObj = NGuiBase.AddChild(m_Grid_DropIcon.gameObject, m_DropIconPrefab, false);
                    if (createDropIconObj != null)
                    {
                        UISprite guiSprite = createDropIconObj.GetComponent<UISprite>();
                        if (guiSprite != null)
                        {
                            guiSprite.spriteName = m_DropIconNameList[iconIndex];
                        }
                        guiSprite.enabled = false;
                    }
                    m_Grid_DropIcon.repositionNow = true;
                    // Repositioning now moves the new icon into its grid cell, so the position
                    // passed to Launch below is its final place.
                    m_Grid_DropIcon.Reposition();
                }
            }


            if (createDropIconObj != null)
            {


                // gui-projectile 생성
                GameObject createProjGui = NGuiBase.AddChild(uiCamObj, projectileGuiPrefab, false);
                if (createProjGui != null)
                {
                    projectileGui = createProjGui.GetComponent<NProjectileGui>();
                }

                // gui-projectile 발사
                if (projectileGui != null)
                {
                    // The start point is spawnObj projected to screen space on this object's
                    // layer, and the end point is the hidden icon's position.
                    projectileGui.Launch(NUtil.GetWorldToSceenPos(spawnObj, gameObject.layer), createDropIconObj.transform.position, deathSpawnType);
                }
            }
        }

        yield return null;
    }

}

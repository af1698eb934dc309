/*
 * Spawns and tracks the user's team in battle as a singleton reached through sm_Instance, which is
 * set in Awake and cleared in OnDestroy. Each frame during BattleBegin, Update checks whether the
 * team is wiped out; if so it calls PrepairNextWave, which either ends the battle or, in Invade
 * mode, moves on to the next troop. A family of coroutines spawns the team for each game mode.
 * Each one picks a deck and a troop number, calls PrepareSpawnList with that troop's camp
 * formation, then calls SpawnPlayer for every card that qualifies. Most of them finish by
 * notifying the game manager, setting deck emotion and closing the loading block GUI.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fields and methods used here but not declared here (m_PlayerList, m_WaveIndex, m_ProcEnable,
/// PrepareSpawnList, SpawnPlayer, ClearPlayerList, GetSpotPos and others) come from the base
/// classes.
/// </summary>
public class NDeckManager : NCardManager
{
    protected override void Awake()
    {
        base.Awake();

        // The singleton is published only after base.Awake has run. If two deck managers wake, the
        // one that wakes last is the one stored.
        NDeckManager.sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected void OnDestroy()
    {
        // The static reference is cleared unconditionally, so after destruction any code that
        // null-checks NDeckManager.sm_Instance sees no deck manager.
        NDeckManager.sm_Instance = null;
    }

    // Update is called once per frame
    protected override void Update()
    {
        // base.Update is not called. m_ProcEnable is cleared before PrepairNextWave runs, so one
        // annihilation triggers one wave transition; nothing in this class sets it back to true.
        if(NGameManager.sm_GameManager != null)
        {
            if (m_ProcEnable)
            {
                if(NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin )
                {
                    if(IsAnnihilation())
                    {
                        m_ProcEnable = false;
                        PrepairNextWave();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Returns true when the user's side has lost the current wave. The wave purpose is read from
    /// the stage's m_SpawnWaveTroopList at m_WaveIndex. It falls back to Eliminate when there is no
    /// stage data, the list is empty, the index is past the end or the entry is null.
    /// </summary>
    protected bool IsAnnihilation()
    {
        NWavePurpose wavePurpose = NWavePurpose.Eliminate;
        NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        if(stageData != null)
        {
            if(stageData.m_SpawnWaveTroopList.Count > 0)
            {
                if(m_WaveIndex < stageData.m_SpawnWaveTroopList.Count)
                {
                    if(stageData.m_SpawnWaveTroopList[m_WaveIndex] != null)
                    {
                        wavePurpose = stageData.m_SpawnWaveTroopList[m_WaveIndex].m_WavePurpose;
                    }                    
                }             
            }
        }
        

        // In a Protect wave the side loses as soon as any of its units in the card group named
        // by m_PurposeValue has died. That group check waits for the unit to die, and it is
        // tested for every unit before the whole-squad check. This
        // branch only runs when stageData and the current wave entry exist, because wavePurpose
        // defaults to Eliminate.
        if(wavePurpose == NWavePurpose.Protect)
        {
            int nDeathCount = 0;
            foreach (NPlayerStateInfo info in m_PlayerList)
            {
                if (info.m_Death) ++nDeathCount;


                if (info.m_Death && info.m_Player != null)
                {
                    if (info.m_Player.CardInst.CardData.m_CardGroup == stageData.m_SpawnWaveTroopList[m_WaveIndex].m_PurposeValue)
                    {
                        return true;
                    }
                }
            }

            // 아군이 전멸
            if (nDeathCount >= m_PlayerList.Count)
            {
                return true;
            }
        }
        else
        {
            // Eliminate, or any purpose other than Protect: 3 dead out of 4 gives false and 4 out
            // of 4 gives true. An empty m_PlayerList gives 0 >= 0, so it also counts as
            // annihilated.
            int nDeathCount = 0;
            foreach (NPlayerStateInfo info in m_PlayerList)
            {
                if (info.m_Death) ++nDeathCount;
            }

            // 전멸
            if (nDeathCount >= m_PlayerList.Count)
            {
                return true;
            }
        }
        


        return false;
    }

    // 다음 전차에 필요한 요소들을 준비한다.
    protected override void PrepairNextWave()
    {
        // m_WaveIndex is raised before anything else. The Invade branch below, the next
        // IsAnnihilation lookup and SpawnInvadeDeckCo all read the new value.
        m_WaveIndex++;

        NGameMode gameMode = NGameManager.sm_GameManager.GetGameMode();
        // Modes not listed here, GameView included, do nothing beyond the index increment.
        switch (gameMode)
        {
            case NGameMode.Adventure:
            case NGameMode.CrystalDungeon:
            case NGameMode.Infinity:
            case NGameMode.Dragon:
            case NGameMode.GuildWar:
            case NGameMode.DeathTemple:
            case NGameMode.Challenge:
            case NGameMode.Quest:
            case NGameMode.DailyDungeon:
            case NGameMode.Event:
            case NGameMode.Raid:
            case NGameMode.PvPFriend:
            case NGameMode.Story:
            case NGameMode.RoadTrial:
                {
                    if (NGameManager.sm_GameManager) // 게임 오버 시간 끊기
                    {
                        // GameOverWait is set at once. The coroutine is started on the game
                        // manager rather than on this object, so it keeps running there and moves
                        // the state to GameOver after 3.1 seconds.
                        NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
                        NGameManager.sm_GameManager.ClearAiAndUltimate(false);
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameOverWait);
                        NGameManager.sm_GameManager.StartCoroutine(NGameManager.sm_GameManager.SetGameStateCo(NGameState.NGameState_GameOver, 3.1f));
                    }

                    // Raid shows the Battle_End notice instead of the defeat notice the other
                    // listed modes use.
                    if(NGameManager.sm_GameManager.GetGameMode() == NGameMode.Raid)
                    {
                        NNotice.OpenNotice(NUtil.Localize("Battle_End")); // 레이드 우리 전멸.
                    }
                    else
                    {
                        NNotice.OpenNotice(NUtil.Localize("Battle_Defeat")); // 포기 하셨습니다.
                    }

                    
                }
                break;

            case NGameMode.Invade:
                {   
                    bool gameOver = false;

                    // The battle ends once the raised index reaches the integer value of
                    // TroopsNo_3. Below that, it ends only if no later Invade troop has cards.
                    if (m_WaveIndex >= (int)NTroopsNo.TroopsNo_3)
                    {
                        gameOver = true;
                    }

                    if(!gameOver)
                    {
                        bool bCheckNextWave = false;
                        // Troop numbers from m_WaveIndex + 1 up to TroopsNo_3 inclusive are cast
                        // to NTroopsNo. The scan stops at the first Invade troop whose card array
                        // is non-null and non-empty. For example, with m_WaveIndex now 1, troops
                        // (NTroopsNo)2 up to TroopsNo_3 are checked.
                        for (int i = m_WaveIndex + 1; i < (int)NTroopsNo.TroopsNo_3 + 1; ++i)
                        {
                            NCardInstance[] cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Invade, (NTroopsNo)i);

                            if (cardInstList != null)
                            {
                                if (cardInstList.Length > 0)
                                {
                                    bCheckNextWave = true;
                                    break;
                                }
                            }

                        }

                        if (!bCheckNextWave)
                        {
                            gameOver = true;
                        }
                    }


                    // On this path the state goes straight to GameOver with no GameOverWait stage,
                    // unlike the first case block.
                    if (gameOver) // 마지막 전차 까지 종료
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameOver); // 게임 오버
                        NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f); // 게임 오버 시간 끊기
                        NGameManager.sm_GameManager.ClearAiAndUltimate(false);
                        NNotice.OpenNotice(NUtil.Localize("Battle_Invade_Fail")); // 몬스터가 당신을 처치하였습니다.
                    }
                    else // 다음 전차 준비
                    {
                        // Leftover buffs and the ultimate are cleared before the state changes to
                        // SpawnTroop, so the next troop does not start with effects from the
                        // previous fight.
                        NGameManager.sm_GameManager.ClearExpireBuffInst();
                        NGameManager.sm_GameManager.ClearBuffInst(true);
                        NGameManager.sm_GameManager.ClearUltimate();
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_SpawnTroop); // 다음 전차 스폰
                        NNotice.OpenNotice(NUtil.Localize("Battle_Invade_NextTroop")); // 남은 몬스터가 있습니다. 다음 전차로 진입합니다.
                    }
                }
                break;

            case NGameMode.GameView:
                break;

        }
    }
    /// <summary>
    /// Spawns the user's deck for the given troop type. The troop number is the selected one, falls
    /// back to TroopsNo_1 when none is selected, and is forced to TroopsNo_1 in Challenge, Raid,
    /// Story, DeathTemple and GameView. Each qualifying card is spawned in its own frame.
    /// </summary>
    private IEnumerator TroopSpawnDeckCo(TroopType troopType)
    {
        if (NCardTroopInven.sm_Instance == null)
        {
            yield break;
        }

        NStageData stageData = null;
        if (NStageInstance.sm_Instance)
        {
            stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        }

        NCardInstance[] deckList = null;

        NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        if (troopsNo == NTroopsNo.TroopsNo_None)
        {
            troopsNo = NTroopsNo.TroopsNo_1;
        }

        if (NGameManager.sm_GameManager != null)
        {
            if (NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge || NGameManager.sm_GameManager.GetGameMode() == NGameMode.Raid
                || NGameManager.sm_GameManager.GetGameMode() == NGameMode.Story || NGameManager.sm_GameManager.GetGameMode() == NGameMode.DeathTemple
                || NGameManager.sm_GameManager.GetGameMode() == NGameMode.GameView)
            {
                troopsNo = NTroopsNo.TroopsNo_1;
            }
        }

        // 소환_기본
        deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(troopType, troopsNo);
        // The spawn list is prepared, always for wave 0, only when the troop number is at most
        // TroopsNo_3.
        if (troopsNo <= NTroopsNo.TroopsNo_3)
        {
            PrepareSpawnList(0, false, troopType, NCardTroopInven.sm_Instance.GetCampFormation(troopType, troopsNo));
        }

        // firstTry stays true when there is no stage data or the stage has not been cleared yet.
        // Override entries marked m_Once are only honoured while it is true.
        bool firstTry = true;
        if (stageData != null)
        {
            if (NUserInstance.sm_Instance.IsClearStage(stageData))
            {
                firstTry = false;
            }
        }

        if (deckList != null)
        {
            for (int i = 0; i < deckList.Length; i++)
            {
                if (deckList[i] == null || deckList[i].CardData == null) continue;

                //우리팀 특정카드 스폰 체크
                if(NStageInstance.sm_Instance.CheckSpawnCardInst(stageData, deckList[i]) == false)
                {
                    continue;
                }

                // A deck card is held back when any usable override entry, for any wave, shares
                // its card group or its slot position. For example, an entry with slot 2 removes
                // whichever deck card sits in slot 2, even when its group differs.
                if (stageData.m_OverrideDeckIdxList != null)
                {
                    //강제 소환 카드 체크
                    bool bOverride = false;
                    foreach(NOverrideDeck overrideDeck in stageData.m_OverrideDeckIdxList)
                    {
                        if (overrideDeck == null) continue;

                        if (overrideDeck.m_Once == true && firstTry == false)
                        {
                            continue;
                        }

                        NCardData findCardData = NDataManager.sm_Instance.FindCardData(overrideDeck.m_CardIndex);
                        if (findCardData == null) continue;

                        if (findCardData.m_CardGroup == deckList[i].CardData.m_CardGroup || overrideDeck.m_SlotPostion == deckList[i].GetDeckSlotPos(troopType))
                        {
                            bOverride = true;
                            break;
                        }
                    }
                    if (bOverride == true)
                    {
                        continue;
                    }
                }

                SpawnPlayer(deckList[i], false, false, NTeamFlag.User, troopType, troopsNo);
                // Only cards that are actually spawned yield a frame. Skipped cards cost no frame.
                yield return null;
            }
        }

        // Emotion and the spawn notification happen after all deck cards are spawned, including
        // when deckList was null.
        SetDeckEmotion(false);
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(false);
        }

        yield return null;
    }

    /// <summary>
    /// Spawns the stage's forced override cards for one wave into the Base troop. Unlike
    /// TroopSpawnDeckCo, the game mode does not force troop 1 here. Units for waves after 0 enter
    /// from behind their spot: they start 10 units back along GetSpotRot(waveIdx) and are ordered
    /// to move forward.
    /// </summary>
    public IEnumerator SpawnOverrideDeckCo(int waveIdx)
    {
        NStageData stageData = null;
        if (NStageInstance.sm_Instance)
        {
            stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        }
        
        NTroopsNo troopsNo = NTroopsNo.TroopsNo_None;
        if (NCardTroopInven.sm_Instance)
        {
            troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        }
        if (troopsNo == NTroopsNo.TroopsNo_None)
        {
            troopsNo = NTroopsNo.TroopsNo_1;
        }

        TroopType troopType = TroopType.Troop_Base;
        if (troopsNo <= NTroopsNo.TroopsNo_3)
        {
            if (NCardTroopInven.sm_Instance != null)
            {
                // Wave 0 prepares spawn list 0, but any later wave prepares waveIdx + 1. For
                // example, waveIdx 1 prepares list 2, which matches the GetSpotPos(waveIdx + 1)
                // target used below.
                if (waveIdx == 0)
                {
                    PrepareSpawnList(waveIdx, false, troopType, NCardTroopInven.sm_Instance.GetCampFormation(troopType, troopsNo));
                }
                else
                {
                    PrepareSpawnList(waveIdx + 1, false, troopType, NCardTroopInven.sm_Instance.GetCampFormation(troopType, troopsNo));
                }
            }
        }


        bool spawnPlayer = false;
        if (stageData != null)
        {
            // 카드_강제소환_Start
            if (stageData.m_OverrideDeckIdxList != null)
            {
                bool firstTry = true;
                if (stageData != null)
                {
                    if (NUserInstance.sm_Instance.IsClearStage(stageData))
                    {
                        firstTry = false;
                    }
                }

                foreach (NOverrideDeck overrideDeck in stageData.m_OverrideDeckIdxList)
                {
                    // Entries are skipped when their card index is 0, when they belong to another
                    // wave, or when they are m_Once entries and the stage is already cleared.
                    if (overrideDeck.m_CardIndex == 0)
                    {
                        continue;
                    }
                    if (overrideDeck.m_Wave != waveIdx)
                    {
                        continue;
                    }
                    if (overrideDeck.m_Once == true && firstTry == false)
                    {
                        continue;
                    }

                    NCardData cardData = NDataManager.sm_Instance.FindCardData(overrideDeck.m_CardIndex);
                    if (cardData == null)
                    {
                        Debug.Log("NDeckManager::cant find override cardData(" + overrideDeck.m_CardIndex + ").");
                        continue;
                    }

                    // Each override unit is a new card instance rather than one from the user's
                    // inventory. Card_Seq gets a random value from 0 to 99999998, since the
                    // integer Random.Range excludes its upper bound.
                    NCardInstance cardInst = new NCardInstance(cardData);
                    cardInst.Card_Seq = (ulong)Random.Range(0, 99999999);

                    // A positive m_Level on the entry wins. Zero or a negative value falls back to
                    // the stage's m_StageLevel.
                    if (overrideDeck.m_Level > 0)
                    {
                        cardInst.Level = overrideDeck.m_Level;
                    }
                    else
                    {
                        cardInst.Level = (int)stageData.m_StageLevel;
                    }

                    if (overrideDeck.m_SlotPostion > 0)
                    {
                        cardInst.SetDeckSlotPos(troopType, troopsNo, (byte)overrideDeck.m_SlotPostion);
                    }

                    NPlayerStateInfo info = SpawnPlayer(cardInst, false, false, NTeamFlag.User, troopType, troopsNo);
                    if(info != null)
                    {
                        // Wave 0 units stay where SpawnPlayer placed them. Only units for later
                        // waves lose their collider, are added to the main camera's chase list and
                        // walk in.
                        if (waveIdx > 0)
                        {
                            spawnPlayer = true;

                            info.m_Player.SetCollider(false);
                            if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_MainCamera != null)
                            {
                                NGameManager.sm_GameManager.m_MainCamera.AddChaseObj((info.m_Player.gameObject));
                            }

                            
                            Vector3 vStepStartPos = info.m_Player.transform.position;

                            // Both branches put the unit at the same offset start. An entry with a
                            // slot walks back to its own spawn position, while one without a slot
                            // walks to the shared spot of the next wave.
                            if (overrideDeck.m_SlotPostion > 0)
                            {
                                info.m_Player.transform.position = vStepStartPos + GetSpotRot(waveIdx) * (Vector3.back * 10f);
                                info.m_Player.m_Ai.SetAiState_Move(vStepStartPos);
                            }
                            else
                            {
                                info.m_Player.transform.position = vStepStartPos + GetSpotRot(waveIdx) * (Vector3.back * 10f);
                                info.m_Player.m_Ai.SetAiState_Move(GetSpotPos(waveIdx + 1));
                            }

                            

                            
                        }                                            
                    }                    

                    // This yield follows every entry that gets past the filters, including ones
                    // where SpawnPlayer returned null.
                    yield return null;
                }
            }
        }

        // spawnPlayer is only ever set for waves after 0. The deck info GUI is rebuilt only when
        // at least one such unit appeared.
        if(spawnPlayer)
        {
            if(waveIdx > 0)
            {
                if (NSceneGameRootGui.sm_Instance != null)
                {
                    // 레벨 달라질 경우를 위해서.
                    NSceneGameRootGui.sm_Instance.InitDeckInfoGuiAllPlayer();
                }
            }
        }
        

        yield return null;
    }

    // 3.모든배틀 공통 부분
    public IEnumerator SpawnDeckCo()
    {
        // The player list is emptied first. Override units for wave 0 are then spawned before the
        // regular Base deck, and each coroutine finishes before the next one starts. The loading
        // block closes only after both are done.
        ClearPlayerList();
        
        yield return StartCoroutine(SpawnOverrideDeckCo(0));
        yield return StartCoroutine(TroopSpawnDeckCo(TroopType.Troop_Base));
        
        NLoadingBlockGui.CloseLoadingBlockGui();

        yield return null;
    }

    /// <summary>
    /// Spawns the RoadTrial team from troop 1. If that troop is empty, a single-card deck is built
    /// from the master card and placed in slot 1. Cards that are past their period end, or whose
    /// road_trial_hp_rate is 0, are left out.
    /// </summary>
    public IEnumerator SpawnRoadTrialDeckCo()
    {
        ClearPlayerList();
        
        if (NSession.sm_Session == null || NCardTroopInven.sm_Instance == null)
        {
            NLoadingBlockGui.CloseLoadingBlockGui();
            yield break;
        }

        NCardInstance[] deckList = null;
        if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_RoadTrial))
        {
            // deckList is still null at this point, so whenever the RoadTrial troop is empty the
            // fallback array is always built.
            if (deckList == null || deckList.Length == 0)
            {
                deckList = new NCardInstance[1];
                deckList[0] = new NCardInstance(NUserInstance.sm_Instance.MasterCardInst);
            }

            deckList[0].SetDeckSlotPos(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1, 1);
        }
        else
        {
            deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
        }

        NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
        PrepareSpawnList(0, false, TroopType.Troop_RoadTrial, campType);
        if (deckList != null)
        {
            for (int i = 0; i < deckList.Length; i++)
            {
                if (deckList[i] == null)
                    continue;
                if (deckList[i].GetPeriodEndCheck() == true)
                    continue;
                if ((byte)deckList[i].BaseInfo.road_trial_hp_rate == 0)
                    continue;

                NPlayerStateInfo info = SpawnPlayer(deckList[i], false, false, NTeamFlag.User, TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
                if (null != info)
                {
                    // Hp and Mana are scaled by the per-card percent rates, using float arithmetic
                    // before rounding. For example, Hp 333 at rate 50 gives 166.5, which
                    // Mathf.RoundToInt rounds to the even value 166. A mana rate of 0 leaves the
                    // unit with 0 Mana.
                    info.m_Player.m_Ability.Hp = Mathf.RoundToInt((float)info.m_Player.m_Ability.Hp * (byte)deckList[i].BaseInfo.road_trial_hp_rate / 100);
                    info.m_Player.m_Ability.Mana = Mathf.RoundToInt((float)info.m_Player.m_Ability.Mana * (byte)deckList[i].BaseInfo.road_trial_mp_rate / 100);
                }
            }
        }

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(false);
        }

        SetDeckEmotion(false);
        NLoadingBlockGui.CloseLoadingBlockGui();

        yield return null;
    }

    /// <summary>
    /// Spawns the DeathTemple troop 1 team, skipping null and expired cards. All units spawn within
    /// the same frame, and the deck gauge is hidden afterwards.
    /// </summary>
    public IEnumerator SpawnSurvivalDeckCo()
    {
        ClearPlayerList();

        if (NSession.sm_Session == null || NCardTroopInven.sm_Instance == null) {
            NLoadingBlockGui.CloseLoadingBlockGui();
            yield break;
        }

        NCardInstance[] cardInstList = null;
        cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1);

        NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1);
        PrepareSpawnList(0, false, TroopType.Troop_DeathTemple, campType);
        if (cardInstList != null) {
            for (int i = 0; i < cardInstList.Length; i++) {
                if (cardInstList[i] == null)
                    continue;
                if (cardInstList[i].GetPeriodEndCheck() == true)
                    continue;
                SpawnPlayer(cardInstList[i], false, false, NTeamFlag.User, TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1);
            }
        }

        if (NGameManager.sm_GameManager != null) {
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(false);
        }
        
        ShowDeckGauge(false);
        SetDeckEmotion(false);
        NLoadingBlockGui.CloseLoadingBlockGui();
    }

    /// <summary>
    /// The player list is not cleared here. Troop selection follows TroopSpawnDeckCo, which forces
    /// troop 1 only while the game mode is Raid, Challenge, Story, DeathTemple or GameView.
    /// </summary>
    public IEnumerator SpawnRaidCo()
    {
        yield return StartCoroutine(TroopSpawnDeckCo(TroopType.Troop_Raid));

        NLoadingBlockGui.CloseLoadingBlockGui();

        yield return null;
    }

    /// <summary>
    /// Spawns the cards held in the session's m_SelectCardInstList into the Base troop. SpawnPlayer
    /// receives a new NCardInstance built from each entry. If the session or its list is missing,
    /// the coroutine stops without notifying the game manager. This coroutine never closes the
    /// loading block; it only advances its slider once per spawned card.
    /// </summary>
    public IEnumerator SpawnGameViewCo()
    {
        ClearPlayerList();

        NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;

        if (NGameManager.sm_GameManager != null)
        {
            if (NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge || NGameManager.sm_GameManager.GetGameMode() == NGameMode.Raid
                || NGameManager.sm_GameManager.GetGameMode() == NGameMode.Story || NGameManager.sm_GameManager.GetGameMode() == NGameMode.DeathTemple)
            {
                troopsNo = NTroopsNo.TroopsNo_1;
            }
        }

        if (troopsNo == NTroopsNo.TroopsNo_None)
        {
            troopsNo = NTroopsNo.TroopsNo_1;
        }

        if (troopsNo <= NTroopsNo.TroopsNo_3 && NCardTroopInven.sm_Instance)
        {
            PrepareSpawnList(0, false, TroopType.Troop_Base, NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, troopsNo));
        }

        List<NCardInstance> deckList = null;
        if (NSession.sm_Session != null)
        {
            deckList = NSession.sm_Session.m_SelectCardInstList;
        }

        if (deckList == null)
        {
            yield break;
        }

        for (int i = 0; i < deckList.Count; ++i)
        {
            NCardInstance cardInst = deckList[i];

            if (cardInst == null || cardInst.CardData == null)
            {
                continue;
            }

            NCardInstance copyCardInst = new NCardInstance(cardInst);
            // An entry that has no slot for this troop gets its list position plus one. For
            // example, the third entry (i = 2) is placed in slot 3.
            if (copyCardInst.GetDeckSlotPos(TroopType.Troop_Base, troopsNo) == 0)
            {
                copyCardInst.SetDeckSlotPos(TroopType.Troop_Base, troopsNo, (byte)(i + 1));
            }

            SpawnPlayer(copyCardInst, false, false, NTeamFlag.User, TroopType.Troop_Base, troopsNo);

            NLoadingBlockGui.AddSlider();

            yield return null;
        }

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(false);
        }

        SetDeckEmotion(false);

        yield return null;
    }

    /// <summary>
    /// Swaps the on-field team for the Invade troop of the current wave after an optional delay in
    /// seconds. Each existing unit runs DestroyPlayer(2f) on its own object, and the list is
    /// emptied directly without ClearPlayerList.
    /// </summary>
    public IEnumerator SpawnInvadeDeckCo( float waitTime )
    {
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        foreach (NPlayerStateInfo info in m_PlayerList)
        {
            if (info.m_Player != null)
            {
                info.m_Player.StartCoroutine(info.m_Player.DestroyPlayer(2f));
            }
        }
        m_PlayerList.Clear();


        NCardInstance[] deckList = null;

        // The troop number is the wave index plus one, cast to NTroopsNo. For example, after
        // PrepairNextWave raises m_WaveIndex from 0 to 1, troop (NTroopsNo)2 is spawned.
        NTroopsNo selectTrooNo = (NTroopsNo)(m_WaveIndex + 1);
        deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Invade, selectTrooNo);

        int enemyWaveIndex = 0;
        if (NEnemyManager.sm_Instance != null)
        {
            enemyWaveIndex = NEnemyManager.sm_Instance.m_WaveIndex;
        }
        // Spawn positions are prepared using the enemy manager's wave index, or 0 when there is no
        // enemy manager, and only while m_WaveIndex is below TroopsNo_3.
        if (m_WaveIndex < (int)NTroopsNo.TroopsNo_3)
        {
            PrepareSpawnList(enemyWaveIndex, false, TroopType.Troop_Invade, NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Invade, selectTrooNo));
        }
        if (deckList != null)
        {
            for (int i = 0; i < deckList.Length; i++)
            {
                if (deckList[i].GetPeriodEndCheck() == true)
                    continue;
                SpawnPlayer(deckList[i], false, false, NTeamFlag.User, TroopType.Troop_Invade, selectTrooNo);
            }
        }

        if (NGameManager.sm_GameManager != null)
        {
            // This is the only spawn path here that passes true to OnNotify_OnSpawnDeck.
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(true);
        }

        SetDeckEmotion(false);
        NLoadingBlockGui.CloseLoadingBlockGui();

        yield return null;
    }

    /// <summary>
    /// Spawns the Pvp troop 1 team. If that troop is empty, the master card is placed in slot 1.
    /// Expired cards are skipped. Unlike the other spawn paths, deck emotion is set with true.
    /// </summary>
    public IEnumerator SpawnChallengeDeckCo()
    {
        ClearPlayerList();

        if (NSession.sm_Session == null || NCardTroopInven.sm_Instance == null)
        {
            NLoadingBlockGui.CloseLoadingBlockGui();
            yield break;
        }

        NCardInstance[] cardInstList = null;
        if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_Pvp))
        {
            if (cardInstList == null || cardInstList.Length == 0)
            {
                cardInstList = new NCardInstance[1];
                cardInstList[0] = new NCardInstance(NUserInstance.sm_Instance.MasterCardInst);
            }

            cardInstList[0].SetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1, 1);
        }
        else
        {
            cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
        }

        NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
        PrepareSpawnList(0, false, TroopType.Troop_Pvp, campType);
        if (cardInstList != null)
        {
            for (int i = 0; i < cardInstList.Length; i++)
            {
                if (cardInstList[i] == null) continue;
                if (cardInstList[i].GetPeriodEndCheck() == true)
                    continue;
                SpawnPlayer(cardInstList[i], false, false, NTeamFlag.User, TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
            }
        }

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.OnNotify_OnSpawnDeck(false);
        }
        


        ShowDeckGauge(false);
        SetDeckEmotion(true);

        NLoadingBlockGui.CloseLoadingBlockGui();

        yield return null;
    }

    public override void OnNotify_PlayerState(NPlayer nPlayer)
    {
        base.OnNotify_PlayerState(nPlayer);
    }

    /// <summary>
    /// Orders every living player that has an AI to attack-move to a point 6 units along +x from
    /// where it stands now. For example, a unit at (2, 0, 5) is sent toward (8, 0, 5). Null
    /// entries, dead entries and entries without a player or AI are skipped.
    /// </summary>
    public override void SetBattleTargetPosition()
    {
        foreach (NPlayerStateInfo info in m_PlayerList)
        {
            if (info == null) continue;
            if (info.m_Death == true) continue;
            if (info.m_Player == null) continue;
            if (info.m_Player.m_Ai == null) continue;

            Vector3 vTarget = info.m_Player.transform.position;
            vTarget.x += 6;

            info.m_Player.m_Ai.SetAiState_AttackMove(vTarget);
        }
    }

    /// <summary>
    /// Holds the active deck manager: assigned in Awake, reset to null in OnDestroy, and null
    /// before any instance wakes.
    /// </summary>
    public static NDeckManager sm_Instance = null;
}

/*
 * Runs the enemy side of a battle. Each frame, Update asks IsAnnihilation whether the current
 * wave's goal has been met. When it has, control passes to PrepairNextWave, which advances
 * m_WaveIndex and, depending on the game mode, either starts a session clear coroutine or returns
 * the game to BattleEnd so another wave can start. Spawning is split into one coroutine per mode;
 * each builds card instances, places them through PrepareSpawnList and SpawnPlayer, notifies the
 * game manager, and clears m_SpawnPending. m_SpawnPending is the shared gate that keeps the wipe
 * check from running mid-spawn, while m_ProcTime and m_PurposeValue carry each wave's timer and
 * counter from frame to frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemy-side card manager that works on the inherited m_PlayerList and is reached by other code
/// through the static sm_Instance.
/// </summary>
public class NEnemyManager : NCardManager
{
	public NEnemyManager()
	{
	}
	
	/// <summary>
	/// The base Awake runs before this object is published. The assignment is unconditional, so a
	/// later instance replaces an earlier one in sm_Instance.
	/// </summary>
	protected override void Awake()
	{	
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected void OnDestroy()
	{
		// Clears the static reference so other code no longer reaches this manager once it is
		// destroyed.
		sm_Instance = null;
	}

	protected override void Update()
	{
		// The order of these checks matters because IsAnnihilation has side effects: it advances
		// timers, counts down m_PurposeValue and can start spawn coroutines. Short-circuit
		// evaluation means those effects happen only while the flag is on, no spawn is pending and
		// the battle state is BattleBegin.
		if (m_ProcEnable &&
			!m_SpawnPending && //!> : target이 없는 (웨이브 생성중에는 이 루틴을 타지 않습니다)다면.
			NGameManager.IsValid() &&
			NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin &&	//!> : Battle 시작한 경우만 체크
			IsAnnihilation() )																//!> : 적 전멸
		{
			// Clearing m_ProcEnable first stops Update from entering this branch again on the
			// following frames until the flag is set true again.
			m_ProcEnable = false;

			bool isTuto = false;
			if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
				isTuto = true;
			// Outside a tutorial the next wave is prepared at once. During a tutorial a
			// slow-motion time scale is started, m_ClearSlow is set false so that PrepairNextWave
			// does not start a second slow-motion when it finally runs, and PrepairNextWaveCo is
			// left to wait for the tutorial to end.
			if (!isTuto)
				PrepairNextWave();
			else
			{
				m_ClearSlow = false;
				if (NGameManager.IsValid())
					NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);

				StartCoroutine(PrepairNextWaveCo());
			}
		}
	}

	/// <summary>
	/// Polls every 0.1 seconds and calls PrepairNextWave exactly once, on the first poll where no
	/// tutorial is playing, then ends. If a tutorial keeps playing, the coroutine keeps polling for
	/// as long as this component runs it.
	/// </summary>
	private IEnumerator PrepairNextWaveCo()
	{
		while (true)
		{
			bool isTuto = false;
			if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
				isTuto = true;
			if (!isTuto)
			{
				PrepairNextWave();
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Looks up the goal of the current wave and tests it. It returns true when the wave counts as
	/// finished, and some goals also run countdowns or start new batches as side effects.
	/// </summary>
	protected bool IsAnnihilation()
	{
		// 웨이브 체크해서 웨이브에 따른 전멸 루틴
		NWavePurpose purpose =NWavePurpose.Eliminate;
		// NStageInstance.sm_Instance is used without a validity check, so this method expects a
		// stage instance to exist while a battle is running.
		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData != null && stageData.m_SpawnWaveTroopList.Count > 0)
		{            
			// The index is clamped so that an m_WaveIndex past the end still reads the last entry.
			// For example, with 3 waves and m_WaveIndex 5 the clamp gives 2. A missing stage, an
			// empty wave list or a null entry leaves the default goal, Eliminate.
			int waveIdx = Mathf.Clamp(m_WaveIndex, 0, stageData.m_SpawnWaveTroopList.Count - 1);
			if (stageData.m_SpawnWaveTroopList[waveIdx] != null)
			{
				purpose = stageData.m_SpawnWaveTroopList[waveIdx].m_WavePurpose;
			}
		}

		switch (purpose)
		{
			case NWavePurpose.Eliminate:
				{
					// An empty m_PlayerList gives 0 >= 0, so a wave with no enemies counts as
					// wiped. Null entries are skipped when counting deaths.
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count)
					{
						return true;
					}
				}
				break;
			// Protect uses the same all-enemies-dead test as Eliminate.
			case NWavePurpose.Protect:
				{
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count)
					{
						return true;
					}
				}
				break;
			// Here m_PurposeValue is a countdown in seconds. m_ProcTime collects game delta time,
			// and each time it reaches 1 outside a tutorial, one second is taken off the countdown
			// and the timer restarts at 0. For example, a value of 30 reaches 0 after about 30
			// seconds of play.
			case NWavePurpose.SurvivalTime:
				{
					bool isTuto = false;
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
						isTuto = true;

					// The timer still accumulates during a tutorial, while the countdown itself
					// does not move. As a result, the first tick after the tutorial ends fires on
					// the very next frame.
					m_ProcTime += NUtil.GameDeltaTime();					
					if (!isTuto && m_ProcTime >= 1.0f && m_PurposeValue > 0)
					{
						--m_PurposeValue;
						m_ProcTime = 0.0f;
					}
					
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					// The wave ends either when all enemies are dead or when the countdown reaches
					// 0. In that case every enemy still Alive is forced to 0 HP and Disabled
					// before the method returns true.
					if (deathCount >= m_PlayerList.Count || m_PurposeValue <= 0)
					{
						// Players are gathered into a separate list first, so the disabling loop
						// works over that snapshot rather than over m_PlayerList itself.
						List<NPlayer> list = new List<NPlayer>();
						foreach(NPlayerStateInfo state in sm_Instance.m_PlayerList)
						{
							if (state != null && state.m_Player != null)
							{
								list.Add(state.m_Player);
							}
						}

						foreach (NPlayer player in list)
						{
							if (player != null && player.m_PlayerState == NPlayerState.Alive)
							{
								player.m_Ability.Hp = 0;
								player.SetPlayerState(NPlayerState.Disable);
							}
						}

						return true;
					}
				}
				break;
			// Here m_PurposeValue counts the batches left inside one stage wave. Each wipe uses up
			// one batch. The method returns true only when none are left; otherwise it queues the
			// next batch and returns false, so Update does not advance the wave.
			case NWavePurpose.SurvivalWave:
				{
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count)
					{
						m_PurposeValue--;
						if (m_PurposeValue <= 0)
						{
							return true;
						}

						// Setting m_SpawnPending makes Update skip the wipe check until the spawn
						// coroutine clears the flag, which stops the same wipe from being counted
						// on later frames.
						m_SpawnPending = true;
						if (NDeckManager.sm_Instance != null)
						{
							NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.User, m_WaveIndex, false);
						}

						if (stageData != null && m_WaveIndex < stageData.m_SpawnWaveTroopList.Count)
						{
							if (stageData.m_SpawnWaveTroopList[m_WaveIndex] != null)
							{
								int tryWave = stageData.m_SpawnWaveTroopList[m_WaveIndex].m_PurposeValue;
								// The notice shows the batch now starting out of the data's total.
								// For example, with a data value of 3 and m_PurposeValue just
								// reduced to 2, it shows 3 - 2 + 1 = 2, so "2/3".
								NNotice.OpenNotice(string.Format("웨이브 {0}/{1}", tryWave - m_PurposeValue + 1, tryWave));
							}
						}
                       
                        if (NStageInstance.IsValid())
                        {
                            NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                            if (tryStageData != null)
                            {
								// The pause before the next batch defaults to 1 second unless the
								// real-turn manager supplies m_WaveWaitTime. DeathTemple spawns
								// through SpawnSurvivalWave, which loads a separate stage per
								// wave; other modes respawn the same wave entry with spawn effects
								// and a random position offset.
								float waitTime = 1.0f;
								if (NRealTurnGameManager.sm_RtInstance != null)
									waitTime = NRealTurnGameManager.sm_RtInstance.m_WaveWaitTime;
								NGameMode gameMode = tryStageData.m_GameMode;
								if (gameMode == NGameMode.DeathTemple)
									StartCoroutine(SpawnSurvivalWave(waitTime));
								else
									StartCoroutine(SpawnWaveCo(waitTime, true, true));
							}                               
                        }
                        else
                        {
                            // Without a valid stage instance, the next batch is spawned after a
                            // fixed 1-second wait.
                            StartCoroutine(SpawnWaveCo(1.0f, true, true));
                        }
						
					}
				}
				break;
			// Here m_PurposeValue is the number of batches left. A new batch is spawned either
			// every 10 seconds of game time while more than one batch remains, or straight away
			// when the field is wiped. For example, starting at 3: after 10 seconds it drops to 2
			// and a batch spawns; a wipe at 2 drops it to 1 and spawns again; a wipe at 1 returns
			// true.
			case NWavePurpose.SurvivalWave10s:
				{
					bool isFinish = false;
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count)
					{
						// When the last batch (value 1 or less) is wiped, the wave ends. An
						// earlier wipe only marks isFinish, so that the next batch is spawned
						// below in this same call.
						if (m_PurposeValue <= 1)
							return true;

						isFinish = true;
					}

					bool isTuto = false;
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
						isTuto = true;
					if (!isTuto)
						m_ProcTime += NUtil.GameDeltaTime();

					if ((m_ProcTime >= 10.0f && m_PurposeValue > 1) ||
						isFinish)
					{
						m_PurposeValue--;
						m_ProcTime = 0.0f;

						m_SpawnPending = true;
						// Batches on this path spawn with no wait. Timed batches can arrive while
						// earlier enemies are still alive, because this branch does not check for
						// a wipe.
						StartCoroutine(SpawnWaveCo(0, true, true));
					}
				}
				break;
			// Same rule as SurvivalWave10s, with a 5-second interval between timed batches.
			case NWavePurpose.SurvivalWave5s:
				{
					bool isFinish = false;
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count)
					{
						if (m_PurposeValue <= 1)
							return true;

						isFinish = true;
					}

					bool isTuto = false;
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
						isTuto = true;
					if (!isTuto)
						m_ProcTime += NUtil.GameDeltaTime();

					if ((m_ProcTime >= 5.0f && m_PurposeValue > 1) ||
						isFinish)
					{
						m_PurposeValue--;
						m_ProcTime = 0.0f;

						m_SpawnPending = true;
						StartCoroutine(SpawnWaveCo(0, true, true));
					}
				}
				break;
			// Counts down in seconds like SurvivalTime, and a batch spawns whenever the count
			// lands on a multiple of 5. That tick takes off a second count as well. For example,
			// from 12 the count ticks to 11, then to 10; 10 is a multiple of 5, so it drops to 9
			// and a batch spawns.
			case NWavePurpose.SurvivalTimeWave5s:
				{
					bool isTuto = false;
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
						isTuto = true;

					m_ProcTime += NUtil.GameDeltaTime();					
					if (!isTuto && m_ProcTime >= 1.0f && m_PurposeValue > 0)
					{
						--m_PurposeValue;
						m_ProcTime = 0.0f;

						if (m_PurposeValue % 5 == 0)
						{
							--m_PurposeValue;
							m_ProcTime = 0.0f;

							m_SpawnPending = true;
							StartCoroutine(SpawnWaveCo(0, true, true));
						}
					}
					
					// As in SurvivalTime, the wave ends when all enemies are dead or the countdown
					// reaches 0. Enemies still alive are then forced to 0 HP and Disabled.
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count || m_PurposeValue <= 0)
					{
						List<NPlayer> list = new List<NPlayer>();
						foreach(NPlayerStateInfo state in sm_Instance.m_PlayerList)
						{
							if (state != null && state.m_Player != null)
							{
								list.Add(state.m_Player);
							}
						}

						foreach (NPlayer player in list)
						{
							if (player != null && player.m_PlayerState == NPlayerState.Alive)
							{
								player.m_Ability.Hp = 0;
								player.SetPlayerState(NPlayerState.Disable);
							}
						}

						return true;
					}
				}
				break;
			// Same as SurvivalTimeWave5s, except a batch spawns whenever the count lands on a
			// multiple of 10. For example, 11 ticks to 10, which then drops to 9 as the batch
			// spawns.
			case NWavePurpose.SurvivalTimeWave10s:
				{
					bool isTuto = false;
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
						isTuto = true;

					m_ProcTime += NUtil.GameDeltaTime();
					if (!isTuto && m_ProcTime >= 1.0f && m_PurposeValue > 0)
					{
						--m_PurposeValue;
						m_ProcTime = 0.0f;

						if (m_PurposeValue % 10 == 0)
						{
							--m_PurposeValue;
							m_ProcTime = 0.0f;

							m_SpawnPending = true;
							StartCoroutine(SpawnWaveCo(0, true, true));
						}
					}
					
					int deathCount = 0;
					foreach (NPlayerStateInfo state in m_PlayerList)
					{
						if (state == null)
						{
							continue;
						}

						if (state.m_Death)
							deathCount++;
					}

					if (deathCount >= m_PlayerList.Count || m_PurposeValue <= 0)
					{
						List<NPlayer> list = new List<NPlayer>();
						foreach(NPlayerStateInfo state in sm_Instance.m_PlayerList)
						{
							if (state != null && state.m_Player != null)
							{
								list.Add(state.m_Player);
							}
						}

						foreach (NPlayer player in list)
						{
							if (player != null && player.m_PlayerState == NPlayerState.Alive)
							{
								player.m_Ability.Hp = 0;
								player.SetPlayerState(NPlayerState.Disable);
							}
						}

						return true;
					}
				}
				break;                        
		}

        return false;
	}
    
    /// <summary>
    /// Runs after an enemy spawn. Only during BattleBegin, and only for the batch-based survival
    /// goals, it adds the enemies to the camera chase list and builds their vital gauges, shown
    /// from the start. All other goals leave things as they are.
    /// </summary>
    protected override void OnSpawnDeck()
	{
		if(NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin )
		{
			NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
			if (stageData != null && stageData.m_SpawnWaveTroopList.Count > 0)
			{
				NWavePurpose purpose = NWavePurpose.Eliminate;
				int waveIndex = m_WaveIndex;

				// For DeathTemple the first entry is read, because SpawnSurvivalWave replaces
				// TryStageData with a stage fetched for each wave.
				if (stageData.m_GameMode == NGameMode.DeathTemple) {
					waveIndex = 0;
				}

				if (waveIndex < stageData.m_SpawnWaveTroopList.Count &&
					stageData.m_SpawnWaveTroopList[waveIndex] != null)
				{
					purpose = stageData.m_SpawnWaveTroopList[waveIndex].m_WavePurpose;
				}

				switch (purpose)
				{
					case NWavePurpose.SurvivalWave:
					case NWavePurpose.SurvivalWave10s:
					case NWavePurpose.SurvivalWave5s:
						{
							AddChaceList();

							CreateDeckGauge(true);
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// Spawns the troop for the current wave entry. Every exit path clears m_SpawnPending, so
	/// Update can test for a wipe again whether or not anything spawned.
	/// </summary>
	public IEnumerator SpawnWaveCo(float waitTime = 0f, bool spawnEff = false, bool randOff = false)
	{
		NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (tryStageData == null)
		{
			Debug.Log("NEnemyManager::SpawnWave::tryStageData is null.");
		}

		NSpawnTroopData spawnTroopData = null;
		// If m_WaveIndex is past the end of the wave list, spawnTroopData stays null and the
		// coroutine ends without spawning.
		if (tryStageData != null && m_WaveIndex < tryStageData.m_SpawnWaveTroopList.Count)
		{
			spawnTroopData = tryStageData.m_SpawnWaveTroopList[m_WaveIndex];
		}

		if (spawnTroopData == null || tryStageData == null)
		{
			m_SpawnPending = false;
			yield break;
		}

		// 몹들은 네트워크에 값을 안 주는 관계로 뽑기를 호스트에서 주어진 값으로 합니다
		int pickTroopIndex = 0;
		// The troop is chosen by the session for this wave index. Without a valid session the pick
		// stays 0, which takes the exit below.
		if (NSession.IsValid())
			pickTroopIndex = NSession.sm_Session.GetRandTroop(m_WaveIndex);

		// A troop index of 0 means the session gave no troop for this wave, so nothing spawns and
		// m_SpawnPending is cleared so the wipe check can run again.
		if (pickTroopIndex == 0)
		{
			m_SpawnPending = false;
			yield break;
		}

		// 생성전 잠시 대기
		if (waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		// Collects only the enemies spawned in this call, to be used as the candidates for drop
		// assignment.
		List<NPlayerStateInfo> curPlayerList = new List<NPlayerStateInfo>();

		NTroopData troopData = NDataManager.sm_Instance.FindTroopData(pickTroopIndex);
		if (troopData != null && troopData.m_CardList != null)
		{
			// The spawn list is prepared once, with the wave index and the troop's camp type,
			// before any member is spawned.
			PrepareSpawnList(m_WaveIndex, true, TroopType.Troop_Base, troopData.m_CampType);
			for (int i = 0; i < troopData.m_CardList.Length; i++)
			{
				int cardIndex = troopData.m_CardList[i];
				if (cardIndex == 0) continue;
				NCardData cardData = NDataManager.sm_Instance.FindCardData(cardIndex);
				if (cardData == null) continue;

				// 멤버들에게 레이드 스테이지 레벨을 적용
				NCardInstance cardInst = new NCardInstance(cardData);
				// Each sequence number is 1 + i plus a random integer from 0 up to 99999998,
				// because the integer upper bound is excluded. For example, member i = 2 with a
				// random value of 500 gets 503.
				cardInst.Card_Seq = (ulong)(1 + i + UnityEngine.Random.Range(0, 99999999));
				cardInst.Level = (int)tryStageData.m_StageLevel;

				if (spawnTroopData.m_WavePurpose == NWavePurpose.SurvivalWave
					|| spawnTroopData.m_WavePurpose == NWavePurpose.SurvivalWave10s
					|| spawnTroopData.m_WavePurpose == NWavePurpose.SurvivalWave5s
					|| spawnTroopData.m_WavePurpose == NWavePurpose.SurvivalTimeWave10s
					|| spawnTroopData.m_WavePurpose == NWavePurpose.SurvivalTimeWave5s)
				{
					if (spawnTroopData.m_PurposeValue > 0)
					{
						// For the survival goals, the stage level is divided by the goal value
						// using integer division. For example, a stage level of 30 with a value of
						// 4 gives level 7, and a stage level of 3 with a value of 5 gives 0, which
						// the next check raises to 1.
						cardInst.Level = (int)tryStageData.m_StageLevel / spawnTroopData.m_PurposeValue;
					}
				}

				if (cardInst.Level == 0)
				{
					cardInst.Level = 1;
				}

				// Skill levels are overridden only when the stage sets a positive skill level.
				// Skills of type Base are skipped and keep their own level.
				if (cardInst.SkillInstList != null &&
				   (int)tryStageData.m_SkillLevel > 0)
				{
					for (int j = 0; j < cardInst.SkillInstList.Length; j++)
					{
						NSkillInstance skillInst = cardInst.SkillInstList[j];
						if (skillInst == null)
						{
							continue;
						}

						if (skillInst.m_SkillData.m_SkillType == NSkillType.Base)
						{
							continue;
						}

						skillInst.m_SkillLevel = tryStageData.m_SkillLevel;
					}
				}

				// Slots are numbered from 1 in card-list order. A skipped entry (index 0 or
				// missing data) leaves its slot number unused.
				cardInst.SetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1, (byte)(i + 1));
				NPlayerStateInfo spawnPlayerInfo = SpawnPlayer(cardInst, spawnEff, true, NTeamFlag.Enemy, TroopType.Troop_Base, NTroopsNo.TroopsNo_1);

				// Enemies of the mid-boss class start a social animation right after they spawn.
				if (NGameManager.sm_GameManager.GetClassPlayer(spawnPlayerInfo.m_Player) == NConstantsCS.Troops.Mob_Class_MidBoss)
					spawnPlayerInfo.m_Player.m_Ai.AniState_Social(7);

				// 위치 어긋남
				if (randOff)
				{
					// The random offset moves each enemy by up to 1.5 units on x and on z, and
					// leaves height unchanged.
					Vector3 pos = spawnPlayerInfo.m_Player.transform.position;
					pos.x += UnityEngine.Random.Range(-1.5f, 1.5f);
					pos.z += UnityEngine.Random.Range(-1.5f, 1.5f);
					spawnPlayerInfo.m_Player.transform.position = pos;
				}
				curPlayerList.Add(spawnPlayerInfo);
				// Members appear 0.2 seconds apart, so a five-card troop takes about a second
				// after the initial wait.
				yield return new WaitForSeconds(0.2f);
			}

			// Equipment is applied once, after every member of the troop has been spawned.
			EquipPlayerList(troopData);
		}
		else
		{
			Debug.Log("SpawnWave::troopData found failed. TroopIndex: " + pickTroopIndex);
		}

		// AssignedDrop removes each player it gives a drop to from curPlayerList, so the list is
		// used up by this call.
		AssignedDrop(NStageInstance.sm_Instance.TryGameData.m_DropInfo, curPlayerList);

		UpdateRaidBossHpMana();

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();

		// OnSpawnDeck runs after the notification and before m_SpawnPending is cleared, so gauges
		// and the chase list include the whole new batch before the wipe check resumes.
		OnSpawnDeck();

		m_SpawnPending = false;
        SetDeckEmotion(false);
		yield return null;
	}

	/// <summary>
	/// Spawns the trap for the current wave. The trap index comes from TryGameData.m_WaveTrapList
	/// instead of the session. The epic members are spawned one per frame, and then a cinematic
	/// trap may be added. This coroutine never touches m_SpawnPending.
	/// </summary>
	public IEnumerator SpawnTrapCo()
	{
		ClearTrapList();

		NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (tryStageData == null)
		{
			Debug.Log("NEnemyManager::SpawnTrap::tryStageData is null.");
		}

		NSpawnTroopData spawnTroopData = null;
		if (tryStageData != null && m_WaveIndex < tryStageData.m_SpawnWaveTroopList.Count)
		{
			spawnTroopData = tryStageData.m_SpawnWaveTroopList[m_WaveIndex];
		}

		if (spawnTroopData == null || tryStageData == null)
			yield break;

		// 트랩들은 네트워크에 값을 안 주는 관계로 뽑기를 호스트에서 주어진 값으로 합니다
		int pickTrapIndex = 0;
		if (NStageInstance.sm_Instance.TryGameData.m_WaveTrapList != null &&
			m_WaveIndex < NStageInstance.sm_Instance.TryGameData.m_WaveTrapList.Count)
		{                
			pickTrapIndex = NStageInstance.sm_Instance.TryGameData.m_WaveTrapList[m_WaveIndex];
		}

		if (pickTrapIndex == 0)
			yield break;

		NTrapData trapData = NDataManager.sm_Instance.FindTrapData(pickTrapIndex);                
		if (trapData == null)
			yield break;

		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		// When there is no spawn spot for this wave, the trap is placed at the world origin with
		// no rotation.
		if (m_SpawnSpotList != null &&
			m_WaveIndex < m_SpawnSpotList.Length)
		{
			pos = m_SpawnSpotList[m_WaveIndex].transform.position;
			rot = m_SpawnSpotList[m_WaveIndex].transform.rotation;
			// rot * Vector3.back is the spot's own backward direction. For example, a spot at
			// (10,0,0) facing +z with a span of 2 places the trap at (10,0,-2).
			Vector3 back = rot * Vector3.back;
			pos += (back * m_SpotZ_PosSpan) * 1.0f;
		}                   

		List<NPlayerStateInfo> curPlayerList = new List<NPlayerStateInfo>();

		if (trapData != null)
		{
			if (trapData.m_EpicDataList != null)
			{
				for (int i = 0; i < trapData.m_EpicDataList.Length; ++i)
				{
					NCardData cardData = trapData.m_EpicDataList[i];
					if (cardData == null) continue;

					// Level falls back to 1 and the social animation to 0 (none) when the parallel
					// level and social arrays are shorter than the member list.
					int level = 1;
					int social = 0;

					if (trapData.m_EpicSocialList != null &&
						i < trapData.m_EpicSocialList.Length)
					{
						social = trapData.m_EpicSocialList[i];
					}
					if (trapData.m_EpicLevelList != null &&
						i < trapData.m_EpicLevelList.Length)
					{
						level = trapData.m_EpicLevelList[i];
					}

					NCardInstance cardInst = new NCardInstance(cardData);
					cardInst.Card_Seq = (ulong)(1 + i + UnityEngine.Random.Range(0, 99999999));
					cardInst.Level = level;
					
					NPlayerStateInfo spawnPlayerInfo = SpawnPlayer(cardInst, false, true, NTeamFlag.Enemy, TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
					if (spawnPlayerInfo == null)
						continue;

					// The position SpawnPlayer chose is overwritten. Members line up 1 unit apart
					// along world z, so member 2 sits at pos + (0,0,2).
					spawnPlayerInfo.m_Player.transform.position = pos + new Vector3(0, 0, 1.0f * i);
					spawnPlayerInfo.m_Player.transform.rotation = rot;

					if (spawnPlayerInfo.m_Player.m_Ai != null)
					{
						// The AI is rebuilt from this card instance, which now carries the trap
						// level set above.
						spawnPlayerInfo.m_Player.m_Ai.BuildAi(cardInst);
					}

					if (social > 0)
					{
						StartCoroutine(TrapSocialCo(spawnPlayerInfo.m_Player, social));
					}

					curPlayerList.Add(spawnPlayerInfo);
					yield return null;
				}
			}

			// A cinematic trap is added only when both its card data and a cinematic path are
			// present. It is spawned without a collider, model or active AI, and exists only to
			// play the cinematic at the trap position.
			if (trapData.m_TrapData != null && !String.IsNullOrEmpty(trapData.m_TrapCinePath))
			{
				// 시네마 들어있는 트랩을 스폰합니다.
				NCardInstance cardInst = new NCardInstance(trapData.m_TrapData);
				cardInst.Card_Seq = (ulong)UnityEngine.Random.Range(0, 99999999);
				NPlayerStateInfo spawnPlayerInfo = SpawnTrap(cardInst, NTeamFlag.Enemy, pos, rot);
				spawnPlayerInfo.m_Player.SetCollider(false);
				spawnPlayerInfo.m_Player.SetRenderModel(false);
				spawnPlayerInfo.m_Player.ClearModel();
				spawnPlayerInfo.m_Player.m_Ai.enabled = false;
				spawnPlayerInfo.m_Player.m_CineHandle.PlayCine(trapData.m_TrapCinePath, Vector3.one, 1.0f, true, false);
			}
		}

		// Only the epic members gathered above are drop candidates. The cinematic trap is never
		// added to curPlayerList.
		AssignedDrop(NStageInstance.sm_Instance.TryGameData.m_EpicDropInfo, curPlayerList);

		yield return null;
	}

	/// <summary>
	/// Delays a trap member's social animation until the end of the frame and, if the intro camera
	/// path is playing, until that path has stopped. When no intro path exists or it is idle, the
	/// animation starts right after the first wait.
	/// </summary>
	public IEnumerator TrapSocialCo(NPlayer nPlayer, int social)
	{
		yield return new WaitForEndOfFrame();
		
		CameraPathAnimator catmullRom = null;
		if (NRealTurnGameManager.sm_RtInstance != null &&
			NRealTurnGameManager.sm_RtInstance.m_CamIntroPath != null)
		{
			catmullRom = NRealTurnGameManager.sm_RtInstance.m_CamIntroPath.GetComponent<CameraPathAnimator>();
		}

		if (catmullRom != null && catmullRom.isPlaying == true)
		{
			while (true)
			{
				if (catmullRom.isPlaying == false)
				{					
					nPlayer.m_Ai.AniState_Social(social);
					break;
				}
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			nPlayer.m_Ai.AniState_Social(social);
		}		
		yield return null;
	}

	/// <summary>
	/// Spawns the defender troop for the current invade wave. Wave index 0 maps to troop number 1,
	/// index 1 to troop 2, and so on. The early exits return without changing m_SpawnPending.
	/// </summary>
	public IEnumerator SpawnInvadeWave()
	{
		ClearPlayerList();

		if (NSession.sm_Session == null ||
			NInvadeInven.sm_Instance == null)
		{
			yield break;
		}

		NTroopsNo selectTrooNo = (NTroopsNo)(m_WaveIndex + 1);
		NInvadeInfoInstance invadeInfoInst = NInvadeInven.sm_Instance.FindInvadeInfo();
		List<NCardInstance> deckList = invadeInfoInst.m_TroopDic.GetDeckCardList(TroopType.Troop_Invade, selectTrooNo);
		NFormationType campType = invadeInfoInst.GetFormation(selectTrooNo);
		if (deckList == null ||
			deckList.Count == 0)
		{
			// When the deck is empty but a weapon list exists, deckList stays an empty list. In
			// that case only the defence tools added below are spawned.
			if (deckList == null)
				deckList = new List<NCardInstance>();

			List<NetInvadeWeaponTroop> weaponList = invadeInfoInst.GetDeckWeaponList(TroopType.Troop_Invade, selectTrooNo);
			if (weaponList == null ||
				weaponList.Count == 0)
			{
				// With neither deck cards nor weapons, the invade master card is spawned alone. If
				// there is no master either, nothing spawns.
				if (invadeInfoInst.m_MasterInst != null)
				{
					deckList.Add(new NCardInstance(invadeInfoInst.m_MasterInst));
				}
				else
				{
					yield break;
				}
			}
		}
        
		NCardInstance defenceCardInst = null;
		// Defence tools for slots 1 and 2 are each added only when one is created.
		defenceCardInst = invadeInfoInst.CreateDefenceToolCardInstance(selectTrooNo, 1);
		if (defenceCardInst != null)
		{
			deckList.Add(defenceCardInst);
		}

		defenceCardInst = invadeInfoInst.CreateDefenceToolCardInstance(selectTrooNo, 2);		
		if (defenceCardInst != null)
		{
			deckList.Add(defenceCardInst);
		}
                    
		PrepareSpawnList(m_WaveIndex, true, TroopType.Troop_Invade, campType);
                
		foreach (NCardInstance cardInst in deckList)
		{
			NPlayerStateInfo spawnPlayerInfo = SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy, TroopType.Troop_Invade, selectTrooNo);
			if (spawnPlayerInfo != null && spawnPlayerInfo.m_DeckSlot >= 4/*디팬스 툴 타입*/)
				spawnPlayerInfo.m_Player.m_DestroyOnDeath = true;//몬스터와 같이 스폰되고 파괴되지 않는것이 이상하다...한 웨이브가 끝날때 자동 파괴 체크
		}

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();


		m_SpawnPending = false;
        SetDeckEmotion(false);
		yield return null;
	}

	/// <summary>
	/// Spawns the enemy guild's gate defenders. Every one of the five positions is always filled: a
	/// card from the enemy deck whose slot matches, or otherwise a fixed placeholder card. Members
	/// spawn 0.2 seconds apart.
	/// </summary>
	public IEnumerator SpawnGuildWar()
	{
		// 이전에 스폰되어 있는 놈들 제거
		m_PlayerList.Clear();

		// The gate defaults to GateDoor when no guild war instance is available. Its value is cast
		// to a troop number to look up the deck for that gate.
		NGuildGate tryGuildGate = NGuildGate.GateDoor;
		if (NGuildInven.IsValid() &&
			NGuildInven.sm_Instance.GuildWarInst != null)
		{
			tryGuildGate = NGuildInven.sm_Instance.GuildWarInst.TryGuildGate;
		}

		NGuildInstance enemyGuild = NGuildInven.sm_Instance.Find_GuildInst(NGuildInven.sm_Instance.EnemyGuildSeq);
		if (enemyGuild != null)
		{
			NCardInstance[] deckList = enemyGuild.GuildCastleInst.TroopDic.GetDeckCardArray(TroopType.Troop_Guild, (NTroopsNo)tryGuildGate);
			NFormationType campType = enemyGuild.GuildCastleInst.GetDeckCampType(tryGuildGate);

			PrepareSpawnList(m_WaveIndex, true, TroopType.Troop_Guild, campType);

            NCardData frontData = NDataManager.sm_Instance.FindCardData(83);
            NCardData backData = NDataManager.sm_Instance.FindCardData(103);
			// 길드전에서는 무조건 5명을 배치합니다
			for (int i = 0; i < 5; i++)
			{
				NCardInstance cardInst = null;
				if (deckList != null)
				{
					for (int j = 0; j < deckList.Length; j++)
					{
						// Linear search for the card whose slot matches position i + 1. If two
						// cards share a slot, the first one in the array wins.
						if (i + 1 == deckList[j].GetDeckSlotPos(TroopType.Troop_Guild, (NTroopsNo)tryGuildGate))
						{
							cardInst = deckList[j];
							break;
						}
					}
				}
				
				if(cardInst == null)// 에러 처리
				{
					// The placeholder for a missing position is chosen by whether that slot is
					// front line in the gate's formation. Each placeholder gets a random sequence
					// number and the slot it fills.
					if (IsFrontLine(campType, (byte)(i+1)))
					{
						cardInst = new NCardInstance(frontData);
					}
					else
					{
						cardInst = new NCardInstance(backData);
					}

					cardInst.Card_Seq = (ulong)(1 + i + UnityEngine.Random.Range(0, 99999999));
					cardInst.SetDeckSlotPos(TroopType.Troop_Guild, (NTroopsNo)tryGuildGate, (byte)(i + 1));
				}

				// The spawn uses troop number 1 whatever the gate, while the card's slot position
				// was set for the gate's troop number.
				SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy, TroopType.Troop_Guild, NTroopsNo.TroopsNo_1);
				yield return new WaitForSeconds(0.2f);
			}
		}

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();

		m_SpawnPending = false;
        SetDeckEmotion(false);
		yield return null;
	}

	/// <summary>
	/// Spawns the road-trial opponent with the fixed FormationType_32. When the match troop is
	/// empty, the master card is spawned alone in slot 1, using a card info of index 1 when no
	/// master card is given.
	/// </summary>
	public IEnumerator SpawnRoadTrialWave()
	{
		ClearPlayerList();

		if (NSession.sm_Session == null ||
			NRoadTrialInven.IsValid() == false)
		{
			yield break;
		}

		NFormationType campType = NFormationType.FormationType_32;
		NCardInstance[] deckList = null;
		if(NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.Empty() == true)
		{
			NCardInfo masterCardInfo = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Master_card;
			if(masterCardInfo == null)
			{
				masterCardInfo = new NCardInfo(1);
			}

			deckList = new NCardInstance[1];
			deckList[0] = new NCardInstance(masterCardInfo);
			deckList[0].SetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1, 1);
		}
		else
		{
			deckList = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.GetDeckCardArray(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
		}
				

		if (deckList == null)
		{
			yield break;
		}

		PrepareSpawnList(m_WaveIndex, true, TroopType.Troop_Pvp, campType);

		foreach (NCardInstance cardInst in deckList)
		{
			if (cardInst == null)
				continue;

			// Cards with an HP rate of 0 are left out, as are cards whose period check reports an
			// end.
			if (cardInst.BaseInfo.road_trial_hp_rate == 0)
			{
				continue;
			}
			if (cardInst.GetPeriodEndCheck())
			{
				continue;
			}

			NPlayerStateInfo stateInfo = SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy, TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
			if (stateInfo != null)
            {                                
                // HP and mana are scaled by percentage rates after spawning and rounded to the
                // nearest integer. For example, 2000 HP at a rate of 75 becomes 1500.
                stateInfo.m_Player.m_Ability.Hp = Mathf.RoundToInt(stateInfo.m_Player.m_Ability.Hp * (float)(byte)cardInst.BaseInfo.road_trial_hp_rate / 100.0f);
                stateInfo.m_Player.m_Ability.Mana = Mathf.RoundToInt(stateInfo.m_Player.m_Ability.Mana * (float)(byte)cardInst.BaseInfo.road_trial_mp_rate / 100.0f);
            }
		}
        
		// The enemy deck gauge is hidden for this mode, and deck emotion is turned on, unlike the
		// stage-wave paths.
		ShowDeckGauge(false);

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();

		m_SpawnPending = false;
        SetDeckEmotion(true);
		yield return null;
	}

	/// <summary>
	/// Spawns one DeathTemple wave. It loads the stage whose index is m_WaveIndex plus the survival
	/// offset, and makes that stage the current TryStageData, so IsAnnihilation and OnSpawnDeck
	/// then read this per-wave stage. Every troop entry of that stage spawns in this single call,
	/// with no delay between members.
	/// </summary>
	public IEnumerator SpawnSurvivalWave(float waitTime = 0)
	{
		if (waitTime > 0) {
			yield return new WaitForSeconds(waitTime);
		}

		if (m_SpawnSpotList == null)
			yield break;
		
		m_PlayerList.Clear();
		int survivalOffset=70000;
		int spawnStageIdx = m_WaveIndex + survivalOffset;

		// The loading block is opened for every wave after the first and closed at the end of the
		// coroutine.
		if (m_WaveIndex > 0) {
			NLoadingBlockGui.OpenLoadingBlockGui("덱 생성중...", 1);
			yield return null;
		}

		NStageData tryStageData = null;
        tryStageData = NDataManager.sm_Instance.FindStageData(spawnStageIdx);
		if(tryStageData == null)
		{
			Debug.Log("NEnemyManager::SpawnSurvivalWave::tryStageData is null.");
			yield break;
		}
		

		NStageInstance.sm_Instance.TryGameData.TryStageData = tryStageData;

		int waveIdx = m_WaveIndex;
		if(m_SpawnSpotList != null && m_SpawnSpotList.Length > 0)
		{
			//스폰위치를 웨이브 숫자에 따라 스폰 포인트를 뺑뺑이 돌린다.
			waveIdx = (m_WaveIndex+ m_PurposeValue) % m_SpawnSpotList.Length;
		}
		
		// 트룹들을 소환한다
		for (int i = 0; i < tryStageData.m_SpawnWaveTroopList.Count; ++i)
		{
			NSpawnTroopData spawnTroopData = tryStageData.m_SpawnWaveTroopList[i];
			if(spawnTroopData !=null && tryStageData != null)
			{
				// 몹들은 네트워크에 값을 안 주는 관계로 뽑기를 호스트에서 주어진 값으로 합니다
				int pickTroopIndex = 0;
				// The troop is drawn locally with Unity's random generator rather than through the
				// session pick used by SpawnWaveCo.
				List<int> troopList = spawnTroopData.m_TroopList;
				if(troopList !=null && troopList.Count > 0)
				{
					// Integer Random.Range excludes the upper bound, so the list count is used as
					// the bound and every troop entry can be picked; a single-entry list always
					// yields index 0.
					pickTroopIndex = troopList[UnityEngine.Random.Range(0,troopList.Count)];
				}				

				if(NDataManager.IsValid() == true)
				{
					NTroopData troopData = NDataManager.sm_Instance.FindTroopData(pickTroopIndex);
					if (troopData != null)
					{
						PrepareSpawnList(waveIdx, true, TroopType.Troop_DeathTemple, troopData.m_CampType);
						for (int j = 0; j < troopData.m_CardList.Length; j++)
						{
							// The card index wraps at Troop_Member_Max, so for j at or above that
							// maximum, an earlier card entry and its slot are used again.
							int min = (int)(j % NConstantsCS.Troops.Troop_Member_Max);
							int cardIndex = troopData.m_CardList[min];
							if (cardIndex == 0) continue;
							NCardData cardData = NDataManager.sm_Instance.FindCardData(cardIndex);
							if (cardData == null) continue;

							// 멤버들에게 레이드 스테이지 레벨을 적용
							NCardInstance cardInst = new NCardInstance(cardData);
							cardInst.Card_Seq = (ulong)(1 + j + UnityEngine.Random.Range(0, 99999999));
							// The stage level is applied as is; unlike SpawnWaveCo, it is not
							// divided by the goal value. A level of 0 is raised to 1.
							cardInst.Level = (int)tryStageData.m_StageLevel;

							if (cardInst.Level == 0)
							{
								cardInst.Level = 1;
							}

							if (cardInst.SkillInstList != null &&
								(int)tryStageData.m_SkillLevel > 0)
							{
								for (int k = 0; k < cardInst.SkillInstList.Length; k++)
								{
									NSkillInstance skillInst = cardInst.SkillInstList[k];
									if (skillInst == null)
									{
										continue;
									}

									if (skillInst.m_SkillData.m_SkillType == NSkillType.Base)
									{
										continue;
									}

									skillInst.m_SkillLevel = tryStageData.m_SkillLevel;
								}
							}

							cardInst.SetDeckSlotPos(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1, (byte)(min + 1));
							SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy,TroopType.Troop_DeathTemple , NTroopsNo.TroopsNo_1);						
						}
					}
					else
					{
						Debug.Log("SpawnWave::troopData found failed. TroopIndex: " + pickTroopIndex);
					}
				}
			}
		}

		if(NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();
		OnSpawnDeck();
		m_SpawnPending = false;
		AssetLoader.UnloadUnUsed();
        SetDeckEmotion(false);
		NLoadingBlockGui.CloseLoadingBlockGui();
		yield return null;
	}

	/// <summary>
	/// Spawns the challenge opponent using its own formation type. An empty troop spawns the master
	/// card alone in slot 1. When no enemy info exists, deckList stays null and nothing spawns.
	/// </summary>
	public IEnumerator SpawnChallengeWave()
	{
		ClearPlayerList();

		if (NSession.sm_Session == null ||
			NChallengeInven.IsValid() == false)
		{
			yield break;
		}

		NFormationType campType = NFormationType.FormationType_32;
		NCardInstance[] deckList = null;
		if (NChallengeInven.sm_Instance.m_PvpEnemyInfo != null)
		{
			campType = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_FormationType;

			if (NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic != null &&
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.Empty() == true)
			{
				deckList = new NCardInstance[1];
				deckList[0] = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst;
				deckList[0].SetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1, 1);
			}
			else
			{
				deckList = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.GetDeckCardArray(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
			}
		}

		if (deckList == null)
		{
			yield break;
		}

		PrepareSpawnList(m_WaveIndex, true, TroopType.Troop_Pvp, campType);

		foreach (NCardInstance cardInst in deckList)
		{
			if (cardInst == null)
			{
				continue;
			}
			// Cards whose period check reports an end are not spawned.
			if (cardInst.GetPeriodEndCheck())
			{
				continue;
			}
			SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy, TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
		}

		ShowDeckGauge(false);

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();

		m_SpawnPending = false;
        SetDeckEmotion(true);
		yield return null;
	}

	/// <summary>
	/// Spawns the practice enemy deck. The troop number is forced to 1 for Challenge, Raid, Story
	/// and DeathTemple, and a None selection also becomes 1.
	/// </summary>
	public virtual IEnumerator SpawnGameViewWave()
	{
		ClearPlayerList();
        
		if (NPracticeManager.IsValid() == false)
		{
			yield break;
		}

		NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        if(NGameManager.IsValid() == true)
        {
            if(NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge ||
                NGameManager.sm_GameManager.GetGameMode() == NGameMode.Raid ||
                NGameManager.sm_GameManager.GetGameMode() == NGameMode.Story ||
				NGameManager.sm_GameManager.GetGameMode() == NGameMode.DeathTemple)
			{
				troopsNo = NTroopsNo.TroopsNo_1;
            }
        }
		
        if(troopsNo == NTroopsNo.TroopsNo_None)
        {
            troopsNo = NTroopsNo.TroopsNo_1;
        }

		// The spawn list is prepared only for troop numbers up to 3, using wave 0 and the player's
		// camp formation for that troop.
		if(troopsNo <= NTroopsNo.TroopsNo_3 && NCardTroopInven.IsValid())
        {
            PrepareSpawnList(0, true, TroopType.Troop_Base, NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, troopsNo));
        }

		List<NCardInstance> deckList = NPracticeManager.sm_Instance.EnemyDeckList;
		if (deckList == null || deckList.Count == 0)
        {
			yield break;
		}

		// A new NCardInstance is built from each entry, so spawning works on separate instance
		// objects rather than on the ones held in the practice manager's list.
		List<NCardInstance> deckListCopy = new List<NCardInstance>();
		foreach (NCardInstance cardInst in deckList)
		{
			NCardInstance instCopy = new NCardInstance(cardInst);
			deckListCopy.Add(instCopy);
		}

		// One enemy spawns per frame, and each spawn advances the loading slider by one step.
		foreach (NCardInstance cardInst in deckListCopy)
		{
			SpawnPlayer(cardInst, false, false, NTeamFlag.Enemy, TroopType.Troop_Base, troopsNo);
			NLoadingBlockGui.AddSlider();
			yield return null;
		}

		if (NGameManager.IsValid())
			NGameManager.sm_GameManager.OnNotify_OnEnemySpawnDeck();

		m_SpawnPending = false;
        SetDeckEmotion(false);
		yield return null;
	}

	/// <summary>
	/// Handles enemy state changes. When the notified player is the one GetPlayerByClass(7)
	/// returns, every other enemy that is still alive is forced to 0 HP and Disabled; this happens
	/// on any notification for that player. Any enemy that is now Disabled adds one to
	/// m_DeckTotalKill and is reported to the kill counter. The base handler always runs last.
	/// </summary>
	public override void OnNotify_PlayerState(NPlayer nPlayer)
	{
		if (nPlayer == NGameManager.sm_GameManager.GetPlayerByClass(7))
		{
			// The loop works over a copy of m_PlayerList, so the state changes made inside it are
			// not applied while m_PlayerList itself is being iterated.
			List<NPlayerStateInfo> list = new List<NPlayerStateInfo>();
			list.AddRange(m_PlayerList);

			foreach (NPlayerStateInfo stateInfo in list)
			{
				if (stateInfo.m_Player == null ||
					stateInfo.m_Player == nPlayer ||
					stateInfo.m_Player.m_PlayerState == NPlayerState.Disable ||
					stateInfo.m_Death == true)
				{
					continue;
				}

				stateInfo.m_Player.m_Ability.Hp = 0;
				stateInfo.m_Player.SetPlayerState(NPlayerState.Disable);
			}
		}

		if(nPlayer != null && nPlayer.m_PlayerState == NPlayerState.Disable )
		{
			m_DeckTotalKill += 1;
			// Find returns the state entry of the disabled player, or null when no entry holds
			// that player.
			NGameManager.sm_GameManager.KillCounter(m_PlayerList.Find(s=>s.m_Player == nPlayer));
		}

		base.OnNotify_PlayerState(nPlayer);
	}

	/// <summary>
	/// Moves to the next wave and decides, per game mode, whether the stage is cleared. The index
	/// is incremented first, so the comparison is against the next wave. For example, with 3 waves,
	/// finishing index 2 makes m_WaveIndex 3, and 3 &gt;= 3 clears the stage; otherwise the state
	/// goes to BattleEnd for another wave.
	/// </summary>
	protected override void PrepairNextWave()
	{
		m_WaveIndex += 1;
		// Runs once per wave end, before the mode-specific handling.
		CheckHackUser();

        switch ( NGameManager.sm_GameManager.GetGameMode() )
        {
            //!> 일반 모드
            case NGameMode.DailyDungeon:
                {
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						// m_ClearSlow decides whether the clear starts its own slow-motion. It is
						// false when the tutorial path in Update has already started one.
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonClear(3f, NGameResult.CLEAR));

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }                        
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
			case NGameMode.Event:
				{
					NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
					if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
					{
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventClear(3f, NGameResult.CLEAR));

						if (NSceneGameRootGui.IsValid())
						{
							NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
							NSceneGameRootGui.sm_Instance.ShowTactical(false);
							NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
						}                        
					}
					else
					{
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
					}
				}
				break;
            case NGameMode.Adventure:
                {
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureClear(3f, NGameResult.CLEAR));

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }                        
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                        // Reports the wave just finished, index m_WaveIndex - 1 clamped to the
                        // wave count, while the game returns to BattleEnd.
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureWaveClear(Mathf.Clamp(m_WaveIndex - 1, 0, tryStageData.m_SpawnWaveTroopList.Count)));
                    }
                }
                break;
            case NGameMode.Raid:
                {
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
						// Raid clear reports the accumulated m_DeckTotalDamage to the session.
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RaidGameClear(3f, m_DeckTotalDamage, NGameResult.CLEAR));

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }
                        NNotice.OpenNotice(NUtil.Localize("Battle_End"));
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
            case NGameMode.CrystalDungeon:
                {
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureDungeonClear(3f, NGameResult.CLEAR));

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
            case NGameMode.Infinity:
			case NGameMode.Dragon:
				{
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityClear(3f, NGameResult.CLEAR));

						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
            // Guild war has no wave count here, so any wipe clears the game and the total gate
            // damage is reported.
            case NGameMode.GuildWar:
                {
                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarClearGame(3f, NGuildInven.GetTotalGateDamage(), NGameResult.CLEAR));

					if(m_ClearSlow && NGameManager.IsValid())
						NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
					if (NGameManager.IsValid())
						NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                    if (NSceneGameRootGui.IsValid())
                    {
                        NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                        NSceneGameRootGui.sm_Instance.ShowTactical(false);
                        NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                    }
                }
                break;
            case NGameMode.Invade:
                {
					bool finished = false;
					// Invade takes its wave count from NInvadeInven instead of the stage data.
					if(m_WaveIndex >= NInvadeInven.sm_Instance.GetWaveCount())
					{
						finished = true;
					}

					if(finished)
					{
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeClear(3f, NInvadeInven.GetInvadeProgress(true), NGameResult.CLEAR));
					
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

						if (NSceneGameRootGui.IsValid())
						{
							NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
							NSceneGameRootGui.sm_Instance.ShowTactical(false);
							NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
						}
					}
					else
					{
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
					}
                }
                break;
            case NGameMode.RoadTrial:
                {
					NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
					if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
					{
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialClearGame(3f,NGameResult.CLEAR));

						if (NSceneGameRootGui.IsValid())
						{
							NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
							NSceneGameRootGui.sm_Instance.ShowTactical(false);
							NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
						}
					}
					else
					{
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
					}
                }
                break;
			case NGameMode.DeathTemple:
				{	//생존 모드 클리어 상태 확인
					// DeathTemple clears once m_WaveIndex reaches MaxSuvivalWave, and reports the
					// total survival points.
					if (m_WaveIndex >= NConstantsCS.Survival.MaxSuvivalWave)
					{
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

						int point = NSurvivalInven.GetTotalSurvivalPoint();

						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);

						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalClear(point,3f, NGameResult.CLEAR));
						
						if (NSceneGameRootGui.IsValid())
						{
							NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
							NSceneGameRootGui.sm_Instance.ShowTactical(false);
							NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
						}
					}
					else if (m_WaveIndex % NConstantsCS.Survival.SuvivalInterval == 0)
					{
						if (NGameManager.IsValid())
						{
							GameObject intervalGui = NGameManager.sm_GameManager.PushDialog("bundle/gui/survival/NPanelSurvivalIntervalGuiPreFab.prefab",GameLoad.CachingType.Mortality_LoadStep);						
							if (intervalGui !=null)
							{
								NPanelSurvivalIntervalGui tryIntervalGui = intervalGui.GetComponent<NPanelSurvivalIntervalGui>();
								if (tryIntervalGui != null)
								{
									tryIntervalGui.Init(NStageInstance.sm_Instance.TryGameData.TryStageData);
								}
							}
						}
					}
					else
					{
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
					}
				}
				break;
            // A wipe in Challenge always ends the match as a win.
            case NGameMode.Challenge:
                {
					if(m_ClearSlow && NGameManager.IsValid())
						NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
					if (NGameManager.IsValid())
						NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PvpClearGame(NGameResult.WIN, 3f));

                    if (NSceneGameRootGui.IsValid())
                    {
                        NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                        NSceneGameRootGui.sm_Instance.ShowTactical(false);
                        NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                    }
                }
                break;
            case NGameMode.PvPFriend:
                {
					if(m_ClearSlow && NGameManager.IsValid())
						NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
					if (NGameManager.IsValid())
						NGameManager.sm_GameManager.ClearAiAndUltimate(false);

					// Friend PvP fills the result data locally and moves straight to GameClear,
					// without a session clear coroutine or a wait.
					NStageInstance.sm_Instance.ResultGameData.Clear();
					NStageInstance.sm_Instance.ResultGameData.Success = true;
					NStageInstance.sm_Instance.ResultGameData.HonorLastPoint = NUserInstance.sm_Instance.Honor;

                    if (NSceneGameRootGui.IsValid())
                    {
                        NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                        NSceneGameRootGui.sm_Instance.ShowTactical(false);
                        NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                    }

                    if (NGameManager.IsValid())
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
                    }
                }
                break;
            case NGameMode.Quest:
                {
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        // Quest goes to the item-reward state instead of the clear-wait state.
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameItemReward);

                        if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
			case NGameMode.Story:
				{
                    NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                    if (m_WaveIndex >= tryStageData.m_SpawnWaveTroopList.Count)
                    {
						if(m_ClearSlow && NGameManager.IsValid())
							NGameManager.sm_GameManager.StartTimeScale(3f, 0.01f, 0.1f, 0.2f);
						if (NGameManager.IsValid())
							NGameManager.sm_GameManager.ClearAiAndUltimate(false);

                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClearWait);
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_StoryClear(3f, NGameResult.CLEAR));
                        
						if (NSceneGameRootGui.IsValid())
                        {
                            NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
                            NSceneGameRootGui.sm_Instance.ShowTactical(false);
                            NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
                        }                        
                    }
                    else
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleEnd);
                    }
                }
                break;
            // GameView does nothing on a wipe.
            case NGameMode.GameView:
                break;
            default:
                break;
        }
	}

	// 치트 검사 요청
	private void CheckHackUser()
	{
		// The hack-check flag is consumed when read, so Process_BattleCheck is requested at most
		// once for each time the flag is set true.
		if (NStageInstance.IsValid() &&
			NStageInstance.sm_Instance.TryGameData != null &&
			NStageInstance.sm_Instance.TryGameData.m_HackCheck == true)
		{
			NStageInstance.sm_Instance.TryGameData.m_HackCheck = false;

			if (NSession.IsValid())
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_BattleCheck());
			}
		}
	}

	/// <summary>
	/// Builds a vital gauge under the UI camera object for each living enemy. Boss and raid classes
	/// get no gauge, and any gauge an enemy already has is destroyed before the new one is made.
	/// The gauges start active only when the game GUI is shown and initActive is true. If the
	/// prefab does not load, nothing is built.
	/// </summary>
	public override void CreateDeckGauge(bool initActive)
	{
		GameObject vitalPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NEnemyVitalGaugePreFab.prefab");
		if (vitalPrefab == null)
		{
			Debug.Log("CreateDeckGauge:: bundle/gui/ingame/NEnemyVitalGaugePreFab.prefab cant find.");
			return;
		}

		GameObject root = null;
		if (NGameManager.IsValid())
		{
			root = NGameManager.sm_GameManager.m_UiCam;
		}

		bool showGui = true;
		if (NSceneGameRootGui.IsValid())
		{
			showGui = NSceneGameRootGui.sm_Instance.ShowGameGui;
		}

		for (int i = 0; i < m_PlayerList.Count; i++)
		{
			NPlayerStateInfo stateInfo = m_PlayerList[i];
			if (stateInfo.m_Death)
				continue;

			if (stateInfo.m_Player == null)
				continue;

			int playerClass = NGameManager.sm_GameManager.GetClassPlayer(stateInfo.m_Player);
			if (NGameManager.IsValid())
			{
				if (playerClass == NConstantsCS.Troops.Mob_Class_Boss ||
					playerClass == NConstantsCS.Troops.Mob_Class_Raid)
				{
					continue;
				}
			}

			if(stateInfo.m_VitalGauge != null)
			{
				GameObject.Destroy(stateInfo.m_VitalGauge.gameObject);
				stateInfo.m_VitalGauge = null;
			}

			GameObject obj = NGuiBase.AddChild(root, vitalPrefab);
			NVitalGauge vitalGauge = obj.GetComponent<NVitalGauge>();
			if (vitalGauge != null)
			{
				vitalGauge.SetAttachPlayer(m_PlayerList[i].m_Player);
				stateInfo.m_VitalGauge = vitalGauge;
			}

			if (showGui && initActive)
			{
				obj.SetActive(true);
			}
			else
			{
				obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Orders each living enemy with an AI to attack-move to a point 3 units toward negative x from
	/// where it stands.
	/// </summary>
	public override void SetBattleTargetPosition()
	{
		foreach (NPlayerStateInfo stateInfo in m_PlayerList)
		{
			if (stateInfo == null)
			{
				continue;
			}
			if (stateInfo.m_Death)
			{
				continue;
			}
			if (stateInfo.m_Player == null)
			{
				continue;
			}
			if (stateInfo.m_Player.m_Ai == null)
			{
				continue;
			}

			Vector3 battlePos = stateInfo.m_Player.transform.position;
			battlePos.x -= 3.0f;
			stateInfo.m_Player.m_Ai.SetAiState_AttackMove(battlePos);
		}
	}

	/// <summary>
	/// The wave index picks the spawn spot directly. An index outside the spot array falls back to
	/// the origin with no rotation. The troop type and formation passed on are the ones stored in
	/// m_PrepareTroopType and m_PrepareFormationType.
	/// </summary>
	public override Vector3 GetBattlePosition(int waveIdx, byte deckSlotPos)
	{
		Vector3 spawnPos = Vector3.zero;
		Quaternion spawnRot = Quaternion.identity;

		int spawnSpotIndex = waveIdx;
		if (spawnSpotIndex >= 0 && spawnSpotIndex < m_SpawnSpotList.Length)
		{
			spawnPos = m_SpawnSpotList[spawnSpotIndex].transform.position;
			spawnRot = m_SpawnSpotList[spawnSpotIndex].transform.rotation;
		}

		return GetBattlePositionFromSpot(spawnPos, spawnRot, deckSlotPos, m_PrepareTroopType, m_PrepareFormationType, true);
	}

	// 동적으로 드롭 설정
	private void AssignedDrop(NTryGameData.NDropInfo dropInfo, List<NPlayerStateInfo> randPlayerList)
	{
		// The flags live on dropInfo, which is kept across calls, so each reward is handed out
		// once for the whole game data rather than once per wave. Each reward goes to a different
		// random player, and that player is removed from randPlayerList so it cannot receive a
		// second drop.
		if (dropInfo.m_DropGold &&
			dropInfo.m_DropGoldFlag == false)
		{
			dropInfo.m_DropGoldFlag = true;

			// Random.Range with int arguments excludes the upper bound, so the list count is used as
			// the bound and every entry can be chosen; with 3 players the index is 0, 1 or 2. With an
			// empty list the range is (0, 0) and the result is 0, which then fails the index check
			// below.
			int index = Mathf.Clamp(UnityEngine.Random.Range(0, randPlayerList.Count), 0, randPlayerList.Count);
			if (index < randPlayerList.Count)
			{
				randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.Gold;
				randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Coin.prefab");
				randPlayerList.RemoveAt(index);
			}
		}

		if (dropInfo.m_DropGold &&
			dropInfo.m_DropGoldFlag == false)
		{
			dropInfo.m_DropGoldFlag = true;

			int index = Mathf.Clamp(UnityEngine.Random.Range(0, randPlayerList.Count), 0, randPlayerList.Count);
			if (index < randPlayerList.Count)
			{
				randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.Gold;
				randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Coin.prefab");
				randPlayerList.RemoveAt(index);
			}
		}

		if (dropInfo.m_DropCardList != null &&
			dropInfo.m_DropCardFlagList != null)
		{
			for (int i = 0; i < dropInfo.m_DropCardFlagList.Length; i++)
			{
				if (i >= dropInfo.m_DropCardList.Length) continue;
				if (dropInfo.m_DropCardFlagList[i]) continue;

				// The flag is set before a carrier is chosen. A card whose data is missing still
				// gets a carrier, shown with the grey normal-card effect.
				dropInfo.m_DropCardFlagList[i] = true;

				int index = Mathf.Clamp(UnityEngine.Random.Range(0, randPlayerList.Count), 0, randPlayerList.Count);
				NCardData cardData = NDataManager.sm_Instance.FindCardData(dropInfo.m_DropCardList[i]);
				if (cardData != null)
				{
					if (index < randPlayerList.Count)
					{
						// Cards of initial grade 4 or higher use the high-card type and red
						// effect; lower grades use the normal type and grey effect.
						if (cardData.m_InitGrade >= 4)
						{
							randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.HighCard;
							randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Card_red.prefab");
						}
						else
						{
							randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.NorCard;
							randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Card_grey.prefab");
						}
						randPlayerList.RemoveAt(index);
					}
				}
				else if (index < randPlayerList.Count)
				{
					randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.NorCard;
					randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Card_grey.prefab");
					randPlayerList.RemoveAt(index);
				}

				// Stopping once no candidates are left keeps the flags of the remaining card
				// entries false, so those cards can be handed out on a later call.
				if (randPlayerList.Count == 0)
					break;
			}
		}

		if (dropInfo.m_DropItemList != null &&
			dropInfo.m_DropItemFlagList != null)
		{
			for (int i = 0; i < dropInfo.m_DropItemFlagList.Length; i++)
			{
				if (i >= dropInfo.m_DropItemList.Length) continue;
				if (dropInfo.m_DropItemFlagList[i]) continue;

				dropInfo.m_DropItemFlagList[i] = true;

				int index = Mathf.Clamp(UnityEngine.Random.Range(0, randPlayerList.Count), 0, randPlayerList.Count);
				NItemData itemData = NDataManager.sm_Instance.FindItemData(dropInfo.m_DropItemList[i]);
				if (itemData != null)
				{
					if (index < randPlayerList.Count)
					{
						// Items follow the same grade rule as cards: grade 4 or higher is high
						// with the red effect, lower grades are normal with the grey effect.
						if (itemData.m_ItemGrade >= 4)
						{
							randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.HighItem;
							randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Item_red.prefab");
						}
						else
						{
							randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.NorItem;
							randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Item_grey.prefab");
						}
						randPlayerList.RemoveAt(index);
					}
				}
				else if (index < randPlayerList.Count)
				{
					randPlayerList[index].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.NorItem;
					randPlayerList[index].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Item_grey.prefab");
					randPlayerList.RemoveAt(index);
				}

				if (randPlayerList.Count == 0)
					break;
			}
		}

		// Any mid-boss still without a drop carries gold. This does not touch m_DropGoldFlag, so
		// several mid-bosses in one batch can all carry gold.
		for (int i = 0; i < randPlayerList.Count; ++i)
		{
			if (NGameManager.sm_GameManager.GetClassPlayer(randPlayerList[i].m_Player) == NConstantsCS.Troops.Mob_Class_MidBoss)
			{
				if (randPlayerList[i].m_DeathSpawnType == NPlayerStateInfo.NDeathSpawnType.None)
				{
					randPlayerList[i].m_DeathSpawnType = NPlayerStateInfo.NDeathSpawnType.Gold;
					randPlayerList[i].m_DeathSpawnPrefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fxIngame_Coin.prefab");
				}
			}
		}
	}

	/// <summary>
	/// Collects the game objects of living enemies and passes them to the main camera's chase list.
	/// Nothing happens when no main camera is available.
	/// </summary>
	public void AddChaceList()
	{
		NMainCamera tryCam = null;
		if (NGameManager.IsValid())
		{
			tryCam = NGameManager.sm_GameManager.m_MainCamera;
		}

		if (tryCam != null)
		{
			List<GameObject> obstacleList = new List<GameObject>();
			for (int i = 0; i < m_PlayerList.Count; i++)
			{

				if (m_PlayerList[i].m_Death == false &&
					m_PlayerList[i].m_Player != null)
				{
					obstacleList.Add(m_PlayerList[i].m_Player.gameObject);
				}
			}
			tryCam.AddChaseList(obstacleList);
		}
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. The survival-time goals read the player list through
	/// it as well as through this.
	/// </summary>
	public static NEnemyManager sm_Instance = null;
};

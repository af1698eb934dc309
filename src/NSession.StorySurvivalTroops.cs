/*
 * Builds web packets for the end of a story stage, for the survival (death temple) start, clear,
 * info, ranking and season-reward calls, and for troop card, detail, formation and slot changes.
 * Each coroutine fills SendAction.SendPacket, passes a callback to SendAction.Send.Invoke, and
 * yields once. The callback reads SendAction.RecvPacket and writes the results into shared
 * singletons such as NStageInstance, NUserInstance, NSurvivalInven and NCardTroopInven, then
 * refreshes whichever GUI singletons exist. Process_SurvivalStart stores the server game key in
 * TryGameData, and Process_SurvivalClear later reads it back for its clear packet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static NConstantsCS;

#region NSession
public partial class NSession : MonoBehaviour
{
	#region STORY_MODE

	//story clear
	// 1) action 이라서, 만들어 놓기만 하면 된다.

	public IEnumerator Process_StoryClear( float waitTime, NGameResult gameResult )
	{
		#region zz_wait
		//zz_wait
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
		{
			// The delay is skipped for EXIT so that quitting reports at once; a zero or negative
			// waitTime also skips it.
			yield return new WaitForSeconds( waitTime );
		}
		#endregion

		#region MessageBox
		//MessageBox
		if (NMessageBoxYesNo.sm_Instance != null)
		{
			// Any open yes/no message box is closed before the result flow takes over the screen.
			NMessageBoxYesNo.sm_Instance.CloseMessageBox();
		}
		#endregion

		#region success_set
		//success_set
		// 패킷에 success 변수가 존재하지 않아서 이런식으로 처리를 한다.
		if (NStageInstance.sm_Instance)
		{
			// Set before sending so the flag is in place even when the callback returns early; the
			// callback writes it again after clearing the result data.
			NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;
		}
		#endregion

		#region SetPacket
		//SetPacket
		WebPacket.AdventureStoryClear SendAction = new WebPacket.AdventureStoryClear();

		// 패킷이 살짝 귀찮게 처리돼서 이렇게 된다.
		if (NStageInstance.sm_Instance)
		{
			// Without a stage instance, gameKey and stageIndex keep whatever defaults the packet
			// was created with.
			SendAction.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;//게임식별 고유값.
			SendAction.SendPacket.result.stageIndex = NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;//스테이지고유값.
		}
		SendAction.SendPacket.result.result = gameResult;


		////게임 종료 사유. 클리어 or 그만두기
		// 감독AI 는 안멈춘다.
		if (NGameManager.sm_GameManager != null)
		{
			// Play time and both kill counts are sent only when a game manager exists.
			SendAction.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
		}
		if (NGameManager.sm_GameManager != null)
		{
			SendAction.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();//몬스터 누적 킬 카운트.
			// The boss count uses the same counter, filtered by the BOSS card type cast to ushort.
			SendAction.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount((ushort)NMonsterCardType.BOSS);//몬스터 누적 보스몬스터 킬 카운트.
		}

		//게임클리어시
		if (gameResult == NGameResult.CLEAR)
		{
			#region Star
			//Star
			byte Star = 1;
			// Defaults: with no stage instance the packet carries 1 star, and with no stage data
			// the stars are computed for Easy.
			NLevelOfDifficulty LevelOfDifficulty = NLevelOfDifficulty.Easy;
			if (NStageInstance.sm_Instance != null)
			{
				if (NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
				{
					LevelOfDifficulty = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;
				}
				// The star count is computed by the stage instance for Story mode at the stage's
				// difficulty.
				Star = NStageInstance.sm_Instance.CalculationGameClear(NGameMode.Story, LevelOfDifficulty);
			}
			SendAction.SendPacket.star = Star;//클리어 스타
			#endregion
		}

		// lives_deck is built only on a clear; for other results it is not created here, which the
		// later null check before Deck_Lives relies on.
		if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
		{
			SendAction.SendPacket.lives_deck = new List<ulong>();
			foreach (NPlayerStateInfo baseInfo in NDeckManager.sm_Instance.m_PlayerList)
			{
				// A player counts as surviving only if it has a card instance with a positive
				// Card_Seq and base info and is in the Alive state; the value sent is
				// BaseInfo.card_seq.
				if (baseInfo.m_Player != null
					&& baseInfo.m_Player.CardInst != null
					&& baseInfo.m_Player.CardInst.Card_Seq > 0
					&& baseInfo.m_Player.CardInst.BaseInfo != null
					&& baseInfo.m_Player.m_PlayerState == NPlayerState.Alive)
				{
					SendAction.SendPacket.lives_deck.Add(baseInfo.m_Player.CardInst.BaseInfo.card_seq);
				}
			}
		}

		#endregion

		#region Send
		//Send
		SendAction.Send.Invoke
			(
				() =>
				{
					//exit
					if (gameResult == NGameResult.EXIT)
					{
						// On EXIT the packet is still sent, but no local state changes and no game
						// state is set.
						return;
					}

					#region ReponsePacket
					//ReponsePacket
					WebPacket.AdventureStoryClear.Response RecvPacket = SendAction.RecvPacket;
					// StageData comes from TryGameData, the attempted stage, which Clear on
					// ResultGameData does not touch.
					NStageData StageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
					NStageInstance.sm_Instance.ResultGameData.Clear();//결과 데이터 클리어(초기화)
					#endregion

					#region success_set
					//success_set
					NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;
					#endregion

					#region save_data
					//save_data
					// Union. 
					// - City, Rogue, Story 를 다 유니온시켰다. 설마 한대서, 이게 들어가고 결과도 변수에 넣어놨다가..한번에 바꾸어준다.
					// - 한번에 플레이어 정보를 업데이트한다.
					if (NAchieveInven.sm_Instance != null && NGameManager.sm_GameManager != null)
					{
						//CardInst는 누적 킬 카운트가 추가되겠습니다.
						Dictionary<uint, uint> CollectionCardInfo = new Dictionary<uint, uint>();
						Dictionary<uint, uint> CollectionHeroInfo = new Dictionary<uint, uint>();
						foreach (KeyValuePair<uint, NGameManager.KillInfo> kill_count_info in NGameManager.sm_GameManager.m_kill_counter)
						{
							if (kill_count_info.Value == null)
								continue;
							// Dictionary.Add throws if two kill entries share a card_index.
							CollectionCardInfo.Add(kill_count_info.Value.card_index, kill_count_info.Value.count);

							// Hero kills are also recorded in a second map, keyed the same way.
							if (kill_count_info.Value.card_class == (byte)NMonsterCardType.HERO)
								CollectionHeroInfo.Add(kill_count_info.Value.card_index, kill_count_info.Value.count);
						}
					}

					//스테이지 결과
					if (gameResult == NGameResult.CLEAR)
					{
						#region GameResult
						//GameResult
						bool IsPerfectChapterClear = false;

						// 이곳에서 별 갯수를 획득하고, 히어로 덱을 획득한다.
						if (NUserInstance.sm_Instance != null)
						{
							//가장 중요하다!!! 여기서 플레이어의 경험치가 변화 한다.
							//결과에 출력될 경험치를 받아놓자.
							NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;//HUD 갱신. (1회속도전)HUD_DownCount

							// Result data for the stage needs StageData; without it the star
							// record and perfect-clear check are skipped.
							if (StageData != null)
							{
								// The old star count is read before it is overwritten, so an
								// improvement can be detected. With a maximum of 3, going from 2
								// to 3 stars runs the chapter check, while repeating 3 stars does
								// not.
								byte OldClearStar = NUserInstance.sm_Instance.GetStageClearStar(StageData.m_StageIndex);
								NUserInstance.sm_Instance.SetStageClearStar(StageData.m_StageIndex, SendAction.SendPacket.star);
								//별 3개 획득. 완전 클리어.
								if (OldClearStar < SendAction.SendPacket.star && SendAction.SendPacket.star == AdventureDefine.MAX_CLEAR_STAR)
								{
									// The chapter check uses the user's last story difficulty, not
									// the difficulty stored on the stage.
									IsPerfectChapterClear = NUserInstance.sm_Instance.IsPerfectChapterClear((int)StageData.m_Chapter,
											       NUserInstance.sm_Instance.LastStoryLevelOfDifficulty);
								}
							}
						}

						// The server's game result is kept as the base info for the result screen.
						NStageInstance.sm_Instance.ResultGameData.baseInfo = RecvPacket.game_result;

						// 생존한 히어로 목록 저장
						if (SendAction.SendPacket.lives_deck != null)
							NStageInstance.sm_Instance.Deck_Lives = SendAction.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();

						// 보상이 있는 경우 보상 처리를 해준다.
						if (RecvPacket.game_result != null && RecvPacket.game_result.reward_data_list != null)
						{
							// Rewards are applied to the user and broadcast to chat only when the
							// list is non-null and non-empty.
							if (RecvPacket.game_result.reward_data_list.Count > 0)
							{
								// One array is shared by the reward application and the chat
								// broadcast.
								NetRewardData[] rewards = RecvPacket.game_result.reward_data_list.ToArray();
								NUserInstance.ApplyRewardDatas(rewards);

								NChatManager.Broadcast_Chat(NBroadcastChatWay.Adventrue, rewards);
							}
						}

						// 깊이
						int OldStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Story);
						// Depth stays 0 when no stage data is present, so ForceDirty is then false
						// for any non-negative stored depth.
						int Depth = 0;
						if (NStageInstance.sm_Instance)
						{
							if (NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
								Depth = NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
						}
						// First clear means the stage index is beyond the stored story depth. For
						// example, a stored depth of 4 and a cleared stage 5 gives true, while
						// replaying stage 3 gives false.
						bool ForceDirty = (OldStageDepth < Depth);
						NStageInstance.sm_Instance.ResultGameData.m_IsFistClear = ForceDirty;

						if (ForceDirty)
						{
							// The story depth is raised to the cleared stage index before the next
							// stage is looked up.
							NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Story, Depth, true);

							// 다음 스테이지 정보.
							NStageData BaseData = NDataManager.sm_Instance.FindStageData(Depth);
							// The next stage is found by the index one above the cleared stage; if
							// either lookup fails, the last story position is not moved.
							NStageData NextData = NDataManager.sm_Instance.FindStageData(Depth + 1);

							#region story_startlevel
							//story_startlevel
							// 현재 마지막으로 풀어진 스테이지보다 클리어했던 스테이지가 낮은 값일 경우
							// 다음 스테이지로 미리 Update 를 시켜놓는다.
							if (BaseData != null && NextData != null)
							{
								//next Data 가 나보다 클때만 갱신!!!
								if (
									(int)BaseData.m_Chapter < (int)NextData.m_Chapter ||
									BaseData.m_LevelOfDifficulty < NextData.m_LevelOfDifficulty
								)
								{
									// The last story position jumps to the next stage only when
									// that stage has a higher chapter or a higher difficulty. A
									// next stage in the same chapter and difficulty leaves it
									// unchanged.
									NUserInstance.sm_Instance.LastStoryWorld = (int)NextData.m_World;
									NUserInstance.sm_Instance.LastStoryLevelOfDifficulty = (int)NextData.m_LevelOfDifficulty;
									NUserInstance.sm_Instance.LastStoryChapter = (int)NextData.m_Chapter;
									NUserInstance.sm_Instance.LastStoryStage = (int)NextData.m_StageIndex;
								}
							}
							#endregion
						}

						//데이터는 다 갱신 되었다. 넘어가야겠다.
						if (NGameManager.sm_GameManager)
							NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);

						//NotifyInven : clear adventure
						if (ForceDirty && NUserInstance.sm_Instance.IsClearAdventure(StageData.m_World, StageData.m_LevelOfDifficulty))
						{
							// The world notice is raised only on a first clear that also completes
							// the whole world at this difficulty.
							NWorldData WorldData = null;
							if (NDataManager.sm_Instance)
								WorldData = NDataManager.sm_Instance.FindWorldDataMap((int)StageData.m_World);

							if (WorldData != null && NNotifyInven.sm_Instance != null)
							{
								// Each of Easy, Normal and Epic has its own notice type; any other
								// difficulty adds no notice.
								if ((int)StageData.m_LevelOfDifficulty == (int)NLevelOfDifficulty.Easy)
									NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Easy, WorldData.GetWorldName());
								else if (StageData.m_LevelOfDifficulty == NLevelOfDifficulty.Normal)
									NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Normal, WorldData.GetWorldName());
								else if (StageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic)
									NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Epic, WorldData.GetWorldName());
							}
						}
						#endregion

					}
					//실패 or 포기
					else
					{
						// EXIT has already returned, so only failure results reach this branch and
						// set the fail state.
						if (NGameManager.sm_GameManager)
							NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
					}
					#endregion
				}
			)
		;
		#endregion

		// All result handling lives in the callback; the coroutine itself finishes after a single
		// yield.
		yield return null;
	}


	#endregion

	#region SURVIVAL_MODE

	/// <summary>
	/// Every singleton is dereferenced here without a check, so the stage instance, game manager
	/// and enemy manager must exist when this runs.
	/// </summary>
	public IEnumerator Process_SurvivalClear( int survivalPoint, float waitTime, NGameResult gameResult )
	{
		#region SetPacket
		//SetPacket
		WebPacket.DeathTemplelClearGame SendAction = new WebPacket.DeathTemplelClearGame();

		// 패킷이 살짝 귀찮게 처리돼서 이렇게 된다.
		SendAction.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;//게임식별 고유값.

		//게임 종료 사유. 클리어 or 그만두기
		// 감독AI 는 안멈춘다.
		SendAction.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
		SendAction.SendPacket.result.result = gameResult;
		// survivalPoint is cast to uint, so a negative value wraps; -1 becomes 4294967295.
		SendAction.SendPacket.point = (uint)survivalPoint;
		// The wave index is cast to byte, so an index of 256 is sent as 0.
		SendAction.SendPacket.wave = (byte)NEnemyManager.sm_Instance.m_WaveIndex;

		#endregion

		#region Send
		SendAction.Send.Invoke
			(
				() =>
				{
					// The response is read before the EXIT check, but EXIT still returns before
					// anything is applied.
					WebPacket.DeathTemplelClearGame.Response RecvPacket = SendAction.RecvPacket;

					//exit
					if (gameResult == NGameResult.EXIT)
					{
						return;
					}

					#region GameResult
					// Result data is reset first, then Success is restored from the outcome.
					NStageInstance.sm_Instance.ResultGameData.Clear();//결과 데이터 클리어(초기화)
					NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;

					#region SurvivalInven
					//SurvivalInven
					if (NSurvivalInven.sm_Instance != null)
					{
						// The temple info is read, updated with the server's totals, time, wave
						// and both ranks, then assigned back to the inventory.
						NDeathTempleInfo DeathTempleInfo = NSurvivalInven.sm_Instance.m_DeathTempleInfo;
						DeathTempleInfo.SurvivalPoint = RecvPacket.total_point;//서바이벌 점수
						DeathTempleInfo.m_playTime = RecvPacket.play_time;//기록_타임(초)
						DeathTempleInfo.m_lastWave = RecvPacket.wave;//기록_파괴_웨이브
						DeathTempleInfo.m_tierRank = RecvPacket.tierRank; // 시즌 보상 수령용 티어랭크
						DeathTempleInfo.m_myRank = RecvPacket.rank; // 시즌 보상을 수령할 때 랭킹
						NSurvivalInven.sm_Instance.m_DeathTempleInfo = DeathTempleInfo;

						// The reward list is kept on the inventory and also applied to the user
						// below.
						NSurvivalInven.sm_Instance.m_RewardList = RecvPacket.reward_data_list; // 클리어 했을 때 메일로 받는 보상
					}
					#endregion

					#region UserExp
					//UserExp
					//가장 중요하다!!! 여기서 플레이어의 경험치가 변화 한다.
					//결과에 출력될 경험치를 받아놓자.
					if (NUserInstance.sm_Instance != null)
					{
						// The user's experience is captured here so the result screen can show it.
						NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;
					}
					#endregion

					#region ProcWaveLevelUp
					//ProcWaveLevelUp
					// 새로운 웨이브라이팅 정보와 저장한 Boss 웨이브 라이팅을 비교한다.
					NStageInstance.sm_Instance.ProcWaveLevelUp();
					#endregion

					// Rewards are applied without a null check on reward_data_list.
					NUserInstance.ApplyRewardDatas(RecvPacket.reward_data_list.ToArray());

					//게임 클리어
					if (NGameManager.sm_GameManager != null)
					{
						// Unlike the story path, any non-EXIT result ends in NGameState_GameClear
						// here; Success carries the actual outcome.
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
					}

					#endregion
				}
			)
		;
		#endregion

		yield return null;
	}

	/// <summary>
	/// Starting a survival run returns the current skull stamina and its update time, a game key
	/// and a check value.
	/// </summary>
	public IEnumerator Process_SurvivalStart( int stageIndex )
	{
		WebPacket.DeathTempleStartGame SendAction = new WebPacket.DeathTempleStartGame();
		SendAction.SendPacket.stage_index = stageIndex;

		SendAction.Send.Invoke
		(
			() =>
			{
				WebPacket.DeathTempleStartGame.Response Recv = SendAction.RecvPacket;
				// The skull values are mirrored into both the survival inventory and the user's
				// stamina and base info.
				NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_Skull = Recv.po_skull;
				NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_SkullLastUpdateTime = Recv.skull_update_time;

				if (NUserInstance.sm_Instance != null)
				{
					NUserInstance.sm_Instance.SkulStamina = Recv.po_skull;
					NUserInstance.sm_Instance.BaseInfo.skull_update_time = Recv.skull_update_time;
				}

				// The game key and check are stored on TryGameData, where Process_SurvivalClear
				// reads the key when it builds its packet.
				NStageInstance.sm_Instance.TryGameData.m_GameKey = Recv.game_key;
				NStageInstance.sm_Instance.TryGameData.m_HackCheck = SendAction.RecvPacket.check;

				// The start handler runs only after the key and check are stored.
				NStageInstance.sm_Instance.OnProcess_SurvivalStart();
			}
		);
		yield return null;
	}

	public IEnumerator Process_SurvivalInfo()
	{
		WebPacket.DeathTempleInfo SendAction = new WebPacket.DeathTempleInfo();

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				WebPacket.DeathTempleInfo.Response Recv = SendAction.RecvPacket;
				if (NSurvivalInven.sm_Instance != null)
				{
					// The whole response is passed to the survival inventory, and the selection
					// GUI is refreshed after it.
					NSurvivalInven.sm_Instance.OnProcess_SurvivalInfo(Recv);
				}
				if (NSceneSurvivalSelectRootGui.sm_Instance != null)
				{
					NSceneSurvivalSelectRootGui.sm_Instance.UpdateGuiBySurvivalInfo();
				}
			}
		);
		yield return null;
	}

	public IEnumerator Process_SurvivalRank( RankingsType type, TierGroup tier = TierGroup.None)
	{
		WebPacket.DeathTempleRank SendAction = new WebPacket.DeathTempleRank();
		SendAction.SendPacket.type = (byte)type;
		// When no tier is given, TierGroup.None is replaced by Diamond_Platinum before sending.
		SendAction.SendPacket.tier = TierGroup.Diamond_Platinum;
		if (tier != TierGroup.None)
			SendAction.SendPacket.tier = tier;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				WebPacket.DeathTempleRank.Response Recv = SendAction.RecvPacket;
				if (NSurvivalInven.sm_Instance != null)
				{
					// A null rank list calls the overload without a list for this ranking type.
					if (Recv.rank_list != null)
						NSurvivalInven.sm_Instance.OnRecv_PvpRankingLists(type, Recv.rank_list.ToArray());
					else
						NSurvivalInven.sm_Instance.OnRecv_PvpRankingLists(type);
				}
				if (NSceneSurvivalSelectRootGui.sm_Instance != null)
				{
					NSceneSurvivalSelectRootGui.sm_Instance.UpdateGuiBySurvivalInfo();
				}
			}
		);
		yield return null;
	}

	public IEnumerator Process_SurvivalSeasonReward()
	{
		WebPacket.DeathTempleReward SendAction = new WebPacket.DeathTempleReward();

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				WebPacket.DeathTempleReward.Response Recv = SendAction.RecvPacket;
				if (NSurvivalInven.sm_Instance != null)
				{
					// The reward definition is looked up by m_seasonRewardID, which must happen
					// before the ID is reset below.
					NRewardDeathTempleData RewardData = null;
					if (NDataManager.sm_Instance != null)
						RewardData = NDataManager.sm_Instance.FindRewardDeathTempleData((int)NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_seasonRewardID);

					if (RewardData != null && NManagerBase.sm_BaseInstance != null)
					{
						NSurvivalRewardNoticeGui DialogGui = null;
						// The notice dialog is pushed from its prefab and filled only if the
						// prefab carries an NSurvivalRewardNoticeGui.
						GameObject ResultGuiObject = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/survival/NSurvivalRewardNoticeGuiPreFab.prefab",
							GameLoad.CachingType.Mortality_LoadStep);
						if (ResultGuiObject != null)
							DialogGui = ResultGuiObject.GetComponent<NSurvivalRewardNoticeGui>();
						if (DialogGui != null)
							DialogGui.UpdateGui(RewardData);
					}

					// Both season reward fields are zeroed so the same reward is not offered
					// again.
					NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_seasonReward = 0;
					NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_seasonRewardID = 0;
				}

				// 관련 정보 갱신 하면서, 다시 보냄..
				if (NSurvivalInfoGui.sm_Instance != null)
				{
					NSurvivalInfoGui.sm_Instance.UpdateGui();
				}

				if (NPostInven.sm_Instance != null)
				{
					// The post inventory is marked dirty so it reloads.
					NPostInven.sm_Instance.PostDirty = true;
				}
			}
		);
		yield return null;
	}
	#endregion

	#region TROOPS

	public IEnumerator Process_TroopsInfo( TroopType troopType, NTroopsNo troopsNo )
	{
		WebPacket.TroopsInfo SendAction = new WebPacket.TroopsInfo();
		SendAction.SendPacket.troops_type = troopType;
		SendAction.SendPacket.troops_no = troopsNo;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				// For each card in the response, null entries and card indices without card data
				// are logged and skipped.
				WebPacket.TroopsInfo.Response Recv = SendAction.RecvPacket;
				if (NCardTroopInven.sm_Instance != null && Recv.troop_card_list != null)
				{
					foreach (NetCardInfo CardInfo in Recv.troop_card_list)
					{
						if (CardInfo == null)
						{
							Debug.LogError("Process_TroopsInfo NetCardInfo is null");
							continue;
						}

						if (NDataManager.sm_Instance.FindCardData(CardInfo.card_index) == null)
						{
							Debug.LogError("not exist card : card index : " + CardInfo.card_index);
							continue;
						}

						// Cards are matched by card_seq. An unknown sequence creates a new
						// instance and joins it to the troop; a known one has the network data
						// appended.
						NCardInstance CardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(CardInfo.card_seq);
						if (CardInst == null)
						{
							CardInst = new NCardInstance(NCardInfo.ConverToNCardInfo(CardInfo));
							NCardTroopInven.sm_Instance.TroopDic.TroopJoin(CardInst);
						}
						else
						{
							CardInst.AppendNetCardInfo(NCardInfo.ConverToNCardInfo(CardInfo));
						}

						// When the returned card is the user's master card and that card is
						// flagged dirty, the master card takes the troop instance's base info.
						if (CardInst != null
							&& NUserInstance.sm_Instance != null
							&& NUserInstance.sm_Instance.MasterCardInst != null
							&& NUserInstance.sm_Instance.MasterCardInst.Card_Seq == CardInfo.card_seq
							&& NUserInstance.sm_Instance.MasterCardInst.DirtyFlag)
						{
							NUserInstance.sm_Instance.MasterCardInst.BaseInfo = CardInst.BaseInfo;
						}

						if (NHeroDeckInvenGui.sm_Instance != null)
						{
							// The hero deck inventory is refreshed once for each card processed.
							NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven(CardInst);
						}
					}
				}

				if (NHeroDeckInfoGui.sm_Instance != null)
					NHeroDeckInfoGui.sm_Instance.UpdateChangeTroopNo(SendAction.SendPacket.troops_no);
				if (NPanelItemViewGui.sm_Instance)
					NPanelItemViewGui.sm_Instance.UpdateGuiByTroopsInfo();
				if (NChallengeInfoGui.sm_Instance)
					NChallengeInfoGui.sm_Instance.UpdateGuiByTroopsInfo();
				if (NSurvivalInfoGui.sm_Instance)
					NSurvivalInfoGui.sm_Instance.UpdateGuiByTroopsInfo();
				if (NRoadTrialInfoGui.sm_Instance)
					NRoadTrialInfoGui.sm_Instance.UpdateGuiByTroopsInfo();
				if (NSceneRaidRootGui.sm_Instance)
					NSceneRaidRootGui.sm_Instance.UpdateRaidCardInfo();
				if (NSceneHeroRootGui.sm_Instance)
					NSceneHeroRootGui.sm_Instance.UpdateGui();
				if (NSceneInvadeRootGui.sm_Instance)
					NSceneInvadeRootGui.sm_Instance.UpdateGui();
				if (NStartAdventureGameDlg.sm_Instance != null)
					NStartAdventureGameDlg.sm_Instance.UpdateChangeTroopNo();
				if (NStartDailyGameDlg.sm_Instance != null)
					NStartDailyGameDlg.sm_Instance.UpdateChangeTroopNo();
				if (NStartInfiGameDlg.sm_Instance)
					NStartInfiGameDlg.sm_Instance.UpdateChangeTroopNo();
				if (NPanelGameReadyGui.sm_Instance != null)
					NPanelGameReadyGui.sm_Instance.UpdateChangeTroopNo();
			}
		);
		yield return null;
	}

	public IEnumerator Process_TroopsDetailInfo( TroopType troopType, NTroopsNo troopsNo )
	{
		WebPacket.TroopsDetailInfo SendAction = new WebPacket.TroopsDetailInfo();
		SendAction.SendPacket.troops_type = troopType;
		SendAction.SendPacket.troops_no = troopsNo;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				// Only cards in this troop that are still flagged dirty receive equipment and
				// skills from this response.
				WebPacket.TroopsDetailInfo.Response Recv = SendAction.RecvPacket;

				List<NCardInstance> DeckCardList = null;
				if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
				{
					DeckCardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, troopsNo);
				}

				if (DeckCardList != null)
				{
					foreach (NCardInstance inst in DeckCardList)
					{
						if (inst == null)
							continue;
						if (!inst.DirtyFlag)
							continue;

						List<NetItemInfo> EquipItems = null;
						if (Recv.equip_items != null)
							EquipItems = Recv.equip_items.FindAll(s => s.card_seq == inst.Card_Seq);

						if (EquipItems != null)
						{
							foreach (NetItemInfo ItemInfo in EquipItems)
							{
								if (ItemInfo == null)
									continue;
								inst.EquipItem(NItemInfo.ConverToNItemInfo(ItemInfo));
							}
						}

						List<NetCardSkillInfo> CardSkills = null;
						if (Recv.card_skills != null)
							CardSkills = Recv.card_skills.FindAll(s => s.card_seq == inst.Card_Seq);

						if (CardSkills != null)
							inst.BaseInfo.card_skill_info = NCardSkillInfo.ConvertToList(CardSkills);

						// Skill instances are rebuilt and the dirty flag is cleared, so a later
						// detail call skips this card.
						inst.BuildSkillInstance();
						inst.DirtyFlag = false;
					}
				}

				if (NPanelItemViewGui.sm_Instance != null)
					NPanelItemViewGui.sm_Instance.StartCoroutine(NPanelItemViewGui.sm_Instance.ReflashPanelItemViewCo());
				if (NSceneHeroRootGui.sm_Instance)
					NSceneHeroRootGui.sm_Instance.UpdateGui();
			}
		);
		yield return null;
	}

	public IEnumerator Process_TroopsFormationChange( NFormationType changeFmt, TroopType toopType )
	{
		// The troop number is taken from GetTroopNum for this troop type before the packet is
		// built.
		NTroopsNo troopNo = GetTroopNum(toopType);

		WebPacket.TroopsFormationChange SendAction = new WebPacket.TroopsFormationChange();
		if (NCardTroopInven.sm_Instance != null)
		{
			// troops_no is filled only when the troop inventory exists; otherwise the packet
			// default is sent.
			SendAction.SendPacket.troops_no = troopNo;
		}
		SendAction.SendPacket.troops_fmt = changeFmt;
		SendAction.SendPacket.troop_type = toopType;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				// Locally, TroopsNo_None is treated as TroopsNo_1, while the packet was sent with
				// the original value.
				if (troopNo == NTroopsNo.TroopsNo_None)
					troopNo = NTroopsNo.TroopsNo_1;

				// The formation is stored on the troop inventory before any GUI or spawn list
				// reads it.
				NCardTroopInven.sm_Instance.SetCampFormation(toopType, troopNo, changeFmt);

				if (NHeroManager.sm_Instance)
					NHeroManager.sm_Instance.SetSpawnDeckList(troopNo, changeFmt, 0);
				if (NPanelGameReadyGui.sm_Instance)
					NPanelGameReadyGui.sm_Instance.UpdateGui(changeFmt);
				if (NPanelHeroCamp.sm_Instance != null)
					NPanelHeroCamp.sm_Instance.UpdateForcus();
				if (NStartChallengeDlg.sm_Instance != null)
					NStartChallengeDlg.sm_Instance.UpdateGui(changeFmt);

				// The camp-type refresh applies only when the hero root GUI is the V3 variant.
				NSceneHeroV3RootGui HeroV3Gui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
				if (HeroV3Gui != null)
					HeroV3Gui.UpdateCampType();

				if (NHeroDeckInfoGui.sm_Instance)
					NHeroDeckInfoGui.sm_Instance.ChangeTroopIn();
				if (NSceneInvadeRootGui.sm_Instance != null)
					NSceneInvadeRootGui.sm_Instance.UpdateTroopList();

				// A notice names the new formation using its localized camp name.
				NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Formation_ChangeAlarm"), NConstants.GetCampName(changeFmt)));
			}
		);
		yield return null;
	}

	public IEnumerator Process_TroopsCardChange( NCardInstance srcCardInst, TroopType troopType, NTroopsNo toTroopsNo, int destTroopPos )
	{
		// A null source card ends the coroutine without sending anything.
		if (srcCardInst == null)
			yield break;

		WebPacket.TroopsCardChange SendAction = new WebPacket.TroopsCardChange();
		SendAction.SendPacket.src_card_seq = (ulong)srcCardInst.BaseInfo.card_seq;
		SendAction.SendPacket.troop_type = troopType;
		SendAction.SendPacket.troops_no = toTroopsNo;
		// The destination slot is cast to byte, so values above 255 wrap.
		SendAction.SendPacket.dest_troop_pos = (byte)destTroopPos;

		uint BestPoint = 0;
		if (troopType == TroopType.Troop_Base && NCardTroopInven.sm_Instance && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			// The best battle point is computed only for Troop_Base; other troop types send 0.
			BestPoint = NCardTroopInven.sm_Instance.TroopDic.GetBsetBattlePoint(srcCardInst, troopType, toTroopsNo, destTroopPos);
		}
		SendAction.SendPacket.battle_point = BestPoint;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				NCardInstance DestCardInst = null;
				List<NCardInstance> DeckCardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, toTroopsNo);
				if (DeckCardList != null)
				{
					// The card already in the target slot is found after the response; it stays
					// null when the slot is empty.
					DestCardInst = DeckCardList.Find(card => card.BaseInfo.GetDeckSlotPos(troopType, toTroopsNo) == (byte)destTroopPos);
				}

				ProcTroopCardChange(srcCardInst, DestCardInst, troopType, toTroopsNo, destTroopPos, true, true);
			}
		);
		yield return null;
	}

	public IEnumerator Process_TroopsCardChangeAll( TroopType troop_type, NTroopsNo troops_no, List<NetTroopCardChange> troopCardChangeList )
	{
		// A null or empty change list ends the coroutine without sending anything.
		if (troopCardChangeList == null || troopCardChangeList.Count == 0)
			yield break;

		WebPacket.TroopsCardChangeAll SendAction = new WebPacket.TroopsCardChangeAll();
		SendAction.SendPacket.troop_type = troop_type;
		SendAction.SendPacket.troops_no = troops_no;
		SendAction.SendPacket.netTroopCardChangeList = troopCardChangeList;

		uint BestPoint = 0;
		if (troop_type == TroopType.Troop_Base && NCardTroopInven.sm_Instance && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			// For Troop_Base, the best battle point is computed over all requested changes at
			// once.
			BestPoint = NCardTroopInven.sm_Instance.TroopDic.GetBsetBattlePoint(troopCardChangeList, troop_type, troops_no);
		}
		SendAction.SendPacket.battle_point = BestPoint;

		//	Send
		SendAction.Send.Invoke
		(
			() =>
			{
				NCardInstance DestCardInst = null;
				List<NCardInstance> DeckCardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troop_type, troops_no);

				for (int i = 0; i < troopCardChangeList.Count; i++)
				{
					NetTroopCardChange CardChange = troopCardChangeList[i];
					// Source cards are looked up by sequence in the troop dictionary, and a
					// missing source skips its change.
					NCardInstance SrcCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(CardChange.src_card_seq);
					if (DeckCardList != null)
					{
						// The destination is the card in the deck list whose slot position matches
						// this change.
						DestCardInst = DeckCardList.Find(card => card.BaseInfo.GetDeckSlotPos(troop_type, troops_no) == CardChange.dest_troop_pos);
					}

					if (SrcCardInst != null)
					{
						// Changes are applied one by one, each passing false for both flags,
						// unlike the single-card change.
						ProcTroopCardChange(SrcCardInst, DestCardInst, troop_type, troops_no, CardChange.dest_troop_pos, false, false);
					}
				}

				if (NHeroManager.sm_Instance)
				{
					// The direct-detail flag is cleared while the spawn list is rebuilt and
					// restored afterwards, with the camera set again, only if it was on before.
					bool IsDirectDetail = false;
					if (NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.DirectDetail)
					{
						NRtHeroManager.sm_RtInstance.DirectDetail = false;
						IsDirectDetail = true;
					}

					// The spawn troop number is reset to None before the spawn list is built again
					// for this troop.
					NHeroManager.sm_Instance.m_SpawnTroopsNo = NTroopsNo.TroopsNo_None;
					NHeroManager.sm_Instance.SetSpawnDeckList(troops_no, 0);

					if (IsDirectDetail && NRtHeroManager.sm_RtInstance != null)
					{
						NRtHeroManager.sm_RtInstance.SetCameraForDirectDetail();
						NRtHeroManager.sm_RtInstance.DirectDetail = true;
					}
				}
			}
		);
		yield return null;
	}
	#endregion


}
#endregion

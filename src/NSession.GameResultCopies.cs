/*
 * Five coroutines, one per game mode, report the end of a stage to the server and then apply the
 * server's reply to client state. Each one optionally waits, fills a clear packet from
 * NStageInstance's current try data and the game manager's play statistics, and on a clear sorts
 * the deck's players into card sequence lists before sending. The send callback ignores the reply
 * when the result is EXIT. Otherwise it resets ResultGameData, records success, and on a clear
 * stores the returned game result, applies rewards and updates mode-specific progress, then moves
 * the game manager into its clear or fail state. All five dereference NStageInstance.sm_Instance
 * and its TryGameData without checks, so both must exist before any of them starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


using Newtonsoft.Json;

public partial class NSession : MonoBehaviour
{
	// 던전
	public IEnumerator GameResult(float waitTime, NGameResult gameResult)
	{
		// The delay is skipped for EXIT so quitting is reported at once. A zero or negative
		// waitTime also skips it, and then everything up to Send runs in the frame the coroutine
		// starts.
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		// Written before sending so the flag is already correct while the request is in flight;
		// the callback clears the result data and writes it again.
		NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR ? true : false);

		var packet = new WebPacket.AdventureDungeonClear();
		packet.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		packet.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		packet.SendPacket.result.result = gameResult;
		// Without a game manager, playTime and both kill counts keep whatever defaults the packet
		// was built with.
		if (NGameManager.sm_GameManager)
			packet.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		if (NGameManager.sm_GameManager != null)
		{
			packet.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();
			// The boss count passes a fixed argument to GetKillCount; the adventure variant passes
			// CardCreature.Creature_Index.Boss1 instead.
			packet.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount(7);
		}

		// Deck lists are only built on a clear; on fail or exit they stay as the packet
		// constructor left them.
		if (gameResult == NGameResult.CLEAR)
		{
			packet.SendPacket.lives_deck = new List<ulong>();
			packet.SendPacket.death_deck = new List<ulong>();
			if (NDeckManager.sm_Instance != null)
			{
				foreach (NPlayerStateInfo player in NDeckManager.sm_Instance.m_PlayerList)
				{
					// A player counts as alive only in the Normal state with a positive Card_Seq
					// and a BaseInfo. Any other player with a card and BaseInfo goes to
					// death_deck, including a Normal one whose Card_Seq is zero. Players missing
					// m_Player, CardInst or BaseInfo appear in neither list. Example: A is Normal
					// with seq 5 and B is dead with seq 9, giving lives [5] and death [9].
					if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.Card_Seq > 0
						&& player.m_Player.CardInst.BaseInfo != null && player.m_Player.m_PlayerState == NPlayerState.NPlayerState_Normal)
					{
						packet.SendPacket.lives_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
					}
					else if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.BaseInfo != null)
					{
						packet.SendPacket.death_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
					}
				}
			}
		}

		// The callback runs once the reply arrives. For EXIT the request is still sent, but
		// nothing is applied locally.
		packet.Send(delegate
		{
			if (gameResult != NGameResult.EXIT)
			{
				var recv = packet.RecvPacket;

				// Success is rewritten after Clear so the freshly cleared data ends up holding the
				// correct flag.
				NStageInstance.sm_Instance.ResultGameData.Clear(); 
				NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;
				// The surviving sequences are kept as strings, so [5, 12] becomes ["5", "12"].
				// When there was no clear the list is null, and the previous Deck_Lives value
				// stays.
				if (packet.SendPacket.lives_deck != null)
					NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll(Convert.ToString).ToArray();

				if (gameResult == NGameResult.CLEAR)
				{
					// Read before ApplyRewardDatas, so it reflects the user's experience as it
					// stood before this reply's rewards were applied.
					NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;
					NStageInstance.sm_Instance.ResultGameData.baseInfo = recv.game_result;
					NUserInstance.ApplyRewardDatas(recv.game_result.reward_data_list.ToArray());

					// The state change comes last, so anything reacting to the clear state sees
					// the result data and rewards already in place.
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);					
				}
				else
				{
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		});
	}

	// 모험
	public IEnumerator GameResult_Adventure(float waitTime, NGameResult gameResult)
	{
		// Same wait rule as the dungeon variant: EXIT and non-positive waits never yield.
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR ? true : false);

		var packet = new WebPacket.AdventureClear();
		packet.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		packet.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		packet.SendPacket.result.result = gameResult;
		if (NGameManager.sm_GameManager)
			packet.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		if (NGameManager.sm_GameManager != null)
		{
			packet.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();
			// Boss kills are counted by the Boss1 creature index, cast to ushort to match
			// GetKillCount's argument.
			packet.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount((ushort)CardCreature.Creature_Index.Boss1);
		}

		if (gameResult == NGameResult.CLEAR)
		{
			packet.SendPacket.lives_deck = new List<ulong>();
			packet.SendPacket.death_deck = new List<ulong>();
			if (NDeckManager.sm_Instance != null)
			{
				foreach (NPlayerStateInfo player in NDeckManager.sm_Instance.m_PlayerList)
				{
					// A card sequence must be positive and BaseInfo present for either list. The
					// player's state then chooses the list: Normal goes to lives, anything else
					// goes to death.
					if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.Card_Seq > 0)
					{
						if (player.m_Player.CardInst.BaseInfo != null)
						{
							if (player.m_Player.m_PlayerState == NPlayerState.NPlayerState_Normal)
							{
								packet.SendPacket.lives_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
							}
							else
							{
								packet.SendPacket.death_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
							}
						}
					}
				}
			}
		}

		packet.Send (delegate
		{
			if (gameResult != NGameResult.EXIT)
			{
				var recv = packet.RecvPacket;
				
				// Captured here for the star, crystal and notification steps below. It can be
				// null, which is why some of those steps check it.
				var nStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
				NStageInstance.sm_Instance.ResultGameData.Clear(); 
				NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;

				if (gameResult == NGameResult.CLEAR)
				{
					if (NUserInstance.sm_Instance != null)
					{
						// The server's adv_progress replaces the locally stored highest cleared
						// adventure stage.
						NUserInstance.sm_Instance.BaseInfo.highest_clear_advstage_index = (uint)recv.adv_progress;
						NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;

						if (nStageData != null)
						{
							// The old star count is read before it is overwritten. The
							// perfect-chapter check runs only when this clear raises the stars to
							// MAX_CLEAR_STAR. Example: stored stars below the maximum and sent
							// stars at the maximum trigger it; replaying at the maximum does not.
							byte lastClearStar = NUserInstance.sm_Instance.GetStageClearStar((int)nStageData.m_StageIndex);
							NUserInstance.sm_Instance.SetStageClearStar((int)nStageData.m_StageIndex, packet.SendPacket.star);
							if (lastClearStar < packet.SendPacket.star && packet.SendPacket.star == NConstantsCS.AdventureDefine.MAX_CLEAR_STAR)
								NUserInstance.sm_Instance.IsPerfectChapterClear((int)nStageData.m_Chapter, NUserInstance.sm_Instance.LastLevelOfDifficulty);
						}

						if (NAdventureInven.sm_Instance != null)
						{
							// Uses LastChapter and LastLevelOfDifficulty before the first-clear
							// block below can move them on to the next stage.
							int chapter = NUserInstance.sm_Instance.LastChapter;
							NLevelOfDifficulty levelOfDifficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
							NAdventureInven.sm_Instance.SetEpicSpawnCharge(chapter, levelOfDifficulty, recv.epic_monster_charge);
						}
					}

					NStageInstance.sm_Instance.ResultGameData.baseInfo = recv.game_result;
					// No null check is needed here, because lives_deck was created on every clear
					// at the start of the coroutine.
					NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll(Convert.ToString).ToArray();

					// Rewards are applied and broadcast to chat only when the reply carries a
					// non-empty reward list.
					if (recv.game_result != null && recv.game_result.reward_data_list != null && recv.game_result.reward_data_list.Count > 0)
					{
						var rewards = recv.game_result.reward_data_list.ToArray();
						NUserInstance.ApplyRewardDatas(rewards);
						NChatManager.Broadcast_Chat(NBroadcastChatWay.Adventrue, rewards);
					}

					if (recv.cardInfoList != null)
					{
						// Each card's experience is overwritten with the server's value, and the
						// difference is passed to repeat-game tracking. Example: local 120 and
						// server 150 give expChange 30. A card that is not found in the troop
						// still sends 0.
						for (int i = 0; i < recv.cardInfoList.Count; i++)
						{
							var info = recv.cardInfoList[i];
							// Entries with card_seq 0 are skipped entirely, including the
							// repeat-game update.
							if (info == null || info.card_seq == 0)
								continue;

							var expChange = 0;
							var card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst (info.card_seq);
							if (card != null) {
								expChange = (int)info.card_exp - card.m_CardExp;

								card.m_CardExp = (int)info.card_exp;
							}

							if( NRepeatGameInven.sm_Instance != null )
								NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.HeroMaxLevel, expChange, info.card_seq.ToString());
						}
						// Runs once, after every card's experience has been updated.
						NStageInstance.sm_Instance.ProcWaveLevelUp();
					}

					// The stage counts as a first clear when its index is beyond the saved
					// adventure depth. Example: saved depth 7 and current stage 8 is a first
					// clear, while replaying stage 5 is not. A missing try stage leaves the index
					// at 0.
					int nbSavedStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
					int curStageIndex = 0;
					if( NStageInstance.sm_Instance )
					{
						if( NStageInstance.sm_Instance.TryGameData != null )
						{
							if( NStageInstance.sm_Instance.TryGameData.TryStageData != null )
							{
								curStageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
							}
						}
					}
					bool isFirstClear = ( nbSavedStageDepth < curStageIndex );

					NStageInstance.sm_Instance.ResultGameData.m_IsFistClear = isFirstClear;

					if (isFirstClear) {
						NUserInstance.sm_Instance.SetStageDepth (NStageDepth.Adventure, curStageIndex, isFirstClear);

						// The Last* pointers move to the next stage only when its world is not
						// locked and it starts a new chapter or a higher difficulty. Within the
						// same chapter and difficulty they stay unchanged.
						NStageData CurrentData = NDataManager.sm_Instance.FindStageData( curStageIndex );
						NStageData NextData = NDataManager.sm_Instance.FindStageData( curStageIndex + 1 );

						if( CurrentData != null && NextData != null )
						{
							NWorldData worldNextData = NDataManager.sm_Instance.FindWorldDataMap( (int)NextData.m_World );
							if( worldNextData != null && worldNextData.m_LockWorkd == false )
							{
								if ( CurrentData.m_Chapter < NextData.m_Chapter || CurrentData.m_LevelOfDifficulty < NextData.m_LevelOfDifficulty ) {
								
									NUserInstance.sm_Instance.LastAdvWorld = (int)NextData.m_World;
									NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)NextData.m_LevelOfDifficulty;
									NUserInstance.sm_Instance.LastChapter = (int)NextData.m_Chapter;
									NUserInstance.sm_Instance.LastAdvStage = (int)NextData.m_StageIndex;
								}
							}
						}

						//Tutorial 클리어 이벤트
						if( curStageIndex == 3 )
						{
							// The tutorial events fire at most once per configuration.
							// AdBrix_TutorialEnd is set after they fire, and later first clears of
							// this stage then skip them.
							NetTutorialInfo info = NUserInstance.sm_Instance.GetTutorialInfo( 40 );
							if( ( info.TutorialState & NTutorialState.TutorialClear ) == NTutorialState.TutorialClear )
							{
								if( NConfigManager.AdBrix_TutorialEnd == false )
								{
									IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialEnd");
									IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("TutorialEnd");

                                    // A failure to log the analytics event is only reported to the
                                    // log, so the flag below is still set.
                                    try
                                    {
                                        FirebaseAnalytics.LogEvent("tutorial_complete");
                                    }
                                    catch (Exception)
                                    {
                                        Debug.LogError("FirebaseAnalytics. tutorial_complete");
                                    }

                                    NConfigManager.AdBrix_TutorialEnd = true;
								}
							}
						}

						// Review_Possible is only raised on a first clear of these fixed stage
						// indices, and the second index counts only when Review_Later is set.
						if( curStageIndex == 10 )
						{
							NConfigManager.Review_Possible = true;
						}

						if ( NConfigManager.Review_Later )
						{
							if( curStageIndex == 20 )
							{
								NConfigManager.Review_Possible = true;
							}
						}
					}

					if( NCrystalInven.sm_Instance != null && nStageData != null )
					{
						// The crystal charge point from the reply is stored per chapter of the
						// stage just played.
						NCrystalInven.sm_Instance.SetCrystalChargePoint( (int)nStageData.m_Chapter, recv.charge_point );
					}

					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);

                    // The world-clear notification needs both a first clear and IsClearAdventure
                    // reporting the world and difficulty as complete.
                    if (isFirstClear && NUserInstance.sm_Instance.IsClearAdventure(nStageData.m_World, nStageData.m_LevelOfDifficulty) )
					{
						NWorldData currWorld = null;
						if( NDataManager.sm_Instance )
						{
							currWorld = NDataManager.sm_Instance.FindWorldDataMap( (int)nStageData.m_World );
						}

						if( currWorld != null && NNotifyInven.sm_Instance != null )
						{
							// The difficulty picks the notification type, and any difficulty other
							// than Easy, Normal or Epic adds none.
							if( nStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Easy )
							{
								//이지모드로 던전 클리어하셨습니다.
								NNotifyInven.sm_Instance.AddNotify( NNotifyInven.NNotifyType.ClearAdv_Easy, currWorld.GetWorldName() );
							}
							else if( nStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Normal )
							{
								//노말모드로 던전 클리어하셨습니다.
								NNotifyInven.sm_Instance.AddNotify( NNotifyInven.NNotifyType.ClearAdv_Normal, currWorld.GetWorldName() );
							}
							else if( nStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic )
							{
								//에픽모드로 던전 클리어하셨습니다.
								NNotifyInven.sm_Instance.AddNotify( NNotifyInven.NNotifyType.ClearAdv_Epic, currWorld.GetWorldName() );
							}
						}
					}
				}
				else
				{
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}

				// Runs for every non-EXIT reply, clear or fail. RepeatCount always advances by 1.
				// Defeat is lowered by ADVENTURE_REPEAT_FAILED_COUNT on a clear, raised by 1 on
				// FAIL, and given 0 for any other result.
				if( NRepeatGameInven.sm_Instance != null )
				{
					NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, 1);
					NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.Defeat, gameResult == NGameResult.CLEAR ? -NConstants.ADVENTURE_REPEAT_FAILED_COUNT : (gameResult == NGameResult.FAIL ? 1 : 0));
				}

				// Attendance info is applied whenever the reply includes it, whatever the result.
				if (recv.attendence != null)
					NUserInstance.sm_Instance.SetAttendenceInfo(recv.attendence);
			}
		});
	}

	// 이벤트
	public IEnumerator GameResult_Event(float waitTime, NGameResult gameResult)
	{
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		// Any open yes/no message box is closed before the result is reported.
		if (NMessageBoxYesNo.sm_Instance != null)
			NMessageBoxYesNo.sm_Instance.CloseMessageBox();

		NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR ? true : false);

		var packet = new WebPacket.EventStageClear();
		packet.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		packet.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		packet.SendPacket.result.result = gameResult;
		if (NGameManager.sm_GameManager)
			packet.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		// Without a deck manager both lists stay unset even on a clear, which is why the callback
		// null-checks lives_deck.
		if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
		{
			packet.SendPacket.lives_deck = new List<ulong>();
			packet.SendPacket.death_deck = new List<ulong>();
			foreach (NPlayerStateInfo player in NDeckManager.sm_Instance.m_PlayerList)
			{
				if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.Card_Seq > 0
					&& player.m_Player.CardInst.BaseInfo != null && player.m_Player.m_PlayerState == NPlayerState.NPlayerState_Normal)
				{
					packet.SendPacket.lives_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
				}
				else if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.BaseInfo != null)
				{
					packet.SendPacket.death_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
				}
			}
		}

		packet.Send(delegate
		{
			if (gameResult != NGameResult.EXIT)
			{
				var recv = packet.RecvPacket;

				NStageInstance.sm_Instance.ResultGameData.Clear();
				NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;
				if (gameResult == NGameResult.CLEAR)
				{
					NStageInstance.sm_Instance.ResultGameData.baseInfo = recv.game_result;
					if (packet.SendPacket.lives_deck != null)
						NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll(Convert.ToString).ToArray();
					NUserInstance.ApplyRewardDatas(recv.game_result.reward_data_list.ToArray());

					// Unlike the adventure variant, this loop only overwrites card experience. It
					// does not skip entries with a zero sequence and has no repeat-game tracking.
					if (recv.cardInfoList != null)
					{
						for (int i = 0; i < recv.cardInfoList.Count; i++)
						{
							var info = recv.cardInfoList[i];
							if (info == null)
								continue;

							var card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst (info.card_seq);
							if (card != null)
								card.m_CardExp = (int)info.card_exp;
						}
						NStageInstance.sm_Instance.ProcWaveLevelUp();
					}

					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
				}
				else
				{
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		});
	}

	// 인피
	public IEnumerator GameResult_Infinity(float waitTime, NGameResult gameResult)
	{
		// This variant sends no kill counts and does not set Success before sending.
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		var packet = new WebPacket.InfinityTowerClearGame();
		packet.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		packet.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		packet.SendPacket.result.result = gameResult;
		if (NGameManager.sm_GameManager)
			packet.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		// Only survivors are collected; dead players are left out, and no death_deck is built.
		if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
		{
			packet.SendPacket.lives_deck = new List<ulong>();
			foreach (NPlayerStateInfo player in NDeckManager.sm_Instance.m_PlayerList)
			{
				if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.Card_Seq > 0)
				{
					if (player.m_Player.CardInst.BaseInfo != null)
					{
						if (player.m_Player.m_PlayerState == NPlayerState.NPlayerState_Normal)
						{
							packet.SendPacket.lives_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
						}
					}
				}
			}
		}

		packet.Send(delegate
		{
			if (gameResult != NGameResult.EXIT)
			{
				var recv = packet.RecvPacket;
				
				NStageInstance.sm_Instance.ResultGameData.Clear(); 
				NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;

				if (gameResult == NGameResult.CLEAR)
				{
					if( NUserInstance.sm_Instance )
					{
						// The tower key is replaced with the reply's value.
						NUserInstance.sm_Instance.TowerKey = recv.po_lightkey;
					}

					if (NUserInstance.sm_Instance != null)
						NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;

					NStageInstance.sm_Instance.ResultGameData.baseInfo = recv.game_result;
					if (packet.SendPacket.lives_deck != null)
						NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll(Convert.ToString).ToArray();
					NUserInstance.ApplyRewardDatas(recv.game_result.reward_data_list.ToArray());

					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);

					// Both the infinity and dragon depths take the server's last cleared stage.
					// This happens after the clear state is set, and before the wave level-up
					// processing.
					NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Infinity, recv.infinity_last_clear_stage, true);
					NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Dragon, recv.dragon_last_clear_stage, true);

					NStageInstance.sm_Instance.ProcWaveLevelUp();
				}
				else
				{
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		});
	}

	// 퀘스트	
	public IEnumerator GameResult_Quest(float waitTime, NGameResult gameResult, int selectReward)
	{
		// Unlike the other variants, this one waits even when the result is EXIT.
		if (waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR ? true : false);

		var packet = new WebPacket.QuestStageClear();
		packet.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		// The result is sent as a success byte, 1 for a clear and 0 otherwise. The selected reward
		// index is narrowed to sbyte, so in an unchecked context 200 would arrive as -56.
		packet.SendPacket.success = (gameResult == NGameResult.CLEAR ? (byte)1 : (byte)0);
		packet.SendPacket.sel_reward_index = (sbyte)selectReward;

		// Only survivors are collected, and only on a clear with a deck manager present. Otherwise
		// lives_deck stays unset.
		if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
		{
			packet.SendPacket.lives_deck = new List<ulong>();
			foreach (NPlayerStateInfo player in NDeckManager.sm_Instance.m_PlayerList)
			{
				if (player.m_Player != null && player.m_Player.CardInst != null && player.m_Player.CardInst.Card_Seq > 0)
				{
					if (player.m_Player.CardInst.BaseInfo != null)
					{
						if (player.m_Player.m_PlayerState == NPlayerState.NPlayerState_Normal)
						{
							packet.SendPacket.lives_deck.Add((ulong)player.m_Player.CardInst.BaseInfo.card_seq);
						}
					}
				}
			}
		}

		// Like the event variant, this applies card experience from the reply without repeat-game
		// tracking.
		packet.Send(delegate
		{
			if (gameResult != NGameResult.EXIT)
			{
				var recv = packet.RecvPacket;

				NStageInstance.sm_Instance.ResultGameData.Clear(); 
				NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;
				if (gameResult == NGameResult.CLEAR)
				{
					NStageInstance.sm_Instance.ResultGameData.baseInfo = recv.game_result;
					if (packet.SendPacket.lives_deck != null)
						NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll(Convert.ToString).ToArray();
					NUserInstance.ApplyRewardDatas(recv.game_result.reward_data_list.ToArray());

					if (recv.cardInfoList != null)
					{
						for (int i = 0; i < recv.cardInfoList.Count; i++)
						{
							var info = recv.cardInfoList[i];
							if (info == null)
								continue;

							// A card missing from the troop inventory keeps its local experience.
							var card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst (info.card_seq);
							if (card != null)
								card.m_CardExp = (int)info.card_exp;

						}
						NStageInstance.sm_Instance.ProcWaveLevelUp();
					}

					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
				}
				else
				{
					if (NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		});
	}
}

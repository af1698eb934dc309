using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using IgaworksUnityAOS;
using Facebook.Unity;

public partial class NSession : MonoBehaviour
{
	// 01. Adventure //////////////////////////////////////////////////////////////////

	#region Process_AdventureClear
	//whole result
	public IEnumerator Process_AdventureClear(float waitTime, NGameResult gameResult)
	{
		if(waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		//�޼��� �ڽ��� ������ ������ ������
		if(NMessageBoxYesNo.sm_Instance != null)
		{
			NMessageBoxYesNo.sm_Instance.CloseMessageBox();
		}

		if(NStageInstance.sm_Instance)
			NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;


		WebPacket.AdventureClear sender = new WebPacket.AdventureClear();

		//������ ��û
		if(NStageInstance.sm_Instance)
		{
			sender.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
			sender.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		}
		sender.SendPacket.result.result = gameResult;
		
		if(NGameManager.sm_GameManager != null)
			sender.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		// ���Ͱ��ɼ�
		if(NGameManager.sm_GameManager != null)
		{
			sender.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();
			sender.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount( (ushort)NMonsterManager.MONSTER_TYPE.Boss );
		}

		if(gameResult == NGameResult.CLEAR)
		{
			byte StarCount = 1;
			NLevelOfDifficulty Level = NLevelOfDifficulty.Easy;

			if(NStageInstance.sm_Instance != null)
			{
				if(NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
					Level = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;

				StarCount = NStageInstance.sm_Instance.CalculationGameClear(NGameMode.Adventure, Level);

			}

			sender.SendPacket.star = StarCount;
		}

		// Adventure Ŭ���� ���� ������� �������� �����޾�����
		if(gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
		{
			sender.SendPacket.lives_deck = new List<ulong>();
			sender.SendPacket.death_deck = new List<ulong>();
			List<NCardInstance> listCardInst = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
			for(int i=0;i < listCardInst.Count;i++)
			{
				NCardInstance inst = listCardInst[i];
				if(inst == null) continue;

				NPlayerStateInfo find = NDeckManager.sm_Instance.FindPlayerStateInfo(inst.Card_Seq);
				if(find == null)
				{
					sender.SendPacket.lives_deck.Add( inst.Card_Seq );
				}
				else
				{
					if(find.m_Player.CardInst != null && find.m_Player.CardInst.BaseInfo != null && find.m_Player.m_PlayerState == NPlayerState.Live)
					{
						sender.SendPacket.lives_deck.Add( (ulong)find.m_Player.CardInst.BaseInfo.card_seq );
					}
					else
					{
						sender.SendPacket.death_deck.Add( (ulong)find.m_Player.CardInst.BaseInfo.card_seq );
					}
				}
			}
		}

		sender.Send
		(
			() =>
			{
				if(gameResult == NGameResult.EXIT)
					return;

				WebPacket.AdventureClear.Response recvPacket = sender.RecvPacket;

				NStageData ClearStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

				NStageInstance.sm_Instance.ResultGameData.Clear();
				NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR) ? true : false;

				// ����� ����
				#region Kill Achieve
				if(NAchieveInven.sm_Instance != null && NGameManager.sm_GameManager != null)
				{
					Dictionary<uint, uint> diNormal = new Dictionary<uint, uint>();
					Dictionary<uint, uint> diBoss = new Dictionary<uint, uint>();
					foreach(KeyValuePair<uint, NGameManager.KillInfo> data in NGameManager.sm_GameManager.m_kill_counter)
					{
						if(data.Value == null)
							continue;
						diNormal.Add(data.Value.card_index, data.Value.count);
						if(data.Value.card_class == 1)
							diBoss.Add(data.Value.card_index, data.Value.count);
					}
				}
				#endregion

				if(gameResult == NGameResult.CLEAR)
				{
					bool final_stage_clear_of_difficulty = false;
					if(NUserInstance.sm_Instance != null)
					{
						NUserInstance.sm_Instance.BaseInfo.highest_clear_advstage_index = (uint)recvPacket.adv_progress;

						NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;

						if(ClearStageData != null)
						{
							byte prevStageClearStar = NUserInstance.sm_Instance.GetStageClearStar((int)ClearStageData.m_StageIndex);
							NUserInstance.sm_Instance.SetStageClearStar((int)ClearStageData.m_StageIndex, sender.SendPacket.star);

							if(prevStageClearStar < sender.SendPacket.star && sender.SendPacket.star == NConstantsCS.AdventureDefine.MAX_CLEAR_STAR)
							{
								final_stage_clear_of_difficulty = NUserInstance.sm_Instance.IsPerfectChapterClear((int)ClearStageData.m_Chapter, NUserInstance.sm_Instance.LastLevelOfDifficulty);
							}
						}

						if(NAdventureInven.sm_Instance != null)
						{
							int chapter = NUserInstance.sm_Instance.LastChapter;
							NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
							NAdventureInven.sm_Instance.SetEpicSpawnCharge(chapter, difficulty, sender.RecvPacket.epic_monster_charge);
						}
					}

					NStageInstance.sm_Instance.ResultGameData.baseInfo = recvPacket.game_result;
					if(sender.SendPacket.lives_deck != null)
						NStageInstance.sm_Instance.Deck_Lives = sender.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();

					if(recvPacket.game_result != null && recvPacket.game_result.reward_data_list != null && recvPacket.game_result.reward_data_list.Count > 0 )
					{
						NetRewardData[] rewarddata = recvPacket.game_result.reward_data_list.ToArray(); // Packet to Array
						NUserInstance.ApplyRewardDatas(rewarddata); // �÷��̾� ������ �ݿ�
						
						//... ��� ��ε�ĳ���� ó��
						NChatManager.Broadcast_Chat(NBroadcastChatWay.Adventrue, rewarddata);
					}
					
					//Exp Apply
					if(recvPacket.cardInfoList != null)
					{
						for(int i=0;i < recvPacket.cardInfoList.Count;i++)
						{
							NetCardInfo card_info = recvPacket.cardInfoList[i];
							if(card_info == null || card_info.card_seq == 0) continue;

							int addExp = 0;
							NCardInstance find = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_info.card_seq);
							if(find != null)
							{
								addExp = (int)card_info.card_exp - find.m_CardExp;
								find.m_CardExp = (int)card_info.card_exp;
							}

							//�ݺ���
							if(NRepeatGameInven.sm_Instance != null)
								NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.HeroMaxLevel, addExp, card_info.card_seq.ToString());
						}

						NStageInstance.sm_Instance.ProcWaveLevelUp(); // ���̺� ī�� ����ġ �ݿ�.
					}

					int prevLastClearStage = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
					
					int ClearStageNum = 0;
					if(NStageInstance.sm_Instance && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
					{
						ClearStageNum = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
					}
					// C->S ���������� ����

					NStageInstance.sm_Instance.ResultGameData.m_IsFistClear = prevLastClearStage < ClearStageNum ? true : false;

					// Set & Update Last Clear Adventure || C->S
					if( prevLastClearStage < ClearStageNum )
					{
						NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Adventure, ClearStageNum, true);

						NStageData prevClearStageData = NDataManager.sm_Instance.FindStageData(ClearStageNum);
						NStageData nextStageData = NDataManager.sm_Instance.FindStageData(ClearStageNum+1);
						if(prevClearStageData != null && nextStageData != null)
						{
							NWorldData nextWorldData = NDataManager.sm_Instance.FindWorldDataMap((int)nextStageData.m_World);
							if(nextWorldData != null && nextWorldData.m_LockWorkd == false)
							{
								if( prevClearStageData.m_Chapter < nextStageData.m_Chapter ||
									prevClearStageData.m_LevelOfDifficulty < nextStageData.m_LevelOfDifficulty )
								{
									NUserInstance.sm_Instance.LastAdvWorld = (int)nextStageData.m_World;
									NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)nextStageData.m_LevelOfDifficulty;
									NUserInstance.sm_Instance.LastChapter = (int)nextStageData.m_Chapter;
									NUserInstance.sm_Instance.LastAdvStage = (int)nextStageData.m_StageIndex;
								}
							}
						}

						if(ClearStageNum == 3)
						{
							NetTutorialInfo netTutorial = NUserInstance.sm_Instance.GetTutorialInfo((int)NetTutorialGroup.TUTORIAL_ADVENTURE);
							if( (netTutorial.TutorialState & NTutorialState.TutorialClear) != 0)
							{
								// ����� brix
								if(NConfigManager.AdBrix_TutorialEnd == false)
								{
									#if UNITY_ANDROID || UNITY_IPHONE
									IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialEnd");
									IgaworksUnityPluginAOS.Adbrix.retention("TutorialEnd");

									// Firebase �� �α�
									try
									{
										FirebaseAnalytics.LogEvent("tutorial_complete");
									}catch(Exception)
									{
										Debug.LogError("FirebaseAnalytics. tutorial_complete");
									}
									
									#endif

									NConfigManager.AdBrix_TutorialEnd = true;
								}
							}
						}


						if(ClearStageNum == 10)
						{
							NConfigManager.Review_Possible = true;
						}


						if(NConfigManager.Review_Later == true && ClearStageNum == 20)
						{
							NConfigManager.Review_Possible = true;
						}
					}

					// Ÿ�� ����Ʈ ����
					if(NCrystalInven.sm_Instance != null)
					{
						if(ClearStageData != null)
							NCrystalInven.sm_Instance.SetCrystalChargePoint((int)ClearStageData.m_Chapter, sender.RecvPacket.charge_point);
					}

					if(NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);

					// Notify ... Adventure Clear
					if(prevLastClearStage < ClearStageNum && NUserInstance.sm_Instance.IsClearAdventure(ClearStageData.m_World, ClearStageData.m_LevelOfDifficulty))
					{
						NWorldData worldData = null;
						if(NDataManager.sm_Instance)
							worldData = NDataManager.sm_Instance.FindWorldDataMap( (int)ClearStageData.m_World );

						if(worldData != null && NNotifyInven.sm_Instance != null)
						{
							if(ClearStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Easy)
							{
								NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Easy, worldData.GetWorldName());
							}
							else if(ClearStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Normal)
							{
								NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Normal, worldData.GetWorldName());
							}
							else if(ClearStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic)
							{
								NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Epic, worldData.GetWorldName());
							}
							
						}
					}

				}
				else
				{
					if(NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}


				if(NRepeatGameInven.sm_Instance != null)
				{
					NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, 1, string.Empty);

					int index = 0;
					switch(gameResult)
					{
					case NGameResult.FAIL:
						index = 1;
						break;
					case NGameResult.CLEAR:
						index = -NConstants.ADVENTURE_REPEAT_FAILED_COUNT;
						break;
					}
					NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.Defeat, index, string.Empty);
				}

				if(recvPacket.attendence != null)
				{
					NUserInstance.sm_Instance.SetAttendenceInfo(recvPacket.attendence);
				}
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureClear


	#region Process_AdventureDungeonClear
	public IEnumerator Process_AdventureDungeonClear(float waitTime, NGameResult gameResult)
	{
		if(waitTime > 0f && gameResult != NGameResult.EXIT)
			yield return new WaitForSeconds(waitTime);

		NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR ? true : false;

		WebPacket.AdventureDungeonClear sender = new WebPacket.AdventureDungeonClear();

		//������ ��û
		sender.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		sender.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		sender.SendPacket.result.result = gameResult;
		if(NGameManager.sm_GameManager)
			sender.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

		// ���Ͱ��ɼ�
		if(NGameManager.sm_GameManager != null)
		{
			sender.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();
			sender.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount( (ushort)NMonsterManager.MONSTER_TYPE.Boss );
		}

		if(gameResult == NGameResult.CLEAR)
		{
			
			sender.SendPacket.lives_deck = new List<ulong>();
			sender.SendPacket.death_deck = new List<ulong>();

			if(NDeckManager.sm_Instance != null)
			{
				foreach(NPlayerStateInfo playerInfo in NDeckManager.sm_Instance.m_PlayerList)
				{
					// ������� ���� ���̿��� ���ؾ��� ī��� ������ ī�尡 ���ٸ� �켱�Ǵ� ī�带 ���ܽ�Ų��
					if(playerInfo.m_Player != null && playerInfo.m_Player.CardInst != null && playerInfo.m_Player.CardInst.Card_Seq > 0 && playerInfo.m_Player.CardInst.BaseInfo != null && playerInfo.m_Player.m_PlayerState == NPlayerState.Live)
					{
						sender.SendPacket.lives_deck.Add( (ulong)playerInfo.m_Player.CardInst.BaseInfo.card_seq );
					}
					else if(playerInfo.m_Player != null && playerInfo.m_Player.CardInst != null && playerInfo.m_Player.CardInst.BaseInfo != null)
					{
						sender.SendPacket.death_deck.Add( (ulong)playerInfo.m_Player.CardInst.BaseInfo.card_seq );
					}
				}
			}
		}

		sender.Send
		(
			() =>
			{
				if(gameResult == NGameResult.EXIT)
					return;

				WebPacket.AdventureDungeonClear.Response recvPacket = sender.RecvPacket;

				NStageData ClearStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

				NStageInstance.sm_Instance.ResultGameData.Clear();
				NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR) ? true : false;

				if(sender.SendPacket.lives_deck != null)
					NStageInstance.sm_Instance.Deck_Lives = sender.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();

				// ����� ����
				#region Kill Achieve
				if(NAchieveInven.sm_Instance != null && NGameManager.sm_GameManager != null)
				{
					Dictionary<uint, uint> diNormal = new Dictionary<uint, uint>();
					Dictionary<uint, uint> diBoss = new Dictionary<uint, uint>();
					foreach(KeyValuePair<uint, NGameManager.KillInfo> data in NGameManager.sm_GameManager.m_kill_counter)
					{
						if(data.Value == null)
							continue;
						diNormal.Add(data.Value.card_index, data.Value.count);
						if(data.Value.card_class == 1)
							diBoss.Add(data.Value.card_index, data.Value.count);
					}
				}
				#endregion

				if(gameResult == NGameResult.CLEAR)
				{
					NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;
					NStageInstance.sm_Instance.ResultGameData.baseInfo = recvPacket.game_result;
					NUserInstance.ApplyRewardDatas(recvPacket.game_result.reward_data_list.ToArray()); // �÷��̾� ������ �ݿ�

					if(NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
				}
				else
				{
					if(NGameManager.sm_GameManager)
						NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureDungeonClear
	


	#region AdventureRewards
	public IEnumerator Process_AdventureRewards()
	{
		//����ð� ������ ĳ��->���� �Ͷ�ȭ�Ǵ� ��ߵȴ�. ��ó�������� (�ƴϸ� ��ǹݿ� �Ϸ�ÿ� �Ͻ����ֱ�_
		//���⼭�� ������ ��Ŷ ������ �����ؾ��Ѵ�.

		// - ���� �����Ͱ� �ҷ� ȣ�����̹����� �˸����â 
		

		WebPacket.AdventureRewards sender = new WebPacket.AdventureRewards();
		sender.Send
		(
			() =>
			{
			}
		);



		yield return null;
	}
	#endregion //AdventureRewards
	




	#region Process_AdventureStart
	//���ɼ���?
	public IEnumerator Process_AdventureStart()
	{
		byte consecutivelyPlay = 0;
		if(NRepeatGameInven.sm_Instance != null && NRepeatGameInven.sm_Instance.IsRepeatGame(NGameMode.Adventure) == true)
		{
			consecutivelyPlay = 1;
		}
		
		WebPacket.AdventureStart sender = new WebPacket.AdventureStart();
		sender.SendPacket.stage_index = NUtil.IntToUint( NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex );
		sender.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;
		sender.SendPacket.consecutivelyPlay = consecutivelyPlay;

		sender.Send
		(
			() =>
			{
				if(NAdventureInven.sm_Instance != null && NUserInstance.sm_Instance != null)
				{
					int nChapter = NUserInstance.sm_Instance.LastChapter;
					NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
					NAdventureInven.sm_Instance.SetEpicSpawnCharge(nChapter, difficulty, sender.RecvPacket.epic_monster_charge);
				}
				
				NStageInstance.sm_Instance.TryGameData.m_GameKey = sender.RecvPacket.game_key;
				NStageInstance.sm_Instance.TryGameData.m_HackCheck = sender.RecvPacket.check;
				
				NUserInstance.sm_Instance.Crystal = (uint)sender.RecvPacket.CrystalCount;
				if( NUserInstance.CheckWealthBalance(WealthType.Crystal, 9) ) // Ÿ�̸Ӱ� ȸ���׸��� ����������Ʈ
				{
					NUserInstance.sm_Instance.BaseInfo.stamina_update_time = DateTime.Now + sm_Session.m_ServerOffsetTime;
				}
				
				if(NUserInstance.sm_Instance)
					NUserInstance.sm_Instance.Gold = sender.RecvPacket.total_gold;
				if(NPanelTopMenu.sm_Instance)
					NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
				
				NStageInstance.sm_Instance.TryGameData.ClearDropFlag();
				NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Drop, sender.RecvPacket.drop_reward_info);
				NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Trap, sender.RecvPacket.trap_drop_reward_info);
				NStageInstance.sm_Instance.TryGameData.m_WaveTrapList = sender.RecvPacket.wave_trap_list;

				NStageInstance.sm_Instance.OnProcess_AdventureStart();
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureStart
	

	#region Process_AdventureContinue
	public IEnumerator Process_AdventureContinue(NGameMode gameMode, WealthType wealthType)
	{
		WebPacket.GameContinue sender = new WebPacket.GameContinue();
		sender.SendPacket.gameMode = gameMode;
		sender.SendPacket.wealthType = wealthType;
		sender.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		sender.SendPacket.stage_index = NUtil.IntToUint( NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex );
		
		sender.Send
		(
			() =>
			{
				if(wealthType == WealthType.Ruby)
					NUserInstance.sm_Instance.Ruby = sender.RecvPacket.ruby;
				else if(wealthType == WealthType.Diamond)
					NUserInstance.sm_Instance.Diamond = sender.RecvPacket.diamond;
				
				if(NPanelTopMenu.sm_Instance)
					NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
				
				NPanelGameOver.sm_Instance.RecoverScreen();
				NDeckManager.sm_Instance.StartCoroutine(NDeckManager.sm_Instance.RebirthDeckCo());
				
				NNotice.OpenNotice( NUtil.Localize("Message_Continue") );
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureContinue






	#region Process_CrystalDungeonStart
	public IEnumerator Process_CrystalDungeonStart()
	{
		NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		WebPacket.AdventureDungeonStart sender = new WebPacket.AdventureDungeonStart();
		sender.SendPacket.stage_index = NUtil.IntToUint( NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex );
		sender.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;

		sender.Send
		(
			() =>
			{
				//�ڵ��� ������ �޾ƾ� �Ѵ�.
				NStageInstance.sm_Instance.TryGameData.m_GameKey = sender.RecvPacket.game_key;
				NStageInstance.sm_Instance.TryGameData.m_HackCheck = sender.RecvPacket.check;

				// ... GetData / OK Message Box
				NUserInstance.sm_Instance.Crystal = (uint)sender.RecvPacket.CrystalCount;
				if( NUserInstance.CheckWealthBalance(WealthType.Crystal, 9) ) // Ÿ�̸Ӱ� ȸ���׸��� ����������Ʈ
				{
					NUserInstance.sm_Instance.BaseInfo.stamina_update_time = DateTime.Now + sm_Session.m_ServerOffsetTime;
				}

				NStageInstance.sm_Instance.TryGameData.ClearDropFlag();
				NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Drop, sender.RecvPacket.drop_reward_info);
				NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Trap, sender.RecvPacket.trap_drop_reward_info);

				#region ... ���������� Ÿ�� ����Ʈ ����
				if(tryStageData != null && NCrystalInven.sm_Instance != null)
				{
					NCrystalInven.sm_Instance.SetCrystalChargePoint((int)tryStageData.m_Chapter, sender.RecvPacket.after_charge_point);
					NCrystalInven.sm_Instance.SetCrystalEnterTime((int)tryStageData.m_Chapter, sender.RecvPacket.dungeon_open_time);
				}
				#endregion //... ���������� Ÿ�� ����Ʈ ����

				// Ŭ���̾�Ʈ/���� ������̺��� ����� ���������� ������Ʈ.
				NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData( sender.RecvPacket.select_stage_index );
				if(NStageInstance.sm_Instance.TryGameData.TryStageData != null)
					NStageInstance.sm_Instance.OnProcess_CrystalDungeonStart();
				else
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("���¿��ὺ������"));
			}
		);

		yield return null;
	}
	#endregion //Process_CrystalDungeonStart




	#region Process_AdventureOccupationInfo
	public IEnumerator Process_AdventureOccupationInfo(int world, int chater)
	{
		WebPacket.AdventureCrystalInfo sender = new WebPacket.AdventureCrystalInfo();
		sender.SendPacket.chapter_index = chater;
		sender.Send
		(
			() =>
			{
				NTempleInven.sm_Instance.AddAdventureOccupationInfo(chater, sender.RecvPacket);
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureOccupationInfo




	#region Process_AdventureCrystalInfo
	public IEnumerator Process_AdventureCrystalInfo(int nChater, NLevelOfDifficulty difficulty)
	{
		WebPacket.AdventureCrystalInfo sender = new WebPacket.AdventureCrystalInfo();
		sender.SendPacket.chapter_index = nChater;
		sender.SendPacket.difficulty = difficulty;

		sender.Send
		(
			() =>
			{
				WebPacket.AdventureCrystalInfo.Response recvPacket = sender.RecvPacket;

				NUserInstance.sm_Instance.m_Dirty_WorldStepDepth = false;
				NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Adventure, sender.RecvPacket.last_stage_index, true);

				NUserInstance.sm_Instance.SetStageClearStar(sender.SendPacket.chapter_index, sender.SendPacket.difficulty, recvPacket.clear_star);

				if(NAdventureInven.sm_Instance != null)
				{
					NAdventureInven.sm_Instance.SetStarRewardState(sender.SendPacket.chapter_index, sender.SendPacket.difficulty, 1, recvPacket.star_reward1);
					NAdventureInven.sm_Instance.SetStarRewardState(sender.SendPacket.chapter_index, sender.SendPacket.difficulty, 2, recvPacket.star_reward2);
					NAdventureInven.sm_Instance.SetStarRewardState(sender.SendPacket.chapter_index, sender.SendPacket.difficulty, 3, recvPacket.star_reward3);
					NAdventureInven.sm_Instance.SetEpicSpawnCharge(sender.SendPacket.chapter_index, sender.SendPacket.difficulty, recvPacket.epic_monster_charge);
				}

				if(NCrystalInven.sm_Instance != null)
				{
					NCrystalInven.sm_Instance.SetCrystalChargePoint(nChater, recvPacket.charge_point);
					NCrystalInven.sm_Instance.SetCrystalEnterTime(nChater, recvPacket.last_dungeon_open_time);

					if(NSceneAdventureRootGui.sm_Instance != null)
						NSceneAdventureRootGui.sm_Instance.UpdateCrystalChargePoint(nChater);
				}

				if(NSceneAdventureRootGui.sm_Instance != null && NSceneAdventureRootGui.sm_Instance.m_WorldChapterChangePresentGu.Covering)
				{
					NSceneAdventureRootGui.sm_Instance.OnNotify_ChapterChangePresent(true, false);
				}

				if(NSceneAdventureRootGui.sm_Instance != null)
				{
					NSceneAdventureRootGui.sm_Instance.UpdateAdvWorldMap();
				}

				// Townoflight
				if(NRtLobbyManager.sm_RtInstance != null)
				{
					NRtLobbyManager.sm_RtInstance.InitLobby();
				}
			}
		);

		yield return null;
	}
	#endregion //Process_AdventureCrystalInfo


	#region Process_AdventureWaveClear
	public IEnumerator Process_AdventureWaveClear(int waveIdx)
	{
		WebPacket.AdventureWaveClear sender = new WebPacket.AdventureWaveClear();
		sender.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		sender.SendPacket.stage_index = NUtil.IntToUint( NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex );

		sender.SendPacket.lives_deck = new List<ulong>();
		sender.SendPacket.death_deck = new List<ulong>();
		if(NDeckManager.sm_Instance != null)
		{
			List<NCardInstance> listCardInst = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
			for(int i=0;i < listCardInst.Count;i++)
			{
				NCardInstance inst = listCardInst[i];
				if(inst == null) continue;

				NPlayerStateInfo find = NDeckManager.sm_Instance.FindPlayerStateInfo(inst.Card_Seq);
				if(find == null)
				{
					sender.SendPacket.lives_deck.Add( inst.Card_Seq );
				}
				else
				{
					if(find.m_Player.CardInst != null && find.m_Player.CardInst.BaseInfo != null && find.m_Player.m_PlayerState == NPlayerState.Live)
					{
						sender.SendPacket.lives_deck.Add( (ulong)find.m_Player.CardInst.BaseInfo.card_seq );
					}
					else
					{
						sender.SendPacket.death_deck.Add( (ulong)find.m_Player.CardInst.BaseInfo.card_seq );
					}
				}
			}
		}
		sender.SendPacket.wave_num = (ushort)waveIdx;
		sender.IsScreenCover = false;

		sender.Send
		(
			() =>
			{
				WebPacket.AdventureWaveClear.Response recvPacket = sender.RecvPacket;

				if(recvPacket.cardInfoList != null)
				{
					for(int i=0;i < recvPacket.cardInfoList.Count;i++)
					{
						NetCardInfo card_info = recvPacket.cardInfoList[i];
						if(card_info == null || card_info.card_seq == 0) continue;

						int addExp = 0;
						NCardInstance find = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_info.card_seq);
						if(find != null)
						{
							addExp = (int)card_info.card_exp - find.m_CardExp;
							find.m_CardExp = (int)card_info.card_exp;
						}

						//�ݺ���
						if(NRepeatGameInven.sm_Instance != null)
							NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.HeroMaxLevel, addExp, card_info.card_seq.ToString());
					}

					NStageInstance.sm_Instance.ProcWaveLevelUp(); // ���̺� ī�� ����ġ �ݿ�.
				}

				NStageInstance.sm_Instance.UpdateWaveDeckExp();
			}
		);

		yield return null;
	}
	#endregion


}

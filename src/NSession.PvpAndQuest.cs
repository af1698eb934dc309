/*
 * Coroutines on NSession that each build one web packet for a PvP, quest or raid action and send
 * it; the response is handled only inside the callback passed to Send, which copies server values
 * into shared singletons such as NChallengeInven, NStageInstance, NUserInstance and
 * NRepeatGameInven and then refreshes whichever GUI objects exist. Each coroutine ends with a
 * single yield return null after calling Send. Start and finish requests are linked through
 * NStageInstance.TryGameData.m_GameKey: Process_PvpStartGame and Process_QuestStageStart store it,
 * and Process_PvpClearGame, Process_QuestStageClear and Process_QuestTalkSelect send it back, so a
 * start must come first. The deck-in and deck-out requests both act on the card named by
 * sm_Session.SelectCardGuid.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public partial class NSession : MonoBehaviour
{
	/// <summary>
	/// Reports a finished PvP match. It waits, then sends the result, the game key, the play time
	/// and, on a win, the surviving cards of both sides. The callback then moves the player's
	/// point, honor and win/lose streaks to the server's values and feeds the repeat-game stop
	/// rules.
	/// </summary>
	public IEnumerator Process_PvpClearGame(NGameResult gameResult, float waitTime)
	{
		// An EXIT is reported at once. A zero or negative waitTime also skips the wait.
		if (waitTime > 0.0f && gameResult != NGameResult.EXIT)
		{
			yield return new WaitForSeconds(waitTime);
		}

		WebPacket.PvpClearGame sender = new WebPacket.PvpClearGame();
		sender.SendPacket.result.result = gameResult;
		// This is the key that Process_PvpStartGame stored from its response.
		sender.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		if (NGameManager.sm_GameManager)
		{
			sender.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
		}
		// The mode is read now, before the request, so the callback works with the mode in effect
		// at the call. It stays None when there is no game manager.
		NGameMode gameMode = NGameMode.None;
		if (NGameManager.sm_GameManager != null)
			gameMode = NGameManager.sm_GameManager.GetGameMode();

		// Survivor lists are built only on WIN. For any other result, deck_lives and
		// rival_deck_lives keep whatever the packet starts with.
		if (gameResult == NGameResult.WIN)
		{
			sender.SendPacket.deck_lives = new List<ulong>();
			if(NDeckManager.sm_Instance != null)
			{
                foreach (NPlayerStateInfo playerListInfo in NDeckManager.sm_Instance.m_PlayerList)
                {
                    // A card counts only when it has a player, a card instance with a positive
                    // Card_Seq, a BaseInfo, and Hp above zero. The value sent is
                    // BaseInfo.card_seq.
                    if (playerListInfo.m_Player != null &&
						playerListInfo.m_Player.CardInst != null && playerListInfo.m_Player.CardInst.Card_Seq > 0 &&
                        playerListInfo.m_Player.CardInst.BaseInfo != null && playerListInfo.m_Player.m_Ability.Hp > 0)
                    {
                        sender.SendPacket.deck_lives.Add(playerListInfo.m_Player.CardInst.BaseInfo.card_seq);
                    }
                }
			}

            // The rival side uses the same filter over NEnemyManager's player list.
            sender.SendPacket.rival_deck_lives = new List<ulong>();
            if (NEnemyManager.sm_Instance != null)
			{
                foreach (NPlayerStateInfo playerListInfo in NEnemyManager.sm_Instance.m_PlayerList)
                {
                    if (playerListInfo.m_Player != null &&
						playerListInfo.m_Player.CardInst != null && playerListInfo.m_Player.CardInst.Card_Seq > 0 &&
                        playerListInfo.m_Player.CardInst.BaseInfo != null && playerListInfo.m_Player.m_Ability.Hp > 0)
                    {
                        sender.SendPacket.rival_deck_lives.Add(playerListInfo.m_Player.CardInst.BaseInfo.card_seq);
                    }
                }
			}
		}

		sender.Send(() =>
		{
			WebPacket.PvpClearGame.Response recvPacket = sender.RecvPacket;

			// An exit in Challenge mode is booked as a loss with the server's point and honor. Any
			// exit returns before ResultGameData, the game state or the repeat counters are
			// touched.
			if (gameResult == NGameResult.EXIT)
			{
                if (gameMode == NGameMode.Challenge)
                {
                    if (NChallengeInven.sm_Instance)
                    {
                        NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint = recvPacket.pvp_point;
                        NChallengeInven.sm_Instance.m_PvpInfo.m_LoseCount++;
                        NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveLoseCount++;
                        NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveWinCount = 0;
                    }
                    if (NUserInstance.sm_Instance)
                    {
                        NUserInstance.sm_Instance.Honor = recvPacket.honor;
                    }
                }
				return;
			}

			// Clear resets the result data before Success is written, so nothing from an earlier
			// match remains.
			NStageInstance.sm_Instance.ResultGameData.Clear();
			NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.WIN;

			// PvpLastPoint stays 0 when there is no NChallengeInven.
			NStageInstance.sm_Instance.ResultGameData.PvpLastPoint = 0;

			if (NChallengeInven.sm_Instance != null)
			{
				// The pre-match point and honor are saved before they are overwritten with the
				// response. The tier check below reads PvpLastPoint as the "before" value, so the
				// order matters.
				NStageInstance.sm_Instance.ResultGameData.PvpLastPoint = NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;
				NStageInstance.sm_Instance.ResultGameData.HonorLastPoint = NUserInstance.sm_Instance.Honor;
				NStageInstance.sm_Instance.ResultGameData.IsFistTierGroupJoin = recvPacket.firstJoinTierGroup != TierGroup.None;
				
				NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint = recvPacket.pvp_point;
				NUserInstance.sm_Instance.Honor = recvPacket.honor;

				// Any result other than WIN that reaches this point, not only LOSE, adds a loss
				// and resets the win streak.
				if (gameResult == NGameResult.WIN)
				{
					NChallengeInven.sm_Instance.m_PvpInfo.m_WinCount++;
					NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveWinCount++;
					NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveLoseCount = 0;
				}
				else
				{
					NChallengeInven.sm_Instance.m_PvpInfo.m_LoseCount++;
					NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveLoseCount++;
					NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveWinCount = 0;
				}

				if (NRepeatGameInven.sm_Instance != null)
				{
					if (NStageInstance.sm_Instance != null)
					{
						if (NStageInstance.sm_Instance.ResultGameData != null)
						{
							// preLP is the point saved before the overwrite, and postLP is the
							// server's new point.
							uint preLP
								= NStageInstance.sm_Instance.ResultGameData.PvpLastPoint;
							uint postLP = 
								NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;
							// 게임 시작전과 결과상 랭크가 달라졌으면.
							Tier beforeTier = NDataManager.FindPvpTierByLP(preLP);
							Tier afterTier = NDataManager.FindPvpTierByLP(postLP);

							// A change of tier feeds the repeat-game stop rules once. A higher
							// Tier value means PromotionPvp and a lower one means DemotionPvp. For
							// example, if preLP maps to a lower Tier than postLP, PromotionPvp is
							// passed with a count of 1.
							if (beforeTier != afterTier)
							{
								NRepeatGameInven.RepeatStopOption.StopOption pvpOption = 
									NRepeatGameInven.RepeatStopOption.StopOption.DemotionPvp;
								if (afterTier > beforeTier)
								{
									pvpOption = NRepeatGameInven.RepeatStopOption.StopOption.PromotionPvp;
								}
								NRepeatGameInven.sm_Instance.Update_RepeatGame(
									pvpOption, 1, string.Empty);
							}
						}
					}
					

					// The opponent's master card index and nickname are logged with the result
					// only during a Challenge repeat run, and only when Process_PvpStartGame
					// received a master card.
					if (NRepeatGameInven.sm_Instance.IsRepeatGame(NGameMode.Challenge))
					{
						if (NChallengeInven.sm_Instance.m_PvpEnemyInfo != null)
						{
							if (NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst != null)
							{
								NRepeatGameInven.sm_Instance.Add_RepeatPvpResults((int)NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.m_CardIndex,
									NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName, gameResult);
							}
						}
						
					}
				}
				
			}

			// Win and lose both end in the GameClear state. Only an exit skips it.
			if (NGameManager.sm_GameManager)
			{
				NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
			}

			if (NRepeatGameInven.sm_Instance != null)
			{
				// Every non-exit result advances the repeat count by 1.
				NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, 1, string.Empty);

				// The Defeat counter moves by -CHALLENGE_REPEAT_FAILED_COUNT on a win, +1 on a
				// loss and 0 on any other result. With a constant of N, a win passes -N.
				int chanllengeCnt = 0;
				if (gameResult == NGameResult.WIN)
				{
					chanllengeCnt = -NConstants.CHALLENGE_REPEAT_FAILED_COUNT;
				}
				else if (gameResult == NGameResult.LOSE)
				{
					chanllengeCnt = 1;
				}
				NRepeatGameInven.sm_Instance.Update_RepeatGame(NRepeatGameInven.RepeatStopOption.StopOption.Defeat, chanllengeCnt, string.Empty);
			}
		});

		yield return null;
	}

	/// <summary>
	/// Places the selected card in slot posInTroops of PvP troop 1. card_seq is sent only for a
	/// non-empty SelectCardGuid, and Convert.ToUInt64 throws if that string is not a decimal
	/// number.
	/// </summary>
	public IEnumerator Process_PvpDeckIn(int posInTroops)
	{
		WebPacket.PvpDeckIn sender = new WebPacket.PvpDeckIn();
		if (!string.IsNullOrEmpty(sm_Session.SelectCardGuid))
		{
			sender.SendPacket.card_seq = System.Convert.ToUInt64(sm_Session.SelectCardGuid);
		}

		sender.SendPacket.troop_pos = posInTroops;
		sender.Send(() =>
		{
			// The card is looked up again by SelectCardGuid as it stands when the response
			// arrives.
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(sm_Session.SelectCardGuid);
			if (cardInst == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistCard"));
				return;
			}

			// Withdrawing before the troop info is edited, and rejoining after, keeps TroopDic's
			// placement in line with the card's new entry.
			NCardTroopInven.sm_Instance.TroopDic.Withdraw(cardInst);      // 영웅들 목록에서 치우고

			// An existing ranked entry is reused. Otherwise a new one is made and appended; either
			// is then filled in.
			NetCardTroopInfo cardTroopInfo = cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
			if (cardTroopInfo == null)
			{
				cardTroopInfo = new NetCardTroopInfo();
				cardInst.BaseInfo.card_troop_info.Add(cardTroopInfo);
			}
			cardTroopInfo.troop_type = TroopType.Troop_Pvp;
			cardTroopInfo.troop_no = NTroopsNo.TroopsNo_1;
			// The slot is cast to byte, so values outside 0–255 wrap.
			cardTroopInfo.troop_slot = (byte)posInTroops;

			// 동시에 두곳에서 배치될수는 없다.
			NCardInstance otherCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1, (byte)posInTroops);
			// Because cardInst was withdrawn first, this lookup finds only the card that held the
			// slot before. That card loses its PvP entry and rejoins TroopDic unplaced.
			if (otherCard != null)
			{
				NCardTroopInven.sm_Instance.TroopDic.Withdraw(otherCard);     // 영웅들 목록에서 치우고
				otherCard.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Pvp);
				NCardTroopInven.sm_Instance.TroopDic.TroopJoin(otherCard);
			}
			NCardTroopInven.sm_Instance.TroopDic.TroopJoin(cardInst);     // 특정위치에 배치해준다.


			// The deck GUI and the spawn list are always rebuilt for troop 1.
			NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;

			if (NHeroDeckInfoGui.sm_Instance)
			{
				NHeroDeckInfoGui.sm_Instance.ClearTroopInGuiList();
				NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui(troopsNo);
			}
			if (NHeroDeckInvenGui.sm_Instance)
			{
				NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();
			}

			if (NHeroManager.sm_Instance)
			{
				// The spawn troop is reset to None before SetSpawnDeckList is called for troop 1.
				NHeroManager.sm_Instance.m_SpawnTroopsNo = NTroopsNo.TroopsNo_None;
				NHeroManager.sm_Instance.SetSpawnDeckList(troopsNo);
			}
		});

		yield return null;
	}

	/// <summary>
	/// Removes the selected card's PvP placement. It uses the same withdraw, edit and rejoin order
	/// as deck-in, but the troop GUI list is not cleared first.
	/// </summary>
	public IEnumerator Process_PvpDeckOut()
	{
		WebPacket.PvpDeckOut sender = new WebPacket.PvpDeckOut();
		if (!string.IsNullOrEmpty(sm_Session.SelectCardGuid))
		{
			sender.SendPacket.card_seq = System.Convert.ToUInt64(sm_Session.SelectCardGuid);
		}

		sender.Send(() =>
		{
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(sm_Session.SelectCardGuid);
			if (cardInst == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistCard"));
				return;
			}

			NCardTroopInven.sm_Instance.TroopDic.Withdraw(cardInst);      // 영웅들 목록에서 치우고
			cardInst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Pvp);
			NCardTroopInven.sm_Instance.TroopDic.TroopJoin(cardInst);     // 특정위치에 배치해준다.

			NTroopsNo troopsNo = NTroopsNo.TroopsNo_1;

			if (NHeroDeckInfoGui.sm_Instance)
			{
				NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui(troopsNo);
			}
			if (NHeroDeckInvenGui.sm_Instance)
			{
				NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();
			}

			if (NHeroManager.sm_Instance)
			{
				NHeroManager.sm_Instance.m_SpawnTroopsNo = NTroopsNo.TroopsNo_None;
				NHeroManager.sm_Instance.SetSpawnDeckList(troopsNo);
			}
		});

		yield return null;
	}

	/// <summary>
	/// Refreshes PvP status. The inventory takes the whole response, and the user's Dagger is set
	/// from pvp_remain_stamina before the challenge GUI is redrawn.
	/// </summary>
	public IEnumerator Process_PvpInfo()
	{
		WebPacket.PvpInfo sender = new WebPacket.PvpInfo();

		sender.Send(() =>
		{
			var recvPacket = sender.RecvPacket;

			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.OnProcess_PvpInfo(recvPacket);
			}

			if (NUserInstance.sm_Instance != null)
			{
				NUserInstance.sm_Instance.Dagger = recvPacket.pvp_remain_stamina;
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpInfo();
			}
		});

		yield return null;
	}

	/// <summary>
	/// Starts a PvP match and fills m_PvpEnemyInfo with the opponent the server sends. bUseRuby is
	/// passed through as the useRuby flag.
	/// </summary>
	public IEnumerator Process_PvpStartGame(bool bUseRuby)
	{
		WebPacket.PvpStartGame sender = new WebPacket.PvpStartGame();
		sender.SendPacket.useRuby = bUseRuby;

		sender.Send(() =>
		{
			var recvPacket = sender.RecvPacket;

			// When no master card is sent, the previous opponent's master card stays in place.
			if (recvPacket.master_card != null)
			{
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst = new NCardInstance(NCardInfo.ConverToNCardInfo(recvPacket.master_card));
			}

			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_Seq = recvPacket.user_seq;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName = recvPacket.nick_name;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_UserSkill = recvPacket.user_skill;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_GuildSkillInfoList = recvPacket.rivalGuildSkillInfoList;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_UserExp = (int)recvPacket.user_exp;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_PvpPoint = recvPacket.pvp_point;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_FormationType = recvPacket.fmt;
			NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_FormationLevel = recvPacket.fmt_lv;

			// The opponent's deck is cleared and placed only when pvp_deck is present. Otherwise
			// the earlier deck remains.
			if (recvPacket.pvp_deck != null)
			{
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.Clear();
				NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_TroopDic.PlacementCard(recvPacket.pvp_deck);
			}
			
			// The game key and check value are kept for Process_PvpClearGame.
			NStageInstance.sm_Instance.TryGameData.m_GameKey = sender.RecvPacket.game_key;
			NStageInstance.sm_Instance.TryGameData.m_HackCheck = sender.RecvPacket.check;

			if (NUserInstance.sm_Instance != null)
			{
				NUserInstance.sm_Instance.Dagger = sender.RecvPacket.pvp_stamina;
				NUserInstance.sm_Instance.BaseInfo.dagger_update_time = sender.RecvPacket.pvp_stamina_update_time;
			}

			// OnProcess_PvpStart runs only after all opponent data, the game key and the stamina
			// are stored.
			NStageInstance.sm_Instance.OnProcess_PvpStart();

			// The PvP total is the sum of m_ConditionCount over the first Step detail steps, plus
			// the current Count. If Step is 2 with counts 5 and 10 and Count is 3, the total is
			// 18. That unlocks the 5 and 15 achievements but not 50 or 100.
			NAchieveInven.AchieveInstance achieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(20401);
			if (achieveInst != null)
			{
				uint pvpAchieveCount = 0;

				NAchieveData achieveData = NDataManager.sm_Instance.FindAchieveDataMap(40101);
				if (achieveData != null)
				{
					for (int k = 0; k < achieveInst.Step; k++)
					{
						NAchieveData.DetailStep detailData = achieveData.GetDetail(k);
						if (detailData != null)
						{
							pvpAchieveCount += detailData.m_ConditionCount;
						}
					}
				}

				pvpAchieveCount += achieveInst.Count;

				// Each threshold is checked on its own, so one call can unlock several. An
				// achievement is unlocked only when it is found and is not already unlocked.
				if (pvpAchieveCount >= 5)
				{
					GPAchievement unlockingAchievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_PVP_5");
					if (unlockingAchievement != null && unlockingAchievement.State != GPAchievementState.STATE_UNLOCKED)
					{
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_PVP_5");
					}
				}

				if (pvpAchieveCount >= 15)
				{
					GPAchievement unlockingAchievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_PVP_15");
					if (unlockingAchievement != null && unlockingAchievement.State != GPAchievementState.STATE_UNLOCKED)
					{
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_PVP_15");
					}
				}

				if (pvpAchieveCount >= 50)
				{
					GPAchievement unlockingAchievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_PVP_50");
					if (unlockingAchievement != null && unlockingAchievement.State != GPAchievementState.STATE_UNLOCKED)
					{
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_PVP_50");
					}
				}

				if (pvpAchieveCount >= 100)
				{
					GPAchievement unlockingAchievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_PVP_100");
					if (unlockingAchievement != null && unlockingAchievement.State != GPAchievementState.STATE_UNLOCKED)
					{
						SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_PVP_100");
					}
				}
			}
		});

		yield return null;
	}

	/// <summary>
	/// Shows the season reward notice for m_SeasonRewardDataId, when its reward data and a dialog
	/// manager exist. It then zeroes both season reward ids whether or not the popup opened.
	/// </summary>
	public IEnumerator Process_PvpSeasonReward()
	{
		WebPacket.PvpSeasonReward sender = new WebPacket.PvpSeasonReward();

		sender.Send(() =>
		{
			WebPacket.PvpSeasonReward.Response recvPacket = sender.RecvPacket;

			string titele_local = string.Empty;

			if (NChallengeInven.sm_Instance != null)
			{
				NRewardPvpData rewardPvpData = null;
				if (NDataManager.sm_Instance != null)
				{
					rewardPvpData = NDataManager.sm_Instance.FindRewardPvpData((int)NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonRewardDataId);
				}

				if (rewardPvpData != null)
				{
					if (NManagerBase.sm_BaseInstance != null)
					{
						NChallengeRewardNoticeGui rewardNoticeGui = null;
						GameObject notice_pop = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/challenge/NChallengeRewardNoticeGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
						if (notice_pop != null)
						{
							rewardNoticeGui = notice_pop.GetComponent<NChallengeRewardNoticeGui>();
						}

						if (rewardNoticeGui != null)
						{
							rewardNoticeGui.UpdateGui(rewardPvpData);
						}
					}
				}

				NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonRewardDataId = 0;
				NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonRewardId = 0;
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpInfo();
			}

			// 일단 오는 시점이 잘 체크가 안되기 때문에..
			if (NPostInven.sm_Instance != null)
			{
				// Marks the mailbox for reloading.
				NPostInven.sm_Instance.PostDirty = true;
			}
		});

		yield return null;
	}

	/// <summary>
	/// Send takes two callbacks here. The first marks the season as joined. The second marks it as
	/// not joined and also clears the PvpRegist dirty flag.
	/// </summary>
	public IEnumerator Process_PvpRegister()
	{
		WebPacket.PvpRegister sender = new WebPacket.PvpRegister();

		sender.Send(()=>
		{
			WebPacket.PvpRegister.Response recvPacket = sender.RecvPacket;

			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonJoin = true;
			}
		}, 
		
		()=>
		{
			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonJoin = false;

				// 시즌 랭크전 재등록 UI를 땐다
				NChallengeInven.sm_Instance.ClearDirtyFlag(NChallengeInven.NChallengeFlag.PvpRegist);
			}
		}
		
		);

		yield return null;
	}

	/// <summary>
	/// This and the next two ranking requests differ only in the RankingsType under which rank_list
	/// is stored before the ranking GUI is refreshed.
	/// </summary>
	public IEnumerator Process_PvpThisWeeklyRank()
	{
		WebPacket.PvpThisWeeklyRank sender = new WebPacket.PvpThisWeeklyRank();

		sender.Send(() =>
		{
			var recvPacket = sender.RecvPacket;
			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.OnRecv_PvpRankingLists(RankingsType.High, recvPacket.rank_list.ToArray());
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpRankingLists();
			}
		});
		
		yield return null;
	}

	public IEnumerator Process_PvpFriendRank()
	{
		WebPacket.PvpFriendRank sender = new WebPacket.PvpFriendRank();

		sender.Send(() =>
		{
			var recvPacket = sender.RecvPacket;
			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.OnRecv_PvpRankingLists(RankingsType.Friend, recvPacket.rank_list.ToArray());
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpRankingLists();
			}
		});
		
		yield return null;
	}

	public IEnumerator Process_PvpHallOfFameRank()
	{
		WebPacket.PvpHallOfFameRank sender = new WebPacket.PvpHallOfFameRank();

		sender.Send(() =>
		{
			var recvPacket = sender.RecvPacket;
			if (NChallengeInven.sm_Instance != null)
			{
				NChallengeInven.sm_Instance.OnRecv_PvpRankingLists(RankingsType.HOF, recvPacket.rank_list.ToArray());
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpRankingLists();
			}
		});
		
		yield return null;
	}

	/// <summary>
	/// A tier group of None is sent as High. A null rank_list is passed on as null rather than as
	/// an empty array.
	/// </summary>
	public IEnumerator Process_PvpTierRank(TierGroup tierGroup)
	{
		WebPacket.PvpTierRank sender = new WebPacket.PvpTierRank();
		sender.SendPacket.tierGroup = tierGroup;
		if (tierGroup == TierGroup.None)
			sender.SendPacket.tierGroup = TierGroup.High;

		sender.Send(() =>
		{
			WebPacket.PvpTierRank.Response recvPacket = sender.RecvPacket;
			if (NChallengeInven.sm_Instance != null)
			{
				if (recvPacket.rank_list != null)
				{
					NChallengeInven.sm_Instance.OnRecv_PvpRankingLists(RankingsType.Tier, recvPacket.rank_list.ToArray());
				}
				else
				{
					NChallengeInven.sm_Instance.OnRecv_PvpRankingLists(RankingsType.Tier, null);
				}
			}

			if (NSceneChallengeRootGui.sm_Instance != null)
			{
				NSceneChallengeRootGui.sm_Instance.UpdateGuiByPvpRankingLists();
			}
		});
		
		yield return null;
	}

	/// <summary>
	/// Loads one quest page. The page's quest list is stored first, so InitQuest and
	/// UpdateQuestState work on the new data.
	/// </summary>
	public IEnumerator Process_QuestPage(int questPage)
	{
		WebPacket.QuestPage sender = new WebPacket.QuestPage();
		sender.SendPacket.quest_page = questPage;

		sender.Send(() =>
		{
			if (NQuestInven.sm_Instance)
			{
				NQuestInven.sm_Instance.SetQuestPage(questPage, sender.RecvPacket.quest_info_list);
			}

			if (NQuestManager.sm_Instance)
			{
				NQuestManager.sm_Instance.InitQuest(questPage);
				NQuestManager.sm_Instance.UpdateQuestState();
			}
		});

		yield return null;
	}

	/// <summary>
	/// Starts a quest stage with the currently selected troop number. The callback sets Crystal
	/// from the response and stores the game key used by the clear and talk requests.
	/// </summary>
	public IEnumerator Process_QuestStageStart()
	{
		WebPacket.QuestStageStart sender = new WebPacket.QuestStageStart();
		sender.SendPacket.select_troops_no = NCardTroopInven.sm_Instance.SelectedTroopsNo;

		sender.Send(() =>
		{
			// 자막이 있거나 없거나 상관없이 일단은 이벤트입장시 재화를 깍는다.
			NUserInstance.sm_Instance.Crystal = (uint)sender.RecvPacket.CrystalCount;
			//미리 MODIFY를 해준다.
			if (NUserInstance.CheckWealthBalance(WealthType.Crystal, 9) == true)
			{
				// When CheckWealthBalance(Crystal, 9) is true, the stamina update time is set to
				// local now plus the server offset.
				NUserInstance.sm_Instance.BaseInfo.stamina_update_time = System.DateTime.Now + sm_Session.m_ServerOffsetTime;
			}
			NQuestInstance questInst = null;
			if (questInst == null)
				questInst = new NQuestInstance(new NetQuestInfo { selecte_reward_index = -1 });

			NStageInstance.sm_Instance.TryGameData.m_GameKey = sender.RecvPacket.game_key;

			NStageInstance.sm_Instance.OnProcess_QuestStageStart();
		});
		yield return null;
	}

	/// <summary>
	/// Reports a quest stage result after an optional wait. Only CLEAR counts as success, and only
	/// CLEAR applies rewards; any other non-exit result sets the GameFail state.
	/// </summary>
	public IEnumerator Process_QuestStageClear(float waitTime, NGameResult gameResult, int selectReward)
	{
		if (waitTime > 0.0f)
			yield return new WaitForSeconds(waitTime);
		// Clear in the callback resets the result data, so Success is written again there.
		NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;

		WebPacket.QuestStageClear sender = new WebPacket.QuestStageClear();
		sender.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		sender.SendPacket.success = (gameResult == NGameResult.CLEAR ? (byte)1 : (byte)0);
		// selectReward is cast to sbyte. A negative value, such as -1, means no reward was chosen
		// and is not written into the quest below.
		sender.SendPacket.sel_reward_index = (sbyte)selectReward;

		if (gameResult == NGameResult.CLEAR)
		{
			if (NDeckManager.sm_Instance != null)
			{
				// lives_deck is set only on CLEAR and only when NDeckManager exists. A card counts
				// only when its state is Alive.
				sender.SendPacket.lives_deck = new List<ulong>();
				foreach (NPlayerStateInfo playerListInfo in NDeckManager.sm_Instance.m_PlayerList)
				{
					if (playerListInfo.m_Player != null 
						&& playerListInfo.m_Player.CardInst != null &&
						playerListInfo.m_Player.CardInst.Card_Seq > 0 &&
						playerListInfo.m_Player.CardInst.BaseInfo != null && 
						playerListInfo.m_Player.m_PlayerState == NPlayerState.Alive)
					{
						sender.SendPacket.lives_deck.Add(playerListInfo.m_Player.CardInst.BaseInfo.card_seq);
					}
				}
			}
		}

		// The callback runs on the server's reply for every result, but an EXIT returns before any
		// state changes.
		sender.Send(() =>
		{
			// An exit changes no state here.
			if (gameResult == NGameResult.EXIT) {
				return;
			}

			WebPacket.QuestStageClear.Response recvPacket = sender.RecvPacket;

			NStageInstance.sm_Instance.ResultGameData.Clear();
			NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;

			if (gameResult == NGameResult.CLEAR)
			{
				if (NUserInstance.sm_Instance != null)
				{
					// The user's exp is saved before ApplyRewardDatas runs, so it holds the value
					// from before this stage's rewards.
					NStageInstance.sm_Instance.ResultGameData.m_LastUserExp =
						NUserInstance.sm_Instance.UserExp;
				}
				NStageInstance.sm_Instance.ResultGameData.baseInfo	= recvPacket.game_result;
				// Each surviving card_seq that was sent is turned into its decimal string.
				NStageInstance.sm_Instance.Deck_Lives				= sender.SendPacket.lives_deck.ConvertAll<string>(System.Convert.ToString).ToArray();

				NUserInstance.ApplyRewardDatas(recvPacket.game_result.reward_data_list.ToArray());

				// 이벤트 퀘스트를 클리어한것으로 처리한다. 필요시 퀘스트아이템을 업데이트 하자.
				// 스토리의 되새김 이벤트부분의 클리어 처리를 해준다.
				// NResultGui.js에서 클리어 년출을한다.
				int chapter = 0;
				int stage = 0;
				NQuestInstance questInst = NQuestInven.sm_Instance != null ? NQuestInven.sm_Instance.FindQuestInst(chapter, stage) : null;
				if (questInst != null)
				{
					// Inside the CLEAR branch this is always true.
					questInst.QuestDone = (gameResult == NGameResult.CLEAR);
					// 보상을 선택했다.
					if (sender.SendPacket.sel_reward_index >= 0)
					{
						questInst.BaseInfo.selecte_reward_index = sender.SendPacket.sel_reward_index;
					}
				}
				// Wave level-up runs last, after the rewards are applied.
				NStageInstance.sm_Instance.ProcWaveLevelUp();
			}
			else
			{
				if (NGameManager.sm_GameManager)
				{
					NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
				}
			}
		});
		yield return null;
	}

	/// <summary>
	/// Records a dialogue choice. The choice is added to the local quest only after the server
	/// responds, and only when the quest with questIndex exists.
	/// </summary>
	public IEnumerator Process_QuestTalkSelect(int questIndex, int cutSceneId, int talkStep, int talkSlot)
	{
		WebPacket.QuestTalkSelect sender = new WebPacket.QuestTalkSelect();
		sender.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;

		sender.SendPacket.quest_index = questIndex;
		sender.SendPacket.quest_talk_cut = cutSceneId;
		sender.SendPacket.quest_talk_step = talkStep;
		sender.SendPacket.quest_talk_slot = talkSlot;

		sender.Send(() =>
		{
			NQuestInstance questInst = NQuestInven.sm_Instance.FindQuestInst(questIndex);
			if (questInst != null)
			{
				questInst.AddQuestSelectElement(cutSceneId, talkStep, talkSlot);
			}
		});
		yield return null;
	}

	/// <summary>
	/// Loads the raid list into the raid GUI with the given toggle type. When no raid is selected
	/// (seq 0), the first listed raid is opened and selected, unless it has ended.
	/// </summary>
	public IEnumerator Process_RaidInfoList(NRaidBossInvenGui.RaidToggleType type)
	{
		WebPacket.RaidInfo sender = new WebPacket.RaidInfo();
		sender.SendPacket.session_key = SessoinKey;

		sender.Send(() =>
		{
			WebPacket.RaidInfo.Response response = sender.RecvPacket;

			if (response.raidList != null && NRaidBossInvenGui.sm_Instance != null)
			{
				NRaidBossInvenGui.sm_Instance.UpdateRaidInven(response.raidList, type);
				// 선택 상태 아직 없을때는 첫번재 것을 선택으로 보자.
				if (NRaidInven.sm_Instance != null && NRaidInven.sm_Instance.m_SelectRaidSeq == 0 &&
					NRaidBossInvenGui.sm_Instance.RaidInfoList != null && NRaidBossInvenGui.sm_Instance.RaidInfoList.Count > 0)
				{
					NUpdateRaidBossInfo updateInfo = NRaidBossInvenGui.sm_Instance.RaidInfoList[0];
					if (updateInfo != null && NRaidInfoGui.sm_Instance && updateInfo.RaidInfo != null)
					{
						if (updateInfo.RaidInfo.IsProgress != RaidProgress.End)
						{
							NRaidInfoGui.sm_Instance.OpenRaidDetailInfo(updateInfo);
							NRaidBossInvenGui.sm_Instance.UpdateSelect(updateInfo);
						}
					}
				}
			}
            // ShowRaid is cleared on every response, even when raidList is null.
            if (NUserInstance.sm_Instance)
                NUserInstance.sm_Instance.ShowRaid = false;
		});

		yield return null;
	}
}

/*
 * Coroutine that ends a story stage. It waits unless the result is EXIT, closes any yes/no box,
 * and sets the stage's Success flag. It then fills an AdventureStoryClear packet from the stage,
 * game manager and deck state and sends it. The response callback rebuilds ResultGameData, updates
 * stars, rewards and story progress, sets the game's clear or fail state, and queues world-clear
 * notifications. The callback reads sender.SendPacket again, so the star and lives_deck it uses
 * are the values computed before sending, not values echoed by the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// When Stage Clear!!
    /// </summary>
    private IEnumerator StageClear(float waitTime, NGameResult gameResult)
    {
        // A positive waitTime delays the send only for non-EXIT results; an EXIT result goes on
        // without a delay.
        if (waitTime > 0.0f && gameResult != NGameResult.EXIT)
        {
            yield return new WaitForSeconds(waitTime);
        }

        if (NMessageBoxYesNo.sm_Instance != null)
        {
            NMessageBoxYesNo.sm_Instance.CloseMessageBox();
        }

        if (NStageInstance.sm_Instance)
        {
            // Success is set now so it is right before the response arrives; the callback clears
            // ResultGameData and must set it again.
            NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);
        }

        {
            // Create Packet
            WebPacket.AdventureStoryClear sender = new WebPacket.AdventureStoryClear();
            // Without a stage instance the packet keeps default gameKey and stageIndex values but
            // is still sent.
            if (NStageInstance.sm_Instance)
            {
                sender.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
                sender.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
            }
            // The outcome is sent for every result, EXIT included.
            sender.SendPacket.result.result = gameResult;

            if (NGameManager.sm_GameManager != null)
            {
                sender.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
            }

            // Two counts are sent: all kills, and kills of boss-class monsters only.
            if (NGameManager.sm_GameManager != null)
            {
                sender.SendPacket.monster_kill = NGameManager.sm_GameManager.GetKillCount();
                sender.SendPacket.boss_monster_kill = NGameManager.sm_GameManager.GetKillCount((ushort)NGameConstants.eCharacterMonsterClass.CHARACTER_MONSTER_CLASS_BOSS);
            }
            // Star grade is computed only on a clear; for other results star keeps its packet
            // default.
            if (gameResult == NGameResult.CLEAR)
            {
                // Defaults of 1 star and Easy apply when no stage instance exists; if only the
                // stage data is missing, CalculationGameClear still runs with Easy.
                byte stargrade = 1;
                NLevelOfDifficulty LOD = NLevelOfDifficulty.Easy;
                if (NStageInstance.sm_Instance != null)
                {
                    if (NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                        LOD = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;

                    stargrade = NStageInstance.sm_Instance.CalculationGameClear(NGameMode.Story, LOD);
                }

                sender.SendPacket.star = stargrade;
            }

            // deck
            if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
            {
                // lives_deck is only created on a clear with a deck manager present; the callback
                // reads it only when it was created.
                sender.SendPacket.lives_deck = new List<ulong>();

                // Only living, valid deck members are listed: non-null player and BaseInfo,
                // Card_Seq above zero, and Enable state. For example, a four-card deck with one
                // disabled card sends three BaseInfo.card_seq values.
                foreach (var item in NDeckManager.sm_Instance.m_PlayerList)
                {
                    if (item.m_Player != null &&
                        item.m_Player.CardInst != null &&
                        item.m_Player.CardInst.Card_Seq > 0 &&
                        item.m_Player.CardInst.BaseInfo != null &&
                        (int)item.m_Player.m_PlayerState == (int)NPlayerState.Enable)
                    {
                        sender.SendPacket.lives_deck.Add(item.m_Player.CardInst.BaseInfo.card_seq);
                    }
                }
            }

            //웹 패킷 RecvCallback
            sender.Send((() =>
            {
                // On EXIT the packet was still sent, but the response is ignored, so no result
                // data or game state is changed.
                if (gameResult == NGameResult.EXIT)
                {
                    return;
                }

                WebPacket.AdventureStoryClear.Response recvPacket = sender.RecvPacket;
                NStageData TryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

                // Clear wipes everything, including Success, so the next line restores it.
                NStageInstance.sm_Instance.ResultGameData.Clear();
                NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);

                #region Acchieve
                if (NAchieveInven.sm_Instance != null && NGameManager.sm_GameManager != null)
                {
                    // Both maps are keyed by card_index from m_kill_counter; Add needs each
                    // card_index to appear once. The class map takes every non-null entry, the
                    // monster map only monster-class ones.
                    Dictionary<uint, uint> classKillCountDict = new Dictionary<uint, uint>();
                    Dictionary<uint, uint> monsterKillCountDict = new Dictionary<uint, uint>();

                    foreach (var kpv in NGameManager.sm_GameManager.m_kill_counter)
                    {
                        if (kpv.Value == null) continue;

                        classKillCountDict.Add(kpv.Value.card_index, kpv.Value.count);

                        if (kpv.Value.card_class == (byte)NGameConstants.eCharacterMonsterClass.CHARACTER_MONSTER_CLASS_MONSTER)
                        {
                            monsterKillCountDict.Add(kpv.Value.card_index, kpv.Value.count);
                        }
                    }
                }
                #endregion Acchieve

                if (gameResult == NGameResult.CLEAR)
                {
                    bool isPerfectClear = false;

                    if (NUserInstance.sm_Instance != null)
                    {
                        // Experience is captured before the reward data below is applied to the
                        // user.
                        NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;

                        if (TryStageData != null)
                        {
                            // The old star is read before SetStageClearStar, which is handed the
                            // new grade even when it is lower.
                            byte oldClearStar = NUserInstance.sm_Instance.GetStageClearStar((int)TryStageData.m_StageIndex);
                            NUserInstance.sm_Instance.SetStageClearStar((int)TryStageData.m_StageIndex, sender.SendPacket.star);

                            // The chapter check runs only when this clear raised the star to
                            // MAX_CLEAR_STAR. Old 2 and new max runs it; old max and new max skips
                            // it.
                            if (oldClearStar < sender.SendPacket.star && sender.SendPacket.star == NConstantsCS.AdventureDefine.MAX_CLEAR_STAR)
                            {
                                isPerfectClear = NUserInstance.sm_Instance.IsPerfectChapterClear((int)TryStageData.m_Chapter, NUserInstance.sm_Instance.LastStoryLevelOfDifficulty);
                            }
                        }
                    }

                    NStageInstance.sm_Instance.ResultGameData.baseInfo = recvPacket.game_result;
                    if (sender.SendPacket.lives_deck != null)
                        NStageInstance.sm_Instance.Deck_Lives = sender.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();

                    // Rewards are applied and broadcast only when the server sent a non-empty
                    // list.
                    if (recvPacket.game_result != null &&
                        recvPacket.game_result.reward_data_list != null && recvPacket.game_result.reward_data_list.Count > 0)
                    {
                        NetRewardData[] rewardDatas = recvPacket.game_result.reward_data_list.ToArray();
                        NUserInstance.ApplyRewardDatas(rewardDatas);
                        NChatManager.Broadcast_Chat(NBroadcastChatWay.Adventrue, rewardDatas);
                    }

                    // A first clear means the cleared stage index is beyond the stored story
                    // depth. Depth 12 and clearing 13 is a first clear, and depth becomes 13;
                    // replaying 10 is not. If stage data is missing, ClearStory stays 0 and this
                    // is false for any depth of 0 or more.
                    int NowStory = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Story);
                    int ClearStory = 0;

                    if (NStageInstance.sm_Instance && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                        ClearStory = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;

                    bool isTryFirstClear = NowStory < ClearStory;
                    NStageInstance.sm_Instance.ResultGameData.m_IsFistClear = isTryFirstClear;

                    if (isTryFirstClear)
                    {
                        NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Story, ClearStory, true);
                        NStageData nowStory = NDataManager.sm_Instance.FindStageData(ClearStory);
                        NStageData nextStory = NDataManager.sm_Instance.FindStageData(ClearStory + 1);
                        // The "last story" pointers move to the next stage only when it starts a
                        // new chapter or a higher difficulty; moves inside a chapter leave them
                        // unchanged.
                        if (nowStory != null && nextStory != null)
                        {
                            if (nowStory.m_Chapter < nextStory.m_Chapter || nowStory.m_LevelOfDifficulty < nextStory.m_LevelOfDifficulty)
                            {
                                NUserInstance.sm_Instance.LastStoryWorld = (int)nextStory.m_World;
                                NUserInstance.sm_Instance.LastStoryLevelOfDifficulty = (int)nextStory.m_LevelOfDifficulty;
                                NUserInstance.sm_Instance.LastStoryChapter = (int)nextStory.m_Chapter;
                                NUserInstance.sm_Instance.LastStoryStage = (int)nextStory.m_StageIndex;
                            }
                        }

                    }


                    // The clear state is set only after star, reward and progress data are stored.
                    if (NGameManager.sm_GameManager)
                    {
                        NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
                    }

                    // World-completion notices fire only on a first clear that completes the world
                    // at that difficulty. Easy, Normal and Epic each map to a notify type; any
                    // other difficulty adds none.
                    if ((isTryFirstClear) && NUserInstance.sm_Instance.IsClearAdventure(TryStageData.m_World, TryStageData.m_LevelOfDifficulty) == true)
                    {
                        NWorldData clearWorldData = null;
                        if (NDataManager.sm_Instance)
                        {
                            clearWorldData = NDataManager.sm_Instance.FindWorldDataMap((int)TryStageData.m_World);
                        }

                        if (clearWorldData != null && NNotifyInven.sm_Instance != null)
                        {
                            if (TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Easy)
                            {
                                NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Easy, clearWorldData.GetWorldName());
                            }
                            else if (TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Normal)
                            {
                                NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Normal, clearWorldData.GetWorldName());
                            }
                            else if (TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic)
                            {
                                NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Epic, clearWorldData.GetWorldName());
                            }
                        }
                    }
                }
                else if (NGameManager.sm_GameManager)
                {
                    // Any non-clear result that reached here, since EXIT returned early, sets the
                    // fail state.
                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
                }


            }), null);

            // One frame is yielded after queuing the send; the callback runs on its own when the
            // response comes.
            yield return null;
        }
    }
}

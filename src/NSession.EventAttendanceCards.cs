/*
 * Runs one server round trip per coroutine. Each method fills a WebPacket request from the current
 * singletons and calls Send with a callback. The callback writes the reply back into the game
 * singletons (stage, user, card, shop, attendance) and refreshes whichever UI singletons are not
 * null. Requests cover event stage start and clear, world save data, adventure star rewards,
 * attendance, card inventory refreshes, card details, enhancement and transcendence.
 * Process_EventClear sends the game key that the Process_EventStart callback stores in
 * TryGameData, so the start reply has to be handled before a clear is sent. Card enhancement reads
 * the shared selection fields m_SelectCardGuid and m_SelectCardInstList both when building the
 * request and in the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using Newtonsoft.Json;

public partial class NSession : MonoBehaviour
{
    ///////////////////////////////////////////
    //Method

    //서버에 이벤트 전투 시작 패킷 전송 후 응답 프로세스
    public IEnumerator Process_EventStart()
    {
        // Requests the start of an event stage: the stage being tried and the selected troop are
        // sent, and the reply seeds the local game data for the run.
        WebPacket.EventStageStart packet = new WebPacket.EventStageStart();
        // The stage index is converted to int first and then passed through NUtil.IntToUint to fit
        // the packet's field.
        packet.SendPacket.stage_index = NUtil.IntToUint((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex);
        packet.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;

        // All reply handling is in this callback; the coroutine only yields one frame after Send
        // returns, so nothing in the coroutine depends on the reply.
        packet.Send(() =>
        {
            // The game key stored here is the one Process_EventClear later sends back with the
            // result.
            NStageInstance.sm_Instance.TryGameData.m_GameKey = packet.RecvPacket.game_key;
            // Drop flags are cleared before both reward tables are written, so the regular drop
            // and trap drop info from this reply are applied to a clean state.
            NStageInstance.sm_Instance.TryGameData.ClearDropFlag();
            NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Drop, packet.RecvPacket.drop_reward_info);
            NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Trap, packet.RecvPacket.trap_drop_reward_info);
            NStageInstance.sm_Instance.TryGameData.m_WaveTrapList = packet.RecvPacket.wave_trap_list;

            // Runs last so the stage instance's start handling sees the game key, both reward
            // tables and the wave trap list already in place.
            NStageInstance.sm_Instance.OnProcess_EventStart();
        });

        yield return null;
    }

    public IEnumerator Process_EventClear(float waitTime, NGameResult gameResult)
    {
        // Only CLEAR and FAIL-type results wait; EXIT sends at once. Example: waitTime 2.0 with
        // CLEAR waits two seconds first, while waitTime 2.0 with EXIT or waitTime 0 does not wait.
        if (waitTime > 0.0f && gameResult != NGameResult.EXIT)
            yield return new WaitForSeconds(waitTime);

        // Any yes/no box still open is closed before the result is reported.
        if (NMessageBoxYesNo.sm_Instance != null)
            NMessageBoxYesNo.sm_Instance.CloseMessageBox();

        // Success is written before the request so it is already set during the round trip; the
        // callback writes it again after ResultGameData.Clear().
        NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR) ? true : false;

        WebPacket.EventStageClear packet = new WebPacket.EventStageClear();
        packet.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        packet.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
        packet.SendPacket.result.result = gameResult;
        // playTime is filled only when a game manager exists; otherwise the packet keeps its
        // default value.
        if (NGameManager.sm_GameManager)
            packet.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

        // Living and dead decks are built only for CLEAR with a deck manager present; for any
        // other result lives_deck stays unset, which the callback checks before using it.
        if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
        {
            packet.SendPacket.lives_deck = new List<ulong>();
            packet.SendPacket.death_deck = new List<ulong>();

            foreach (NPlayerStateInfo stateInfo in NDeckManager.sm_Instance.m_PlayerList)
            {
                // Only a card that is present, has a positive Card_Seq and BaseInfo, and is in the
                // Live state counts as living. Any other card with BaseInfo goes to death_deck; a
                // slot without a player, card or BaseInfo goes to neither.
                if (stateInfo.m_Player != null && stateInfo.m_Player.CardInst != null && stateInfo.m_Player.CardInst.Card_Seq > 0 && stateInfo.m_Player.CardInst.BaseInfo != null
                    && stateInfo.m_Player.m_PlayerState == NPlayerState.Live)
                    packet.SendPacket.lives_deck.Add((ulong)stateInfo.m_Player.CardInst.BaseInfo.card_seq);
                else if (stateInfo.m_Player != null && stateInfo.m_Player.CardInst != null && stateInfo.m_Player.CardInst.BaseInfo != null)
                    packet.SendPacket.death_deck.Add((ulong)stateInfo.m_Player.CardInst.BaseInfo.card_seq);
            }
        }

        // Reply handling for stage clear: EXIT ends here, CLEAR applies rewards and card
        // experience, and every other result switches to the fail state.
        packet.Send(() =>
        {
            // An EXIT result changes no local data or game state, even though the request was
            // still sent.
            if (gameResult == NGameResult.EXIT)
                return;

            WebPacket.EventStageClear.Response recvPacket = packet.RecvPacket;
            NStageData data = NStageInstance.sm_Instance.TryGameData.TryStageData;

            // The result data is cleared before being refilled, so Success has to be set again on
            // the next line.
            NStageInstance.sm_Instance.ResultGameData.Clear();
            NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR) ? true : false;

            if (gameResult == NGameResult.CLEAR)
            {
                NStageInstance.sm_Instance.ResultGameData.baseInfo = recvPacket.game_result;
                // Deck_Lives receives the living card seqs as decimal strings, for example [12,
                // 40] becomes ["12", "40"].
                if (packet.SendPacket.lives_deck != null)
                    NStageInstance.sm_Instance.Deck_Lives = packet.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();
                // The rewards from the clear result are applied to the user before card experience
                // is updated.
                NUserInstance.ApplyRewardDatas(recvPacket.game_result.reward_data_list.ToArray());
                if (recvPacket.cardInfoList != null)
                {
                    // Each card in the reply has its experience overwritten with the server value;
                    // null entries and seqs not found in TroopDic are skipped.
                    for (int i = 0; i < recvPacket.cardInfoList.Count; i++)
                    {
                        NetCardInfo cardInfo = recvPacket.cardInfoList[i];
                        if (cardInfo == null)
                            continue;

                        NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardInfo.card_seq);
                        if (cardInst != null)
                        {
                            cardInst.m_CardExp = (int)cardInfo.card_exp;
                        }
                    }
                    // Called once after all experience values are written, and only when the reply
                    // carried a card list.
                    NStageInstance.sm_Instance.ProcWaveLevelUp();
                }

                // The clear state is set only after results, rewards and experience are stored;
                // any result other than CLEAR or EXIT goes to the fail state instead.
                if (NGameManager.sm_GameManager)
                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
            }
            else
                if (NGameManager.sm_GameManager)
                NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
        });

        yield return null;
    }

    public IEnumerator Process_GetSaveData()
    {
        // Requests every saved world value and, when the adventure screen is open, moves it to the
        // last played position.
        WebPacket.GetSaveData packet = new WebPacket.GetSaveData();
        packet.SendPacket.requestData = NSaveData.All;

        // The list is stored first; the last played difficulty, world, chapter and stage are then
        // read through GetWorldSaveData on the same user instance.
        packet.Send(() =>
        {
            if (NUserInstance.sm_Instance != null)
            {
                NUserInstance.sm_Instance.m_WorldSaveDataList = packet.RecvPacket.saveDataList;
            }

            if (NSceneAdventureRootGui.sm_Instance != null && NUserInstance.sm_Instance != null)
            {
                // The stored values are cast to the enums that ChangeWorldChapter takes.
                NLevelOfDifficulty lastPlayDifficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayDifficulty);
                NAdvStageDepth lastPlayWorld = (NAdvStageDepth)NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayWorld);
                int lastPlayChapter = NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayChapter);
                int lastPlayStage = NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayStage);
                NSceneAdventureRootGui.sm_Instance.ChangeWorldChapter(lastPlayDifficulty, lastPlayWorld, lastPlayChapter, lastPlayStage, true);
            }
        });

        yield return null;
    }

    public IEnumerator Process_SetSaveData()
    {
        WebPacket.SetSaveData packet = new WebPacket.SetSaveData();
        // Sends the user's whole world save list back to the server.
        packet.SendPacket.saveDataList = NUserInstance.sm_Instance.m_WorldSaveDataList;
        // This request is sent with IsScreenCover set to false.
        packet.IsScreenCover = false;
        // The reply changes nothing locally: the callback is empty and null is passed as the
        // second argument.
        packet.Send(() =>
        {
        }, null);

        yield return null;
    }

    public IEnumerator Process_AdventureStarReward(int chapter, NLevelOfDifficulty lod, int reward_num)
    {
        WebPacket.AdventureStarReward packet = new WebPacket.AdventureStarReward();

        // Convert.ToUInt32 and Convert.ToUInt16 throw OverflowException for negative values, and
        // ToUInt16 also throws for reward_num above 65535, so such input fails before anything is
        // sent.
        packet.SendPacket.chapter_index = Convert.ToUInt32(chapter);
        packet.SendPacket.difficulty = lod;
        packet.SendPacket.star_reward_num = Convert.ToUInt16(reward_num);

        packet.Send(() =>
        {
            WebPacket.AdventureStarReward.Response recvPacket = packet.RecvPacket;

            if (NAdventureInven.sm_Instance != null)
            {
                // The chapter, difficulty and reward number are read back from the sent packet, so
                // they match the request that was answered.
                int chapterIndex = Convert.ToInt32(packet.SendPacket.chapter_index);
                NLevelOfDifficulty difficulty = packet.SendPacket.difficulty;
                int starRewardIndex = Convert.ToInt32(packet.SendPacket.star_reward_num);
                NAdventureInven.sm_Instance.SetStarRewardState(chapterIndex, difficulty, starRewardIndex, true);
            }

            if (NSceneAdventureRootGui.sm_Instance != null)
            {
                NSceneAdventureRootGui.sm_Instance.UpdateClearStar();
            }

            // Rewards are applied before looking for card or item rewards, so the lookups below
            // can find the newly added inventory entries.
            NUserInstance.ApplyRewardDatas(recvPacket.packages.ToArray());

            // 장비, 영웅 추첨 리워드를 처리
            NetRewardData rewardData = recvPacket.packages.Find(s => s.RewardReposit == NRewardReposit.CardInven);
            if (rewardData != null)
            {
                NCardInstance cardInst = null;
                if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
                    cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(rewardData.RewardGuid);
                if (cardInst != null && NShopInven.sm_Instance != null)
                {
                    // When the manager is missing, the card is still added to m_TryShopCards but
                    // no scene change happens, and the code goes on to the item check.
                    NShopInven.sm_Instance.m_TryShopCards.Add(cardInst);
                    NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.Adventrue;
                    if (NManagerBase.sm_BaseInstance != null)
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Lottery);
                        return;
                    }
                }
            }

            // The first item-inventory reward is checked the same way; the item is looked up by
            // the reward guid turned into a string.
            rewardData = recvPacket.packages.Find(s => s.RewardReposit == NRewardReposit.ItemInven);
            if (rewardData != null)
            {
                NItemInstance itemInst = null;
                if (NItemInven.sm_Instance != null)
                    itemInst = NItemInven.sm_Instance.FindItemInst(rewardData.RewardGuid.ToString());
                if (itemInst != null)
                {
                    // Only equipment pieces and the listed lottery item types lead to the item
                    // lottery scene; any other item type goes on to the result dialog.
                    if (itemInst.GetItemType() == NItemType.Weapon || itemInst.GetItemType() == NItemType.Armor || itemInst.GetItemType() == NItemType.Gloves || itemInst.GetItemType() == NItemType.Shose ||
                        itemInst.GetItemType() == NItemType.Ring || itemInst.GetItemType() == NItemType.Necklace || itemInst.GetItemType() == NItemType.HighCardLottery || itemInst.GetItemType() == NItemType.HighItemLottery ||
                        itemInst.GetItemType() == NItemType.NorCardLottery || itemInst.GetItemType() == NItemType.NorItemLottery || itemInst.GetItemType() == NItemType.ChoiceItemLottery ||
                        itemInst.GetItemType() == NItemType.ChoiceCardLottery || itemInst.GetItemType() == NItemType.PeriodChoiceCardLottery || itemInst.GetItemType() == NItemType.AttendChoiceCardLottery ||
                        itemInst.GetItemType() == NItemType.PeriodChoiceItemLottery || itemInst.GetItemType() == NItemType.PeriodCardLottery || itemInst.GetItemType() == NItemType.PeriodItemLottery)
                    {
                        if (NShopInven.sm_Instance != null)
                        {
                            NShopInven.sm_Instance.m_TryShopItems.Add(itemInst);
                            NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.Adventrue;
                            if (NManagerBase.sm_BaseInstance != null)
                            {
                                NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_ItemLottery);
                                return;
                            }
                        }
                    }
                }
            }

            NAchieveRewardResultDlg achieveDlg = null;
            // The result dialog is pushed only when the reply has at least one reward package and
            // the manager is present; with an empty package list no dialog is shown.
            if (recvPacket.packages != null && recvPacket.packages.Count > 0)
            {
                if (NManagerBase.sm_BaseInstance != null)
                {
                    GameObject go = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/achievement/NAchieveRewardResultDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                    if (go != null)
                        achieveDlg = go.GetComponent<NAchieveRewardResultDlg>();
                }
            }
            if (achieveDlg != null)
            {
                // The dialog's message is set before its contents are filled from the packages.
                achieveDlg.UpdateMessage(false, false);
                achieveDlg.UpdateGui(recvPacket.packages);
            }
            // The top menu is refreshed last, only on the path where no lottery scene was opened.
            if (NPanelTopMenu.sm_Instance != null)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }
        });

        yield return null;
    }

    public IEnumerator Process_AttendenceUpdate()
    {
        WebPacket.AttendenceUpdate packet = new WebPacket.AttendenceUpdate();
        // The request carries no fields; the reply replaces the user's attendance info and then
        // refreshes each open attendance-related screen.
        packet.Send(() =>
        {
            WebPacket.AttendenceUpdate.Response recvPacket = packet.RecvPacket;

            // A null attendInfoList leaves the user's attendance data unchanged, but the screens
            // below are still refreshed.
            if (NUserInstance.sm_Instance != null && recvPacket.attendInfoList != null)
                NUserInstance.sm_Instance.Recv_UpdateAttendence(recvPacket.attendInfoList);

            if (NRtLobbyManager.sm_RtInstance != null)
            {
                // The lobby manager is told about the attendance with true, whether or not any
                // attendance info arrived.
                NRtLobbyManager.sm_RtInstance.RegistAttendence(true);
            }

            if (NPackage7DayDlg.sm_Instance != null)
            {
                NPackage7DayDlg.sm_Instance.UpdateGui();
            }

            if (NSceneShopPackageRootGui.sm_Instance != null)
            {
                NSceneShopPackageRootGui.sm_Instance.UpdateGui();
            }

            if (NSceneLobbyRootGui.sm_Instance != null)
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();

        });

        yield return null;
    }

    public IEnumerator Process_AttendenceCheck(uint data_index)
    {
        WebPacket.AttendenceCheck packet = new WebPacket.AttendenceCheck();
        packet.SendPacket.attendence_index = data_index;
        // The first callback applies the attendance reply; the second one closes the attendance
        // dialog if it is open.
        packet.Send(() =>
        {
            WebPacket.AttendenceCheck.Response recvPacket = packet.RecvPacket;
            // Rewards are applied only when the reply has at least one package.
            if (recvPacket.packages != null && recvPacket.packages.Count > 0)
                NUserInstance.ApplyRewardDatas(recvPacket.packages.ToArray());
            if (NUserInstance.sm_Instance != null)
            {
                // The cached attendance entry is found by the same index that was sent; if it or
                // its net data is missing, the counters and check records below are skipped.
                NUserInstance.AttendenceInstance att = NUserInstance.sm_Instance.FindAttendence(data_index);
                if (att != null && att.net != null)
                {
                    // Four counters are copied from the reply into the cached entry before
                    // CheckNow runs on it.
                    att.net.Attendence = recvPacket.attendenceInfo.Attendence;
                    att.net.Day = recvPacket.attendenceInfo.Day;
                    att.net.TodayRewarded = recvPacket.attendenceInfo.TodayRewarded;
                    att.net.GetRewardedCnt = recvPacket.attendenceInfo.GetRewardedCnt;
                    att.CheckNow();
                    // Day check records are kept only for the two seven-day attendance indexes.
                    if (data_index == NShopPackageInven.ATTENDENCE_7DAY_EVENT ||
                        data_index == NShopPackageInven.ATTENDENCE_7DAY_RUBY)
                    {
                        // When today's reward has not been taken, the previous day is recorded;
                        // when it has, the current day is. Example: Attendence 3 with
                        // TodayRewarded false records day 2, while TodayRewarded true records day
                        // 3.
                        if (att.net.TodayRewarded == false)
                        {
                            if (att.net.Attendence > 1)
                            {
                                // The check for Attendence above 1 keeps the subtraction at 1 or
                                // more, so the byte cast cannot wrap; with Attendence 1 and no
                                // reward taken, nothing is recorded.
                                byte day = (byte)(att.net.Attendence - 1);
                                NetAttendenceCheckInfo attCheck = NUserInstance.sm_Instance.FindAttendenceCheckInfo(data_index, day);
                                // A record is added only when no entry with the same index and day
                                // exists, so repeated checks do not duplicate days.
                                if (attCheck == null)
                                {
                                    attCheck = new NetAttendenceCheckInfo();
                                    if (attCheck != null)
                                    {
                                        attCheck.AttendenceIndex = data_index;
                                        attCheck.Day = day;
                                        NUserInstance.sm_Instance.m_AttendenceCheckList.Add(attCheck);
                                    }
                                }
                            }
                        }
                        else
                        {
                            byte day = att.net.Attendence;
                            NetAttendenceCheckInfo attCheck = NUserInstance.sm_Instance.FindAttendenceCheckInfo(data_index, day);
                            if (attCheck == null)
                            {
                                attCheck = new NetAttendenceCheckInfo();
                                if (attCheck != null)
                                {
                                    attCheck.AttendenceIndex = data_index;
                                    attCheck.Day = day;
                                    NUserInstance.sm_Instance.m_AttendenceCheckList.Add(attCheck);
                                }
                            }
                        }
                    }
                }
            }
            // Screen refreshes run whether or not the cached attendance entry was found.
            if (NAttendanceDlg.sm_Instance != null)
            {
                NAttendanceDlg.sm_Instance.RecvReward();
            }
            // The post box is marked dirty.
            if (NPostInven.sm_Instance != null)
            {
                NPostInven.sm_Instance.PostDirty = true;
            }

            if (NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
            }

            if (NSceneShopPackageRootGui.sm_Instance != null)
            {
                NSceneShopPackageRootGui.sm_Instance.UpdatePage();
            }

            if (NPackage7DayDlg.sm_Instance != null)
            {
                NPackage7DayDlg.sm_Instance.UpdateGui();
            }

            // The notice opens if either the shop package screen or the seven-day dialog is open.
            if (NSceneShopPackageRootGui.sm_Instance != null || NPackage7DayDlg.sm_Instance != null)
            {
                NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
            }

        },
        () =>
        {
            // Closes the attendance dialog through its own close handler.
            if (NAttendanceDlg.sm_Instance != null)
            {
                NAttendanceDlg.sm_Instance.OnClick_Close();
            }
        });

        yield return null;
    }

    public IEnumerator Process_AttendenceBonusCheck(uint data_index)
    {
        WebPacket.AttendenceBonusCheck packet = new WebPacket.AttendenceBonusCheck();
        packet.SendPacket.attendence_index = data_index;
        // The first callback applies the bonus reply; the second one closes the attendance dialog
        // if it is open.
        packet.Send(() =>
        {
            WebPacket.AttendenceBonusCheck.Response recvPacket = packet.RecvPacket;
            if (recvPacket.packages != null && recvPacket.packages.Count > 0)
                NUserInstance.ApplyRewardDatas(recvPacket.packages.ToArray());
            if (NUserInstance.sm_Instance != null)
            {
                NetAttendenceInfo att = NUserInstance.sm_Instance.FindAttendenceInfo(data_index);
                if (att != null)
                {
                    // The rewarded count is overwritten with po_remain_cnt from the reply.
                    att.GetRewardedCnt = recvPacket.po_remain_cnt;
                }

            }

            if (NAttendanceDlg.sm_Instance != null)
            {
                NAttendanceDlg.sm_Instance.RecvReward();
            }
            if (NPostInven.sm_Instance != null)
            {
                NPostInven.sm_Instance.PostDirty = true;
            }

            // Unlike the regular check, the notice here appears only when the shop package screen
            // is open, and it opens before that screen's page is updated.
            if (NSceneShopPackageRootGui.sm_Instance != null)
            {
                NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
                NSceneShopPackageRootGui.sm_Instance.UpdatePage();
            }
        },
        () =>
        {
            if (NAttendanceDlg.sm_Instance != null)
            {
                NAttendanceDlg.sm_Instance.OnClick_Close();
            }
        });

        yield return null;
    }

    public IEnumerator Process_AttendenceCheckList(List<uint> attendenceIndexList)
    {
        WebPacket.AttendenceCheckList packet = new WebPacket.AttendenceCheckList();
        // Sends a list of attendance indexes; the reply's check records are merged into the user's
        // local list.
        packet.SendPacket.attendence_index_list = attendenceIndexList;
        packet.Send(() =>
        {
            WebPacket.AttendenceCheckList.Response recvPacket = packet.RecvPacket;
            if (NUserInstance.sm_Instance != null)
            {
                // Records are only added, never removed or changed; null entries are skipped.
                foreach (NetAttendenceCheckInfo info in recvPacket.check_list)
                {
                    if (info == null)
                        continue;
                    NetAttendenceCheckInfo attCheck = null;
                    attCheck = NUserInstance.sm_Instance.FindAttendenceCheckInfo(info.AttendenceIndex, info.Day);
                    // A record is added only when FindAttendenceCheckInfo finds no entry with the
                    // same index and day.
                    if (attCheck == null)
                    {
                        attCheck = new NetAttendenceCheckInfo();
                        if (attCheck != null)
                        {
                            attCheck.AttendenceIndex = info.AttendenceIndex;
                            attCheck.Day = info.Day;
                            NUserInstance.sm_Instance.m_AttendenceCheckList.Add(attCheck);
                        }
                    }
                }
            }
            // The lobby's seven-day event display and the seven-day and shop package screens are
            // refreshed after the merge.
            if (NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.UpdateEvent7Day();
            }

            if (NPackage7DayDlg.sm_Instance != null)
            {
                NPackage7DayDlg.sm_Instance.UpdateGui();
            }

            if (NSceneShopPackageRootGui.sm_Instance != null)
            {
                NSceneShopPackageRootGui.sm_Instance.UpdatePage();
            }
        });

        yield return null;
    }


    public IEnumerator Process_AttendenceTestNextDay()
    {
        yield return null;
    }



    public IEnumerator Process_CardAllList()
    {
        WebPacket.CardAllList packet = new WebPacket.CardAllList();

        packet.Send(() =>
        {
            WebPacket.CardAllList.Response recvPacket = packet.RecvPacket;

            // Full refresh: the dirty flag is cleared and TroopDic is emptied before every card
            // from the reply is placed again.
            NCardTroopInven.sm_Instance.DirtyFlag = false;
            NCardTroopInven.sm_Instance.TroopDic.Clear();
            NCardTroopInven.sm_Instance.TroopDic.PlacementCard(recvPacket.card_list.ToArray());

            if (NGuildInven.sm_Instance != null)
                NGuildInven.sm_Instance.Update_MySendTroops();

            // TroopsNo_None falls back to troop 1 for the deck display only; SelectedTroopsNo
            // itself is not changed.
            NTroopsNo selectTroops = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            if (selectTroops == NTroopsNo.TroopsNo_None)
                selectTroops = NTroopsNo.TroopsNo_1;

            if (NHeroDeckInfoGui.sm_Instance)
                NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui(selectTroops, 0);
            if (NHeroDeckInvenGui.sm_Instance)
                NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();

            //길드 확인
            if (NPanelGuildSendDeckTroopDlg.sm_Instance)
                NPanelGuildSendDeckTroopDlg.sm_Instance.UpdateGuildSendDeckTroopDlg();
        });

        yield return null;
    }

    public IEnumerator Process_CardInvenInfo()
    {
        WebPacket.CardInvenInfo packet = new WebPacket.CardInvenInfo();

        packet.Send(() =>
        {
            WebPacket.CardInvenInfo.Response recvPacket = packet.RecvPacket;

            // Partial refresh: only cards in the TroopsNo_None group are replaced; cards in other
            // troops stay as they are.
            NCardTroopInven.sm_Instance.DirtyFlag = false;

            // The seqs in the TroopsNo_None group are collected before that group is cleared, so
            // they can be looked up after the reply is placed.
            List<ulong> unsetList = new List<ulong>();
            List<NCardInstance> troopList = NCardTroopInven.sm_Instance.TroopDic.GetTroopInfoList(NTroopsNo.TroopsNo_None);
            if (troopList != null)
            {
                foreach (NCardInstance card in troopList)
                {
                    unsetList.Add(card.Card_Seq);
                }
            }

            NCardTroopInven.sm_Instance.TroopDic.ClearTroops(NTroopsNo.TroopsNo_None);
            // Cards from the reply are placed after the group is cleared.
            NCardTroopInven.sm_Instance.TroopDic.PlacementCard(recvPacket.card_list.ToArray());

            if (unsetList != null)
            {
                foreach (ulong cardSeq in unsetList)
                {
                    // Each earlier seq still found in TroopDic gets newCard set, except the master
                    // card. Example: earlier seqs [5, 9] with master card 9 and card 5 still
                    // present flags only card 5.
                    if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.MasterCardInst.Card_Seq == cardSeq)
                        continue;

                    NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardSeq);
                    if (cardInst == null)
                        continue;

                    cardInst.newCard = true;
                }
            }

            if (NGuildInven.sm_Instance != null)
                NGuildInven.sm_Instance.Update_MySendTroops();

            NTroopsNo selectTroops = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            if (selectTroops == NTroopsNo.TroopsNo_None)
                selectTroops = NTroopsNo.TroopsNo_1;

            if (NHeroDeckInfoGui.sm_Instance)
                NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui(selectTroops, 0);
            if (NHeroDeckInvenGui.sm_Instance)
                NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();

            //길드 확인
            if (NPanelGuildSendDeckTroopDlg.sm_Instance)
                NPanelGuildSendDeckTroopDlg.sm_Instance.UpdateGuildSendDeckTroopDlg();

            // After the deck screens, the books detail screen's special compose handler, the
            // special compose inventory and the guild training screen are each updated if open.
            if (NSceneBooksDetailRootGui.sm_Instance)
                NSceneBooksDetailRootGui.sm_Instance.OnClick_SpecialCompose();

            if (NHeroSpecialComposeInvenGui.sm_Instance)
                NHeroSpecialComposeInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();

            if (NGuildTrainingGui.sm_Instance)
                NGuildTrainingGui.sm_Instance.UpdateGuildTrainingGui();
        });

        yield return null;
    }

    public IEnumerator Process_CardDetailInfo(ulong seq)
    {
        WebPacket.CardDetailInfo packet = new WebPacket.CardDetailInfo();
        packet.SendPacket.card_seq = seq;
        packet.Send(() =>
        {
            WebPacket.CardDetailInfo.Response recvPacket = packet.RecvPacket;

            // The card is found by the seq that was sent; if it is not found, no card data
            // changes, but the detail views below are still refreshed.
            NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(seq);
            if (cardInst != null)
            {
                // The equip item and skill lists are replaced from the reply and the dirty flag is
                // cleared.
                cardInst.DirtyFlag = false;
                cardInst.BaseInfo.equip_items = NItemInfo.ConverToNItemInfoList(recvPacket.items);
                cardInst.BaseInfo.card_skill_info = NCardSkillInfo.ConvertToList(recvPacket.skills);
                // Both builds run after both lists are replaced, so each works from the new reply
                // data.
                cardInst.BuildEquipItem();
                cardInst.BuildSkillInstance();
            }

            // The detail views are refreshed after the card is rebuilt.
            if (NDetailManager.sm_Instance)
                NDetailManager.sm_Instance.UpdatePlayer();
            if (NRtHeroManager.sm_RtInstance)
                NRtHeroManager.sm_RtInstance.UpdateDetailPlayer();
        });

        yield return null;
    }

    public IEnumerator Process_CardEnhance()
    {
        WebPacket.CardEnhance packet = new WebPacket.CardEnhance();
        // The target card and the material cards come from this session's selection fields, which
        // must be set before this coroutine runs; Convert.ToUInt64 throws if the guid is not a
        // valid unsigned number.
        packet.SendPacket.enhance_card_seq = Convert.ToUInt64(m_SelectCardGuid);

        // Every selected card is sent as an enhancement material.
        foreach (NCardInstance cardInst in m_SelectCardInstList)
        {
            packet.SendPacket.mat_card_seq_list.Add(cardInst.Card_Seq);
        }

        // The callback reads the material list through NSession.sm_Session and clears it at the
        // end, so the list must stay unchanged until the reply is handled.
        packet.Send(() =>
        {
            WebPacket.CardEnhance.Response recvPacket = packet.RecvPacket;

            // Gold is replaced with the server's after-cost amount rather than reduced locally.
            NUserInstance.sm_Instance.Gold = recvPacket.after_gold;

            NCardInstance selectCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(m_SelectCardGuid);

            if (selectCard != null)
            {
                //강화 연출 뜨기 이전에 사용된 질량 전역변수에 백업
                NEnhanceManager.sm_LastSelectEnhancePoint = Convert.ToInt32(selectCard.BaseInfo.card_enhance_point);
                NEnhanceManager.sm_NextSelectEnhancePoint = Convert.ToInt32(recvPacket.enhance_point);

                // The old and new enhance points are saved before the card is updated, so the
                // enhance presentation can show both. Example: old 120 and new 180 are stored, and
                // then the card is set to 180.
                selectCard.SetEnchancePoint((int)recvPacket.enhance_point);
            }

            // Each material is withdrawn from TroopDic and removed from the open deck inventory
            // screen by its guid.
            foreach (NCardInstance cardInst in NSession.sm_Session.m_SelectCardInstList)
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(cardInst);

                if (NHeroDeckInvenGui.sm_Instance != null)
                {
                    NHeroDeckInvenGui.sm_Instance.RemoveCard(cardInst.CardGuid);
                }
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NEnhanceManager.sm_Instance)
            {
                // The material backup and the enhance presentation start before the selection list
                // is cleared.
                NEnhanceManager.sm_Instance.BackUp_MaterialCards();

                NEnhanceManager.sm_Instance.StartEnhancePresent();
            }

            // The selection is cleared only after the materials are withdrawn and the enhance
            // manager has run its steps.
            NSession.sm_Session.m_SelectCardInstList.Clear();

            // 업적
            if (NAchieveInven.sm_Instance != null)
            {
                // The deck strength achievement is counted once per enhance reply.
                NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
            }
        });

        yield return null;
    }

    public IEnumerator Process_CardTranscend(string cardGuid, string matGuid)
    {
        WebPacket.CardTranscendence packet = new WebPacket.CardTranscendence();

        // Both guids are parsed as unsigned numbers; Convert.ToUInt64 throws on text that is not a
        // number or that is out of range.
        packet.SendPacket.base_card_seq = Convert.ToUInt64(cardGuid);
        packet.SendPacket.material_card_seq = Convert.ToUInt64(matGuid);

        packet.Send(() =>
        {
            WebPacket.CardTranscendence.Response recvPacket = packet.RecvPacket;

            // Gold is replaced with the server's after-cost amount.
            NUserInstance.sm_Instance.Gold = recvPacket.after_gold;

            // The base card is found by its guid string; if it is missing, neither the
            // transcendence value nor the transcend achievement is updated.
            NCardInstance selectCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);
            if (selectCard != null)
            {
                selectCard.m_CardTranscendence = recvPacket.card_transcendence;

                // 업적
                if (NAchieveInven.sm_Instance != null)
                {
                    // The transcend achievement is counted for the card's own index.
                    NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Hero_Transcend, selectCard.m_CardIndex, 1);
                }
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NTranscendManager.sm_Instance)
            {
                NTranscendManager.sm_Instance.ChangeToTranscendPresent();
            }

            // 업적
            if (NAchieveInven.sm_Instance != null)
            {
                // The deck strength achievement is counted even when the base card was not found.
                NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
            }
        });

        yield return null;
    }
}

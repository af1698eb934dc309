/*
 * Network handlers for the infinity tower and the invade mode run as coroutines. Each one builds a
 * WebPacket request, fills its SendPacket fields, and calls Send with a delegate. The delegate
 * reads RecvPacket, copies the server values into singleton stores such as NInvadeInven,
 * NUserInstance, NInfiniteInven and NStageInstance, and then refreshes whichever GUI singletons
 * currently exist. After Send, the coroutine yields once and does not wait for the delegate. Two
 * handlers share state: Process_InvadeStart saves the game key that Process_InvadeClear sends
 * back, and Process_InvadeRevenge sets IsRevengeState, which Process_InvadeStart reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Requests tower progress and applies the cleared infinity and dragon stages, the current
    /// tower data, the next update time and the remaining key count. If the server reports a
    /// different tower than the one cached, both stage depths are reset to 0 before they are
    /// applied.
    /// </summary>
    public IEnumerator Process_InfinityTowerInfo()
    {
        // The packet is a local that the delegate captures, so the delegate can read RecvPacket
        // from this same instance.
        WebPacket.InfinityTowerInfo pckInfinityTowerInfo = new WebPacket.InfinityTowerInfo();
        pckInfinityTowerInfo.Send(
            delegate()
            {
                WebPacket.InfinityTowerInfo.Response response = pckInfinityTowerInfo.RecvPacket;
                // The clear stages are copied into locals so the tower-change check below can
                // replace them with 0 before they reach SetStageDepth.
                int infinityStage = response.infinity_clear_stage;
                int dragonStage = response.dragon_clear_stage;

                if (NInfiniteInven.sm_Instance != null)
                {
                    // A null TowerData (nothing cached yet) keeps the server stages. A mismatch
                    // zeroes them. For example, a cached m_TowerIndex of 3 against a
                    // monster_pattern of 5 passes 0 and 0 to SetStageDepth.
                    if (NInfiniteInven.sm_Instance.TowerData != null &&
                        NInfiniteInven.sm_Instance.TowerData.m_TowerIndex != response.monster_pattern)
                    {
                        infinityStage = 0;
                        dragonStage = 0;
                    }
                    if (NDataManager.sm_Instance != null)
                    {
                        // This assignment must come after the comparison above; otherwise the
                        // comparison would run against the new tower. If NDataManager is missing,
                        // TowerData keeps the old entry and the next call compares against it.
                        NInfiniteInven.sm_Instance.TowerData = NDataManager.sm_Instance.FindTowerData(response.monster_pattern);
                    }
                    NInfiniteInven.sm_Instance.NextUpdateTime = response.next_update_time;
                }

                // When NInfiniteInven is absent, the tower check is skipped and the server stages
                // are applied unchanged.
                if (NUserInstance.sm_Instance != null)
                {
                    NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Infinity, infinityStage, false);
                    NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Dragon, dragonStage, false);
                }

                if (NSceneInfiniteSelectRootGui.sm_Instance != null)
                {
                    // The tower GUI is refreshed only after the stage depths and TowerData above
                    // are stored, so it reads the new values.
                    NSceneInfiniteSelectRootGui.sm_Instance.SetUpdateTime(response.next_update_time);
                    NSceneInfiniteSelectRootGui.sm_Instance.UpdateTowerGui();
                }

                if (NUserInstance.sm_Instance != null)
                {
                    // The key count is stored before the top menu refresh below, which then shows
                    // the new value.
                    NUserInstance.sm_Instance.TowerKey = response.remained_key;
                }
                if (NPanelTopMenu.sm_Instance != null)
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }
            }
        );

        // Yields one frame and ends; the response is handled whenever the delegate runs.
        yield return null;
    }

    /// <summary>
    /// Searches for an invade opponent, stores that opponent in InvadeTargetInfo, opens the start
    /// dialog or refreshes it if it is already open, and shows a notice with the opponent's level
    /// and nickname.
    /// </summary>
    public IEnumerator Process_InvadeFindMatch()
    {
        WebPacket.InvadeFindMatch pckInvadeMatch = new WebPacket.InvadeFindMatch();
        pckInvadeMatch.Send(
            delegate()
            {
                WebPacket.InvadeFindMatch.Response response = pckInvadeMatch.RecvPacket;

                if (NUserInstance.sm_Instance != null)
                {
                    // Gold is overwritten with the server's total, not adjusted by a difference.
                    NUserInstance.sm_Instance.Gold = response.po_gold;
                }

                if (NInvadeInven.sm_Instance != null)
                {
                    // Clearing first stops the previous opponent's master card or deck from
                    // carrying over when this response leaves them null.
                    NInvadeInven.sm_Instance.InvadeTargetInfo.Clear();
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Nick_name = response.nick_name;
                    // Both nickname fields get the same value. Process_InvadeStart later blanks
                    // only m_Nick_name, so m_Last_Nick_name keeps the opponent's name.
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Last_Nick_name = response.nick_name;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_UserExp = response.userExp;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_UserSkill = response.user_skill;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Guild_name = response.guild_name;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_GoldOreCount = response.gold_ore;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_GuildSkillInfoList = response.rivalGuildSkillInfoList;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_1 = response.fmt_1;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_2 = response.fmt_2;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_3 = response.fmt_3;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_32_level = response.fmt_32_level;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_23_level = response.fmt_23_level;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_41_level = response.fmt_41_level;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.m_Fmt_14_level = response.fmt_14_level;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.WeaponList = response.weaponList;
                    NInvadeInven.sm_Instance.InvadeTargetInfo.WeaponTroopList = response.weaponTroopList;
                    // The search count is stored on the inventory itself, not on the target info,
                    // and Process_InvadeStart overwrites it again.
                    NInvadeInven.sm_Instance.m_SearchCount = response.po_search_cnt;

                    // If master_card is null, m_MasterInst stays as Clear left it.
                    if (response.master_card != null)
                    {
                        NInvadeInven.sm_Instance.InvadeTargetInfo.m_MasterInst =
                            new NCardInstance(NCardInfo.ConverToNCardInfo(response.master_card));
                    }
                    if (response.invade_deck != null)
                    {
                        // The opponent's deck is placed into m_TroopDic only when the server sent
                        // one.
                        NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic.PlacementCard(response.invade_deck);
                    }
                }
				
				// The start dialog is pushed only when none is open, and the root GUI is refreshed
				// only in that case. A repeated search while the dialog is open reaches only the
				// UpdateInvadeStartDlg call below.
				if (NPanelInvadeStartDlg.sm_Instance == null) 
				{
					NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeStartDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);

			        if (NSceneInvadeRootGui.sm_Instance != null)
			        {
			            NSceneInvadeRootGui.sm_Instance.UpdateGui();
			        }
				}
                // The level is derived from userExp through NDataManager.GetUserLevel after a cast
                // to int, and it fills the localized format together with the nickname.
                NNotice.OpenNotice(string.Format(NUtil.Localize("Fomat_RoadTrial_MatchInfo"), NDataManager.GetUserLevel((int)response.userExp), response.nick_name));
				
                if (NPanelTopMenu.sm_Instance != null)
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

                // This refresh runs after the push above, so an already open dialog shows the new
                // target's data.
                if (NPanelInvadeStartDlg.sm_Instance != null)
                {
                    NPanelInvadeStartDlg.sm_Instance.UpdateInvadeStartDlg();
                }
            }
        );

        yield return null;
    }
    
    /// <summary>
    /// Loads the player's own invade status: attack and defence counts, gold ore, shield end, rank,
    /// mining, mine level, weapons and season dates. No request is sent when NInvadeInven does not
    /// exist.
    /// </summary>
    public IEnumerator Process_InvadeInfo() 
    {
        if (NInvadeInven.sm_Instance == null)
        {
            yield break;
        }

        WebPacket.InvadeInfo pckInvadeInfo = new WebPacket.InvadeInfo();
        pckInvadeInfo.Send(
            delegate()
            {
                WebPacket.InvadeInfo.Response response = pckInvadeInfo.RecvPacket;

                // This is checked again because the inventory can be gone by the time the response
                // arrives.
                if (NInvadeInven.sm_Instance != null)
                {
                    NInvadeInven.sm_Instance.m_Invade_cnt = response.invade_cnt;
                    NInvadeInven.sm_Instance.m_Invaded_cnt = response.invaded_cnt;
                    NInvadeInven.sm_Instance.m_Invade_state = response.invade_state;                
                    NInvadeInven.sm_Instance.m_Gold_Ore = response.gold_ore;
                    NInvadeInven.sm_Instance.m_ShieldTime = response.shield_end_dt;
                    NInvadeInven.sm_Instance.m_SearchCount = response.search_cnt;

                    // 결과 보상 계산된 다음 시간은 
                    // gold_ore_update_time + MINING_MINUTE 분이다. 
                    DateTime serverNow = (sm_Session != null) ? sm_Session.GetServerTimeNow() : DateTime.Now;

                    // The next gathering time is derived from the server's ore update time, not
                    // from the current clock.
                    NInvadeInven.sm_Instance.m_NextGatheringTime = response.gold_ore_update_time.AddMinutes(NConstantsCS.InvadeDefine.MINING_MINUTE);

                    // This seeds the running total that Process_InvadeResourceExtraction adds to
                    // locally.
                    NInvadeInven.sm_Instance.m_TotalGatherGoldOreCount = response.consume_gold_ore;
                    NInvadeInven.sm_Instance.m_Lp = response.lp;
                    NInvadeInven.sm_Instance.m_My_tier_rank = response.my_tier_rank;
                    NInvadeInven.sm_Instance.m_My_rank = response.my_rank;
                    NInvadeInven.sm_Instance.m_MiningCount = response.mining_cnt;
                    NInvadeInven.sm_Instance.m_MineEnhance = response.mine_enhance;
                    // A mine level of 0 or less from the server is raised to 1. For example,
                    // mine_enhance 0 is stored as 1.
                    if (NInvadeInven.sm_Instance.m_MineEnhance <= 0)
                    {
                        NInvadeInven.sm_Instance.m_MineEnhance = 1;
                    }

                    // The weapon list is replaced by the server's list, and the default weapons
                    // below are added to that same list object.
                    NInvadeInven.sm_Instance.WeaponList = response.weapon_list;                
                 
                    NInvadeInven.sm_Instance.WeaponTroopList = response.weapon_troop_list;
                    // When the server sends no weapons, a local default set is built. Every
                    // defence tool whose card has m_InitGrade 1 becomes a level 1 weapon. For
                    // example, a map with three tools, two of them on grade 1 cards, yields two
                    // weapons. Tools whose card is not found are skipped.
                    if (NInvadeInven.sm_Instance.WeaponList.Count <= 0 )
                    {
                        Dictionary<int, NInvadeDefenceToolData> dicSrc = NDataManager.sm_Instance.InvadeDefenceToolDataMap;
                        foreach (KeyValuePair<int, NInvadeDefenceToolData> it in dicSrc)
                        {
                            NCardData findCardData = NDataManager.sm_Instance.FindCardData(it.Value.m_CardIndex);
                            if (findCardData != null && findCardData.m_InitGrade == 1)
                            {
                                NetInvadeWeapon weapon = new NetInvadeWeapon();
                                // weapon_idx holds the tool's m_Index; Process_InvadeWeaponEnhance
                                // uses the same key to find the weapon to update.
                                weapon.weapon_idx = (uint)it.Value.m_Index;
                                weapon.lv = 1;

                                NInvadeInven.sm_Instance.WeaponList.Add(weapon);
                            }
                        }
                    }
                    NInvadeInven.sm_Instance.SeasonId = response.SeasonId;
                    NInvadeInven.sm_Instance.StartDT = response.StartDT;
                    NInvadeInven.sm_Instance.EndDT = response.EndDT;
                    NInvadeInven.sm_Instance.CalculateEndDT = response.CalculateEndDT;
                }

                // The root GUI is refreshed even when the inventory step was skipped.
                if (NSceneInvadeRootGui.sm_Instance != null)
                {
                    NSceneInvadeRootGui.sm_Instance.UpdateGui();
                }
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Requests the invade ranking. rankType is not sent; it is used only to choose the GUI list,
    /// offset by one. For example, rankType 0 calls UpdateRankList(1).
    /// </summary>
    public IEnumerator Process_InvadeRatingRankList(int rankType)
    {
        WebPacket.InvadeRankList pckInvadeRatingRankList = new WebPacket.InvadeRankList();
        pckInvadeRatingRankList.Send(
            delegate()
            {
                WebPacket.InvadeRankList.Response response = pckInvadeRatingRankList.RecvPacket;
                if (NInvadeInven.sm_Instance != null)
                {
                    // SetRankList receives the server's list as it arrived, with no sorting done
                    // here.
                    NInvadeInven.sm_Instance.SetRankList(response.rank_list);
                }

                if (NSceneInvadeRootGui.sm_Instance != null)
                {
                    NSceneInvadeRootGui.sm_Instance.UpdateRankList(rankType + 1);
                }
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Loads the invade history, sorts it newest first by reg_dt, and stores it as a new list. No
    /// request is sent when NInvadeInven does not exist.
    /// </summary>
    public IEnumerator Process_InvadeHistoryList() 
    {
        if (NInvadeInven.sm_Instance == null)
        {
            yield break;
        }

        WebPacket.InvadeHistoryList pckInvadeHistoryList = new WebPacket.InvadeHistoryList();
        pckInvadeHistoryList.Send(
            delegate()
            {
                WebPacket.InvadeHistoryList.Response response = pckInvadeHistoryList.RecvPacket;

                // The entries are copied into an array and sorted there, so the response's own
                // list keeps its order.
                NetInvadeHistory[] resultArray = response.invade_history_list.ToArray();
                Array.Sort<NetInvadeHistory>
                (resultArray, (NetInvadeHistory a1, NetInvadeHistory a2) =>
                 {
                     // Returning 1 when a2 is newer puts a2 ahead of a1, which gives descending
                     // order. For example, 10:00, 12:00, 11:00 becomes 12:00, 11:00, 10:00.
                     // Entries with equal times may come out in any order, because Array.Sort is
                     // not stable.
                     if (a2.reg_dt > a1.reg_dt)
                     {
                         return 1;
                     }
                     else if (a2.reg_dt < a1.reg_dt)
                     {
                         return -1;
                     }
                     return 0;
                 });

                // The sorted entries are copied into a new list, so the inventory receives its own
                // list instead of the response's.
                List<NetInvadeHistory> resultList = new List<NetInvadeHistory>();
                for (int i = 0; i < resultArray.Length; ++i)
                {
                    resultList.Add(resultArray[i]); 
                }

                if (NInvadeInven.sm_Instance != null)
                {
                    // The whole history is replaced, not merged with earlier entries.
                    NInvadeInven.sm_Instance.InvadeHistoryList = resultList;
                }   
                
                if (NSceneInvadeRootGui.sm_Instance != null)
                {
                    NSceneInvadeRootGui.sm_Instance.UpdateHistoryList();
                }
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Starts a revenge against one history entry. history_req is sent as history_seq. The opponent
    /// returned by the server is stored in InvadeRevengeInfo rather than InvadeTargetInfo, and the
    /// start dialog is then pushed.
    /// </summary>
    public IEnumerator Process_InvadeRevenge(UInt64 history_req) 
    {
        if (NInvadeInven.sm_Instance == null)
        {
            yield break;
        }

        WebPacket.InvadeRevenge pckInvadeRevenge = new WebPacket.InvadeRevenge();
        pckInvadeRevenge.SendPacket.history_seq = history_req;
        pckInvadeRevenge.Send(
            delegate()
            {
                WebPacket.InvadeRevenge.Response response = pckInvadeRevenge.RecvPacket;

                if (NInvadeInven.sm_Instance != null)
                {
                    // As in the match search, clearing first keeps an earlier opponent's card or
                    // deck from carrying over when this response omits them.
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.Clear();
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Nick_name = response.nick_name;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Last_Nick_name = response.nick_name;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_UserExp = response.userExp;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_UserSkill = response.user_skill;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_GuildSkillInfoList = response.rivalGuildSkillInfoList;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_UserSkill = response.user_skill;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Guild_name = response.guild_name;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_GoldOreCount = response.gold_ore;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_1 = response.fmt_1;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_2 = response.fmt_2;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_3 = response.fmt_3;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_32_level = response.fmt_32_level;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_23_level = response.fmt_23_level;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_41_level = response.fmt_41_level;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Fmt_14_level = response.fmt_14_level;

                    NInvadeInven.sm_Instance.InvadeRevengeInfo.WeaponList = response.weaponList;
                    NInvadeInven.sm_Instance.InvadeRevengeInfo.WeaponTroopList = response.weaponTroopList;
                    
                    if (response.master_card != null)
                    {
                        NInvadeInven.sm_Instance.InvadeRevengeInfo.m_MasterInst =
                            new NCardInstance(NCardInfo.ConverToNCardInfo(response.master_card));
                    }

                    if (response.invade_deck != null)
                    {
                        NInvadeInven.sm_Instance.InvadeRevengeInfo.m_TroopDic.PlacementCard(response.invade_deck);
                    }
                }

                // The revenge flag is set only when NInvadeManager exists. Process_InvadeStart
                // reads it to decide whether to keep the encounter nickname. Unlike the match
                // search, this push does not first check whether the dialog is already open.
                if (NInvadeManager.sm_Instance != null)
                {
                    NInvadeInven.sm_Instance.IsRevengeState = true;
                    NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeStartDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
                }
                // The dialog is refreshed after the revenge data and the flag are in place.
                if (NPanelInvadeStartDlg.sm_Instance != null)
                {
                    NPanelInvadeStartDlg.sm_Instance.UpdateInvadeStartDlg();
                }
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Starts an invade battle. No request fields are set here. The response supplies the game key
    /// and the check value that the stage keeps for the battle, and the call to
    /// OnProcess_InvadeStart comes after both are stored.
    /// </summary>
    public IEnumerator Process_InvadeStart() 
    {
        WebPacket.InvadeStart pckInvadeStart = new WebPacket.InvadeStart();
        pckInvadeStart.Send(
            delegate()
            {
                WebPacket.InvadeStart.Response response = pckInvadeStart.RecvPacket;

                if (NInvadeInven.sm_Instance != null)
                {
                    // Uses the session's server time when a session exists, and local time
                    // otherwise.
                    DateTime serverNow = (sm_Session != null) ? sm_Session.GetServerTimeNow() : DateTime.Now;
                    // A shield that ends in the future is cut to now, so starting a battle ends
                    // the remaining shield locally. For example, a shield ending at 18:00 with
                    // serverNow at 15:00 becomes 15:00. A shield that has already ended is left as
                    // it is.
                    if (NInvadeInven.sm_Instance.m_ShieldTime > serverNow)
                    {
                        NInvadeInven.sm_Instance.m_ShieldTime = serverNow;
                    }

                    NInvadeInven.sm_Instance.m_SearchCount = response.po_search_cnt;
                }

                // The revenge flag set by Process_InvadeRevenge decides whether the target's
                // nickname is kept.
                bool isRevengeMode = NInvadeInven.sm_Instance.IsRevengeState;
                if (!isRevengeMode)
                {
                    	if (NInvadeInven.sm_Instance != null &&
                            NInvadeInven.sm_Instance.InvadeTargetInfo != null)
					{
						// 보복모드가 아닐때에는 조우 정보를 삭제한다 
                     	NInvadeInven.sm_Instance.InvadeTargetInfo.m_Nick_name = string.Empty;
						}
                }
                
                // Process_InvadeClear sends this game key back as game_key, so this handler must
                // complete before the clear is reported.
                NStageInstance.sm_Instance.TryGameData.m_GameKey = response.game_key;
                NStageInstance.sm_Instance.TryGameData.m_HackCheck = pckInvadeStart.RecvPacket.check;
                // The stage callback runs only after the key and check value are stored in
                // TryGameData.
                NStageInstance.sm_Instance.OnProcess_InvadeStart();
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Reports the end of an invade battle after an optional delay. It fills ResultGameData and
    /// updates the ore and shield from the response, then switches the game to the clear state. An
    /// EXIT result still sends the request but ignores the response.
    /// </summary>
    public IEnumerator Process_InvadeClear(float waitTime, int invadeProgress, NGameResult gameResult) 
    {
        // The wait is skipped when waitTime is 0 or negative.
        if (waitTime > 0.0f)
        {
            yield return new WaitForSeconds(waitTime);
        }
        
        WebPacket.InvadeClear pckInvadeClear = new WebPacket.InvadeClear();
        // Uses the key stored by Process_InvadeStart.
        pckInvadeClear.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        // The progress is cast to a byte, which keeps only its low 8 bits. For example, 260 is
        // sent as 4.
        pckInvadeClear.SendPacket.clear_step = (byte)invadeProgress;
        pckInvadeClear.Send(
            delegate()
            {
                // For EXIT, no result data, ore, shield or game state changes.
                if (gameResult == NGameResult.EXIT)
                {
                    return;
                }

                WebPacket.InvadeClear.Response response = pckInvadeClear.RecvPacket;

                NStageInstance.sm_Instance.ResultGameData.Clear();
                // Only CLEAR counts as success; any other result that reaches this point is
                // recorded as a failure.
                NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);
                NStageInstance.sm_Instance.Deck_Lives = null;
                // The step is read back from the send packet, so it is the byte value that was
                // sent.
                NStageInstance.sm_Instance.ResultGameData.InvadeClearStep = pckInvadeClear.SendPacket.clear_step;
                if (NInvadeInven.sm_Instance != null)
                {
                    // The gained ore is recorded only when the inventory exists; otherwise
                    // InvadeLastPoint stays as Clear left it.
                    NStageInstance.sm_Instance.ResultGameData.InvadeLastPoint = (int)response.get_gold_ore;
                    NInvadeInven.sm_Instance.m_Gold_Ore = response.po_gold_ore;
                    NInvadeInven.sm_Instance.m_ShieldTime = response.shield_dt;
                }

                if (NGameManager.sm_GameManager != null)
                {
                    // The game state changes last, after the result data has been filled.
                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
                }
            }
        );
        
        yield return null;
    }

    /// <summary>
    /// Turns gathered gold ore into gold, gold bars and mithril. Each requested count is multiplied
    /// by its exchange constant to get the ore consumed. For example, toGold 2, toGoldBar 1 and
    /// toMithril 0 send 2×GOLD_EXCHANGE, 1×GOLD_BAR_EXCHANGE and 0.
    /// </summary>
    public IEnumerator Process_InvadeResourceExtraction(uint toGold, uint toGoldBar, uint toMithril) 
    {
        WebPacket.InvadeResourceExtraction pckInvadeResourceExtraction = new WebPacket.InvadeResourceExtraction();
        pckInvadeResourceExtraction.SendPacket.consume_to_gold = (uint)(toGold * NConstantsCS.InvadeDefine.GOLD_EXCHANGE);
        pckInvadeResourceExtraction.SendPacket.consume_to_goldbar = (uint)(toGoldBar * NConstantsCS.InvadeDefine.GOLD_BAR_EXCHANGE);
        pckInvadeResourceExtraction.SendPacket.consume_to_mithril = (uint)(toMithril * NConstantsCS.InvadeDefine.MITHRIL_EXCHANGE);

        pckInvadeResourceExtraction.Send(
            delegate()
            {
                WebPacket.InvadeResourceExtraction.Response response = pckInvadeResourceExtraction.RecvPacket;

                if (NInvadeInven.sm_Instance != null)
                {
                    // Ore and mining count are overwritten with the server's values.
                    NInvadeInven.sm_Instance.m_Gold_Ore = response.po_gold_ore;
                    NInvadeInven.sm_Instance.m_MiningCount = response.po_mining_cnt;

                    // The same ore total is recomputed on the client and added to the running
                    // total that Process_InvadeInfo set from consume_gold_ore.
                    uint gatherGoldOre = (uint)(toGold * NConstantsCS.InvadeDefine.GOLD_EXCHANGE +
                        toGoldBar * NConstantsCS.InvadeDefine.GOLD_BAR_EXCHANGE +
                        toMithril * NConstantsCS.InvadeDefine.MITHRIL_EXCHANGE);
                    NInvadeInven.sm_Instance.m_TotalGatherGoldOreCount += gatherGoldOre;
                }
                
                NetRewardData[] rewardDataList = response.packages.ToArray();
                // The granted rewards are applied through NUserInstance.ApplyRewardDatas.
                NUserInstance.ApplyRewardDatas(rewardDataList);

                if (NSceneInvadeRootGui.sm_Instance != null &&
                    NSceneInvadeRootGui.sm_Instance.m_InvadeInfoGui != null)
                {
                    NSceneInvadeRootGui.sm_Instance.m_InvadeInfoGui.UpdateGui();
                }

                // The implicit bool test on a Unity object is also false for a destroyed object,
                // not only for null.
                if (NPanelTopMenu.sm_Instance)
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

                if (NSceneInvadeRootGui.sm_Instance != null &&
                    NSceneInvadeRootGui.sm_Instance.InvadeGaterDlg != null)
                {
                    // The gathering dialog is closed once the extraction has been applied.
                    NSceneInvadeRootGui.sm_Instance.InvadeGaterDlg.OnClick_Close();
                }

                // The ranking is reloaded only while the Rank tab is selected. It runs as a
                // separate coroutine on sm_Session with rankType 0, which refreshes rank list 1.
                if (NSceneInvadeRootGui.sm_Instance != null &&
                    NSceneInvadeRootGui.sm_Instance.TabIndex == (int)NSceneInvadeRootGui.ToggleEnum.Rank &&
                    sm_Session != null)
                {
                    sm_Session.StartCoroutine(sm_Session.Process_InvadeRatingRankList(0));
                }

	            // The notice shows the counts the player requested, not the ore amounts after
	            // multiplication.
	            NNotice.OpenNotice(string.Format(NUtil.Localize("Invade_ResourceExtraction"), toGold, toGoldBar, toMithril));
            }
        );
        
        yield return null;
    }
    
    /// <summary>
    /// Raises the mine level. The response gives the new gold total and mine level, which are
    /// stored, and the dialogs and notice are refreshed with them.
    /// </summary>
    public IEnumerator Process_InvadeMineEnhance(int enchant_num) 
    {

        WebPacket.InvadeMineEnhance pckInvadeMineEnhance = new WebPacket.InvadeMineEnhance();
        // The count is cast to a byte, so values above 255 wrap.
        pckInvadeMineEnhance.SendPacket.enhance_num = (byte)enchant_num;
        pckInvadeMineEnhance.Send(
            delegate()
            {
                WebPacket.InvadeMineEnhance.Response response = pckInvadeMineEnhance.RecvPacket;
                if (NUserInstance.sm_Instance != null)
                {
                    NUserInstance.sm_Instance.Gold = response.po_gold;
                }
                
                if (NInvadeInven.sm_Instance != null)
                {
                    // The server's mine level is stored as it arrives, without the minimum of 1
                    // that Process_InvadeInfo applies.
                    NInvadeInven.sm_Instance.m_MineEnhance = response.po_mine_enhance;
                }

                if (NPanelTopMenu.sm_Instance)
                {                    
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

                if (NPanelInvadeGatheEnhanceDlg.sm_Instance)
                {
                    NPanelInvadeGatheEnhanceDlg.sm_Instance.UpdateInvadeGatheEnhanceDlg();
                }

                if (NSceneInvadeRootGui.sm_Instance != null &&
                    NSceneInvadeRootGui.sm_Instance.m_InvadeInfoGui != null)
                {
                    NSceneInvadeRootGui.sm_Instance.m_InvadeInfoGui.UpdateGui();
                }

                // The notice shows the mine level from the response.
                NNotice.OpenNotice(string.Format(NUtil.Localize("Fomat_Invade_Mine_Study_Complete"), response.po_mine_enhance));
            }
        );

        yield return null;
    }
    
    /// <summary>
    /// Levels up, enchants or evolves one defence tool, with enchant_type selecting which. The
    /// result is written into the matching entry of WeaponList, and consumed materials are removed
    /// from the item inventory. is_ruby is sent as a byte flag, and the ruby and gold totals come
    /// back from the server.
    /// </summary>
    public IEnumerator Process_InvadeWeaponEnhance(NInvadeDefenceToolData invadeDefenceData, 
           int enchant_type, int enchant_num,
           int is_ruby, List<NetUseMaterial> matList = null) 
    {
        WebPacket.InvadeWeaponEnhance pckInvadeWeaponEnchant = new WebPacket.InvadeWeaponEnhance();
        pckInvadeWeaponEnchant.SendPacket.weapon_index = (uint)invadeDefenceData.m_Index;
        pckInvadeWeaponEnchant.SendPacket.enhance_type = (byte)enchant_type;
        pckInvadeWeaponEnchant.SendPacket.enhance_num = (byte)enchant_num;
        // The default list is emptied first. A non-null matList then replaces it by reference, and
        // a null matList leaves an empty list to send.
        pckInvadeWeaponEnchant.SendPacket.matList.Clear();
        if (matList != null)
        {
            pckInvadeWeaponEnchant.SendPacket.matList = matList;
        }
        pckInvadeWeaponEnchant.SendPacket.is_ruby = (byte)is_ruby;

        pckInvadeWeaponEnchant.Send(
            delegate()
            {
                WebPacket.InvadeWeaponEnhance.Response response = pckInvadeWeaponEnchant.RecvPacket;
                if (NUserInstance.sm_Instance != null)
                {
                    NUserInstance.sm_Instance.Ruby = response.po_ruby;
                }

                if (NUserInstance.sm_Instance != null)
                {
                    NUserInstance.sm_Instance.Gold = response.po_gold;
                }
                
                // Only the first weapon whose weapon_idx matches the tool's m_Index is updated. If
                // no entry matches, the local list is left unchanged.
                foreach (NetInvadeWeapon netInvadeWeapon in NInvadeInven.sm_Instance.WeaponList)
                {
                    if(netInvadeWeapon.weapon_idx == invadeDefenceData.m_Index)
                    {
                        netInvadeWeapon.lv = response.po_lv;
                        netInvadeWeapon.enhance = response.po_weapon_enhance;
                        netInvadeWeapon.evolve = response.po_evolve;
                        break;
                    }        
                }
                
                // The materials are read back from the send packet after the response arrives and
                // removed by ItemSeq and UseCount. Null entries are skipped.
                if (NItemInven.sm_Instance != null &&
                    pckInvadeWeaponEnchant.SendPacket.matList != null &&
                    pckInvadeWeaponEnchant.SendPacket.matList.Count > 0)
                {
                    for (int i = 0; i < pckInvadeWeaponEnchant.SendPacket.matList.Count; ++i)
                    {
                        if (pckInvadeWeaponEnchant.SendPacket.matList[i] == null)
                        {
                            continue;
                        }

                        NItemInven.sm_Instance.RemoveItem(
                            pckInvadeWeaponEnchant.SendPacket.matList[i].ItemSeq,
                            (int)pckInvadeWeaponEnchant.SendPacket.matList[i].UseCount);
                    }
                }

                if (NPanelTopMenu.sm_Instance)
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

                if (NSceneInvadeRootGui.sm_Instance != null)
                {
                    NSceneInvadeRootGui.sm_Instance.UpdateTroopList();
                }

                if (NPanelInvadeDefenceToolDlg.sm_Instance != null)
                {
                    // The tool dialog receives the same level, enhance and evolve values that were
                    // written into WeaponList.
                    NPanelInvadeDefenceToolDlg.sm_Instance.UpdateWeaponEnchant(
                        response.po_lv, response.po_weapon_enhance, response.po_evolve);
                }

                NCardData data = invadeDefenceData.CardData;
                if (data != null)
                {
                    // enchant_type 0 shows the level-up notice, 1 the enchant notice, and any
                    // other value the evolution notice. No notice is shown when the tool has no
                    // card data.
                    if (enchant_type == 0)
                    {
                        NNotice.OpenNotice(string.Format(NUtil.Localize("Format_Invade_Defence_LevelUp"), data.GetCardNameNS()));
                    }
                    else if (enchant_type == 1)
                    {
                        NNotice.OpenNotice(string.Format(NUtil.Localize("Format_Invade_Defence_Enchant"), data.GetCardNameNS()));
                    }
                    else
                    {
                        NNotice.OpenNotice(string.Format(NUtil.Localize("Format_Invade_Defence_Evolution"), data.GetCardNameNS()));
                    }
                }
            }
        );

        yield return null;
    }
    
    /// <summary>
    /// Moves a defence tool into a troop slot. The response carries nothing that is used; the local
    /// slot is set from the request arguments once the server answers, and then the tool dialog is
    /// closed and the root GUI refreshed.
    /// </summary>
    public IEnumerator Process_InvadeWeaponTroopChange(int weapon_index, NTroopsNo troop_num, byte slot) 
    {
        WebPacket.InvadeWeaponTroopChange pckInvadeWeaponTroopChange = new WebPacket.InvadeWeaponTroopChange();
        pckInvadeWeaponTroopChange.SendPacket.weapon_index = (uint)weapon_index;
        // Both the troop number and the slot are sent as bytes.
        pckInvadeWeaponTroopChange.SendPacket.troop_num = (byte)troop_num;
        pckInvadeWeaponTroopChange.SendPacket.troop_slot = slot;

        pckInvadeWeaponTroopChange.Send(
            delegate()
            {
                WebPacket.InvadeWeaponTroopChange.Response response = pckInvadeWeaponTroopChange.RecvPacket;

                if (NInvadeInven.sm_Instance)
                {
                    // The inventory is updated with the same index, troop and slot that were sent,
                    // not with values from the response.
                    NInvadeInven.sm_Instance.SetDefenceToolDeckSlot(weapon_index, troop_num, slot);
                }

                if (NPanelInvadeDefenceToolDlg.sm_Instance != null)
                {
                    NPanelInvadeDefenceToolDlg.sm_Instance.OnClick_Close();
                }

                if (NSceneInvadeRootGui.sm_Instance)
                {
                    NSceneInvadeRootGui.sm_Instance.UpdateGui();
                }
            }
        );

        yield return null;
    }
    
} // end of session

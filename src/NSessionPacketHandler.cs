/*
 * Guild requests are coroutine methods of NSession, one per packet type. Each method builds its
 * request, sets any SendPacket fields, calls Send with a callback lambda, and ends with a single
 * yield return null, so the coroutine finishes a frame later and the callback does the work when
 * the response arrives. The callbacks read RecvPacket from the same captured request object and
 * write results into shared singletons such as NGuildInven, NUserInstance and NStageInstance. They
 * then refresh each dialog singleton that is non-null. Some callbacks start Process_GuildWarInfo
 * on NSession.sm_Session, and the war start and clear requests share the game key kept in
 * NStageInstance's TryGameData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLoad;
using WebPacket;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Requests an enhancement of one troop formation for the player's own guild. The callback
    /// stores the returned level under the formation type read back from send.SendPacket, which is
    /// the troops_fmt argument. It then replaces the guild's gold with afterGold, so the gold comes
    /// from the server's figure.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildTroopFormationEnhance(NFormationType troops_fmt)
    {
        GuildTroopFormationEnhance send = new GuildTroopFormationEnhance();
        send.SendPacket.formationType = troops_fmt;
        send.Send(() =>
            {
                GuildTroopFormationEnhance.Response recv = send.RecvPacket;

                // The castle check is nested inside, so the gold update still happens for a guild
                // whose castle instance is null.
                if ( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null )
                {
                    if ( NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null )
                    {
                        NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.SetDeckCampLevel(send.SendPacket.formationType, recv.formationEnhanceLevel );
                    }

                    NGuildInven.sm_Instance.MyGuildInst.Gold = recv.afterGold;
                }

                // Dialogs are refreshed after the model is written so they read the new level and
                // gold; each refresh is skipped when its singleton is null.
                if ( NPanelGuildCamp.sm_Instance != null )
                {
                    NPanelGuildCamp.sm_Instance.UpdateForcus();
                }

                if ( NPanelGuildGateManagementDlg.sm_Instance != null )
                {
                    NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
                }

                if ( NPanelTopMenu.sm_Instance != null )
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }
            }
        );

        // This yield does not wait for the response; the coroutine ends on the next frame and the
        // callback may run later.
        yield return null;
    }

    /// <summary>
    /// Loads the gate formations and formation levels for the guild identified by guildSeq. The
    /// lookup goes through Find_GuildInst, so this is not limited to MyGuildInst.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildTroopFormationInfo(ulong guildSeq)
    {
        GuildTroopFormationInfo send = new GuildTroopFormationInfo();
        send.SendPacket.guild_seq = guildSeq;
        send.Send(() =>
            {
                GuildTroopFormationInfo.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    // The dirty flag is cleared before the lookup, so it is reset even when
                    // guildSeq is not found and nothing is stored.
                    NGuildInven.sm_Instance.m_Dirty_MyGuildTroopFormationInfo = false;

                    NGuildInstance guildInst = NGuildInven.sm_Instance.Find_GuildInst(guildSeq);
                    if ( guildInst != null && guildInst.GuildCastleInst != null )
                    {
                        // formation_1 to formation_4 map in order to GateDoor, GateWall, GateTower
                        // and GateRoom, each cast from the packet value to NFormationType. The
                        // four level fields below are stored per formation type rather than per
                        // gate.
                        guildInst.GuildCastleInst.SetDeckCampType(NGuildGate.GateDoor, (NFormationType)recv.formation.formation_1);
                        guildInst.GuildCastleInst.SetDeckCampType(NGuildGate.GateWall, (NFormationType)recv.formation.formation_2);
                        guildInst.GuildCastleInst.SetDeckCampType(NGuildGate.GateTower, (NFormationType)recv.formation.formation_3);
                        guildInst.GuildCastleInst.SetDeckCampType(NGuildGate.GateRoom, (NFormationType)recv.formation.formation_4);
                        guildInst.GuildCastleInst.SetDeckCampLevel(NFormationType.FormationType_32, recv.formation.fmt_32_level);
                        guildInst.GuildCastleInst.SetDeckCampLevel(NFormationType.FormationType_23, recv.formation.fmt_23_level);
                        guildInst.GuildCastleInst.SetDeckCampLevel(NFormationType.FormationType_41, recv.formation.fmt_41_level);
                        guildInst.GuildCastleInst.SetDeckCampLevel(NFormationType.FormationType_14, recv.formation.fmt_14_level);
                    }
                }

                if ( NPanelGuildGateManagementDlg.sm_Instance != null )
                {
                    NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildGateManagementDlg();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Enters the player's guild into war matching. The server's po_gold replaces the guild gold
    /// and War_State becomes Matching before the castle dialog refreshes, so the dialog reads the
    /// new state.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarMatching()
    {
        GuildWarMatching send = new GuildWarMatching();
        send.Send(() =>
            {
                GuildWarMatching.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null )
                {
                    NGuildInven.sm_Instance.MyGuildInst.Gold = recv.po_gold;
                    NGuildInven.sm_Instance.MyGuildInst.War_State = NGuildWarState.Matching;
                }

                if ( NPanelGuildCastleDlg.sm_Instance )
                {
                    NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
                }

                // A positive matchGuildSeq starts a separate coroutine that fetches the full war
                // info; zero shows the matching-started notice instead. For example, matchGuildSeq
                // 0 opens the message box and sends no further request.
                if ( recv.matchGuildSeq > 0 )
                {
                    // The chained call runs on the sm_Session singleton rather than on this
                    // instance, and is skipped when that singleton is null.
                    if ( NSession.sm_Session )
                    {
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarInfo());
                    }
                }
                else
                {
                    NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"),
                                                  NUtil.Localize("Guild_Matching_Start"),
                                                  null);
                }

                if ( NPanelTopMenu.sm_Instance != null )
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Cancels war matching. The callback resets War_State to None without reading any field of the
    /// response, then refreshes the castle dialog and shows the cancel notice.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarMatchingCancle()
    {
        GuildWarMatchingCancle send = new GuildWarMatchingCancle();
        send.Send(() =>
            {
                GuildWarMatchingCancle.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null )
                {
                    NGuildInven.sm_Instance.MyGuildInst.War_State = NGuildWarState.None;
                }

                if ( NPanelGuildCastleDlg.sm_Instance )
                {
                    NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
                }

				NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"),
											  NUtil.Localize("Guild_Matching_Cancle"),
											  null);
            }
        );

        yield return null;
    }

    public System.Collections.IEnumerator Process_GuildHistoryList()
    {
        GuildHistory send = new GuildHistory();
        
        // The request index comes from GetLastHistoryIndex, so each call asks for history relative
        // to what the inventory already holds.
        send.SendPacket.idx = NGuildInven.sm_Instance.GetLastHistoryIndex();

        send.Send(() =>
            {
                GuildHistory.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    // The received list goes to AddGuildHistoryList, and the log GUI is refreshed
                    // only after the list has been handed over.
                    NGuildInven.sm_Instance.AddGuildHistoryList(recv.guild_history_list);
                }

                if ( NGuildLogGui.sm_Instance != null )
                {
                    NGuildLogGui.sm_Instance.UpdateGuildLogGui();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Records guild attendance. Only a non-zero result shows the completion message and updates
    /// rank points, guild experience and the player's contributiveness. The three guild GUIs below
    /// are refreshed in either case.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildAttendence()
    {
        GuildAttendence send = new GuildAttendence();
        send.Send(() =>
            {
                GuildAttendence.Response recv = send.RecvPacket;

                if ( recv.result != 0 )
                {
                    NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Guild_Attend"),
                                                  NUtil.Localize("Message_Guild_Attend_Complete"),
                                                  null );
                    if ( NGuildInven.sm_Instance != null )
                    {
                        NGuildInstance guildInst = NGuildInven.sm_Instance.MyGuildInst;
                        NetGuildMemberInfo memberInfo = null;
                        if ( guildInst != null )
                        {
                            if (NUserInstance.sm_Instance != null)
                            {
                                // The local player's member record is found by nickname within the
                                // player's own guild. If NUserInstance is null, memberInfo stays
                                // null and only the guild totals change.
                                memberInfo = NGuildInven.sm_Instance.Find_GuildMemberByNickName(guildInst.Seq, NUserInstance.sm_Instance.m_NickName);
                            }

                            guildInst.RankPoint = recv.rank_point;
                            guildInst.Exp = recv.guild_exp;
                        }
                        
                        // This check can sit outside the guildInst block because memberInfo is
                        // only non-null when guildInst was found.
                        if ( memberInfo != null )
                        {
                            memberInfo.contributiveness = recv.contributiveness;
                        }
                    }
                }

                if ( NPanelGuildDetailDlg.sm_Instance )
                {
                    NPanelGuildDetailDlg.sm_Instance.UpdateGui();
                }

                if ( NGuildMemberFrameGui.sm_Instance )
                {
                    NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
                }

                if ( NGuildInfoGui.sm_Instance != null )
                {
                    NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Fetches the claim state of the attendance, contributiveness and tax rewards, plus the
    /// indices of the last two.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildRewardInfo()
    {
        GuildRewardInfo send = new GuildRewardInfo();
        send.Send(() =>
            {
                GuildRewardInfo.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    // Each flag is the inverse of its server field: 0 sets the flag true and any
                    // other value sets it false. For example, isGetAttendenceReward 1 leaves
                    // m_IsAttendReward false, the same value Process_GuildAttendenceReward writes
                    // after a claim.
                    NGuildInven.sm_Instance.m_IsAttendReward = ( recv.isGetAttendenceReward == 0 );
                    NGuildInven.sm_Instance.m_IsContributivenessReward = ( recv.isGetContributivenessReward == 0 );
                    NGuildInven.sm_Instance.m_IsTaxReward = ( recv.isTaxReward == 0 );

                    NGuildInven.sm_Instance.m_ContributivenessRewardIndex = recv.ContributivenessRewardIndex;
                    NGuildInven.sm_Instance.m_TaxRewardIndex = recv.TaxRewardIndex;
                }

                // Both new-mark indicators are refreshed so the root GUI and the lobby reflect the
                // flags just written.
                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildLobbyDlg.sm_Instance != null )
                {
                    NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Claims the attendance reward. The callback clears m_IsAttendReward locally instead of
    /// refetching reward info, shows the sent-to-post notice, then refreshes the new marks and the
    /// common reward dialog.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildAttendenceReward()
    {
        GuildAttendenceReward send = new GuildAttendenceReward();
        send.Send(() =>
            {
                GuildAttendenceReward.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    NGuildInven.sm_Instance.m_IsAttendReward = false;
                }

                NNotice.OpenNotice(NUtil.Localize("Label_Guild_Attend_SendToPost"));

                if ( NPanelGuildLobbyDlg.sm_Instance != null )
                {
                    NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                }

                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildCommonRewardDlg.sm_Instance != null )
                {
                    NPanelGuildCommonRewardDlg.sm_Instance.UpdateGui();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Claims the contributiveness reward in the same sequence as the attendance claim, but clears
    /// m_IsContributivenessReward and shows its own notice.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildContributivenessReward()
    {
        GuildContributivenessReward send = new GuildContributivenessReward();
        send.Send(() =>
            {
                GuildContributivenessReward.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    NGuildInven.sm_Instance.m_IsContributivenessReward = false;
                }

                NNotice.OpenNotice(NUtil.Localize("Label_Guild_Contributiveness_SendToPost"));

                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildLobbyDlg.sm_Instance != null )
                {
                    NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildCommonRewardDlg.sm_Instance != null )
                {
                    NPanelGuildCommonRewardDlg.sm_Instance.UpdateGui();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Claims the tax reward, clearing m_IsTaxReward with the same refresh sequence as the other
    /// two reward claims.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildTaxReward()
    {
        GuildTaxReward send = new GuildTaxReward();
        send.Send(() =>
            {
                GuildTaxReward.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance )
                {
                    NGuildInven.sm_Instance.m_IsTaxReward = false;
                }

                NNotice.OpenNotice(NUtil.Localize("Label_Guild_Tax_SendToPost"));

                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildLobbyDlg.sm_Instance != null )
                {
                    NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildCommonRewardDlg.sm_Instance != null )
                {
                    NPanelGuildCommonRewardDlg.sm_Instance.UpdateGui();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Sends gold to the member identified by to_user_seq. nickName is not put in the packet; it is
    /// used only in the completion message.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildGoldSend(ulong to_user_seq, uint gold, string nickName)
    {
        GuildGoldSend send = new GuildGoldSend();

        send.SendPacket.to_user_seq = to_user_seq;
        send.SendPacket.gold = gold;

        send.Send(() =>
            {
                GuildGoldSend.Response recv = send.RecvPacket;


                if ( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null )
                {
                    // The guild's gold comes from po_gold and the send count from send_cnt. Both
                    // are taken from the response rather than computed from the gold argument.
                    NGuildInven.sm_Instance.MyGuildInst.Gold = recv.po_gold;
                    NGuildInven.sm_Instance.SetSendGoldCount( recv.send_cnt);
                }

                if ( NPanelGuildGoldSendDlg.sm_Instance )
                {
                    NPanelGuildGoldSendDlg.sm_Instance.UpdateGuildGoldSendDlg();
                }

                // The message formats the requested gold argument, not a response value, through
                // GetMoneyString. For example, gold 1500 is passed as the string "1500", together
                // with nickName, into the Guild_Gold_Send_Complete text.
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                              string.Format(NUtil.Localize("Guild_Gold_Send_Complete"), nickName, NUtil.GetMoneyString(gold.ToString())), 
                                              null, 
                                              string.Empty);

                if ( NPanelTopMenu.sm_Instance != null )
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Loads the equipped items and skills of one card owned by user_seq. The card must already be
    /// in the guild inventory under card_seq; otherwise the response is dropped and the hero detail
    /// dialog is not touched.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildCardDetailInfo(ulong user_seq, ulong card_seq)
    {
        GuildCardDetailInfo send = new GuildCardDetailInfo();
        send.SendPacket.user_seq = user_seq;
        send.SendPacket.card_seq = card_seq;
        send.Send(() =>
            {
                GuildCardDetailInfo.Response recv = send.RecvPacket;

                NCardInstance cardInst = null;

                if ( NGuildInven.sm_Instance != null )
                {
                    cardInst = NGuildInven.sm_Instance.Find_CardInst(card_seq);
                }

                if ( cardInst != null )
                {
                    // Items and skills are converted from their network lists before being applied
                    // to the cached card instance.
                    cardInst.EquipItem(NItemInfo.ConverToNItemInfoList(recv.items));
                    cardInst.SetSkillInfo(NCardSkillInfo.ConvertToList(recv.skills));

                    if ( NPanelGuildHeroDetailDlg.sm_Instance != null )
                    {
                        // CardInst is assigned before the update call so the dialog redraws the
                        // card that was just filled in.
                        NPanelGuildHeroDetailDlg.sm_Instance.CardInst = cardInst;
                        NPanelGuildHeroDetailDlg.sm_Instance.UpdateGuildHeroDetailDlg();
                    }
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Fetches the current guild war state and details. The enemy guild's sequence and name are
    /// passed to Push_GuildInst before the dialogs react, so the inventory holds that guild when
    /// the branch below runs.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarInfo()
    {
        GuildWarInfo send = new GuildWarInfo();
        send.Send(() =>
            {
                GuildWarInfo.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance )
                {
                    // SetGuildWarInfo and WarState are written before the branch below, which
                    // reads WarState to choose between rebuilding and refreshing the dialogs.
                    NGuildInven.sm_Instance.SetGuildWarInfo(recv.netGuildWarInfo);
                    NGuildInven.sm_Instance.WarState = recv.war_state;

                    NGuildInven.sm_Instance.Push_GuildInst(recv.netGuildWarInfo.enemy_guild_seq, recv.netGuildWarInfo.enemy_guild_name);
                }

                // When the war is not in progress and
                // the war dialog is open, the war and castle dialogs are closed and the castle
                // dialog is rebuilt from its prefab.
                if ( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.WarState != NGuildWarState.War && NPanelGuildWarDlg.sm_Instance != null )
                {
                    if ( NPanelGuildWarDlg.sm_Instance )
                    {
                        NPanelGuildWarDlg.sm_Instance.OnClick_Close();
                    }

                    if ( NPanelGuildCastleDlg.sm_Instance != null )
                    {
                        NPanelGuildCastleDlg.sm_Instance.OnClick_Close();
                    }

                    // The refresh timer is reset to 0 before the castle dialog is pushed again
                    // from its prefab.
                    NGuildInven.sm_Instance.myToggleRefreshTime = 0;

                    if ( NGuildManager.sm_Instance != null )
                    {
                        NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildCastleDlg.prefab", CachingType.Mortality_LoadStep);
                    }
                }
                else
                {
                    // Otherwise only one dialog refreshes: the castle dialog takes priority, and
                    // the war dialog updates only when no castle dialog exists.
                    if ( NPanelGuildCastleDlg.sm_Instance )
                    {
                        NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
                    }
                    else if ( NPanelGuildWarDlg.sm_Instance )
                    {
                        NPanelGuildWarDlg.sm_Instance.UpdateGuildWarDlg();
                    }
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Starts a guild war battle against one gate of enemy guild guildSeq. The response's game key
    /// and check value are stored in TryGameData, where Process_GuildWarClearGame later reads the
    /// key back. This response therefore has to arrive before the clear request is built.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarStartGame(ulong guildSeq, NGuildGate gate)
    {
        GuildWarStartGame send = new GuildWarStartGame();

        send.SendPacket.enemy_guild_seq = guildSeq;
        send.SendPacket.gate = gate;

        send.Send(() =>
            {
                GuildWarStartGame.Response recv = send.RecvPacket;

                NStageInstance.sm_Instance.TryGameData.m_GameKey = send.RecvPacket.game_key;
                NStageInstance.sm_Instance.TryGameData.m_HackCheck = send.RecvPacket.check;
                // The user's Flag is replaced by po_flag and the top menu refreshed before
                // OnProcess_GuildWarStart runs, so the stage starts with the key and flag already
                // stored.
                NUserInstance.sm_Instance.Flag = recv.po_flag;

                if ( NPanelTopMenu.sm_Instance )
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

                NStageInstance.sm_Instance.OnProcess_GuildWarStart();
            }
        );

        yield return null;
    }

    /// <summary>
    /// Reports the end of a guild war battle with the total damage dealt. waitTime delays the
    /// request only when it is positive and the result is not EXIT. For example, waitTime 2 with
    /// CLEAR waits two seconds, while EXIT sends at once whatever waitTime is.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarClearGame(float waitTime, int totalDamage, NGameResult gameResult)
    {
        if ( waitTime > 0 && gameResult != NGameResult.EXIT )
        {
            yield return new WaitForSeconds(waitTime);
        }

        GuildWarClearGame send = new GuildWarClearGame();
        // The key read here is the one stored by Process_GuildWarStartGame's callback.
        send.SendPacket.game_key = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        send.SendPacket.damage = (uint) totalDamage;
        send.Send(() =>
            {
                // For EXIT the request is still sent, but the callback returns before reading the
                // response, so gate HP, result data and game state stay unchanged.
                if ( gameResult == NGameResult.EXIT )
                {
                    return;
                }

                GuildWarClearGame.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    // 적대 성곽.
                    NGuildInstance guildInst = NGuildInven.sm_Instance.Find_GuildInst( NGuildInven.sm_Instance.EnemyGuildSeq );
                    // The four returned gate HP values go to the enemy castle in the same door,
                    // wall, tower and room order used for formations.
                    if ( guildInst != null && guildInst.GuildCastleInst != null )
                    {
                        guildInst.GuildCastleInst.SetGateHp(NGuildGate.GateDoor, recv.gate1hp);
                        guildInst.GuildCastleInst.SetGateHp(NGuildGate.GateWall, recv.gate2hp);
                        guildInst.GuildCastleInst.SetGateHp(NGuildGate.GateTower, recv.gate3hp);
                        guildInst.GuildCastleInst.SetGateHp(NGuildGate.GateRoom, recv.gate4hp);
                    }
                }

                // ResultGameData is cleared, and Success is true only for CLEAR. Any other result
                // that reaches this line is recorded as a failure before the game state moves to
                // GameClear.
                NStageInstance.sm_Instance.ResultGameData.Clear();
                NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR) ? true : false;

                if ( NGameManager.sm_GameManager != null )
                {
                    NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
                }
                
                NGuildWarState war_state = recv.state;
                // When the server reports Rest, the attack dialog closes and war info is fetched
                // again; that callback decides how the war and castle dialogs change. An
                // end-of-war message box is also shown.
                if ( war_state == NGuildWarState.Rest )
                {
                    if ( NGuildWarAttackDlg.sm_Instance )
                    {
                        NGuildWarAttackDlg.sm_Instance.OnClick_Close();
                    }

                    if ( NSession.sm_Session )
                    {
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarInfo());
                    }

                    // These two Localize calls pass literal text instead of the label keys used by
                    // the other message boxes.
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("길드전"),
                                                  NUtil.Localize("길드 대전이 종료가 되었습니다."),
                                                  null, 
                                                  string.Empty);
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Loads the troop defending one gate of guild guildSeq. The guild is looked up by the guildSeq
    /// argument, and the response is handed to OnGuildWarCastleTroop together with the requested
    /// gate.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildWarCastleTroop(ulong guildSeq, NGuildGate guildGate)
    {
        GuildWarCastleTroop send = new GuildWarCastleTroop();
        send.SendPacket.enemy_guild_seq = guildSeq;
        send.SendPacket.gate = guildGate;
        send.Send(() =>
            {
                GuildWarCastleTroop.Response recv = send.RecvPacket;

                NGuildInstance guildInst = null;

                if ( NGuildInven.sm_Instance != null )
                {
                    guildInst = NGuildInven.sm_Instance.Find_GuildInst(guildSeq);
                }

                if ( guildInst != null )
                {
                    guildInst.OnGuildWarCastleTroop(guildGate, recv.castleGateTroop);
                }

                if ( NGuildWarAttackDlg.sm_Instance != null )
                {
                    NGuildWarAttackDlg.sm_Instance.UpdateGuildWarAttackDlg();
                }
            }
        );

        yield return null;
    }
        
    /// <summary>
    /// Reads the sub-master permission set from the server into GuildPermission, then refreshes the
    /// management dialog.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildSubMasterPermission()
    {
        GuildSubMasterPermission send = new GuildSubMasterPermission();
        send.Send(() =>
            {
                GuildSubMasterPermission.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    NGuildInven.sm_Instance.GuildPermission = recv.permission;
                }

                if ( NPanelGuildManagementDlg.sm_Instance != null )
                {
                    NPanelGuildManagementDlg.sm_Instance.UpdateGuildSubMasterPermission();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Saves a new sub-master permission set. After the response arrives, GuildPermission is set to
    /// the argument that was sent, not to any response field. The dialog then refreshes and a
    /// success message is shown.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildSubMasterPermissionEdit(NetGuildPermission guildPermission)
    {
        GuildSubMasterPermissionEdit send = new GuildSubMasterPermissionEdit();
        send.SendPacket.permission = guildPermission;
        send.Send(() =>
            {
                GuildSubMasterPermissionEdit.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null )
                {
                    NGuildInven.sm_Instance.GuildPermission = guildPermission;
                }

                if ( NPanelGuildManagementDlg.sm_Instance != null )
                {
                    NPanelGuildManagementDlg.sm_Instance.UpdateGuildSubMasterPermission();
                }

                NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), 
                                              NUtil.Localize("Message_Guild_Permission_Change_Success"),
                                              null );

            }
        );

        yield return null;
    }

    /// <summary>
    /// Fetches member notification times used by the new-mark indicators.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildMemberNotify()
    {
        GuildMemberNotify send = new GuildMemberNotify();
        send.Send(() =>
            {
                GuildMemberNotify.Response recv = send.RecvPacket;

                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    // The member registration time goes straight to the root GUI, while the join
                    // request time only sets a flag in the inventory.
                    NSceneGuildRootGui.sm_Instance.UpdateGuildMemberRegTime(recv.guild_member_reg_time);
                }

                if ( NGuildInven.sm_Instance != null )
                {
                    // Any join request time later than DateTime.MinValue sets m_IsGuildReqMember
                    // true. A default DateTime, which equals MinValue, sets it false.
                    if ( recv.guild_join_reg_time > DateTime.MinValue )
                    {
                        NGuildInven.sm_Instance.m_IsGuildReqMember = true;
                    }
                    else
                    {
                        NGuildInven.sm_Instance.m_IsGuildReqMember = false;
                    }
                }

                if ( NSceneGuildRootGui.sm_Instance != null )
                {
                    NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                }

                if ( NPanelGuildLobbyDlg.sm_Instance != null )
                {
                    NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Changes the grade of member userSeq. When the new grade is Master, the current master is
    /// demoted to Normal first, and the inventory's stored GuildGrade is also set to Normal.
    /// </summary>
    public System.Collections.IEnumerator Process_GuildMemberGradeChange(ulong userSeq, NGuildGrade grade)
    {
        GuildMemberGradeChange send = new GuildMemberGradeChange();
        send.SendPacket.user_seq = userSeq;
        send.SendPacket.grade = grade;
        send.Send(() =>
            {
                GuildMemberGradeChange.Response recv = send.RecvPacket;

                if ( NGuildInven.sm_Instance != null)
                {
                    if ( grade == NGuildGrade.Master )
                    {
                        // 길드장 변경 일 경우 현재 길드장은 길드원 등급으로 변경시켜준다.
                        NGuildInven.sm_Instance.GuildGrade = NGuildGrade.Normal;
                        // This demotion runs before the promotion below, so GetMasterUserSeq is
                        // queried while the outgoing master still holds the Master grade.
                        NGuildInven.sm_Instance.UpdateChangeGuildGrade(NGuildInven.sm_Instance.GetMasterUserSeq(), NGuildGrade.Normal);
                    }

                    if ( NGuildInven.sm_Instance != null )
                    {
                        NGuildInven.sm_Instance.UpdateChangeGuildGrade(userSeq, grade);

                        // 길드장도 변경됨.
                        if ( NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.BaseInfo != null )
                        {
                            // After the grades change, the guild's stored master nickname is
                            // copied from GetMaster so the base info matches the member list.
                            NetGuildMemberInfo masterInfo = NGuildInven.sm_Instance.GetMaster();
                            if ( masterInfo != null )
                            {
                                NGuildInven.sm_Instance.MyGuildInst.BaseInfo.guild_master_nickname = masterInfo.user_nickname;
                            }
                        }
                    }

                    if ( NGuildMemberFrameGui.sm_Instance != null )
                    {
                        NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
                    }
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Fetches the latest guild war result. A positive guild_war_seq opens the result dialog when
    /// none is open and hands it the result; zero shows an error message instead.
    /// </summary>
    public System.Collections.IEnumerator process_GuildWarResult()
    {
        GuildWarResult send = new GuildWarResult();
        send.Send(() =>
            {
                GuildWarResult.Response recv = send.RecvPacket;
                if ( recv.result.guild_war_seq > 0 )
                {
                    // If the result dialog is already open, nothing happens, so its existing
                    // ResultInfo is not replaced.
                    if ( NPanelGuildWarResultlDlg.sm_Instance == null )
                    {
                        if ( NGuildManager.sm_Instance != null )
                        {
                            GameObject obj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildWarResultlDlg.prefab", CachingType.Mortality_LoadStep);
                            if ( obj != null )
                            {
                                NPanelGuildWarResultlDlg dlg = obj.GetComponent<NPanelGuildWarResultlDlg>();
                                if ( dlg != null )
                                {
                                    // ResultInfo is assigned right after PushDialog returns the
                                    // object. When no object or no component comes back, the
                                    // dialog gets no result.
                                    dlg.ResultInfo = recv.result;
                                }
                            }
                        }
                    }
                }
                else
                {
                    NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Lobby_Menu_Guild"),
                                                  NUtil.Localize("Message_GuildWar_Result_NoneErr"),
                                                  null );
                }
            }
        );

        yield return null;
    }

    /// <summary>
    /// Claims the reward for war guild_war_seq. The open result dialog's myInfo.is_get_reward is
    /// set to 1 locally, so its data records the claim without fetching the result again. The mail
    /// notice is shown whether or not the dialog is open.
    /// </summary>
    public System.Collections.IEnumerator process_GuildWarReward(ulong guild_war_seq)
    {
        GuildWarReward send = new GuildWarReward();
        send.SendPacket.guild_war_seq = guild_war_seq;
        send.Send(() =>
            {
                GuildWarReward.Response recv = send.RecvPacket;

                if ( NPanelGuildWarResultlDlg.sm_Instance && NPanelGuildWarResultlDlg.sm_Instance.ResultInfo != null && NPanelGuildWarResultlDlg.sm_Instance.ResultInfo.myInfo != null )
                {
                    NPanelGuildWarResultlDlg.sm_Instance.ResultInfo.myInfo.is_get_reward = 1;
                }
                
                NNotice.OpenNotice(NUtil.Localize("Message_GuildWar_Result_Mail"));
            }
        );

        yield return null;
    }
}

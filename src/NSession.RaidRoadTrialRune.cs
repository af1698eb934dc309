/*
 * Sends raid, road trial, rune and shop requests to the game server and copies each response into
 * the client's singleton inventories, stage data and GUI panels. Every Process_ method is a
 * coroutine that builds a request object, fills its SendPacket, calls Send with a callback that
 * reads RecvPacket, then yields a single frame; nothing in the coroutine waits for that callback.
 * The start and clear pairs share state through NStageInstance.sm_Instance: each start callback
 * stores the game key that the matching clear request sends back, and the raid start also stores
 * the damage baseline that the raid clear uses to compute the points gained. Most singletons are
 * checked before use, so a callback skips any panel or inventory that is not present.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using WebPacket;
using System.Linq;

public partial class NSession : MonoBehaviour {

	#region Raid

    /// <summary>
    /// Requests the detail of the raid given by raidInfo.RaidInfo.RaidSeq. The response is stored
    /// on raidInfo only when both the info and the NRaidDetailInfo panel exist, so with the panel
    /// closed raidInfo keeps its old RaidDetailInfo.
    /// </summary>
    public IEnumerator Process_RaidDetailinfo(NUpdateRaidBossInfo raidInfo) {
        RaidDetailInfo req = new RaidDetailInfo();
        req.SendPacket.RaidSeq = raidInfo.RaidInfo.RaidSeq;
        req.SendPacket.session_key = SessoinKey;

        req.Send(() => {
            if (req.RecvPacket.info != null) {
                if (NRaidDetailInfo.sm_Instance != null) {
                    raidInfo.RaidDetailInfo = req.RecvPacket.info;
                    NRaidDetailInfo.sm_Instance.InitRaidDetailInfo(raidInfo, req.RecvPacket.info);
                }
            }
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Follows the same pattern as the detail request, for the rank list. raidInfo.RankList is only
    /// updated while NRaidRankGui is open, so a response that arrives with the panel closed is not
    /// kept.
    /// </summary>
    public IEnumerator Process_RaidRank(NUpdateRaidBossInfo raidInfo) {
        RaidRank req = new RaidRank();
        req.SendPacket.RaidSeq = raidInfo.RaidInfo.RaidSeq;
        req.SendPacket.session_key = SessoinKey;

        req.Send(() => {
            if (req.RecvPacket.raidRankList != null) {
                if (NRaidRankGui.sm_Instance != null) {
                    raidInfo.RankList = req.RecvPacket.raidRankList;
                    NRaidRankGui.sm_Instance.InitRaidRankList(req.RecvPacket.raidRankList);
                }
            }
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Claims the raid reward for raidSeq. The message is chosen from the raid selected in
    /// NRaidInven (m_SelectRaidSeq), not from raidSeq. A selected raid whose boss still has HP
    /// above zero gets the fail-reward text. Every other case, including a missing inventory or no
    /// matching raid, gets the normal reward text.
    /// </summary>
    public IEnumerator Process_RaidReward(ulong raidSeq) {
        RaidReward req = new RaidReward();
        req.SendPacket.RaidSeq = raidSeq;
        req.SendPacket.session_key = SessoinKey;

        req.Send(() => {
            NRaidInstance raidInfo = null;
            if (NRaidInven.sm_Instance) {
                raidInfo = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);
            }
            if (raidInfo != null && raidInfo.RaidData.CurHP > 0) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Raid_RaidReward_Name"), NUtil.Localize("Message_Raid_FailReward"));
            }
            else {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Raid_RaidReward_Name"), NUtil.Localize("Message_Raid_RaidReward"));
            }
            // Marks the reward as received on the open detail panel and redraws it, so the panel
            // shows the claim.
            if(NRaidDetailInfo.sm_Instance) {
                NRaidDetailInfo.sm_Instance.m_Detailinfo.IsRecvReward = true;
                NRaidDetailInfo.sm_Instance.UpdateGui();
            }
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Starts a raid battle with troop 1, passing isRuby through unchanged. The callback first
    /// copies the selected raid's accumulated Damage into Raid_LastPoint. Process_RaidGameClear
    /// subtracts this baseline from the server's totalDamage to get this battle's points.
    /// </summary>
    public IEnumerator Process_RaidStartGame(ulong raidSeq, byte isRuby) {
        RaidGameStart request = new RaidGameStart();
        request.SendPacket.RaidSeq = raidSeq;
        request.SendPacket.session_key = SessoinKey;
        request.SendPacket.select_troops_no = 1;
        request.SendPacket.isRuby = isRuby;

        request.Send(() => {
            if (NRaidInven.sm_Instance && NRaidBossInvenGui.sm_Instance) {
                NUpdateRaidBossInfo updateInfo = NRaidBossInvenGui.sm_Instance.RaidInfoList.Find((item) => item.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq);
                // When the selected raid or its detail is missing, Raid_LastPoint keeps whatever
                // value it already held.
                if (updateInfo != null) {
                    if (updateInfo.RaidDetailInfo != null) {
                        NStageInstance.sm_Instance.ResultGameData.Raid_LastPoint = (int)updateInfo.RaidDetailInfo.Damage;
                    }
                }
            }
            // The game key and check value are kept in TryGameData; the clear request reads
            // m_GameKey back to identify this battle.
            NStageInstance.sm_Instance.TryGameData.m_GameKey = request.RecvPacket.game_key;
            NStageInstance.sm_Instance.TryGameData.m_HackCheck = request.RecvPacket.check;
            // OnProcess_RaidStart is called only after the key and check are stored, so anything
            // it starts can already read them.
            NStageInstance.sm_Instance.OnProcess_RaidStart();
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Ends a raid battle and reports raidDamage. The optional delay is skipped for an EXIT result,
    /// so leaving the battle reports at once.
    /// </summary>
    public IEnumerator Process_RaidGameClear(float waitTime, int raidDamage, NGameResult gameResult) {
        if (waitTime > 0.0f && gameResult != NGameResult.EXIT) yield return new WaitForSeconds(waitTime);

        RaidGameClear req = new RaidGameClear();
        // gameKey and playTime are filled only when their singletons exist; otherwise those packet
        // fields keep their defaults.
        if (NStageInstance.sm_Instance != null) {
            req.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        }
        if (NGameManager.sm_GameManager != null) {
            req.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
        }
        req.SendPacket.result.result = gameResult;
        req.SendPacket.session_key = SessoinKey;
        req.SendPacket.damage = (uint)raidDamage;

        req.Send(() => {
            // Ruby is applied before the EXIT check, so an exited battle still updates the
            // currency; nothing else in the result is processed for EXIT.
            NUserInstance.sm_Instance.Ruby = req.RecvPacket.po_ruby;

            if (gameResult == NGameResult.EXIT)
                return;
            NStageInstance.sm_Instance.ResultGameData.Clear();
            NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);
            // Raid_CurPoint starts at zero and is set below only when the server total has grown
            // past the baseline.
            NStageInstance.sm_Instance.ResultGameData.Raid_CurPoint = 0;
            NRaidInstance raidInfo = null;
            if (NRaidInven.sm_Instance) {
                raidInfo = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);
                NRaidInven.sm_Instance.m_RewardList = req.RecvPacket.reward_data_list;
            }

            if (raidInfo != null) {
                NStageInstance.sm_Instance.ResultGameData.Raid_BossHp = (int)req.RecvPacket.remaind_hp;
                NStageInstance.sm_Instance.ResultGameData.Raid_Damage = raidDamage;

                // Points gained are the new total minus the baseline stored at start. For example,
                // a Raid_LastPoint of 1200 and a totalDamage of 1500 give a Raid_CurPoint of 300,
                // and Raid_LastPoint then becomes 1500. A totalDamage of 1200 or less leaves
                // Raid_CurPoint at 0.
                if (req.RecvPacket.totalDamage > NStageInstance.sm_Instance.ResultGameData.Raid_LastPoint) {
                    NStageInstance.sm_Instance.ResultGameData.Raid_CurPoint = (int)req.RecvPacket.totalDamage - NStageInstance.sm_Instance.ResultGameData.Raid_LastPoint;
                }
                NStageInstance.sm_Instance.ResultGameData.Raid_LastPoint = (int)req.RecvPacket.totalDamage;

                // The local raid copy takes the server's attack count and remaining HP;
                // Process_RaidReward reads this CurHP to choose its message.
                raidInfo.RaidData.AttackCount = req.RecvPacket.attackCount;
                raidInfo.RaidData.CurHP = (uint)req.RecvPacket.remaind_hp;

                // Reaching the attack limit marks the raid as ended locally, even if the boss
                // still has HP.
                if (raidInfo.RaidData.AttackCount >= NConstantsCS.Raid.MAX_ATTACK_COUNT) {
                    raidInfo.RaidData.IsProgress = RaidProgress.End;
                }
            }

            if (NGameManager.sm_GameManager != null) {
                NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
            }

            // The same reward list is kept in NRaidInven.m_RewardList above and applied to the
            // user here.
            NUserInstance.ApplyRewardDatas(req.RecvPacket.reward_data_list.ToArray());
            return;
        });
        yield return null;
    }

	#endregion

	#region RoadTrial
	/// <summary>
	/// Loads the road trial state and season times into NRoadTrialInven and redraws the root
	/// screen. The request sends no parameters.
	/// </summary>
	public IEnumerator Process_RoadTrialInfo() {
        RoadTrialInfo req = new RoadTrialInfo();
        req.Send(() => {
            RoadTrialInfo.Response res = req.RecvPacket;
            if (NRoadTrialInven.sm_Instance != null) {
                NRoadTrialInven.sm_Instance.RoadTrialInfo = res.roadTrialInfo;

                NRoadTrialInven.sm_Instance.SeasonId = res.SeasonId;
                NRoadTrialInven.sm_Instance.StartDT = res.StartDT;
                NRoadTrialInven.sm_Instance.EndDT = res.EndDT;
                NRoadTrialInven.sm_Instance.CalculateEndDT = res.CalculateEndDT;
            }
            if (NSceneRoadTrialRootGui.sm_Instance != null) {
                NSceneRoadTrialRootGui.sm_Instance.UpdateSceneRootGui();
            }
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Requests a road trial opponent for the next stage, stageClearIndex + 1; for example, 3
    /// cleared stages give stage 4. The current opponent's user seq is sent as banUserSeq, or 0
    /// when there is none. A positive searchPrice marks the request as a search; zero or a negative
    /// value does not.
    /// </summary>
    public IEnumerator Process_RoadTrialMatchInfo(int searchPrice) {
        RoadTrialMatchInfo req = new RoadTrialMatchInfo();
        if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null) {
            // stageIndex keeps its default when the inventory or its info is missing.
            req.SendPacket.stageIndex = (UInt16)(NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1);
        }
        if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialMatchInfo != null) {
            req.SendPacket.banUserSeq = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_User_seq;
        }
        else {
            req.SendPacket.banUserSeq = 0;
        }

        if (searchPrice > 0) {
            req.SendPacket.isSearch = true;
        }
        else {
            req.SendPacket.isSearch = false;
        }

        req.Send(() => {
            RoadTrialMatchInfo.Response res = req.RecvPacket;
            if (NRoadTrialInven.sm_Instance) {
                NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialState = 1; // 도전 대기 중

                // The old opponent's fields are reset by Clear before the response is copied in.
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.Clear();
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_User_seq = res.user_seq;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Nick_name = res.nick_name;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_User_exp = res.user_exp;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_User_Skill = res.user_skill;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_GuildSkillInfoList = res.rivalGuildSkillInfoList;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Master_card = NCardInfo.ConverToNCardInfo(res.master_card);
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Fmt = res.fmt;
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_Fmt_lv = res.fmt_lv;
                // The opponent deck is rebuilt from res.pvp_deck. Process_RoadTrialClearGame later
                // reads it as the Troop_Pvp deck, troop 1.
                NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.PlacementCard(res.pvp_deck);
                NRoadTrialInven.sm_Instance.DirtyFlag_Info = true;

                NRoadTrialInven.sm_Instance.RoadTrialInfo.matchCount = res.match_count;

                //==========================
                // 원정 채용함
                //==========================
                if (searchPrice > 0) {
                    // For a search, every non-null card of the new opponent's pvp deck starts at a
                    // full HP and MP rate of 100.
                    List<NCardInstance> list = null;
                    list = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Pvp);
                    for (int i = 0; i < list.Count; ++i) {
                        NCardInstance card = list[i];
                        if (card != null) {
                            card.BaseInfo.road_trial_hp_rate = 100;
                            card.BaseInfo.road_trial_mp_rate = 100;
                        }
                    }
                }
            }
            if (NUserInstance.sm_Instance) {
                // Gold is replaced from the response whether or not this was a search.
                NUserInstance.sm_Instance.Gold = res.userGold;
            }

            // The start dialog is pushed only if it is not already open. The refresh below reaches
            // it only once its sm_Instance is set.
            if (NPanelRoadTrialStartDlg.sm_Instance == null && NRoadTrialManager.sm_Instance != null)
                NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialStartDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (NSceneRoadTrialRootGui.sm_Instance != null) {
                NSceneRoadTrialRootGui.sm_Instance.UpdateSceneRootGui();
            }
            if (NPanelRoadTrialStartDlg.sm_Instance) {
                NPanelRoadTrialStartDlg.sm_Instance.UpdateRoadTrialStartDlg();
            }
            if (NPanelTopMenu.sm_Instance) {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }
            // A search shows a notice with the opponent's level, derived from user_exp, and the
            // opponent's nickname.
            if (searchPrice > 0) {
                NNotice.OpenNotice(string.Format(NUtil.Localize("Fomat_RoadTrial_MatchInfo"), NDataManager.GetUserLevel((int)res.user_exp), res.nick_name));
            }
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Starts the road trial battle for the next stage, stageClearIndex + 1. startType is 1 for a
    /// ruby entry and 0 otherwise. Ruby and the top menu are refreshed only for a ruby entry.
    /// </summary>
    public IEnumerator Process_RoadTrialStart(bool useRubyEnter) {
        RoadTrialStartGame req = new RoadTrialStartGame();
        req.SendPacket.stageIndex = (UInt16)(NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1);
        req.SendPacket.startType = (byte)(useRubyEnter ? 1 : 0);

        req.Send(() => {
            RoadTrialStartGame.Response res = req.RecvPacket;
            NStageInstance.sm_Instance.TryGameData.m_GameKey = res.game_key;
            NStageInstance.sm_Instance.TryGameData.m_HackCheck = req.RecvPacket.check;
            if (useRubyEnter) {
                if (NUserInstance.sm_Instance) {
                    NUserInstance.sm_Instance.Ruby = res.userRuby;
                }
                if (NPanelTopMenu.sm_Instance) {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }
            }
            NStageInstance.sm_Instance.OnProcess_RoadTrialStart();
            return;
        });
        yield return null;
    }
    /// <summary>
    /// Ends a road trial battle and reports each card's remaining HP and MP rate for both sides.
    /// Unlike the raid clear, the delay applies to every result, including EXIT.
    /// </summary>
    public IEnumerator Process_RoadTrialClearGame(float waitTime, NGameResult gameResult) {
        if (waitTime > 0.0f)
            yield return new WaitForSeconds(waitTime);

        RoadTrialClearGame req = new RoadTrialClearGame();
        req.SendPacket.gameResult.result = gameResult;
        req.SendPacket.gameResult.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        req.SendPacket.gameResult.playTime = NGameManager.sm_GameManager.GetPlayTime();
        // The reported stage is still stageClearIndex + 1 here, because RoadTrialInfo is only
        // replaced in the callback.
        req.SendPacket.gameResult.stageIndex = (UInt16)(NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1);

        List<NetCardStateInfo> cardStateList = new List<NetCardStateInfo>();
        // The user's side is road trial troop 1. Each non-null card is matched to a battle player
        // by Card_Seq. Without NDeckManager, cardStateList is sent empty.
        if (NDeckManager.sm_Instance) {
            List<NCardInstance> roadTrialDeck = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
            List<NPlayer> deckPlayer = NDeckManager.sm_Instance.GetPlayerList();
            for (int i = 0; i < roadTrialDeck.Count; ++i) {
                NCardInstance deckCard = roadTrialDeck[i];
                if (deckCard == null)
                    continue;

                NetCardStateInfo cardInfo = new NetCardStateInfo();
                cardInfo.cardSeq = deckCard.Card_Seq;
                cardStateList.Add(cardInfo);

                NPlayer player = deckPlayer.Find((NPlayer s) => s.CardInst.Card_Seq == deckCard.Card_Seq);
                if (player != null) {
                    // For EXIT only the card seqs are sent, and the cards' local rates are left
                    // unchanged.
                    if (gameResult != NGameResult.EXIT) {
                        // Each rate is the rounded percentage of the current value over its total
                        // maximum; for example, Hp 350 with a GetTotalLifeMax of 1000 gives 35.
                        // The same value is written to the card's BaseInfo. Process_RoadTrialInit
                        // later resets it to 100 for the user's cards, and a search resets it to
                        // 100 for the opponent's cards.
                        cardInfo.cardHpRate = (byte)Mathf.RoundToInt(player.m_Ability.Hp / (float)player.m_Ability.GetTotalLifeMax() * 100.0f);
                        cardInfo.cardMpRate = (byte)Mathf.RoundToInt(player.m_Ability.Mana / (float)player.m_Ability.GetTotalManaMax() * 100.0f);
                        deckCard.BaseInfo.road_trial_hp_rate = cardInfo.cardHpRate;
                        deckCard.BaseInfo.road_trial_mp_rate = cardInfo.cardMpRate;
                    }
                } else {
                    // A deck card with no matching battle player gets a local HP and MP rate of 0.
                    // Its entry in the sent list carries only its card seq.
                    if (gameResult != NGameResult.EXIT) {
                        deckCard.BaseInfo.road_trial_hp_rate = 0;
                        deckCard.BaseInfo.road_trial_mp_rate = 0;
                    }
                }
            }
        }
        req.SendPacket.cardStateList = cardStateList;

        List<NetCardStateInfo> matchCardStateList = new List<NetCardStateInfo>();
        // The opponent's side is read the same way: the match info's pvp troop 1, matched by
        // Card_Seq against NEnemyManager's players.
        List<NCardInstance> matchRoadTrialDeck = NRoadTrialInven.sm_Instance.RoadTrialMatchInfo.m_TroopDic.GetDeckCardList(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);
        List<NPlayer> matchDeckPlayer = NEnemyManager.sm_Instance.GetPlayerList();
        for (int i = 0; i < matchRoadTrialDeck.Count; ++i) {
            NCardInstance deckCard = matchRoadTrialDeck[i];
            if (deckCard == null)
                continue;
            NetCardStateInfo cardInfo = new NetCardStateInfo();
            cardInfo.cardSeq = deckCard.Card_Seq;
            matchCardStateList.Add(cardInfo);

            NPlayer player = matchDeckPlayer.Find((NPlayer s) => s.CardInst.Card_Seq == deckCard.Card_Seq);
            if (player != null) {
                if (gameResult != NGameResult.EXIT) {
                    cardInfo.cardHpRate = (byte)Mathf.RoundToInt(player.m_Ability.Hp / (float)player.m_Ability.GetTotalLifeMax() * 100.0f);
                    cardInfo.cardMpRate = (byte)Mathf.RoundToInt(player.m_Ability.Mana / (float)player.m_Ability.GetTotalManaMax() * 100.0f);
                    deckCard.BaseInfo.road_trial_hp_rate = cardInfo.cardHpRate;
                    deckCard.BaseInfo.road_trial_mp_rate = cardInfo.cardMpRate;
                }
            } else {
                if (gameResult != NGameResult.EXIT) {
                    deckCard.BaseInfo.road_trial_hp_rate = 0;
                    deckCard.BaseInfo.road_trial_mp_rate = 0;
                }
            }
        }
        req.SendPacket.matchCardStateList = matchCardStateList;

        req.Send(() => {
            RoadTrialClearGame.Response res = req.RecvPacket;
            // EXIT stops here, so it produces no result data, no state change and no notice.
            if (gameResult == NGameResult.EXIT) {
                return;
            }
            NStageInstance.sm_Instance.ResultGameData.Clear();
            NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);

            // The user's exp before this result is recorded ahead of ProcWaveLevelUp.
            if (NUserInstance.sm_Instance != null)
                NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;

            NStageInstance.sm_Instance.ProcWaveLevelUp();

            if (NRoadTrialInven.sm_Instance != null) {
                // RoadTrialInfo is replaced by the server's copy. The notice below reads
                // stageClearIndex from the response itself.
                NRoadTrialInven.sm_Instance.RoadTrialInfo = res.roadTrialInfo;
            }
            if (NGameManager.sm_GameManager != null) {
                NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
            }

            if (gameResult == NGameResult.CLEAR) {
                int clearRoundNum = res.roadTrialInfo.stageClearIndex;
                NNotice.OpenNotice(string.Format("라운드 {0} 클리어", clearRoundNum));
            }
        });
        yield return null;
    }
    /// <summary>
    /// Skips to skipStageIndex and updates ruby and the top menu. RoadTrialInfo is replaced only
    /// when the response carries one.
    /// </summary>
    public IEnumerator Process_RoadTrialSkip(int skipStageIndex) {
        RoadTrialSkip req = new RoadTrialSkip();
        req.SendPacket.skipStageIndex = (UInt16)skipStageIndex;

        req.Send(() => {
            RoadTrialSkip.Response res = req.RecvPacket;
            if (NUserInstance.sm_Instance) {
                NUserInstance.sm_Instance.Ruby = res.userRuby;
            }
            if (NPanelTopMenu.sm_Instance) {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }
            if (NRoadTrialInven.sm_Instance != null && res.roadTrialInfo != null) {
                NRoadTrialInven.sm_Instance.RoadTrialInfo = res.roadTrialInfo;
            }

            if (NSceneRoadTrialRootGui.sm_Instance)
                NSceneRoadTrialRootGui.sm_Instance.UpdateSceneRootGui();
        });
        yield return null;
    }
    /// <summary>
    /// Claims the road trial reward. RoadTrialInfo is replaced only if a local info already
    /// existed.
    /// </summary>
    public IEnumerator Process_RoadTrialReward() {
        var req = new RoadTrialReward();
        req.Send(() => {
            RoadTrialReward.Response res = req.RecvPacket;
            if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null) {
                NRoadTrialInven.sm_Instance.RoadTrialInfo = res.roadTrialInfo;
            }

            if (NSceneRoadTrialRootGui.sm_Instance)
                NSceneRoadTrialRootGui.sm_Instance.UpdateSceneRootGui();

            NNotice.OpenNotice(NUtil.Localize("Message_RoadTrial_RewardToPost"));
        });
        yield return null;
    }
    /// <summary>
    /// Resets the road trial. The local info is reset field by field instead of being replaced from
    /// the response: the reward flag goes off, the state and stage index go to 0, and initCount
    /// rises by one.
    /// </summary>
    public IEnumerator Process_RoadTrialInit() {
        var req = new RoadTrialInit();
        req.Send(() => {
            RoadTrialInit.Response res = req.RecvPacket;
            NUserInstance.sm_Instance.Ruby = res.userRuby;

            if (NPanelTopMenu.sm_Instance) {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }
            if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null) {
                NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward = false;
                NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialState = 0;
                NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex = 0;
                NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount += 1;
            }
            if (NSceneRoadTrialRootGui.sm_Instance) {
                NSceneRoadTrialRootGui.sm_Instance.UpdateSceneRootGui();
            }


            if (NCardTroopInven.sm_Instance != null) {
                // Every card returned by GetDeckCardList() is restored to a full HP and MP rate of
                // 100.
                List<NCardInstance> list = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
                for (int i = 0; i < list.Count; ++i) {
                    if (list[i] != null && list[i].BaseInfo != null) {
                        list[i].BaseInfo.road_trial_hp_rate = 100;
                        list[i].BaseInfo.road_trial_mp_rate = 100;
                    }
                }
            }
            NNotice.OpenNotice(NUtil.Localize("Message_RoadTrial_Init"));

            NRoadTrialInven.sm_Instance.RoadTrialInit = true;

            // 이전에 클리어했던 기록이 있으면, 관문 정보 보여줌
            if (NRoadTrialInven.sm_Instance != null) {
                // The reset above does not change stageClearMaxIndex, so a previous best above
                // zero opens the gate info for that stage.
                UInt16 recordMaxClearStage = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearMaxIndex;
                if (recordMaxClearStage > 0 && NSceneRoadTrialRootGui.sm_Instance) {
                    NSceneRoadTrialRootGui.sm_Instance.OpenGateInfo(recordMaxClearStage);
                }
            }
        });
        yield return null;
    }

    public IEnumerator Process_RuneChange() {
        var req = new RuneChange();
        req.Send(() => {
        });
        yield return null;
    }

    public IEnumerator Process_RuneEquip() {
        var req = new RuneEquip();
        req.Send(() => {
        });
        yield return null;
    }

    public IEnumerator Process_RuneRoulett() {
        var req = new RuneRoulett();
        req.Send(() => {
        });
        yield return null;
    }
    #endregion

    #region Shop
    /// <summary>
    /// Loads shop products for the current platform's market code, rebuilds the shop inventory,
    /// then refreshes the shop or lobby screens that are open. The Windows editor and player send
    /// the same code as Android, and any other platform sends 3. No screen cover is shown during
    /// the request.
    /// </summary>
    public IEnumerator Process_ShopInfo() {
        byte marketCode = 0;
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            marketCode = 11;
        }
        else if (Application.platform == RuntimePlatform.Android) {
            marketCode = 12;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor ||
                 Application.platform == RuntimePlatform.WindowsPlayer) {
            marketCode = 12;
        }
        else {
            marketCode = 3;
        }

        var req = new WebPacket.ShopProductInfo();
        req.IsScreenCover = false;
        req.SendPacket.market_code = marketCode;
        req.Send(() => {
            WebPacket.ShopProductInfo.Response res = req.RecvPacket;
            // The inventory is marked clean and cleared before the new lists are stored, so
            // products from an earlier response do not remain.
            NShopInven.sm_Instance.DirtyFlag = false;
            NShopInven.sm_Instance.Clear();
            if (NShopInven.sm_Instance != null) {
                NShopInven.sm_Instance.NetCashProductInfoList = res.cash_product_list;
                NShopInven.sm_Instance.NetProductMarkList = res.cash_product_mark_list;
            }
            if (res.shopInfo != null) {
                foreach (NetShopInfo info in res.shopInfo) {
                    NProductInstance data = new NProductInstance(info);
                    if (data.ProductData != null) {
                        // Products are keyed by m_ProductIndex. A later entry with the same index
                        // overwrites an earlier one, and entries without ProductData are dropped.
                        NShopInven.sm_Instance.ProductInstMap[data.ProductData.m_ProductIndex] = data;
                    }
                }
            }
            NUserInstance.sm_Instance.Mileage = res.mileage;

			// Only the open shop scene is refreshed. In the regular shop, the tab for TryShopPage
			// is switched on when the button array exists, the index is inside it and the button
			// is not null; the value is written only when it is off.
			switch (sm_Session.CurrentStage) {
                case NSceneStage.SceneStage_Shop:
                    if (NSceneShopRootGui.m_Instance != null) {
                        int tabPage = NSceneShopRootGui.m_Instance.GetTabPage(NShopInven.sm_Instance.TryShopPage);
                        if (NSceneShopRootGui.m_Instance.m_ShopButtonList != null && tabPage < NSceneShopRootGui.m_Instance.m_ShopButtonList.Length && NSceneShopRootGui.m_Instance.m_ShopButtonList[tabPage] != null) {
                            if (!NSceneShopRootGui.m_Instance.m_ShopButtonList[tabPage].value)
                                NSceneShopRootGui.m_Instance.m_ShopButtonList[tabPage].value = true;
                        }
                        NSceneShopRootGui.m_Instance.UpdateSceneShopRootGui();
                    }
                break;
                case NSceneStage.SceneStage_SummonShop:
                    if (NSceneSummonShopRootGui.m_Instance != null) {
                        NSceneSummonShopRootGui.m_Instance.UpdateSceneShopRootGui();
                    }
                break;
            }

            if (NSceneLobbyRootGui.sm_Instance != null) {
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
                NSceneLobbyRootGui.sm_Instance.UpdateDailyEvent();
            }

            // The lobby package popup runs only while the lobby is the current stage.
            if (sm_Session.CurrentStage == NSceneStage.SceneStage_Lobby) {
                NShopPackageInven.sm_Instance.ProcessPopup_Lobby();
            }
            if (NPackage7DayDlg.sm_Instance != null) {
                NPackage7DayDlg.sm_Instance.UpdateGui();
            }
            if (NPackageDlg.sm_Instance != null) {
                NPackageDlg.sm_Instance.UpdateGui();
            }
            if (NEventDlg.sm_Instance != null) {
                NEventDlg.sm_Instance.UpdateGui();
            }
        });
        yield return null;
    }

    #endregion
}

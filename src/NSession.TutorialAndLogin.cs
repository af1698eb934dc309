/*
 * Applies hero card moves between troop slots and the inventory, then refreshes the deck GUIs, the
 * spawned deck, emotions and notices. It also sends the tutorial, login, account restore,
 * nickname, user find, formation enhance and linked platform requests. Each Process_ coroutine
 * fills a request packet, calls Send with a response callback (login and nickname also pass a
 * second callback for error codes), and then yields once. Results are applied only inside those
 * callbacks, through the shared sm_Instance singletons and NConfigManager settings. Login fills
 * the user, troop, guild, stage and server endpoint state that later requests and screens read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebPacket;

public partial class NSession : MonoBehaviour
{
    #region Action Process

    /// <summary>
    /// Applies a troop change locally. srcCardInst moves to destTroopPos, where 0 means back to the
    /// inventory. destCardInst, the card that held that target, takes srcCardInst's old slot, or
    /// leaves the troop if srcCardInst had no slot. Either card may be null. After the move, every
    /// open deck-related GUI and the spawned deck are rebuilt for toTroopsNo.
    /// </summary>
    void ProcTroopCardChange(NCardInstance srcCardInst, NCardInstance destCardInst,
                             TroopType troopType, NTroopsNo toTroopsNo, int destTroopPos,
                             bool setDeck = true, bool printLog = true)
    {
        var srcTroopPos = (null != srcCardInst) ? srcCardInst.GetDeckSlotPos(troopType, toTroopsNo) : 0;
        // Selects the notice at the switch below: 0 means the card was placed in, 1 means a swap,
        // 2 means the card was taken out to the inventory.
        var troopDirty = 0; // 1:(TroopsNo_None=>NoneTroopsNoÀÌ µÇÀÚ¸¶³ª). 2:(NoneTroopsNo=>TroopsNo_None)

        if (null != srcCardInst)
        {
            if (destTroopPos == 0) // Deck ¿¡¼­ Inven º¯°æ
            {
                troopDirty = 2;
            }
            else
            {
                // A card that already has a slot in the currently selected troop is only changing
                // places, so this counts as a swap rather than a new placement.
                if (srcCardInst.GetDeckSlotPos(troopType, NCardTroopInven.sm_Instance.SelectedTroopsNo) > 0)
                {
                    troopDirty = 1;
                }
            }
        }

        if (null != srcCardInst)
        {
            if (destTroopPos == 0)
            {
                // Going out: the card is withdrawn from the toTroopsNo entry and its troop info
                // for that troop is dropped. If it has no troop info of this type left, TroopJoin
                // adds it back to TroopDic.
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(srcCardInst, toTroopsNo); // °ü¸® list¿¡¼­ »©ÁØ´Ù.
                srcCardInst.BaseInfo.RemoveCardTroopInfo(troopType, toTroopsNo);
                if (null == srcCardInst.BaseInfo.FindCardTroopInfo(troopType))
                {
                    NCardTroopInven.sm_Instance.TroopDic.TroopJoin(srcCardInst);
                }
            }
            else
            {
                // Going in: Withdraw runs before the slot changes and TroopJoin after it, so
                // TroopDic receives the card with its new slot position.
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(srcCardInst, NTroopsNo.TroopsNo_None); // °ü¸® list¿¡¼­ »©ÁØ´Ù.
                srcCardInst.SetDeckSlotPos(troopType, toTroopsNo, (byte)destTroopPos);
                NCardTroopInven.sm_Instance.TroopDic.TroopJoin(srcCardInst);
            }

            if (NHeroDeckInvenGui.sm_Instance)
            {
                NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven(srcCardInst);
            }
        }

        if (null != destCardInst)
        {
            // Mirrors the source card's handling, but keyed on the source's old slot rather than
            // destTroopPos.
            if (srcTroopPos == 0)
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(destCardInst, toTroopsNo); // °ü¸® list¿¡¼­ »©ÁØ´Ù.
                destCardInst.BaseInfo.RemoveCardTroopInfo(troopType, toTroopsNo);
                if (null == destCardInst.BaseInfo.FindCardTroopInfo(troopType))
                {
                    NCardTroopInven.sm_Instance.TroopDic.TroopJoin(destCardInst);
                }
            }
            else
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(destCardInst, NTroopsNo.TroopsNo_None); // °ü¸® list¿¡¼­ »©ÁØ´Ù.
                destCardInst.SetDeckSlotPos(troopType, toTroopsNo, (byte)srcTroopPos);
                NCardTroopInven.sm_Instance.TroopDic.TroopJoin(destCardInst);
            }

            if (NHeroDeckInvenGui.sm_Instance)
            {
                NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven(destCardInst);
            }
        }

        // Runs after both cards hold their final slots, so the rebuilt lists show the finished
        // swap.
        if (NHeroDeckInfoGui.sm_Instance)
        {
            NHeroDeckInfoGui.sm_Instance.ClearTroopInGuiList();
            NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui(toTroopsNo);
        }

        ////Invade Gui
        if (NSceneInvadeRootGui.sm_Instance)
        {
            NSceneInvadeRootGui.sm_Instance.ClearTroopInGuiList();
            NSceneInvadeRootGui.sm_Instance.SetDeckInfoGui(toTroopsNo);
        }

        // DirectDetail and the HeroDetail session action are switched off only while
        // SetSpawnDeckList runs, then put back, so the rebuild runs without them and later code
        // sees them unchanged.
        if (setDeck && NHeroManager.sm_Instance)
        {
            // Lobby¿¡¼­ Ä«µå Detail¿¡ ¼Õ´ë±â¸¦ Ã¤, »õ·Î ¹èÄ¡µÈ Ä«µå¸¦ ¾ø¾Ö´Â °æ¿ì
            bool RestoreDirectDetail = false;
            if ((null != NRtHeroManager.sm_RtInstance) && (NRtHeroManager.sm_RtInstance.DirectDetail))
            {
                NRtHeroManager.sm_RtInstance.DirectDetail = false;
                RestoreDirectDetail = true;
            }

            // SetSpawnDeckList¿Í SpawnDeck¿¡¼­ SessionAction_HeroDetail¿¡ ÀÇÇØ »õ·Î Ä«µå°¡ ¶ß°í ½¶³×ÀÏ º¯°æ µÇ¾î¹ö¸².
            // ½¶³×ÀÏÀÌ ¹Ù²ï ÀÌÈÄ °ü·Ã ApiÇÔ¼ö »ç¿ë¿¡¼­ SessionAction_HeroDetail¿Í ±âÅ¸ »óÅÂ·Î ¹Ù²È´Ù.
            bool RestoreSessionAction_HeroDetail = false;
            if ((null != sm_Session) && (sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail))
            {
                sm_Session.SessionAction = NSessionAction.SessionAction_None;
                RestoreSessionAction_HeroDetail = true;
            }

            // The spawn troop number is cleared to None before SetSpawnDeckList rebuilds the
            // spawned players for toTroopsNo.
            NHeroManager.sm_Instance.m_SpawnTroopsNo = NTroopsNo.TroopsNo_None; // ¸®·Îµù Ã¼Å©
            NHeroManager.sm_Instance.SetSpawnDeckList(toTroopsNo, 0); // ¸®·Îµù

            if (RestoreSessionAction_HeroDetail && (null != sm_Session))
            {
                sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
            }

            if (RestoreDirectDetail && (null != NRtHeroManager.sm_RtInstance))
            {
                // The direct-detail camera is set again before the flag is restored, because the
                // deck rebuild ran with it off.
                NRtHeroManager.sm_RtInstance.SetCameraForDirectDetail();
                NRtHeroManager.sm_RtInstance.DirectDetail = true;
            }

            // When a card went back to the inventory, the direct-detail camera is set even if
            // DirectDetail was not on.
            if ((destTroopPos == 0) && (null != NRtHeroManager.sm_RtInstance))
            {
                NRtHeroManager.sm_RtInstance.SetCameraForDirectDetail();
            }
        }

        NPlayer player = null;
        if (null != NRtHeroManager.sm_RtInstance)
        {
            player = NRtHeroManager.sm_RtInstance.PlayerDetail;
            NRtHeroManager.sm_RtInstance.SetActivePlayerSelectGui(true);
        }

        // Only for a placement: the spawned player whose card has the moved card's Card_Seq is
        // found. Every other spawned player that holds a card then plays the PartnerIn emotion
        // toward it. Nothing plays if no player matches or no partner exists.
        if ((destTroopPos > 0) && (null != NCardEmotionManager.sm_Instance) &&
             (null != NHeroManager.sm_Instance))
        {
            NPlayer[] playerList = NHeroManager.sm_Instance.m_PlayerList;
            if (null != playerList)
            {
                NPlayer selectedPlayer = null;
                for (int i = 0; i < playerList.Length; ++i)
                {
                    if ((null != playerList[i])
                        && (null != playerList[i].CardInst)
                        && (playerList[i].CardInst.Card_Seq == srcCardInst.Card_Seq))
                    {
                        selectedPlayer = playerList[i];
                        break;
                    }
                }

                List<NPlayer> partnerList = new List<NPlayer>();
                if (selectedPlayer)
                {
                    for (int i = 0; i < playerList.Length; ++i)
                    {
                        NPlayer iPlayer = playerList[i];
                        if ((null != iPlayer)
                           && (null != iPlayer.CardInst)
                            && (iPlayer != selectedPlayer))
                        {
                            partnerList.Add(iPlayer);
                        }
                    }
                }

                if ((partnerList.Count > 0) && (null != selectedPlayer)) {
                    NCardEmotionManager.sm_Instance.FeelEmotion(partnerList.ToArray(), NEmotion.PartnerIn, true, selectedPlayer, true);
                }
            }
        }

        // The detail player is rebuilt with the moved card before the detail GUI is initialised
        // with both.
        if (NHeroDetailInfoGui.sm_Instance)
        {
            if (null != player)
            {
                player.BuildPlayerNoModel(srcCardInst);
            }
            NHeroDetailInfoGui.sm_Instance.Init(srcCardInst, player);
        }

        // Notices appear only when the hero root GUI exists and printLog is set. A card taken out
        // also switches that GUI to Deck detail mode, whatever printLog is.
        switch (troopDirty)
        {
            case 0:
                if (NSceneHeroRootGui.sm_Instance && printLog)
                {
                    NNotice.OpenNotice(NUtil.Localize("Message_Troop_In"));
                }
                break;

            case 1:
                if (NSceneHeroRootGui.sm_Instance && printLog)
                {
                    NNotice.OpenNotice(NUtil.Localize("Message_Troop_Swap"));
                }
                break;

            case 2:
                if (NSceneHeroRootGui.sm_Instance && printLog)
                {
                    NNotice.OpenNotice(NUtil.Localize("Message_Troop_Out"));
                }

                if (NSceneHeroRootGui.sm_Instance)
                {
                    NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck, true, false);
                }
                break;
        }

        if (NAchieveInven.sm_Instance != null)
        {
            NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
        }


        if (NUserInstance.sm_Instance != null && NAchieveInven.sm_Instance != null)
        {
            var achieve_info = NAchieveInven.sm_Instance.FindAchieveInstances(80001);
            if (achieve_info.Step > 0)
            {
                NUserInstance.sm_Instance.Account1stDone(NAccount1st.TroopChange);
            }
        }
    }

    /// <summary>
    /// Returns the selected troop, with TroopsNo_1 when no troop is selected.
    /// </summary>
    public NTroopsNo GetTroopNum(TroopType type)
    {
        NTroopsNo card_troop_num = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        if (card_troop_num == NTroopsNo.TroopsNo_None) {
            card_troop_num = NTroopsNo.TroopsNo_1;
        }
        return card_troop_num;
    }

    #endregion

    #region Web_Packet: Tutorial
    /// <summary>
    /// Stores the server's tutorial list on the user. If a lobby manager exists, the lobby is
    /// re-initialised. Otherwise the user instance runs ProcessTutorial directly.
    /// </summary>
    public IEnumerator Process_TutorialList()
    {
        TutorialList sender = new TutorialList();

        sender.Send(() =>
        {
            if (null != NUserInstance.sm_Instance)
            {
                NUserInstance.sm_Instance.m_Tutolist = sender.RecvPacket.tutolist;
            }

            if (NRtLobbyManager.sm_RtInstance)
            {
                NRtLobbyManager.sm_RtInstance.InitLobby();
            }
            else
            {
                if (NUserInstance.sm_Instance)
                {
                    NUserInstance.sm_Instance.ProcessTutorial();
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// For tutorial 1, the start analytics events go out only once, because the persistent config
    /// flag is set right after them.
    /// </summary>
    public IEnumerator Process_TutorialStart(int tutorialIndex)
    {
        TutorialStart sender = new TutorialStart();
        sender.SendPacket.TutorialIndex = tutorialIndex;

        if (tutorialIndex == 1)
        {
            if (!NConfigManager.AdBrix_TutorialStart)
            {
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialStart");
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("TutorialStart");
                NConfigManager.AdBrix_TutorialStart = true;
            }
        }

        // The game key saved here is the one Process_TutorialClear sends back. TutorialStart is
        // OR-ed into the state, so any bits already set are kept.
        sender.Send(() =>
        {
            if (NTutorialManagerGui.sm_Instance)
            {
                NTutorialManagerGui.sm_Instance.m_TutoGameKey = sender.RecvPacket.game_key;
            }

            if (null != NUserInstance.sm_Instance)
            {
                NetTutorialInfo tuto_info = NUserInstance.sm_Instance.GetTutorialInfo(tutorialIndex);
                if (null != tuto_info)
                {
                    tuto_info.TutorialState |= NTutorialState.TutorialStart;
                }
            }
        });
        yield return null;
    }

    /// <summary>
    /// The end analytics events fire only when adventure stage depth is at least 3 and the cleared
    /// tutorial is the forced one. The config flag then keeps them from firing again.
    /// NUserInstance.sm_Instance and NTutorialManagerGui.sm_Instance are read here without checks,
    /// so both must exist when this is called.
    /// </summary>
    public IEnumerator Process_TutorialClear(int clear_tutorial)
    {
        TutorialClear sender = new TutorialClear();
        sender.SendPacket.clearTutorialIndex = clear_tutorial;

        if (NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure) >= 3)
        {
            if (clear_tutorial == NUserInstance.sm_Instance.GetForceTutorial())
            {
                /////Adbrix ÆÄÆ®³Ê Àü´Þ
                if (!NConfigManager.AdBrix_TutorialEnd)
                {
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("TutorialEnd");
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("TutorialEnd");
                    try
                    {
                        FirebaseAnalytics.LogEvent("tutorial_complete");
                    }
                    catch (System.Exception)
                    {
                        UnityEngine.Debug.LogError("FirebaseAnalytics. tutorial_complete");
                    }

                    NConfigManager.AdBrix_TutorialEnd = true;
                }
            }
        }

        // Reuses the game key stored by the TutorialStart response, together with the play time
        // measured by the tutorial GUI.
        sender.SendPacket.result.gameKey = NTutorialManagerGui.sm_Instance.m_TutoGameKey;
        sender.SendPacket.result.playTime = NTutorialManagerGui.sm_Instance.GetTutoPlayTime();

        // The clear bit is set before the request is sent, not in the response callback.
        NetTutorialInfo tuto_info = NUserInstance.sm_Instance.GetTutorialInfo(clear_tutorial);
        if (null != tuto_info)
        {
            tuto_info.TutorialState |= NTutorialState.TutorialClear;
        }

        sender.Send(() =>
        {
            var result = sender.RecvPacket;
            if (null != NStageInstance.sm_Instance)
            {
                // Result data is cleared and replaced by the server's game result, and its rewards
                // are applied to the user before the reward dialog is notified.
                NStageInstance.sm_Instance.ResultGameData.Clear();
                NStageInstance.sm_Instance.ResultGameData.baseInfo = result.game_result;
                NUserInstance.ApplyRewardDatas(result.game_result.reward_data_list.ToArray());
            }

            if (NTutoRewardDlg.sm_Instance)
            {
                NTutoRewardDlg.sm_Instance.OnRecvTutorialClear();
            }

            if (null != NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }
        });
        yield return null;
    }

    public IEnumerator Process_TutorialSkip(List<uint> skip_tuto_list)
    {
        TutorialSkip sender = new TutorialSkip();
        sender.SendPacket.skip_tuto_list = skip_tuto_list;

        // Each skipped tutorial's state is set to exactly Start and Clear, replacing any other
        // bits. The tutorial GUI is then finished and ProcessTutorial runs again to pick the next
        // step.
        sender.Send(() =>
        {
            for (int i = 0; i < skip_tuto_list.Count; ++i)
            {
                NetTutorialInfo tuto_info = null;
                if (null != NUserInstance.sm_Instance)
                {
                    tuto_info = NUserInstance.sm_Instance.GetTutorialInfo((int)skip_tuto_list[i]);
                }

                if (null != tuto_info)
                {
                    tuto_info.TutorialState = NTutorialState.TutorialStart | NTutorialState.TutorialClear;
                }
            }

            if (null != NTutorialManagerGui.sm_Instance)
            {
                NTutorialManagerGui.sm_Instance.FinishTutorial(true);
            }

            if (NUserInstance.sm_Instance)
            {
                NUserInstance.sm_Instance.ProcessTutorial();
            }
            NNotice.OpenNotice(NUtil.Localize("TUTO_SKIP"));
        });
        yield return null;
    }
#endregion
    #region Web_Packet: UserLogin
    /// <summary>
    /// A user flagged by the anti-cheat manager gets a notice, and the coroutine ends without
    /// sending anything.
    /// </summary>
    public IEnumerator Process_UserLogin(string socialID, Action UiProcessHandler = null)
    {
        if (NAntiCheaterManager.sm_Instance != null && NAntiCheaterManager.sm_Instance.IsHackUser()) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                NUtil.Localize("Hack_Found"),
                null, "");
            yield break;
        }
        UserLogin sender = new UserLogin();
        sender.SendPacket.social_id = socialID;
        sender.SendPacket.client_version = NConstantsCS.ClientVersion.CLIENT_VERSION;
        // The last deck the client used is sent as a byte and also marks the troop dirty later in
        // the response.
        sender.SendPacket.last_troop_num = Convert.ToByte(NConfigManager.LastDeck);

        if (!string.IsNullOrEmpty(NNotification.DeviceToken))
        {
            Debug.Log("Process_UserLogin DeviceToken = " + NNotification.DeviceToken);
            sender.SendPacket.push_token = NNotification.DeviceToken;
        }
        else
            Debug.Log("Process_UserLogin DeviceToken = null");

        NetPlatformAuthInfo pInfo = NPlatformLoginManager.GetPlatformAuthInfo();
        sender.SendPacket.platformAuth = pInfo;
        sender.SendPacket.country_type = NApplication.GetCountryCode();
        sender.SendPacket.language_code = NApplication.GetLanguageCode();
        sender.SendPacket.market_type = NApplication.GetMarketType();
        sender.SendPacket.join_path = JoinPathCode.Normal;
        sender.SendPacket.phone_number = NPermissionInterface.Instance.getLine1Number();
        sender.SendPacket.adid = NPermissionInterface.Instance.getAdvertisingId();
        sender.SendPacket.email = string.Empty;

        sender.Send(() =>
        {
            WebPacket.UserLogin.Response result = sender.RecvPacket;

            // The session key is split on ':' and its first part is stored as LastSessionKey and
            // converted to an id. For example, "12:xyz" stores "12". If the id comes out 0, an
            // error box opens and the rest of the login is skipped.
            SessoinKey = result.session_key;
            int id = 0;
            string[] request = SessoinKey.Split(':');
            if (0 < request.Length)
            {
                NConfigManager.LastSessionKey = request[0];
                id = NEncoder.StrToInt32(NConfigManager.LastSessionKey);
            }
            if (0 == id)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_DB_RS_NULL"), null, "");
                return;
            }

            // Maps the server push setting onto two 0/1 flags, day and night. A code not listed
            // here leaves both flags unchanged.
            switch (result.push_alram)
            {
                case PushRecvCode.Refuse:
                    NConfigManager.pushDay = 0;
                    NConfigManager.pushNight = 0;
                    break;
                case PushRecvCode.OnlyNight:
                    NConfigManager.pushDay = 0;
                    NConfigManager.pushNight = 1;
                    break;
                case PushRecvCode.OnlyDay:
                    NConfigManager.pushDay = 1;
                    NConfigManager.pushNight = 0;
                    break;
                case PushRecvCode.Allow:
                    NConfigManager.pushDay = 1;
                    NConfigManager.pushNight = 1;
                    break;
            }

            NConfigManager.IsUserLogined = true;

            Debug.LogFormat("Process_UserLogin - PlatformType={0}", NPlatformLoginManager.PlatformType.ToString());
            NConfigManager.LoginPlatformCode = (int)NPlatformLoginManager.PlatformType;

            NUserInstance.sm_Instance.m_UserType = result.user_type;
            NUserInstance.sm_Instance.BaseInfo = NUserInfo.ConverToNUserInfo(result.user_info);
            NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Adventure, (int)result.user_info.highest_clear_advstage_index, check_clear: true);
            NUserInstance.sm_Instance.LastStageIdx = (int)result.user_info.highest_clear_advstage_index;
            NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Story, (int)result.user_info.highest_clear_story_index, check_clear: true);
            NGuildInven.sm_Instance.GuildSeq = Convert.ToUInt64(result.guild_seq);
            NGuildInven.sm_Instance.GuildGrade = (NGuildGrade)result.guild_grade;
            NUserInstance.sm_Instance.BuildAttendenceInstance(result.attendInfoList);//Ãâ¼®
            NUserInstance.sm_Instance.m_Invade_history = result.invade_history;

            NStageInstance.sm_Instance.BaseInfo = result.stage_info;///¹«Çï
            NUserInstance.sm_Instance.StartWealthSync();

            //ÀÚµ¿ÃæÀüÇÚµå ÃÊ±âÈ­ Ã³¸®
            WealthInfo Crystal = NUserInstance.sm_Instance.GetWealthInfo(WealthType.Crystal);
            if(null != Crystal)
            {
                Crystal.SetAutoChargeMaxCount(NUserInstance.sm_Instance.CrystalAutoChargeCount);
            }

            if (NAchieveInven.sm_Instance != null)
            {
                NAchieveInven.sm_Instance.NewAchievementFromServer = result.haveCompletedAchievement;
                NAchieveInven.sm_Instance.NewAchievementSchoolFromServer = result.haveCompletedAchievementSchool;
            }

            if (NUserInstance.sm_Instance != null)
            {
                NUserInstance.sm_Instance.LastRaid = result.raid_seq;
                NUserInstance.sm_Instance.ShowRaid = false;
            }

            // The troop layout is applied first, then the cards are placed into TroopDic, and then
            // the last deck is marked dirty.
            NCardTroopInven.sm_Instance.Organized(result.troops_info);
            NCardTroopInven.sm_Instance.TroopDic.PlacementCard(result.card_list);
            NCardTroopInven.sm_Instance.SetDirty(TroopType.Troop_Base, (NTroopsNo)NConfigManager.LastDeck);
             
            // The server time must be set before GetServerTimeNow is read for the login time and
            // the anti-cheat call.
            SetServerTime(result.user_info.server_time);
            NUserInstance.sm_Instance.LastLoginTime = GetServerTimeNow();
            NGuildInven.sm_Instance.LastRepairTime = result.user_info.castle_repair_time;
            NGuildInven.sm_Instance.LastEngineerSendTime = result.user_info.engineer_send_time;

            // The master card is looked up among the placed cards first. If it isn't there, it is
            // placed on its own and looked up again.
            if (null != result.master_card)
            {
                NUserInstance.sm_Instance.MasterCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(result.master_card.card_seq);
                if (null == NUserInstance.sm_Instance.MasterCardInst)
                {
                    NCardTroopInven.sm_Instance.TroopDic.PlacementCard(result.master_card);
                    NUserInstance.sm_Instance.MasterCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(result.master_card.card_seq);
                }
            }

            if (null != result.troops_info)
            {
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_32, result.troops_info.fmt_32_level);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_23, result.troops_info.fmt_23_level);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_41, result.troops_info.fmt_41_level);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_14, result.troops_info.fmt_14_level);
            }

            // An empty nickname sends the user to nickname registration. Otherwise the user enters
            // the lobby.
            if (string.IsNullOrEmpty(NUserInstance.sm_Instance.BaseInfo.nick_name))
            {
                if (NTitleManager.sm_Instance)
                {
                    NTitleManager.sm_Instance.ChangeEnterRegist();
                }
            }
            else
            {
				if (NTitleManager.sm_Instance)
                {
                    NTitleManager.sm_Instance.EnterLobby();
                }
            }

            if (false == string.IsNullOrEmpty(result.tradeUrl))
            {
                SetTradeServerUrl(result.tradeUrl);
            }

            if (false == string.IsNullOrEmpty(result.guildUrl))
            {
                SetGuildServerUrl(result.guildUrl);
            }

            // Picks one chat server at random. Random.Range with int bounds excludes the maximum,
            // so with 3 servers the index is 0, 1 or 2, and the check below always holds.
            this.m_CommunityServerList.Clear();
            this.m_CommunityServerList.AddRange(result.chatServer);
            if (0 < m_CommunityServerList.Count)
            {
                int rand = UnityEngine.Random.Range(0, m_CommunityServerList.Count);
                if (rand < m_CommunityServerList.Count)
                {
                    this.m_ConnectServerIndex = rand;
                    this.CommunityServerIP = this.m_CommunityServerList[rand];
                    this.CommunityServerPort = (ushort)result.chatServerPort;
                }
            }

            this.m_ChatGuildServerList.Clear();
            this.m_ChatGuildServerList.AddRange(result.chatGuildServer);
            // The guild chat server is chosen by GuildSeq modulo the list size, so one guild
            // always maps to the same server. Example: GuildSeq 10 with 3 servers gives index 1.
            // The port is stored even when no guild server was chosen.
            if (0 < m_ChatGuildServerList.Count && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild == true)
            {
                int iPos = (int)NGuildInven.sm_Instance.GuildSeq % m_ChatGuildServerList.Count;
                if (iPos < m_ChatGuildServerList.Count)
                {
                    this.ChatGuildServerIP = this.m_ChatGuildServerList[iPos];
                }
            }
            this.GuildServerPort = (ushort)result.chatGuildServerPort;

            if (NAntiCheaterManager.sm_Instance)
            {
                NAntiCheaterManager.sm_Instance.OnUserLogin(GetServerTimeNow());
            }

            try
            {
                FirebaseAnalytics.LogEvent("login");
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("FirebaseAnalytics. login");
            }
        }, () =>
        {
            // Error callback: only a left account is handled. It offers a yes/no box whose confirm
            // calls SendAccountRestore by name.
            WebPacket.UserLogin.Response result = sender.RecvPacket;

            if (WebResultCode.SUCCESS != result.ret_code)
            {
                switch (result.ret_code)
                {
                    case WebResultCode.ERROR_LEAVE_ACCOUNT:
                        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Member_Leave_Retraction"), new NEventDelegate(this, "SendAccountRestore"));
                        break;
                }
            }
        });
        yield return null;
    }

    /// <summary>
    /// Restores a left account using the stored user GUID and platform auth. The OK box then calls
    /// UserLogin on the platform login manager.
    /// </summary>
    public IEnumerator Process_AccountRestore()
    {
        AccountRestore sender = new AccountRestore();
        sender.SendPacket.social_id = NConfigManager.UserGuid;
        sender.SendPacket.platformAuth = NPlatformLoginManager.GetPlatformAuthInfo();
        sender.Send(() =>
        {
            WebPacket.AccountRestore.Response result = sender.RecvPacket;

            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Member_Leave_Retraction_OK"), NPlatformLoginManager.sm_Instance, "UserLogin");
        });

        yield return null;
    }

    /// <summary>
    /// Forwards to the title GUI's nickname login handler with argument 0.
    /// </summary>
    public void SendUserLogin()
    {
        if (null != NSceneTitleRootGui.sm_Instance)
        {
            NSceneTitleRootGui.sm_Instance.OnClick_LoginNickname(0);
        }
    }

    /// <summary>
    /// Called by name from the left-account yes/no box. It runs the platform manager's
    /// AccountRestore and then its UserLogin.
    /// </summary>
    public void SendAccountRestore()
    {
        NPlatformLoginManager.sm_Instance.AccountRestore();
        NPlatformLoginManager.sm_Instance.UserLogin();
    }
    #endregion

    #region Web_Packet: UserNickRegist
    public IEnumerator Process_UserNickRegist(string nickName)
    {
        UserNickRegist sender = new UserNickRegist();
        sender.SendPacket.nick_name = nickName;
        sender.Send(() =>
        {
            // The nickname comes from the request argument, not the response. An empty value sends
            // the user back to the title stage.
            NUserInstance.sm_Instance.BaseInfo.nick_name = nickName;

            if (string.IsNullOrEmpty(NUserInstance.sm_Instance.BaseInfo.nick_name))
            {
                NManagerBase.ChangeStage(NSceneStage.SceneStage_Title);
            }
            else
            {
                NRegistManager.sm_Instance.EnterLobby();

                // The nickname analytics events go out only once, guarded by the persistent config
                // flag.
                if (!NConfigManager.AdBrix_NickName)
                {
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("Nickname");
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("Nickname");
                    try
                    {
                        FirebaseAnalytics.LogEvent("nickname");
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("FirebaseAnalytics. nickname");
                    }
                    NConfigManager.AdBrix_NickName = true;
                }
                if (NNoticeBoardInven.sm_Instance != null)
                {
                    NNoticeBoardInven.sm_Instance.QueryEventAchievement(NEventAchieveDetailType.NICKNAME);
                }
            }
        }, () =>
        {
            WebPacket.UserNickRegist.Response result = sender.RecvPacket;

            if (WebResultCode.SUCCESS != result.ret_code)
            {
                // The error code passes through WebResultCodeHandler.Execute first, and only the
                // slang result opens a message.
                WebResultCode eRet = WebResultCodeHandler.Execute(result.ret_code);
                Debug.Log(eRet.ToString());
                switch (eRet)
                {
                    case WebResultCode.ERROR_NICK_IS_SLANG:
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_NICK_IS_SLANG"), null, "");
                        break;
                }
            }
        });
        yield return null;
    }

    public IEnumerator Process_UserFind(string nick_name)
    {
        UserFind sender = new UserFind();
        sender.SendPacket.nick_name = nick_name;
        sender.SendPacket.platform_type = NPlatformLoginManager.PlatformType;
        // An empty user_id means no match, which shows a notice. A found user is logged in with
        // that id through the session coroutine.
        sender.Send(() =>
        {
            if (string.IsNullOrEmpty(sender.RecvPacket.user_id))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistNickName"), null, "");
            }
            else
            {
                Debug.Log("Process_UserFind");
                sm_Session.StartCoroutine(sm_Session.Process_UserLogin(sender.RecvPacket.user_id));
            }
        });


        yield return null;
    }
    #endregion

    #region Web_Packet: CampType
    /// <summary>
    /// Formation level and gold come from the response. Every open panel that shows formation
    /// levels or gold is then refreshed.
    /// </summary>
    public IEnumerator Process_CampTypeEnhance(NFormationType campType, uint enhanceCount)
    {
        FormationEnhance sender = new FormationEnhance();
        sender.SendPacket.formationType = campType;
        sender.SendPacket.EnhanceCount = enhanceCount;

        sender.Send(() =>
        {
            FormationEnhance.Response result = sender.RecvPacket;

            NUserInstance.sm_Instance.SetCampTypeLevel(campType, Convert.ToUInt16(sender.RecvPacket.formationEnhanceLevel));
            uint before_gold = Convert.ToUInt32(result.afterGold);

            NUserInstance.sm_Instance.Gold = Convert.ToUInt32(result.afterGold);
            if (NPanelTopMenu.sm_Instance != null)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NPanelHeroCamp.sm_Instance != null)
            {
                NPanelHeroCamp.sm_Instance.UpdateForcus();
            }

            if (NSceneHeroRootGui.sm_Instance != null)
            {
                NSceneHeroRootGui.sm_Instance.UpdateCampType();
            }
            // The hero root GUI gets the extra refresh only when it is the V3 subtype, because the
            // as cast yields null for other types.
            var v3root = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
            if (v3root != null)
            {
                v3root.UpdateGui();
            }

            if (NStartChallengeDlg.sm_Instance != null)
            {
                NStartChallengeDlg.sm_Instance.UpdateGui(campType);
            }

            if (NPanelGameReadyGui.sm_Instance)
            {
                NPanelGameReadyGui.sm_Instance.UpdateGui(campType);
            }

            // The notice shows the camp's name and its new enhance level.
            string strBuff = string.Format(NUtil.Localize("Message_Hero_FormationEnhance"), NConstants.GetCampName(campType), sender.RecvPacket.formationEnhanceLevel);
            NNotice.OpenNotice(strBuff);

        });
        yield return null;
    }
    #endregion

    #region Web_Packet: GetLinkedPlatform

    /// <summary>
    /// Passes the server's list of linked platforms to the option GUI, if it is open.
    /// </summary>
    public IEnumerator Process_GetLinkedPlatform()
    {
        GetLinkedPlatform sender = new GetLinkedPlatform();

        sender.Send(() =>
        {
            GetLinkedPlatform.Response result = sender.RecvPacket;
            if (NGameOptionGui.sm_Instance != null)
            {

                NGameOptionGui.sm_Instance.RecvLeveGame(result.platformList);
            }
        });

        yield return null;
    }
    #endregion

}

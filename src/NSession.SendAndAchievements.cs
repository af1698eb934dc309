/*
 * Runs the session's outgoing web requests and reacts to their results. CoSend queues send
 * operations in the shared static list m_SendOpers, and UpdateCoSend advances them one at a time.
 * Server error codes arrive at OnNotify_SendPacketError, which shows a message box and hands it
 * this object plus a method name (GotoTitle, UpdateGuildMyInfo, ToLobbyInGameError and others) for
 * the follow-up. UpdateHeartBeat sends a periodic heartbeat only while SessoinKey is non-empty, so
 * clearing the key on expiry stops it. Each Process_ coroutine builds one WebPacket request, calls
 * Send with success and failure callbacks, and does its inventory and GUI updates inside those
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class NSession : MonoBehaviour
{
    #region SendOper

    /// <summary>
    /// Adds an operation to the static m_SendOpers queue. It is static, so m_SendOpers is static
    /// too, and every caller shares one queue. Requests made before a session exists are dropped
    /// silently.
    /// </summary>
    public static void CoSend(CoSendOperation oper)
    {
        if (sm_Session == null)
        {
            return;
        }

        if (oper == null)
        {
            Debug.LogError("oper is null");
            return;
        }

        // Operations are unique by Seq (ordinal string compare). A second operation with a Seq
        // already in the queue is logged and discarded, not merged, so the first one keeps
        // running.
        if (m_SendOpers.Find(s =>
                {
                    return string.Equals(s.Seq, oper.Seq);
                }) != null)
        {
            Debug.LogWarning(string.Format("Exist Send Oper List - {0}", oper.Seq));
            return;
        }
        else
        {
            m_SendOpers.Add(oper);
        }
    }

    /// <summary>
    /// Advances only the head of the queue each call, so operations run strictly in order. For
    /// example, with [A, B], if A.Update returns false, B is not touched this call; once A finishes
    /// and is removed, B becomes the head on a later call.
    /// </summary>
    public void UpdateCoSend()
    {
        if (m_SendOpers.Count <= 0)
            return;

        int idx = -1;
        // Finds the first non-null entry, updates it and stops there. Null entries are skipped,
        // never updated and never removed by this method.
        for (int i = 0; i < m_SendOpers.Count; i++)
        {
            if (m_SendOpers[i] == null)
                continue;

            if (m_SendOpers[i].Update() == true)
            {
                // idx is set only when Update reports true; otherwise it stays -1 and nothing is
                // removed this call.
                idx = i;
            }

            break;
        }

        if (idx < 0)
            return;

        // This loop runs its body exactly once, because every path reaches the break. The bounds
        // check guards the case where the list has become shorter than idx during Update.
        for (; ; ) // ?条件의 컬렉션 삭제
        {
            if (idx < m_SendOpers.Count)
            {
                if (m_SendOpers[idx] == null)
                    break;
                // A head that reported true in Update still stays queued unless it is
                // force-removed or done. It is then updated again on the next call.
                if (m_SendOpers[idx].IsForceRemove() || m_SendOpers[idx].IsDone())
                {
                    m_SendOpers.RemoveAt(idx);
                }
            }
            break;
        }
    }

    #endregion

    #region OnNotify
    /// <summary>
    /// Maps a server result code to a user-facing reaction. Most cases show a localized message and
    /// name a method on this object or on NApplication for the box to use; the default case shows
    /// the raw server text err.
    /// </summary>
    public void OnNotify_SendPacketError(WebResultCode resultCode, string err)
	{
        switch (resultCode)
        {
            case WebResultCode.ERROR_PVP_START_SEASON_JOIN:
                if (NChallengeInven.sm_Instance != null)
                {
                    // A failed season join resets the local join flag and clears the PvpRegist
                    // dirty flag, so the inventory no longer treats registration as pending.
                    NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonJoin = false;
                    NChallengeInven.sm_Instance.ClearDirtyFlag(NChallengeInven.NChallengeFlag.PvpRegist);
                }
                break;
            case WebResultCode.ERROR_SESSION_KEY_FAIL:
                // This relies on the declaration order of NSceneStage. Past the logo stage, the
                // box is wired to GotoTitle on this session; at or before it, to ApplicationQuit
                // on NApplication.
                if (m_SceneStage > NSceneStage.SceneStage_Logo)
                {
					NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"), NUtil.Localize ("ERROR_SESSION_KEY_FAIL"), this, "GotoTitle");
                }
                else
                {
					NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"), NUtil.Localize ("ERROR_SESSION_KEY_FAIL"), NApplication.sm_Instance, "ApplicationQuit");
                }
                break;

            case WebResultCode.ERROR_SESSION_KEY_FAIL2:
                if (m_SceneStage > NSceneStage.SceneStage_Logo)
                {
					NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"), NUtil.Localize ("ERROR_SESSION_KEY_FAIL2"), this, "GotoTitle");
                }
                else
                {
					NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"), NUtil.Localize ("ERROR_SESSION_KEY_FAIL2"), NApplication.sm_Instance, "ApplicationQuit");
				}
				break;

            // These four codes are handled here with no message at all.
            case WebResultCode.ERROR_LEAVE_ACCOUNT:
            case WebResultCode.ERROR_ACCOUNT_LINK_ALREADY_OTHER:
                break;
            case WebResultCode.ERROR_SHOP_CONSUME_PRODUCT:
            case WebResultCode.ERROR_SHOP_OVERLAP_RECEIPT:
                break;
            case WebResultCode.ERROR_NOT_ENOUGH_ITEM_INVENTORY:
            case WebResultCode.ERROR_NOT_ENOUGH_CARD_INVENTORY:
                // Inventory-full errors show the server's own err text instead of a localized key.
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), err, null, string.Empty);
                break;
            case WebResultCode.PacketBuildException:
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Failed_Req_Packet"), null, string.Empty); //PacketBuildException
                break;
            case WebResultCode.ERROR_SESSION_KEY_EXPIRE:
                // Emptying SessoinKey makes UpdateHeartBeat return early, so no further heartbeats
                // are sent after expiry. m_bSessionKeyExpire records the cause.
                SessoinKey = string.Empty;
                m_bSessionKeyExpire = true;
				NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"), NUtil.Localize ("ERROR_SESSION_KEY_EXPIRE"), this, "GotoTitle");
                break;

            // Four guild create/join conflicts share one message, then refresh the player's guild
            // info through UpdateGuildMyInfo.
            case WebResultCode.ERROR_GUILD_CREATE_GUILD_SEQ:
            case WebResultCode.ERROR_GUILD_CREATE_ALREADY_GUILD:
            case WebResultCode.ERROR_GUILD_JOIN_PUBLIC_GUILD_SEQ_NOT_ZERO:
            case WebResultCode.ERROR_GUILD_JOIN_REQ_ALREADY_GUILD_SEQ:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_JOIN_REQ_ALREADY_GUILD_SEQ"), this, "UpdateGuildMyInfo");
                break;

            case WebResultCode.ERROR_GUILD_SEQ:
			case WebResultCode.ERROR_GUILD_INFO_EDIT_GUILD_SEQ:
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_SEQ"), this, "UpdateGuildMyInfo");
                break;
            case WebResultCode.ERROR_GUILD_CREATE_DUPLICATE_GUILD_NAME:
                NNotice.OpenNotice(NUtil.Localize("ERROR_GUILD_CREATE_DUPLICATE_GUILD_NAME"));
                break;
            case WebResultCode.ERROR_PLATFORM_ACCESS_TOKEN:
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_PLATFORM_ACCESS_TOKEN"), null, string.Empty);
                // The platform token error wipes the platform login state and refreshes the title
                // screen's login button, so the player can log in again.
                if (NPlatformLoginManager.sm_Instance != null)
                {
                    NPlatformLoginManager.sm_Instance.Clear();
                }
                if(NSceneTitleRootGui.sm_Instance != null)
                {
                    NSceneTitleRootGui.sm_Instance.UpdateAuthLoginBtn();
                }
                break;
			case WebResultCode.ERROR_GUILD_WAR_GAME_STATE:
				// This does not show a message; it restarts the guild war info request to pull the
				// current state.
				if (sm_Session) {
					sm_Session.StartCoroutine (sm_Session.Process_GuildWarInfo ());
				}
				break;
            case WebResultCode.ERROR_PVP_INFO_SEASON_ID:
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_PVP_INFO_SEASON_ID"), null, string.Empty);
                break;
            case WebResultCode.ERROR_GUILD_JOIN_REQ_ACCEPT_USER_CANCEL:
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_JOIN_REQ_ACCEPT_USER_CANCEL"), this, "UpdateGuildJoinReqRecvList");
                break;
            default:
				// Unhandled codes route to ToLobbyInGameError. That method acts only during the
				// game stage, so elsewhere the box just closes.
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), err, this, "ToLobbyInGameError");
				break;
        }
    }

    public void ToLobbyInGameError()
    {
        // Leaves the game for the lobby only when the current stage is SceneStage_Game; in any
        // other stage this does nothing.
        if (m_SceneStage == NSceneStage.SceneStage_Game)
        {
	        if (NGameManager.sm_GameManager)
	        {
		        NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Lobby);
	        }
        }
    }

    public void GotoTitle()
    {
		// Sets the target stage before asking the manager to load, because LoadToSceneStage is
		// called with no arguments. If no manager exists, only the target is recorded.
		ToSceneStage = NSceneStage.SceneStage_Title;
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
    }

    /// <summary>
    /// Same as GotoTitle, but runs as a coroutine. A waitTime of zero or less skips the delay, and
    /// the final yield adds one frame before the coroutine ends.
    /// </summary>
    public IEnumerator GotoTitleCo(float waitTime)
    {
		if(waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}		
		ToSceneStage = NSceneStage.SceneStage_Title;
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
		yield return null;
    }

    public void UpdateGuildMyInfo()
    {
        if (NGuildInven.sm_Instance != null)
        {
            NGuildInven.sm_Instance.Request_GuildMyInfoUpdate(true);
        }
    }

    public void UpdateGuildJoinReqRecvList()
    {
        if (NGuildInven.sm_Instance != null)
        {
            // The received-requests list is flagged dirty before the request is issued.
            NGuildInven.sm_Instance.m_Dirty_GuildJoinReqRecvList = true;
            NGuildInven.sm_Instance.Request_GuildJoinReqRecvList();
        }
    }

    /// <summary>
    /// Shows a plain notice after an optional delay; with waitTime of zero or less it shows on the
    /// first step.
    /// </summary>
    public IEnumerator OpenNoticeCo(string txNotice, float waitTime)
	{
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		NNotice.OpenNotice(txNotice);
		yield return null;
	}

	/// <summary>
	/// Same timing as OpenNoticeCo, but opens the reward-style notice.
	/// </summary>
	public IEnumerator OpenRewardNoticeCo(string txNotice, float waitTime)
	{
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		NRewardNotice.OpenNotice(txNotice);
		yield return null;
	}

	void UpdateHeartBeat()
	{
		if (string.IsNullOrEmpty(SessoinKey)) {
			return;
		}

		// The timestamp is reset before the coroutine starts, so later frames do not start a
		// second heartbeat while this one is in flight. For example, with HEAR_BEAT_TIME of N, a
		// heartbeat goes out about every N seconds after the last reset.
		if ((DateTime.Now - m_LastHeartBeatTime).TotalSeconds > NConstantsCS.CommunicationContract.HEAR_BEAT_TIME)
		{
			m_LastHeartBeatTime = DateTime.Now;
			StartCoroutine(Process_HeartBeat());
		}
	}

	/// <summary>
	/// Pushes the next heartbeat back by resetting the timer to now.
	/// </summary>
	public void HeatBeat()
	{
		m_LastHeartBeatTime = DateTime.Now;
	}

	/// <summary>
	/// Sends one heartbeat without a screen cover. On success it records when the reply arrived and
	/// syncs server time from it; failure does nothing.
	/// </summary>
	public IEnumerator Process_HeartBeat()
	{
		WebPacket.HeartBeat sender = new WebPacket.HeartBeat();
        sender.IsScreenCover = false;
        sender.Send(
			() =>
			{
				WebPacket.HeartBeat.Response response = sender.RecvPacket;
				m_RecvHeartBeatTime = DateTime.Now;
				SetServerTime(response.server_time);
			},
			() =>
			{
			});

		yield return null;
	}

	/// <summary>
	/// Requests the achievement list and, on success, refreshes every open achievement, challenge,
	/// lobby and event GUI. There is no failure callback.
	/// </summary>
	public IEnumerator Process_AchieveList(bool bForeTuto = false)
	{
		WebPacket.AchievementList sender = new WebPacket.AchievementList();
        sender.Send(
			() =>
			{
				WebPacket.AchievementList.Response response = sender.RecvPacket;
                if (NAchieveDlgGui.sm_Instance != null)
                {
                    NAchieveDlgGui.sm_Instance.UpdateGui();
                }

                //도전
                if (NAdventureSchoolDlgGui.sm_Instance != null)
                {
                    NAdventureSchoolDlgGui.sm_Instance.UpdateGuiByAchieveList();
                }
                if (NAdventureSchoolPopup.sm_Instance != null)
                {
                    NAdventureSchoolPopup.sm_Instance.UpdateGui();
                }

                //업적
                if (NAchievePopup.sm_Instance != null)
                {
                    NAchievePopup.sm_Instance.UpdateGui();
                }

                if (NSceneLobbyRootGui.sm_Instance != null)
                {
                    NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
                }

                // With bForeTuto, the lobby is initialized again after the list arrives.
                if (bForeTuto == true && NRtLobbyManager.sm_RtInstance != null)
                {
                    NRtLobbyManager.sm_RtInstance.InitLobby();
                }

                // Pushes the lobby notification popup on every successful list reply.
                NLobbyNotifyManagerGui.PushPopup(true);

                if(NEventDlg.sm_Instance != null)
                {
                    NEventDlg.sm_Instance.UpdateGui();
                }
			},
			null);
		yield return null;
	}


	/// <summary>
	/// Claims one achievement reward. On success it applies the rewards and either jumps to a
	/// lottery scene or shows a result dialog, then refreshes the GUIs. Null or empty input ends
	/// the coroutine without sending anything.
	/// </summary>
	public IEnumerator Process_TakeAchievementReward(uint[] takes, bool isExceeding)
	{
		if (takes == null || takes.Length == 0) {
			yield break;
		}

        WebPacket.TakeAchievementReward sender = new WebPacket.TakeAchievementReward();
        // 연속보상 때문에 일단 한개씩만 받게
        takes = new uint[] { takes[0] };
        sender.SendPacket.achievementIndex = takes[0];					// 업적 Index(uint)
		sender.Send(
			() =>
			{
				WebPacket.TakeAchievementReward.Response response = sender.RecvPacket;

				// Dirty_Reward is set on success and also in the failure callback, so reward state
				// is marked stale either way.
				if (NAchieveInven.sm_Instance != null)
				{
					NAchieveInven.sm_Instance.Dirty_Reward = true;
				}

                #region 결과
                bool bSendPost = false;

                #region 메시지 초과여부
                // bSendPost becomes true if the claimed achievement's data says the reward goes by
                // post. Missing data leaves it false.
                if (NDataManager.sm_Instance != null)
                {
                    foreach (uint tak in takes)
                    {
                        NAchieveData d = NDataManager.sm_Instance.FindAchieveDataMap((int)tak);
                        if (d == null)
                        {
                            continue;
                        }

                        if (d.m_RewardWay != NAchieveRewardWay.Post)
                        {
                            continue;
                        }
                        bSendPost = true;
                        break;
                    }
                }

                #endregion

                if (response.packages != null && 0 < response.packages.Count)
				{
					NUserInstance.ApplyRewardDatas(response.packages.ToArray());
                    // Only the first card reward is checked; if its instance is found and the shop
                    // inventory exists, the card is staged for the lottery scene.
                    NetRewardData ctrewards = response.packages.Find(s => s.RewardReposit == NRewardReposit.CardInven);
                    if (ctrewards != null)
                    {
                        NCardInstance inst = null;
                        if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
                        {
                            inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(ctrewards.RewardGuid);
                        }
                        if (inst != null && NShopInven.sm_Instance != null)
                        {
                            NShopInven.sm_Instance.m_TryShopCards.Add(inst);

                            // The adventure school dialog takes priority over the achievement
                            // dialog. If neither is open, LotteryFrom is left unchanged.
                            if (NAdventureSchoolDlgGui.sm_Instance != null)
                            {
                                NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.AdvSchool; 
                            }
                            else if (NAchieveDlgGui.sm_Instance != null)
                            {
                                NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.Achievement; 
                            }

                            if (NManagerBase.sm_BaseInstance != null)
                            {
                                NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Lottery); 
                                // Returning here skips the post flags and every GUI refresh below,
                                // so those run only when no lottery scene is entered.
                                return;
                            }
                        }
                    }


                    // Same flow for the first item reward, but only for equipment and lottery item
                    // types.
                    NetRewardData Itemrewards = response.packages.Find(s => s.RewardReposit == NRewardReposit.ItemInven);
                    if (Itemrewards != null)
                    {
                        NItemInstance instItem = null;
                        if (NItemInven.sm_Instance != null)
                        {
                            instItem = NItemInven.sm_Instance.FindItemInst(Itemrewards.RewardGuid.ToString());
                        }
                        if (instItem != null)
                        {
                            if (instItem.GetItemType() == NItemType.Weapon || instItem.GetItemType() == NItemType.Armor || instItem.GetItemType() == NItemType.Gloves || instItem.GetItemType() == NItemType.Shose
                                || instItem.GetItemType() == NItemType.Ring || instItem.GetItemType() == NItemType.Necklace || instItem.GetItemType() == NItemType.HighCardLottery || instItem.GetItemType() == NItemType.HighItemLottery
                                || instItem.GetItemType() == NItemType.NorCardLottery || instItem.GetItemType() == NItemType.NorItemLottery || instItem.GetItemType() == NItemType.ChoiceItemLottery
                                || instItem.GetItemType() == NItemType.ChoiceCardLottery || instItem.GetItemType() == NItemType.PeriodChoiceCardLottery || instItem.GetItemType() == NItemType.AttendChoiceCardLottery
                                || instItem.GetItemType() == NItemType.PeriodChoiceItemLottery || instItem.GetItemType() == NItemType.PeriodCardLottery || instItem.GetItemType() == NItemType.PeriodItemLottery)
                            {
                                if (NShopInven.sm_Instance != null)
                                {
                                    NShopInven.sm_Instance.m_TryShopItems.Add(instItem);

                                    if (NAdventureSchoolDlgGui.sm_Instance != null)
                                    {
                                        NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.AdvSchool;
                                    }
                                    else
                                    {
                                        NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.Achievement;
                                    }

                                    if (NManagerBase.sm_BaseInstance != null)
                                    {
                                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_ItemLottery);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    // Inside the shop package screen, a notice replaces the result dialog, whether
                    // or not bSendPost is set.
                    if (NSceneShopPackageRootGui.sm_Instance != null)
                    {
                        NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
                    }
                    else
                    {
                        if (response.packages != null && response.packages.Count > 0)
                        {
                            GameObject dlgobj = null;
                            NAchieveRewardResultDlg dlg_achive_reward = null;

                            if (NManagerBase.sm_BaseInstance != null)
                            {
                                // Pushes the result dialog prefab and fills it with the exceed and
                                // post flags, then the reward list. Nothing is shown if the
                                // manager, object or component is missing.
                                dlgobj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/achievement/NAchieveRewardResultDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
                                if (dlgobj != null)
                                {
                                    dlg_achive_reward = dlgobj.GetComponent<NAchieveRewardResultDlg>();
                                }
                            }
                            if (dlg_achive_reward != null)
                            {
                                dlg_achive_reward.UpdateMessage(isExceeding, bSendPost);
                                dlg_achive_reward.UpdateGui(response.packages);
                            }
                        }
                    }
                }
                else
                {
                    // With no packages in the reply, a post reward is reported through a message
                    // box instead.
                    if (bSendPost)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Achievement_Send_Post"), null, string.Empty);
                    }
                }

                //우편발송정보 갱신
                if (bSendPost == true && NPostInven.sm_Instance != null)
                {
                    NPostInven.sm_Instance.PostDirty = true;
                    if (NPostInven.sm_Instance != null)
                    {
                        NPostInven.sm_Instance.NewPostFromServer = true;
                    }
                }
                #endregion
                if (NAchieveDlgGui.sm_Instance != null)
                {
                    NAchieveDlgGui.sm_Instance.UpdateGui(takes);
                }

                //도전
                if (NAdventureSchoolDlgGui.sm_Instance != null)
                {
                    NAdventureSchoolDlgGui.sm_Instance.UpdateGui(takes);
                }
                if (NAdventureSchoolPopup.sm_Instance != null)
                {
                    NAdventureSchoolPopup.sm_Instance.UpdateGui();
                }

                //업적
                if (NAchievePopup.sm_Instance != null)
                {
                    NAchievePopup.sm_Instance.UpdateGui(takes);
                }

                //상단메뉴
                if (NPanelTopMenu.sm_Instance != null)
                {
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                }

				if (NSceneLobbyRootGui.sm_Instance != null)
				{
					NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
				}

                if (NSceneShopPackageRootGui.sm_Instance != null)
                {
                    NSceneShopPackageRootGui.sm_Instance.UpdatePage();
                }

                if(NEventDlg.sm_Instance != null)
                {
                    NEventDlg.sm_Instance.UpdateGui();
                }

            },
			() =>
			{
                if(NAchieveInven.sm_Instance != null)
                {
                    NAchieveInven.sm_Instance.Dirty_Reward = true;
                }
            });

		yield return null;
	}

	/// <summary>
	/// Asks the server to complete an achievement. An id of zero sends nothing, and the success
	/// callback ignores the reply.
	/// </summary>
	public IEnumerator Process_AchievementForceComplete( uint id )
	{
		if (id == 0) {
			yield break;
		}

		WebPacket.AchievementForceComplete sender = new WebPacket.AchievementForceComplete();
		sender.SendPacket.achievementId = id;
		sender.Send(
			()=> 
			{
			},
			null);
		yield return null;
	}


	/// <summary>
	/// Fetches the claimed collection list and refreshes the collection and lobby GUIs.
	/// </summary>
	public IEnumerator Process_CollectionInfo()
	{
		WebPacket.CollectionInfo sender = new WebPacket.CollectionInfo();
		sender.Send(
			() =>
			{
				WebPacket.CollectionInfo.Response response = sender.RecvPacket;

                if (NCollectionInven.sm_Instance != null)
                {
                    // The whole list is replaced by the server's list before the new-collection
                    // marks are recomputed from it.
                    NCollectionInven.sm_Instance.m_TakeList = response.collectionSeqList;
                    NCollectionInven.sm_Instance.UpdateNewCollection();
                }

                if (NCollectionDlg.sm_Instance != null)
                {
                    NCollectionDlg.sm_Instance.UpdateGui(true);
                }
				if(NSceneLobbyRootGui.sm_Instance)
				{
					NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
				}
                if (NBookChoiceDlg.sm_Instance != null)
                {
                    NBookChoiceDlg.sm_Instance.UpdateGui();
                }
			}, null);
		yield return null;
	}

	/// <summary>
	/// Claims a collection reward for the given type, sequence and troop. On success it updates
	/// local state and shows a notice that the reward was sent by post; there is no failure
	/// callback.
	/// </summary>
	public IEnumerator Process_CollectionClear(UInt32 key, NCollect ct, NTroopsNo troop_num)
	{
		WebPacket.CollectionClear sender = new WebPacket.CollectionClear();
		sender.SendPacket.collectType = ct;
        sender.SendPacket.collectionSeq = key;
        sender.SendPacket.troopNum = troop_num;
 		sender.Send(
			() =>
			{
				if (NCollectionInven.sm_Instance != null)
				{
					NCollectionInven.sm_Instance.RecvCollectionClear(key);
                    NCollectionInven.sm_Instance.UpdateNewCollection();
                }
				if(NSceneLobbyRootGui.sm_Instance)
				{
					NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
				}
				if(NBookChoiceDlg.sm_Instance != null)
				{
					NBookChoiceDlg.sm_Instance.UpdateGui();
				}
                if (NCollectionDlg.sm_Instance != null)
                {
                    // Convert.ToInt32 throws an OverflowException for keys above int.MaxValue
                    // (2147483647).
                    NCollectionDlg.sm_Instance.UpdateGui_Datakey(Convert.ToInt32(key));
                }

                NNotice.OpenNotice(NUtil.Localize("Tag_Collection_Reward_SendPost"));


                // Unlike the achievement reward, post flags are raised on every success, with no
                // post check.
                if (NPostInven.sm_Instance != null)
                {
                    NPostInven.sm_Instance.PostDirty = true;
                    if (NPostInven.sm_Instance != null)
                    {
                        NPostInven.sm_Instance.NewPostFromServer = true;
                    }
                }

            },
            null);
		yield return null;
	}

	/// <summary>
	/// Reports a troop death with the player's last difficulty. The reply is received but not used.
	/// </summary>
	public IEnumerator Process_TroopDeathAchievement()
	{
		WebPacket.AchievementUpdate sender = new WebPacket.AchievementUpdate();
		sender.SendPacket.type = NAchieveDetailType.Troop_Death;
        sender.SendPacket.diff = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
		sender.Send(
			() =>
			{
				WebPacket.AchievementUpdate.Response response = sender.RecvPacket;
			}, null);
		yield return null;
	}
    #endregion
}

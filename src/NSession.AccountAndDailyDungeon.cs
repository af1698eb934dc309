/*
 * Coroutine request handlers on the session: each fills a WebPacket request from global managers,
 * calls Send with a success callback and sometimes a failure callback, and then yields once.
 * Results are applied inside those callbacks to shared singletons such as NUserInstance,
 * NConfigManager, NPlatformLoginManager and NStageInstance, and to GUI instances only when they
 * currently exist. The requests cover leaving and linking accounts, cheat commands, visits,
 * account skills, coupons, chat server selection and the daily dungeon. The daily dungeon calls
 * depend on order: the start response stores the game key that the clear request later sends back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using VoxelBusters.Utility;

public partial class NSession : MonoBehaviour
{
	private static NSession _instance = null;

	private static List<CoSendOperation> m_SendOpers = new List<CoSendOperation>();

	/// <summary>
	/// Sends the leave request with market, OS and platform identity. The coroutine ends after a
	/// single yield, so callers must not assume the logout state below has already been applied
	/// when it finishes.
	/// </summary>
	public IEnumerator Process_LeaveGame()
	{
		WebPacket.LeaveGame keeper = new WebPacket.LeaveGame();
		keeper.SendPacket.market_type = NApplication.GetMarketType();
		keeper.SendPacket.os_type = NApplication.GetOScode();
		keeper.SendPacket.platform_type = NPlatformLoginManager.PlatformType;

		// The push token is attached only when one exists; otherwise push_token is left at
		// whatever the packet's default is.
		if (!string.IsNullOrEmpty(NNotification.DeviceToken))
		{

			Debug.Log("Process_LeaveGame DeviceToken = " + NNotification.DeviceToken);
			keeper.SendPacket.push_token = NNotification.DeviceToken;
		}
		else
		{
			Debug.Log("Process_LeaveGame DeviceToken = null");
		}

		keeper.Send(delegate()
		{
			WebPacket.LeaveGame.Response recvPacket = keeper.RecvPacket;

			// On success every login and link value is reset, primary and linked, both as enums
			// and as stored integer codes, so the next start behaves as logged out.
			NConfigManager.IsUserLogined = false;
			NPlatformLoginManager.PlatformType = PlatformCode.None;
			NConfigManager.LoginPlatformCode = 0;
			NPlatformLoginManager.LinkedPlatformType = PlatformCode.None;
			NConfigManager.LinkedPlatformCode = 0;

			if (sm_Session != null)
			{
				sm_Session.ResetConfig();
			}

			// The notice is shown only while the options GUI is open, and that GUI plus
			// "UserLogout" are passed as the target of the message box.
			if (NGameOptionGui.sm_Instance != null)
			{
				NOkMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("MEMBER_LEAVE_OK_MSG"), NGameOptionGui.sm_Instance, "UserLogout");
			}
		}, null);

		yield return null;
	}

	/// <summary>
	/// Links the current account, identified by UserGuid, with the platform credentials held by
	/// NPlatformLoginManager. The success path and the same-nickname branch of
	/// ERROR_ACCOUNT_LINK_ALREADY_OTHER apply the same platform transitions, so a change to one
	/// should be mirrored in the other.
	/// </summary>
	public IEnumerator Process_AccountLink()
	{
		WebPacket.AccountLink keeper = new WebPacket.AccountLink();
		keeper.SendPacket.social_id = NConfigManager.UserGuid; // 기존 계정
		keeper.SendPacket.platformAuth = NPlatformLoginManager.GetLinkedPlatformAuthInfo(); // 아직 연동되지 않은 플랫폼 계정 정보

		keeper.Send(delegate()
		{
			WebPacket.AccountLink.Response recvPacket = keeper.RecvPacket;

			// A null platformAuth means there were no credentials to link, and the NoInfo message
			// is shown instead of changing state.
			if (keeper.SendPacket.platformAuth != null)
			{
				Debug.LogFormat("PlatformType - {0}", NPlatformLoginManager.PlatformType.ToString());
				Debug.LogFormat("Process_AccountLink PlatformType-{0}", keeper.SendPacket.platformAuth.platform_type.ToString());

				// A guest account takes the linked platform as its new primary login, clears any
				// link and empties UserGuid.
				if (NPlatformLoginManager.PlatformType == PlatformCode.Guest)
				{
					NPlatformLoginManager.PlatformType = keeper.SendPacket.platformAuth.platform_type;
					NConfigManager.LoginPlatformCode = (int)keeper.SendPacket.platformAuth.platform_type;
					NPlatformLoginManager.LinkedPlatformType = PlatformCode.None;
					NConfigManager.LinkedPlatformCode = 0;
					NConfigManager.UserGuid = string.Empty;
				}
				else if (NPlatformLoginManager.PlatformType == PlatformCode.FaceBook)
				{
					// From a Facebook login, linking AOS or IOS makes that store platform primary
					// and moves Facebook to the linked slot; any other platform type falls through
					// the switch with no change but still shows the success message.
					switch (keeper.SendPacket.platformAuth.platform_type)
					{
						case PlatformCode.AOS:
							NPlatformLoginManager.PlatformType = PlatformCode.AOS;
							// Literal codes are stored here rather than casting the enum as the
							// other branches do.
							NConfigManager.LoginPlatformCode = 7;
							NPlatformLoginManager.LinkedPlatformType = PlatformCode.FaceBook;
							NConfigManager.LinkedPlatformCode = 4;
							break;

						case PlatformCode.IOS:
							NPlatformLoginManager.PlatformType = PlatformCode.IOS;
							NConfigManager.LoginPlatformCode = 6;
							NPlatformLoginManager.LinkedPlatformType = PlatformCode.FaceBook;
							NConfigManager.LinkedPlatformCode = 4;
							break;
					}
				}
				else
				{
					// Any other current platform keeps its primary login and records the new
					// platform only as the linked one.
					NPlatformLoginManager.LinkedPlatformType = keeper.SendPacket.platformAuth.platform_type;
					NConfigManager.LinkedPlatformCode = (int)keeper.SendPacket.platformAuth.platform_type;
				}

				if (NGameOptionGui.sm_Instance != null)
				{
					NGameOptionGui.sm_Instance.UpdatePlatformLoginButtons();
				}

				NOkMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("Label_Login_Account_Link_Success"));
			}
			else
			{
				NOkMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("Label_Login_Account_Link_NoInfo"));
			}

		}, delegate()
		{
			WebPacket.AccountLink.Response recvPacket = keeper.RecvPacket;

			// Only two result codes are handled; for any other failure code this callback does
			// nothing visible.
			switch (recvPacket.ret_code)
			{
				case WebResultCode.ERROR_ACCOUNT_LINK_ALREADY_PLATFORM:
					// 이미 이 플랫폼 계정으로 계정연동된 상태
					// 계정연동되지 않은 상태에서 다시 계정연동 시도 시 이 처리로 들어옴
					NOkMessageBox.OpenMessageBox(
						NUtil.Localize("Label_Common_Notify"),
						NUtil.Localize("ERROR_ACCOUNT_LINK_ALREADY_PLATFORM"));
					// The pending link is cancelled after the notice is opened, so
					// NPlatformLoginManager drops the credentials it was holding.
					NPlatformLoginManager.sm_Instance.AccountLinkCancel();
					break;

				case WebResultCode.ERROR_ACCOUNT_LINK_ALREADY_OTHER:
					// 계정연동하려는 유저 이용자 계정이 이미 다른 유저 이용자 계정으로 계정연동된 경우
					if (keeper.SendPacket.platformAuth != null)
					{
						Debug.Log("ERROR_ACCOUNT_LINK_ALREADY_OTHER");
						Debug.LogFormat("PlatformType - {0}", NPlatformLoginManager.PlatformType.ToString());
						Debug.LogFormat("Process_AccountLink PlatformType-{0}", keeper.SendPacket.platformAuth.platform_type.ToString());

						// The server returns the level and nickname of the account that already
						// owns this platform link, used both for the comparison below and for the
						// confirmation text.
						uint user_level = recvPacket.user_level;
						string nick_name = recvPacket.nick_name;

						// 현재 계정의 닉네임과, 연동할 기존 계정의 닉네임이 동일하면 자동으로 다시 로그인
						if (string.Compare(NUserInstance.sm_Instance.m_NickName, nick_name) == 0)
						{
							if (NPlatformLoginManager.PlatformType == PlatformCode.Guest)
							{
								NPlatformLoginManager.PlatformType = keeper.SendPacket.platformAuth.platform_type;
								NConfigManager.LoginPlatformCode = (int)keeper.SendPacket.platformAuth.platform_type;
								NPlatformLoginManager.LinkedPlatformType = PlatformCode.None;
								NConfigManager.LinkedPlatformCode = 0;
							}
							else if (NPlatformLoginManager.PlatformType == PlatformCode.FaceBook)
							{
								switch (keeper.SendPacket.platformAuth.platform_type)
								{
									case PlatformCode.AOS:
										NPlatformLoginManager.PlatformType = PlatformCode.AOS;
										NConfigManager.LoginPlatformCode = 7;
										NPlatformLoginManager.LinkedPlatformType = PlatformCode.FaceBook;
										NConfigManager.LinkedPlatformCode = 4;
										break;

									case PlatformCode.IOS:
										NPlatformLoginManager.PlatformType = PlatformCode.IOS;
										NConfigManager.LoginPlatformCode = 6;
										NPlatformLoginManager.LinkedPlatformType = PlatformCode.FaceBook;
										NConfigManager.LinkedPlatformCode = 4;
										break;
								}
							}
							else
							{
								NPlatformLoginManager.LinkedPlatformType = keeper.SendPacket.platformAuth.platform_type;
								NConfigManager.LinkedPlatformCode = (int)keeper.SendPacket.platformAuth.platform_type;
							}

							if (NGameOptionGui.sm_Instance != null)
							{
								NGameOptionGui.sm_Instance.UpdatePlatformLoginButtons();
							}

							NOkMessageBox.OpenMessageBox(
								NUtil.Localize("Label_Common_Notify"),
								NUtil.Localize("Label_Login_Account_Link_Success"));
						}
						else
						{
							// The link is recorded before the user answers; AccountLinkReLogin or
							// AccountLinkCancel on NPlatformLoginManager then decides what happens
							// to it.
							NPlatformLoginManager.LinkedPlatformType = keeper.SendPacket.platformAuth.platform_type;
							NConfigManager.LinkedPlatformCode = (int)keeper.SendPacket.platformAuth.platform_type;

							// 계정연동하려는 기존 계정과 (연동되어있던) 플랫폼 계정을 해제하고, 현재 플랫폼 계정을 연동할 지 물어봄
							string msg_content = string.Format(NUtil.Localize("ERROR_ACCOUNT_LINK_ALREADY_OTHER"), user_level, nick_name);
							NMessageBoxYesNo.OpenMessageBoxYesNo(
								NUtil.Localize("Label_Common_Notify"),
								msg_content,
								new NEventDelegate(NPlatformLoginManager.sm_Instance, "AccountLinkReLogin"),
								new NEventDelegate(NPlatformLoginManager.sm_Instance, "AccountLinkCancel"));
						}
					}
					else
					{
						NOkMessageBox.OpenMessageBox(
							NUtil.Localize("Label_Common_Notify"),
							NUtil.Localize("Label_Login_Account_Link_NoInfo"));
					}
					break;
			}

		});

		yield return null;
	}

	/// <summary>
	/// Exits without sending anything when the command is empty or the user is not a commander; the
	/// server's result string is handed back to NCheatManager to run.
	/// </summary>
	public IEnumerator Process_Cheat(string cheat)
	{
		if (string.IsNullOrEmpty(cheat) || !NUserInstance.IsCommander)
			yield break;

		WebPacket.zCheat keeper = new WebPacket.zCheat();
		keeper.SendPacket.CheatString = cheat;
		keeper.Send(delegate()
		{
			WebPacket.zCheat.Response recvPacket = keeper.RecvPacket;

			if (NCheatManager.sm_Instance != null)
			{
				NCheatManager.sm_Instance.RunCommand(recvPacket.result);
			}
		}, delegate()
		{
			if (NCheatManager.sm_Instance != null)
			{
				NCheatManager.sm_Instance.CheatLogChat("Faild Request", "CommanderBot");
			}
		});

		yield return null;
	}

	/// <summary>
	/// The user sequence is sent as a decimal string. On success the visit data is stored first,
	/// then the session's target scene and action are set, and only then is the load triggered, so
	/// LoadToSceneStage reads the new targets.
	/// </summary>
	public IEnumerator Process_Visit(ulong user_seq, string nickName, TroopType troop_type)
	{
		WebPacket.Visit keeper = new WebPacket.Visit();
		keeper.SendPacket.user_seq = user_seq.ToString();
		keeper.SendPacket.nickname = nickName;
		keeper.SendPacket.troop_type = troop_type;

		keeper.Send(delegate()
		{
			if (NVisitInven.sm_Instance != null)
				NVisitInven.sm_Instance.UpdateVisitInfo(keeper.RecvPacket, troop_type);

			// Lobby 방문
			if (sm_Session != null)
			{
				sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyLoading;
				sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Lobby;
				sm_Session.SessionAction = NSessionAction.SessionAction_Visit;
			}

			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.LoadToSceneStage();
			}
		}, delegate()
		{
			if (NCheatManager.sm_Instance != null)
			{
				NCheatManager.sm_Instance.CheatLogChat("Faild Request", "CommanderBot");
			}
		});

		yield return null;
	}

	/// <summary>
	/// Ruby is replaced with the server's after_ruby value rather than adjusted locally, while
	/// SkillIndex is advanced by exactly one on the client.
	/// </summary>
	public IEnumerator Process_UserSkillLearn(bool isRuby)
	{
		WebPacket.UserSkillLearn keeper = new WebPacket.UserSkillLearn();
		keeper.SendPacket.isRuby = isRuby;
		keeper.Send(delegate()
		{
			WebPacket.UserSkillLearn.Response recvPacket = keeper.RecvPacket;

			NUserInstance.sm_Instance.Ruby = recvPacket.after_ruby;

			if (NPanelTopMenu.sm_Instance)
				NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

			NUserInstance.sm_Instance.SkillIndex++;

			if (NPanelAccountSkillListGui.sm_Instance != null)
				NPanelAccountSkillListGui.sm_Instance.UpdateGui();
	
			NNotice.OpenNotice(NUtil.Localize("Label_Skill_Learn_Success"));

			if (NSceneLobbyRootGui.sm_Instance != null)
				NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();

		}, null);

		yield return null;
	}

	/// <summary>
	/// The response carries a JSON string with Code and Msg; Code 0 means success and shows the
	/// localized success text, any other code shows the server's Msg in the coupon dialog.
	/// </summary>
	public IEnumerator Process_CouponReward(string coupon, Coupon_platformCode platformCode, string platform_id)
	{
		WebPacket.CouponReward keeper = new WebPacket.CouponReward();
		keeper.SendPacket.coupon = coupon;
		keeper.SendPacket.platform_code = platformCode;
		keeper.SendPacket.platform_id = platform_id;

		keeper.Send(delegate()
		{
			WebPacket.CouponReward.Response recvPacket = keeper.RecvPacket;

			// 보상 결과 출력
			try
			{
				var root = JSONUtility.FromJSON(recvPacket.OutputString) as Dictionary<string, object>;
				if (root != null)
				{
					long result = (long)root["Code"];
					string msg = root["Msg"] as string;
					if (result == 0)
					{
						string strNotice = NUtil.Localize("Label_Coupon_Success");
						NNotice.OpenNotice(strNotice);

						if (NGameOptionCouponDlg.sm_Instance != null)
							NGameOptionCouponDlg.sm_Instance.SetResultMsg((int)result, strNotice);
					}
					else
					{
						if (NGameOptionCouponDlg.sm_Instance != null)
							NGameOptionCouponDlg.sm_Instance.SetResultMsg((int)result, msg);
					}
				}
			}
			catch (Exception)
			{
				// Any exception while parsing or reading the JSON, such as a missing key or a Code
				// that is not a boxed long, falls back to showing the raw output string.
				NNotice.OpenNotice(recvPacket.OutputString);
			}

		}, null);

		yield return null;
	}

	public IEnumerator Process_ChatServerList()
	{
		WebPacket.ChatServerList keeper = new WebPacket.ChatServerList();
		keeper.Send(delegate()
		{
			WebPacket.ChatServerList.Response recvPacket = keeper.RecvPacket;
			// The cached list is replaced wholesale by the server's list, not merged.
			m_CommunityServerList.Clear();
			m_CommunityServerList.AddRange(recvPacket.chatServer);

			if (m_CommunityServerList.Count > 0)
			{
				// With int arguments Random.Range excludes the upper bound, so for 4 servers index
				// is 0 to 3. An empty list leaves CommunityServerIP at its previous value, yet the
				// connect call below still runs.
				int index = UnityEngine.Random.Range(0, m_CommunityServerList.Count);
				if (index < m_CommunityServerList.Count)
				{
					m_ConnectServerIndex = index;
					CommunityServerIP = m_CommunityServerList[index];
				}
			}
			if (NetManager.sm_Instance != null)
			{
				NetManager.sm_Instance.Connect_ChatCommunity();
			}
		}, null);

		yield return null;
	}

	public IEnumerator Process_ChatGuildServerList()
	{
		WebPacket.ChatGuildServerList keeper = new WebPacket.ChatGuildServerList();
		keeper.Send(delegate()
		{
			WebPacket.ChatGuildServerList.Response recvPacket = keeper.RecvPacket;
			m_ChatGuildServerList.Clear();
			m_ChatGuildServerList.AddRange(recvPacket.chatGuildServer);

			if (m_ChatGuildServerList.Count > 0 && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild)
			{
				// The guild server is chosen by guild sequence modulo list size, so every member
				// of a guild lands on the same server: sequence 7 with 3 servers gives index 1.
				int index = (int)NGuildInven.sm_Instance.GuildSeq % m_ChatGuildServerList.Count;
				if (index < m_ChatGuildServerList.Count)
				{
					ChatGuildServerIP = m_ChatGuildServerList[index];
				}
			}

			if (NetManager.sm_Instance != null)
			{
				NetManager.sm_Instance.Connect_ChatGuild();
			}
		}, null);

		yield return null;
	}

	/// <summary>
	/// Reports an account action type to the server; the response is read but not used.
	/// </summary>
	public IEnumerator Process_Account1st(NAccount1st account1st)
	{
		WebPacket.Account1st keeper = new WebPacket.Account1st();
		keeper.SendPacket.actionType = account1st;
		keeper.Send(delegate()
		{
			WebPacket.Account1st.Response recvPacket = keeper.RecvPacket;
		}, null);

		yield return null;
	}

	/// <summary>
	/// Sends the daily dungeon outcome, optionally after a delay. The game key and stage index come
	/// from TryGameData, which Process_DailyDungeonStart filled, so the start must have succeeded
	/// first.
	/// </summary>
	public IEnumerator Process_DailyDungeonClear(float waitTime, NGameResult gameResult)
	{
		// The delay is skipped when the player exits or when waitTime is zero or negative.
		if (waitTime > 0f && gameResult != NGameResult.EXIT)
		{
			yield return new WaitForSeconds(waitTime);
		}

		NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);

		WebPacket.DailyDungeonClear keeper = new WebPacket.DailyDungeonClear();
		keeper.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
		keeper.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
		keeper.SendPacket.result.result = gameResult;
		if (NGameManager.sm_GameManager)
		{
			keeper.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();
		}

		keeper.Send(delegate()
		{
			// On EXIT the request is still sent but the response changes no client state.
			if (gameResult == NGameResult.EXIT)
			{
				return;
			}

			// Ruby is refreshed for every result except FAIL, and EXIT has already returned above.
			if (gameResult != NGameResult.FAIL)
			{
				NUserInstance.sm_Instance.Ruby = keeper.RecvPacket.AfterRuby;
			}

			WebPacket.DailyDungeonClear.Response recvPacket = keeper.RecvPacket;

			// Clear wipes the result data, so Success has to be set again right after it.
			NStageInstance.sm_Instance.ResultGameData.Clear();
			NStageInstance.sm_Instance.ResultGameData.Success = (gameResult == NGameResult.CLEAR);

			if (gameResult == NGameResult.CLEAR)
			{
				if (NUserInstance.sm_Instance != null)
				{
					// The experience is recorded before the rewards below are applied, so it
					// reflects the value from before this clear.
					NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;
				}

				NStageInstance.sm_Instance.ResultGameData.baseInfo = recvPacket.game_result;

				// Reward Data List 에는 모든 전투에 대한 보상 데이터가 담겨 내려온다.
				NUserInstance.ApplyRewardDatas(recvPacket.game_result.reward_data_list.ToArray());

				if (NGameManager.sm_GameManager)
				{
					NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
				}
			}
			else if (NGameManager.sm_GameManager)
			{
				NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
			}

		}, null);

		yield return null;
	}

	/// <summary>
	/// Sends stage, weekday, difficulty and selected troop; the response's game key and check value
	/// are stored before OnProcess_DailyDungeonStart runs, so that handler and the later clear
	/// request can use them.
	/// </summary>
	public IEnumerator Process_DailyDungeonStart(DayOfWeek DayOfWeek)
	{
		WebPacket.DailyDungeonStart keeper = new WebPacket.DailyDungeonStart();
		keeper.SendPacket.StageIndex = NUtil.IntToUint((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex);
		keeper.SendPacket.dayOfWeek = DayOfWeek;
		keeper.SendPacket.difficultyType = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;
		keeper.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;
		keeper.Send(delegate()
		{
			// 2015.10.25 : 로깅을 위한 치팅 코트 시드 저장
			NStageInstance.sm_Instance.TryGameData.m_GameKey = keeper.RecvPacket.GameKey;
			NStageInstance.sm_Instance.TryGameData.m_HackCheck = keeper.RecvPacket.check;

			NStageInstance.sm_Instance.OnProcess_DailyDungeonStart();
		}, null);

		yield return null;
	}

	/// <summary>
	/// Refreshes the free-start timer and play count from the server, then the top menu's wealth
	/// display.
	/// </summary>
	public IEnumerator Process_DailyDungeonInfo()
	{
		WebPacket.DailyDungeonInfo keeper = new WebPacket.DailyDungeonInfo();
		keeper.Send(delegate()
		{
			WebPacket.DailyDungeonInfo.Response recvPacket = keeper.RecvPacket;

			if (NDailyDungeonManager.sm_Instance != null)
			{
				NDailyDungeonManager.sm_Instance.RemainTimer(recvPacket.CanFreeStart);
				NDailyDungeonManager.sm_Instance.PlayCount = recvPacket.DailyStartCount;
			}

			if (NPanelTopMenu.sm_Instance != null)
			{
				NPanelTopMenu.sm_Instance.UpdateWealtInfo();
			}
		}, null);

		yield return null;
	}

}

/*
 * Sends guild requests (name check, creation, info, closure, settings edit and member list) and
 * applies each reply to NGuildInven, the user's gold and guild grade, and the guild GUI
 * singletons. Most coroutines fill a WebPacket request, call Send with a delegate that reads
 * sendPacket.RecvPacket, and yield once without waiting for the reply. Several delegates read back
 * sendPacket.SendPacket to rebuild local state from the values sent, so the cached guild record
 * matches the request. After the data changes, each delegate refreshes whichever dialogs and menus
 * currently exist.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class NSession : MonoBehaviour
{
	public IEnumerator Process_GuildNameCheck(string check_name)
	{
		WebPacket.GuildNameCheck sendPacket = new WebPacket.GuildNameCheck();
		sendPacket.SendPacket.guild_name = check_name;
		// When the reply arrives, the create dialog is told the name check passed, through
		// RecvOverlapCheck(true).
		sendPacket.Send(delegate()
		{
			if( NPanelGuildCreateDlg.sm_Instance != null )
				NPanelGuildCreateDlg.sm_Instance.RecvOverlapCheck(true);
		});

		yield return null;
	}

	public IEnumerator Process_GuildWarSimpleInfo()
	{
		yield return null;
	}
	
	public IEnumerator Process_GuildCreate(string guild_name, string introduction, uint masterBattlePoint, bool publicGuild, int[] makeLayer, int joinUserLevel, int joinBattle)
	{
		WebPacket.GuildCreate sendPacket = new WebPacket.GuildCreate();
		sendPacket.SendPacket.guild_name = guild_name;
		sendPacket.SendPacket.guild_intro = introduction;
		sendPacket.SendPacket.battlePoint = masterBattlePoint;
		// The join conditions are cast from int to uint, so a negative value wraps; for example,
		// -1 becomes 4294967295.
		sendPacket.SendPacket.conditionUserLevel = (uint)joinUserLevel;
		sendPacket.SendPacket.conditionBattlePoint = (uint)joinBattle;
		// A public guild is sent as guild_autoreg 1 and a private one as 0.
		sendPacket.SendPacket.guild_autoreg = (!publicGuild) ? (byte)0 : (byte)1;
		// The mark layers are set only when makeLayer has at least two entries; otherwise both
		// keep their default values. Extra entries are ignored, and the byte cast keeps the low 8
		// bits, so 300 becomes 44.
		if (makeLayer != null && makeLayer.Length >= 2)
		{
			sendPacket.SendPacket.guild_mark_layer1 = (byte)makeLayer[0];
			sendPacket.SendPacket.guild_mark_layer2 = (byte)makeLayer[1];
		}
		sendPacket.Send(delegate()
		{
			WebPacket.GuildCreate.Response recvPacket = sendPacket.RecvPacket;

			if (NUserInstance.sm_Instance != null)
			{
				NUserInstance.sm_Instance.Gold = recvPacket.after_gold;
			}

			if (NGuildInven.sm_Instance != null)
			{
				// The player becomes Master. A local NetGuildInfo is built from the fields just
				// sent plus the returned guild_seq, with one member and an empty notice, instead
				// of requesting the guild again.
				NGuildInven.sm_Instance.GuildSeq = Convert.ToUInt64(recvPacket.guild_seq);
				NGuildInven.sm_Instance.GuildGrade = NGuildGrade.Master;

				NetGuildInfo guildInfo = new NetGuildInfo();
				guildInfo.guild_seq = recvPacket.guild_seq;
				guildInfo.guild_master_nickname = NUserInstance.sm_Instance.m_NickName;
				guildInfo.guild_name = sendPacket.SendPacket.guild_name;
				guildInfo.guild_autoreg = sendPacket.SendPacket.guild_autoreg;
				guildInfo.guild_mark_layer1 = sendPacket.SendPacket.guild_mark_layer1;
				guildInfo.guild_mark_layer2 = sendPacket.SendPacket.guild_mark_layer2;
				guildInfo.guild_membercnt = 1;
				guildInfo.guild_intro = introduction;
				guildInfo.guild_notice = string.Empty;
				guildInfo.condition_user_level = sendPacket.SendPacket.conditionUserLevel;
				guildInfo.condition_user_battle_point = sendPacket.SendPacket.conditionBattlePoint;

				NGuildInven.sm_Instance.Push_GuildInfo(guildInfo);

				// After the new guild is stored, this starts the guild-war summary request through
				// NGuildInven.
				NGuildInven.sm_Instance.Start_Request_GuildWarSimpleInfo(false);
			}

			if( NPanelGuildCreateDlg.sm_Instance != null )
				NPanelGuildCreateDlg.sm_Instance.OnClick_Close();

			if (NGuildManager.sm_Instance != null)
			{
				NGuildManager.sm_Instance.SetMainGui();
				if (NGuildInfoGui.sm_Instance != null)
				{
					NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
				}
			}

			//Guild Reward Refresh 
			if(NGuildInven.sm_Instance != null)
			{
				// Marks the guild reward info as dirty and clears the guild history list, then the
				// log view redraws below.
				NGuildInven.sm_Instance.m_Dirty_GuildRewardInfo = true;
				NGuildInven.sm_Instance.ClearGuildHistoryList();
			}

			if (NGuildLogGui.sm_Instance != null)
                NGuildLogGui.sm_Instance.UpdateGuildLogGui();

			if (NPanelTopMenu.sm_Instance != null)
			{
				NPanelTopMenu.sm_Instance.MenuType = NManagerBase.NTopMenu.TopMenu_GuildGold_GF_G_R__C;
				NPanelTopMenu.sm_Instance.Refresh();
			}

			// 길드 가입 업적
			GPAchievement achievement = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("<GUILD_CREATE_ACHIEVEMENT_ID>");
			// Unlocks the guild achievement through the Google Play plugin only when it exists and
			// is not already unlocked.
			if (achievement != null)
			{
				if (achievement.State != GPAchievementState.STATE_UNLOCKED)
				{
					SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("<GUILD_CREATE_ACHIEVEMENT_ID>");
				}
			}

			//  길드 생성 후 길드 채팅에 참가.
			if (NGuildInven.sm_Instance.ExistGuild && !NetManager.sm_Instance.IsConnect_Guild && sm_Session != null)
			{
				// Joins guild chat only when the guild now exists and no guild chat connection is
				// open, so a second connection is not started.
				sm_Session.StartCoroutine(sm_Session.Process_ChatGuildServerList());
			}

		});
		
		yield return null;
	}

	public IEnumerator Process_GuildInfo(ulong guild_seq, bool detailDlg)
	{
		WebPacket.GuildInfo sendPacket = new WebPacket.GuildInfo();
		sendPacket.SendPacket.guild_seq = guild_seq;
		sendPacket.Send(delegate()
		{
			WebPacket.GuildInfo.Response recvPacket = sendPacket.RecvPacket;

			if( NGuildInven.sm_Instance != null && recvPacket.guild_info != null )
				NGuildInven.sm_Instance.Push_GuildInfo( recvPacket.guild_info );
			
			// When detailDlg is true, the detail dialog opens for the requested guild. This
			// happens only when no detail dialog is open and Find_GuildInst finds the guild just
			// pushed. Otherwise, the open guild views are only redrawn.
			if( detailDlg )
			{
				NGuildInstance guildInst = null;
				if( NGuildInven.sm_Instance != null )
					guildInst = NGuildInven.sm_Instance.Find_GuildInst( guild_seq );

				if( guildInst != null )
				{
					GameObject guildDetailDlg_Object = null;
					if (NGuildManager.sm_Instance != null && NPanelGuildDetailDlg.sm_Instance == null)
                        guildDetailDlg_Object = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildDetailDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

					if (guildDetailDlg_Object != null)
					{
						NPanelGuildDetailDlg guildDetailDlg = guildDetailDlg_Object.GetComponent<NPanelGuildDetailDlg>();
						if (guildDetailDlg != null)
						{
							guildDetailDlg.BaseInfo = guildInst.BaseInfo;
							guildDetailDlg.UpdateGui();
						}
					}
				}
			}
			else
			{
				if( NPanelGuildDetailDlg.sm_Instance )
				{
					NPanelGuildDetailDlg.sm_Instance.UpdateGui();
				}

				if( NGuildMemberFrameGui.sm_Instance )
				{
					NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
				}

				if (NGuildInfoGui.sm_Instance != null)
				{
					NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
				}

				if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildSeq == guild_seq )
				{
					// The lobby is rebuilt only for the player's own guild. The as cast yields
					// null when the manager is not an NRtGuildManager, and the call is then
					// skipped.
					NRtGuildManager guildManager = (NGuildManager.sm_Instance as NRtGuildManager);
					if(guildManager != null) guildManager.CreateGuildLobby();
				}
			}

			if (NPostSendSelect.sm_Instance != null)
				NPostSendSelect.sm_Instance.UpdateGuiFrame();


			if (NPanelTopMenu.sm_Instance != null)
			{
				NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
			}
		});

		yield return null;
	}

	public IEnumerator Process_GuildClosure()
	{
		WebPacket.GuildClosure sendPacket = new WebPacket.GuildClosure();
		sendPacket.Send(delegate()
		{
			if (NPanelGuildMemberDlg.sm_Instance != null)
				NPanelGuildMemberDlg.sm_Instance.OnClick_Close();

			if (NGuildInven.sm_Instance != null)
			{
				// Sent troops are cleared before Clear resets the rest of the guild data.
				NGuildInven.sm_Instance.Clear_MySendTroops();
				NGuildInven.sm_Instance.Clear();
			}


			if( NPanelGuildLobbyDlg.sm_Instance != null )
				NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

			if (NGuildManager.sm_Instance != null)
			{
				NGuildManager.sm_Instance.SetMainGui();
			}

			if (NGuildInfoGui.sm_Instance != null)
				NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();

            // The lobby is rebuilt after the guild data is cleared and the main GUI is set.
            NRtGuildManager guildManager = NGuildManager.sm_Instance as NRtGuildManager;
            if (guildManager != null) guildManager.CreateGuildLobby();

			if (NPanelTopMenu.sm_Instance != null)
			{
				NPanelTopMenu.sm_Instance.MenuType = NManagerBase.NTopMenu.TopMenu_GF_G_R_D__C;
				NPanelTopMenu.sm_Instance.Refresh();
			}

		});
		
		yield return null;
	}
	
	public IEnumerator Process_GuildInfoEdit(NetGuildInfo guildInfo, bool permissionCondi, bool permissionNotice, bool permissionGold)
	{
		NGuildInstance guildInst = null;
		if (NGuildInven.sm_Instance != null)
			guildInst = NGuildInven.sm_Instance.MyGuildInst;

		// Without a cached record of the player's guild, the coroutine ends before any request is
		// built.
		if (guildInst == null)
			yield break;

		WebPacket.GuildInfoEdit sendPacket = new WebPacket.GuildInfoEdit();
		sendPacket.SendPacket.isJoinCondition = permissionCondi;
		sendPacket.SendPacket.isNotice = permissionNotice;
		sendPacket.SendPacket.isGold = permissionGold;
		// This intro value is overwritten by the notice branch below, which sets guild_intro in
		// both cases.
		sendPacket.SendPacket.guild_intro = guildInst.Intro;
		// Each permission flag chooses, for its group of fields, the new value from guildInfo when
		// true or the cached value from guildInst when false, so the server always receives a full
		// set. For example, permissionCondi true and permissionGold false sends guildInfo's join
		// conditions with guildInst.TaxRatio unchanged.
		if (permissionCondi == true)
		{
			sendPacket.SendPacket.guild_autoreg = guildInfo.guild_autoreg;
			sendPacket.SendPacket.conditionUserLevel = guildInfo.condition_user_level;
			sendPacket.SendPacket.conditionBattlePoint = guildInfo.condition_user_battle_point;
		}
		else
		{
			sendPacket.SendPacket.guild_autoreg = guildInst.Autoreg;
			sendPacket.SendPacket.conditionUserLevel = guildInst.ConditionUserLevel;
			sendPacket.SendPacket.conditionBattlePoint = guildInst.ConditionUserBattlePoint;
		}

		if (permissionNotice == true)
		{
			sendPacket.SendPacket.guild_intro = guildInfo.guild_intro;
			sendPacket.SendPacket.guild_notice = guildInfo.guild_notice;
		}
		else
		{
			sendPacket.SendPacket.guild_intro = guildInst.Intro;
			sendPacket.SendPacket.guild_notice = guildInst.Notice;
		}
		if (permissionGold == true)
		{
			sendPacket.SendPacket.guild_taxratio = guildInfo.guild_taxratio;
		}
		else
		{
			sendPacket.SendPacket.guild_taxratio = guildInst.TaxRatio;
		}



		sendPacket.Send(delegate()
		{
			WebPacket.GuildInfoEdit.Response recvPacket = sendPacket.RecvPacket;

			if (guildInst != null)
			{

				// Copies back exactly what was sent, so groups without permission keep their old
				// values and the cache matches the request.
				guildInst.Autoreg = sendPacket.SendPacket.guild_autoreg;
				guildInst.ConditionUserLevel = sendPacket.SendPacket.conditionUserLevel;
				guildInst.ConditionUserBattlePoint = sendPacket.SendPacket.conditionBattlePoint;
				guildInst.Notice = sendPacket.SendPacket.guild_notice;
				guildInst.Intro = sendPacket.SendPacket.guild_intro;
				guildInst.TaxRatio = sendPacket.SendPacket.guild_taxratio;
			}

			if (NGuildInfoGui.sm_Instance != null)
			{
				NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
			}
			if (NPanelGuildCastleDlg.sm_Instance != null)
			{
				NPanelGuildCastleDlg.sm_Instance.UpdateGuildCastleDlg();
			}

			// Confirms the change with a localized OK message box after the views redraw.
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Apply"));

		});
		
		yield return null;
	}

	public IEnumerator Process_GuildMemberList(ulong guild_seq)
	{
		WebPacket.GuildMemberList sendPacket = new WebPacket.GuildMemberList();
		sendPacket.SendPacket.guild_seq = guild_seq;
		sendPacket.Send(delegate()
		{
			WebPacket.GuildMemberList.Response recvPacket = sendPacket.RecvPacket;

			if( NGuildInven.sm_Instance != null )
				NGuildInven.sm_Instance.Push_GuildMembers(Convert.ToUInt64(sendPacket.SendPacket.guild_seq), recvPacket.guild_members.ToArray());

			if( NGuildMemberFrameGui.sm_Instance )
			{
				NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
			}
			if( NPanelGuildDetailDlg.sm_Instance != null )
			{
				NPanelGuildDetailDlg.sm_Instance.UpdateGui();
			}

			if (NPostSendSelect.sm_Instance != null)
				NPostSendSelect.sm_Instance.UpdateGuiFrame();

			if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.BaseInfo != null)
			{
				// For the player's own guild only, the grade is refreshed from the member entry
				// whose nickname equals m_NickName. If no entry matches, the grade stays as it
				// was.
				if( NGuildInven.sm_Instance.MyGuildInst.BaseInfo.guild_seq == sendPacket.SendPacket.guild_seq )
				{
					if (NUserInstance.sm_Instance != null)
					{
						NetGuildMemberInfo guildMemberInfo = NGuildInven.sm_Instance.Find_GuildMemberByNickName(sendPacket.SendPacket.guild_seq, NUserInstance.sm_Instance.m_NickName);
						if (guildMemberInfo != null)
                            NGuildInven.sm_Instance.GuildGrade = guildMemberInfo.guild_member_grade;
					}
				}
			}
		});

        yield return null;
	}
}

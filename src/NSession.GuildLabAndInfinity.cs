/*
 * Runs the client side of the guild laboratory, skill, training and gold requests, two anti-cheat
 * reports, and the start and finish of infinity games. Each coroutine fills a request packet from
 * its arguments or from singleton state, then calls Send with a callback that reads
 * req.RecvPacket. The callback writes the reply into shared singletons such as NGuildInven,
 * NUserInstance and NStageInstance, and then refreshes whichever GUI singletons are present. The
 * coroutine itself only yields once after Send, so every state change lives in the callback. The
 * infinity start requests store a game key in TryGameData, and Process_InfinityClear later sends
 * that key back, so a clear must follow a start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebPacket;

public partial class NSession : MonoBehaviour
{
    #region Guild Network

    /// <summary>
    /// Brings the player's guild membership up to date from the server. When the guild sequence
    /// changes, the join, create, request and lobby dialogs are closed and the main guild GUI is
    /// reset. For example, going from 1234 to 0 closes those dialogs, clears the sent troops and
    /// the guild inventory, and calls SetMainGui. Going from 0 to 0 skips all of that. The info GUI
    /// and top menu are refreshed in every case.
    /// </summary>
    public IEnumerator Process_GuildMyInfoUpdate()
    {
        var req = new GuildMyInfoUpdate();

        req.Send(() =>
                 {
                     var res = req.RecvPacket;

                     if (NGuildInven.sm_Instance != null)
                     {
                         // The old sequence is saved before it is overwritten, because the
                         // overwrite would otherwise make the change impossible to detect.
                         UInt64 beforeGuildSeq = NGuildInven.sm_Instance.GuildSeq;

                         // Convert.ToUInt64 throws if the reply value does not fit an unsigned
                         // 64-bit number, for example a negative one, and the rest of the callback
                         // would not run.
                         NGuildInven.sm_Instance.GuildSeq = Convert.ToUInt64(res.guild_seq);

                         if (NGuildInven.sm_Instance.GuildSeq != beforeGuildSeq)
                         {
                             // These dialog singletons are tested by Unity's implicit bool, which
                             // is also false for an object that has been destroyed but not yet
                             // nulled.
                             if (NPanelGuildJoinDlg.sm_Instance) NPanelGuildJoinDlg.sm_Instance.OnClick_Close();
                             if (NPanelGuildCreateDlg.sm_Instance) NPanelGuildCreateDlg.sm_Instance.OnClick_Close();
                             if (NPanelGuildRequestDlg.sm_Instance) NPanelGuildRequestDlg.sm_Instance.OnClick_Close();
                             if (NPanelGuildLobbyDlg.sm_Instance) NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

                             // Only a new sequence of 0 clears local guild data. A switch to
                             // another non-zero guild keeps the inventory and only closes dialogs.
                             if (NGuildInven.sm_Instance.GuildSeq == 0)
                             {
                                 NGuildInven.sm_Instance.Clear_MySendTroops();
                                 NGuildInven.sm_Instance.Clear();
                             }

                             if (NGuildManager.sm_Instance != null)
                             {
                                 NGuildManager.sm_Instance.SetMainGui();
                             }
                         }
                     }

                     // These two refreshes run whether or not the membership changed.
                     if (NGuildInfoGui.sm_Instance != null)
                     {
                         NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
                     }

                     if (NPanelTopMenu.sm_Instance != null)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }
                 });
        yield return null;
    }

    //길드 연구소 정보(1개, 전체)
    public IEnumerator Process_GuildLabInfo(NGuildLaboratory completeLab)
    {
        // Passing NGuildLaboratory.Max fetches the labs without checking any one lab for
        // completion and does a full tech GUI refresh. Any other value names the lab whose
        // completion is checked and the only lab the tech GUI refreshes.
        var req = new GuildLabInfo();
        req.SendPacket.labType = completeLab;

        req.Send(() =>
                 {
                     GuildLabInfo.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance)
                     {
                         // The stored lab info is updated only when the response carries a list.
                         if (res.labInfoList != null)
                             NGuildInven.sm_Instance.UpdateGuildLabinfo(res.labInfoList.ToArray());

                         // The finish notice needs three things: a non-empty list, a specific lab,
                         // and that lab reported as Normal. For example, completeLab = Castle with
                         // Castle listed as Normal shows "LAB_Dev_Finish". If Castle is still in
                         // research, or the call used Max, no notice appears.
                         if (res.labInfoList != null && res.labInfoList.Count > 0 && completeLab != NGuildLaboratory.Max)
                         {
                             NetGuildLabInfo targetLabState = res.labInfoList.Find(s => s != null && s.labType == completeLab);
                             if (targetLabState != null && targetLabState.labState == NGuildLabState.Normal)
                             {
                                 NNotice.OpenNotice(NUtil.Localize("LAB_Dev_Finish"));
                             }
                         }
                         

                         // After any reply, the store is made to contain a Castle entry. If none
                         // is found, a level 1 Normal Castle entry is appended, and the list is
                         // created first if it is null. Later Add calls in this file depend on
                         // that list existing.
                         if (NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Castle) == null)
                         {
                             if (NGuildInven.sm_Instance.GuildLabInfo == null)
                                 NGuildInven.sm_Instance.GuildLabInfo = new List<NetGuildLabInfo>();

                             if (NGuildInven.sm_Instance.GuildLabInfo == null)
                                 NGuildInven.sm_Instance.GuildLabInfo = new List<NetGuildLabInfo>();

                             var labinfo = new NetGuildLabInfo();
                             labinfo.labType = NGuildLaboratory.Castle;
                             labinfo.labLevel = 1;
                             labinfo.labState = NGuildLabState.Normal;

                             NGuildInven.sm_Instance.GuildLabInfo.Add(labinfo);
                         }
                     }

                     // A single-lab refresh is used when a specific lab was requested. Otherwise
                     // the whole tech GUI is rebuilt.
                     if (NGuildTechGui.sm_Instance != null)
                     {
                         if (completeLab != NGuildLaboratory.Max)
                         {
                             NGuildTechGui.sm_Instance.UpdateGuildTechGui(completeLab);
                         }
                         else
                         {
                             NGuildTechGui.sm_Instance.UpdateGuildTechGui();
                         }
                     }

                     // The training, skill and new-mark views are refreshed after every lab info
                     // reply, because they read the lab data just stored.
                     if (NGuildTrainingGui.sm_Instance != null)
                     {
                         NGuildTrainingGui.sm_Instance.UpdateGuildTrainingGui();
                     }

                     if (NGuildSkillGui.sm_Instance != null)
                     {
                         NGuildSkillGui.sm_Instance.UpdateGuildSkillGui();
                     }

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                 });
        yield return null;
    }

    //길드 연구소 연구 시작
    public IEnumerator Process_GuildLabResearch(NGuildLaboratory labType, UInt16 labLevel)
    {
        // Starts research of a lab at the given level. The reply carries the guild gold left after
        // the cost and the lab's new entry.
        var req = new GuildLabResearch();

        req.SendPacket.labType = labType;
        req.SendPacket.labLevel = labLevel;

        req.Send(() =>
                 {
                     GuildLabResearch.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance != null)
                     {
                         // Guild gold is replaced by the server's figure rather than reduced
                         // locally, so the client never computes the cost itself.
                         NGuildInven.sm_Instance.MyGuildInst.Gold = res.guildGold;
                         // An existing entry is updated field by field, so the list keeps the same
                         // object instance. Only a lab missing from the store gets the reply
                         // object added.
                         NetGuildLabInfo labinfo = NGuildInven.sm_Instance.FindGuildLabinfo(labType);
                         if (labinfo != null)
                         {
                             labinfo.labType = res.labInfo.labType;
                             labinfo.labLevel = res.labInfo.labLevel;
                             labinfo.labState = res.labInfo.labState;
                             labinfo.labResearchDate = res.labInfo.labResearchDate;
                         }
                         else
                         {
                             // GuildLabInfo must be non-null here. Process_GuildLabInfo is the
                             // code in this file that creates it when missing.
                             NGuildInven.sm_Instance.GuildLabInfo.Add(res.labInfo);
                         }
                        
                         // The new-lab state is recalculated after the store changes and before
                         // the new-mark refreshes further down.
                         NGuildInven.sm_Instance.Update_NewLab();
                     }

                     if (NGuildTechGui.sm_Instance)
                     {
                         NGuildTechGui.sm_Instance.UpdateGuildTechGui(labType);
                     }

                     if (NPanelGuildLaboratoryDlg.sm_Instance)
                     {
                         NPanelGuildLaboratoryDlg.sm_Instance.UpdateGuildLaboratoryDlg();
                     }

                     // The start notice appears whether or not the guild inventory exists.
                     NNotice.OpenNotice(NUtil.Localize("LAB_Dev_Start_Desc"));

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelTopMenu.sm_Instance != null)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }
                 });
        yield return null;
    }

    //길드 연구소 연구 취소
    public IEnumerator Process_GuildLabResearchCancel(NGuildLaboratory labType)
    {
        // Cancels a lab's research. Locally, only the lab state goes back to Normal; level and
        // research date are kept as they were.
        var req = new GuildLabResearchCancel();

        req.SendPacket.labType = labType;

        req.Send(() =>
                 {
                     GuildLabResearchCancel.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance)
                     {
                         NetGuildLabInfo labinfo = NGuildInven.sm_Instance.FindGuildLabinfo(labType);
                         if (labinfo != null)
                         {
                             // A lab missing from the store is left missing; cancelling never adds
                             // an entry.
                             labinfo.labState = NGuildLabState.Normal;
                         }
                        
                         NGuildInven.sm_Instance.Update_NewLab();
                     }

                     if (NGuildTechGui.sm_Instance)
                     {
                         NGuildTechGui.sm_Instance.UpdateGuildTechGui(labType);
                     }

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                     NNotice.OpenNotice(NUtil.Localize("LAB_Dev_Cancel_Desc"));
                 });
        yield return null;
    }

    //연구 지원
    public IEnumerator Process_GuildLabReasearchAssist(NGuildLaboratory labType, UInt16 labLevel, UInt32 gold, uint ruby)
    {
        // Spends the player's own gold and/or ruby to speed up a lab's research. The reply brings
        // the updated lab and the player's remaining currencies.
        var req = new GuildLabResearchAssist();

        req.SendPacket.labType = labType;
        req.SendPacket.labLevel = labLevel;
        req.SendPacket.spendGold = gold;
        req.SendPacket.spendRuby = ruby;

        req.Send(() =>
                 {
                     GuildLabResearchAssist.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance)
                     {
                         NetGuildLabInfo labinfo = NGuildInven.sm_Instance.FindGuildLabinfo(labType);
                         // Unlike starting research, an assist for a lab that is not in the store
                         // changes nothing in the store. labType itself is not copied from the
                         // reply.
                         if (labinfo != null)
                         {
                             labinfo.labLevel = res.labInfo.labLevel;
                             labinfo.labState = res.labInfo.labState;
                             labinfo.labResearchDate = res.labInfo.labResearchDate;
                         }
                     }

                     if (NGuildTechGui.sm_Instance)
                     {
                         NGuildTechGui.sm_Instance.UpdateGuildTechGui(labType);
                     }

                     if (NUserInstance.sm_Instance)
                     {
                         // Only the currencies actually spent are overwritten from the reply. For
                         // example, gold 500 and ruby 0 updates Gold and leaves Ruby as it was
                         // locally.
                         if (gold > 0)
                         {
                             NUserInstance.sm_Instance.Gold = res.userGold;
                         }
                         if (ruby > 0)
                         {
                             NUserInstance.sm_Instance.Ruby = res.userRuby;
                         }
                     }

                     if (NPanelTopMenu.sm_Instance)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }

                     // The two parts are integer divisions of the amounts sent, and remainders are
                     // dropped. With ASSIST_MIN_PER_GOLD of 10, 255 gold gives 25. Their sum fills
                     // the notice next to the localized lab name, whose key is built from the enum
                     // name, such as "GuildLaboratory_Castle".
                     int goldTime = (int) gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
                     int rubyTime = (int) ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
                     NNotice.OpenNotice(string.Format(NUtil.Localize("Label_LAB_ASSIST_RESULT")
                                                      , NUtil.Localize(string.Format("GuildLaboratory_{0}", labType.ToString()))
                                                      , goldTime + rubyTime));

                 });
        yield return null;
    }

    //길드 연구소 스킬 정보)
    public IEnumerator Process_GuildSkillInfo(UInt32 complete_key = 0)
    {
        // Fetches all guild skill states. The default complete_key of 0 means no skill is checked
        // for completion. A non-zero key names the skill whose finish notice may be shown.
        var req = new GuildSkillInfo();
        req.SendPacket.skillSeq = complete_key;

        req.Send(() =>
                 {
                     GuildSkillInfo.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance)
                     {
                         // The finish notice needs a list, a non-zero key, and that skill reported
                         // as Normal in the reply.
                         if (res.guildSkillInfoList != null && complete_key > 0)
                         {
                             NetGuildSkillInfo targetLabSkill = res.guildSkillInfoList.Find(s => s != null && s.skillSeq == complete_key);
                             bool isComplete = (targetLabSkill != null && targetLabSkill.skillState == NGuildSkillState.Normal) ? true : false;

                             if (isComplete)
                             {
                                 NNotice.OpenNotice(NUtil.Localize("LAB_SKILL_Dev_Finish"));
                             }
                             
                         }

                         // The stored list is replaced with the reply's list as is, including when
                         // the reply carries none. Finds, Adds and updates elsewhere in this file
                         // then work on this new list.
                         NGuildInven.sm_Instance.GuildSkillInfo = res.guildSkillInfoList;
                     }

                     if (NGuildSkillGui.sm_Instance != null)
                     {
                         NGuildSkillGui.sm_Instance.UpdateGuildSkillGui();
                     }

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                 });
        yield return null;
    }

    //연구 지원
    public IEnumerator Process_GuildSkillResearchAssist(UInt32 skillSeq, UInt16 skillLevel, UInt32 gold, UInt32 ruby)
    {
        // Skill version of the research assist. Unlike the lab assist, a skill missing from the
        // store is added from the reply.
        var req = new GuildSkillResearchAssist();

        req.SendPacket.skillSeq = skillSeq;
        req.SendPacket.skillLevel = skillLevel;
        req.SendPacket.spendGold = gold;
        req.SendPacket.spendRuby = ruby;

        req.Send(() =>
                 {
                     GuildSkillResearchAssist.Response res = req.RecvPacket;
                     if (NGuildInven.sm_Instance)
                     {
                         // Skill sequences are sent as UInt32 but looked up as int, so the same
                         // value is cast for the store, the GUI and the data table.
                         NetGuildSkillInfo guildSkillInfo = NGuildInven.sm_Instance.FindGuildSkillinfo((int)skillSeq);
                         if (guildSkillInfo != null)
                         {
                             guildSkillInfo.skillLevel = res.guildSkillInfo.skillLevel;
                             guildSkillInfo.skillResearchDate = res.guildSkillInfo.skillResearchDate;
                             guildSkillInfo.skillState = res.guildSkillInfo.skillState;
                         }
                         else
                         {
                             NGuildInven.sm_Instance.GuildSkillInfo.Add(res.guildSkillInfo);
                         }
                     }

                     if (NGuildSkillGui.sm_Instance)
                     {
                         NGuildSkillGui.sm_Instance.UpdateGuildSkillGui((int) skillSeq);
                     }

                     if (NUserInstance.sm_Instance)
                     {
                         // Gold and Ruby are always both overwritten from afterGold and afterRuby,
                         // even when one of them was not spent.
                         NUserInstance.sm_Instance.Gold = res.afterGold;
                         NUserInstance.sm_Instance.Ruby = res.afterRuby;
                     }

                     if (NPanelTopMenu.sm_Instance)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }

                     // The notice needs the skill's data entry to build its "LAB_SKILL_<type>"
                     // name key. If the skill is not in the data table, the store and GUI are
                     // still updated but no notice is shown.
                     NGuildSkillData skill = NDataManager.sm_Instance.FindGuildSkillData((int)skillSeq);
                     if (skill != null)
                     {
                         int goldTime = (int) gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
                         int rubyTime = (int) ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
                         NNotice.OpenNotice(string.Format(NUtil.Localize("Label_LAB_ASSIST_RESULT")
                                                          , NUtil.Localize(string.Format("LAB_SKILL_{0}",skill.m_GuildSkillType.ToString()))
                                                          , goldTime + rubyTime));
                     }


                 });
        yield return null;
    }

    //길드 스킬 개발 시작
    public IEnumerator Process_GuildSkillResearch(UInt32 skillSeq, UInt16 labLevel)
    {
        // Starts a skill's research. The labLevel argument is sent as the packet's skillLevel.
        var req = new GuildSkillResearch();

        req.SendPacket.skillSeq = skillSeq;
        req.SendPacket.skillLevel = labLevel;

        req.Send(() =>
                 {
                     GuildSkillResearch.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance != null)
                     {
                         // As with lab research, the guild's gold is taken from the reply instead
                         // of being reduced on the client.
                         NGuildInven.sm_Instance.MyGuildInst.Gold = res.guildGold;

                         // An existing skill entry keeps its instance and gets the reply's date,
                         // state and level. A new skill is appended to GuildSkillInfo, which must
                         // already be non-null, for example from Process_GuildSkillInfo.
                         NetGuildSkillInfo guildSkillInfo = NGuildInven.sm_Instance.FindGuildSkillinfo((int)skillSeq);
                         if (guildSkillInfo != null)
                         {
                             guildSkillInfo.skillResearchDate = res.guildSkillInfo.skillResearchDate;
                             guildSkillInfo.skillState = res.guildSkillInfo.skillState;
                             guildSkillInfo.skillLevel = res.guildSkillInfo.skillLevel;
                         }
                         else
                         {
                             NGuildInven.sm_Instance.GuildSkillInfo.Add(res.guildSkillInfo);
                         }

                         // The new-skill state is recalculated after the store change and before
                         // the new-mark refreshes below.
                         NGuildInven.sm_Instance.Update_NewSkill();
                     }

                     if (NGuildSkillGui.sm_Instance)
                     {
                         NGuildSkillGui.sm_Instance.UpdateGuildSkillGui((int) skillSeq);
                     }

                     NNotice.OpenNotice(NUtil.Localize("LAB_SKILL_Dev_StartDesc"));

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelTopMenu.sm_Instance != null)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }
                 });
        yield return null;
    }

    //훈련소 정보 업데이트
    public IEnumerator Process_GuildTrainingInfo()
    {
        // Replaces the whole training list with the server's list, then recalculates the
        // new-training state before refreshing the views.
        var req = new GuildTrainingInfo();

        req.Send(() =>
                 {
                     GuildTrainingInfo.Response res = req.RecvPacket;

                     if (NGuildInven.sm_Instance)
                     {
                         NGuildInven.sm_Instance.TrainingInfoList = res.trainingInfoList;

                         NGuildInven.sm_Instance.Update_NewTraining();
                     }

                     if (NGuildTrainingGui.sm_Instance != null)
                     {
                         NGuildTrainingGui.sm_Instance.UpdateGuildTrainingGui();
                     }

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                 });
        yield return null;
    }


    //훈련기간 끝
    public IEnumerator Process_GuildCardSendTraining(UInt64 cardSeq, byte sendType)
    {
        // Moves a card into or out of guild training. A sendType of 0 takes the card out: its flag
        // is cleared, its experience is taken from the reply, and its training entry is removed.
        // Any other value sends it in and records an entry.
        var req = new GuildCardSendTraining();

        req.SendPacket.cardSeq = cardSeq;
        req.SendPacket.sendType = sendType;

        req.Send(() =>
                 {
                     GuildCardSendTraining.Response res = req.RecvPacket;

                     // The user flag from the reply is applied only when sending a card in.
                     if (NUserInstance.sm_Instance != null && sendType > 0)
                     {
                         NUserInstance.sm_Instance.Flag = res.userFlag;
                     }

                     NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardSeq);
                     if (cardInst != null)
                     {
                         // Any non-zero sendType marks the card as in training.
                         cardInst.IsSendTraining = sendType == 0 ? false : true;
                         if (sendType == 0)
                         {
                             int gainCardExp = cardInst.GetTrainingEXP();
                             // Card experience is set to the server's total, not increased by a
                             // locally computed gain.
                             cardInst.m_CardExp = Convert.ToInt32(res.cardExp);
                         }


                         if (NHeroDeckInvenGui.sm_Instance != null)
                         {
                             NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession(true);
                         }
                     }

                     if (NGuildInven.sm_Instance != null)
                     {
                         // An existing entry always gets the reply's enter date. A new entry is
                         // created only when sending in, so taking out a card with no entry adds
                         // nothing.
                         NetGuildTrainingInfo guildTrainingInfo = NGuildInven.sm_Instance.FindGuildTraininfo(cardSeq);
                         if (guildTrainingInfo != null)
                         {
                             guildTrainingInfo.trainingEnterDate = res.trainingEnterDate;
                         }
                         else
                         {
                             if(sendType > 0)
                             {
                                 guildTrainingInfo = new NetGuildTrainingInfo();
                                 guildTrainingInfo.cardSeq = cardSeq;
                                 guildTrainingInfo.trainingEnterDate = res.trainingEnterDate;

                                 NGuildInven.sm_Instance.TrainingInfoList.Add(guildTrainingInfo);
                             }
                             
                         }

                         // When taking a card out, the entry is removed after the date update
                         // above. For example, card 77 with an entry gets its date written and is
                         // then removed.
                         if (sendType == 0)
                         {
                             NGuildInven.sm_Instance.RemoveGuildTraininfo(cardSeq);
                         }
                        
                         NGuildInven.sm_Instance.Update_NewTraining();
                     }

                     if (NGuildTrainingGui.sm_Instance)
                     {
                         NGuildTrainingGui.sm_Instance.UpdateGuildTrainingGui(cardSeq);
                     }

                     if (NSceneGuildRootGui.sm_Instance != null)
                     {
                         NSceneGuildRootGui.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelGuildLobbyDlg.sm_Instance != null)
                     {
                         NPanelGuildLobbyDlg.sm_Instance.UpdateGuildNewMark();
                     }

                     if (NPanelTopMenu.sm_Instance)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }

                 });
        yield return null;
    }

    //길드 금모금함 정보
    public IEnumerator Process_GuildGoldInfo()
    {
        // Refreshes the guild's gold from the server. The value is dropped when there is no guild
        // inventory or no guild instance.
        var req = new GuildGoldInfo();

        req.Send(() =>
                 {
                     GuildGoldInfo.Response res = req.RecvPacket;

                     NGuildInstance GuildInst = null;

                     if (NGuildInven.sm_Instance != null)
                     {
                         GuildInst = NGuildInven.sm_Instance.MyGuildInst;
                     }

                     if (GuildInst != null)
                     {
                         GuildInst.Gold = res.guild_gold;
                     }

                     if (NPanelTopMenu.sm_Instance != null)
                     {
                         NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                     }
                 });
        yield return null;
    }

    public IEnumerator Process_HackingUser(string hackingDescription)
    {
        // Reports a client-detected hacking description to the server. IsScreenCover is set false
        // here, while the guild requests above leave it at its default.
        var req = new HackingUser();
        req.IsScreenCover = false;
        req.SendPacket.HackingDescription = hackingDescription;

        req.Send(() =>
                 {
                     HackingUser.Response res = req.RecvPacket;

                     // The description is shown back only in the editor or to users whose type is
                     // MANAGER or higher. Other players see nothing.
                     if (Application.isEditor || (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_UserType >= UserType.MANAGER))
                     {
                         NOkMessageBox.OpenMessageBox("HackNotify", hackingDescription);
                     }
                 });
        yield return null;
    }


    public IEnumerator Process_BattleCheck()
    {
        // Sends the list from GetXmlMd5List so the server can compare the client's data files.
        // Like the hacking report, it does not set the screen cover.
        var req = new BattleCheck();
        req.IsScreenCover = false;

        req.SendPacket.check_resource = NDataManager.sm_Instance.GetXmlMd5List();

        req.Send(() =>
                 {
                     BattleCheck.Response res = req.RecvPacket;

                     // On a positive reply, a cheater entry of type XmlHackDetected is pushed and
                     // marked as already sent. Managers or the editor see a notice, and
                     // GotoTitleCo is started with 3.0f.
                     if( res.isHack_user == true )
                     {
                         if( NAntiCheaterManager.sm_Instance != null )
                         {
                             NAntiCheaterManager.NCheaterInfo cheaterInfo = NAntiCheaterManager.sm_Instance.PushCheater(NAntiCheaterManager.NCheaterType.XmlHackDetected);
                             if( cheaterInfo != null )
                                 cheaterInfo.m_Send   = true;
                         }

                         if (Application.isEditor || (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_UserType >= UserType.MANAGER))
                         {
                             NOkMessageBox.OpenMessageBox("HackNotify", "Hack detected");
                         }

                         if( sm_Session )
                             sm_Session.StartCoroutine( sm_Session.GotoTitleCo(3.0f) );
                     }

                 });
        yield return null;
    }


    public IEnumerator Process_InfinityTowerStartGame()
    {
        // Opens an infinity tower game for the stage in TryGameData using the selected troops. The
        // reply's game_key and check are stored in TryGameData for Process_InfinityClear to use.
        // NStageInstance and NCardTroopInven must both exist when this runs.
        var req = new InfinityTowerStartGame();

        req.SendPacket.stage_index = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
        req.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;

        req.Send(() =>
                 {
                     InfinityTowerStartGame.Response res = req.RecvPacket;

                     NStageInstance.sm_Instance.TryGameData.m_GameKey = res.game_key;
                     // This reads the same reply object as res, so check comes from this response.
                     NStageInstance.sm_Instance.TryGameData.m_HackCheck = req.RecvPacket.check;
                     NStageInstance.sm_Instance.OnProcess_InfinityTowerStart();

                 });
        yield return null;
    }

    public IEnumerator Process_InfinityGoldStartGame()
    {
        // Same flow as the tower start, but the reply is handed to OnProcess_InfinityGoldStart
        // instead.
        var req = new InfinityGoldStartGame();

        req.SendPacket.stage_index = ( int )NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
        req.SendPacket.select_troops_no = ( int )NCardTroopInven.sm_Instance.SelectedTroopsNo;

        req.Send( () =>
        {
            InfinityGoldStartGame.Response res = req.RecvPacket;

            NStageInstance.sm_Instance.TryGameData.m_GameKey = res.game_key;
            NStageInstance.sm_Instance.TryGameData.m_HackCheck = req.RecvPacket.check;
            NStageInstance.sm_Instance.OnProcess_InfinityGoldStart();
           
        } );
        yield return null;
    }

    public IEnumerator Process_InfinityClear(float waitTime, NGameResult gameResult)
    {
        // The wait happens only for a positive waitTime and a result other than EXIT. An exit is
        // reported at once, while other results wait, for example 2 seconds before sending.
        if( waitTime > 0 && gameResult != NGameResult.EXIT )
            yield return new WaitForSeconds( waitTime );

        var req = new InfinityTowerClearGame();
        // The game key sent back is the one stored by the last infinity start call, so a clear
        // without a start sends whatever TryGameData still holds.
        req.SendPacket.result.gameKey = NStageInstance.sm_Instance.TryGameData.m_GameKey;
        req.SendPacket.result.stageIndex = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex;
        req.SendPacket.result.result = gameResult;

        // Without a game manager, playTime keeps the packet's default value.
        if( NGameManager.sm_GameManager )
            req.SendPacket.result.playTime = NGameManager.sm_GameManager.GetPlayTime();

        // The survivor list is built only for a CLEAR. A player counts when its player, card
        // instance with positive Card_Seq and base info all exist and its state is NORMAL.
        if (gameResult == NGameResult.CLEAR && NDeckManager.sm_Instance != null)
        {
            
            req.SendPacket.lives_deck = new List<UInt64>();

            for( int ii = 0; ii < NDeckManager.sm_Instance.m_PlayerList.Count; ++ii )
            {
                NPlayerStateInfo playerList = NDeckManager.sm_Instance.m_PlayerList[ii];
                if( playerList.m_Player != null
                    && playerList.m_Player.CardInst != null 
                    && playerList.m_Player.CardInst.Card_Seq > 0 
                    && playerList.m_Player.CardInst.BaseInfo != null 
                    && playerList.m_Player.m_PlayerState == NPlayerState.NORMAL )
                {
                    // The sequence sent is BaseInfo.card_seq, not the Card_Seq that was checked
                    // above.
                    req.SendPacket.lives_deck.Add( (UInt64)playerList.m_Player.CardInst.BaseInfo.card_seq);
                }
            }
        }

        req.Send(() =>
                 {
                     // For EXIT, the reply is not read and no result, state or reward is applied.
                     if (gameResult == NGameResult.EXIT)
                         return;

                     InfinityTowerClearGame.Response res = req.RecvPacket;

                     // Result data is cleared before Success is set, so no field from a previous
                     // game survives into this result.
                     NStageInstance.sm_Instance.ResultGameData.Clear();
                     NStageInstance.sm_Instance.ResultGameData.Success = gameResult == NGameResult.CLEAR;

                     if (gameResult == NGameResult.CLEAR)
                     {
                         if (NUserInstance.sm_Instance)
                         {
                             NUserInstance.sm_Instance.TowerKey = res.po_lightkey;
                         }

                         // The user's experience is captured before ApplyRewardDatas runs below,
                         // so it holds the value from before this clear's rewards.
                         if (NUserInstance.sm_Instance != null)
                             NStageInstance.sm_Instance.ResultGameData.m_LastUserExp = NUserInstance.sm_Instance.UserExp;
                          
                         NStageInstance.sm_Instance.ResultGameData.baseInfo = res.game_result;
                         // The survivor sequences sent in the request are stored as strings for
                         // the stage instance.
                         NStageInstance.sm_Instance.Deck_Lives = req.SendPacket.lives_deck.ConvertAll<string>(Convert.ToString).ToArray();

                         NUserInstance.ApplyRewardDatas(res.game_result.reward_data_list.ToArray());

                         if (NGameManager.sm_GameManager)
                         {
                             NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameClear);
                         }

                         // Both infinity and dragon progress are set from the reply, whichever
                         // mode was played.
                         NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Infinity, res.infinity_last_clear_stage, true);
                         NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Dragon, res.dragon_last_clear_stage, true);

                         if (NAchieveInven.sm_Instance != null)
                         {
                             uint nAchieveDetailFilter = 0;
                             NAchieveDetailType detailType = NAchieveDetailType.Infi_StageClear;

                             if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                             {
                                 nAchieveDetailFilter = NUtil.IntToUint((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_Slot);

                                 if (NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode == NGameMode.Dragon)
                                 {
                                     detailType = NAchieveDetailType.Dragon_StageClear;
                                 }
                             }
                         }

                         // Wave level-up runs last, after rewards, stage depths and the clear
                         // state have been applied.
                         NStageInstance.sm_Instance.ProcWaveLevelUp();
                     }
                     else
                     {
                         // Any result other than CLEAR or EXIT puts the game manager into the fail
                         // state.
                         if (NGameManager.sm_GameManager)
                         {
                             NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameFail);
                         }
                     }
                 });
        yield return null;
    }

    #endregion Guild Network
}

/*
 * Runs the guild member panel. On open it asks the guild inventory for a fresh member list, and if
 * no request goes out it redraws the member frame from the data already held. Each frame it counts
 * down to five minutes after the guild's members-dirty time and shows the time left; once that
 * time passes it clears the label and asks for the list again. The leave and disband buttons check
 * the player's grade, and disband also checks the war state and member count, before opening a
 * yes/no box whose confirm callback, named by string, starts the matching session coroutine.
 */
using UnityEngine;
using System;

public class NPanelGuildMemberDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code can reach the open panel or see that
    /// none is open.
    /// </summary>
    public static NPanelGuildMemberDlg sm_Instance = null;

    public UILabel  m_TxReflashTime;
    
    
    protected virtual void Awake()
    {
        sm_Instance = this;
        // UpdateGui runs here and again in Start, so the list request or frame redraw is tried on
        // both calls.
        UpdateGui();
    }
    
    protected override void Start()
    {
        base.Start();
        UpdateGui();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    void Update()
    {        
        if (m_TxReflashTime != null && NGuildInven.sm_Instance != null && 
            NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null) {
            // Server time is used so the countdown follows the session clock; local time is used
            // only when there is no session.
            DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
            // Example: members marked dirty at 10:00 give a refresh time of 10:05, so at 10:03 the
            // label shows two minutes left.
            DateTime guildRefTime = NGuildInven.sm_Instance.MyGuildInst.m_Dirty_Members_Time + TimeSpan.FromMinutes(5);
            if (guildRefTime > now) {
                TimeSpan dirtyTime = guildRefTime - now;
                m_TxReflashTime.text = NUtil.GetTimeString(dirtyTime) + NUtil.Localize("Label_Guild_RefreshTime");
            }
            else {
                m_TxReflashTime.text = string.Empty;
                // This is reached on every Update while the refresh time is in the past, until
                // m_Dirty_Members_Time moves later than five minutes before now.
                NGuildInven.sm_Instance.Request_GuildMemberList(NGuildInven.sm_Instance.MyGuildInst.Seq, false);
            }
        }
    }
    
    // 탈퇴
    public void OnClick_Secede()
    {
        // Without a guild inventory the grade stays Normal, so leaving opens the confirm box
        // rather than the master refusal.
        NGuildGrade guildGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance != null) {
            guildGrade = NGuildInven.sm_Instance.GuildGrade;
        }
        
        if (guildGrade == NGuildGrade.Master) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                NUtil.Localize("Message_MasterIsNotSecede"));
        }
        else {
            // The delegate names Send_Secede by string, so renaming that method needs this string
            // changed as well.
            NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_GuildSecede"), new NEventDelegate(this, "Send_Secede"), null);
        }
    }
    
    // 길드 탈퇴(최종 전송)
    public void Send_Secede()
    {
        if( NSession.sm_Session != null) {
            // The coroutine runs on the session object, so closing this panel does not stop the
            // request.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildSecede());
        }
    }
    
    // 길드 폐쇄
    public void OnClick_Closure()
    {
        // Closure is refused whenever the guild war state is anything other than None.
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null && 
            NGuildInven.sm_Instance.MyGuildInst.War_State != NGuildWarState.None) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                NUtil.Localize("Message_GuildWarIsNotClosure"));
            return;
        }
        
        // Closure checks run in order: war state first, then grade, then member count, and the
        // first failing check shows its message.
        NGuildGrade guildGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance != null) {
            guildGrade = NGuildInven.sm_Instance.GuildGrade;
        }
        
        if (guildGrade == NGuildGrade.Master) {
            // 길드원 수 체크
            if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null && 
                NGuildInven.sm_Instance.MyGuildInst.Member_Count > 1) {
                // Example: a master with 3 members gets Message_NotGuildClosure, while a master
                // alone (count 1) reaches the confirm box; with no guild instance the count check
                // is skipped.
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                    NUtil.Localize("Message_NotGuildClosure"));
            }
            else {
                NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_GuildClosure"), new NEventDelegate(this, "Send_Closure"), null);
            }
        }
        else {
            // 해체 권한 없음.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"));
        }
    }
    
    // 길드 폐쇄(최종 전송)
    public void Send_Closure()
    {
        if(NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildClosure());
        }
    }
    
    /// <summary>
    /// Does nothing unless the member frame, guild inventory and own guild all exist.
    /// </summary>
    private void UpdateGui() 
    {
        if (NGuildMemberFrameGui.sm_Instance != null && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null) {
            // A false return is taken to mean no request was sent, so the frame is redrawn from
            // held data; on true nothing is redrawn here.
            if (NGuildInven.sm_Instance.Request_GuildMemberList(NGuildInven.sm_Instance.MyGuildInst.Seq, false) == false) {
                NGuildMemberFrameGui.sm_Instance.UpdateGuildMemberFrameGui();
            }
        }
    }
}

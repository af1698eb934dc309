/*
 * Shows the action panel for one guild member, chosen by setting MemberInfo, which redraws the
 * panel at once; Start redraws again for a member set before the panel started. The redraw
 * compares the viewer's own grade with the member's grade to decide which promote, demote and
 * expel buttons are hidden, then repositions the grid. Each action opens a confirm box whose
 * callback, named by string, checks master grade or the member's current grade again before
 * starting a session coroutine, and then closes the panel.
 */
using UnityEngine;
using System;

public class NPanelGuildMemberOptDlg : NGuiBase
{
    public static NPanelGuildMemberOptDlg sm_Instance;
    
    /// <summary>
    /// Null until MemberInfo is set; the redraw returns early while it is null, and the click
    /// handlers and confirm callbacks read its user_seq and nickname, so it must be set before any
    /// button is used.
    /// </summary>
    protected NetGuildMemberInfo    m_MemberInfo;
    
    public UILabel      m_TxUserName;
    public UILabel      m_TxUserGrade;
    public UIGrid       m_Grid;
    
    /// <summary>
    /// The redraw only ever deactivates these grade buttons, so a button hidden for one member
    /// stays hidden if MemberInfo is later set to another member on the same panel.
    /// </summary>
    public GameObject   m_BtnGradeToMaster;
    public GameObject   m_BtnGradeToSubMaster;
    public GameObject   m_BtnGradeToNormal;
    
    /// <summary>
    /// Hidden at the start of each redraw and shown again only when the viewer is master or
    /// sub-master and the member is Normal.
    /// </summary>
    public GameObject   m_BtnDeportation;
    
    public NetGuildMemberInfo MemberInfo {
        get { return m_MemberInfo; }
        set {
            m_MemberInfo = value;
            // Setting the member redraws immediately, so callers need no separate refresh.
            UpdateGuildMemberOptDlg();
        }
    }
    
    // Use this for initialization
    void Awake() {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        // Covers a member set before Start ran; with no member yet the redraw returns at once.
        UpdateGuildMemberOptDlg();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    private void UpdateGuildMemberOptDlg()
    {
        if (m_MemberInfo == null) {
            return;
        }
        
        // The member's grade is looked up in the guild inventory by user_seq rather than read from
        // m_MemberInfo.guild_member_grade; both grades fall back to Normal when there is no
        // inventory.
        NGuildGrade guildMemberGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance) {
            guildMemberGrade = NGuildInven.sm_Instance.GetGuildGrade(m_MemberInfo.user_seq);
        }
        
        NGuildGrade guildGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance) {
            guildGrade = NGuildInven.sm_Instance.GuildGrade;
        }        
        
        if (m_TxUserName != null) {
            m_TxUserName.text = m_MemberInfo.user_nickname;
        }
        
        if (m_TxUserGrade != null) {
            // Only the three grades get text; any other value leaves the label's previous text.
            switch (guildMemberGrade) {
                case NGuildGrade.Master:        m_TxUserGrade.text = NUtil.Localize("Label_Guild_Master");     break;
                case NGuildGrade.SubMaster:     m_TxUserGrade.text = NUtil.Localize("Label_Guild_SubMaster");  break;
                case NGuildGrade.Normal:        m_TxUserGrade.text = NUtil.Localize("Label_Guild_Normal");     break;    
            }
        }
        
        if (m_BtnDeportation != null) {
            m_BtnDeportation.SetActive(false);
        }
        
        // Example: a master viewing a Normal member hides to-master and to-normal, keeps
        // to-sub-master and shows expel; viewing a sub-master hides only to-sub-master; viewing a
        // Master hides all three. A sub-master or Normal viewer sees no grade buttons, and any
        // other viewer grade changes nothing beyond the hidden expel button.
        switch (guildGrade) {
            // 길드장은 부길드장 임명과 임명을 할수 있고 추방도 시킬수 있다. (단 자신은 이 권한에서 예외다.)
            case NGuildGrade.Master:
                switch (guildMemberGrade) {
                    case NGuildGrade.Master: 
                        if (m_BtnGradeToMaster != null) {
                            m_BtnGradeToMaster.SetActive(false); 
                        }
                        if (m_BtnGradeToSubMaster != null) {
                            m_BtnGradeToSubMaster.SetActive(false);
                        }
                        if (m_BtnGradeToNormal != null) {
                            m_BtnGradeToNormal.SetActive(false);
                        }
                        break;
                        
                    case NGuildGrade.SubMaster: 
                        // 부길드장이면 부길드장 임명버튼이 표시되지 않는다.
                        if (m_BtnGradeToSubMaster != null) {
                            m_BtnGradeToSubMaster.SetActive(false);
                        }
                        break;
                        
                    case NGuildGrade.Normal:
                        if (m_BtnGradeToMaster != null) {
                            m_BtnGradeToMaster.SetActive(false);
                        }
                        if (m_BtnGradeToNormal != null) {
                            m_BtnGradeToNormal.SetActive(false);
                        }
                        if (m_BtnDeportation != null) {
                            m_BtnDeportation.SetActive(true);
                        }
                        break;    
                }
                break;
                
            // 부 길드장은 일반단원 추방, 강퇴에 관련된 기능만 표시된다.
            case NGuildGrade.SubMaster:
                switch (guildMemberGrade) {
                    case NGuildGrade.Master: 
                        if (m_BtnGradeToMaster != null) {
                            m_BtnGradeToMaster.SetActive(false); 
                        }
                        if (m_BtnGradeToSubMaster != null) {
                            m_BtnGradeToSubMaster.SetActive(false);
                        }
                        if (m_BtnGradeToNormal != null) {
                            m_BtnGradeToNormal.SetActive(false);
                        }
                        break;
                        
                    case NGuildGrade.SubMaster: 
                        if (m_BtnGradeToMaster != null) {
                            m_BtnGradeToMaster.SetActive(false);
                        }
                        if (m_BtnGradeToSubMaster != null) {
                            m_BtnGradeToSubMaster.SetActive(false);
                        }
                        if (m_BtnGradeToNormal != null) {
                            m_BtnGradeToNormal.SetActive(false);
                        }
                        break;
                        
                    case NGuildGrade.Normal:
                        if (m_BtnGradeToMaster != null) {
                            m_BtnGradeToMaster.SetActive(false);
                        }
                        if (m_BtnGradeToSubMaster != null) {
                            m_BtnGradeToSubMaster.SetActive(false);
                        }
                        if (m_BtnGradeToNormal != null) {
                            m_BtnGradeToNormal.SetActive(false);
                        }
                        if (m_BtnDeportation != null) {
                            m_BtnDeportation.SetActive(true);
                        }
                        break;    
                }
                break;
                
            // 일반단원으로 등급변경은 일단 계획에 있지만 우선 폐지한다.(게임 모드상의 문제)
            case NGuildGrade.Normal:
                if (m_BtnGradeToMaster != null) {
                    m_BtnGradeToMaster.SetActive(false);
                }
                if (m_BtnGradeToSubMaster != null) {
                    m_BtnGradeToSubMaster.SetActive(false);
                }
                if (m_BtnGradeToNormal != null) {
                    m_BtnGradeToNormal.SetActive(false);
                }
                break;
        }
    
        if (m_Grid != null) {
            // Runs after all visibility changes so the layout uses the final set of active
            // buttons.
            m_Grid.Reposition();
        }
    }

    public void OnClick_GoldSend() {
        // A gold-send dialog is pushed only if none is open, but this panel closes either way,
        // even when no dialog was made.
        if (NPanelGuildGoldSendDlg.sm_Instance == null && NGuildManager.sm_Instance != null) {
            GameObject goPack = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildGoldSendDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (goPack != null) {
                NPanelGuildGoldSendDlg dlg = goPack.GetComponent<NPanelGuildGoldSendDlg>();
                if (dlg != null) {
                    // The recipient's seq and nickname are copied from the selected member.
                    dlg.ToUserSeq = m_MemberInfo.user_seq;
                    dlg.NickName = m_MemberInfo.user_nickname;
                }
            }
        }
        
        OnClick_Close();
    }
    
    public void OnClick_TransferMaster() {
        // Only a notice is shown; no transfer request is sent.
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                    NUtil.Localize("Message_Common_ComingSoon"));
        
        OnClick_Close();
    }
    
    public void OnClick_NominateMaster() {
        DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
        // The check uses >=, so a member last seen exactly the limit's number of days ago is
        // refused; the age is measured against server time when a session exists.
        if ((now - m_MemberInfo.last_login_time).TotalDays >= NConstantsCS.GuildDefine.GUILD_MEMBER_GRADE_OVER_DAY) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                    NUtil.Localize("Guild_NominateMaster_LongTimeNotLogin"));
            return;
        }
        
        // The localized text is a format string with the nickname as {0}; confirming calls
        // _NominateMaster.
        NMessageBoxYesNo.OpenMessageBoxYesNo(string.Format(NUtil.Localize("Guild_NominateMaster"),
                            m_MemberInfo.user_nickname), new NEventDelegate(this, "_NominateMaster"), null);
    }
    
    public void OnClick_NominateSubMaster() {
        NMessageBoxYesNo.OpenMessageBoxYesNo(string.Format(NUtil.Localize("Guild_NominateSubMaster"),
                            m_MemberInfo.user_nickname), new NEventDelegate(this, "_NominateSubMaster"), null);
    }
    
    public void OnClick_DismissSubMaster() {
        NMessageBoxYesNo.OpenMessageBoxYesNo(string.Format(NUtil.Localize("Guild_DismissSubMaster"),
                            m_MemberInfo.user_nickname), new NEventDelegate(this, "_DismissSubMaster"), null);
    }
    
    public void OnClick_Deportation() {
        // Authority comes from the guild inventory's Deportation check, separate from the grade
        // logic that decided whether the button was shown.
        if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Deportation)) {
            NMessageBoxYesNo.OpenMessageBoxYesNo(
                string.Format(NUtil.Localize("Message_Guild_Deportation"), m_MemberInfo.user_nickname),
                    new NEventDelegate(this,"_Deportation"), null);            
        }
        else {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("ERROR_GUILD_PERMISSION"));
        }        
    }

    // 길드원(멤버) 추방
    public void _Deportation() {
        if( NSession.sm_Session != null) {
            // The coroutine runs on the session, so closing this panel right after does not stop
            // the request.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildMemberDeportation(m_MemberInfo.user_seq));
        }
        
        OnClick_Close();
    }

    // 길드원(멤버)을 길드원(단장)으로 변경
    public void _NominateMaster() {
        // Grade is checked again when the confirm box is answered, not only when it opened; with
        // no guild inventory the check is skipped and the request goes out.
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("ERROR_GUILD_PERMISSION"));
            return;
        }
        
        if( NSession.sm_Session != null) {
            // The same coroutine serves promotion to master, promotion to sub-master and
            // dismissal, set apart only by the target grade passed.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildMemberGradeChange(m_MemberInfo.user_seq, NGuildGrade.Master));
        }
        
        OnClick_Close();
    }
    
    // 길드원(멤버)을 길드원(부단장)으로 변경
    public void _NominateSubMaster() {
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("ERROR_GUILD_PERMISSION"));
            return;
        }
        // Uses the grade stored in m_MemberInfo, unlike the redraw, which asks the guild
        // inventory.
        if (m_MemberInfo.guild_member_grade == NGuildGrade.SubMaster) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("Message_Guild_Already_SubMaster"));
            return;
        }
        if( NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildMemberGradeChange(m_MemberInfo.user_seq, NGuildGrade.SubMaster));
        }
        
        OnClick_Close();
    }
    
    // 길드원(부단장)을 길드원(멤버)으로 변경
    public void _DismissSubMaster() {
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("ERROR_GUILD_PERMISSION"));
            return;
        }
        // Only a current sub-master can be dismissed; any other grade gets
        // Message_Guild_No_SubMaster and nothing is sent.
        if (m_MemberInfo.guild_member_grade != NGuildGrade.SubMaster) {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("Message_Guild_No_SubMaster"));
            return;
        }
        if( NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildMemberGradeChange(m_MemberInfo.user_seq, NGuildGrade.Normal));
        }
        
        OnClick_Close();
    }   
} // NPanelGuildMemberOptDlg

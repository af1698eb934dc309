/*
 * Shows the guild's current notice in a label and, on the confirm click, sends the label text to
 * the server as a guild info edit. Before sending it refuses text with banned words, a viewer
 * without notice authority, or text equal to the stored notice; each refusal shows a message box
 * and leaves the panel open. Otherwise the stored intro is copied into the same request and the
 * panel closes.
 */
using UnityEngine;

public class NPanelGuildNoticeDlg : NGuiBase
{
    public static NPanelGuildNoticeDlg sm_Instance = null;
    
    public UILabel  m_TxGuildNotice;  
    
    protected virtual void Awake() {
        sm_Instance = this;
    }
    
    protected override void Start()
    {
        base.Start();
        UpdateGuildNoticeDlg();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }    
    
    private void UpdateGuildNoticeDlg()
    {
        NGuildInstance guildInst = null;
        if (NGuildInven.sm_Instance != null) {
            guildInst = NGuildInven.sm_Instance.MyGuildInst;
        }
        
        if (guildInst != null && m_TxGuildNotice != null) {
            // Filled once in Start, so later changes to the stored notice do not reach the label.
            m_TxGuildNotice.text = guildInst.Notice;
        }
    }
    
    public void OnSubmit_GuildNotice() {
    }
    
    public void OnClick_GuildNotice() {
        if (m_TxGuildNotice != null) {
            // Starts empty and gets the notice and intro only after the checks below pass.
            NetGuildInfo guildInfo = new NetGuildInfo();
            
            if (NBadWordManager.sm_Instance.IsBadWordContain(m_TxGuildNotice.text)) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("Message_Guild_Edit_Err1"));
                return;
            }
            
            if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Notice) == false) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                                NUtil.Localize("ERROR_GUILD_PERMISSION_NOTICE"));
                return;
            }
            
            if (m_TxGuildNotice != null) {
                // CompareTo returns 0 for equal strings, so unchanged text is refused before any
                // request is made.
                if (NGuildInven.sm_Instance.MyGuildInst.Notice.CompareTo(m_TxGuildNotice.text) == 0) {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                                NUtil.Localize("ERROR_GUILD_PERMISSION_NO_CHANGE"));
                    return;
                }
                
                // 반영된 길드 정보를 전송
                guildInfo.guild_notice = m_TxGuildNotice.text;
                
                if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null) {
                    // The stored intro is sent alongside the new notice; an empty string is used
                    // when no guild is held.
                    guildInfo.guild_intro = NGuildInven.sm_Instance.MyGuildInst.Intro;
                }
                else {
                    guildInfo.guild_intro = string.Empty;
                }
            }
            
            if (NSession.sm_Session != null) {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildInfoEdit(guildInfo, false, true, false));
            }
        }
        
        // Also reached when the label is missing, in which case the panel closes without sending.
        OnClick_Close();
    }
    
} // NPanelGuildNoticeDlg

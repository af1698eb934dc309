/*
 * Shows the guild's current tax ratio and shared gold, and its edit button opens the tax dialog.
 * The labels are filled once in Start and stay blank when there is no guild instance.
 */
using UnityEngine;

public class NPanelGuildTexHelpDlg : NGuiBase
{
    public static NPanelGuildTexHelpDlg sm_Instance;

    public UILabel m_GuildTex = null;
    public UILabel m_GuildGold = null;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        UpdateGuildTexHelpDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void UpdateGuildTexHelpDlg()
    {
        NGuildInstance MyGuildInst = null;
        if (NGuildInven.sm_Instance != null)
        {
            MyGuildInst = NGuildInven.sm_Instance.MyGuildInst;
        }

        if (MyGuildInst == null)
            return;

        // 세율
        if (m_GuildTex != null)
        {
            m_GuildTex.text = MyGuildInst.TaxRatio.ToString()+"%";
        }

        // 길드 공유자금
        if (m_GuildGold != null)
        {
            m_GuildGold.text = MyGuildInst.Gold.ToString();
        }
    }

    /// <summary>
    /// Pushes the tax dialog only when none is open, so it is not opened twice, and then closes
    /// this help dialog either way.
    /// </summary>
    public void OnClick_GuildTexEdit()
    {      
        if (NPanelGuildTexDlg.sm_Instance == null)
        {
            if (NGuildManager.sm_Instance != null)
            {
                NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTexDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            }
        }

        OnClick_Close();
    }
}

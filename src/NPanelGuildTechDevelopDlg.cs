/*
 * Shows the guild fund cost, the duration and a help line for raising a guild laboratory to its
 * next level, then asks the server to research it. Assigning GuildLabInfo or Start refreshes the
 * labels from the lab type and level. The develop button checks the guild's gold against the
 * next-level cost before it starts the session coroutine and closes.
 */
using System;
using UnityEngine;

public class NPanelGuildTechDevelopDlg : NGuiBase
{
    public static NPanelGuildTechDevelopDlg sm_Instance = null;

    protected NetGuildLabInfo m_GuildLabInfo = null;
    public NetGuildLabInfo GuildLabInfo
    {
        get { return m_GuildLabInfo; }
        // Assigning refreshes the labels at once; Start refreshes again after the object starts.
        set { m_GuildLabInfo = value; UpdateGuildTechDevelopDlg(); }
    }

    // GUI
    public UISprite m_SpTechPic;
    public UILabel m_TxDevelopHelp;
    public UILabel m_TxDevelopTime;
    public UILabel m_TxGuildGold;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        UpdateGuildTechDevelopDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    void UpdateGuildTechDevelopDlg()
    {
        if (m_GuildLabInfo == null)
            return;

        // Cost, time and help text all describe the level after the current one.
        int nextLv = m_GuildLabInfo.labLevel + 1;

        // Add Tech Pic.
        if (m_SpTechPic != null)
        {
            // The sprite name is the lab type's enum name with no prefix.
            m_SpTechPic.spriteName = m_GuildLabInfo.labType.ToString();
        }

        // Guild Fund.
        if (m_TxGuildGold != null)
        {
            uint researchGold = NGuildInven.GuildLabResearchGold(m_GuildLabInfo.labType, (ushort)nextLv);

            m_TxGuildGold.text = NUtil.GetMoneyString(researchGold.ToString());
        }

        // Develop Time.
        if (m_TxDevelopTime != null)
        {
            int DevelopTechMin = 0;
            // The castle lab uses its own multiplier and base; e.g. nextLv 2 with a multiplier of
            // 60 and a base of 120 gives 240 minutes.
            if (m_GuildLabInfo.labType == NGuildLaboratory.Castle)
            {
                DevelopTechMin = (nextLv * NConstantsCS.GuildDefine.CASTLE_DEVELOP_MUL_MIN) + NConstantsCS.GuildDefine.CASTLE_DEVELOP_BASE_MIN;
            }
            else
            {
                DevelopTechMin = (nextLv * NConstantsCS.GuildDefine.DEVELOP_MUL_MIN) + NConstantsCS.GuildDefine.DEVELOP_BASE_MIN;
            }

            System.TimeSpan Developtechtime = new System.TimeSpan(0, DevelopTechMin,  0);
            m_TxDevelopTime.text = NUtil.GetTimeString(Developtechtime);
        }

        // Develp Help.
        if (m_TxDevelopHelp != null)
        {
            // The help text uses the next level and a localized name keyed by the lab type.
            m_TxDevelopHelp.text = string.Format(NUtil.Localize("Fomat_Guild_Develop_Up"), m_GuildLabInfo.labLevel + 1, NUtil.Localize(string.Format("GuildLaboratory_{0}", m_GuildLabInfo.labType.ToString())));
        }
    }

    /// <summary>
    /// Blocks the request when the guild cannot pay. Without a guild inventory or instance, the
    /// check is skipped and the request is still sent.
    /// </summary>
    public void OnClick_GuildTeckDevelop()
    {
        // 자료 이상시 리턴
        if (m_GuildLabInfo == null)
            return;

        // 마실돈 체크
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
        {
            int nextLv = m_GuildLabInfo.labLevel + 1;
            uint researchGold = NGuildInven.GuildLabResearchGold(m_GuildLabInfo.labType, (ushort)nextLv);

            // 잔여 마실돈 체크
            if (researchGold > NGuildInven.sm_Instance.MyGuildInst.Gold)
            {
                // Positive shortfall, because this branch needs the cost to exceed the guild's
                // gold.
                ulong gold = researchGold - NGuildInven.sm_Instance.MyGuildInst.Gold;
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Guild_ShotGold"), NUtil.GetMoneyString(gold.ToString())));
                return;
            }
        }

        // 서버로 전송
        if(NSession.sm_Session)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildLabResearch(m_GuildLabInfo.labType, (UInt16)(m_GuildLabInfo.labLevel + 1)));
        }

        OnClick_Close();
    }

}

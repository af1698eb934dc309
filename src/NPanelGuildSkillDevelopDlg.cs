/*
 * Shows the guild fund cost, the duration and a help line for researching a guild skill's next
 * level, then asks the server to start it. Assigning GuildSkillInfo or Start refreshes the labels
 * from the skill data table. The enhance button compares the next-level cost with the guild's gold
 * before it starts the session coroutine and closes.
 */
using System;
using UnityEngine;

public class NPanelGuildSkillDevelopDlg : NGuiBase
{
    public static NPanelGuildSkillDevelopDlg sm_Instance = null;

    protected NetGuildSkillInfo m_GuildSkillInfo = null;
    public NetGuildSkillInfo GuildSkillInfo
    {
        get { return m_GuildSkillInfo; }
        // Assigning refreshes the labels at once; Start repeats the refresh for info set before
        // the object started.
        set { m_GuildSkillInfo = value; UpdateGuildSkillDevelopDlg(); }
    }

    // GUI
    public UISprite m_SpSkillPic;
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

        UpdateGuildSkillDevelopDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Does nothing when no info is set or the skill sequence has no table entry, so the labels
    /// keep their previous text.
    /// </summary>
    void UpdateGuildSkillDevelopDlg()
    {
        if (m_GuildSkillInfo == null)
            return;

        NGuildSkillData guildSkillData = NDataManager.sm_Instance.FindGuildSkillData((int)m_GuildSkillInfo.skillSeq);
        if (guildSkillData == null)
            return;

        // Cost, duration and help text all describe the level after the current one.
        int nextLv = m_GuildSkillInfo.skillLevel + 1;

        // Add Skill Pic.
        if (m_SpSkillPic != null)
        {
            m_SpSkillPic.spriteName = string.Format("skGuild{0}", guildSkillData.m_GuildSkillType.ToString());
        }

        // Guild Fund.
        if (m_TxGuildGold != null)
        {
            uint researchGold = NGuildInven.GuildSkillResearchGold((ushort)nextLv);

            m_TxGuildGold.text = NUtil.GetMoneyString(researchGold.ToString());
        }

        // Develop Time.
        if (m_TxDevelopTime != null)
        {
            int DevelopSkillMin = 0;
            // The duration comes from the inventory's lab formula, not from the constants the
            // assist dialog uses for its progress bar.
            DevelopSkillMin = NGuildInven.GetLabAbility_DevelopSkillMin(nextLv);

            System.TimeSpan DevelopSkilltime = new System.TimeSpan(0, DevelopSkillMin,  0);
            m_TxDevelopTime.text = NUtil.GetTimeString(DevelopSkilltime);
        }

        // Develp Help.
        if (m_TxDevelopHelp != null)
        {
            m_TxDevelopHelp.text = string.Format(NUtil.Localize("Fomat_Guild_Skill_Up"), (m_GuildSkillInfo.skillLevel + 1), NUtil.Localize(string.Format("LAB_SKILL_{0}", guildSkillData.m_GuildSkillType.ToString())));
        }
    }

    /// <summary>
    /// Rejects the request when the guild's gold is below the next-level cost. The check is skipped
    /// when there is no guild inventory or guild instance, and the request is sent anyway.
    /// </summary>
    public void OnClick_EnhanceSkill()
    {
        // 자료 이상시 리턴
        if (m_GuildSkillInfo == null)
            return;

        NGuildSkillData guildSkillData = NDataManager.sm_Instance.FindGuildSkillData((int)m_GuildSkillInfo.skillSeq);
        if (guildSkillData == null)
            return;

        // 마실돈 체크
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
        {
            int nextLv = m_GuildSkillInfo.skillLevel + 1;
            uint researchGold = NGuildInven.GuildSkillResearchGold((ushort)nextLv);

            // 잔여 마실돈 체크
            if (researchGold > NGuildInven.sm_Instance.MyGuildInst.Gold)
            {
                // Only reached when the cost exceeds the funds, so the shortfall is positive.
                ulong gold = researchGold - NGuildInven.sm_Instance.MyGuildInst.Gold;
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Guild_ShotGold"), NUtil.GetMoneyString(gold.ToString())));
                return;
            }
        }

        // 서버로 전송
        if (NSession.sm_Session)
        {
            // The level asked for is current plus one, matching the cost the player was shown.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildSkillResearch(m_GuildSkillInfo.skillSeq, (UInt16)(m_GuildSkillInfo.skillLevel + 1)));
        }

        OnClick_Close();
    }

}

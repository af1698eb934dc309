/*
 * Draws one guild skill slot from a NetGuildSkillInfo: caption, icon, level out of MAX_SKILL_LEVEL
 * in a state color, a master border, and either a research progress bar or text saying whether the
 * skill can be developed. Assigning SkillInfo redraws the slot. While research runs, Update
 * refreshes the remaining time and the bar once per second. The redraw also sets DevelopState,
 * which NGuildSkillGui reads before opening the develop dialog, and a click passes the slot's
 * skill type to that panel.
 */
using UnityEngine;
using System;

public class NGuildSkillGuiObj : MonoBehaviour
{
    NetGuildSkillInfo m_SkillInfo = null;
    public NetGuildSkillInfo SkillInfo
    {
		get
        {
            return m_SkillInfo;
        }
		set
        {
			m_SkillInfo = value;
			UpdateGuildSkillGuiObj();
        }
    }

    public UILabel m_TxCaption;
    public UISprite m_SkillPic;
    public UISlider m_SlProgress;
    public UILabel m_TxProgress;

    public UILabel m_TxSkillDevIng;

    public UILabel m_TxLevel;
    public UILabel m_TxSkillState;

    /// <summary>
    /// Index 0 is used for level 0, index 1 for levels from 1 to below max, and index 2 at
    /// MAX_SKILL_LEVEL; a shorter array leaves the level text white.
    /// </summary>
    public Color[] m_StateColors;

    public GameObject m_MasterBorder;

    public UIToggle m_TgSelected;

    void Start()
    {
        if (m_SlProgress != null)
        {
            m_SlProgress.gameObject.SetActive(false);
        }

        if (m_TxSkillState != null)
        {
            m_TxSkillState.gameObject.SetActive(false);
        }

        UpdateGuildSkillGuiObj();
    }

    /// <summary>
    /// Seconds since the last progress update. The redraw sets it to 1, so the next Update
    /// refreshes at once.
    /// </summary>
    float m_ProcTime = 0;
    void Update()
    {
        // Runs only while the bar is shown, which the redraw does only in the Research state.
        // Unscaled time keeps the countdown going when the time scale changes.
        if (m_SkillInfo != null && m_SlProgress != null && m_SlProgress.gameObject.active)
        {
            m_ProcTime += Time.unscaledDeltaTime;
            if (m_ProcTime >= 1.0f)
            {
                m_ProcTime = 0.0f;

                // Server time is used when a session exists, so the countdown is measured on the
                // same clock as skillResearchDate.
                DateTime currentTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                TimeSpan announce = m_SkillInfo.skillResearchDate - currentTime;

                if (m_TxProgress != null)
                {
                    m_TxProgress.text = NUtil.GetTimeString(announce);
                }

                // Once the end time passes, the slot switches itself to Normal and redraws, then
                // requests fresh data for this skill.
                if (announce.TotalSeconds <= 0)
                {
                    m_SkillInfo.skillState = NGuildSkillState.Normal;
                    UpdateGuildSkillGuiObj();

                    if (NGuildInven.sm_Instance)
                    {
                        NGuildInven.sm_Instance.Request_GuildSkillInfo(true, m_SkillInfo.skillSeq);
                    }
                    return;
                }

                int maxLabValue = 0;
                int nextLevel = m_SkillInfo.skillLevel + 1;
                // The research length in minutes for the next level gives the start time. For a
                // 60-minute research with 15 minutes left, 45 minutes have passed and the bar
                // shows 0.75, clamped to 0..1.
                maxLabValue = NGuildInven.GetLabAbility_DevelopSkillMin(nextLevel);

                DateTime startTime = m_SkillInfo.skillResearchDate.Subtract(new TimeSpan(0, maxLabValue, 0));
                TimeSpan annouce_Start = currentTime - startTime;
                
                double progress = annouce_Start.TotalMinutes / maxLabValue;
                m_SlProgress.value = Mathf.Clamp((float)progress, 0.0f, 1.0f);
            }
        }
    }

    public void UpdateGuildSkillGuiObj()
    {
        m_ProcTime = 1.0f;

        if (m_SkillInfo == null)
        {
            return;
        }

        NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData((int)m_SkillInfo.skillSeq);
        if (skillData == null)
        {
            return;
        }

        Color newColor = Color.white;
        if (m_StateColors != null)
        {
            int stateColorIndex = 0;
            if (m_SkillInfo.skillLevel == NConstantsCS.GuildSkill.MAX_SKILL_LEVEL)
            {
                stateColorIndex = 2;
            }
            else if (m_SkillInfo.skillLevel > 0)
            {
                stateColorIndex = 1;
            }

            if (m_StateColors.Length > stateColorIndex)
            {
                newColor = m_StateColors[stateColorIndex];
            }
        }

        if (m_TxCaption != null)
        {
            m_TxCaption.text = NUtil.Localize(string.Format("LAB_SKILL_{0}", skillData.m_GuildSkillType.ToString()));
        }

        if (m_SkillPic != null)
        {
            m_SkillPic.spriteName = string.Format("skGuild{0}", skillData.m_GuildSkillType.ToString());
        }

        if (m_TxLevel != null)
        {
            m_TxLevel.text = string.Format("{0} / {1}", m_SkillInfo.skillLevel, NConstantsCS.GuildSkill.MAX_SKILL_LEVEL);
            m_TxLevel.color = newColor;
        }
        if (m_MasterBorder != null)
        {
            m_MasterBorder.SetActive(m_SkillInfo.skillLevel == NConstantsCS.GuildSkill.MAX_SKILL_LEVEL);
        }

        // During research the bar replaces the state text; level 0 uses the opening label and
        // higher levels use the developing label.
        if (m_SkillInfo.skillState == NGuildSkillState.Research)
        {
            if (m_SlProgress != null)
            {
                m_SlProgress.gameObject.SetActive(true);
            }
            if (m_TxSkillDevIng != null)
            {
                string ingStr = m_SkillInfo.skillLevel <= 0 ? NUtil.Localize("LAB_SKILL_Dev_opening") : NUtil.Localize("LAB_SKILL_Dev_ing");
                m_TxSkillDevIng.text = ingStr;
            }
            if (m_TxSkillState != null)
            {
                m_TxSkillState.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_SlProgress != null)
            {
                m_SlProgress.gameObject.SetActive(false);
            }
            if (m_TxSkillState != null)
            {
                m_TxSkillState.gameObject.SetActive(true);
            }

            // skillLabLevel is the highest skill level the skill lab allows. With no lab entry,
            // the level-0 value is used; without NGuildInven it stays 0.
            int skillLabLevel = 0;
            int nCurrentLevel = 0;
            if (NGuildInven.sm_Instance != null)
            {
                NetGuildLabInfo netGuildLab = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Skill);
                if (netGuildLab != null)
                {
                    skillLabLevel = NGuildInven.GetLabAbility_Skill_SkillLevel(netGuildLab.labLevel);
                    nCurrentLevel = netGuildLab.labLevel;
                }
                else
                {
                    skillLabLevel = NGuildInven.GetLabAbility_Skill_SkillLevel(0);
                }
            }

            string message = string.Empty;
            // At max level the message stays empty and m_DevelopState keeps its previous value.
            if (m_SkillInfo.skillLevel >= NConstantsCS.GuildSkill.MAX_SKILL_LEVEL)
            {}
            else if (skillLabLevel > m_SkillInfo.skillLevel)
            {
                // The lab allows a higher level, so the state is 0 unless the parent check below
                // changes it.
                message = m_SkillInfo.skillLevel <= 0 ? NUtil.Localize("LAB_SKILL_Dev_OpenAble") : NUtil.Localize("LAB_SKILL_Dev_Able");
                m_DevelopState = 0;

                // A skill with m_ParentId needs its parent at m_ParentEnhance or higher; a parent
                // with no server entry counts as not reached and gives state 2.
                if (skillData.m_ParentId > 0)
                {
                    NGuildSkillData parentSkill = NDataManager.sm_Instance.FindGuildSkillData(skillData.m_ParentId);
                    if (parentSkill != null)
                    {
                        NetGuildSkillInfo parentSkillInfo = NGuildInven.sm_Instance.FindGuildSkillinfo(parentSkill.m_GuildSkillIndex);
                        bool couldDevelop = true;
                        if (parentSkillInfo == null || ( parentSkillInfo != null && parentSkillInfo.skillLevel < skillData.m_ParentEnhance))
                        {
                            couldDevelop = false;
                        }

                        if (!couldDevelop)
                        {
                            string parentName = NUtil.Localize(string.Format("LAB_SKILL_{0}", parentSkill.m_GuildSkillType.ToString()));
                            message = string.Format(NUtil.Localize("LAB_SKILL_Dev_NeedParentSkill"), parentName, skillData.m_ParentEnhance);

                            m_DevelopState = 2;
                        }
                    }
                }
            }
            else
            {
                // The lab cap is at or below the skill level, so the state is 1. The message gets
                // the current lab level plus 1, for example 4 at lab level 3.
                message = string.Format(NUtil.Localize("LAB_SKILL_Dev_NeedResearch"), nCurrentLevel + 1);
                m_DevelopState = 1;
            }

            if (m_TxSkillState != null)
            {
                m_TxSkillState.text = message;
            }
        }
    }

    /// <summary>
    /// 0 means it can be developed, 1 that the skill lab is too low, 2 that the parent skill is too
    /// low. It is set only outside the research branch.
    /// </summary>
    protected int m_DevelopState = 0;
    public int DevelopState
    {
        get
        {
            return m_DevelopState;
        }
    }

    public void OnClick_SelectSkill()
    {
        if (NGuildSkillGui.sm_Instance)
        {
            NGuildSkillGui.sm_Instance.SelectGuildSkillGui(GetGuildSkillType());
        }
    }

    /// <summary>
    /// Finds the type through the skill data for skillSeq; returns NGuildSkillType.Max when there
    /// is no info or no data.
    /// </summary>
    public NGuildSkillType GetGuildSkillType()
    {
        if (m_SkillInfo != null)
        {
            NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData((int)m_SkillInfo.skillSeq);
            if (skillData != null)
            {
                return skillData.m_GuildSkillType;
            }
        }
        return NGuildSkillType.Max;
    }
}

/*
 * Shows the guild skill panel: one slot per skill, built from a prefab under fixed parent objects,
 * plus a detail area with a level caption, ability text and three action buttons. The first
 * refresh asks NGuildInven for laboratory and skill info and stops if either request returns true;
 * a later call builds the slots or refreshes the ones already built. Each slot gets the server
 * copy of its skill info, or a placeholder holding only the skill sequence. Selecting a skill
 * stores its type, and the develop and assist click handlers use that type to find the slot and
 * open the matching dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGuildSkillGui : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; slots call SelectGuildSkillGui through it when
    /// clicked.
    /// </summary>
    public static NGuildSkillGui sm_Instance = null;

    public GameObject m_GuildSkillGuiPrefab;
    /// <summary>
    /// One parent per skill slot; the parent at index ti gets the skill whose data id is ti + 1,
    /// and a null parent gets no slot.
    /// </summary>
    public GameObject[] m_SkillParentList;
    public UIScrollView	m_ScrollView;

    public UILabel m_TxCurLabAbilityLevel;
    public UILabel m_TxLabAbility;

    /// <summary>
    /// Filled with the skill type name, so Ad gives the localization key LAB_SKILL_Ad.
    /// </summary>
    const string StrSkillCaptionFormat = "LAB_SKILL_{0}";

    /// <summary>
    /// Stays null until the slots are built; UpdateGuildSkillGui uses null to choose building over
    /// refreshing.
    /// </summary>
    List< NGuildSkillGuiObj > m_SkillGuiObjList = null;

    /// <summary>
    /// Tells the develop and assist handlers which slot to act on; starts at Ad, the skill that is
    /// selected after the slots are built.
    /// </summary>
    protected NGuildSkillType m_SelectGuildSkillType = NGuildSkillType.Ad;

    public GameObject m_BtnAssistObj;
    public GameObject m_BtnDevelopObj;
    public GameObject m_BtnDevelopOpenObj;

    void Awake()
    {
        sm_Instance = this;
        // Awake runs before Start, so the data requests or the slot build begin as soon as the
        // panel is created.
        UpdateGuildSkillGui();
    }

	protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Refreshes one skill after its server data changes. The first slot with the same sequence
    /// gets the new info, and the SkillInfo setter redraws it. The buttons are then set from this
    /// skill's state. Nothing changes when NGuildInven has no entry for skillSeq. The loop reads
    /// m_SkillGuiObjList.Count, so the slots must already be built.
    /// </summary>
    public void UpdateGuildSkillGui(int skillSeq)
    {
        NetGuildSkillInfo netskill = null;
        if (NGuildInven.sm_Instance != null)
        {
            netskill = NGuildInven.sm_Instance.FindGuildSkillinfo(skillSeq);
        }

        if (netskill == null)
        {
            return;
        }

        for (int ti = 0; ti < m_SkillGuiObjList.Count; ++ti)
        {
            if (m_SkillGuiObjList[ti] != null && m_SkillGuiObjList[ti].SkillInfo != null &&
                m_SkillGuiObjList[ti].SkillInfo.skillSeq == skillSeq)
            {
                m_SkillGuiObjList[ti].SkillInfo = netskill;
                break;
            }
        }

        // While research is running, only the assist button shows. Otherwise level 0 shows the
        // open button and any positive level shows develop; unlike SelectGuildSkillGui, this
        // method sets no upper level cap.
        if (netskill.skillState == NGuildSkillState.Research)
        {
            if (m_BtnAssistObj != null)
            {
                m_BtnAssistObj.SetActive(true);
            }
            if (m_BtnDevelopObj != null)
            {
                m_BtnDevelopObj.SetActive(false);
            }
            if (m_BtnDevelopOpenObj != null)
            {
                m_BtnDevelopOpenObj.SetActive(false);
            }
        }
        else
        {
            if (m_BtnAssistObj != null)
            {
                m_BtnAssistObj.SetActive(false);
            }
            if (m_BtnDevelopObj != null)
            {
                m_BtnDevelopObj.SetActive(netskill.skillLevel > 0);
            }
            if (m_BtnDevelopOpenObj != null)
            {
                m_BtnDevelopOpenObj.SetActive(netskill.skillLevel <= 0);
            }
        }		
    }

    public void UpdateGuildSkillGui()
    {
        if (NGuildInven.sm_Instance != null)
        {
            // If either request call returns true, the method returns before touching any slot.
            // Skill info is requested only after the lab request returns false.
            if ( NGuildInven.sm_Instance.Request_GuildLabInfo(false, NGuildLaboratory.Max ) )
                return;

            if (NGuildInven.sm_Instance.Request_GuildSkillInfo(false, 0))
                return;
        }

        if (m_SkillGuiObjList != null)
        {
            // The slot at list index ti is paired with skill data ti + 1, the same id the build
            // branch used for parent index ti.
            for (int ti = 0; ti < m_SkillGuiObjList.Count; ++ti)
            {
                if (m_SkillGuiObjList[ti] == null)
                    continue;

                NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(ti + 1);
                if (skillData == null)
                    continue;

                // Like the build branch, this line checks that NGuildInven.sm_Instance
                // is non-null.
                NetGuildSkillInfo netskill = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.FindGuildSkillinfo(skillData.m_GuildSkillType) : null;
                // A server entry replaces the slot's info and redraws it. Otherwise the slot
                // redraws the info it already holds, so changes to the lab level or a parent skill
                // still reach its state text.
                if (netskill != null)
                {
                    m_SkillGuiObjList[ti].SkillInfo = netskill;
                }
                else
                {
                    m_SkillGuiObjList[ti].UpdateGuildSkillGuiObj();
                }
            }
        }
        else
        {
            if (m_GuildSkillGuiPrefab != null && m_SkillParentList != null)
            {
                // The list is created before the loop, so later calls take the refresh branch even
                // if no slot was added.
                m_SkillGuiObjList = new List<NGuildSkillGuiObj>();

                for (int ti = 0; ti < m_SkillParentList.Length; ++ti)
                {
                    if (m_SkillParentList[ti] == null)
                        continue;

                    NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(ti + 1);
                    if (skillData == null)
                        continue;

                    NetGuildSkillInfo netskill = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.FindGuildSkillinfo(skillData.m_GuildSkillType) : null;
                    // Skills the server has not reported still get a slot, using a new info object
                    // with only skillSeq set to the data's index.
                    if (netskill == null)
                    {
                        netskill = new NetGuildSkillInfo();
                        netskill.skillSeq = (uint)skillData.m_GuildSkillIndex;
                    }

                    if (netskill == null)
                        continue;

                    GameObject slotObj = AddChild(m_SkillParentList[ti], m_GuildSkillGuiPrefab, false);
                    NGuildSkillGuiObj guiObj = slotObj.GetComponent<NGuildSkillGuiObj>();
                    if (guiObj != null)
                    {
                        guiObj.SkillInfo = netskill;
                    }

                    // A drag that starts on a slot scrolls the list only if the slot has a
                    // UIDragScrollView pointing at m_ScrollView; one is added when the prefab
                    // lacks it.
                    UIDragScrollView dragScroll = slotObj.GetComponent<UIDragScrollView>();
                    if (dragScroll == null)
                    {
                        dragScroll = slotObj.AddComponent<UIDragScrollView>();
                    }

                    if (dragScroll != null)
                    {
                        dragScroll.scrollView = m_ScrollView;
                    }

                    // guiObj is added even when it is null; every loop over the list skips null
                    // entries.
                    m_SkillGuiObjList.Add(guiObj);
                }
    
                // Ad is selected once after the build, so the detail area and buttons show a skill
                // from the start.
                SelectGuildSkillGui(NGuildSkillType.Ad);
            }
        }
    }

    /// <summary>
    /// Makes a skill the current one. It stores the type, ticks the toggle of the first slot of
    /// that type that has a toggle, then fills the caption, ability text and buttons from that
    /// slot's skill.
    /// </summary>
    public void SelectGuildSkillGui(NGuildSkillType guildSkillType)
    {
        m_SelectGuildSkillType = guildSkillType;
        
        NGuildSkillGuiObj SelectObj = null;
        for (int ti = 0; ti < m_SkillGuiObjList.Count; ++ti)
        {
            SelectObj = m_SkillGuiObjList[ti];
            if (SelectObj != null && SelectObj.GetGuildSkillType() == guildSkillType && SelectObj.m_TgSelected != null)
            {
                SelectObj.m_TgSelected.value = true;
                break;
            }
        }

        // Stops when the list is empty or the slot held in SelectObj has no info.
        if (SelectObj == null || SelectObj.SkillInfo == null)
        {
            return;
        }

        NetGuildSkillInfo netskill = null;
        // The slot's sequence is used to look up the latest server entry; when there is none, a
        // placeholder with the same sequence stands in.
        if (NGuildInven.sm_Instance != null)
        {
            netskill = NGuildInven.sm_Instance.FindGuildSkillinfo((int)SelectObj.SkillInfo.skillSeq);
        }
        if (netskill == null)
        {
            netskill = new NetGuildSkillInfo();
            netskill.skillSeq = SelectObj.SkillInfo.skillSeq;
        }
        
        string str = GetSkillAbilityString(SelectObj.SkillInfo);

        string caption = string.Empty;
        string ability = string.Empty;
        string develop = string.Empty;
        // A skill at level 0 is captioned "Lv.1". At level 3, Ad shows "Lv.3 " followed by the
        // localized LAB_SKILL_Ad text.
        if (netskill.skillLevel <= 0)
        {
            caption = string.Format("Lv.1 {0}", NUtil.Localize(string.Format(StrSkillCaptionFormat, SelectObj.GetGuildSkillType().ToString())));
        }
        else
        {
            caption = string.Format("Lv.{0} {1}", netskill.skillLevel, NUtil.Localize(string.Format(StrSkillCaptionFormat, SelectObj.GetGuildSkillType().ToString())));
        }

        if (m_TxCurLabAbilityLevel != null)
        {
            m_TxCurLabAbilityLevel.text = caption;
        }
        if (m_TxLabAbility != null)
        {
            m_TxLabAbility.text = str;
        }

        // During research only the assist button shows. Otherwise develop shows for levels from 1
        // up to one below MAX_LABORATORY_LEVEL, and open shows only at level 0.
        if (netskill.skillState == NGuildSkillState.Research)
        {
            if (m_BtnAssistObj != null)
            {
                m_BtnAssistObj.SetActive(true);
            }
            if (m_BtnDevelopObj != null)
            {
                m_BtnDevelopObj.SetActive(false);
            }
            if (m_BtnDevelopOpenObj != null)
            {
                m_BtnDevelopOpenObj.SetActive(false);
            }
        }
        else
        {
            if (m_BtnAssistObj != null)
            {
                m_BtnAssistObj.SetActive(false);
            }
            if (m_BtnDevelopObj != null)
            {
                m_BtnDevelopObj.SetActive(netskill.skillLevel > 0 && netskill.skillLevel < NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL);
            }
            if (m_BtnDevelopOpenObj != null)
            {
                m_BtnDevelopOpenObj.SetActive(netskill.skillLevel <= 0);
            }
        }		
    }

    /// <summary>
    /// Builds the detail text. The localized LAB_ABILITY_SKILL_&lt;type&gt; string is used as a
    /// format for the current ability value. When the skill can still level up, a second line
    /// compares the current and next values. Returns empty for null input or an empty localized
    /// string.
    /// </summary>
    public string GetSkillAbilityString(NetGuildSkillInfo netskill)
    {
        if (netskill == null)
        {
            return string.Empty;
        }

        NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData((int)netskill.skillSeq);
        string ret = NUtil.Localize(string.Format("LAB_ABILITY_SKILL_{0}", skillData.m_GuildSkillType.ToString()));
        if (string.IsNullOrEmpty(ret))
        {
            return string.Empty;
        }

        // Level 0 is treated as level 1 when reading the values.
        ushort skillLevel = netskill.skillLevel > 0 ? netskill.skillLevel : (ushort)1;

        string str = string.Empty;
        float basevalue = 0.0f;
        float newvalue = 0.0f;
        string abilityFormat = "{0}%";

        // Each case reads the value at the current level and at the next level from the matching
        // NGuildInven function; a type not listed leaves both values at 0.
        switch (skillData.m_GuildSkillType)
        {
            case NGuildSkillType.Ad:
                {
                    basevalue = NGuildInven.GetSkillAbility_Ad(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_Ad((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.Armor:
                {
                    basevalue = NGuildInven.GetSkillAbility_Armor(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_Armor((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.CardChance:
                {
                    basevalue = NGuildInven.GetSkillAbility_CardChance(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_CardChance((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.GoldPersent:
                {
                    basevalue = NGuildInven.GetSkillAbility_GoldPersent(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_GoldPersent((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.Ap:
                {
                    basevalue = NGuildInven.GetSkillAbility_Ap(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_Ap((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.Resist:
                {
                    basevalue = NGuildInven.GetSkillAbility_Resist(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_Resist((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.ItemChance:
                {
                    basevalue = NGuildInven.GetSkillAbility_ItemChance(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_ItemChance((ushort)(skillLevel + 1));
                }
                break;

            case NGuildSkillType.Life:
                {
                    basevalue = NGuildInven.GetSkillAbility_Life(skillLevel);
                    newvalue = NGuildInven.GetSkillAbility_Life((ushort)(skillLevel + 1));
                }
                break;
        }

        str = string.Format(ret, basevalue);

        // The compare line appears only for opened skills below MAX_LABORATORY_LEVEL. If the
        // current value were 4 and the next 6, LAB_SKILL_Dev_Ability would be filled with "4%" and
        // "6%" and added after a newline.
        if (netskill.skillLevel > 0 && netskill.skillLevel < NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL)
        {
            string strBase = string.Format(abilityFormat, basevalue);
            string strAdd = string.Format(abilityFormat, newvalue);

            string develop = string.Format(NUtil.Localize("LAB_SKILL_Dev_Ability"), strBase, strAdd);
            str = string.Format("{0}\n{1}", str, develop);
        }

        return str;
    }

    /// <summary>
    /// Maps a skill type to its data index and returns the slot whose info has that sequence.
    /// Returns null when the slots are not built, the type has no data, or no slot matches.
    /// </summary>
    NGuildSkillGuiObj FindSkillGuiObj(NGuildSkillType guildSkillType)
    {
        if (m_SkillGuiObjList != null)
        {
            NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(guildSkillType);
            if (skillData == null)
            {
                return null;
            }
            
            for (int ti = 0; ti < m_SkillGuiObjList.Count; ++ti)
            {
                if (m_SkillGuiObjList[ti] != null && m_SkillGuiObjList[ti].SkillInfo != null
                    && (int)m_SkillGuiObjList[ti].SkillInfo.skillSeq == skillData.m_GuildSkillIndex)
                {
                    return m_SkillGuiObjList[ti];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Opens the assist dialog with the selected slot's info, or with a placeholder built from the
    /// type's data when no slot holds it. No dialog opens if one already exists or there is no
    /// guild manager.
    /// </summary>
    public void OnClick_SkillDevelopAssist()
    {
        NetGuildSkillInfo netSkill = null;

        NGuildSkillGuiObj skillGuiObj = FindSkillGuiObj(m_SelectGuildSkillType);
        if (skillGuiObj != null)
        {
            netSkill = skillGuiObj.SkillInfo;
        }
        
        if (netSkill == null)
        {
            NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(m_SelectGuildSkillType);
            if (skillData == null)
            {
                return;
            }

            netSkill = new NetGuildSkillInfo();
            netSkill.skillSeq = (uint)skillData.m_GuildSkillIndex;
        }
      
        if (NPanelGuildSkillAssistDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
        {
            GameObject guobj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildSkillAssistDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (guobj != null)
            {
                NPanelGuildSkillAssistDlg guilddlg = guobj.GetComponent<NPanelGuildSkillAssistDlg>();
                if (guilddlg != null)
                {
                    guilddlg.GuildSkillInfo = netSkill;
                }
            }
        }
    }

    public void OnClick_SkillDevelop()
    {
        NetGuildSkillInfo netSkill = null;

        NGuildSkillGuiObj skillGuiObj = FindSkillGuiObj(m_SelectGuildSkillType);
        if (skillGuiObj != null)
        {
            netSkill = skillGuiObj.SkillInfo;

            // DevelopState 1 means the skill lab is too low: the message box gets this panel and
            // the name GoToGuildLab for its button. State 2 means the parent skill is not
            // developed far enough, and the box only informs.
            if (skillGuiObj.DevelopState == 1)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("LAB_SKILL_Dev_Error_NeedSkillLab"),
                    NUtil.Localize("LAB_Dev_Do"), this, "GoToGuildLab");

                return;
            }
            else if (skillGuiObj.DevelopState == 2)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("LAB_SKILL_Dev_Error_NeedPreSkillDev"), null, string.Empty);
                return;
            }
        }

        if (netSkill == null)
        {
            NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(m_SelectGuildSkillType);
            if (skillData == null)
            {
                return;
            }

            netSkill = new NetGuildSkillInfo();
            netSkill.skillSeq = (uint)skillData.m_GuildSkillIndex;
        }

        // Same single-instance rule as the assist dialog: an existing develop dialog or a missing
        // guild manager means no dialog opens.
        if (NPanelGuildSkillDevelopDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
        {
            GameObject guobj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildSkillDevelopDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (guobj != null)
            {
                NPanelGuildSkillDevelopDlg guilddlg = guobj.GetComponent<NPanelGuildSkillDevelopDlg>();
                if (guilddlg != null)
                {
                    guilddlg.GuildSkillInfo = netSkill;
                }
            }
        }
    }

    /// <summary>
    /// Sets the reserved root menu to the laboratory and asks the root to apply it, then closes
    /// this panel. If the root is absent, the panel only closes.
    /// </summary>
    public void GoToGuildLab()
    {
        if (NSceneGuildRootGui.sm_Instance != null)
        {
            NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_LABORATORY;
            NSceneGuildRootGui.sm_Instance.UpdateToggleReservation();
        }

        OnClick_Close();
    }
}

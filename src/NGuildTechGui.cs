/*
 * Runs a guild laboratory panel made of a scrolling list of lab entries, a detail pane for the
 * selected lab, and assist, cancel and develop buttons. UpdateGuildTechGui() rebuilds the list and
 * selects Castle, while the overload that takes a lab refreshes one entry's data and re-selects
 * it. SelectGuildTechGui records the choice in m_SelectedGuildLab. The click handlers later use
 * that field to look up live lab data from NGuildInven.sm_Instance. Each handler checks research
 * state, authority and Castle level before it opens a dialog or starts a session coroutine.
 */
using UnityEngine;

/// <summary>
/// List entries are children of the inherited mGrid, created with AddItemSelf, and each carries an
/// NGuildTechGuiObj that holds its lab record.
/// </summary>
public class NGuildTechGui : NAddScrollViewItem {
    public UIScrollView         m_AbilityUIScrollView;
    public UITable              m_AbilityTable;
    public UILabel              m_TxCurLabAbility;
    public UILabel              m_TxCurLabAbilityLevel;
    public UILabel              m_TxNextLabAbility;
    public UILabel              m_TxNextLabAbilityLevel;
    /// <summary>
    /// Start hides these three buttons. SelectGuildTechGui then shows either assist and cancel, or
    /// develop alone, depending on the lab's research state.
    /// </summary>
    public GameObject           m_BtnAssistObj = null;
    public GameObject           m_BtnCancleObj = null;
    public GameObject           m_BtnDevelopObj = null;

    /// <summary>
    /// Written only by SelectGuildTechGui. It is the lab that the cancel, assist and develop
    /// handlers act on, so those handlers depend on a selection having been made first.
    /// </summary>
    protected NGuildLaboratory  m_SelectedGuildLab;

#region Property

    public NGuildLaboratory SelectedGuildLab
    {
        get { return m_SelectedGuildLab; }
        set { m_SelectedGuildLab = value; }
    }
#endregion
#region System
    void Awake()
    {
        // Other code reaches the live panel through this static reference, which is cleared again
        // in OnDestroy.
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();

        // Buttons and detail labels stay hidden until the first SelectGuildTechGui call fills
        // them, so no stale or empty text shows before a lab is chosen.
        if (m_BtnAssistObj != null) { m_BtnAssistObj.SetActive(false); }
        if (m_BtnCancleObj != null) { m_BtnCancleObj.SetActive(false); }
        if (m_BtnDevelopObj != null) { m_BtnDevelopObj.SetActive(false); }
        if (m_TxCurLabAbility != null) 	     { m_TxCurLabAbility.gameObject.SetActive(false);      }
        if (m_TxCurLabAbilityLevel != null)  { m_TxCurLabAbilityLevel.gameObject.SetActive(false); }
        if (m_TxNextLabAbility != null) 	 { m_TxNextLabAbility.gameObject.SetActive(false); }
        if (m_TxNextLabAbilityLevel != null) { m_TxNextLabAbilityLevel.gameObject.SetActive(false); }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }
#endregion
    /// <summary>
    /// Returns without touching the list or the selection when no inventory exists or it holds no
    /// record for guildLab. Otherwise it gives the first active matching entry the fresh record and
    /// then re-selects the lab to redraw the detail pane.
    /// </summary>
    public void UpdateGuildTechGui(NGuildLaboratory guildLab)
    {
        NetGuildLabInfo labInfo = null;
        if (NGuildInven.sm_Instance != null)
        {
            labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(guildLab);
        }
        if (labInfo == null) { return; }

        for (int ii = 0; ii < mGrid.transform.childCount; ++ii)
        {
            Transform traChild = mGrid.transform.GetChild(ii);
            // Inactive children are skipped, so only visible entries can match.
            if (traChild == null || traChild.gameObject.active == false) { continue; }

            NGuildTechGuiObj guiObj = traChild.GetComponent<NGuildTechGuiObj>();
            if (guiObj != null && guiObj.LabInfo != null && guiObj.LabInfo.labType == guildLab)
            {
                guiObj.LabInfo = labInfo;
                break;
            }
        }
        SelectGuildTechGui(guildLab);
    }
    /// <summary>
    /// Clears the list, adds one entry for each of Castle, Training and Skill, lays the list out,
    /// then selects Castle.
    /// </summary>
    public void UpdateGuildTechGui()
    {
        ClearScrollView();
        NetGuildLabInfo labInfo = null;
        // Walks integer values from Castle's value up to 8. The switch has cases only for Castle,
        // Training and Skill, so every other value adds nothing.
        for (int ii = (int)NGuildLaboratory.Castle; ii < 9; ++ii)
        {
            NGuildLaboratory labType = (NGuildLaboratory)ii;
            switch (labType)
            {
                case NGuildLaboratory.Castle:
                case NGuildLaboratory.Training:
                case NGuildLaboratory.Skill:
                {
                    GameObject addItemObj = AddItemSelf();
                    if (addItemObj != null)
                    {
                        NGuildTechGuiObj guiObj = addItemObj.GetComponent<NGuildTechGuiObj>();
                        if (guiObj != null)
                        {
                            labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(labType);
                            // A lab with no stored record still gets an entry, backed by a
                            // placeholder that has only labType set.
                            if (labInfo == null)
                            {
                                labInfo = new NetGuildLabInfo();
                                labInfo.labType = labType;
                            }
                            guiObj.LabInfo = labInfo;
                        }
                    }
                }
                break;
            }
        }
        // Layout runs before the selection so the Castle entry's toggle is set on an arranged
        // list.
        RePosition(false);
        SelectGuildTechGui(NGuildLaboratory.Castle);
    }
    /// <summary>
    /// Builds the detail text from the stored record, or from a placeholder when none exists. It
    /// sets the matching entry's toggle, shows the button set for the research state, and then
    /// re-lays-out the ability table.
    /// </summary>
    public void SelectGuildTechGui(NGuildLaboratory guildLab)
    {
        m_SelectedGuildLab = guildLab;

        NetGuildLabInfo labInfo = null;
        if (NGuildInven.sm_Instance != null)
        {
            labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(guildLab);
        }
        if (labInfo == null) 
        {
            labInfo = new NetGuildLabInfo();
            labInfo.labType = guildLab;
            // Only a Castle placeholder is given level 1. Other kinds keep the constructor's
            // level, which the level check below treats as unbuilt when it is zero or less.
            if (guildLab == NGuildLaboratory.Castle) { labInfo.labLevel = 1; }
        }

        NGuildTechGuiObj guildTechObj = FindNGuildTechGuiObj(guildLab);
        if (guildTechObj != null && guildTechObj.m_TgSelected != null)
        {
            guildTechObj.m_TgSelected.value = true;
        }
        string sCurLabAbility = string.Empty;
        string sCurLabAbilityLevel = string.Empty;
        string sNextLabAbility = string.Empty;
        string sNextLabAbilityLevel = string.Empty;
        // A level of zero or less shows level 1's ability as the current one, with no next-level
        // text. For example, level 3 gives "Lv.3 <name>" with the level 3 ability, and "Lv.4
        // <name>" with the level 4 ability as the next step.
        if (labInfo.labLevel <= 0)
        {
            sCurLabAbility = GetLabAbilityString(guildLab, 1);
            sCurLabAbilityLevel = string.Format("Lv.1 {0}", NUtil.Localize(string.Format("GuildLaboratory_{0}", labInfo.labType.ToString())));
        }
        else
        {
            sCurLabAbility = GetLabAbilityString(guildLab, labInfo.labLevel);
            sCurLabAbilityLevel = string.Format("Lv.{0} {1}", labInfo.labLevel, NUtil.Localize(string.Format("GuildLaboratory_{0}", labInfo.labType.ToString())));
            sNextLabAbility = GetLabAbilityString(guildLab, (ushort)(labInfo.labLevel + 1));
            sNextLabAbilityLevel = string.Format("Lv.{0} {1}", (labInfo.labLevel + 1), NUtil.Localize(string.Format("GuildLaboratory_{0}", labInfo.labType.ToString())));
        }
        if (m_TxCurLabAbility != null)
        {
            m_TxCurLabAbility.gameObject.SetActive(true);
            m_TxCurLabAbility.text = sCurLabAbility;
        }
        if (m_TxCurLabAbilityLevel != null)
        {
            m_TxCurLabAbilityLevel.gameObject.SetActive(true);
            m_TxCurLabAbilityLevel.text = sCurLabAbilityLevel;
        }
        if (m_TxNextLabAbility != null)
        {
            // The next-level rows appear only when the level is above zero and below
            // MAX_LABORATORY_LEVEL. At the maximum level there is nothing to show, so they are
            // hidden.
            if (labInfo.labLevel > 0 && labInfo.labLevel < NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL)
            {
                m_TxNextLabAbility.gameObject.SetActive(true);
                m_TxNextLabAbility.text = sNextLabAbility;
            }
            else
            {
                m_TxNextLabAbility.gameObject.SetActive(false);
            }
        }
        if (m_TxNextLabAbilityLevel != null)
        {
            if (labInfo.labLevel > 0 && labInfo.labLevel < NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL)
            {
                m_TxNextLabAbilityLevel.gameObject.SetActive(true);
                m_TxNextLabAbilityLevel.text = sNextLabAbilityLevel;
            }
            else
            {
                m_TxNextLabAbilityLevel.gameObject.SetActive(false);
            }
        }

        // While the lab is researching, the player can assist or cancel. Otherwise the player can
        // only start a new development.
        if (labInfo.labState == NGuildLabState.Research)
        {
            if (m_BtnAssistObj != null) { m_BtnAssistObj.SetActive(true); }
            if (m_BtnCancleObj != null) { m_BtnCancleObj.SetActive(true); }
            if (m_BtnDevelopObj != null) { m_BtnDevelopObj.SetActive(false); }
        }
        else
        {
            if (m_BtnAssistObj != null) { m_BtnAssistObj.SetActive(false); }
            if (m_BtnCancleObj != null) { m_BtnCancleObj.SetActive(false); }
            if (m_BtnDevelopObj != null) { m_BtnDevelopObj.SetActive(true); }
        }

        // The label texts change in length, so the table is repositioned and the scroll view reset
        // to keep the pane laid out from the top.
        if (m_AbilityTable != null) { m_AbilityTable.Reposition(); }
        if (m_AbilityUIScrollView != null) { m_AbilityUIScrollView.ResetPosition(); }
    }
    /// <summary>
    /// Returns the first active list entry whose record has the given lab type, or null when none
    /// matches.
    /// </summary>
    NGuildTechGuiObj FindNGuildTechGuiObj(NGuildLaboratory guildLaboratory)
    {
        for (int ii = 0; ii < mGrid.transform.childCount; ++ii)
        {
            Transform traChild = mGrid.transform.GetChild(ii);
            if (traChild == null || traChild.gameObject.active == false) { continue; }

            NGuildTechGuiObj guiObj = traChild.GetComponent<NGuildTechGuiObj>();
            if (guiObj != null && guiObj.LabInfo != null && guiObj.LabInfo.labType == guildLaboratory)
            {
                return guiObj;
            }
        }
        return null;
    }
    /// <summary>
    /// Loads a localized format string keyed by the lab name and fills it with that lab's values at
    /// the given level from static NGuildInven getters. It returns empty when the key localizes to
    /// empty, or when the lab type has no case below.
    /// </summary>
    public string GetLabAbilityString(NGuildLaboratory guildLab, ushort level)
    {
        string sAbility = NUtil.Localize(string.Format("LAB_ABILITY_{0}", guildLab.ToString()));
        if (string.IsNullOrEmpty(sAbility))
        {
            return string.Empty;
        }
        string sLabAbility = string.Empty;
        switch (guildLab)
        {
            case NGuildLaboratory.Castle:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Castle_MaxGuildMember(level), NGuildInven.GetLabAbility_Castle_Building(level));
                break;
            case NGuildLaboratory.Training:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Training_TrainMemberCnt(level), NGuildInven.GetLabAbility_Training_ExpPerTime(level));
                break;
            case NGuildLaboratory.Shop:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Shop_ProductLevel(level), NGuildInven.GetLabAbility_Shop_PurchaseCnt(level));
                break;
            case NGuildLaboratory.Dungeon:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Dungeon_Difficult(level), NGuildInven.GetLabAbility_Dungeon_DunCnt(level), NGuildInven.GetLabAbility_Dungeon_DunUseCnt(level));
                break;
            case NGuildLaboratory.Skill:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Skill_SkillLevel(level));
                break;
            // These four lab types share one format argument, the gate level.
            case NGuildLaboratory.Door:
            case NGuildLaboratory.Tower:
            case NGuildLaboratory.Wall:
            case NGuildLaboratory.Room:
                sLabAbility = string.Format(sAbility, NGuildInven.GetLabAbility_Gate_GateLevel(level));
                break;
        }
        return sLabAbility;
    }
    #region OnClick

    /// <summary>
    /// Asks for confirmation only while the selected lab is researching. The message shows labLevel
    /// + 1, the level being researched.
    /// </summary>
    public void OnClick_LabDevelopCancel()
    {
        NetGuildLabInfo labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(m_SelectedGuildLab);
        if (labInfo == null) { return; }

        if (labInfo.labState == NGuildLabState.Research)
        {
            string sFixText = string.Format("Lv.{0} {1}\r\n연구를 최소 합니까?\r\n재화는 돌려받지 못합니다.", 
                                            (labInfo.labLevel + 1), NUtil.Localize(string.Format("GuildLaboratory_{0}", labInfo.labType.ToString())));
            // The Yes button calls SendLabDevelopCancel by its method name through NEventDelegate,
            // so renaming that method breaks the confirmation.
            NMessageBoxYesNo.OpenMessageBoxYesNo(sFixText, new NEventDelegate(this, "SendLabDevelopCancel"), null);
        }
    }
    /// <summary>
    /// Runs when the confirmation is accepted. It checks laboratory authority and research state
    /// again at that moment before starting the cancel coroutine on the session object.
    /// </summary>
    public void SendLabDevelopCancel()
    {
        NetGuildLabInfo labInfo = null;
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Laboratory) == false)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "연구소 권한이 없습니다.", null, string.Empty);
                return;
            }
            labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(m_SelectedGuildLab);
            if (labInfo == null) { return; }
        }
        // NSession.sm_Session is tested as a Unity object, so a destroyed session counts as
        // absent.
        if (labInfo.labState == NGuildLabState.Research && NSession.sm_Session)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildLabResearchCancel(m_SelectedGuildLab));
        }
    }

    /// <summary>
    /// Falls back to a placeholder when the lab has no record. It opens the assist dialog only when
    /// one is not already open, and hands that dialog the record.
    /// </summary>
    public void OnClick_LabDevelopAssist()
    {
        NetGuildLabInfo labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(m_SelectedGuildLab);
        if (labInfo == null)
        {
            labInfo = new NetGuildLabInfo();
            labInfo.labType = m_SelectedGuildLab;
        }
        if (NPanelGuildLabAssistDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
        {
            GameObject assistObj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildLabAssistDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (assistObj != null)
            {
                NPanelGuildLabAssistDlg assistDlg = assistObj.GetComponent<NPanelGuildLabAssistDlg>();
                if (assistDlg != null)
                {
                    assistDlg.GuildLabInfo = labInfo;
                }
            }
        }
    }

    /// <summary>
    /// Checks run in order: the lab is already researching, the player lacks authority, another
    /// non-Castle lab is researching, or the lab would pass the Castle cap. The first one that
    /// fails shows a message and stops. Castle is exempt from the last two checks.
    /// </summary>
    public void OnClick_LabDevelop()
    {
        NetGuildLabInfo labInfo = NGuildInven.sm_Instance.FindGuildLabinfo(m_SelectedGuildLab);
        if (labInfo == null)
        {
            labInfo = new NetGuildLabInfo();
            labInfo.labType = m_SelectedGuildLab;
        }

        if (labInfo.labState == NGuildLabState.Research)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "연구개발 중입니다.", null, string.Empty);
            return;
        }
        
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Laboratory) == false)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.", null, string.Empty);
                return;
            }
        }
        if (labInfo.labType != NGuildLaboratory.Castle && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildLabInfo != null)
        {
            // Only one non-Castle lab may research at a time. The message names the busy lab and
            // includes its level when that level is above zero.
            for (int ii = 0; ii < NGuildInven.sm_Instance.GuildLabInfo.Count; ++ii)
            {
                NetGuildLabInfo rsrchLabInfo = NGuildInven.sm_Instance.GuildLabInfo[ii];
                if (rsrchLabInfo == null || rsrchLabInfo.labType == NGuildLaboratory.Castle) { continue; }

                if (rsrchLabInfo.labState == NGuildLabState.Research)
                {
                    string sLabLevel = string.Empty;
                    if (rsrchLabInfo.labLevel > 0) 
                    {
                        sLabLevel = string.Format("Lv.{0} {1}", rsrchLabInfo.labLevel, NUtil.Localize(string.Format("GuildLaboratory_{0}", rsrchLabInfo.labType.ToString())));
                    }
                    else 
                    {
                        sLabLevel = NUtil.Localize(string.Format("GuildLaboratory_{0}", rsrchLabInfo.labType.ToString()));
                    }
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("LAB_Possible_After_Comp"), sLabLevel), null, string.Empty);
                    return;
                }
            }
        }
        if (labInfo.labType != NGuildLaboratory.Castle && NGuildInven.sm_Instance != null)
        {
            // The Castle's building value caps the level of every other lab. If that value is 3
            // and this lab is at level 3, the target level 4 is above 3 and is refused. The
            // message then passes 4 with the Castle's name. With no Castle record the cap stays 0,
            // so every non-Castle development is refused.
            int nLabMaxLevel = 0;
            NetGuildLabInfo checkLabInfo = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Castle);
            if (checkLabInfo != null)
            {
                nLabMaxLevel = NGuildInven.GetLabAbility_Castle_Building(checkLabInfo.labLevel);
            }
            if ((labInfo.labLevel + 1) > nLabMaxLevel)
            {
                string sFmtMsg = string.Format(NUtil.Localize("LAB_Need_Research"), nLabMaxLevel + 1, NUtil.Localize(string.Format("GuildLaboratory_{0}", NGuildLaboratory.Castle.ToString())));
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), sFmtMsg, null, string.Empty);
                return;
            }
        }
        // Opens the develop dialog only when none is already open, and passes it the selected
        // lab's record.
        if (NPanelGuildTechDevelopDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
        {
            GameObject developObj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTechDevelopDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (developObj != null)
            {
                NPanelGuildTechDevelopDlg developDlg = developObj.GetComponent<NPanelGuildTechDevelopDlg>();
                if (developDlg != null)
                {
                    developDlg.GuildLabInfo = labInfo;
                }
            }
        }
    }
#endregion
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. It stays null while no panel exists.
    /// </summary>
    public static NGuildTechGui sm_Instance = null;
}

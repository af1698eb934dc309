/*
 * Shows the four hero camp formations for the troop selected in NCardTroopInven, marks the active
 * one, and handles a click on each. Clicking another formation asks for confirmation through a
 * yes/no box, whose confirm action calls the matching SetCampType method by name. That method
 * starts the formation change coroutine on NSession. Clicking the active formation opens the
 * enhance dialog when m_ShotCutEnhance is on, and otherwise only reports that the camp is already
 * selected. The active formation is read fresh from NCardTroopInven on each check, with
 * NoneFormation treated as FormationType_32.
 */
using UnityEngine;

public class NPanelHeroCamp : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel is alive.
    /// </summary>
    public static NPanelHeroCamp sm_Instance = null;
    public GameObject m_HeroCampEnhanceGuiPrefab;

    /// <summary>
    /// Highlight object that is moved under whichever camp entry is selected.
    /// </summary>
    public GameObject m_SelectBox;
    /// <summary>
    /// Indexed by formation enum value minus one; null slots are skipped.
    /// </summary>
    public NHeroCampTypeGui[] m_CampTypeGui;
    /// <summary>
    /// When true, clicking the already active camp opens the enhance dialog instead of the
    /// already-selected notice.
    /// </summary>
    public bool m_ShotCutEnhance;

    private void Awake()
    {
        sm_Instance = this;
    }
    
    protected override void Start()
    {
        base.Start();

        UpdateForcus();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void UpdateForcus()
    {
        // A troop with no formation yet is shown as FormationType_32, the same default
        // IsCurrentCampType uses, so the highlight and the click handlers agree.
        NFormationType tformation = NCardTroopInven.sm_Instance.GetCampFormation(NCardTroopInven.sm_Instance.SelectedTroopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
        if (tformation == NFormationType.NoneFormation)
        {
            tformation = NFormationType.FormationType_32;
        }

        for (int i = 0; i < m_CampTypeGui.Length; i++)
        {
            if (m_CampTypeGui[i] == null)
            {
                continue;
            }

            // Slot i belongs to the formation whose enum value is i + 1, so the formation with
            // value 1 selects slot 0.
            if (i == (int)tformation - 1)
            {
                // The select box is optional; without it only SetSelect marks the entry.
                if ((bool)m_SelectBox)
                {
                    m_SelectBox.transform.SetParent(m_CampTypeGui[i].transform);
                    m_SelectBox.transform.position = m_CampTypeGui[i].transform.position;
                }
                m_CampTypeGui[i].SetSelect(true);   
            }
            else
            {
                m_CampTypeGui[i].SetSelect(false);
            }
        }

        // A second pass refreshes the camp data of every non-null entry, selected or not.
        foreach (NHeroCampTypeGui i in m_CampTypeGui)
        {
            if (i == null)
            {
                continue;
            }
            i.UpdateCampData();
        }
    }

    public void OnClick_CampType32()
    {
        if (IsCurrentCampType(NFormationType.FormationType_32) == false)
        {
            // The yes/no box gets this panel and the name SetCampType32 as its confirm target;
            // returning here leaves the actual change to that callback.
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_FormationChange_Name"), string.Format(NUtil.Localize("Message_Hero_FormationChange"), NUtil.Localize("CampType_32_Name")), this, "SetCampType32", null, "");
            return;
        }
        else if (m_ShotCutEnhance)
        {
            OpenHeroCampEnhance((int)NFormationType.FormationType_32);
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null, "");
        }
    }

    public void OnClick_CampType23()
    {
        if (IsCurrentCampType(NFormationType.FormationType_23) == false)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_FormationChange_Name"), string.Format(NUtil.Localize("Message_Hero_FormationChange"), NUtil.Localize("CampType_23_Name")), this, "SetCampType23", null, "");
            return;
        }
        else if (m_ShotCutEnhance)
        {
            OpenHeroCampEnhance((int)NFormationType.FormationType_23);
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null, "");
        }
    }

    public void OnClick_CampType41()
    {
        if (IsCurrentCampType(NFormationType.FormationType_41) == false)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_FormationChange_Name"), string.Format(NUtil.Localize("Message_Hero_FormationChange"), NUtil.Localize("CampType_41_Name")), this, "SetCampType41", null, "");
            return;
        }
        else if (m_ShotCutEnhance)
        {
            OpenHeroCampEnhance((int)NFormationType.FormationType_41);
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null, "");
        }
    }

    public void OnClick_CampType14()
    {
        if (IsCurrentCampType(NFormationType.FormationType_14) == false)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_FormationChange_Name"), string.Format(NUtil.Localize("Message_Hero_FormationChange"), NUtil.Localize("CampType_14_Name")), this, "SetCampType14", null, "");
            return;
        }
        else if (m_ShotCutEnhance)
        {
            OpenHeroCampEnhance((int)NFormationType.FormationType_14);
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null, "");
        }
    }

    /// <summary>
    /// A troop without a formation counts as already being on FormationType_32.
    /// </summary>
    bool IsCurrentCampType(NFormationType campType)
    {
        NFormationType tformation = NCardTroopInven.sm_Instance.GetCampFormation(NCardTroopInven.sm_Instance.SelectedTroopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
        if (tformation == NFormationType.NoneFormation)
        {
            tformation = NFormationType.FormationType_32;
        }

        if (campType == tformation)
        {
            return true;
        }

        return false;
    }
    

#region SetCampType
    public void SetCampType32()
    {
		// Runs as a coroutine on the session object, not on this panel, and takes the troop type
		// from NSession rather than from NCardTroopInven.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsFormationChange(NFormationType.FormationType_32, NSession.sm_Session.GetStageTroopType()));
    }
    public void SetCampType23()
    {
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsFormationChange(NFormationType.FormationType_23, NSession.sm_Session.GetStageTroopType()));
    }
    public void SetCampType41()
    {
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsFormationChange(NFormationType.FormationType_41, NSession.sm_Session.GetStageTroopType()));
    }
    public void SetCampType14()
    {
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsFormationChange(NFormationType.FormationType_14, NSession.sm_Session.GetStageTroopType()));
    }
#endregion

    public void OpenHeroCampEnhance(int type)
    {
        // A camp at NConstantsCS.Troops.maxLevel or above gets the max-level notice and no dialog
        // opens.
        int campLv = NUserInstance.sm_Instance.GetCampTypeLevel((NFormationType)type);

        if (NConstantsCS.Troops.maxLevel <= campLv)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroRf_MaxRfErr_Name"), NUtil.Localize("Message_HeroRf_MaxRfErr"), null, "");
            return;
        }

        if (NManagerBase.sm_BaseInstance != null)
        {
            // Each lookup is null-checked, so a missing manager, failed push or missing
            // NPanelHeroCampEnhance component skips the setup.
            GameObject dlgObj = NManagerBase.sm_BaseInstance.PushDialog(m_HeroCampEnhanceGuiPrefab);

            if (dlgObj != null)
            {
                NPanelHeroCampEnhance panelGui = dlgObj.GetComponent<NPanelHeroCampEnhance>();

                if (panelGui != null)
                {
                    // Hands over the type and the current level; SelectCampType raises a level of
                    // 0 or less to 1 and redraws.
                    panelGui.SelectCampType((NFormationType)type, campLv);
                }
            }
        }
    }

    public void OnClick_OpenHelp()
    {
        if (NHelpInven.sm_Instance != null)
        {
            // Opens the help on the Buff tab at entry 1, only when the help inventory exists.
            NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Buff, 1);
        }
    }
};

/*
 * Drives the entry dialog for the crystal dungeon: on start it restores the selected troop toggle,
 * clears auto skill, shows the chapter name and loads the stage for the current difficulty. The
 * difficulty in m_LevelOfDifficulty is shared state; the step toggles change it, and
 * UpdateCrystalStepInfo re-reads charge, entry time, stage data and the required charge from it.
 * Every frame Update shows either a countdown to the entry time or the required charge, red when
 * the cached charge is short. Starting the game rechecks the charge, stores the stage, pushes the
 * next dialog and closes this one.
 */
using System;
using UnityEngine;

public class NStartCrystalDungeonDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy so other code can reach the open dialog; null whenever
    /// no instance is alive.
    /// </summary>
    public static NStartCrystalDungeonDlg   sm_Instance = null;

    public NStageRewadFrame                 m_StageRewardFrame;
    public UIToggle[]                       m_TgTroopList;
    public GameObject[]                     m_SelectSlotList;
    public NUpdateCardInstInfo[]            m_CardInstInfoList;
    public UIToggle[]                       m_StepTgList;
    public UILabel                          m_TxtCrystalChargeInfo;
    public UILabel                          m_TxtNeedPoint;
    public UILabel                          m_ChapterName;
    public UILabel                          m_EntryDeckCount;
    public UILabel                          m_CrystalCharge;
    public UISlider                         m_CrystalChargeSlider;
    public UIToggle                         m_AutoSkillToggle;
    protected NTroopsNo                     m_SelectTroop = NTroopsNo.TroopsNo_1;

    public NLevelOfDifficulty               SelectedStep { get { return m_LevelOfDifficulty; } }

    int                                     m_ChapterIndex = 0;
    /// <summary>
    /// Cached by UpdateCrystalStepInfo; Update compares m_CurChargePoint with m_NeedChargePoint
    /// each frame without querying the inventory again.
    /// </summary>
    int                                     m_CurChargePoint = 0;
    int                                     m_NeedChargePoint = 0;
    int                                     m_SelectStageIndex = 0;

    /// <summary>
    /// Until the server time passes this value, Update shows a countdown and the start button skips
    /// the charge check; it is read from the crystal inventory for the stage's chapter.
    /// </summary>
    protected DateTime                      m_EnterTime;
    protected NLevelOfDifficulty            m_LevelOfDifficulty;

    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        m_SelectTroop	= NCardTroopInven.sm_Instance.SelectedTroopsNo;
		
		// Troop numbers map to toggle slots by subtracting one, and the result never drops below
		// zero, so a troop value of 3 selects toggle index 2; the length check below keeps an
		// index past the array from throwing.
		int selectTroopIdx = Mathf.Clamp((int)m_SelectTroop - 1, 0, (int)m_SelectTroop);
        
        if ( m_TgTroopList != null && selectTroopIdx < m_TgTroopList.Length &&
            m_TgTroopList[selectTroopIdx] != null )
        {
            m_TgTroopList[selectTroopIdx].value = true;
        }

        if (m_AutoSkillToggle != null)
            m_AutoSkillToggle.value = false;

        if (m_ChapterName != null)
        {
            NChapterData chapterData = NDataManager.sm_Instance.FindChapterData(NUserInstance.sm_Instance.LastChapter);
            if (chapterData != null)
            {
                m_ChapterName.text = NUtil.Localize(chapterData.m_ChapterName);
            }
        }

        // Runs last so the stage and charge data follow m_LevelOfDifficulty, which here holds
        // whatever step Change_CrystalStep set earlier, or the enum's default value.
        UpdateCrystalStepInfo();        
    }

    /// <summary>
    /// Refreshes everything that depends on chapter and difficulty; each accepted step toggle calls
    /// it again, so the cached charge, entry time and required charge stay in step with the
    /// selected difficulty.
    /// </summary>
    void UpdateCrystalStepInfo()
    {
        if (NCrystalInven.sm_Instance != null)
        {
            int chargePoint = NCrystalInven.sm_Instance.GetCrystalChargePoint(NUserInstance.sm_Instance.LastChapter);

            // Charge is treated as a percentage, so a value of 45 shows as 45% and sets the slider
            // to 0.45.
            if (m_CrystalCharge != null)
                m_CrystalCharge.text = string.Format("{0}%", chargePoint);
            if (m_CrystalChargeSlider != null)
                m_CrystalChargeSlider.value = chargePoint / 100.0f;
        }

        NStageData           stageData = null;
        NEpicDungeonData     epicGrade = null;
        if (NDataManager.sm_Instance != null)
        {
            epicGrade = NDataManager.sm_Instance.FindEpicDungeonData(NUserInstance.sm_Instance.LastChapter);

            if (epicGrade != null)
            {
                stageData = epicGrade.GetEpicStageData(m_LevelOfDifficulty);
            }
        }

        // If no stage matches, the chapter, stage, charge and entry-time fields keep their
        // previous values, but the required charge is still recomputed at the end.
        if (stageData != null)
        {
            // Records the selected step's stage so later code reading TryGameData sees the stage
            // for the current difficulty.
            if (NStageInstance.sm_Instance != null)
                NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;

            m_ChapterIndex     = (int)stageData.m_Chapter;
            m_SelectStageIndex = (int)stageData.m_StageIndex;

            m_CurChargePoint = NCrystalInven.sm_Instance.GetCrystalChargePoint((int)stageData.m_Chapter);
            m_EnterTime      = NCrystalInven.sm_Instance.GetCrystalEnterTime((int)stageData.m_Chapter);

            if (m_StageRewardFrame != null)
            {
                m_StageRewardFrame.m_StageData = stageData;
                m_StageRewardFrame.StartUpdateGui();
            }
        }

        m_NeedChargePoint = GetNeedChargePoint();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void Update()
    {
        if (m_TxtCrystalChargeInfo != null && m_TxtNeedPoint != null)
        {
            DateTime serverNow;
            if (NSession.sm_Session)
                serverNow = NSession.sm_Session.GetServerTimeNow();
            else
                serverNow = System.DateTime.Now;

            // Before the entry time the required-charge label is hidden and the info label counts
            // down; once the time is reached, the info label shows the charge prompt and the
            // requirement label returns.
            if (serverNow < m_EnterTime)
            {
                if (m_TxtNeedPoint.gameObject.activeSelf)
                    m_TxtNeedPoint.gameObject.SetActive(false);

                NEpicDungeonData epicData = null;
                NStageData stageData = null;                
                if (NDataManager.sm_Instance)
                {
                    epicData = NDataManager.sm_Instance.FindEpicDungeonData(NUserInstance.sm_Instance.LastChapter);
                }

                if(epicData != null)
                {
                    stageData = epicData.GetEpicStageData(m_LevelOfDifficulty);
                }

                // The span's Minutes and Seconds components are formatted separately, so 2 minutes
                // 7 seconds left fills the two localized formats with 2 and 7 before they are
                // joined and wrapped in the remaining-time format.
                var 시간차 = (m_EnterTime - serverNow);
                var minuteString = string.Format(NUtil.Localize("Time_Value_D2_Minute"),시간차.Minutes);
                var secondString = string.Format(NUtil.Localize("Time_Value_D2_Second"),시간차.Seconds);
                var 시간차String = string.Format("{0} {1}",minuteString,secondString);
                var remaiderText = string.Format(NUtil.Localize("Format_Remaind"),시간차String);
                m_TxtCrystalChargeInfo.color = Color.white;

                m_TxtCrystalChargeInfo.text = remaiderText;
            }
            else
            {
                if ( !m_TxtNeedPoint.gameObject.activeSelf )
                    m_TxtNeedPoint.gameObject.SetActive(true);

                m_TxtCrystalChargeInfo.color = Color.white;
                m_TxtCrystalChargeInfo.text = NUtil.Localize("Label_EpicDungeon_Use_Charge");

                m_TxtNeedPoint.text = string.Format("{0}%", m_NeedChargePoint);
                // Uses the charge cached by UpdateCrystalStepInfo, so a charge change made
                // elsewhere only shows after the next refresh.
                if (m_CurChargePoint >= m_NeedChargePoint)
                {
                    m_TxtNeedPoint.color = Color.white;
                }
                else
                {
                    m_TxtNeedPoint.color = Color.red;
                }
            }
        }
    }
    
    /// <summary>
    /// Reads the live charge rather than the cached one. The dialog shows a notice and stays open
    /// only when the entry time has passed and the charge is below the requirement; otherwise it
    /// records the stage, pushes the adventure start dialog and closes itself.
    /// </summary>
    public void OnClick_StartCrystalDungeonGame()
    {
        if (NDataManager.sm_Instance != null && NCrystalInven.sm_Instance != null)
        {
            NStageData stageData = NDataManager.sm_Instance.FindepicDungeonData(NUserInstance.sm_Instance.LastChapter, m_LevelOfDifficulty);
            int measure = NCrystalInven.sm_Instance.GetCrystalChargePoint(NUserInstance.sm_Instance.LastChapter);

            if (stageData != null)
            {
                DateTime serverNow;
                if (NSession.sm_Session)
                    serverNow = NSession.sm_Session.GetServerTimeNow();
                else
                    serverNow = System.DateTime.Now;

                if (serverNow > m_EnterTime)
                {
                    int need = GetNeedChargePoint();
                    if (measure < need)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                                        NUtil.Localize("Message_EpicDungeon_Lack_ChargePoint"));
                        return;
                    }
                }
            }

            if (NStageInstance.sm_Instance != null)
                NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;
        }

        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

        OnClick_Close();
    }

    public void OnClick_AutoSkill()
    {
        if (m_AutoSkillToggle != null)
            m_AutoSkillToggle.value = !m_AutoSkillToggle.value;
    }

    /// <summary>
    /// Marks only the chosen step toggle as starting active and sets the difficulty without
    /// refreshing stage data; selectStep must be a valid index into m_StepTgList.
    /// </summary>
    public void Change_CrystalStep(int selectStep)
    {
        int stepCount = m_StepTgList.Length;
        
        for (int i = 0; i < stepCount; ++i)
        {
            if (m_StepTgList[i].startsActive)
                m_StepTgList[i].startsActive = false;
        }

        m_LevelOfDifficulty = (NLevelOfDifficulty)selectStep;

        m_StepTgList[selectStep].startsActive = true;
    }

    /// <summary>
    /// Ignores out-of-range indices and toggles that report off, so only the step that became
    /// selected changes the difficulty and triggers a refresh.
    /// </summary>
    public void OnToggle_CrystalStep(int selectedStep)
    {
        if (selectedStep >= 0 && selectedStep < m_StepTgList.Length && m_StepTgList[selectedStep] != null && m_StepTgList[selectedStep].value == true)
        {
            m_LevelOfDifficulty = (NLevelOfDifficulty)selectedStep;

            UpdateCrystalStepInfo();
        }
    }

    public void SetToggle_CrystalStep(int selectedStep)
    {
        if (selectedStep >= 0 && selectedStep < m_StepTgList.Length && m_StepTgList[selectedStep] != null)
        {
            m_StepTgList[selectedStep].value = true;
        }
    }

    /// <summary>
    /// The required charge rises by 25 per difficulty step from a base of 20: step value 0 needs
    /// 20, 1 needs 45, 2 needs 70 and 3 needs 95.
    /// </summary>
    int GetNeedChargePoint()
    {
        return ((int)m_LevelOfDifficulty * 25) + 20;
    }
}

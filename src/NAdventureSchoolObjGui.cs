/*
 * Extends an achievement row so that one achievement can be shown at any one of its steps. DataKey
 * and Step are stored here, and State compares that Step with the unit's current step. Earlier
 * steps read as Rewarded, later ones as None, and the current step uses the base state. UpdateGui
 * builds on the base row, then sets the lock, the active mark, the shortcut and a progress slider
 * for the shown step.
 */
using System;
using UnityEngine;


public class NAdventureSchoolObjGui : NAchieveObjectGui {
    #region -Field-
    public GameObject m_Lock;
    public GameObject m_Active;
    #endregion

    #region -Property-
    private Int32 m_DataKey;
    private UInt16 m_Step;
    public override Int32 DataKey {
        get { return m_DataKey; }
        set { m_DataKey = value; }
    }
    public override UInt16 Step {
        get { return m_Step; }
        set { m_Step = value; }
    }

    public override NAchieveState State {
        get {
            if (null != Unit) {
                if (Unit.Step > Step) return NAchieveState.Rewarded;
                else if (Unit.Step < Step) return NAchieveState.None;
            }
            return base.State;
        }
    }
    #endregion

    #region -Behaviour-
    public override void UpdateGui() {
        const Boolean FALSE = false;
        const Boolean TRUE = true;

        base.UpdateGui();

        Boolean isLock = TRUE;
        Boolean isTargetScene = TRUE;
        Boolean isActive = FALSE;

        if (null != Unit) {
            // A row is locked for steps ahead of the unit's step and for every step of a local
            // placeholder unit. Without a unit, the row stays locked.
            isLock = (Unit.Step < Step || Unit.IsLocalObject == TRUE) ? TRUE : FALSE;
            isActive = (Unit.Step == Step) ? TRUE : FALSE;
        }

        if (State == NAchieveState.Rewarded) {
            isActive = FALSE;
        }

        if (NSceneStage.SceneStage_None == GetTargetSceneStage(FALSE)) {
            isTargetScene = FALSE;
        }

        if (null != m_Lock) m_Lock.SetActive(isLock);
        if (null != m_Shortcut) m_Shortcut.isEnabled = (false == isLock) ? TRUE : FALSE;
        // A missing target scene hides the shortcut only while the state is below Reward_Wait.
        if (State < NAchieveState.Reward_Wait) {
            if (null != m_Shortcut)
                m_Shortcut.gameObject.SetActive(isTargetScene);
        }

        if (null != m_Active) m_Active.SetActive(isActive);

        Boolean isCountAch = FALSE;
        UInt32 current = 0;
        UInt32 target = 0;
        if ((null != AchieveData) && (null != Unit)) {
            // GetAchieveProgress reads the unit's step, so Step is swapped in and then restored.
            // Past steps then show full progress and future steps show zero; with target 10, a
            // past step reads 10/10. The slider appears only for the current step of a count-type
            // unit.
            UInt16 SAVE = Unit.Step;
            Unit.Step = Step;
            AchieveData.GetAchieveProgress(Unit, out current, out target);

            if (SAVE > Step) current = target;
            else if (SAVE < Step) current = 0;

            if (SAVE == Step) isCountAch = Unit.IsCountType();
            Unit.Step = SAVE;
        }

        if (null != m_CountSlider) {
            m_CountSlider.gameObject.SetActive(isCountAch);

            if (true == isCountAch) {
                m_CountSlider.value = Mathf.Clamp((float)current / target, 0f, 1.0f);
                if (null != m_Count)
                {
                    m_Count.text = string.Format("{0} / {1}", current, target);
                }
            }
        }
    }

    /// <summary>
    /// Sends this row's step to the dialog's detail view, through the placeholder path when no unit
    /// is set.
    /// </summary>
    public void OnClick_ViewDetail()
    {
        if (null != NAdventureSchoolDlgGui.sm_Instance) {
            if (null == Unit)
                NAdventureSchoolDlgGui.sm_Instance.UpdateDetailView(DataKey, Step);
            else
                NAdventureSchoolDlgGui.sm_Instance.UpdateDetailView(Unit, Step, DataKey);
        }
    }

    /// <summary>
    /// The shortcut does nothing without a unit, or for steps ahead of the unit's current step.
    /// </summary>
    public override void OnClick_ShortCut() {
        if (null == Unit) return;

        Boolean isLock = (Unit.Step < Step) ? true : false;
        if (true == isLock)
            return;

        base.OnClick_ShortCut();
    }
    #endregion
}

/*
 * Runs the adventure-school dialog. It has one toggle per achievement type from Beginning to
 * Professional, a grid with one row per detail step of the selected type, a final-step view, a
 * detail view and per-type completion icons. On Start it calls Request_AchieveList(false), and
 * when that returns false it selects the first type whose lead instance has not claimed all
 * rewards. OnChange_Toggle rebuilds the grid through UpdateGui(Int32) and stores the index in
 * m_LastSelected, which the other UpdateGui overloads reuse. LastStep holds the step shown in the
 * detail view.
 */
using System;
using UnityEngine;


public class NAdventureSchoolDlgGui : NGuiBase {
    public static NAdventureSchoolDlgGui sm_Instance = null;

    public UIToggle[] m_Toggles;
    public UIGrid m_Grid;
    public UIScrollView m_ScrollView;
    public GameObject m_ChildPrefab;
    public NAdventureSchoolObjGui m_FinalView;
    public NAdventureSchoolObjGui m_DetailView;
    public GameObject[] m_FinishIcon;

    public SpringPanel.OnFinished onFinished;
    private GameObject mCenteredObject = null;

    #region -Field-
    #endregion
    #region -Property-
    /// <summary>
    /// Holds the toggle index of the current tab; its achievement type is index + 11.
    /// </summary>
    protected Int32 m_LastSelected { get; set; }
    protected UInt16 LastStep { get; set; }
    #endregion
    #region -Behaviour-
    protected void Awake() {
        sm_Instance = this;

        LastStep = 0;
    }

    protected override void Start() {
        base.Start();
        UpdateGuiByAchieveList();
        // While a tutorial other than index 45 is playing, the dialog destroys itself, after its
        // refresh has already started.
        if (null != NTutorialManagerGui.sm_Instance && NTutorialManagerGui.sm_Instance.IsTutoPlaying()
            && NTutorialManagerGui.sm_Instance.TutoIndex != 45)
            Destroy(this.gameObject);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    #endregion
    #region -Function-
    /// <summary>
    /// When Request_AchieveList(false) returns true, no tab is selected here; otherwise a tab is
    /// picked at once.
    /// </summary>
    public void UpdateGuiByAchieveList() {
        if (null != NAchieveInven.sm_Instance && NAchieveInven.sm_Instance.Request_AchieveList(false))
            return;

        Find_LastAchieveTab();
    }

    /// <summary>
    /// Walks the types from Beginning to Professional and stops at the first whose first instance
    /// has not claimed all rewards. Types with no instances are skipped. If nothing stops the loop,
    /// type ends at Professional; without both managers it stays Beginning.
    /// </summary>
    private void Find_LastAchieveTab() {
        if (null == m_Toggles) return;

        NAchieveType type = NAchieveType.Beginning;
        if ((null != NAchieveInven.sm_Instance) && (null != NDataManager.sm_Instance)) {
            const Int32 FIRST_ENUM = (Int32)NAchieveType.Beginning;
            const Int32 END_ENUM = (Int32)NAchieveType.Professional;
            for (Int32 i = FIRST_ENUM, ie = (END_ENUM + 1); i < ie; ++i) {
                NAchieveType _byType = (NAchieveType)i;
                type = _byType;

                NAchieveInven.AchieveInstance[] _instances = NAchieveInven.sm_Instance.FindAll(_byType);
                if (null == _instances || _instances.Length <= 0 || null == _instances[0])
                    continue;
                if (false == _instances[0].IsCompleteAllReward)
                    break;
            }
        }

        // The toggle index is the enum value minus 11, so enum value 13 selects m_Toggles[2].
        const Int32 ATTR = 11;
        Int32 index = (Int32)type - ATTR;

        if (index < m_Toggles.Length && null != m_Toggles[index])
            m_Toggles[index].value = true;
    }

    public void OnChange_Toggle(Int32 index) {
        if (null == m_Toggles) return;

        // Calls for a toggle whose value is false are ignored, so only a toggle that is on
        // rebuilds the grid and updates m_LastSelected.
        if (index < m_Toggles.Length && null != m_Toggles[index] && true == m_Toggles[index].value) {
            UpdateGui(index);
            m_LastSelected = index;
        }
    }

    public void UpdateGui() {
        UpdateGui(m_LastSelected);
    }

    /// <summary>
    /// This is a light refresh after progress changes. It redraws only the grid rows whose
    /// Unit.Data_ID is in take, then recomputes LastStep and refreshes the detail view and
    /// completion icons without rebuilding any rows.
    /// </summary>
    public void UpdateGui(UInt32[] take) {
        if (null == m_Grid || null == take) return;

        for (Int32 index = 0; index < m_Grid.transform.childCount; index++) {
            NAdventureSchoolObjGui AdventureSchoolObjGui = m_Grid.transform.GetChild(index).GetComponent<NAdventureSchoolObjGui>();
            if (null == AdventureSchoolObjGui) continue;

            if (null != AdventureSchoolObjGui.Unit && Array.FindIndex(take, new Predicate<UInt32>(s => s == AdventureSchoolObjGui.Unit.Data_ID)) >= 0) {
                AdventureSchoolObjGui.UpdateGui();
                continue;
            }
        }
        // Uses the same index-to-type mapping as UpdateGui(Int32) and falls back to Beginning when
        // the type is out of range. LastStep changes only if NAchieveInven exists.
        NAchieveType type = (NAchieveType)(m_LastSelected + 11);
        if (type < NAchieveType.Beginning || type > NAchieveType.Professional)
            type = NAchieveType.Beginning;

        NAchieveInven.AchieveInstance[] _instances = null;
        NAchieveInven.AchieveInstance _unit = null;
        if (null != NAchieveInven.sm_Instance) {
            _instances = NAchieveInven.sm_Instance.FindAll(type);
            if (null != _instances && _instances.Length > 0) {
                _unit = _instances[0];
                LastStep = _instances[0].Step;
            } else
                LastStep = 0;
        }

        NAchieveData _data = null;
        if (null != NDataManager.sm_Instance) {
            if (null != _unit)
                _data = _unit.m_Data;
            else {
                NAchieveData[] _datas = NDataManager.sm_Instance.FindAchieveDataMap(type);
                if (null != _datas && _datas.Length > 0) _data = _datas[0];
            }
        }
        // When the type has no instance, _unit is null and UpdateDetailView returns at once, so
        // here only owned achievements update the detail view.
        if (null != _data)
            UpdateDetailView(_unit, LastStep, _data.m_AchieveDataIndex);

        UpdateNewMark();
    }

    /// <summary>
    /// This is a full rebuild for a tab. It takes the first instance of the type, or without one
    /// the first static data entry of that type. It then creates one row per entry in m_DetailStep,
    /// each row showing step i of the same achievement.
    /// </summary>
    public void UpdateGui(Int32 index) {
        if (null == m_Grid || null == m_ChildPrefab) return;

        NAchieveType type = (NAchieveType)(index + 11);
        if (type < NAchieveType.Beginning || type > NAchieveType.Professional)
            type = NAchieveType.Beginning;

        UnActiveChild(m_Grid);

        NAchieveInven.AchieveInstance[] _instances = null;
        NAchieveInven.AchieveInstance _unit = null;
        if (null != NAchieveInven.sm_Instance) {
            _instances = NAchieveInven.sm_Instance.FindAll(type);
            if (null != _instances && _instances.Length > 0) {
                _unit = _instances[0];
                LastStep = _instances[0].Step;
            } else
                LastStep = 0;
        }

        NAchieveData _data = null;
        if (null != NDataManager.sm_Instance) {
            if (null != _unit)
                _data = _unit.m_Data;
            else {
                NAchieveData[] _datas = NDataManager.sm_Instance.FindAchieveDataMap(type);
                if (null != _datas && _datas.Length > 0) _data = _datas[0];
            }
        }

        // Without achievement data, the grid stays as UnActiveChild left it, and the final and
        // detail views are not touched.
        if (null == _data) return;

        Transform centerTarget = null;
        for (Int32 i = 0; i < _data.m_DetailStep.Count; ++i) {
            var go = GetUnActiveChild<NAdventureSchoolObjGui>(m_Grid.transform);
            if (null == go) go = AddChild(m_Grid.gameObject, m_ChildPrefab);

            if (null == go) continue;

            NAdventureSchoolObjGui AdventureSchoolObjGui = go.GetComponent<NAdventureSchoolObjGui>();
            if (null != AdventureSchoolObjGui) {
                AdventureSchoolObjGui.Unit = _unit;
                AdventureSchoolObjGui.Step = (UInt16)i;
                AdventureSchoolObjGui.DataKey = _data.m_AchieveDataIndex;
                AdventureSchoolObjGui.UpdateGui();

                // A row is the scroll target when i equals LastStep, except within the first grid
                // line. With maxPerLine 5, LastStep 3 centers nothing, while LastStep 7 centers
                // row 7.
                if (LastStep == i) {
                    if (i < m_Grid.maxPerLine) continue; // 첫 줄만큼까지는 포지션 이동하지 않음
                    centerTarget = AdventureSchoolObjGui.transform;
                }
            }
        }
        // The layout and scroll reset happen before CenterOn, so the target's position is measured
        // in the final layout.
        m_Grid.Reposition();
        if (m_ScrollView) m_ScrollView.ResetPosition();
        if (null != centerTarget)
            CenterOn(centerTarget);

        // The final view shows the last step; finalStep is -1 only for an empty step list, and
        // then the final view is skipped.
        Int32 finalStep = _data.m_DetailStep.Count - 1;
        if (0 <= finalStep && null != m_FinalView) {
            m_FinalView.Unit = _unit;
            m_FinalView.Step = (UInt16)finalStep;
            m_FinalView.DataKey = _data.m_AchieveDataIndex;
            m_FinalView.UpdateGui();
        }

        // A type the player has no instance of gets a temporary local instance through the
        // data-key overload.
        if (null == _unit)
            UpdateDetailView(_data.m_AchieveDataIndex, LastStep);
        else
            UpdateDetailView(_unit, LastStep, _data.m_AchieveDataIndex);

        UpdateNewMark();
    }

    /// <summary>
    /// Builds a throwaway instance with step 0, state None and count 0, flags it IsLocalObject and
    /// shows it at last_step. NAdventureSchoolObjGui treats such rows as locked.
    /// </summary>
    public void UpdateDetailView(Int32 data_key, UInt16 last_step) {
        NAchieveData _data = NDataManager.sm_Instance.FindAchieveDataMap(data_key);
        if (null == _data) return;

        NAchieveInven.AchieveInstance tmp = new NAchieveInven.AchieveInstance(new AchievementParser.Achievement.Unit() { id = (UInt32)data_key, step = 0, state = NAchieveState.None, count = 0 });
        tmp.IsLocalObject = true;
        UpdateDetailView(tmp, last_step, data_key);
    }

    /// <summary>
    /// Icon k is switched on when any instance of the k-th type, counted from Beginning, is in
    /// Complete state, and off otherwise. Icons beyond the type count are left alone, and types
    /// beyond the icon count are skipped.
    /// </summary>
    public void UpdateNewMark() {
        if (null == m_FinishIcon) return;
        Int32 Count = m_FinishIcon.Length;
        Int32 counter = 0;

        const NAchieveType END = NAchieveType.Professional;
        for (NAchieveType at = NAchieveType.Beginning; at < (END + 1); at += 1) {
            NAchieveInven.AchieveInstance _unit = null;
            if (null != NAchieveInven.sm_Instance && null != NAchieveInven.sm_Instance.m_AchieveInstances)
                _unit = NAchieveInven.sm_Instance.m_AchieveInstances.Find(s => (null != s) && (NAchieveState.Complete == s.State) && (at == s.AchieveType));

            if (counter < Count && null != m_FinishIcon[counter])
                m_FinishIcon[counter].SetActive((null != _unit) ? true : false);

            ++counter;
        }
    }

    /// <summary>
    /// Stores last_step as LastStep and points the detail view at the unit, that step and the data
    /// key. A null unit changes nothing, not even LastStep.
    /// </summary>
    public void UpdateDetailView(NAchieveInven.AchieveInstance unit, UInt16 last_step, Int32 data_key) {
        if (null == unit) return;

        if (LastStep != last_step)
            LastStep = last_step;

        if (null != m_DetailView) {
            m_DetailView.Unit = unit;
            m_DetailView.Step = LastStep;
            m_DetailView.DataKey = data_key;
            m_DetailView.UpdateGui();
        }
    }

    /// <summary>
    /// Scrolls so the target sits at the panel's centre. Panel corners 0 and 2 give the world
    /// centre, and both points are converted into the panel's local space. Their difference, zeroed
    /// on axes the scroll view cannot move along, is subtracted from the panel position.
    /// SpringPanel animates there at strength 8 and then calls onFinished.
    /// </summary>
    private void CenterOn(Transform target) {
        if (null != target && null != m_ScrollView && null != m_ScrollView.panel) {
            // Calculate the offset
            Vector3[] _bar = m_ScrollView.panel.worldCorners;
            Vector3 vMid = (_bar[2] + _bar[0]) * 0.5f;
            Transform parentTr = m_ScrollView.panel.cachedTransform;
            mCenteredObject = target.gameObject;

            Vector3 localOffset = parentTr.InverseTransformPoint(target.position);
            Vector3 localCenter = parentTr.InverseTransformPoint(vMid);
            Vector3 mOffset = localOffset - localCenter;

            if (!m_ScrollView.canMoveHorizontally) mOffset.x = 0f;
            if (!m_ScrollView.canMoveVertically) mOffset.y = 0f;
            mOffset.z = 0f;

            SpringPanel.Begin(m_ScrollView.panel.cachedGameObject, parentTr.localPosition - mOffset, 8f).onFinished = this.onFinished;

        } else mCenteredObject = null;
    }
    #endregion
}

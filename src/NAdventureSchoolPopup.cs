/*
 * Shows a small popup with the first adventure-school achievement whose rewards are not all
 * claimed, or an end marker when there is none. UpdateGui scans the types from Beginning through
 * Professional in order and binds the first qualifying instance to m_AdvObject at its current
 * step. It then toggles m_TrAdv and m_EndAdv to match. OnClick_AdvSchool opens the full dialog
 * prefab unless one is already open. The static sm_Instance is set in Awake and cleared in
 * OnDestroy.
 */
using System;
using UnityEngine;


public class NAdventureSchoolPopup : NGuiBase {
    public static NAdventureSchoolPopup sm_Instance = null;

    public NAdventureSchoolObjGui m_AdvObject;
    public Transform m_TrAdv;
    public Transform m_EndAdv;

    #region -Behaviour-
    protected void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
        UpdateGui();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    #endregion

    #region -Function-
    /// <summary>
    /// Returns at once when a popup already exists or either manager singleton is missing;
    /// otherwise it scans the types the same way UpdateGui does.
    /// </summary>
    public static void Push() {
        if (null != sm_Instance) return; // Single Tone.
        if (null == NAchieveInven.sm_Instance || null == NDataManager.sm_Instance) return;

        NAchieveType type = NAchieveType.Beginning;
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

        if (type != NAchieveType.Beginning)
            return;
    }

    public void UpdateGui() {
        NAchieveInven.AchieveInstance current_ins = null;
        if ((null != NAchieveInven.sm_Instance) && (null != NDataManager.sm_Instance)) {
            const Int32 FIRST_ENUM = (Int32)NAchieveType.Beginning;
            const Int32 END_ENUM = (Int32)NAchieveType.Professional;

            for (Int32 i = FIRST_ENUM, ie = (END_ENUM + 1); i < ie; ++i) {
                NAchieveType _byType = (NAchieveType)i;

                NAchieveInven.AchieveInstance[] _instances = NAchieveInven.sm_Instance.FindAll(_byType);
                if (null == _instances || _instances.Length <= 0 || null == _instances[0])
                    continue;
                // Types with no instances are skipped. A null current_ins after the loop means no
                // populated type has unclaimed rewards, or a manager is missing.
                if (false == _instances[0].IsCompleteAllReward) {
                    current_ins = _instances[0];
                    break;
                }
            }
        }

        if (null != m_AdvObject && null != current_ins) {
            m_AdvObject.Unit = current_ins;
            m_AdvObject.Step = current_ins.Step;
            m_AdvObject.DataKey = (Int32)current_ins.Data_ID;
            m_AdvObject.UpdateGui();
        }

        // current_ins is chosen only when it has unclaimed rewards, so this is true exactly when
        // one was found.
        Boolean notCompletedAllQuest = (null != current_ins) ? !current_ins.IsCompleteAllReward : false;
        if (null != m_TrAdv) m_TrAdv.gameObject.SetActive(notCompletedAllQuest);
        if (null != m_EndAdv) m_EndAdv.gameObject.SetActive(!notCompletedAllQuest);
    }

    public void OnClick_AdvSchool() {
        if (null == NAdventureSchoolDlgGui.sm_Instance && null != NManagerBase.sm_BaseInstance) {
            // The dialog is pushed with caching type Mortality_LoadStep. Its Awake sets
            // NAdventureSchoolDlgGui.sm_Instance, which makes the check above skip any later push.
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }
    #endregion
}

/*
 * Builds a scrolling list of the daily achievements held by NAchieveInven.sm_Instance and can
 * later redraw single rows of that list. Awake exposes the component through the static
 * sm_Instance, OnDestroy clears it, and Start fills the list once. UpdateGui() rebuilds every row
 * from the inventory, sorted by state and then by progress. UpdateGui(uint[]) only redraws rows
 * already in the grid whose achievement ID appears in the array. The grid mGrid and the helpers
 * ClearScrollView, AddItemSelf and ResetPosition come from the NAddScrollViewItem base.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class NAchievePopup : NAddScrollViewItem {
    public static NAchievePopup sm_Instance = null;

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
    /// This is a partial refresh: it walks the existing grid children and calls UpdateGui on each
    /// NAchieveObjectGui whose Unit.Data_ID is in takes. Children without that component are
    /// skipped, and no rows are added or removed. A null grid or a null takes does nothing.
    /// </summary>
    public void UpdateGui(uint[] takes) {
        if (null == mGrid || null == takes) return;

        for (int index = 0; index < mGrid.transform.childCount; index++) {
            NAchieveObjectGui AchieveObjectGui = mGrid.transform.GetChild(index).GetComponent<NAchieveObjectGui>();
            if (null == AchieveObjectGui) continue;

            if (Array.FindIndex(takes, new Predicate<uint>(s => s == AchieveObjectGui.Unit.Data_ID)) >= 0) {
                AchieveObjectGui.UpdateGui();
                continue;
            }
        }
    }

    /// <summary>
    /// This is a full rebuild. It clears the list, keeps only non-null instances whose data has
    /// NAchieveType.Daily, sorts them and creates one row per instance. If the inventory singleton
    /// or its list is null, the view stays empty.
    /// </summary>
    public void UpdateGui() {
        ClearScrollView();
        List<NAchieveInven.AchieveInstance> instance = null;
        if (null != NAchieveInven.sm_Instance)
            instance = NAchieveInven.sm_Instance.m_AchieveInstances;
        if (null == instance) return;

        List<NAchieveInven.AchieveInstance> dailyInstances = new List<NAchieveInven.AchieveInstance>();
        for (int i = 0; i < instance.Count; ++i) {
            if (null == instance[i]) continue;

            var data = instance[i].m_Data;
            if (null == data) continue;
            if (data.m_AchieveType != NAchieveType.Daily) continue;
            dailyInstances.Add(instance[i]);
        }
        // Complete entries go first, and a None entry goes before a Rewarded one. When neither
        // side is Rewarded, the higher progress ratio wins, so 8/10 (0.8) sorts before 3/10 (0.3).
        // Pairs these rules do not decide compare equal, and List.Sort is not stable, so such
        // pairs may land in any order.
        dailyInstances.Sort((s1, s2) =>
        {
            if (s2.State == NAchieveState.Complete && s1.State != NAchieveState.Complete) return 1;
            if (s1.State == NAchieveState.Complete && s2.State != NAchieveState.Complete) return -1;
            if (s2.State == NAchieveState.Rewarded && s1.State == NAchieveState.None) return -1;
            if (s1.State == NAchieveState.Rewarded && s2.State == NAchieveState.None) return 1;

            // Progress is compared only when NDataManager exists and neither side is Rewarded;
            // otherwise the pair ties.
            if ((s1.State != NAchieveState.Rewarded) &&
            (s2.State != NAchieveState.Rewarded) &&
            (null != NDataManager.sm_Instance)) {
                float percentS1 = 0.0f;
                float percentS2 = 0.0f;

                var data1 = s1.m_Data;
                if (data1 != null) {
                    uint current = 0;
                    uint target = 0;
                    data1.GetAchieveProgress(s1, out current, out target);
                    // A zero target leaves the ratio at 0 instead of dividing by zero, and the
                    // clamp caps overshoot such as 12/10 at 1.
                    if (target > 0) {
                        percentS1 = Mathf.Clamp((float)current / target, 0f, 1.0f);
                    }
                }

                var data2 = s2.m_Data;
                if (data2 != null) {
                    uint current = 0;
                    uint target = 0;
                    data2.GetAchieveProgress(s2, out current, out target);
                    if (target > 0) {
                        percentS2 = Mathf.Clamp((float)current / target, 0f, 1.0f);
                    }
                }

                if (percentS1 > percentS2) return -1;
                if (percentS1 < percentS2) return 1;
            }
            return 0;
        });

        // When AddItemSelf returns null, that instance gets no row. ResetPosition runs once, after
        // all rows exist.
        foreach (NAchieveInven.AchieveInstance e in dailyInstances) {
            GameObject item = AddItemSelf();
            if (null == item) continue;

            NAchieveObjectGui AchieveObjectGui = item.GetComponent<NAchieveObjectGui>();
            if (null != AchieveObjectGui) {
                AchieveObjectGui.Unit = e;
                AchieveObjectGui.UpdateGui();
            }
        }
        ResetPosition();
    }
    #endregion
}

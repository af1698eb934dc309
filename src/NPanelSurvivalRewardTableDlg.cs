/*
 * Shows the death temple reward table as two tabs. Toggle index 0 lists season rewards (reward
 * types 1 and 2) and index 1 lists first tier rewards (reward type 3). Selecting a tab stores its
 * index and starts a coroutine that, at the end of the frame, fills the grid at that index from
 * the data manager's death temple map, using the child prefab at the same index. Entries come from
 * GetUnActiveChild when it returns one and from AddChild otherwise. Each entry gets its reward
 * data row, and the grid is repositioned after filling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPanelSurvivalRewardTableDlg : NGuiBase
{
    public static NPanelSurvivalRewardTableDlg sm_Instance = null;

    public UIGrid[] m_Grids;
    public UIScrollView[] m_ScrollViews;

    public GameObject[] m_ChildPrefabs;

    public UIToggle[] m_Toggles;

    /// <summary>
    /// Starts at -1 so that the first toggle turned on always differs from it and triggers a fill.
    /// </summary>
    private int m_SelectIndex = -1;

    void Awake()
    {
        sm_Instance = this;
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

    public void OnChange_Toggle(int index)
    {
        // Only a toggle turning on for a new index refills; re-selecting the current tab or a
        // toggle turning off does nothing.
        if(m_Toggles != null && index < m_Toggles.Length && m_Toggles[index] != null && m_Toggles[index].value && m_SelectIndex != index)
        {
            m_SelectIndex = index;
            StartCoroutine(UpdateGuiCo());
        }
    }

    public IEnumerator UpdateGuiCo()
    {
        // Without the data manager there is no reward map to read, so nothing is filled.
        if (NDataManager.sm_Instance == null)
            yield break;
        
        // The fill runs at the end of the current frame, not inside the toggle callback.
        yield return new WaitForEndOfFrame();

        switch(m_SelectIndex){
        case 0:
            UpdateSeasonReward();
            break;
        case 1:
            UpdateTierFirstReward();
            break;
        }      
    }

    internal void UpdateSeasonReward()
    {
        // Grids and child prefabs are both indexed by the selected tab, so each tab needs an entry
        // in both arrays or the fill is skipped.
        if(m_Grids == null || m_SelectIndex >= m_Grids.Length || m_Grids[m_SelectIndex] == null)
            return;

        if(m_ChildPrefabs == null || m_SelectIndex >= m_ChildPrefabs.Length || m_ChildPrefabs[m_SelectIndex] == null)
            return;
        
        UnActiveChild(m_Grids[m_SelectIndex]);

        Dictionary<int, NRewardDeathTempleData> data_map = NDataManager.sm_Instance.DATA_DEATHTEMPLE_MAP;
        if(data_map != null)
        {
            foreach (KeyValuePair<int, NRewardDeathTempleData> pair in data_map)
            {
                // Rows appear in the dictionary's enumeration order; type 3 belongs to the other
                // tab, and any other type is shown on neither.
                if(pair.Value.m_RewardType != 1 && pair.Value.m_RewardType != 2)
                    continue;

                GameObject obj = GetUnActiveChild<NSurvivalRewardObjectGui>(m_Grids[m_SelectIndex].transform);
                if (obj == null)
                {
                    obj = AddChild(m_Grids[m_SelectIndex].gameObject, m_ChildPrefabs[m_SelectIndex]);
                }

                if(obj == null)
                    continue;

                NSurvivalRewardObjectGui obj_gui = obj.GetComponent<NSurvivalRewardObjectGui>();

                if(obj_gui != null)
                {
                    obj_gui.RewardData = pair.Value;
                }
            }
        }

        m_Grids[m_SelectIndex].Reposition();
    }

    internal void UpdateTierFirstReward()
    {
        if (m_Grids == null || m_SelectIndex >= m_Grids.Length || m_Grids[m_SelectIndex] == null)
            return;
        
        if (m_ChildPrefabs == null || m_SelectIndex >= m_ChildPrefabs.Length || m_ChildPrefabs[m_SelectIndex] == null)
            return;
        
        UnActiveChild(m_Grids[m_SelectIndex]);
        
        Dictionary<int, NRewardDeathTempleData> data_map = NDataManager.sm_Instance.DATA_DEATHTEMPLE_MAP;
        if (data_map != null)
        {
            foreach (KeyValuePair<int, NRewardDeathTempleData> pair in data_map)
            {
                // Only type 3 rows are listed here, the counterpart of the season tab's filter.
                if (pair.Value.m_RewardType != 3)
                    continue;
                
                GameObject obj = GetUnActiveChild<NSurvivalRewardObjectGui>(m_Grids[m_SelectIndex].transform);
                if (obj == null)
                {
                    obj = AddChild(m_Grids[m_SelectIndex].gameObject, m_ChildPrefabs[m_SelectIndex]);
                }
                
                if (obj == null)
                    continue;
                
                NSurvivalRewardObjectGui obj_gui = obj.GetComponent<NSurvivalRewardObjectGui>();
                
                if (obj_gui != null)
                {
                    obj_gui.RewardData = pair.Value;
                }
            }
        }
        
        m_Grids[m_SelectIndex].Reposition();
    }
}

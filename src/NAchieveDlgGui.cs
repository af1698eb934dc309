/*
 * Drives the achievement list dialog, with one tab per AchieveTab value. The selected tab is
 * stored in the shared NAchieveInven instance as TryAchievePage: Start turns on that tab's toggle,
 * and ChangeToggle writes a newly chosen tab back and then rebuilds. UpdateGui keeps only the
 * inventory's achievement instances whose types belong to the tab and sends the all-clear entry to
 * its own widget. It sorts the rest with UnitSort and fills the grid, reusing inactive rows before
 * creating new ones. The overload that takes rewarded ids only resorts the m_Units already
 * collected and restores the scroll position. Both versions finish by refreshing the per-tab new
 * marks.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class NAchieveDlgGui : NGuiBase
{
	/// <summary>
	/// Each value is also the index of its tab's toggle and, through the mapping in UpdateNewMark,
	/// of its new mark.
	/// </summary>
	public enum AchieveTab
	{
		Day						= 0,
		Weeks					= 1,
		Month					= 2,
		Normal					= 3,
        Adventure               = 4,
        Event                   = 5,

        Max
	} 

	/// <summary>
	/// One badge per tab, indexed as in UpdateNewMark; a badge shows when its tab has any
	/// achievement in the Complete state.
	/// </summary>
	public GameObject[] m_NewMarks;
	public UIToggle[] m_Toggles;

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public GameObject m_Child;

	public NAchieveObjectGui m_AchieveClearDateAll;

	public GameObject m_AchieveNotice;

    /// <summary>
    /// The rows of the current tab are kept between calls so the rewarded-ids overload of UpdateGui
    /// can resort them without filtering again.
    /// </summary>
    List<NAchieveInven.AchieveInstance> m_Units = new List<NAchieveInven.AchieveInstance>();

    public static NAchieveDlgGui sm_Instance = null;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

		// If the stored page is out of range or its toggle is missing, the toggles are left as
		// laid out, but UpdateGui still builds from TryAchievePage.
		int page = (int)NAchieveInven.sm_Instance.TryAchievePage;
		if (page >= 0 && m_Toggles != null && page < m_Toggles.Length && m_Toggles[page] != null)
		{
			m_Toggles[page].value = true;
		}

        UpdateGui();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }


	/// <summary>
	/// An index whose toggle is off, out of range or missing keeps the current page, and the list
	/// is rebuilt only when the page actually changes.
	/// </summary>
	public void ChangeToggle(int index)
	{
		AchieveTab departPage = NAchieveInven.sm_Instance.TryAchievePage;

		if (index >= 0 && m_Toggles != null && index < m_Toggles.Length && m_Toggles[index] != null && m_Toggles[index].value)
		{
			departPage = (AchieveTab)index;
		}

		if (NAchieveInven.sm_Instance.TryAchievePage != departPage)
		{
			NAchieveInven.sm_Instance.TryAchievePage = departPage;
            UpdateGui();
        }
	} 

    /// <summary>
    /// 소팅 하면서 보여주기, 주로 이곳을 탄다.
    /// </summary>
    public void UpdateGui()
    {
        // Without a grid or a row template nothing can be drawn, so the existing rows are left
        // untouched.
        if (m_Grid == null || m_Child == null)
            return;

        // The previous page's rows are released before the rebuild; the loop below picks them back
        // up through GetUnActiveChild and creates new rows only when none is left.
        NGuiBase.UnActiveChild(m_Grid);

        m_Units.Clear();

		// When Request_AchieveList returns true the rebuild stops here, leaving the grid emptied
		// and m_Units cleared.
		if (NAchieveInven.sm_Instance.Request_AchieveList())
			return;

		bool clear_all = false;

		// 현재 페이지에서 필요한 업적 형식들(탭분리)
		List<NAchieveType> achieve_type = new List<NAchieveType>();

		// The Day and Weeks tabs also include their all-clear type and set clear_all, which swaps
		// the notice text for the all-clear widget; every other tab shows a single type.
		switch (NAchieveInven.sm_Instance.TryAchievePage)
		{
		case AchieveTab.Day:
			achieve_type.Add(NAchieveType.Daily);
			achieve_type.Add(NAchieveType.DailyAll);
			clear_all = true;
			break;
		case AchieveTab.Weeks:
			achieve_type.Add(NAchieveType.Weekly);
			achieve_type.Add(NAchieveType.WeeklyAll);
			clear_all = true;
			break;
		case AchieveTab.Month:
			achieve_type.Add(NAchieveType.Monthly);
			break;
		case AchieveTab.Normal:
			achieve_type.Add(NAchieveType.Normal);
			break;
        case AchieveTab.Adventure:
            achieve_type.Add(NAchieveType.Adventure);
            break;
        case AchieveTab.Event:
            achieve_type.Add(NAchieveType.Event);
            break;
		}

		// Only a TryAchievePage outside the listed tabs leaves the type list empty.
		if (achieve_type.Count <= 0)
			return;

		// 올클리어 표시용
		if (m_AchieveClearDateAll != null)
			m_AchieveClearDateAll.gameObject.SetActive(clear_all);
		
		// 일반 알림 글자용
		if (m_AchieveNotice != null)
            m_AchieveNotice.SetActive(!clear_all);

		List<NAchieveInven.AchieveInstance> list = null;
		if (NAchieveInven.sm_Instance != null)
			list = NAchieveInven.sm_Instance.m_AchieveInstances;
		
		if (list == null)
			return;

		for (int i = 0; i < list.Count; i++)
		{
			if (list == null)
				continue;
			
			NAchieveData achieveData = list[i].m_Data;

			if (achieveData == null)
				continue;

			if (achieve_type.FindIndex(s => { return s == achieveData.m_AchieveType; }) < 0)
				continue;

			NAchieveData.DetailStep detailStep = list[i].DetailStep;
			if (detailStep == null)
			{
				Debug.LogWarning("Can not found detail step");
				continue;
			}

			if (detailStep.m_DetailData == null)
			{
				Debug.LogWarning("Can not found DetailData");
				continue;
			}

			// On Day and Weeks, a DailyAll or WeeklyAll entry fills the all-clear widget instead
			// of a row; if there are several such entries, the last one processed wins.
			if (clear_all)
			{
				if (achieveData.m_AchieveType == NAchieveType.DailyAll || achieveData.m_AchieveType == NAchieveType.WeeklyAll)
				{
					if (m_AchieveClearDateAll != null)
					{
						m_AchieveClearDateAll.Unit = list[i];
						m_AchieveClearDateAll.UpdateGui();
					}
					continue;
				}
			}
			
			m_Units.Add(list[i]);
		}

		m_Units.Sort(new System.Comparison<NAchieveInven.AchieveInstance>(UnitSort));

		foreach (NAchieveInven.AchieveInstance Unit in m_Units)
		{
			// Reuse an inactive row under the grid when there is one, otherwise instantiate the
			// template.
			GameObject go = NGuiBase.GetUnActiveChild<NAchieveObjectGui>(m_Grid.transform);
			if (go == null)
			{
				go = NGuiBase.AddChild(m_Grid.gameObject, m_Child, false);
			}
			go.SetActive(true);

			NAchieveObjectGui script = go.GetComponent<NAchieveObjectGui>();
			if (script != null)
			{
				script.Unit = Unit;
				script.UpdateGui();
			}
		}

		// The grid is laid out again and the scroll view returns to its start position, because
		// the page contents changed.
		m_Grid.Reposition();
		if (m_ScrollView != null)
			m_ScrollView.ResetPosition();

		UpdateNewMark();
    }
    /// <summary>
    /// 보상받아서 재정렬하고 보여주기 
    /// </summary>
    /// <param name="take">보상받은 놈들</param>
    public void UpdateGui(uint[] take)
    {
        // Works on the m_Units collected by the last full UpdateGui and resorts them so that
        // entries whose state changed move to their new place; a null take or a missing grid skips
        // the refresh.
        if (m_Grid == null || take == null)
            return;

        // The scroll bar value is saved before the rows are rebuilt and written back after
        // ResetPosition, so the list stays where the player was instead of jumping to its start.
        float value = 0f;
        if (m_ScrollView != null && m_ScrollView.verticalScrollBar != null)
            value = m_ScrollView.verticalScrollBar.value;

        NGuiBase.UnActiveChild(m_Grid);

        // 소팅
        m_Units.Sort(new System.Comparison<NAchieveInven.AchieveInstance>(UnitSort));

        if (m_Child != null)
        {
            foreach (NAchieveInven.AchieveInstance Unit in m_Units)
            {
                GameObject go = NGuiBase.GetUnActiveChild<NAchieveObjectGui>(m_Grid.transform);
                if (go == null)
                {
                    go = NGuiBase.AddChild(m_Grid.gameObject, m_Child, false);
                }
                go.SetActive(true);

                NAchieveObjectGui script = go.GetComponent<NAchieveObjectGui>();
                if (script != null)
                {
                    script.Unit = Unit;
                    script.UpdateGui();
                }
            }

            m_Grid.Reposition();
        }

        if (m_ScrollView != null)
        {
            m_ScrollView.ResetPosition();
            if (m_ScrollView.verticalScrollBar != null)
            {
                m_ScrollView.verticalScrollBar.value = value;
            }
        }
        // The all-clear widget is redrawn with the unit it already holds.
        if (m_AchieveClearDateAll != null)
        {
            m_AchieveClearDateAll.UpdateGui();
        }
        UpdateNewMark();
    }

	/// <summary>
	/// Clears every badge, then turns on the badge of each tab that has at least one Complete
	/// achievement; the type-to-index mapping must follow AchieveTab's order, so Weekly and
	/// WeeklyAll light index 1, the Weeks tab.
	/// </summary>
	public void UpdateNewMark()
	{
		if (m_NewMarks != null)
		{
			foreach (GameObject obj in m_NewMarks)
			{
				if (obj != null)
					obj.SetActive(false);
			}
		}

		List<NAchieveInven.AchieveInstance> list = null;
		if (NAchieveInven.sm_Instance != null)
			list = NAchieveInven.sm_Instance.m_AchieveInstances;

		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list == null)
					continue;
				
				NAchieveData achieveData = list[i].m_Data;
				
				if (achieveData == null)
					continue;

				if (m_NewMarks != null && list[i].State == NAchieveState.Complete)
				{
					int idx = -1;
					switch (achieveData.m_AchieveType)
					{
						case NAchieveType.Daily:
						case NAchieveType.DailyAll:
							idx = 0;
							break;
						case NAchieveType.Weekly:
						case NAchieveType.WeeklyAll:
							idx = 1;
							break;
						case NAchieveType.Monthly:
							idx = 2;
							break;
						case NAchieveType.Normal:
							idx = 3;
							break;
						case NAchieveType.Adventure:
                            idx = 4;
                            break;
						case NAchieveType.Event:
                            idx = 5;
							break;
					}
					// Types outside the mapping leave idx at -1 and light nothing, and an index
					// past the end of the array is ignored.
					if (idx >= 0 && idx < m_NewMarks.Length && m_NewMarks[idx] != null)
					{
						m_NewMarks[idx].SetActive(true);
					}
				}
			}
		}
	}
    /// <summary>
    /// Comparison for List.Sort; a negative result places s1 first. Complete entries come before
    /// all others, then a None entry comes before a Rewarded one. When neither entry is Rewarded,
    /// the higher clamped progress ratio comes first, and on equal ratios the lower
    /// m_AchieveDataIndex comes first. Two Rewarded entries compare equal.
    /// </summary>
    int UnitSort(NAchieveInven.AchieveInstance s1, NAchieveInven.AchieveInstance s2)
    {
        if (s2.State == NAchieveState.Complete && s1.State != NAchieveState.Complete)
            return 1;

        if (s1.State == NAchieveState.Complete && s2.State != NAchieveState.Complete)
            return -1;

        //1순위 - 비보상자
        if ( s2.State == NAchieveState.Rewarded && s1.State == NAchieveState.None)
        {
            return -1;
        }
        else if (s1.State == NAchieveState.Rewarded && s2.State == NAchieveState.None)
        {
            return 1;
        }

        //2순위 - 달성치 높은놈
        if (s1.State != NAchieveState.Rewarded && s2.State != NAchieveState.Rewarded && NDataManager.sm_Instance != null)
        {
            float Ratio = 0f;
            float Ratio2 = 0.0f;

            NAchieveData achieveData = s1.m_Data;
            if (achieveData != null)
            {
                uint condition_count1 = 0;
                uint condition_count2 = 0;

                achieveData.GetAchieveProgress(s1, out condition_count1, out condition_count2);

                // A zero target leaves the ratio at 0; otherwise progress is clamped to 0..1, so 7
                // of 5 counts as 1.0 and ties with a finished 5 of 5.
                if (condition_count2 > 0)
                {
                    Ratio = Mathf.Clamp(condition_count1 / (float)condition_count2, 0.0f, 1.0f);
                }
            }

            NAchieveData achieveData2 = s2.m_Data;
            if (achieveData2 != null)
            {
                uint condition_count3 = 0;
                uint condition_count4 = 0;

                achieveData2.GetAchieveProgress(s2, out condition_count3, out condition_count4);

                if (condition_count4 > 0)
                {
                    Ratio2 = Mathf.Clamp(condition_count3 / (float)condition_count4, 0.0f, 1.0f);
                }
            }

            if (Ratio > Ratio2)
            {
                return -1;
            }
            else if (Ratio < Ratio2)
            {
                return 1;
            }

            //3순위 - 데이터 인덱스 낮은놈
            if (achieveData.m_AchieveDataIndex < achieveData2.m_AchieveDataIndex)
            {
                return -1;
            }
            else if (achieveData.m_AchieveDataIndex > achieveData2.m_AchieveDataIndex)
            {
                return 1;
            }
        }

        return 0;
    }
}

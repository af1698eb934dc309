/*
 * Shows one special-book card group at a time, chosen from a grid of toggles that Start builds
 * with one toggle per special-book info entry, looking up IDs 1 through the entry count. The
 * selected index and scroll position live in statics so returning to the scene restores them;
 * OnDestroy clears them after OnClick_PrepStage and otherwise saves the scroll. m_InitFlag makes
 * every update method return early until Start finishes. UpdateGuiByChange moves the current
 * groups into m_HideGroup, reuses an inactive group for the selected entry's m_Special card IDs
 * and title, then repositions and restores the scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGameSpecialBooksRootGui : NSceneRootGuiBase
{
	public static NGameSpecialBooksRootGui		sm_Instance;

	/// <summary>
	/// -1 means nothing chosen yet; Start turns it into 0.
	/// </summary>
	private static int	sm_LastSelected = -1;
	private static float	sm_LastScrollVertical = 0.0f;

	public UIGrid				m_GridToggles = null;
	public GameObject			m_GridChildObj = null;
	private UIToggle[]			m_Toggles = null;

	public UIScrollView			m_UIScrollView = null;

	public UITable				m_UITable = null;
	public GameObject			m_Child = null;
	public Transform			m_HideGroup = null;
	public Transform			m_HideCard = null;

	private List<int>			m_CardLists = null;

	private bool				m_ExistBooks = false;

	protected GameObject		m_RelationshipGuiObj = null;

	protected bool	m_InitFlag = true;

	public int SortGuiIndex {
		get {
			return 0;
		}
	}

	protected int	m_RelationshipIdx = -1;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// set default
		if (sm_LastSelected < 0)
			sm_LastSelected = 0;

		if (m_GridToggles != null)
		{
			if (m_Toggles == null)
			{
				// Toggle i stands for ID i + 1; an ID with no data leaves a null slot in
				// m_Toggles, which later lookups check for.
				var nCount = NDataManager.sm_Instance.GetSpecialBookInfoDataCnt();
				m_Toggles = new UIToggle[nCount];
				for (int i = 0; i < nCount; ++i)
				{
					int	nID = i + 1;
					NSpecialBookInfoData	specialBookInfoData = NDataManager.sm_Instance.FindSpecialBookInfoData(nID);
					if (specialBookInfoData != null)
					{
						GameObject	objChild = NGuiBase.AddChild(m_GridToggles.gameObject, m_GridChildObj, false);
						if (objChild != null)
						{
							objChild.SetActive(true);
							m_Toggles[i] = objChild.GetComponent<UIToggle>();
							NToggle	script = objChild.GetComponent<NToggle>();
							if (script != null)
							{
								script.SetName(NUtil.Localize(specialBookInfoData.titleNS), i);
							}
						}
					}
				}
			}

			m_GridToggles.Reposition();
		}

		// set default to toggle
		if (m_Toggles != null && sm_LastSelected < m_Toggles.Length && m_Toggles[sm_LastSelected] != null)
			m_Toggles[sm_LastSelected].value = true;

		m_InitFlag = false;

		UpdateGuiByChange();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
		if (m_ExistBooks)
		{
			// reset
			sm_LastSelected = -1;
			sm_LastScrollVertical = 0.0f;
		}
		else
		{
			// save
			if (m_UIScrollView != null && m_UIScrollView.verticalScrollBar != null)
				sm_LastScrollVertical = m_UIScrollView.verticalScrollBar.value;
		}
	}

	public void	UpdateGuiBySession()
	{
		if (m_InitFlag)
			return;

		if (m_UITable == null)
			return;

		// Only groups whose own object is active are refreshed; hidden groups are skipped.
		NBookCardGroupGui[]	list = m_UITable.GetComponentsInChildren<NBookCardGroupGui>();
		if (list == null)
			return;

		foreach (NBookCardGroupGui script in list)
		{
			if (script == null)
				continue;

			if (script.gameObject.activeSelf == false)
				continue;

			script.UpdateChild();
		}
	}

	public void	UpdateGuiHighLow()
	{
		if (m_InitFlag)
			return;

		NBookCardGroupGui[]	list = m_UITable.GetComponentsInChildren<NBookCardGroupGui>();
		if (list == null)
			return;

		foreach (NBookCardGroupGui script in list)
		{
			if (script == null)
				continue;

			if (script.gameObject.activeSelf == false)
				continue;

			script.UpdateGrade();
		}
	}

	public void	UpdateGuiByChange()
	{
		if (m_InitFlag)
			return;

		if (m_UITable == null || m_HideGroup == null)
			return;

		// all child unactive
		NGuiBase.UnActiveChildAll(m_HideGroup, m_UITable.transform);

		// make
		if (NDataManager.sm_Instance == null)
			return;

		// Index 0 reads entry ID 1.
		NSpecialBookInfoData	specialBookInfoData = NDataManager.sm_Instance.FindSpecialBookInfoData(sm_LastSelected + 1);
		if (specialBookInfoData == null)
			return;

		if (m_CardLists == null)
			m_CardLists = new List<int>();

		m_CardLists.Clear();
		m_CardLists.AddRange (specialBookInfoData.m_Special);

		bool	bSort = false;

		bSort = true;

		// For index 2 the group is named "3CardGroup".
		int	nCardGroupCnt = sm_LastSelected + 1;

		// Reuses an inactive group from m_HideGroup instead of creating one.
		GameObject	objCardGroup = NGuiBase.GetUnActiveChild<NBookCardGroupGui>(m_HideGroup, m_Child);
		if (objCardGroup != null)
		{
			bSort = true;
			objCardGroup.SetActive(true);
			objCardGroup.transform.parent = m_UITable.transform;
			objCardGroup.name = string.Format("{0}CardGroup", nCardGroupCnt);

			NBookCardGroupGui	script = objCardGroup.GetComponent<NBookCardGroupGui>();
			if (script != null)
			{
				script.UpdateGui(m_HideCard, m_CardLists.ToArray(), NUtil.Localize(specialBookInfoData.titleNS));
			}
		}

		m_UITable.Reposition();

		// reset
		if (m_UIScrollView != null)
		{
			// The saved value is applied once and then zeroed, so later toggle changes start at
			// the top.
			m_UIScrollView.ResetPosition();

			// for back to pre-scene
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = sm_LastScrollVertical;
			sm_LastScrollVertical = 0.0f;
		}
	}

	public void	OnChange_Toggle(int index)
	{
		if (m_InitFlag)
			return;

		if (m_Toggles != null && index < m_Toggles.Length && m_Toggles[index] != null)
		{
			// Only a toggle that turns on and differs from the current selection triggers a
			// rebuild.
			if (m_Toggles[index].value == true && sm_LastSelected != index)
			{
				sm_LastSelected = index;

				UpdateGuiByChange();
			}
		}
	}

	public void	OnClick_PrepStage()
	{
		// Makes OnDestroy reset the saved selection and scroll.
		m_ExistBooks = true;

		if (NSpecialBooksManager.sm_Instance)
			NSpecialBooksManager.sm_Instance.ChangeToPreSceneStage();
	}
}

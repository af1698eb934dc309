/*
 * Builds and refreshes a scrollable book screen of card groups filtered by a category tab, keeping
 * the selected tab, the sort choice, the high/low toggle and the scroll position in static fields
 * so they survive the scene being destroyed and reloaded. Start launches UpdateHeroCategory, which
 * waits for the end of the frame, restores the toggles and popup from those statics, sets the
 * update flag and calls UpdateGui. UpdateGuiCo copies toggle and popup values back into
 * NBookCardListGui's static fields, rebuilds the table children only when the tab differs from the
 * last built one, refreshes every group, then restores or resets the scroll. OnDestroy clears the
 * statics when OnClick_PrepStage was called and otherwise saves the scroll bar value.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGameBooksRootGuiV2 : NSceneRootGuiBase
{
	/// <summary>
	/// Selected category tab; it also indexes m_SelectIndexMinMax and is matched against each
	/// title's m_PopupIndex, and its default 1 is the same tab used as the fallback.
	/// </summary>
	public static int		sm_SelectIndex = 1;						// static

	public static NGameBooksRootGuiV2		sm_Instance;

	/// <summary>
	/// Scroll bar value saved on destroy and reapplied after a rebuild; 0 means the view is reset
	/// to its start instead.
	/// </summary>
	public static float					sm_LastSelectVertical = 0.0f;

	public GameObject			m_CardGroupPrefab = null;				// UI

	/// <summary>
	/// Per category, x is the lowest and y the highest title ID to show, both inclusive once cast
	/// to int.
	/// </summary>
	public List<Vector2>		m_SelectIndexMinMax = new List<Vector2>();

	public UIScrollView			m_ScrollView = null;

	public UIProgressBar		m_ScrollBar = null;

	public UITable				m_Table = null;

	public List<NBookTitleIndexValue>	m_IndexTitle = new List<NBookTitleIndexValue>();

	private List<NBookCardListGui>		m_CardGroupList = new List<NBookCardListGui>();

	// for epic hero
	public GameObject			m_btnEpicCategory = null;

	public UIPopupList			m_PopupSort = null;

	public UIToggle				m_ToggleHighLow = null;

	public UIToggle[]			m_ToggleHeroCategory = null;

	/// <summary>
	/// Starts at -1 so the first UpdateGuiCo always builds the table.
	/// </summary>
	protected int				m_LastSelectIndex = -1;

	private bool				m_ExistBooks = false;

	/// <summary>
	/// Stays false until UpdateHeroCategory has restored the saved state, so OnClick_Category and
	/// UpdateGui do nothing before then.
	/// </summary>
	bool _updateFlag = false;
	public bool UpdateFalg
	{
		get { return _updateFlag; }
		set
		{
			_updateFlag = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// reset
		if( m_btnEpicCategory != null)
			m_btnEpicCategory.SetActive( false);
		
		StartCoroutine( UpdateHeroCategory());
	}

	public System.Collections.IEnumerator UpdateHeroCategory()
	{
		yield return new WaitForEndOfFrame();

		if (sm_SelectIndex > -1) {			
			switch (sm_SelectIndex) {
			case 0:
				if (m_ToggleHeroCategory != null && 0 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [0] != null) {
					m_ToggleHeroCategory [0].value = true;
				}
				break;

			case 1:
				if (m_ToggleHeroCategory != null && 1 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [1] != null) {
					m_ToggleHeroCategory [1].value = true;
				}
				break;
				
			case 2:
				if (m_ToggleHeroCategory != null && 2 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [2] != null) {
					m_ToggleHeroCategory [2].value = true;
				}
				break;
				
			case 3:
				if (m_ToggleHeroCategory != null && 3 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [3] != null) {
					m_ToggleHeroCategory [3].value = true;
				}
				break;
				
			case 4:
				if (m_ToggleHeroCategory != null && 4 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [4] != null) {
					m_ToggleHeroCategory [4].value = true;
				}
				break;
				
			case 5:
				if (m_ToggleHeroCategory != null && 5 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [5] != null) {
					m_ToggleHeroCategory [5].value = true;
				}
				break;	
				
			case 6:
				if (m_ToggleHeroCategory != null && 6 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [6] != null) {
					m_ToggleHeroCategory [6].value = true;
				}
				break;	
				
				
			// Indices above 6 fall back to tab 1; a negative index skips restoring a tab.
			default:
				if (m_ToggleHeroCategory != null && 1 < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [1] != null) {
					m_ToggleHeroCategory [1].value = true;
				}
				break;
			}
		}

		if (m_ToggleHighLow)
			m_ToggleHighLow.value = NBookCardListGui.m_IsLow;
		if (m_PopupSort != null)
		{
			// Popup item N-1 stands for sort type N; UpdateGuiCo maps back with IndexOf plus one.
			if ((int)NBookCardListGui.m_SelectAbility - 1 < m_PopupSort.items.Count)
				m_PopupSort.value = m_PopupSort.items[(int)NBookCardListGui.m_SelectAbility - 1];
		}

		_updateFlag = true;

		UpdateGui();

		yield return null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
		// Leaving through the prep stage resets tab, scroll, high/low and sort to their defaults;
		// any other teardown keeps them and saves only the scroll value.
		if (m_ExistBooks)
		{
			// reset
			sm_LastSelectVertical = 0.0f;
			sm_SelectIndex = 1;

			// item
			NBookCardListGui.m_IsLow = true;

			// hero
			NBookCardListGui.m_SelectAbility = GameSort.SortType.Grade;
		}
		else
		{
			// save
			if (m_ScrollBar != null)
				sm_LastSelectVertical = m_ScrollBar.value;
		}
	}

	public void	OnClick_Category(int typeTab)
	{
		if (!UpdateFalg)
			return;
		
		int nSelect = sm_SelectIndex;

		// Only a toggle that is now on changes the selection; a toggle turning off leaves nSelect
		// equal to the current index, so nothing is rebuilt.
		if (m_ToggleHeroCategory != null && typeTab < m_ToggleHeroCategory.Length && m_ToggleHeroCategory [typeTab] != null && m_ToggleHeroCategory [typeTab].value) {			
			switch (typeTab) {
			case 0:
				nSelect = 0;
				break;
				
			case 1:
				nSelect = 1;
				break;
				
			case 2:
				nSelect = 2;
				break;
				
			case 3:
				nSelect = 3;
				break;
				
			case 4:
				nSelect = 4;
				break;
				
			case 5:
				nSelect = 5;
				break;	
				
			case 6:
				nSelect = 6;
				break;		
				
			default:
				nSelect = 1;
				break;
			}
		}
		

		if (sm_SelectIndex != nSelect)
		{
			// A different tab starts at the top rather than at the saved scroll value.
			sm_LastSelectVertical = 0.0f;

			sm_SelectIndex = nSelect;
			UpdateGui();
		}
	}

	public void	UpdateGui()
	{
		if (_updateFlag == true) {
			
			StartCoroutine(UpdateGuiCo());
		}
	}

	System.Collections.IEnumerator	UpdateGuiCo()
	{
		if (m_CardGroupPrefab == null)
			yield break;
		if (m_Table == null)
			yield break;

		// highlow
		if (m_ToggleHighLow)
			NBookCardListGui.m_IsLow = m_ToggleHighLow.value;

		// For example, the item at position 2 becomes sort type 3.
		if (m_PopupSort != null && !string.IsNullOrEmpty(m_PopupSort.value))
			NBookCardListGui.m_SelectAbility = (GameSort.SortType)(m_PopupSort.items.IndexOf(m_PopupSort.value) + 1);

		bool bNeedReposition = false;

		// index
		if (sm_SelectIndex >= 0 && sm_SelectIndex != m_LastSelectIndex)
		{
			int	nMin = (int)m_SelectIndexMinMax[sm_SelectIndex].x;
			int	nMax = (int)m_SelectIndexMinMax[sm_SelectIndex].y;

			int	nTitleCount = m_IndexTitle.Count;

			// With no titles nothing is cleared and m_LastSelectIndex is kept, so a later call
			// tries again.
			if (nTitleCount > 0)
			{
				m_CardGroupList.Clear();

				// destroy
				for (var i = 0; i < m_Table.transform.childCount; ++i)
				{
					var child = m_Table.transform.GetChild(i);
					if (child.gameObject != null)
						Destroy(child.gameObject);
				}

				// Destroy only takes effect at the end of the frame, so detaching removes the old
				// children now and Reposition sees only the new groups.
				m_Table.transform.DetachChildren();

				foreach (NBookTitleIndexValue nTitle in m_IndexTitle)
				{
					// With min 100, max 199 and tab 1, title 150 of popup 1 gets a group, while
					// title 150 of popup 2 or title 200 does not.
					if (nTitle.m_TitleID >= nMin &&
						nTitle.m_TitleID <= nMax &&
						nTitle.m_PopupIndex == sm_SelectIndex)
					{
						NBookCardListGui	script = null;
						
						GameObject	objTitle = NGuiBase.AddChild(m_Table.gameObject, m_CardGroupPrefab, false);
						if (objTitle != null)
						{
							script = objTitle.GetComponent<NBookCardListGui>();
						}

						objTitle.name = nTitle.m_TitleID.ToString();

						if (script != null)
						{
							script.m_Title = nTitle.m_TitleNSKey;
							script.m_Index = nTitle.m_TitleID;

							m_CardGroupList.Add(script);
						}
					}
				}

				bNeedReposition = true;

				m_LastSelectIndex = sm_SelectIndex;

				// wait for destroy
				yield return new WaitForEndOfFrame();
			}
		}

		for (int nCardGroup = 0; nCardGroup < m_CardGroupList.Count; nCardGroup++)
		{
			if (m_CardGroupList[nCardGroup] != null)
			{
				m_CardGroupList[nCardGroup].UpdateGui();
			}
		}

		if (bNeedReposition)
		{
			m_Table.Reposition();

			// wait for reposition
			yield return new WaitForEndOfFrame();
			// The saved value is applied only after the layout has settled for a frame.
			if (sm_LastSelectVertical > 0.0f && m_ScrollBar != null)
				m_ScrollBar.value = sm_LastSelectVertical;
			else if (m_ScrollView)
				m_ScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Walks the table's children directly instead of m_CardGroupList, so every child with the
	/// component is updated.
	/// </summary>
	public void	UpdateExistCard()
	{
		for (int nCardGroup = 0; nCardGroup < m_Table.transform.childCount; nCardGroup++)
		{
			Transform	child = m_Table.transform.GetChild(nCardGroup);
			if (child.gameObject != null)
			{
				NBookCardListGui	script = child.gameObject.GetComponent<NBookCardListGui>();
				if (script != null)
				{
					script.UpdateExistCard();
				}
			}
		}
	}

	/// <summary>
	/// For min 3 and max 7 this returns 5; a max below min still gives 1, and an index past the
	/// list gives 0.
	/// </summary>
	private int	GetIdxCount(int nSelect)
	{
		if (nSelect < m_SelectIndexMinMax.Count)
		{
			int	nMin = (int)m_SelectIndexMinMax[nSelect].x;
			int	nMax = (int)m_SelectIndexMinMax[nSelect].y + 1;
			if (nMin >= nMax)
				nMax = nMin + 1;

			return nMax - nMin;
		}

		return 0;
	}

	public void	OnClick_PrepStage()
	{
		// Makes OnDestroy reset the shared statics instead of saving the scroll.
		m_ExistBooks = true;

		if (NGameBooksManager.sm_Instance)
			NGameBooksManager.sm_Instance.ChangeToPreSceneStage();
	}
}

/*
 * Pages a help panel by treating each direct child of m_tListParent as one page. Only one page is
 * active at a time, and the label shows "current/total".
 */
using UnityEngine;
using System.Collections.Generic;

public class NHelpPage : MonoBehaviour 
{
	public Transform m_tListParent;
	
	public UILabel		m_labelPage;

	private List<GameObject> m_listPage = new List<GameObject>();

	private int			m_selectPage;
	private int         m_pageSize;

	void Start()
	{
		if( m_listPage.Count == 0)
		{
			Init();
		}else
		{
			if( m_selectPage != 0)
			{
				m_listPage[m_selectPage].SetActive(false);
				m_selectPage = 0;
				m_listPage[m_selectPage].SetActive(true);
				
				PageLabelRefresh();
			}
		}
	}

	private void Init()
	{
		m_listPage.Clear();
		
		// The page count is fixed here from the children present at this moment; children added
		// later are not paged.
		m_pageSize = m_tListParent.childCount;

		for( int i = 0;i < m_pageSize; i++)
		{
			m_listPage.Add( m_tListParent.GetChild(i).gameObject );
			m_listPage[i].SetActive(false);
		}
		
		// Every page is hidden first, so that afterwards only page 0 is shown.
		if( m_listPage.Count != 0)
		{
			m_selectPage = 0;
		}
		
		PageLabelRefresh();
		m_listPage[m_selectPage].SetActive(true);
	}

	public void NextPage()
	{
		// This stops at the last page. For example, with 3 pages the index stays at 2 and the
		// label stays "3/3".
		if( m_pageSize == (m_selectPage+1) )
		{
			return;
		}

		m_listPage[m_selectPage].SetActive(false);
		
		m_selectPage++;
		
		m_listPage[m_selectPage].SetActive(true);
		
		PageLabelRefresh();
	}

	public void PrevPage()
	{
		// This stops at the first page; the index never goes below 0.
		if(m_selectPage == 0 )
		{
			return;
		}

		m_listPage[m_selectPage].SetActive(false);
		
		m_selectPage--;
		
		m_listPage[m_selectPage].SetActive(true);
		
		PageLabelRefresh();
	}

	private void PageLabelRefresh()
	{
		// The index is zero-based but the label is one-based. For example, index 0 of 4 pages
		// shows "1/4".
		m_labelPage.text = string.Format("{0}/{1}" ,(m_selectPage+1) ,m_pageSize );
	}

	void OnDestroy()
	{
		m_tListParent = null;
		
		m_listPage.Clear();
		
		m_listPage = null;
	}
}

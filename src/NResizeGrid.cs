using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Resizes grid cells so a whole number of rows fills the widget's height.
/// </summary>
public class NResizeGridOnlyHeight : MonoBehaviour
{
	public delegate void OnDimensionsChanged();
	public OnDimensionsChanged 	onChange;
	public UIWidget				m_Widget;
	public UIScrollView			m_uiScrollView;
	public UIGrid				m_uiGrid;

	protected int 				itemWidth;
	protected int 				itemHeight;
	// item의 열 갯수. iPhone4와 기본 비율에 따른 갯수가 다를 때 지칭.
	public 	int					maxOfColums;
	// 행 갯수
	public int 					numOfColumns = 1;
	private List<Transform> 	m_childList = new List<Transform>();

	void Awake()
	{
		if(m_Widget != null)
			m_Widget.onChange += OnChangeWidget;

		if(m_uiGrid != null)
		{
			itemWidth = (int)m_uiGrid.cellWidth;
			itemHeight = (int)m_uiGrid.cellHeight;
		}
	}

	public void OnChangeWidget()
	{
		if(m_uiGrid == null || m_Widget == null)
			return;

		float ItemHeight = m_Widget.height;
		if(maxOfColums > 0)
		{
			// iPhone4 or 비율이 다름.(비율이 다른 나머지 비율에 대한 처리. 4:3비율에서 지칭.)
			ItemHeight = ItemHeight / maxOfColums;
		}
		else
		{
			if(itemWidth > 0)
			{
				// Whole rows that fit: a 700 tall widget with 200 tall cells gives 3, making each
				// cell 233.
				numOfColumns = m_Widget.height / itemHeight;
			}
			else
			{
				numOfColumns = m_Widget.height / (int)m_uiGrid.cellHeight;
			}

			// The widget is shorter than one cell, so the layout is left untouched.
			if(numOfColumns == 0) return;

			if(m_uiGrid.maxPerLine > 0)
			{
				m_uiGrid.maxPerLine = numOfColumns;
			}

			ItemHeight = ItemHeight / numOfColumns;
		}

		m_uiGrid.cellHeight = (int)ItemHeight;

		if(m_uiGrid.pivot == UIWidget.Pivot.TopLeft)
		{
			// 정일한 줄,행 갯수 배치시 화면 중앙 처리 맞춤.
			// 아이템 갯수 보정. 'Grid Position property - constrain within panel' 설정에서
			// Gird Bound값 산정 부정확 때문에 발생하는 문제. 필요하다면 스크롤뷰에 직접 좌표 전달.(unregisterDragEvent보완 필요.)
			if(itemWidth > 0)
			{
				int distOfWidget = (int)ItemHeight - itemHeight;
				m_uiGrid.cellHeight = itemHeight + distOfWidget;
			}

			// Puts the first row's center half a cell below the widget's top edge.
			int LocPosY = (m_Widget.height / 2) - (int)(m_uiGrid.cellHeight / 2.0f);
			Vector3 vLocPos = m_uiGrid.transform.localPosition;
			m_uiGrid.transform.localPosition = new Vector3(vLocPos.x, LocPosY, vLocPos.z);
		}

		m_childList = m_uiGrid.GetChildList();

		foreach(Transform t in m_childList)
		{
			UIWidget childRect = t.GetComponent<UIWidget>();
			childRect.SetRect(0.0f, 0.0f, m_uiGrid.cellWidth, m_uiGrid.cellHeight);
		}

		m_uiGrid.Reposition();

		if(m_uiScrollView != null)
			m_uiScrollView.ResetPosition();

		if (onChange != null)
			onChange ();
	}
}

/// <summary>
/// Resizes grid cells so a whole number of columns fills the widget's width.
/// </summary>
public class NResizeGridOnlyWidth : MonoBehaviour
{
	public delegate void OnDimensionsChanged();
	public OnDimensionsChanged 	onChange;
	public UIWidget				m_Widget;
	public UIScrollView			m_uiScrollView;
	public UIGrid				m_uiGrid;

	protected int 				itemWidth;
	protected int 				itemHeight;
	// item의 열 갯수. iPhone4와 기본 비율에 따른 갯수가 다를 때 지칭.
	public 	int					maxOfColums;
	// 행 갯수
	public int 					numOfColumns = 1;
	private List<Transform> 	m_childList = new List<Transform>();

	void Awake()
	{
		if(m_Widget != null)
			m_Widget.onChange += OnChangeWidget;

		if(m_uiGrid != null)
		{
			itemWidth = (int)m_uiGrid.cellWidth;
			itemHeight = (int)m_uiGrid.cellHeight;
		}
	}

	public void OnChangeWidget()
	{
		if(m_uiGrid == null || m_Widget == null)
			return;

		float ItemWidth = m_Widget.width;
		if(maxOfColums > 0)
		{
			// iPhone4 or 비율이 다름.(비율이 다른 나머지 비율에 대한 처리. 4:3비율에서 지칭.)
			ItemWidth = ItemWidth / maxOfColums;
		}
		else
		{
			if(itemWidth > 0)
			{
				// Grid Width값 기준으로 numOfColumns값 결정. 최소 갯수를 보장..
				numOfColumns = m_Widget.width / itemWidth;
			}
			else
			{
				numOfColumns = m_Widget.width / (int)m_uiGrid.cellWidth;
			}

			if(numOfColumns == 0) return;

			if(m_uiGrid.maxPerLine > 0)
			{
				m_uiGrid.maxPerLine = numOfColumns;
			}

			ItemWidth = ItemWidth / numOfColumns;
		}

		m_uiGrid.cellWidth = (int)ItemWidth;

		if(m_uiGrid.pivot == UIWidget.Pivot.TopLeft)
		{
			// 정일한 줄,행 갯수 배치시 화면 중앙 처리 맞춤.
			// 아이템 갯수 보정. 'Grid Position property - constrain within panel' 설정에서
			// Gird Bound값 산정 부정확 때문에 발생하는 문제. 필요하다면 스크롤뷰에 직접 좌표 전달.(unregisterDragEvent보완 필요.)
			if(itemWidth > 0)
			{
				int distOfWidget = (int)ItemWidth - itemWidth;
				// Cell height grows by the same amount the width grew, keeping the extra size the
				// same on both sides.
				m_uiGrid.cellHeight = itemHeight + distOfWidget;
			}

			// Puts the first column's center half a cell in from the widget's left edge.
			int LocPosX = -(m_Widget.width / 2) + (int)(m_uiGrid.cellWidth / 2.0f);
			Vector3 vLocPos = m_uiGrid.transform.localPosition;
			m_uiGrid.transform.localPosition = new Vector3(LocPosX, vLocPos.y, vLocPos.z);
		}
		
		m_childList = m_uiGrid.GetChildList();

		foreach(Transform t in m_childList)
		{
			UIWidget childRect = t.GetComponent<UIWidget>();
			childRect.SetRect(0.0f, 0.0f, m_uiGrid.cellWidth, m_uiGrid.cellHeight);
		}

		m_uiGrid.Reposition();
	
		if(m_uiScrollView != null)
			m_uiScrollView.ResetPosition();

		if (onChange != null)
			onChange ();
	}
}

/*
 * Shows one card with its relation markers: on Start it looks up m_CardIndex in the card table,
 * hands the data to the card info display and tints four sprite groups, each with one fixed color
 * for its relation type. If the data manager, the display or the card is missing, nothing is
 * changed.
 */
using UnityEngine;

public class NBookRelationCardGui : MonoBehaviour
{
	public int m_CardIndex = 0;

	public NUpdateCardInstInfo m_UpdateCardInstInfo = null;

	public UISprite[] m_FamilyList = null;
	public UISprite[] m_GoodList = null;
	public UISprite[] m_EnemyList = null;
	public UISprite[] m_LoveList = null;

	void Start()
	{
		UpdateBookRelationCardGui();
	}

	void UpdateBookRelationCardGui()
	{
		if (NDataManager.sm_Instance == null || m_UpdateCardInstInfo == null)
			return;

		NCardData card = NDataManager.sm_Instance.FindCardData(m_CardIndex);
		if (card == null)
			return;

		m_UpdateCardInstInfo.Card_Data = card;

		// 혈연
		if (m_FamilyList != null)
		{
			for (int i = 0; i < m_FamilyList.Length; ++i)
			{
				if (m_FamilyList[i] != null)
				{
					SetColor(m_FamilyList[i], new Color(0.6f, 0.73f, 0.34f));
				}
			}
		}
		// 인연
		if (m_GoodList != null)
		{
			for (int i = 0; i < m_GoodList.Length; ++i)
			{
				if (m_GoodList[i] != null)
				{
					SetColor(m_GoodList[i], new Color(0.3f, 0.5f, 0.74f));
				}
			}
		}
		// 악연
		if (m_EnemyList != null)
		{
			for (int i = 0; i < m_EnemyList.Length; ++i)
			{
				if (m_EnemyList[i] != null)
				{
					SetColor(m_EnemyList[i], new Color(0.75f, 0f, 0f));
				}
			}
		}
		// 사연
		if (m_LoveList != null)
		{
			for (int i = 0; i < m_LoveList.Length; ++i)
			{
				if (m_LoveList[i] != null)
				{
					SetColor(m_LoveList[i], new Color(0.94f, 0.77f, 0.77f));
				}
			}
		}
	}

	// UIText를 사용할 수 없고, 내부 위젯도 있어서 하드코딩
	private void SetColor(UISprite sp, Color nColor)
	{
		// GetComponentsInChildren also returns sp's own sprite, so sp and every nested sprite
		// widget under it take the same color.
		UISprite[] child = sp.GetComponentsInChildren<UISprite>();
		if (child != null)
		{
			for (int i = 0; i < child.Length; ++i)
				child[i].color = nColor;
		}
		sp.color = nColor;
	}
}

/*
 * Builds a grid of card icons from the full card table, grouped by each card's m_CardGroup value
 * and sorted by the ability type and direction held in the two static fields, which every instance
 * shares. UpdateGui clears the grid and rebuilds the groups only when m_Index differs from the
 * index of the last build. It re-sorts on every call and spawns one prefab per card, marking
 * whether the user's existed-card set holds that card. UpdateExistCard only refreshes those marks
 * on icons already in the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class NBookCardListGui : NGuiBase
{
	[HideInInspector]
	public static bool m_IsLow = true;
	// 해당 GUI 인덱스
	[HideInInspector]
	public int m_Index = 0;
	[HideInInspector]
	public string m_Title = string.Empty;
	[HideInInspector]
	public static GameSort.SortType m_SelectAbility = GameSort.SortType.Grade;
	public UILabel m_txListTitle;
	public UIGrid m_Grid;
	public GameObject m_CardPrefab = null;		// 카드 프리팹

	// 존재하는 카드 상태 이펙트 프리팹
	public GameObject m_ExistCardPrefab = null;	

	// 물음표 프리팹의 종류(아직 안열린 카드, 이벤트 카드)
	public GameObject m_ClosedCardPrefab = null;	

	/// <summary>
	/// Starts at -1 so the first UpdateGui call with any non-negative m_Index builds the groups;
	/// m_Index only triggers a rebuild and does not filter which cards are taken.
	/// </summary>
	private int m_LastCardIndex = -1;
	/// <summary>
	/// Cards keyed by their m_CardGroup value; kept between calls so a re-sort with a new ability
	/// or direction does not rescan the card table.
	/// </summary>
	Dictionary<int, List<NCardData>> m_CardGroup = new Dictionary<int, List<NCardData>>();
	List<NCardData[]> m_SortGroup = new List<NCardData[]>();

    public void OnEnable()
    {
    }

    void OnDestroy()
    {
    }

    public void UpdateGui()
	{
		if (NDataManager.sm_Instance == null)
			return;

		if (m_txListTitle != null)
			m_txListTitle.text = NUtil.Localize(m_Title);

		if (m_Grid == null || m_CardPrefab == null)
			return;

		// Grid 삭제!!
		bool bCardReset = false ;

		// Destroy only takes effect at the end of the frame, so DetachChildren is needed to empty
		// the grid at once; otherwise Reposition below would still lay out the old icons.
		for (int i = 0; i < m_Grid.transform.childCount; ++i)
			GameObject.Destroy(m_Grid.transform.GetChild(i).gameObject);
		m_Grid.transform.DetachChildren();

		if (m_LastCardIndex != m_Index)
		{
			m_CardGroup.Clear();
			Dictionary<int, NCardData> data_list = NDataManager.sm_Instance.DATA_CARD_MAP;
			foreach (KeyValuePair <int, NCardData> pair in data_list)
			{
				// 정식 카드가 아니라면 패스 (Exception Data)
				if (pair.Value == null)
					continue;
				if(!m_CardGroup.ContainsKey(pair.Value.m_CardGroup))
					m_CardGroup.Add(pair.Value.m_CardGroup, new List<NCardData>());
				m_CardGroup[pair.Value.m_CardGroup].Add(pair.Value);
			}
			bCardReset = true ;
			m_LastCardIndex = m_Index;
		}

		// With no cards at all, the whole list object removes itself instead of showing an empty
		// grid.
		if (m_CardGroup.Count <= 0)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		m_SortGroup.Clear();
		foreach (KeyValuePair<int, List<NCardData>> pair in m_CardGroup)
		{
			pair.Value.Sort(delegate (NCardData a, NCardData b) {
				return GameSort.SortTool.CardAbilitySort(a, b, m_SelectAbility, m_IsLow);
			});
			m_SortGroup.Add(pair.Value.ToArray());
		}
		// Groups are ordered by their first card, which after the inner sort is the group's
		// leading card under the same rule; null or empty arrays compare as equal.
		m_SortGroup.Sort(delegate (NCardData[] cards_a, NCardData[] cards_b) {
			if (cards_a == null || cards_b == null)
				return 0;
			if (cards_a.Length <= 0 || cards_b.Length <= 0)
				return 0;
			return GameSort.SortTool.CardAbilitySort(cards_a[0], cards_b[0], m_SelectAbility, m_IsLow);
		});

        foreach ( NCardData[] card_array in m_SortGroup )
		{
            foreach ( NCardData data in card_array )
            {
                if (data == null)
                    continue;
				GameObject child = AddChild(m_Grid.gameObject, m_CardPrefab);
				if (child == null)
					continue;
				child.gameObject.SetActive(true);
				NUpdateCardInstInfo update_card_inst = child.GetComponent<NUpdateCardInstInfo>();

				if (update_card_inst != null)
					update_card_inst.Card_Data = data;

				bool isDisableCard = false;
				// 뭔가 거창한 조건을 달고 있어서 닫는거 뺌
				// 인게임 카드/덱 이벤트를 위해서 NGuiDataManager를 수정하면서 이 함수의 호출 빈도가 늘어나서, 중복, 원본 상관없는 로직으로 수정
				if (!isDisableCard && NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
				{
					bool exist = false;
					// Existence is looked up by the card index converted to uint, the key type
					// ExistedCardData is queried with.
					if (NUserInstance.sm_Instance.ExistedCardData.ContainsKey(System.Convert.ToUInt32(update_card_inst.Card_Data.m_CardIndex)))
					{
						exist = true;
					}
					
					update_card_inst.SetExistCard(exist);
				}
            }
		}

		m_Grid.Reposition();
	}

	// 이미 남이 누른 카드에 대해서 갱신만 하고 다시 그리지는 않는다.
	public void UpdateExistCard()
	{
		if(m_Grid != null && m_Grid.gameObject != null)
		{
			var lstTransform = m_Grid.GetChildList();
			foreach(var trans in lstTransform)
			{
				if(trans != null)
				{
					NUpdateCardInstInfo update_card_inst = trans.gameObject.GetComponent<NUpdateCardInstInfo>();
					if(update_card_inst != null && update_card_inst.Card_Data != null)
					{
						bool exist = false;
						if(NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData.ContainsKey(System.Convert.ToUInt32(update_card_inst.Card_Data.m_CardIndex)))
						{
							exist = true;
						}
						update_card_inst.SetExistCard(exist);
					}
				}
			}
		}
	}

}

/*
 * Builds one grade group of item icons for a chosen item type from NDataManager's item table.
 * UpdateGui sets the group title from m_Grade, removes the old icons, rebuilds the item list when
 * m_Type differs from the last type used, sorts it with HasGradeSortValue and adds one
 * NUpdateItemInfo per item. The sort reads two static fields, m_SelectAbility and m_IsLow, which
 * all instances share. A group with no items destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class NItemListGui : NGuiBase 
{
	[HideInInspector]
	public string m_Title = string.Empty;
    [HideInInspector]
    public static GameSort.SortType m_SelectAbility  = GameSort.SortType.Grade;
    [HideInInspector]
    public NItemType m_Type = NItemType.None;
    public int m_Grade = 0;

	public UILabel		m_txListTitle	= null;
	public UIGrid		m_Grid			= null;
	public GameObject	m_ItemPrefab	= null;

	private NItemType   m_LastType			= NItemType.None;
    private List<NItemData> m_List = new List<NItemData>();

    public string GetItemGroupTitle()
    {
        // Grades 1 to 6 map to fixed labels; any other value gives an empty title.
        switch (m_Grade)
        {
	        case 1: return "일반";
        	case 2: return "고급";
	        case 3: return "희귀";
			case 4: return "영웅";
			case 5: return "전설";
			case 6: return "신화";
		}
		
		return string.Empty;
    }
    
    public void UpdateGui()
    {
		if( m_txListTitle != null )
		{
			m_txListTitle.text = GetItemGroupTitle();
		}

        if (m_Grid == null || m_ItemPrefab == null)
        {
            return;
        }

        bool needSort = false;

        // Destroy takes effect only at the end of the frame, so the children are also detached at
        // once; otherwise Reposition below would still lay them out.
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            Destroy(m_Grid.transform.GetChild(i).gameObject);
        }
        m_Grid.transform.DetachChildren();

		// The list is cached per type and rebuilt only when m_Type changes, so changing only
		// m_Grade keeps the old list.
		if( m_LastType != m_Type )
		{
			m_List.Clear();
			Dictionary<int, NItemData> datas = NDataManager.sm_Instance.DATA_ITEM_MAP;
			
			List<int> materialKeyList = new List<int>();
			
	        foreach (KeyValuePair<int, NItemData> it in datas)
	        {
	            if (it.Value == null)
				{
					continue;					
				}

	            if (it.Value.m_ItemType != m_Type)
				{
					continue;
				}
				
				if (it.Value.m_ItemGrade != m_Grade)
				{
					continue;					
				}
				
				// Only the first item met for each m_MaterialKey is kept, which gives one entry
				// per material key.
				if (materialKeyList.Contains( it.Value.m_MaterialKey ) == false)
				{
					materialKeyList.Add( it.Value.m_MaterialKey );
					
					m_List.Add( it.Value );
				}
	        }
			
			materialKeyList.Clear();
			
            m_LastType = m_Type;
            needSort = true;
		}


		// An empty group removes this whole GameObject, not just its icons.
		if( m_List.Count <= 0 )
		{
			Destroy( gameObject );
			return;
		}
		
		// Sorted on every call, so a change to the static sort settings applies without a rebuild.
		m_List.Sort(delegate(NItemData a, NItemData b)
		{
			return HasGradeSortValue(a, b);
		});

		
        for (int i = 0; i < m_List.Count; i++ )
		{
			NItemData item = m_List[i];
			if (item == null)
			{
				continue;
			}

			GameObject obj = NGuiBase.AddChild(m_Grid.gameObject, m_ItemPrefab, false);

			if (obj == null)
            {
                continue;
            }

            obj.gameObject.SetActive(true);

            NUpdateItemInfo uiObj = obj.GetComponent<NUpdateItemInfo>();
            if (uiObj != null)
            {
				uiObj.Item_Data = item;
            }
        }

		m_Grid.Reposition();
	}

    [HideInInspector]
    public static bool m_IsLow = false;

    /// <summary>
    /// The primary key is grade for None or Grade, otherwise the summed value of the chosen buff
    /// type, higher first; m_IsLow flips only this key. Ties go to higher grade, then lower item
    /// type, then lower job type, and m_IsLow does not affect these. With Attack, a with AD 20
    /// beats b with AD 15, or comes second when m_IsLow is set.
    /// </summary>
    private static int HasGradeSortValue(NItemData a, NItemData b)
    {
        if (a != null && b != null)
        {
            // 점수가 같은 아이템끼리는 등급순으로 다시 계산
            if (m_SelectAbility == GameSort.SortType.None
                || m_SelectAbility == GameSort.SortType.Grade)
            {
                if (a.m_ItemGrade > b.m_ItemGrade)
                {
                    return m_IsLow ? 1 : -1;
                }
                else if (a.m_ItemGrade < b.m_ItemGrade)
                {
                    return m_IsLow ? -1 : 1;
                }
            }
            else
            {
                // A sort type with no case gives an empty list and zero totals, which leaves the
                // order to the tie keys.
                List<NBuffType> selectAbility = new List<NBuffType>();

                switch (m_SelectAbility)
                {
                    case GameSort.SortType.Attack:
                        selectAbility.Add(NBuffType.AD);
                    break;

                    case GameSort.SortType.Magic:
                        selectAbility.Add(NBuffType.AP);
                    break;

                    case GameSort.SortType.Defence:
                        selectAbility.Add(NBuffType.Armor);
                    break;

                    case GameSort.SortType.Regist:
                        selectAbility.Add(NBuffType.Resist);
                        break;

                    case GameSort.SortType.Life:
                        selectAbility.Add(NBuffType.Life);
                        break;

                    case GameSort.SortType.Mana:
                        selectAbility.Add(NBuffType.Mana);
                        break;

                    case GameSort.SortType.Critical:
                        selectAbility.Add(NBuffType.CriticalChance);
                        break;
                }

                float aTotalValue = 0;
                float bTotalValue = 0;

                for (int i = 0; i < a.m_BuffList.Count; ++i)
                {
                    NBuffData tempdata = a.m_BuffList[i];

                    if (tempdata == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < selectAbility.Count; ++j)
                    {
                        if (tempdata.GetBuffType() == selectAbility[j])
                        {
                            aTotalValue += tempdata.m_BuffValue;
                            break;
                        }
                    }

                }

                for (int i = 0; i < b.m_BuffList.Count; ++i)
                {
                    NBuffData tempdata = b.m_BuffList[i];

                    if (tempdata == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < selectAbility.Count; ++j)
                    {
                        if (tempdata.GetBuffType() == selectAbility[j])
                        {
                            bTotalValue += tempdata.m_BuffValue;
                            break;
                        }
                    }
                }

                if (aTotalValue > bTotalValue)
                {
                    return m_IsLow ? 1 : -1;
                }
                else if (aTotalValue < bTotalValue)
                {
                    return m_IsLow ? -1 : 1;
                }
            }

            if (a.m_ItemGrade > b.m_ItemGrade)
            {
                return -1;
            }
            else if (a.m_ItemGrade < b.m_ItemGrade)
            {
                return 1;
            }

            if (a.m_ItemType > b.m_ItemType)
            {
                return 1;
            }
            else if (a.m_ItemType < b.m_ItemType)
            {
                return -1;
            }

            if (a.m_JobType > b.m_JobType)
            {
                return 1;
            }
            else if (a.m_JobType < b.m_JobType)
            {
                return -1;
            }
        }

        return 0;
    }

}

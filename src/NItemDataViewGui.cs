/*
 * Builds the item catalogue view, with one NItemListGui per item grade, for the item type chosen
 * in the main popup. UpdateGui copies the toggle and sort popup into NItemListGui's shared static
 * settings. It rebuilds the table only when the selected type has changed, then refreshes every
 * tracked list. sm_Instance refers to the live view from Start until OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NItemDataViewGui : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public static NItemDataViewGui sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////
	[HideInInspector]
	public static GameSort.SortType m_SelectAbility = GameSort.SortType.Attack;
	public UIToggle m_ToggleHighLow = null;
	public UIScrollView m_ScrollView = null;
	public UITable m_Table = null;
	public GameObject m_ChildPrefab = null;
	public UIPopupList m_PopupMain;
	public UIPopupList m_PopupSort;

	
	[HideInInspector]
	public NItemType m_ViewType = NItemType.Weapon;
	int m_LastIndex = -1;
	List<NItemListGui> m_itemLists = new List<NItemListGui>();
	//////////////////////////////////////////////////////////////////////////

	override protected void Start()
	{
		base.Start();
		sm_Instance = this;
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void UpdateGui()
	{
		StartCoroutine(UpdateGuiCo());
	}

	//////////////////////////////////////////////////////////////////////////
	IEnumerator UpdateGuiCo()
	{
		if(NDataManager.sm_Instance == null)
		{
			yield break;
		}

		if( m_ToggleHighLow )
		{
			// This writes a static on NItemListGui, so the setting applies to every list and not
			// only the lists under this view.
			NItemListGui.m_IsLow = m_ToggleHighLow.value;
		}


		int currentIndex = -1;
		if(m_PopupMain != null)
		{
			
			// The result is -1 if the popup value is not among its items. Because m_LastIndex also
			// starts at -1, that case alone never triggers a rebuild.
			currentIndex = m_PopupMain.items.IndexOf(m_PopupMain.value);
		}

		if(m_PopupSort != null)
		{
			if(string.IsNullOrEmpty(m_PopupSort.value) == false)
			{
				// Popup position maps to the enum with an offset of one: the first item (index 0)
				// becomes SortType value 1.
				NItemListGui.m_SelectAbility = (GameSort.SortType)(m_PopupSort.items.IndexOf(m_PopupSort.value) + 1);
			}
		}



		if(m_ScrollView == null || m_Table == null || m_ChildPrefab == null)
		{
			yield break;
		}
		bool bReposition = false;
		// If the same type is selected as last time, the rebuild is skipped and only the existing
		// lists are refreshed.
		if(currentIndex != m_LastIndex)
		{
			//기존 리스트 모두 삭제
			switch(currentIndex)
			{
			case 0:m_ViewType = NItemType.Weapon;break;
			case 1:m_ViewType = NItemType.Armor;break;
			case 2:m_ViewType = NItemType.Gloves;break;
			case 3:m_ViewType = NItemType.Shose;break;
			case 4:m_ViewType = NItemType.Necklace;break;
			case 5:m_ViewType = NItemType.Ring;break;
			case 6:m_ViewType = NItemType.Material;break;
			}
			m_LastIndex = currentIndex;
			bReposition= true;

			
			for(int a = 0; a < m_Table.transform.childCount; a++)
			{
				// Destroy takes effect at the end of the frame, so childCount and the GetChild
				// indexes stay stable during this loop. DetachChildren then empties the table at
				// once, so the new rows are laid out alone.
				Destroy(m_Table.transform.GetChild(a).gameObject);
			}
			m_Table.transform.DetachChildren();

			List<byte> gradeList = new List<byte>();
			Dictionary<int, NItemData> Cards = NDataManager.sm_Instance.DATA_ITEM_MAP;
			foreach(KeyValuePair<int, NItemData> pairCount in Cards)
			{
				if(pairCount.Value == null)
				{
					continue;
				}
				if(gradeList.Contains(pairCount.Value.m_ItemGrade) == false)
				{
					gradeList.Add(pairCount.Value.m_ItemGrade);
				}
			}

			//등급별로 체크해서
			for(int a = 1; a <= 6; a++)
			{
				// Only grades 1 to 6 that occur in the item data get a list. For example, data
				// with grades 1, 3 and 4 yields three rows named "1", "3" and "4".
				if(gradeList.Contains((byte)a))
				{
					//아이템 리스트 생성
					NItemListGui itemlist = null;
					GameObject obj = AddChild(m_Table.gameObject, m_ChildPrefab);
					if(obj != null)
					{
						itemlist = obj.GetComponent<NItemListGui>();
					}
					obj.name = a.ToString();
					if(itemlist != null)
					{
						itemlist.m_Type = m_ViewType;
						itemlist.m_Grade = a;

						if(m_itemLists.Contains(itemlist) == false)
						{
							m_itemLists.Add(itemlist);
						}
					}
				}
			}


			//아이템 어빌리티 정보 기다리기
			yield return new WaitForEndOfFrame();
		}
		

		//아이템 갱신
		for(int a = 0; a < m_itemLists.Count; a++)
		{
			// Lists destroyed by an earlier rebuild compare equal to null under Unity's object
			// equality, so they are skipped here.
			if(m_itemLists[a] != null)
			{
				m_itemLists[a].UpdateGui();
			}
		}



		if(bReposition)
		{
			// Layout and scroll reset run only after a rebuild, so a plain refresh keeps the
			// current scroll position.
			m_Table.Reposition();
			m_ScrollView.ResetPosition();
		}		
	}
}

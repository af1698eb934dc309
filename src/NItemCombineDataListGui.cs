/*
 * Fills a scroll view with one entry per item-combine record from the data manager, rebuilding it
 * each time the object is enabled. Records without item data sort last. The rest are ordered by
 * grade from highest to lowest, then by item type ascending, then by job type ascending.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NItemCombineDataListGui : NAddScrollViewItem
{
	private void OnEnable()
	{
		this.UpdateGui();
	}

	public void UpdateGui()
	{
		// Existing entries are deactivated first, so the list is rebuilt rather than appended to.
		this.UnActiveChild();

		if (NDataManager.sm_Instance == null)
		{
			return;
		}

		List<NItemCombineData> listItemCombine = new List<NItemCombineData>();

		Dictionary<int, NItemCombineData> map = NDataManager.sm_Instance.DATA_ITEMCOMBINE_MAP;

		foreach (var temp in map)
		{
			listItemCombine.Add(temp.Value);
		}

		listItemCombine.Sort
		(
			delegate(NItemCombineData a, NItemCombineData b)
			{
				// If either record is null, the comparison returns 0; null records are skipped
				// later when the entries are created.
				if (a != null && b != null)
				{
					if (a.m_ItemData == null)
					{
						return b.m_ItemData == null ? 0 : 1;
					}
					if (b.m_ItemData == null)
					{
						return -1;
					}

					if (a.m_ItemData.m_ItemGrade > b.m_ItemData.m_ItemGrade)
					{
						return -1;
					}
					if (a.m_ItemData.m_ItemGrade < b.m_ItemData.m_ItemGrade)
					{
						return 1;
					}

					if (a.m_ItemData.m_ItemType > b.m_ItemData.m_ItemType)
					{
						return 1;
					}
					if (a.m_ItemData.m_ItemType < b.m_ItemData.m_ItemType)
					{
						return -1;
					}

					if (a.m_ItemData.m_JobType > b.m_ItemData.m_JobType)
					{
						return 1;
					}
					if (a.m_ItemData.m_JobType < b.m_ItemData.m_JobType)
					{
						return -1;
					}
				}

				return 0;
			}
		);

		var enumerator = listItemCombine.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var temp = enumerator.Current;
			if (temp == null)
			{
				continue;
			}

			// Each record is bound both as item data and as combine data on its entry's
			// NItemCombineInfo.
			var newGo = AddItemSelf();
			if (newGo != null)
			{
				newGo.gameObject.SetActive(true);
				var itemCombineInfo = newGo.GetComponent<NItemCombineInfo>();
				if (itemCombineInfo != null)
				{
					itemCombineInfo.Item_Data = temp.m_ItemData;
					itemCombineInfo.ItemCombineData = temp;
				}
			}
		}

		this.ResetPosition();
	}
}

/*
 * Lists the entries of the chance info chosen by a column index, building one row per entry. The
 * index is a position in the table's info list, matching the zero-based index sent by a column row
 * click.
 */
using UnityEngine;

public class NChanceTableInfoGui : NAddScrollViewItem
{
	protected override void Start()
	{
	}

	public void UpdateChanceTableInfoGui(NChanceTable chanceTable, int selectColumn)
	{
		// An index past the end of the list leaves the view empty; for example, 3 with only three
		// infos clears it and returns.
		if (selectColumn >= chanceTable.m_ChanceInfoList.Count)
		{
			ClearScrollView();
			return;
		}

		ClearScrollView();

		NChanceTable.NChanceInfo chanceInfo = chanceTable.m_ChanceInfoList[selectColumn];
		// A null info at a valid index also leaves the view empty, and ResetPosition is skipped.
		if (chanceInfo == null)
		{
			return;
		}

		for (int i = 0; i < chanceInfo.m_ChanceInfoData.Count; ++i)
		{
			NChanceTable.NChanceInfoData chanceInfoData = chanceInfo.m_ChanceInfoData[i];
			GameObject obj = AddItemSelf();
			NChanceTableInfoObj iObj = obj.GetComponent<NChanceTableInfoObj>();
			iObj.ChanceInfoData = chanceInfoData;
		}

		ResetPosition();
	}
}

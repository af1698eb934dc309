/*
 * Fills a scroll view with one row per column of a chance table and hands each row its column
 * data. Any earlier rows are cleared first, so calling it again with another table replaces the
 * list rather than appending to it.
 */
using UnityEngine;

public class NChanceTableColumnGui : NAddScrollViewItem
{
	protected override void Start()
	{
	}

	//=====================================================================================
	// UI
	//=====================================================================================

	public void UpdateChanceTableColumnGui(NChanceTable chanceTable)
	{
		// Clearing comes before the null check, so a table without a column list leaves an empty
		// view, and ResetPosition is then not called.
		ClearScrollView();

		if (chanceTable.m_ChanceColumnList == null)
		{
			return;
		}

		for (int i = 0; i < chanceTable.m_ChanceColumnList.Count; ++i)
		{
			NChanceTable.NChanceColumn chanceColumn = chanceTable.m_ChanceColumnList[i];
			// Each new row must carry an NChanceTableColumnObj component; assigning ChanceColumn
			// through its property is what fills that row's labels.
			GameObject obj = AddItemSelf();
			NChanceTableColumnObj cObj = obj.GetComponent<NChanceTableColumnObj>();
			cObj.ChanceColumn = chanceColumn;
		}

		ResetPosition();
	}
}

/*
 * Fills a scroll view with one row per data id in a chance table data set, passing the reward kind
 * along so each row knows how to look its id up.
 */
using UnityEngine;

public class NChanceTableDataGui : NAddScrollViewItem
{
	protected override void Start()
	{
	}

	public void UpdateChanceTableDataGui(NRewardReposit rewardReposit, NChanceTableData chanceTableData)
	{
		// Old rows are removed even when the data is null, so null leaves an empty list and skips
		// ResetPosition.
		ClearScrollView();

		if (chanceTableData == null)
		{
			return;
		}

		for (int i = 0; i < chanceTableData.m_DataList.Count; ++i)
		{
			GameObject obj = AddItemSelf();
			NChanceTableDataObj cObj = obj.GetComponent<NChanceTableDataObj>();
			cObj.UpdateChanceTableData(rewardReposit, chanceTableData.m_DataList[i]);
		}

		ResetPosition();
	}
}

/*
 * Holds a chance table: an index, a reward repository kind, weighted columns and rows of weighted
 * data entries. NChanceTableData pairs an index with a list of ints.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NChanceTable
{
	public int m_Index;
	public NRewardReposit m_RewardReposit;

	public List<NChanceColumn> m_ChanceColumnList = new List<NChanceColumn>();
	public List<NChanceInfo> m_ChanceInfoList = new List<NChanceInfo> ();

	public class NChanceColumn
	{
		public int m_ColumnId;
		public float m_Chance;
	}	

	public class NChanceInfo
	{
		public List<NChanceInfoData> m_ChanceInfoData = new List<NChanceInfoData>();
	}

	public class NChanceInfoData
	{
		public int m_DataId;
		public float m_Chance;
	}

	/// <summary>
	/// Matches str exactly and case-sensitively against the names of enum values 0 to 17; any other
	/// string, null included, gives NRewardReposit.None.
	/// </summary>
	public static NRewardReposit ToReposit(string str)
	{
		for (int i = 0; i < 18;++i) 
		{
			NRewardReposit reward = (NRewardReposit)i;
			if(string.Equals(reward.ToString(),str))
			{
				return reward;
			}
		}
		return NRewardReposit.None;
	}
}
public class NChanceTableData
{
	public int m_Index;
	public List<int> m_DataList = new List<int>();
}

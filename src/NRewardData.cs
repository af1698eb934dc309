using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reward table row (reward XML): the fixed items, chance tables, chance items and currency
/// amounts it grants, each tagged with the way it is obtained (NRewardWay flags).
/// </summary>
public class NRewardData
{
	public int m_RewardIndex;
	public int m_RepresentativeItemIndex;
	public int m_RewardAccountExp;
	public int m_RewardCardExp;
	public List<NRewardBase> m_Rewards = new List<NRewardBase>();

	/// <summary> The obtain path of a reward is an NRewardWay; None marks an entry to drop. </summary>
	public static class NRewardObtain
	{
		public const NRewardWay None = NRewardWay.None;
	}

	/// <summary> One granted thing as the screens list it: card/item index, minimum count, storage. </summary>
	public class RewardInfo
	{
		public int index;
		public int min;
		public NRewardReposit reposit;
	}

	public abstract class NRewardBase
	{
		public enum CountType
		{
			None,
			Min,
			Max,
		}

		public NRewardWay m_RewardObtain = NRewardObtain.None;
		public float m_ObtainChance;
		public int m_CountMin;
		public int m_CountMax;

		public abstract NRewardReposit Reposit { get; }

		/// <summary> Min and None give the minimum count, Max the maximum. </summary>
		public virtual int GetCount(CountType type = CountType.None)
		{
			return type == CountType.Max ? Math.Max(m_CountMin, m_CountMax) : m_CountMin;
		}

		public virtual NItemData[] GetItems() { return null; }
		public virtual NCardData[] GetCards() { return null; }
		public virtual NChanceTable GetChanceTable() { return null; }

		/// <summary> The card or item indices this entry can grant; a currency gives its wealth item. </summary>
		public virtual int[] GetIndices()
		{
			return new int[] { NConstants.GetWealthDataIndex(Reposit) };
		}
	}

	/// <summary> A fixed item. </summary>
	public class NRewardBaseItem : NRewardBase
	{
		public NItemData m_RewardItem;

		public override NRewardReposit Reposit { get { return NRewardReposit.ItemInven; } }
		public override NItemData[] GetItems() { return m_RewardItem == null ? new NItemData[0] : new NItemData[] { m_RewardItem }; }
		public override int[] GetIndices() { return m_RewardItem == null ? new int[0] : new int[] { m_RewardItem.m_ItemIndex }; }
	}

	/// <summary> One pick from a chance table; the table decides whether it is a card or an item. </summary>
	public class NRewardChance : NRewardBase
	{
		public NChanceTable m_ChanceTable;

		public override NRewardReposit Reposit { get { return m_ChanceTable == null ? NRewardReposit.None : m_ChanceTable.m_RewardReposit; } }
		public override NChanceTable GetChanceTable() { return m_ChanceTable; }

		/// <summary> Every data id of the table; an id naming a chance-table-data row stands for its list. </summary>
		public override int[] GetIndices()
		{
			List<int> indices = new List<int>();
			if (m_ChanceTable == null)
				return indices.ToArray();

			foreach (NChanceTable.NChanceInfo info in m_ChanceTable.m_ChanceInfoList)
			{
				foreach (NChanceTable.NChanceInfoData infoData in info.m_ChanceInfoData)
				{
					NChanceTableData tableData = NDataManager.sm_Instance == null ? null : NDataManager.sm_Instance.FindChanceTableData(infoData.m_DataId);
					if (tableData != null)
						indices.AddRange(tableData.m_DataList);
					else
						indices.Add(infoData.m_DataId);
				}
			}
			return indices.ToArray();
		}

		public override NItemData[] GetItems()
		{
			if (Reposit != NRewardReposit.ItemInven || NDataManager.sm_Instance == null)
				return null;
			List<NItemData> items = new List<NItemData>();
			foreach (int index in GetIndices())
			{
				NItemData item = NDataManager.sm_Instance.FindItemData(index);
				if (item != null)
					items.Add(item);
			}
			return items.ToArray();
		}

		public override NCardData[] GetCards()
		{
			if (Reposit != NRewardReposit.CardInven || NDataManager.sm_Instance == null)
				return null;
			List<NCardData> cards = new List<NCardData>();
			foreach (int index in GetIndices())
			{
				NCardData card = NDataManager.sm_Instance.FindCardData(index);
				if (card != null)
					cards.Add(card);
			}
			return cards.ToArray();
		}
	}

	/// <summary> A fixed count of one item (chance and select-box lists). </summary>
	public class NRewardChanceItem : NRewardBase
	{
		public NItemData m_RewardChanceItem;
		public int m_Count;

		public override NRewardReposit Reposit { get { return NRewardReposit.ItemInven; } }
		public override int GetCount(CountType type = CountType.None) { return m_Count; }
		public override NItemData[] GetItems() { return m_RewardChanceItem == null ? new NItemData[0] : new NItemData[] { m_RewardChanceItem }; }
		public override int[] GetIndices() { return m_RewardChanceItem == null ? new int[0] : new int[] { m_RewardChanceItem.m_ItemIndex }; }
	}

	/// <summary> An amount of a currency (gold, ruby, flags...). </summary>
	public class NRewardAmountInfo : NRewardBase
	{
		public NRewardReposit m_Reposit;

		public override NRewardReposit Reposit { get { return m_Reposit; } }
	}

	public void AddReward(NRewardBase reward)
	{
		if (reward != null)
			m_Rewards.Add(reward);
	}

	/// <summary> Parses an obtainPath: NRewardWay names joined by '|' or ','; unknown text gives None. </summary>
	public static NRewardWay ToRewardObtain(string str)
	{
		NRewardWay way = NRewardWay.None;
		if (string.IsNullOrEmpty(str))
			return way;

		foreach (string part in str.Split('|', ','))
		{
			NRewardWay one;
			if (Enum.TryParse(part.Trim(), true, out one))
				way |= one;
		}
		return way;
	}

	/// <summary> Rewards obtained by the way and kept in one of the storages (null: any storage). </summary>
	public RewardInfo[] GetRewards(NRewardWay way, NRewardReposit[] reposits)
	{
		return GetRewards(new NRewardWay[] { way }, reposits);
	}

	/// <summary> Rewards obtained by any of the ways (null: any way), one entry per card/item index. </summary>
	public RewardInfo[] GetRewards(NRewardWay[] ways, NRewardReposit[] reposits)
	{
		List<RewardInfo> infos = new List<RewardInfo>();
		foreach (NRewardBase reward in m_Rewards)
		{
			if (ways != null && Array.Exists(ways, w => (reward.m_RewardObtain & w) != 0) == false)
				continue;
			if (reposits != null && Array.IndexOf(reposits, reward.Reposit) < 0)
				continue;

			foreach (int index in reward.GetIndices())
			{
				RewardInfo info = new RewardInfo();
				info.index = index;
				info.min = reward.GetCount(NRewardBase.CountType.Min);
				info.reposit = reward.Reposit;
				infos.Add(info);
			}
		}
		return infos.ToArray();
	}

	public RewardInfo GetReward(NRewardWay[] ways, NRewardReposit[] reposits)
	{
		RewardInfo[] infos = GetRewards(ways, reposits);
		return infos.Length > 0 ? infos[0] : null;
	}
}

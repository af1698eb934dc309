using System;

/// <summary>
/// A guild ranking reward row.
/// </summary>
[Serializable]
public class NGuildRewardData
{
	public int m_Id;
	public byte m_PointType;
	public int m_RankMin;
	public int m_RankMax;
	public int m_RewardId;
}

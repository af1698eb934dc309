/// <summary>
/// A pvp ranking reward row.
/// </summary>
public class NRewardPvpData
{
	public int m_Index;
	public int m_RewardType;
	public uint m_RankMin;
	public uint m_RankMax;
	public uint m_PointMin;
	public uint m_PointMax;
	public NRewardData m_RewardData;
}

/// <summary>
/// A death temple ranking reward row.
/// </summary>
public class NRewardDeathTempleData
{
	public int m_Index;
	public int m_RewardType;
	public uint m_RankMin;
	public uint m_RankMax;
	public NRewardData m_RewardData;
}

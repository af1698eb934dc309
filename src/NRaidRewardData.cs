using System;

/// <summary>
/// A raid reward for a rank or damage range (m_ValueMin..m_ValueMax) of one difficulty.
/// </summary>
public class NRaidRewardData
{
	public int m_RewardType;
	public uint m_ValueMin;
	public uint m_ValueMax;
	public NRewardData m_JoinRewardData;
	public NRewardData m_ClearRewardData;

	/// Reads a difficulty by name or number; anything else is Easy.
	public static NLevelOfDifficulty StrToNDifficultyType(string str)
	{
		NLevelOfDifficulty level;
		return Enum.TryParse(str, true, out level) ? level : NLevelOfDifficulty.Easy;
	}
}

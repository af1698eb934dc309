/// <summary>
/// The outcome of the last game, kept for the result screens: success, the server's result info
/// (rewards among it) and the points before and after the game by mode. Clear keeps
/// Raid_LastPoint, the raid damage total the next run is measured from.
/// </summary>
public class NResultGameData
{
	public bool Success = false;
	public NetGameResultInfo baseInfo = null;
	public uint m_LastUserExp = 0;
	public bool m_IsFistClear = false;

	public uint PvpLastPoint = 0;
	public uint HonorLastPoint = 0;
	public bool IsFistTierGroupJoin = false;
	public byte InvadeClearStep = 0;
	public int InvadeLastPoint = 0;
	public int Guild_Invade_Damage = 0;

	public int Raid_LastPoint = 0;
	public int Raid_CurPoint = 0;
	public int Raid_BossHp = 0;
	public int Raid_Damage = 0;

	/// <summary> The rewards the server granted for the game, or null before a result. </summary>
	public NetRewardData[] result_reward_datas
	{
		get
		{
			if (baseInfo == null || baseInfo.reward_data_list == null)
				return null;
			return baseInfo.reward_data_list.ToArray();
		}
	}

	public void Clear()
	{
		Success = false;
		baseInfo = null;
		m_LastUserExp = 0;
		m_IsFistClear = false;
		PvpLastPoint = 0;
		HonorLastPoint = 0;
		IsFistTierGroupJoin = false;
		InvadeClearStep = 0;
		InvadeLastPoint = 0;
		Guild_Invade_Damage = 0;
		Raid_CurPoint = 0;
		Raid_BossHp = 0;
		Raid_Damage = 0;
	}

	/// <summary> Gold granted, after guild tax: for clearing the stage, and from every other way (drops, bonuses). </summary>
	public void GetResultGold(out int clearGold, out int otherGold)
	{
		clearGold = 0;
		otherGold = 0;
		NetRewardData[] rewards = result_reward_datas;
		if (rewards == null)
			return;

		foreach (NetRewardData reward in rewards)
		{
			if (reward == null || reward.RewardReposit != NRewardReposit.GoldInven)
				continue;
			if ((reward.RewardWay & NRewardWay.Clear) != 0)
				clearGold += reward.RewardCount;
			else
				otherGold += reward.RewardCount;
		}
	}
}

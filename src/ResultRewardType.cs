/// <summary> PvP reward rows by m_RewardType: 1 rank range (top ranks), 2 tier grade, 3 first-time grade. </summary>
public enum ResultRewardType
{
	Top10 = 1,
	Top100 = 2,
	FirstWin = 3,
}

/// <summary> Tabs of the raid reward window, by toggle index. </summary>
public enum NRaidRewardCalMenu
{
	KillReward = 0,
	ScoreReward,
	BasicReward,
}

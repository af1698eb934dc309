/// <summary> Kind of a challenge PvP reward row (m_RewardType): 1 rank range, 3 first-time grade. </summary>
public enum NChallengePvpRewardType
{
	Ranker = 1,
	FirstGradeReward = 3,
}

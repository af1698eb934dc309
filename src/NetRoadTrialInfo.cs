using System;

/// <summary>
/// The user's road trial progress.
/// </summary>
public class NetRoadTrialInfo
{
	public int roadTrialState;
	public ushort stageClearIndex;
	public ushort stageClearMaxIndex;
	public byte initCount;
	public ushort matchCount;
	public bool haveMatchUser;
	public bool isReward;
	public DateTime roadTrialEnterDate;
}

using System;

/// <summary>
/// A card sent to guild training.
/// </summary>
public class NetGuildTrainingInfo
{
	public ulong cardSeq;
	public DateTime trainingEnterDate;
}

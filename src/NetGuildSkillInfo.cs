using System;

/// <summary>
/// One guild skill research.
/// </summary>
public class NetGuildSkillInfo
{
	public uint skillSeq;
	public ushort skillLevel;
	public NGuildSkillState skillState;
	public DateTime skillResearchDate;
}

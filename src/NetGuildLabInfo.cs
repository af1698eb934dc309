using System;

/// <summary>
/// One guild laboratory.
/// </summary>
public class NetGuildLabInfo
{
	public NGuildLaboratory labType;
	public ushort labLevel;
	public NGuildLabState labState;
	public DateTime labResearchDate;
}

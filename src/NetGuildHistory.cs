using System;

/// <summary>
/// One guild log entry; History_Data is comma separated.
/// </summary>
public class NetGuildHistory
{
	public NGuildHistory Sub_Cd;
	public DateTime reg_time;
	public string History_Data;
}

using System;

/// <summary>
/// A running event, its table values (Data*) and the user's progress in it (UserData*).
/// </summary>
public class NetEventInfo
{
	public NEventType eventType;
	public uint eventNum;
	public DateTime beginDate;
	public DateTime endDate;
	public int beginHour;
	public int endHour;
	public DateTime resetDate;
	public int rewardId;
	/// <summary>
	/// The Data and UserData numbers skip some values (there is no Data17 or UserData12), so DataN
	/// is not the Nth field.
	/// </summary>
	public int Data1;
	public int Data2;
	public int Data3;
	public int Data4;
	public int Data5;
	public int Data6;
	public int Data7;
	public int Data8;
	public int Data9;
	public int Data10;
	public int Data11;
	public int Data12;
	public int Data13;
	public int Data14;
	public int Data15;
	public int Data16;
	public int Data19;
	public int Data20;
	public int Data23;
	public int Data24;
	public int Data27;
	public int Data28;
	public int UserData1;
	public int UserData2;
	public int UserData3;
	public int UserData4;
	public int UserData5;
	public int UserData6;
	public int UserData7;
	public int UserData8;
	public int UserData9;
	public int UserData10;
	public int UserData11;
	public int UserData13;
}

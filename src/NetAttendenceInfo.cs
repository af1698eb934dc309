/// <summary>
/// One attendance board of the user.
/// </summary>
public class NetAttendenceInfo
{
	public uint AttendenceIndex;
	public byte Day;
	public byte Attendence;
	public bool TodayRewarded;
	public byte GetRewardedCnt;
}

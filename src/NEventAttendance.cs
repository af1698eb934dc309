/// <summary> Attendance events. </summary>
public static class NEventAttendance
{
	/// <summary> Attendance index: the daily attendance is 0. </summary>
	public enum AttendTimeType : byte
	{
		ATTEND_TIME_TYPE_DAY = 0,
	}
}

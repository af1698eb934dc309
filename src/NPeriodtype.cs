/// <summary>
/// Period kinds: None 0, Duration 1, Attendance 2.
/// </summary>
public enum NPeriodtype
{
	None = 0,
	Duration = 1,
	Attendance = 2
}

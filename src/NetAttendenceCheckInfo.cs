/// <summary>
/// A day checked on an attendance board.
/// </summary>
public class NetAttendenceCheckInfo
{
	public uint AttendenceIndex;
	public byte Day;
}

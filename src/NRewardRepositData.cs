/// <summary> Attendance reward storage. </summary>
public static class NRewardRepositData
{
	/// <summary> Key of an attendance bonus in m_Bonus (its day): the ruby event bonus is on day 7. </summary>
	public enum bonusEventType : ushort
	{
		event1 = 7,
	}
}

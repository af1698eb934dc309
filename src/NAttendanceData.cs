/*
 * Holds one attendance entry: a name key, condition and check bytes, and step and bonus rewards in
 * dictionaries keyed by UInt16, with each entry also carrying its own m_Day.
 */
using System;
using System.Collections.Generic ;

public class NAttendanceData
{
	public class NAttendanceStepData
	{
		public UInt16 m_Day ;
		public NRewardData m_RewardData ;
	} ;
	
	public class NAttendanceBonusData
	{
		public UInt16 m_Day ;
		public NRewardData m_RewardData ;
	} ;

	public UInt32 m_DataIndex ;
	
	public byte m_Condition ;
    public byte m_CheckType;
	
	public string m_NameNs ;

	public Dictionary <UInt16,NAttendanceStepData> m_Step = new Dictionary <UInt16,NAttendanceStepData> () ;
	public Dictionary <UInt16,NAttendanceBonusData> m_Bonus = new Dictionary <UInt16,NAttendanceBonusData> () ;

} ;

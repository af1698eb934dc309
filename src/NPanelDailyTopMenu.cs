/*
 * Extends the top menu refresh for a daily screen. After the base rows update, it builds a daily
 * count text and the time left until the next midnight of server time, falling back to local time
 * when there is no session.
 */
using UnityEngine;
using System;

public class NPanelDailyTopMenu : NPanelTopMenu
{
	public override void UpdateWealtInfo()
	{
        base.UpdateWealtInfo();

		bool dailyMax = true;
		string DailyString = string.Empty;
		string DailyCnt = string.Empty;
		if(null != NUserInstance.sm_Instance)
		{
			uint dailyPoint = NUserInstance.sm_Instance.Daily;
			
			// DailyString
			if(0 < (dailyPoint))
			{
				dailyMax = false;
				DailyString = string.Format("{0}", dailyPoint);
			}
			else
			{
				DailyString = string.Format("{0}/{1}",  dailyPoint, NConstantsCS.WealthDefine.DAILY_CNT_MAX);
			}
			
			
			// DailyCnt
			DateTime currentServerTime = DateTime.Now;
			if ( (bool)NSession.sm_Session ) 
			{
				currentServerTime = NSession.sm_Session.GetServerTimeNow();
			}
			
			DateTime dailyReset = currentServerTime.Date.AddDays(1);
			// Example: at 22:30 the reset is 00:00 of the next day, which leaves 1:30.
			TimeSpan dailyReset_Left = dailyReset - currentServerTime;
			
			DailyCnt = NEncoder.TimeToString(dailyReset_Left);
		}

		if( (bool)m_Skull )
		{

		}
	}
}

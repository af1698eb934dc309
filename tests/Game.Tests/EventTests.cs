using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Attendance (daily check-in) and events.
public class EventTests
{
	// The check-in reply updates the board, and a 7-day board records the day checked:
	// the count itself once today is rewarded, else the day before it.
	[Fact]
	public void AttendanceCheckUpdatesTheBoardAndRecordsTheCheckedDay()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NUserInstance user = Frames.Spawn<NUserInstance>();
			uint board = (uint)NShopPackageInven.ATTENDENCE_7DAY_EVENT;
			user.SetAttendenceInfo(new NetAttendenceInfo { AttendenceIndex = board, Attendence = 2, Day = 2 });
			bool rewarded = true;
			server.On("AttendenceCheck", req => new { attendenceInfo = new { AttendenceIndex = board, Attendence = 3, Day = 3, TodayRewarded = rewarded, GetRewardedCnt = 3 } });

			session.StartCoroutine(session.Process_AttendenceCheck(board));
			Frames.RunUntil(() => user.m_AttendenceCheckList.Count == 1);
			NetAttendenceInfo info = user.FindAttendenceInfo(board);
			Assert.Equal(new[] { 3, 3, 3 }, new[] { info.Attendence, info.Day, (int)info.GetRewardedCnt });
			Assert.True(info.TodayRewarded);
			Assert.Equal(5, (int)server.Request("AttendenceCheck")["attendence_index"]);

			rewarded = false;
			session.StartCoroutine(session.Process_AttendenceCheck(board));
			Frames.RunUntil(() => user.m_AttendenceCheckList.Count == 2);
			Assert.Equal(new[] { 3, 2 }, user.m_AttendenceCheckList.Select(c => (int)c.Day));
		}
	}

	static NetEventInfo Event(NEventType type, uint num, int fromDay, int toDay)
	{
		return new NetEventInfo { eventType = type, eventNum = num, beginDate = DateTime.Today.AddDays(fromDay), endDate = DateTime.Today.AddDays(toDay), endHour = 23 };
	}

	// The enabled events are the first in-date one per type; clearing an exchange event
	// replaces its entry and takes the server's item count.
	[Fact]
	public void EnabledEventsArePerTypeInDateAndEventClearUpdatesTheExchangeCount()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			Frames.Spawn<NManagerBase>(); // the scene manager that shows the "sent to post" notice
			NEventInven inven = Frames.Spawn<NEventInven>();
			inven.EventInfoList = new List<NetEventInfo> {
				Event(NEventType.RouletteGame, 1, -1, 1), Event(NEventType.RouletteGame, 2, -1, 1),
				Event(NEventType.DiceGame, 1, -3, -1), Event(NEventType.ExchangeObject, 4, 0, 1) };
			inven.EventItemCount = 2;

			Assert.Equal(new[] { "RouletteGame1", "ExchangeObject4" }, inven.GetEnableEventListByType().Select(e => e.eventType + "" + e.eventNum));
			Assert.Null(inven.GetEnableEvent(NEventType.DiceGame));

			NetEventInfo cleared = Event(NEventType.ExchangeObject, 4, 0, 1);
			cleared.UserData1 = 5;
			server.On("EventClear", req => new { netEventInfo = cleared });
			session.StartCoroutine(session.Process_GameEventClear(NEventType.ExchangeObject, 4, 1));
			Frames.RunUntil(() => inven.EventItemCount == 5);

			Assert.Equal(5, inven.GetEnableEvent(NEventType.ExchangeObject).UserData1);
			Assert.Equal(1, (int)server.Request("EventClear")["clearStep"]);
		}
	}
}

using System;
using System.Diagnostics;
using Xunit;

// Notices and push reminders.
public class NoticeTests
{
	static double SecondsUntil(int hour)
	{
		DateTime at = DateTime.Today.AddHours(hour).AddMinutes(30);
		if (at <= DateTime.Now.AddMinutes(1))
			at = at.AddDays(1);
		return (at - DateTime.Now).TotalSeconds;
	}

	// A reminder is scheduled only if it falls in a period the player allows on the device clock:
	// day is 08:00-20:59, night 21:00-07:59.
	[Fact]
	public void PushReminderFollowsTheDayAndNightSettings()
	{
		Frames.Reset();
		NApplication app = Frames.Spawn<NApplication>();
		Func<int, bool> at = hour => app.CheckPushRecvCode(SecondsUntil(hour));

		NConfigManager.pushDay = 1; NConfigManager.pushNight = 0;
		Assert.Equal(new[] { false, true, true, false }, new[] { at(7), at(8), at(20), at(21) });

		NConfigManager.pushDay = 0; NConfigManager.pushNight = 1;
		Assert.Equal(new[] { true, false, false, true, true }, new[] { at(7), at(8), at(20), at(21), at(0) });

		NConfigManager.pushDay = 0; NConfigManager.pushNight = 0;
		Assert.False(at(12));
		NConfigManager.pushDay = 1; NConfigManager.pushNight = 1;
		Assert.True(at(3));
	}

	// Notify pop-ups are queued and shown one per half second; achievement notices are dropped while
	// achievements are off.
	[Fact]
	public void NotifyQueueDrainsOnePerHalfSecondAndDropsDisabledKinds()
	{
		Frames.Reset();
		Frames.Spawn<NManagerBase>();
		NNotifyInven inven = Frames.Spawn<NNotifyInven>();
		inven.AddNotify(NNotifyInven.NNotifyType.Achievement);
		inven.AddNotify(NNotifyInven.NNotifyType.CardLevelMax, "a");
		inven.AddNotify(NNotifyInven.NNotifyType.ClearAdv_Easy, "b");
		Assert.Equal(2, inven.GetNotifyObjGuiListCount());

		Stopwatch clock = Stopwatch.StartNew();
		Frames.RunUntil(() => inven.GetNotifyObjGuiListCount() == 1);
		Assert.True(clock.Elapsed.TotalSeconds >= 0.45);
		Frames.RunUntil(() => inven.GetNotifyObjGuiListCount() == 0);
		Assert.True(clock.Elapsed.TotalSeconds >= 0.95);
	}
}

/*
 * Drives the achievement list through a fake game server and the frame runner, building the
 * reply's raw unit bytes by hand. The single test checks how NAchieveInven filters units by table
 * row, caches the request for the day, and queues a completion notice.
 */
using System.IO;
using System.Linq;
using Xunit;

// Achievements. The achievement list reply carries packed units (AchievementParser) that
// NAchieveInven merges: only active table rows are kept, and a known unit turning Complete is queued
// for the completion notice once.
public class AchievementTests
{
	/// <summary>
	/// BinaryWriter writes little-endian, so each unit is 13 bytes: a 4-byte id, a 2-byte step, a
	/// 1-byte state, a 4-byte count and 2 trailing zero bytes. Two units concatenated give a
	/// 26-byte reply.
	/// </summary>
	static byte[] Unit(uint id, ushort step, NAchieveState state, uint count)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		w.Write(id); w.Write(step); w.Write((byte)state); w.Write(count); w.Write((ushort)0);
		return m.ToArray();
	}

	/// <summary>
	/// Each row gets one detail step. Row 502 is made inactive so that its unit is dropped.
	/// </summary>
	static NAchieveData Row(int id, bool active)
	{
		NAchieveData row = new NAchieveData { m_AchieveDataIndex = id, m_Active = active, m_AchieveType = NAchieveType.Daily };
		row.m_DetailStep.Add(new NAchieveData.DetailStep());
		return row;
	}

	[Fact]
	public void AchievementListMergesActiveUnitsAndQueuesNewCompletions()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NDataManager data = Frames.Spawn<NDataManager>();
			data.DATA_ACHIEVE_MAP[501] = Row(501, true);
			data.DATA_ACHIEVE_MAP[502] = Row(502, false);
			NAchieveInven inven = Frames.Spawn<NAchieveInven>();
			NAchieveState state = NAchieveState.None;
			uint count = 3;
			// The lambda reads state and count each time it answers, so changing those locals
			// below changes every later reply.
			server.On("AchievementList", req => new { achievement = new { deleteList = new uint[0], updateRawData = Unit(501, 0, state, count).Concat(Unit(502, 0, state, 1)).ToArray() } });

			Assert.True(inven.Request_AchieveList());
			// The reply holds units 501 and 502, but only 501 has an active row, so the list
			// settles at one instance.
			Frames.RunUntil(() => inven.m_AchieveInstances.Count == 1);
			NAchieveInven.AchieveInstance inst = inven.m_AchieveInstances[0];
			Assert.Equal(new uint[] { 501, 3 }, new[] { inst.Data_ID, inst.Count });
			Assert.Empty(inven.m_AchieveNotifyList);
			Assert.False(inven.Request_AchieveList()); // cached the same day

			state = NAchieveState.Complete;
			// Starting the session coroutine directly skips Request_AchieveList, which would
			// refuse to send again the same day.
			session.StartCoroutine(session.Process_AchieveList());
			Frames.RunUntil(() => inven.IsRemainAchieveNotify);
			count = 4; // the same completion again: no second notice
			session.StartCoroutine(session.Process_AchieveList());
			// Waiting for count 4 shows the second Complete reply was merged before the notice
			// list is checked.
			Frames.RunUntil(() => inven.m_AchieveInstances[0].Count == 4);
			Assert.Single(inven.m_AchieveNotifyList);
			Assert.True(inven.IsRemainAchieveComplete);
			Assert.Single(inven.m_AchieveInstances);
		}
	}

}

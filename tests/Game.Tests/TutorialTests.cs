using System.Collections.Generic;
using System.Linq;
using Xunit;

// Tutorials. The server's tutorial list decides which guided steps are done (the clear bit),
// the last cleared guided step (protocol tutorials 9000+ are not steps), and the forced-tutorial phase;
// a skip marks the skipped tutorials started and cleared.
public class TutorialTests
{
	[Fact]
	public void TutorialListAndSkipDecideClearedStepsAndTheForcedPhase()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			Frames.Spawn<NManagerBase>(); // shows the "skipped" notice
			Frames.Spawn<NDataManager>();
			NUserInstance user = Frames.Spawn<NUserInstance>();
			NTutorialState done = NTutorialState.TutorialStart | NTutorialState.TutorialClear;
			server.On("TutorialList", req => new { tutolist = new[] {
				new { TutorialIndex = 1, TutorialState = done }, new { TutorialIndex = 10, TutorialState = NTutorialState.TutorialStart },
				new { TutorialIndex = 9005, TutorialState = done } } });

			session.StartCoroutine(session.Process_TutorialList());
			Frames.RunUntil(() => user.m_Tutolist != null);

			Assert.True(user.IsTutorialClear(1));
			Assert.False(user.IsTutorialClear(10));
			Assert.True(user.IsTutorialClear(9005));
			Assert.Equal(1, user.GetLastTutorialIndex());
			Assert.True(user.IsForceTutorial());

			session.StartCoroutine(session.Process_TutorialSkip(new List<uint> { 10, 45 }));
			Frames.RunUntil(() => user.IsTutorialClear(45));
			Assert.True(user.IsTutorialClear(10));
			Assert.Equal(45, user.GetLastTutorialIndex());
			Assert.False(user.IsForceTutorial());
			Assert.Equal(new[] { 10, 45 }, server.Request("TutorialSkip")["skip_tuto_list"].Select(t => (int)t));
		}
	}
}

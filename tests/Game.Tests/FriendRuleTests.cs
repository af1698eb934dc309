using System.Linq;
using Xunit;

// Friends. How a request, an invitation and an honor move players between the friend lists.
public class FriendRuleTests
{
	// Accepting a received request makes a friend who can take honor at once; after honor is sent,
	// not again within a day. Inviting a recommended player moves them to the sent requests.
	[Fact]
	public void AcceptInviteAndHonorMovePlayersBetweenTheLists()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			Frames.Spawn<NUserInstance>();
			NFriendInven inven = Frames.Spawn<NFriendInven>();
			server.On("FriendRequestRecvList", req => new { friend_list = new[] { new { user_seq = "7", nick_name = "Alpha" } } });
			server.On("FriendRecommendList", req => new { friend_list = new[] { new { user_seq = "9", nick_name = "Beta" } } });

			inven.SendPacket_FriendRequestRecvList();
			inven.SendPacket_FriendRecommendList();
			Frames.RunUntil(() => inven.m_RecommendFriendDictionary.Count == 1);

			session.StartCoroutine(session.Process_FriendInviteAccept("7"));
			session.StartCoroutine(session.Process_FriendInviteSend("9"));
			Frames.RunUntil(() => inven.m_RequestSendFriendDictionary.Count == 1);
			Assert.Empty(inven.m_RequestRecvFriendDictionary);
			Assert.Empty(inven.m_RecommendFriendDictionary);
			Assert.Equal("Beta", inven.m_RequestSendFriendDictionary[0].friend_name);
			NFriendInstance alpha = inven.m_GameFriendDictionary.Single();
			Assert.Equal("Alpha", alpha.friend_name);
			Assert.True(alpha.IsSendHonorReady());
			Assert.Equal(7, (int)server.Request("FriendInviteAccept")["friend_seq"]);

			server.On("FriendSendHonor", req => new { myHonor = 15 });
			session.StartCoroutine(session.Process_FriendSendHonor("7"));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Honor == 15);
			Assert.False(alpha.IsSendHonorReady());
		}
	}
}

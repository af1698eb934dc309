/*
 * Points the session at a fake server, sends FriendList from the friend inventory and steps frames
 * until both returned players are stored.
 */
using System.Linq;
using Xunit;

// Friends. The friend list request goes to the game server and rebuilds the inventory.
public class FriendTests
{
	[Fact]
	public void FriendListRequestFillsTheInventoryFromTheServer()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NFriendInven inven = Frames.Spawn<NFriendInven>();
			server.On("FriendList", req => new { friend_list = new[] { new { user_seq = "7", nick_name = "Alpha" }, new { user_seq = "9", nick_name = "Beta" } } });

			inven.SendPacket_FriendList();
			Frames.RunUntil(() => inven.m_GameFriendDictionary.Count == 2);

			Assert.NotNull(server.Request("FriendList"));
			// Each friend_id takes the reply's user_seq string, and the entries keep the reply's
			// order.
			Assert.Equal(new[] { "7", "9" }, inven.m_GameFriendDictionary.Select(f => f.friend_id));
		}
	}
}

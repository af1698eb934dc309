using System;
using System.Linq;
using Xunit;

// The post box, through NPostInven, NSession's post handlers and a loopback server.
public class PostTests
{
	static NPostInven Start(GameServerFake server, out NSession session)
	{
		session = Frames.Spawn<NSession>();
		session.Set_UDW_Gameserver(server.Url);
		DialogShell.Open();
		return Frames.Spawn<NPostInven>();
	}

	// The box loads the mail (dropping expired mail), asks again only when stale, and then only for newer mail.
	[Fact]
	public void PostListFillsTheBoxWithoutExpiredMailAndPagesOnFromTheLastSeq()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NPostInven inven = Start(server, out session);
			server.On("GetPostList", req => req["lastPostSeq"] == null
				? new { haveNewPost = true, postList = new[] {
					new { post_seq = 4, post_title = "Hello", expire_date = DateTime.Now.AddDays(3) },
					new { post_seq = 6, post_title = "Old", expire_date = DateTime.Now.AddDays(-1) } } }
				: new { haveNewPost = false, postList = new[] { new { post_seq = 9, post_title = "Next", expire_date = DateTime.Now.AddDays(3) } } });

			Assert.True(inven.Request_GetPostList(false));
			Frames.RunUntil(() => inven.LastPostSeq == 6);
			Assert.Equal(new ulong[] { 4 }, inven.PostMap.Keys);
			Assert.Equal("Hello", inven.GetPostInstanceList(POST_GROUP.LETTER)[0].m_PostTitle);
			Assert.True(inven.IsUnreadPost);
			Assert.False(inven.Request_GetPostList(false));

			Assert.True(inven.Request_GetPostList(true));
			Frames.RunUntil(() => inven.PostMap.ContainsKey(9));
			Assert.Equal(6, (int)server.Requests.Last(r => r.Key == "GetPostList").Value["lastPostSeq"]);
			Assert.Equal(new ulong[] { 4, 9 }, inven.GetPostInstanceList(POST_GROUP.LETTER).Select(p => p.m_PostGuid));
		}
	}

	// Claiming removes only the mail the server says it took; a lottery claim removes its mail by the seq sent.
	[Fact]
	public void ClaimsRemoveOnlyTheMailTheServerTook()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NPostInven inven = Start(server, out session);
			foreach (ulong seq in new ulong[] { 1, 2, 3 })
				inven.PostMap[seq] = new NPostInstance(new NetPostInfo { post_seq = seq, expire_date = DateTime.Now.AddDays(1) });
			server.On("PostTake", req => new { takeSeqList = new[] { 1 } });
			server.On("PostTakeLottery", req => new { });

			inven.SendPacket_TakePost(new[] { inven.PostMap[1], inven.PostMap[2] }, false);
			Frames.RunUntil(() => !inven.PostMap.ContainsKey(1));
			Assert.Equal(new[] { 1, 2 }, server.Request("PostTake")["postSeqList"].Select(t => (int)t));
			Assert.Equal(new ulong[] { 2, 3 }, inven.PostMap.Keys.OrderBy(k => k));

			session.StartCoroutine(session.Process_PostTakelottery(inven.PostMap[3], 1, true));
			Frames.RunUntil(() => !inven.PostMap.ContainsKey(3));
			Assert.Equal(1, (int)server.Request("PostTakeLottery")["selectIndex"]);
			Assert.Equal(new ulong[] { 2 }, inven.PostMap.Keys);
		}
	}

	// The box's tabs: no attachment is a letter, lottery kinds 8..22 go to the lottery tab, daggers to
	// stamina, honor to honor, anything else to gifts.
	[Fact]
	public void MailIsSortedIntoTabsByItsAttachment()
	{
		Func<NItemType?, POST_GROUP> group = type =>
		{
			NPostInstance post = new NPostInstance(new NetPostInfo());
			if (type != null)
				post.m_PostAttachItem = new NItemInstance(new NItemData { m_ItemType = type.Value });
			return NPostInven.GetPostGroup(post);
		};
		Assert.Equal(POST_GROUP.LETTER, group(null));
		Assert.Equal(POST_GROUP.LOTTERY, group(NItemType.HighCardLottery));
		Assert.Equal(POST_GROUP.LOTTERY, group(NItemType.DBoxLottery));
		Assert.Equal(POST_GROUP.GIFT, group(NItemType.DevilCrystal));
		Assert.Equal(POST_GROUP.GIFT, group(NItemType.Crystal));
		Assert.Equal(POST_GROUP.STAMINA, group(NItemType.Dagger));
		Assert.Equal(POST_GROUP.HONOR, group(NItemType.Honor));
	}
}

/*
 * GuildTests.Start supplies the session and guild inventory. The test then hand-builds what the
 * find frame and info panel read: a grid under the frame, a not-found object, the row prefab
 * loaded from its file, and a master label. The fake answers GuildSearch by name, giving one guild
 * for "Elm" and an empty reply otherwise.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Guild search as the join screen runs it: GuildSearch → the find frame shows the found guild
// (or the not-found mark) → joining from its row makes it the player's guild, shown on the info panel.
public class GuildSearchTests
{
	[Fact]
	public void SearchShowsTheFoundGuildOrNotFoundAndJoiningFromItShowsItAsOwnGuild()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session;
			NGuildInven inven = GuildTests.Start(server, out session);
			Frames.Spawn<NCardTroopInven>();
			NGuildFindFrameGui find = Frames.Spawn<NGuildFindFrameGui>();
			find.mGrid = new GameObject("Grid").AddComponent<UIGrid>();
			find.mGrid.transform.SetParent(find.transform, false);
			find.m_objNotFind = new GameObject("NotFind");
			Frames.PrefabFiles("bundle/gui/guild/NGuildSRObject");
			find.mChildPrefab = (GameObject)Resources.Load("bundle/gui/guild/NGuildSRObject", typeof(GameObject));
			NGuildInfoGui info = Frames.Spawn<NGuildInfoGui>();
			info.m_GuildMaster = info.gameObject.AddComponent<UILabel>();
			// Rows are read afresh from the grid's children each time, so they show only what the
			// latest search left there.
			Func<NGuildSRObjectGui[]> rows = () => find.mGrid.GetComponentsInChildren<NGuildSRObjectGui>();

			server.On("GuildSearch", req => (string)req["guild_name"] == "Elm"
				? (object)new { guild_info = new { guild_seq = 11, guild_name = "Elm", guild_master_nickname = "Boss", guild_autoreg = 1 } }
				: new { });
			session.StartCoroutine(session.Process_GuildSearch("Elm"));
			Frames.RunUntil(() => rows().Length == 1);
			Assert.Equal("Elm", rows()[0].mGuildName.text);
			Assert.False(find.m_objNotFind.activeSelf);

			session.StartCoroutine(session.Process_GuildSearch("Nope"));
			Frames.RunUntil(() => find.m_objNotFind.activeSelf);
			// A failed search removes the earlier row as well as showing the not-found mark.
			Assert.Empty(rows());

			session.StartCoroutine(session.Process_GuildSearch("Elm"));
			Frames.RunUntil(() => rows().Length == 1);
			server.On("GuildJoinPublic", req => new { });
			// Joining from the row sends that guild's guild_seq 11; the info panel is refreshed by
			// the explicit call below, not by the join.
			rows()[0].OnNotify_Join();
			Frames.RunUntil(() => inven.ExistGuild);
			Assert.Equal(11, (int)server.Request("GuildJoinPublic")["guild_seq"]);
			info.UpdateGui_GuildInfomation();
			Assert.Equal("Boss", info.m_GuildMaster.text);
		}
	}
}

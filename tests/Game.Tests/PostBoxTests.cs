/*
 * The box prefab is built in code and registered with Resources, so NPostBoxGui gets its tabs,
 * grid, pool and row prefab without a scene file. The lobby's OnClick_OpenPostDlg opens it, and
 * GameServerFake answers GetPostList, PostTake and PostTakeLottery. The tests check the rows under
 * m_Grid, the keys of NPostInven.PostMap and the currencies of NUserInstance. The selected tab
 * decides which mail becomes rows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The post box as the lobby opens it: NPostBoxGui lists NPostInven's mail in rows, a row's take
// claims it, the reply's rewards reach NUserInstance and the row leaves the box.
public class PostBoxTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Passing false to SetParent keeps the child's local position, rotation and scale rather
		// than its world ones.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// The box prefab: one toggle per tab (wired to OnChange_PostGroup as in the prefab), a grid and its pool; the row's file.
	static void RegisterBox()
	{
		Frames.PrefabFiles("bundle/gui/post/NPostObjectPrefab");
		// The factory loads the row prefab, so PrefabFiles has to register it before the box is
		// first loaded.
		Resources.Register("bundle/gui/post/NPostBoxPrefab", () =>
		{
			GameObject row = (GameObject)Resources.Load("bundle/gui/post/NPostObjectPrefab", typeof(GameObject));
			GameObject box = new GameObject("NPostBox");
			NPostBoxGui gui = box.AddComponent<NPostBoxGui>();
			gui.m_BtnReceiveAllPost = Child(box, "TakeAll").AddComponent<UIButton>();
			// There is one toggle per POST_GROUP value below MAX.
			gui.m_PostButtonList = new UIToggle[(int)POST_GROUP.MAX];
			for (int i = 0; i < gui.m_PostButtonList.Length; ++i)
			{
				// The loop variable is copied so that each lambda captures its own tab index.
				// Capturing i directly would give every toggle the value i has after the loop.
				int tab = i;
				UIToggle toggle = gui.m_PostButtonList[i] = Child(box, "Tab" + i).AddComponent<UIToggle>();
				// A shared NGUI group makes the toggles exclusive, so turning one on turns the
				// others off.
				toggle.group = 1;
				// The handler reaches the box through the static sm_NPostBoxGui when the toggle
				// changes, so the box must exist by then.
				EventDelegate.Add(toggle.onChange, () => NPostBoxGui.sm_NPostBoxGui.OnChange_PostGroup(tab));
			}
			gui.m_Grid = Child(box, "Grid").AddComponent<UIGrid>();
			gui.m_HideGrid = Child(box, "Hide").transform;
			gui.m_Prefab = row;
			return box;
		});
	}

	/// <summary>
	/// Only rows under m_Grid count. Parked rows in m_HideGrid are left out.
	/// </summary>
	static NPostObjectGui[] Rows() { return NPostBoxGui.sm_NPostBoxGui.m_Grid.GetComponentsInChildren<NPostObjectGui>(); }

	[Fact]
	public void OpeningTheBoxListsTheMailAndClaimingPaysThePlayerAndEmptiesTheRow()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			RegisterBox();
			Frames.Spawn<NDataManager>();
			NDataManager.sm_Instance.DATA_ITEM_MAP[9001] = new NItemData { m_ItemIndex = 9001, m_ItemType = NItemType.Gold };
			NDataManager.sm_Instance.DATA_ITEM_MAP[9002] = new NItemData { m_ItemIndex = 9002, m_ItemType = NItemType.HighItemLottery };
			NUserInstance user = Frames.Spawn<NUserInstance>();
			NPostInven inven = Frames.Spawn<NPostInven>();
			// gold that never expires (DateTime.MinValue) and a lottery box
			server.On("GetPostList", req => new { postList = new object[] {
				new { post_seq = 5, post_title = "Gold", expire_date = DateTime.MinValue, item_index = 9001, item_count = 500 },
				new { post_seq = 6, post_title = "Box", expire_date = DateTime.Now.AddDays(3), item_index = 9002, item_count = 1 } } });
			// FinalCount is the new total rather than the amount added, so Gold ends at 1500
			// whatever it held before.
			server.On("PostTake", req => new { takeSeqList = new[] { 5 }, packages = new[] { new { RewardReposit = (int)NRewardReposit.GoldInven, FinalCount = 1500 } } });
			server.On("PostTakeLottery", req => new { packages = new[] { new { RewardReposit = (int)NRewardReposit.RubyInven, FinalCount = 30 } } });

			Frames.Spawn<NSceneLobbyRootGui>().OnClick_OpenPostDlg();
			Frames.RunUntil(() => Rows().Any(r => r.m_txtHeader.text == "Gold"));
			// Two mails arrive, but on the default tab only the gold mail becomes a row.
			Assert.Single(Rows());

			Rows()[0].OnClick_Take();
			Frames.RunUntil(() => user.Gold == 1500);
			Assert.Equal(new[] { 5 }, server.Request("PostTake")["postSeqList"].Select(t => (int)t));
			Assert.Empty(Rows());
			// PostMap is keyed by post_seq as ulong. Taking 5 removes it and leaves 6.
			Assert.Equal(new ulong[] { 6 }, inven.PostMap.Keys);

			// the lottery tab: its box is drawn through PostTakeLottery
			NPostBoxGui.sm_NPostBoxGui.m_PostButtonList[(int)POST_GROUP.LOTTERY].value = true;
			Assert.Equal("Box", Rows().Single().m_txtHeader.text);
			Rows()[0].OnClick_Take();
			Frames.RunUntil(() => user.Ruby == 30);
			// A lottery take sends a single postSeq, not a list.
			Assert.Equal(6, (int)server.Request("PostTakeLottery")["postSeq"]);
			Assert.Empty(inven.PostMap);
		}
	}

	// The school tutorial's sort (NTutoEle_ToSchool) puts the mail of the asked item type first, the hero pick it points at.
	[Fact]
	public void TheTutorialSortPutsTheAskedTypeFirst()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			RegisterBox();
			Frames.Spawn<NDataManager>();
			NDataManager.sm_Instance.DATA_ITEM_MAP[9002] = new NItemData { m_ItemIndex = 9002, m_ItemType = NItemType.HighItemLottery };
			NDataManager.sm_Instance.DATA_ITEM_MAP[9003] = new NItemData { m_ItemIndex = 9003, m_ItemType = NItemType.AttendChoiceCardLottery };
			Frames.Spawn<NUserInstance>();
			NPostInven inven = Frames.Spawn<NPostInven>();
			server.On("GetPostList", req => new { postList = new object[] {
				new { post_seq = 6, post_title = "Box", expire_date = DateTime.Now.AddDays(7), item_index = 9002, item_count = 1 },
				new { post_seq = 7, post_title = "Pick", expire_date = DateTime.Now.AddDays(3), item_index = 9003, item_count = 1 } } });

			Frames.Spawn<NSceneLobbyRootGui>().OnClick_OpenPostDlg();
			// GetPostList is answered asynchronously, so the test waits until both mails are in
			// PostMap before switching tabs.
			Frames.RunUntil(() => inven.PostMap.Count == 2);
			NPostBoxGui.sm_NPostBoxGui.m_PostButtonList[(int)POST_GROUP.LOTTERY].value = true;
			NPostBoxGui.sm_NPostBoxGui.Tutorial_Sort(NItemType.AttendChoiceCardLottery);
			// The AttendChoiceCardLottery mail, "Pick", must come first after the sort.
			Assert.Equal(new[] { "Pick", "Box" }, Rows().Select(r => r.m_txtHeader.text));
		}
	}
}

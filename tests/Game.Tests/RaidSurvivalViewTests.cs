/*
 * Checks raid and survival views built from prefab files against a loopback game server. Each test
 * starts a fresh world through Start, fills data tables or inventories by hand, presses buttons
 * found by name through Tap, and reads labels or the requests the server recorded. Start spawns
 * the session pointed at the fake, the constants, the data manager, the user and an asset loader
 * with m_TotalPackage set, then registers the prefab paths the test will instantiate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Raid and survival views: the ruby attack box, the raid reward table, the survival tier rankers.
public class RaidSurvivalViewTests
{
	static GameServerFake Start(params string[] prefabs)
	{
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		Frames.PrefabFiles(prefabs);
		return server;
	}

	/// <summary>
	/// Returns the first T, inactive children included, whose game object name equals path; path is
	/// one object name rather than a slash path, and First throws when nothing matches.
	/// </summary>
	static T Tap<T>(GameObject root, string path) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).First(c => c.name == path);
	}

	[Fact]
	public void ARaidBossAtItsAttackLimitOffersTheRubyAttackThatSendsIsRuby()
	{
		using (GameServerFake server = Start("Prefabs/UI/MsgBox/NYNRubyMessageBoxPreFab"))
		{
			// 300 rubies cover the 100 the box is expected to ask for.
			NUserInstance.sm_Instance.Ruby = 300;
			Frames.Spawn<NCardTroopInven>();
			NRaidInven raids = Frames.Spawn<NRaidInven>();
			// The selected raid is in progress with an AttackCount of 3; at that count the start
			// check is expected to open the ruby message box instead of starting.
			raids.AddRaidData(new List<NetRaidInfo> { new NetRaidInfo { RaidSeq = 501, RaidIdx = 1, AttackCount = 3, IsProgress = RaidProgress.Progress, EndDateTime = DateTime.Now.AddDays(1) } });
			raids.m_SelectRaidSeq = 501;
			Frames.Spawn<NRaidManager>();
			// the check that CheckGameStart runs before a raid starts
			Frames.Spawn<NStageInstance>().RaidExceptionCheck();

			GameObject box = NYNRubyMessageBox.sm_YNRubyMessageBox;
			Assert.Equal("100", Tap<UILabel>(box, "spRubyText").text);
			// Yes is expected to send RaidGameStart with isRuby set to 1.
			Tap<UIButton>(box, "Yes").OnClick();
			Frames.RunUntil(() => server.Request("RaidGameStart") != null);
			Assert.Equal(1, (int)server.Request("RaidGameStart")["isRuby"]);
		}
	}

	[Fact]
	public void TheRaidRewardTableListsTheBossDifficultysRowsAndTheBasicTab()
	{
		using (GameServerFake server = Start("bundle/gui/raid/NPanelRaidRewardDlgPrefab", "bundle/gui/raid/NRaidRewardRowPreFab", "bundle/gui/raid/NRaidRewardInfoPreFab"))
		{
			Arena.Table<NItemData>("m_ItemDataMap")[14] = new NItemData { m_ItemName = "Dragon Scale" };
			// Builds a reward of exactly n scales (min and max both n) that is always obtained on
			// clear.
			Func<int, NRewardData> scales = n =>
			{
				NRewardData reward = new NRewardData();
				reward.AddReward(new NRewardData.NRewardAmountInfo { m_Reposit = NRewardReposit.ScalesInven, m_RewardObtain = NRewardWay.Clear, m_CountMin = n, m_CountMax = n, m_ObtainChance = 1f });
				return reward;
			};
			// Two Easy rows covering 1 to 10 and 11 to 100 percent; each row shows its range as
			// "min%~max%" and its join reward (5 and 3), not the clear amounts 20 and 10.
			NDataManager.sm_Instance.DATA_RAID_REWARD_MAP[NLevelOfDifficulty.Easy] = new List<NRaidRewardData>
			{
				new NRaidRewardData { m_RewardType = 2, m_ValueMin = 1, m_ValueMax = 10, m_JoinRewardData = scales(5), m_ClearRewardData = scales(20) },
				new NRaidRewardData { m_RewardType = 2, m_ValueMin = 11, m_ValueMax = 100, m_JoinRewardData = scales(3), m_ClearRewardData = scales(10) },
			};
			Frames.Spawn<NRaidManager>();
			Frames.Spawn<NRaidDetailInfo>().Onclick_RewardView();
			EngineLoop.RunFrame();

			NRaidRewardGui table = NRaidRewardGui.sm_Instance;
			Assert.Equal(new[] { "1%~10%", "11%~100%" }, table.mGrid.GetComponentsInChildren<NUpdateRaidRewardInfo>().Select(r => r.m_lbRank.text));
			Assert.Equal(new[] { "Dragon Scale x 5", "Dragon Scale x 3" }, table.mGrid.GetComponentsInChildren<NRaidRewardInfo>().Select(r => r.m_itemValue.text));

			Tap<UIToggle>(table.gameObject, "Basic").OnClick();
			// The Basic tab replaces the two rows with 50 rows.
			Assert.Equal(50, table.mGrid.GetComponentsInChildren<NUpdateRaidRewardInfo>().Length);
		}
	}

	[Fact]
	public void TheSurvivalTierButtonsShowTheTiersRankersFromTheReply()
	{
		using (GameServerFake server = Start("bundle/gui/survival/NSceneSurvivalSelectRootGuiPreFab", "bundle/gui/survival/NSurvivalRankObjGuiPreFab"))
		{
			// The reply depends on the request's tier: Silver gets Silva, any other tier gets
			// Borin.
			server.On("DeathTempleRank", req => (int)req["tier"] == (int)TierGroup.Silver
				? new { rank_list = new[] { new { rank = 1, user_seq = 91, nick_name = "Silva", guild_name = "Dawn", master_card_index = 3, death_point = 210 } } }
				: new { rank_list = new[] { new { rank = 1, user_seq = 80, nick_name = "Borin", guild_name = "Dawn", master_card_index = 4, death_point = 340 } } });
			Frames.Spawn<NSurvivalInven>();
			GameObject root = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("bundle/gui/survival/NSceneSurvivalSelectRootGuiPreFab", typeof(GameObject)));
			NSurvivalRankerListGui high = Tap<NSurvivalRankerListGui>(root, "Ranks");
			// Opening the screen sends the first rank request, and the Ranks list fills from its
			// reply.
			Frames.RunUntil(() => high.m_Grid.GetComponentsInChildren<NSurvivalRankObjGui>().Length == 1);

			// Up sends a second DeathTempleRank asking for Silver, whose reply fills the TierRanks
			// list.
			Tap<UIButton>(root, "Up").OnClick();
			Frames.RunUntil(() => server.Requests.Count(r => r.Key == "DeathTempleRank") == 2);
			NSurvivalRankerListGui tier = Tap<NSurvivalRankerListGui>(root, "TierRanks");
			Frames.RunUntil(() => tier.m_Grid.GetComponentsInChildren<NSurvivalRankObjGui>().Length == 1);
			Assert.Equal((int)TierGroup.Silver, (int)server.Requests.Last(r => r.Key == "DeathTempleRank").Value["tier"]);
			Assert.Equal("Silva", tier.m_Grid.GetComponentsInChildren<NSurvivalRankObjGui>()[0].m_NickName.text);
			Assert.Equal("TierGroup_Silver", tier.m_TierGroup.text);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Xunit;

// Collection (card sets) and the hero book.
public class BookTests
{
	// The book scene asks for the card library on start; the reply replaces the owned-card list.
	[Fact]
	public void BookSceneStartLoadsTheOwnedCardLibrary()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			NUserInstance user = Frames.Spawn<NUserInstance>();
			user.ExistedCardData[999] = new NCardLIbraryInfo { card_index = 999 };
			server.On("CardLibrary", req => new { total_count = 2, card_list = new[] { new { card_index = 101, is_max_level = true }, new { card_index = 102, is_max_level = false } } });

			Frames.Spawn<NGameBooksManager>();
			Frames.RunUntil(() => user.ExistedCardData.ContainsKey(101));

			Assert.Equal(new uint[] { 101, 102 }, user.ExistedCardData.Keys.OrderBy(k => k));
			Assert.True(user.ExistedCardData[101].is_max_level);
			Assert.Equal(NSceneStage.SceneStage_Books, session.CurrentStage);
		}
	}

	static NCollectData Set(int index, params int[] cards)
	{
		NCollectData set = new NCollectData { m_Index = index, m_CollectType = NCollect.Collect };
		set.m_Cards.AddRange(cards);
		return set;
	}

	// A set whose cards are all owned is claimable (new-reward mark); claiming it records
	// it as taken, and progress counts owned cards of the rest.
	[Fact]
	public void CollectionInfoAndClearDriveTheClaimableMark()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			Frames.Spawn<NManagerBase>(); // shows the "reward sent to post" notice
			NDataManager data = Frames.Spawn<NDataManager>();
			data.DATA_COLLECT_MAP[1] = Set(1, 101, 102);
			data.DATA_COLLECT_MAP[2] = Set(2, 101, 103);
			NUserInstance user = Frames.Spawn<NUserInstance>();
			user.ExistedCardData[101] = new NCardLIbraryInfo { card_index = 101 };
			user.ExistedCardData[102] = new NCardLIbraryInfo { card_index = 102 };
			NCollectionInven inven = Frames.Spawn<NCollectionInven>();
			server.On("CollectionInfo", req => new { collectionSeqList = new uint[0] });
			Frames.RunUntil(() => inven.Dirty);

			Assert.True(inven.RequestCollectInfo());
			Frames.RunUntil(() => inven.m_TakeList != null);
			Assert.True(inven.m_NewReward);
			Assert.Equal(0.5f, NCollectionInven.ProgressValue(data.DATA_COLLECT_MAP[2]));

			session.StartCoroutine(session.Process_CollectionClear(1, NCollect.Collect, NTroopsNo.TroopsNo_1));
			Frames.RunUntil(() => inven.IsTake(1));
			Assert.False(inven.m_NewReward);
			Assert.Equal(-1f, NCollectionInven.ProgressValue(data.DATA_COLLECT_MAP[1]));
			Assert.Equal(1, (int)server.Request("CollectionClear")["collectionSeq"]);
		}
	}

	// An empty slot (card id 0) of a set counts for nothing, as in its progress: the owned
	// cards make the set claimable.
	[Fact]
	public void ASetWithAnEmptySlotIsClaimableWhenItsCardsAreOwned()
	{
		Frames.Reset();
		NDataManager data = Frames.Spawn<NDataManager>();
		data.DATA_COLLECT_MAP[3] = Set(3, 101, 0);
		NUserInstance user = Frames.Spawn<NUserInstance>();
		user.ExistedCardData[101] = new NCardLIbraryInfo { card_index = 101 };
		NCollectionInven inven = Frames.Spawn<NCollectionInven>();

		Assert.Equal(1f, NCollectionInven.ProgressValue(data.DATA_COLLECT_MAP[3]));
		Assert.True(inven.IsPossibleTake(3));
	}
}

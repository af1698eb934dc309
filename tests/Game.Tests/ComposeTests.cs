/*
 * Compose and its retry, traced from the compose GUI through the CardCompose request into the
 * direction scene and back again. Start keeps the shared managers alive across scene loads and
 * registers scene factories; the direction factory builds a 0.2-second cut scene and stores its
 * manager in sm_Direction, which is how the tests reach it. In these tests an active retry button
 * marks the direction as shown. Each request is confirmed through the yes/no box, and each reply
 * replaces the currency balance and the cards in the card dictionary.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Compose (rebirth) from the compose screen through CardCompose to the direction stage, and the retry there.
public class ComposeTests
{
	/// <summary>
	/// Set when the direction scene loads and reset in Start, so a wait for it to become non-null
	/// means the scene has loaded again.
	/// </summary>
	static NHeroComposeDirectionManager sm_Direction;

	static GameServerFake Start()
	{
		GameServerFake server = HeroWorld.Start();
		sm_Direction = null;
		// The lasting managers outlive the scene changes, as the game's own start leaves them.
		Frames.Spawn<AssetLoader>().m_TotalPackage = true;
		Frames.Spawn<NAchieveInven>();
		// Without this, the scene change would destroy these singletons and the compose scenes
		// would find none.
		foreach (Component c in new Component[] { NAchieveInven.sm_Instance, NSession.sm_Session, NDataManager.sm_Instance, NUserInstance.sm_Instance, NCardTroopInven.sm_Instance, NConstants.sm_Instance, AssetLoader.sm_Instance })
			Object.DontDestroyOnLoad(c.gameObject);
		Frames.PrefabFiles("Prefabs/UI/MsgBox/NYNMessageBoxPreFab", "Prefabs/UI/MsgBox/NOkMessageBoxPreFab");
		SceneManager.RegisterScene("sceneHeroCompose", () => new GameObject("Compose").AddComponent<NHeroComposeManager>());
		SceneManager.RegisterScene("sceneHeroComposeDirection", () =>
		{
			GameObject scene = new GameObject("ComposeDirection");
			CinemaDirector.Cutscene cut = scene.AddComponent<CinemaDirector.Cutscene>();
			cut.Duration = 0.2f;
			sm_Direction = scene.AddComponent<NHeroComposeDirectionManager>();
			sm_Direction.m_CutScene = cut;
			sm_Direction.m_BtnRetry = new GameObject("BtnRetry");
		});
		return server;
	}

	[Fact]
	public void ComposeFromTheScreenShowsTheResultHeroInTheDirectionAndGoesBack()
	{
		using (GameServerFake server = Start())
		{
			HeroWorld.Data(101, 3);
			HeroWorld.Data(201, 4);
			NCardInstance owner = HeroWorld.Own(11, 101);
			NCardInstance material = HeroWorld.Own(12, 101);
			NUserInstance.sm_Instance.Gold = 1000000;
			NSession.sm_Session.SelectCardGuid = owner.CardGuid;
			// The reply's after_gold replaces the balance, and its result card becomes the
			// selected hero.
			server.On("CardCompose", req => new { after_gold = 5000, result_card_info = new { card_seq = 20, card_index = 201 } });

			Frames.Spawn<NHeroComposeManager>();
			NSceneHeroComposeGui gui = Frames.Spawn<NSceneHeroComposeGui>();
			gui.m_matHeroGrade = Frames.Spawn<UIGrid>();
			// The compose manager picks the owner from SelectCardGuid over the next frames.
			Frames.RunUntil(() => gui.m_OwnerCard == owner);
			NUpdateCardInstInfo info = Frames.Spawn<NUpdateCardInstInfo>();
			info.Card_Inst = material;
			gui.SetMaterialCard(info, true);
			// Compose first asks for confirmation; only Yes sends CardCompose.
			gui.OnClick_CardCompose();
			NYNMessageBox.sm_Instance.OnClick_Yes();
			Frames.RunUntil(() => sm_Direction != null && sm_Direction.m_BtnRetry.activeSelf);

			Assert.Equal(11UL, (ulong)server.Request("CardCompose")["base_card_seq"]);
			Assert.Equal(12UL, (ulong)server.Request("CardCompose")["material_card_seq"]);
			Assert.Equal(5000, (int)NUserInstance.sm_Instance.Gold);
			Assert.Equal("20", NSession.sm_Session.SelectCardGuid);
			// The result card, seq 20 with index 201, has grade 4, and both consumed cards, 11 and
			// 12, are gone.
			Assert.Equal(4, HeroWorld.Dic.FindCardInst(20UL).GetCardGrade());
			Assert.Null(HeroWorld.Dic.FindCardInst(11UL));
			Assert.Null(HeroWorld.Dic.FindCardInst(12UL));
			Assert.Equal(NSceneStage.SceneStage_ComposeDirection, NSession.sm_Session.CurrentStage);

			// This returns to the compose scene, which is seen once its manager exists again.
			sm_Direction.ChangeToPreSceneStage();
			Frames.RunUntil(() => NHeroComposeManager.sm_Instance != null);
			Assert.Equal(NSceneStage.SceneStage_Compose, NSession.sm_Session.CurrentStage);
		}
	}

	// The retry costs 100 diamonds (99 is refused) and replays the direction in place for the new hero, offering no second retry.
	[Fact]
	public void RetryPaysDiamondsAndReplaysTheDirectionForTheNewHero()
	{
		using (GameServerFake server = Start())
		{
			HeroWorld.Data(201, 4);
			HeroWorld.Data(202, 4);
			NSession.sm_Session.SelectCardGuid = HeroWorld.Own(20, 201).CardGuid;
			// With 99 diamonds, one short of the 100 cost, the Yes opens an OK box and no
			// CardComposeRetry is sent.
			NUserInstance.sm_Instance.Diamond = 99;
			server.On("CardComposeRetry", req => new { after_diamond = 0, result_card_info = new { card_seq = 21, card_index = 202 } });

			NManagerBase.ChangeStage(NSceneStage.SceneStage_ComposeDirection);
			Frames.RunUntil(() => sm_Direction != null && sm_Direction.m_BtnRetry.activeSelf);
			NHeroComposeDirectionManager direction = sm_Direction;
			direction.OnClick_Retry();
			NYNMessageBox.sm_Instance.OnClick_Yes();
			Assert.NotNull(NOkMessageBox.sm_OkMessageBox);
			Assert.Null(server.Request("CardComposeRetry"));

			NUserInstance.sm_Instance.Diamond = 100;
			direction.OnClick_Retry();
			NYNMessageBox.sm_Instance.OnClick_Yes();
			Frames.RunUntil(() => NSession.sm_Session.SelectCardGuid == "21");

			// The retry sends the index of the current hero (201), and the reply's card 21
			// replaces card 20.
			Assert.Equal(201u, (uint)server.Request("CardComposeRetry")["cardIndex"]);
			Assert.Equal(0, (int)NUserInstance.sm_Instance.Diamond);
			Assert.Null(HeroWorld.Dic.FindCardInst(20UL));
			// The same manager instance stays in place: the cut scene replays without a scene
			// load.
			Assert.Same(direction, NHeroComposeDirectionManager.sm_Instance);
			Assert.True(direction.m_CutScene.IsPlaying);
			// Waiting twice the cut scene's length lets the replay finish; the retry button stays
			// hidden afterwards.
			float end = Time.time + 2 * direction.m_CutScene.Duration;
			Frames.RunUntil(() => Time.time > end);
			Assert.False(direction.m_BtnRetry.activeSelf);
		}
	}
}

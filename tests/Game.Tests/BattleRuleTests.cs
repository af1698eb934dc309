using UnityEngine;
using Xunit;

// A blow lands the way the engine plays it: the AI sets skill_Idx, the model's animator controller enters the
// skill's state (NMecanimSyncBehaviour plays the skill's cut scene, whose attack event applies the skill), and leaving
// the state sets skill_Idx back to 0 (NMecanimIntegerBehaviour).
public class BattleRuleTests
{
	/// <summary>Card 1 with the warrior model file (its controller and cut scenes under Assets/bundle/shape) and base skill 10001.</summary>
	static NRealTurnPlayer Fighter(int index, NTeamFlag team, int ad)
	{
		NRealTurnPlayer player = Arena.Unit(index, team, ad, 0);
		player.m_CineHandle = player.gameObject.AddComponent<NCinemaHandle>();
		player.m_CineHandle.m_Player = player;
		// The model child, as NPlayer.AppendModel puts it under the player.
		GameObject model = (GameObject)Object.Instantiate(Resources.Load("bundle/shape/card/hero1", typeof(GameObject)));
		model.transform.parent = player.transform;
		player.m_Ai.InitAi();
		return player;
	}

	static void Strike()
	{
		Arena.Start();
		Frames.PrefabFiles("bundle/shape/card/hero1.prefab");
		Arena.Table<NSkillData>("m_SkillDataMap")[10001] = new NSkillData { m_SkillIndex = 10001, m_Mecanim0 = 1, m_DamageType = NDamageType.Ad, m_ADFactor = 1f,
			m_SkillType = NSkillType.Base, m_TargetingType = NTargetingType.Melee, m_ApplyType = NApplyType.Enemy };
	}

	[Fact]
	public void TheSkillStateOfTheModelsControllerPlaysTheCutSceneWhoseAttackKills()
	{
		Strike();
		NRealTurnPlayer hero = Fighter(1, NTeamFlag.User, 5000), monster = Fighter(2, NTeamFlag.Enemy, 0);
		Assert.Single(hero.m_Ai.m_Animators);
		hero.m_Ai.m_TargetList.Add(monster);

		hero.m_Ai.AniState_Skill(1);
		Frames.RunUntil(() => monster.m_Ability.Hp == 0, 5);
		Assert.Equal(NPlayerState.Disable, monster.m_PlayerState);
		Assert.Equal(10001, hero.m_CineHandle.GetMainCutScene().SkillIndex);
		// The state ends after its length and skill_Idx goes back to 0, so the AI's next attack can start.
		Frames.RunUntil(() => hero.m_Ai.AniState_Integer("skill_Idx") == 0, 5);
		Assert.False(hero.m_Ai.IsSkillSync());
	}

	[Fact]
	public void AWeakHeroHitByTheMonstersSkillStateDies()
	{
		Strike();
		NRealTurnPlayer hero = Fighter(1, NTeamFlag.User, 0), monster = Fighter(2, NTeamFlag.Enemy, 5000);
		monster.m_Ai.m_TargetList.Add(hero);

		// A skill index the controller has no state for plays nothing.
		monster.m_Ai.AniState_Skill(7);
		float until = Time.time + 1.5f;
		Frames.RunUntil(() => Time.time >= until, 5);
		Assert.Equal(hero.m_Ability.GetTotalLifeMax(), hero.m_Ability.Hp);

		monster.m_Ai.AniState_Skill(1);
		Frames.RunUntil(() => hero.m_Ability.Hp == 0, 5);
		Assert.Equal(NPlayerState.Disable, hero.m_PlayerState);
	}

	[Fact]
	public void AUnitSpawnedForTheFightEntersWithFullHp()
	{
		Arena.Start();
		Frames.PrefabFiles("Prefabs/Game/NPlayerPreFab");
		Frames.Spawn<NConstants>().NPlayerPrefab = (GameObject)Resources.Load("Prefabs/Game/NPlayerPreFab", typeof(GameObject));
		Arena.Unit(2, NTeamFlag.Enemy, 10, 0);
		NEnemyManager enemies = Frames.Spawn<NRealTurnEnemyManager>();

		NPlayer monster = enemies.SpawnPlayer(new NCardInstance(NDataManager.sm_Instance.DATA_CARD_MAP[2]), false, false, NTeamFlag.Enemy, TroopType.Troop_Base, NTroopsNo.TroopsNo_1).m_Player;
		Assert.Equal(1000, monster.m_Ability.GetTotalLifeMax());
		Assert.Equal(1000, monster.m_Ability.Hp);
	}
}

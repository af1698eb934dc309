/*
 * Builds battle fighters and data-table rows by hand, then drives the game's own real-time battle
 * code through them, mostly without loading a scene. Arena.Start must run first in each test: it
 * resets the frame world and spawns the data manager and card troop inventory, and every Unit,
 * Buff and Skill call writes into that manager's private tables through reflection. The battle
 * tests check damage arithmetic, buff stacking and expiry, the turn queue, projectiles, kill
 * tallies and cooldowns. The loading and practice tests instead spawn the session, stage and
 * loading singletons and wait on registered scene and resource hooks.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The battle tests' world: data tables and fighters built the way the player prefab and the card manager build them.</summary>
static class Arena
{
	public static void Start()
	{
		// The frame world is reset first so that no singleton or table row from an earlier test
		// leaks into this one.
		Frames.Reset();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NCardTroopInven>();
	}

	/// <summary>A table of the data manager that has no public accessor, as its loader fills it.</summary>
	public static Dictionary<int, T> Table<T>(string field)
	{
		// Reads the private instance field by name from the live data manager singleton, so
		// Arena.Start must have spawned it; a misspelt field name makes GetField return null and
		// the call throw.
		return (Dictionary<int, T>)typeof(NDataManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NDataManager.sm_Instance);
	}

	/// <summary>A fighter with the player prefab's parts (player, ability, skills, ai), built from a card with these stats and active skills.</summary>
	public static NRealTurnPlayer Unit(int index, NTeamFlag team, int ad, int armor, NAttribute attribute = NAttribute.None, int active1 = 0, int active2 = 0)
	{
		// Each call overwrites the rows at this index, so a second Unit with the same index shares
		// the card data. Every fighter starts with 1000 HP, which is the base of the HP numbers
		// asserted below.
		Table<NAbilityData>("m_AbilityDataMap")[index] = new NAbilityData { m_AbilityIndex = index, m_InitAD = ad, m_InitArmor = armor, m_InitHP = 1000 };
		Table<NCardFactorData>("m_CardFactorDataMap")[index] = new NCardFactorData { m_FactorIndex = index };
		// Both ability amps are 1, so the AD and armor given here pass through unscaled.
		NCardData data = new NCardData { m_CardIndex = index, m_AbilityDataId = index, m_CardFactorId = index, m_AbilityAmp = 1f, m_AbilityAmpMon = 1f, m_Attribute = attribute, m_JobType = NJobType.Warrior, m_ActiveSkillDataId0 = active1, m_ActiveSkillDataId1 = active2 };
		NDataManager.sm_Instance.DATA_CARD_MAP[index] = data;

		GameObject obj = new GameObject("Unit" + index);
		// Each part gets a back-reference to the player, as the prefab wires them; the ability,
		// skill inventory and ai all need it before the build below.
		NRealTurnPlayer player = obj.AddComponent<NRealTurnPlayer>();
		player.m_Ability = obj.AddComponent<NRealTurnAbility>();
		player.m_Ability.m_Player = player;
		player.m_SkillInven = obj.AddComponent<NRealTurnSkillInven>();
		player.m_SkillInven.m_Player = player;
		player.m_Ai = obj.AddComponent<NRealTurnAi>();
		player.m_Ai.m_Player = player;
		// The team is set before the build, and the attribute is set again after it.
		player.SetTeamFlag(team);
		player.BuildPlayerNoModel(new NCardInstance(data));
		player.Attribute = attribute;
		// HP is filled to the total maximum only after the build has applied the card's stats.
		player.m_Ability.Hp = player.m_Ability.GetTotalLifeMax();
		return player;
	}

	/// <summary>
	/// Registers a buff type and its data under the same index, always as a duration buff; overlap
	/// 0 means no stacking, and the time defaults to 10 seconds.
	/// </summary>
	public static NBuffData Buff(int index, NBuffType type, float value, int overlap = 0, float time = 10f)
	{
		Table<NBuffTypeData>("m_BuffTypeDataMap")[index] = new NBuffTypeData { m_BuffTypeIndex = index, m_BuffType = type, m_BuffOverlapCount = overlap, m_BuffUse = NBuffUse.Duration };
		NBuffData buff = new NBuffData { m_BuffIndex = index, m_BuffTypeDataId = index, m_BuffValue = value, m_BuffTime = time };
		Table<NBuffData>("m_BuffDataMap")[index] = buff;
		return buff;
	}

	/// <summary>
	/// The skill is not put into the skill table; it is a melee, used skill whose target buff index
	/// is 0 unless one is given.
	/// </summary>
	public static NSkillInstance Skill(NDamageType type, int damage, float adFactor, int tarBuff = 0)
	{
		NSkillData data = new NSkillData { m_DamageType = type, m_Damage = damage, m_ADFactor = adFactor, m_SkillType = NSkillType.Use, m_TargetingType = NTargetingType.Melee, m_TarBuffDataId = tarBuff };
		return new NSkillInstance(data);
	}
}

// The real-time battle. Damage and buffs go through the game's own player, ability and buff code.
public class BattleTests
{
	[Fact]
	public void AHitIsCutByArmorLandsOnHpAndItsDebuffCountsFromTheNextHit()
	{
		Arena.Start();
		NRealTurnPlayer attacker = Arena.Unit(1, NTeamFlag.User, 100, 0);
		NRealTurnPlayer target = Arena.Unit(2, NTeamFlag.Enemy, 0, 100);
		// A debuff that removes armor, with its value given as 100.
		Arena.Buff(500, NBuffType.ArmorResistRemove, 100f);
		// 50 skill damage + 100 AD * 1.0 = 150 before armor.
		NSkillInstance strike = Arena.Skill(NDamageType.Ad, 50, 1f, 500);

		// The debuff lands with this hit, but the hit itself is still cut by the armor of 100.
		Assert.True(attacker.ApplySkill(target, strike, Vector3.zero));
		// Armor 100 keeps 200/300 of it.
		Assert.Equal(900, target.m_Ability.Hp);
		// After the first hit the debuff is present and the target's total armor reads 0.
		Assert.NotNull(target.m_Ability.FindBuffInst(NBuffType.ArmorResistRemove));
		Assert.Equal(0, target.m_Ability.GetTotalArmorMax());

		attacker.ApplySkill(target, strike, Vector3.zero);
		// With armor now 0 the full 150 lands: 900 - 150 = 750.
		Assert.Equal(750, target.m_Ability.Hp);

		// A lethal hit leaves 0 HP and takes the player out of the fight.
		target.TakeDamage(NVitalDealType.AdDamage, 5000, 0, attacker, strike);
		// HP is clamped at 0 rather than going negative.
		Assert.Equal(0, target.m_Ability.Hp);
		Assert.Equal(NPlayerState.Disable, target.m_PlayerState);
		Assert.False(target.m_Ability.IsAlive());
	}

	[Fact]
	public void AttributeAffinityScalesDamageAndStaticDamageIgnoresArmor()
	{
		Arena.Start();
		NRealTurnPlayer fire = Arena.Unit(1, NTeamFlag.User, 100, 0, NAttribute.Fire);
		NRealTurnPlayer earth = Arena.Unit(2, NTeamFlag.Enemy, 0, 100, NAttribute.Earth);
		NRealTurnPlayer water = Arena.Unit(3, NTeamFlag.Enemy, 0, 100, NAttribute.Water);
		// A static skill: 50 + 100 AD = 150 before the target's 100 armor, which does not cut it.
		NSkillInstance blast = Arena.Skill(NDamageType.Static, 50, 1f);
		int ad, ap;
		NVitalDealType deal;

		fire.GetTotalSkillDamage(blast, earth, out ad, out ap, out deal);
		// Fire against earth gives 180, which is 150 raised by a fifth.
		Assert.Equal(180, ad + ap);
		fire.GetTotalSkillDamage(blast, water, out ad, out ap, out deal);
		// Fire against water gives 120, 150 cut by a fifth; static damage is still dealt as AD
		// damage.
		Assert.Equal(120, ad + ap);
		Assert.Equal(NVitalDealType.AdDamage, deal);
	}

	[Fact]
	public void StackingBuffsCountUpToTheirLimitAndAddPerStack()
	{
		Arena.Start();
		NRealTurnPlayer unit = Arena.Unit(1, NTeamFlag.User, 0, 100);
		// Each stack adds 10 armor, with a stack limit of 3.
		NBuffData guard = Arena.Buff(600, NBuffType.AccumArmorUp, 10f, 3);

		// Four adds, one more than the limit, to check that the extra add is absorbed by the
		// existing instance.
		for (int i = 0; i < 4; i++)
			unit.m_Ability.AddBuffInstance(unit, unit, guard, null);

		// One instance, its count held below the limit of 3: three stacks of 10 armor.
		Assert.Single(unit.m_Ability.BuffInstList);
		Assert.Equal(2, unit.m_Ability.BuffInstList[0].OverlapCount);
		// 100 base armor + 3 stacks × 10 = 130.
		Assert.Equal(130, unit.m_Ability.GetTotalArmorMax());

		// Clearing by type removes the stacks together with their bonus.
		unit.m_Ability.ClearBuffInst(NBuffType.AccumArmorUp);
		Assert.Equal(100, unit.m_Ability.GetTotalArmorMax());
	}

	[Fact]
	public void ATimedBuffWearsOffWithItsBonus()
	{
		Arena.Start();
		NRealTurnPlayer unit = Arena.Unit(1, NTeamFlag.User, 0, 100);
		// Adds 50 armor for only 0.1 seconds.
		NBuffData shield = Arena.Buff(601, NBuffType.ArmorResistAdd, 50f, 0, 0.1f);

		unit.m_Ability.AddBuffInstance(unit, unit, shield, null);
		// 100 base + 50 while the buff lasts.
		Assert.Equal(150, unit.m_Ability.GetTotalArmorMax());
		// Runs frames until the ability's buff list is empty, so the expiry happens in the
		// ability's own update.
		Frames.RunUntil(() => unit.m_Ability.BuffInstList.Count == 0);
		Assert.Equal(100, unit.m_Ability.GetTotalArmorMax());
	}

	[Fact]
	public void TurnQueueTakesEachActionOnceAndHoldsWhatIsQueuedBehindAnUltimate()
	{
		Arena.Start();
		NRealTurnGameManager game = Frames.Spawn<NRealTurnGameManager>();
		NRealTurnPlayer hero = Arena.Unit(1, NTeamFlag.User, 100, 0);
		// The ultimate is known by its index: the boss card's ultimate id points at row 900 of the
		// skill table.
		NSkillData ultimate = new NSkillData { m_SkillIndex = 900 };
		Arena.Table<NSkillData>("m_SkillDataMap")[900] = ultimate;
		NRealTurnPlayer boss = Arena.Unit(2, NTeamFlag.Enemy, 100, 0);
		boss.CardInst.CardData.m_UltimateSkillDataId = 900;
		// Two distinct skill objects, so that the hero's slash and kick are different actions.
		NSkillData slash = new NSkillData(), kick = new NSkillData();
		// The queue is private, so it is read through reflection as a plain list to count its
		// entries.
		var queue = (System.Collections.IList)typeof(NRealTurnGameManager).GetField("m_QueuePlayerList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

		// The same player with the same skill is queued twice; only one entry remains, giving 3
		// entries from the 4 adds.
		game.AddTurnQueue(hero, slash);
		game.AddTurnQueue(hero, slash);
		game.AddTurnQueue(boss, ultimate);
		game.AddTurnQueue(hero, kick);
		Assert.Equal(3, queue.Count);

		// The first pass leaves one entry waiting; the second pass empties the queue.
		game.ProcQueue();
		Assert.Single(queue);
		game.ProcQueue();
		Assert.False(game.ExistTurnQueue());
	}

	// A shot aimed at a spot (ProjectileSpot targeting, as the ultimate Arrow Storm) flies to the spot and ends there.
	[Fact]
	public void ASpotAimedShotFliesToItsSpotAndEndsThere()
	{
		Arena.Start();
		NRealTurnPlayer archer = Arena.Unit(1, NTeamFlag.User, 100, 0);
		NRealTurnPlayer foe = Arena.Unit(2, NTeamFlag.Enemy, 100, 0);
		// The foe stands on the spot, 6 units ahead of the archer at the origin.
		Vector3 spot = new Vector3(0f, 0f, 6f);
		foe.transform.position = spot;
		NSkillInstance storm = Arena.Skill(NDamageType.Ad, 100, 1f);
		storm.m_SkillData.m_TargetingType = NTargetingType.ProjectileSpot;
		NProjectile shot = Frames.Spawn<NProjectile>();
		// Chasing on, with start, minimum and maximum speeds all 10; 6 units take 0.6 seconds,
		// well inside the 10-second lifetime.
		shot.m_Chase = true;
		shot.m_StartSpeed = shot.m_SpeedMin = shot.m_SpeedMax = 10f;
		shot.m_LifeTime = 10f;
		// The final argument is the aim spot, which the ProjectileSpot targeting of the skill
		// uses.
		shot.InitProjectile(archer, foe, storm, false, 0f, spot);

		Vector3 last = shot.transform.position;
		// Records the last position each frame until the shot is destroyed; Unity's equality
		// treats a destroyed object as null. The wait is bounded by 5.
		Frames.RunUntil(() => { if (shot == null) return true; last = shot.transform.position; return false; }, 5);
		Assert.True((last - spot).magnitude < 0.5f, "the shot ended at " + last);
	}

	// Each enemy killed counts for its team; an invade's progress is 30 per wave cleared and 2 per kill.
	[Fact]
	public void KillsAndDamageAreTalliedAndGiveTheInvadeProgress()
	{
		Arena.Start();
		NRealTurnGameManager game = Frames.Spawn<NRealTurnGameManager>();
		NRealTurnDeckManager deck = Frames.Spawn<NRealTurnDeckManager>();
		NRealTurnEnemyManager enemies = Frames.Spawn<NRealTurnEnemyManager>();
		// The hero joins the deck's list and both enemies join the enemy manager's list, so the
		// damage and kill tallies have state entries to update.
		NRealTurnPlayer hero = Arena.Unit(1, NTeamFlag.User, 100, 0);
		NRealTurnPlayer imp = Arena.Unit(2, NTeamFlag.Enemy, 0, 0);
		NRealTurnPlayer ogre = Arena.Unit(3, NTeamFlag.Enemy, 0, 0);
		deck.m_PlayerList.Add(new NPlayerStateInfo { m_Player = hero });
		enemies.m_PlayerList.Add(new NPlayerStateInfo { m_Player = imp });
		enemies.m_PlayerList.Add(new NPlayerStateInfo { m_Player = ogre });
		// Wave index 1 is the one wave counted as cleared in the invade progress below.
		enemies.m_WaveIndex = 1;
		// 1000 damage with an AD factor of 0 equals the imp's full 1000 HP.
		NSkillInstance smash = Arena.Skill(NDamageType.Ad, 1000, 0f);

		// Skills land only once the battle has begun.
		Assert.False(hero.ApplySkill(imp, smash, Vector3.zero));
		game.m_GameState = NGameState.NGameState_BattleBegin;
		hero.ApplySkill(imp, smash, Vector3.zero);
		// 300 damage leaves the ogre alive at 700 HP.
		hero.ApplySkill(ogre, Arena.Skill(NDamageType.Ad, 300, 0f), Vector3.zero);

		// One kill, and damage 1000 + 300 = 1300.
		Assert.Equal(1, enemies.DeckTotalKill);
		Assert.Equal(1300, enemies.DeckTotalDamage);
		Assert.True(enemies.FindPlayerStateInfoByPlayer(imp).m_Death);
		Assert.False(enemies.FindPlayerStateInfoByPlayer(ogre).m_Death);
		// 30 for one wave + 2 for one kill = 32; with true the result is 100.
		Assert.Equal(32, NInvadeInven.GetInvadeProgress(false));
		Assert.Equal(100, NInvadeInven.GetInvadeProgress(true));
	}

	// The same monster card, a normal foe in the first wave and the boss of the second, counts both kills.
	[Fact]
	public void AKillOfACardKilledBeforeInAnotherClassAddsToTheKillCount()
	{
		Arena.Start();
		NSession session = Frames.Spawn<NSession>();
		NRealTurnGameManager game = Frames.Spawn<NRealTurnGameManager>();
		NRealTurnEnemyManager enemies = Frames.Spawn<NRealTurnEnemyManager>();
		NRealTurnPlayer hero = Arena.Unit(1, NTeamFlag.User, 100, 0);
		// Both enemies are built from card 2, so the card index alone cannot tell the two kills
		// apart.
		NRealTurnPlayer imp = Arena.Unit(2, NTeamFlag.Enemy, 0, 0), impBoss = Arena.Unit(2, NTeamFlag.Enemy, 0, 0);
		enemies.m_PlayerList.Add(new NPlayerStateInfo { m_Player = imp });
		enemies.m_PlayerList.Add(new NPlayerStateInfo { m_Player = impBoss });
		Arena.Table<NTroopData>("m_TroopDataMap")[10] = new NTroopData { m_TroopIndex = 10, m_CardListId0 = 2 };
		// Troop 20 carries the same card in the boss class, while troop 10 uses the default class.
		Arena.Table<NTroopData>("m_TroopDataMap")[20] = new NTroopData { m_TroopIndex = 20, m_CardListId0 = 2, m_ClassListId0 = (int)NMonsterManager.MONSTER_TYPE.Boss };
		// Wave 0 draws troop 10 and wave 1 troop 20, so the class of a kill depends on the enemy
		// manager's wave index at that moment.
		session.SetRandTroop(0, 10);
		session.SetRandTroop(1, 20);
		game.m_GameState = NGameState.NGameState_BattleBegin;
		NSkillInstance smash = Arena.Skill(NDamageType.Ad, 5000, 0f);

		hero.ApplySkill(imp, smash, Vector3.zero);
		// The wave index is advanced between the kills, so the second kill is counted under the
		// boss class.
		enemies.m_WaveIndex = 1;
		hero.ApplySkill(impBoss, smash, Vector3.zero);

		// Both kills count, even though the card was already killed once.
		Assert.Equal(2, game.GetKillCount());
	}

	// A bleed laid with no skill (as buffs often are) ticks on a holder guarded against critical hits.
	[Fact]
	public void ABleedWithNoSkillHurtsAHolderWithCriticalBlock()
	{
		Arena.Start();
		NRealTurnPlayer caster = Arena.Unit(1, NTeamFlag.User, 100, 0);
		NRealTurnPlayer holder = Arena.Unit(2, NTeamFlag.Enemy, 0, 0);
		// The holder carries a critical block of 50 before the bleed is laid.
		holder.m_Ability.AddBuffInstance(holder, holder, Arena.Buff(610, NBuffType.IA_BlockCritical, 50f), null);
		NBuffData bleed = Arena.Buff(611, NBuffType.IH_DeepBleed, 0f);
		// A buff value of 0 with a percent of 100.
		bleed.m_BuffPersent = 100;
		// The bleed is laid by the caster with no skill; the final true is passed to the extended
		// overload.
		holder.m_Ability.AddBuffInstance(caster, holder, bleed, null, null, default(Vector3), true);

		holder.transform.position = new Vector3(0f, 0f, 2f);
		// Waits for the first tick, with the wait bounded by 2; the tick takes 100 of the 1000 HP.
		Frames.RunUntil(() => holder.m_Ability.Hp < 1000, 2);
		Assert.Equal(900, holder.m_Ability.Hp);
	}

	// A hero with the rune gate, hit by a skill, jumps to the foe nearest the enemy spot.
	[Fact]
	public void AHeroWithTheRuneGateHitByASkillJumpsBesideAFoe()
	{
		Arena.Start();
		Frames.Spawn<NRealTurnGameManager>();
		NRealTurnDeckManager deck = Frames.Spawn<NRealTurnDeckManager>();
		NRealTurnEnemyManager enemies = Frames.Spawn<NRealTurnEnemyManager>();
		NRealTurnPlayer hero = Arena.Unit(1, NTeamFlag.User, 0, 0), ally = Arena.Unit(2, NTeamFlag.User, 0, 0);
		NRealTurnPlayer foe = Arena.Unit(3, NTeamFlag.Enemy, 100, 0);
		// The prefab's navigation part, which moves the unit.
		hero.m_Ai.m_Navi = hero.gameObject.AddComponent<NNaviBase>();
		hero.m_Ai.m_Navi.m_NavMeshAgent = hero.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
		// The hero is at z 5, the ally at x 1, and the only foe at z 20.
		hero.transform.position = new Vector3(0f, 0f, 5f);
		ally.transform.position = new Vector3(1f, 0f, 0f);
		foe.transform.position = new Vector3(0f, 0f, 20f);
		deck.m_PlayerList.Add(new NPlayerStateInfo { m_Player = hero });
		deck.m_PlayerList.Add(new NPlayerStateInfo { m_Player = ally });
		enemies.m_PlayerList.Add(new NPlayerStateInfo { m_Player = foe });
		// The rune gate buff carries a value of 0.
		hero.m_Ability.AddBuffInstance(hero, hero, Arena.Buff(620, NBuffType.RuneGate, 0f), null);

		// 100 AP damage from the foe's AP skill triggers the gate.
		hero.TakeDamage(NVitalDealType.ApDamage, 0, 100, foe, Arena.Skill(NDamageType.Ap, 100, 0f));
		// The hero ends at z 21, one unit past the foe at z 20.
		Assert.Equal(new Vector3(0f, 0f, 21f), hero.transform.position);
	}

	// A counter attack laid by a magic skill strikes back with its share of the hit taken.
	[Fact]
	public void ACounterAttackFromAMagicSkillStrikesBackWithItsBonus()
	{
		Arena.Start();
		NRealTurnPlayer holder = Arena.Unit(1, NTeamFlag.User, 0, 0), foe = Arena.Unit(2, NTeamFlag.Enemy, 0, 0);
		NBuffData counter = Arena.Buff(630, NBuffType.CounterAttack, 50f);
		// Condition 100 with a value of 50.
		counter.m_BuffCondition = 100;
		// The counter is laid together with an AP skill, which makes it a magic skill's counter.
		holder.m_Ability.AddBuffInstance(holder, holder, counter, Arena.Skill(NDamageType.Ap, 0, 0f));

		holder.TakeDamage(NVitalDealType.AdDamage, 200, 0, foe, Arena.Skill(NDamageType.Ad, 200, 0f));
		// The holder takes the full 200: 1000 - 200 = 800.
		Assert.Equal(800, holder.m_Ability.Hp);
		// The foe loses 100, which is 50 percent of the 200 taken: 1000 - 100 = 900.
		Assert.Equal(900, foe.m_Ability.Hp);
	}

	[Fact]
	public void ACastSkillCoolsDownOverTimeAndDeathResetsCooldowns()
	{
		Arena.Start();
		// One skill that cools for 10 seconds and one for 0.05, both in the skill table so the
		// inventory can find them.
		NSkillData slow = new NSkillData { m_SkillIndex = 700, m_CoolTime = 10f }, quick = new NSkillData { m_SkillIndex = 701, m_CoolTime = 0.05f };
		Arena.Table<NSkillData>("m_SkillDataMap")[700] = slow;
		Arena.Table<NSkillData>("m_SkillDataMap")[701] = quick;
		// The two indexes are the unit's active skill ids, which puts both skills into the skill
		// inventory.
		NRealTurnPlayer unit = Arena.Unit(1, NTeamFlag.User, 100, 0, NAttribute.None, 700, 701);

		unit.m_SkillInven.OnSkill(slow);
		unit.m_SkillInven.OnSkill(quick);
		// Right after the cast, the slow skill reports its full 10-second cool time.
		Assert.True(unit.m_SkillInven.IsSkillCool(slow));
		Assert.Equal(10f, unit.m_SkillInven.GetSkillCoolTime(slow));
		// The quick skill cools off after a few frames, while the slow one is still cooling.
		Frames.RunUntil(() => !unit.m_SkillInven.IsSkillCool(quick));
		Assert.True(unit.m_SkillInven.IsSkillCool(slow));

		// Disabling the player clears the remaining cooldown.
		unit.SetPlayerState(NPlayerState.Disable);
		Assert.False(unit.m_SkillInven.IsSkillCool(slow));
	}
}

// The loading scene before a battle registers the mode's assets, then opens the stage's map.
public class BattleLoadingTests
{
	[Fact]
	public void ChallengeLoadingPreloadsItsPanelsAndOpensTheStageMap()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		AssetLoader loader = Frames.Spawn<AssetLoader>();
		// Marks the asset packages as fully available for the loading scene.
		loader.m_TotalPackage = true;
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NChallengeInven>();
		NStageInstance stage = Frames.Spawn<NStageInstance>();
		// String row 31 holds the scene path that the stage's scene path id points at.
		Arena.Table<string>("m_StringDataMap")[31] = "bundle/scene/map/sceneArena01.unity";
		stage.TryGameData.TryStageData = new NStageData { m_StageIndex = 5000, m_GameMode = NGameMode.Challenge, m_StageScenePath0 = 31 };
		bool built = false, introLoaded = false;
		// The hooks flip flags when the stage scene is built and when the challenge intro panel is
		// loaded; the loading manager must do both before the wait ends.
		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneArena01", () => { built = true; });
		Resources.Register("bundle/gui/challenge/NPanelChallengeIntroGuiPreFab", () => { introLoaded = true; return new GameObject("Intro"); });

		NLoadingManager loading = Frames.Spawn<NLoadingManager>();
		Frames.RunUntil(() => built && introLoaded);

		// The session moves to the game stage, and the bundle tag holds the scene's file name
		// without its folder or extension.
		Assert.Equal(NSceneStage.SceneStage_Game, session.ToSceneStage);
		Assert.Contains("sceneArena01", loading.m_LoadBundleTag);
	}
}

// Practice ("game view") from a book entry starts the local practice stage.
public class PracticeTests
{
	[Fact]
	public void GameViewStartsThePracticeStageOnlyWhenItExists()
	{
		Frames.Reset();
		NSession session = Frames.Spawn<NSession>();
		DialogShell.Open();
		Frames.Spawn<NDataManager>();
		NStageInstance stage = Frames.Spawn<NStageInstance>();
		bool built = false;
		UnityEngine.SceneManagement.SceneManager.RegisterScene("sceneGameViewLoading", () => { built = true; });
		// The session starts on the hero stage, so a refused start can be seen by the stage
		// staying put.
		session.ToSceneStage = NSceneStage.SceneStage_Hero;

		// Without the practice stage in the table the player is told and stays put.
		stage.SendStartGameView();
		Assert.NotNull(NOkMessageBox.sm_OkMessageBox);
		Assert.Equal(NSceneStage.SceneStage_Hero, session.ToSceneStage);

		// Adding row 4999 lets the second start load the practice scene and enter the game try
		// state.
		NDataManager.sm_Instance.DATA_STAGE_MAP[4999] = new NStageData { m_StageIndex = 4999 };
		stage.SendStartGameView();
		Frames.RunUntil(() => built);
		Assert.Equal(4999, (int)stage.TryGameData.TryStageData.m_StageIndex);
		Assert.Equal(NTryGameData.NTryGameState.TryGameState_Game, stage.TryGameData.m_TryGameState);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the two sides of a battle (NDeckManager, NEnemyManager): the players of one team with
/// their state, the spawn spots of the waves and the formation positions around them, the wave
/// counters, traps, vital gauges and damage totals, and the team-wide commands the game manager
/// gives (stop, hide, clear buffs...). The static part computes battle power and the team buffs
/// (formation, leader, account and guild skills) a player gets when its ability is built.
/// </summary>
public class NCardManager : MonoBehaviour
{
	// One spot per wave; the team stands in formation around the spot of its wave.
	public GameObject[] m_SpawnSpotList = null;
	// Distance between two players of a line, and between the front and back lines.
	public float m_SpotX_PosSpan = 2.0f;
	public float m_SpotZ_PosSpan = 2.0f;
	// Time slows down when the last wave is cleared.
	public bool m_ClearSlow = true;

	[HideInInspector] public List<NPlayerStateInfo> m_PlayerList = new List<NPlayerStateInfo>();
	[HideInInspector] public int m_WaveIndex = 0;
	// What is left of the wave's purpose (kills, survival seconds or sub-waves).
	[HideInInspector] public int m_PurposeValue = 0;

	protected List<NPlayerStateInfo> m_TrapList = new List<NPlayerStateInfo>();
	protected float m_ProcTime = 0.0f;
	protected bool m_ProcEnable = false;
	protected bool m_SpawnPending = false;
	protected bool m_DeckEmotion = false;

	// Layout of the next spawn, set by PrepareSpawnList.
	protected int m_PrepareWaveIndex = 0;
	protected bool m_PrepareXNeg = false;
	protected TroopType m_PrepareTroopType = TroopType.Troop_Base;
	protected NFormationType m_PrepareFormationType = NFormationType.FormationType_32;

	protected int m_DeckTotalDamage = 0;
	protected int m_DeckTotalKill = 0;
	protected int m_WaveTotalDamage = 0;

	static ulong sm_EquipItemSeq = 0;

	public bool ProcEnable { get { return m_ProcEnable; } }
	public int DeckTotalDamage { get { return m_DeckTotalDamage; } }
	public int DeckTotalKill { get { return m_DeckTotalKill; } }
	public int WaveTotalDamage { get { return m_WaveTotalDamage; } }

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	#region Waves
	/// <summary> A new game: first wave, no damage or kills yet; the wave counts as pending until its spawner has placed it. </summary>
	public void Init()
	{
		m_WaveIndex = 0;
		m_ProcTime = 0.0f;
		m_ProcEnable = false;
		m_SpawnPending = true;
		m_DeckTotalDamage = 0;
		m_DeckTotalKill = 0;
		m_WaveTotalDamage = 0;
	}

	/// <summary> The battle of the current wave begins: its purpose value is loaded and the wave is watched. </summary>
	public void InitWave()
	{
		m_ProcTime = 0.0f;
		m_WaveTotalDamage = 0;
		m_PurposeValue = 0;

		NStageData stageData = null;
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
			stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if (stageData != null && stageData.m_SpawnWaveTroopList != null && m_WaveIndex < stageData.m_SpawnWaveTroopList.Count
			&& stageData.m_SpawnWaveTroopList[m_WaveIndex] != null)
		{
			m_PurposeValue = stageData.m_SpawnWaveTroopList[m_WaveIndex].m_PurposeValue;
		}

		m_ProcEnable = true;
	}

	/// <summary> Called once the team is wiped out or the wave's purpose is met. </summary>
	protected virtual void PrepairNextWave()
	{
	}

	/// <summary> Ends the wave now (time limits), as if its end had been reached. </summary>
	public void ForcePrepairNextWave()
	{
		m_ProcEnable = false;
		PrepairNextWave();
	}

	protected virtual void OnSpawnDeck()
	{
	}
	#endregion

	#region Spots and positions
	protected GameObject GetSpot(int waveIdx)
	{
		if (m_SpawnSpotList == null || m_SpawnSpotList.Length == 0)
			return null;
		return m_SpawnSpotList[Mathf.Clamp(waveIdx, 0, m_SpawnSpotList.Length - 1)];
	}

	/// <summary> Spot of a wave; an index past the list takes the nearest spot. </summary>
	public Vector3 GetSpotPos(int waveIdx)
	{
		GameObject spot = GetSpot(waveIdx);
		return spot != null ? spot.transform.position : Vector3.zero;
	}

	public Quaternion GetSpotRot(int waveIdx)
	{
		GameObject spot = GetSpot(waveIdx);
		return spot != null ? spot.transform.rotation : Quaternion.identity;
	}

	/// <summary> Number of players in the front line of a formation (FormationType_32: 3 in front, 2 behind). </summary>
	protected static int FrontLineCount(NFormationType formationType)
	{
		switch (formationType)
		{
			case NFormationType.FormationType_23: return 2;
			case NFormationType.FormationType_41: return 4;
			case NFormationType.FormationType_14: return 1;
			default: return 3;
		}
	}

	/// <summary> Whether a deck slot (1-5) stands in the front line of the formation. </summary>
	public static bool IsFrontLine(NFormationType formationType, byte deckSlotPos)
	{
		return deckSlotPos >= 1 && deckSlotPos <= FrontLineCount(formationType);
	}

	/// <summary>
	/// Place of a deck slot around a spot: the front line on the spot, the back line one
	/// m_SpotZ_PosSpan behind it, each line centred across the spot m_SpotX_PosSpan apart.
	/// xNeg mirrors the line order, for the side facing the other way.
	/// </summary>
	public Vector3 GetBattlePositionFromSpot(Vector3 spotPos, Quaternion spotRot, byte deckSlotPos, TroopType troopType, NFormationType formationType, bool xNeg)
	{
		int slot = Mathf.Clamp(deckSlotPos, 1, 5);
		int front = FrontLineCount(formationType);
		bool isFront = slot <= front;
		int count = isFront ? front : 5 - front;
		int index = isFront ? slot - 1 : slot - front - 1;

		float across = (index - (count - 1) * 0.5f) * m_SpotX_PosSpan;
		if (xNeg)
			across = -across;
		float back = isFront ? 0.0f : m_SpotZ_PosSpan;

		return spotPos + spotRot * new Vector3(across, 0.0f, -back);
	}

	/// <summary> Where a deck slot of this team stands in a wave. </summary>
	public virtual Vector3 GetBattlePosition(int waveIdx, byte deckSlotPos)
	{
		return GetBattlePositionFromSpot(GetSpotPos(waveIdx), GetSpotRot(waveIdx), deckSlotPos, m_PrepareTroopType, m_PrepareFormationType, m_PrepareXNeg);
	}

	/// <summary> Sends the living players of the team to their places at the spot of a wave. </summary>
	public void DeckPlayerMoveToBattleSpot(NTeamFlag teamFlag, int waveIdx, bool attackMove = true)
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (!IsLive(info) || info.m_Player.GetTeamFlag() != teamFlag || info.m_Player.m_Ai == null)
				continue;
			Vector3 pos = GetBattlePosition(waveIdx, (byte)info.m_DeckSlot);
			if (attackMove)
				info.m_Player.m_Ai.SetAiState_AttackMove(pos);
			else
				info.m_Player.m_Ai.SetAiState_Move(pos);
		}
	}

	public virtual void SetBattleTargetPosition()
	{
	}

	/// <summary> True once no living player is still walking to its place. </summary>
	public bool IsReadyToBattle()
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (IsLive(info) && info.m_Player.m_Ai != null && info.m_Player.m_Ai.IsNavActive())
				return false;
		}
		return true;
	}
	#endregion

	#region Spawning
	/// <summary> Sets the wave spot, side and formation the next spawned players are placed by. </summary>
	public void PrepareSpawnList(int waveIdx, bool xNeg, TroopType troopType, NFormationType formationType)
	{
		m_PrepareWaveIndex = waveIdx;
		m_PrepareXNeg = xNeg;
		m_PrepareTroopType = troopType;
		m_PrepareFormationType = formationType == NFormationType.FormationType_None ? NFormationType.FormationType_32 : formationType;
	}

	/// <summary>
	/// Creates the player of a card at its formation place of the prepared wave, facing the
	/// other side, and adds it to the team. spawnEff fades the model in; destroyOnDeath makes
	/// the body vanish when it dies (monsters).
	/// </summary>
	public NPlayerStateInfo SpawnPlayer(NCardInstance cardInst, bool spawnEff, bool destroyOnDeath, NTeamFlag teamFlag, TroopType troopType, NTroopsNo troopsNo)
	{
		if (cardInst == null || cardInst.CardData == null)
			return null;

		byte slot = cardInst.GetDeckSlotPos(troopType, troopsNo);
		if (slot == 0)
			slot = (byte)Mathf.Clamp(m_PlayerList.Count + 1, 1, 5);

		// The prepared spot itself (a deck's camp), not the wave's battle place GetBattlePosition gives.
		Vector3 pos = GetBattlePositionFromSpot(GetSpotPos(m_PrepareWaveIndex), GetSpotRot(m_PrepareWaveIndex), slot, m_PrepareTroopType, m_PrepareFormationType, m_PrepareXNeg);
		Quaternion rot = GetSpotRot(m_PrepareWaveIndex);
		if (m_PrepareXNeg)
			rot = rot * Quaternion.Euler(0.0f, 180.0f, 0.0f);

		NPlayerStateInfo info = CreatePlayerInfo(cardInst, teamFlag, pos, rot);
		if (info == null)
			return null;

		info.m_DeckSlot = slot;
		info.m_Player.m_DestroyOnDeath = destroyOnDeath;
		if (spawnEff)
			info.m_Player.SetFadeModel(false, 0.5f);

		m_PlayerList.Add(info);
		return info;
	}

	/// <summary> Creates a trap at a place; traps are kept apart from the team. </summary>
	public NPlayerStateInfo SpawnTrap(NCardInstance cardInst, NTeamFlag teamFlag, Vector3 pos, Quaternion rot)
	{
		NPlayerStateInfo info = CreatePlayerInfo(cardInst, teamFlag, pos, rot);
		if (info != null)
			m_TrapList.Add(info);
		return info;
	}

	protected NPlayerStateInfo CreatePlayerInfo(NCardInstance cardInst, NTeamFlag teamFlag, Vector3 pos, Quaternion rot)
	{
		GameObject playerObj = NCardData.CreatePlayer();
		if (playerObj == null)
			return null;
		NPlayer player = playerObj.GetComponent<NPlayer>();
		if (player == null)
		{
			Destroy(playerObj);
			return null;
		}

		playerObj.transform.position = pos;
		playerObj.transform.rotation = rot;
		player.SetTeamFlag(teamFlag);
		player.BuildPlayer(cardInst, m_PrepareXNeg);
		if (player.m_Ability != null)
			player.m_Ability.Hp = player.m_Ability.GetTotalLifeMax(null);

		NPlayerStateInfo info = new NPlayerStateInfo();
		info.m_Player = player;
		return info;
	}

	public void ClearPlayerList()
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_VitalGauge != null)
				Destroy(info.m_VitalGauge.gameObject);
			if (info.m_Player != null)
				Destroy(info.m_Player.gameObject);
		}
		m_PlayerList.Clear();
	}

	public void ClearTrapList()
	{
		foreach (NPlayerStateInfo info in m_TrapList)
		{
			if (info.m_Player != null)
				Destroy(info.m_Player.gameObject);
		}
		m_TrapList.Clear();
	}

	/// <summary> Gives a card the items its troop table row equips it with. </summary>
	public static void EquipPlayer(NTroopData troopData, NCardInstance cardInst)
	{
		if (troopData == null || cardInst == null || cardInst.CardData == null)
			return;
		NTroopData.NEquip equip = troopData.GetEquip(cardInst.CardData.m_CardIndex);
		if (equip == null)
			return;

		foreach (int itemIndex in equip.m_ItemList)
		{
			if (itemIndex <= 0)
				continue;
			NItemInfo item = new NItemInfo();
			item.card_seq = cardInst.Card_Seq;
			item.item_seq = ++sm_EquipItemSeq;
			item.item_index = (uint)itemIndex;
			item.item_count = 1u;
			cardInst.EquipItem(item);
		}
	}

	/// <summary> Equips the spawned players from their troop row and rebuilds their abilities. </summary>
	public void EquipPlayerList(NTroopData troopData)
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player == null || info.m_Player.CardInst == null)
				continue;
			EquipPlayer(troopData, info.m_Player.CardInst);
			info.m_Player.BuildPlayerAbility();
		}
	}

	/// <summary> In a raid the boss enters with the hp the raid has left. </summary>
	public void UpdateRaidBossHpMana()
	{
		if (NGameManager.sm_GameManager == null || NGameManager.sm_GameManager.GetGameMode() != NGameMode.Raid || NRaidInven.sm_Instance == null)
			return;
		NRaidInstance raid = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);
		NPlayer boss = FindPlayerByClass(NConstantsCS.Troops.Mob_Class_Raid);
		if (raid == null || raid.RaidData == null || boss == null || boss.m_Ability == null)
			return;
		boss.m_Ability.Hp = (int)raid.RaidData.CurHP;
		boss.m_Ability.Mana = boss.m_Ability.GetTotalManaMax(null);
	}

	/// <summary> Brings the fallen players of the team back with full hp (continue). </summary>
	public IEnumerator RebirthDeckCo()
	{
		// the battle goes on: its state and buttons come back first, so the models built below are the game's own
		if (NGameManager.sm_GameManager != null)
			NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleBegin);
		if (NSceneGameRootGui.sm_Instance != null)
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(true);
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player == null || info.m_Player.CardInst == null)
				continue;
			if (info.m_Death == false && info.m_Player.m_PlayerState == NPlayerState.Enable)
				continue;

			info.m_Death = false;
			info.m_Player.BuildPlayer(info.m_Player.CardInst, m_PrepareXNeg);
			if (info.m_Player.m_Ability != null)
			{
				info.m_Player.m_Ability.Hp = info.m_Player.m_Ability.GetTotalLifeMax(null);
				info.m_Player.m_Ability.Mana = info.m_Player.m_Ability.GetTotalManaMax(null);
			}
			if (info.m_VitalGauge != null)
				info.m_VitalGauge.gameObject.SetActive(true);
			yield return null;
		}
		m_ProcEnable = true;
	}
	#endregion

	#region Players
	protected static bool IsLive(NPlayerStateInfo info)
	{
		return info != null && info.m_Death == false && info.m_Player != null && info.m_Player.m_PlayerState == NPlayerState.Enable;
	}

	/// <summary> A player of the team changed state; a player no longer enabled counts as dead. </summary>
	public virtual void OnNotify_PlayerState(NPlayer nPlayer)
	{
		NPlayerStateInfo info = FindPlayerStateInfoByPlayer(nPlayer);
		if (info == null)
			return;
		info.m_Death = nPlayer.m_PlayerState != NPlayerState.Enable;
		if (info.m_Death && info.m_VitalGauge != null)
			info.m_VitalGauge.gameObject.SetActive(false);
	}

	/// <summary> Every player of the team, dead ones too, except one. </summary>
	public List<NPlayer> GetPlayerList(NPlayer exceptPlayer = null)
	{
		List<NPlayer> players = new List<NPlayer>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player != null && info.m_Player != exceptPlayer)
				players.Add(info.m_Player);
		}
		return players;
	}

	/// <summary> The living players of the team, except one. </summary>
	public List<NPlayer> GetEnablePlayerList(NPlayer exceptPlayer)
	{
		List<NPlayer> players = new List<NPlayer>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (IsLive(info) && info.m_Player != exceptPlayer)
				players.Add(info.m_Player);
		}
		return players;
	}

	/// <summary> The living players, nearest to a position first. </summary>
	public List<NPlayer> GetPlayerListSort(Vector3 pos)
	{
		List<NPlayerStateInfo> infos = new List<NPlayerStateInfo>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (!IsLive(info))
				continue;
			info.m_SortDist = Vector3.Distance(info.m_Player.transform.position, pos);
			infos.Add(info);
		}
		infos.Sort(NPlayerStateInfo.SortAscending);
		return infos.ConvertAll(s => s.m_Player);
	}

	/// <summary> A random living player of another card group than the one given. </summary>
	public NPlayer GetPlayerRand(int exceptCardGroup)
	{
		List<NPlayer> players = GetEnablePlayerList(null).FindAll(s => s.CardInst == null || s.CardInst.CardData.m_CardGroup != exceptCardGroup);
		return players.Count > 0 ? players[UnityEngine.Random.Range(0, players.Count)] : null;
	}

	/// <summary> The living players of the front line (all living players when the front is down). </summary>
	public List<NPlayer> GetFrontLine()
	{
		List<NPlayer> front = new List<NPlayer>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (IsLive(info) && IsFrontLine(m_PrepareFormationType, (byte)info.m_DeckSlot))
				front.Add(info.m_Player);
		}
		return front.Count > 0 ? front : GetEnablePlayerList(null);
	}

	/// <summary> The living player furthest ahead along the facing of the current wave's spot. </summary>
	public NPlayer GetForwardPlayer()
	{
		Vector3 forward = GetSpotRot(m_WaveIndex) * Vector3.forward;
		NPlayer result = null;
		float best = float.MinValue;
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (!IsLive(info))
				continue;
			float ahead = Vector3.Dot(info.m_Player.transform.position, forward);
			if (ahead > best)
			{
				best = ahead;
				result = info.m_Player;
			}
		}
		return result;
	}

	/// <summary>
	/// Adds to result the players within range of a position (range 0: any distance), nearest
	/// first, at most maxCount (0: all), dead ones only with includeDeath, skipping the objects in
	/// exceptList. The team has no summoned monsters apart, so includeSummonMonster changes nothing.
	/// </summary>
	public void SearchPlayer(bool includeDeath, bool includeSummonMonster, Vector3 pos, float range, List<NPlayer> result, int maxCount = 0, List<GameObject> exceptList = null)
	{
		if (result == null)
			return;
		List<NPlayerStateInfo> found = new List<NPlayerStateInfo>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info == null || info.m_Player == null || result.Contains(info.m_Player))
				continue;
			if (!includeDeath && !IsLive(info))
				continue;
			if (exceptList != null && exceptList.Contains(info.m_Player.gameObject))
				continue;
			info.m_SortDist = Vector3.Distance(info.m_Player.transform.position, pos);
			if (range > 0.0f && info.m_SortDist > range)
				continue;
			found.Add(info);
		}
		found.Sort(NPlayerStateInfo.SortAscending);
		foreach (NPlayerStateInfo info in found)
		{
			if (maxCount > 0 && result.Count >= maxCount)
				break;
			result.Add(info.m_Player);
		}
	}

	/// <summary>
	/// A chain from a player: the start, then each time the nearest player not yet in the chain
	/// within range of the last one, up to maxCount links (0: no limit).
	/// </summary>
	public void SearchPlayerChain(bool includeDeath, bool includeSummonMonster, NPlayer startPlayer, float range, List<NPlayer> result, int maxCount)
	{
		if (result == null || startPlayer == null)
			return;
		result.Add(startPlayer);
		NPlayer last = startPlayer;
		while (maxCount <= 0 || result.Count < maxCount)
		{
			List<NPlayer> next = new List<NPlayer>();
			List<GameObject> except = result.ConvertAll(s => s.gameObject);
			SearchPlayer(includeDeath, includeSummonMonster, last.transform.position, range, next, 1, except);
			if (next.Count == 0)
				break;
			last = next[0];
			result.Add(last);
		}
	}

	public NPlayerStateInfo FindPlayerStateInfo(ulong cardSeq)
	{
		return m_PlayerList.Find(s => s.m_Player != null && s.m_Player.CardInst != null && s.m_Player.CardInst.Card_Seq == cardSeq);
	}

	public NPlayerStateInfo FindPlayerStateInfoByPlayer(NPlayer nPlayer)
	{
		return nPlayer == null ? null : m_PlayerList.Find(s => s.m_Player == nPlayer);
	}

	public NPlayer FindPlayerByDeckSlot(byte deckSlot)
	{
		NPlayerStateInfo info = m_PlayerList.Find(s => s.m_Player != null && s.m_DeckSlot == deckSlot);
		return info != null ? info.m_Player : null;
	}

	public NPlayer FindPlayerByCardGroup(int cardGroup)
	{
		NPlayerStateInfo info = m_PlayerList.Find(s => IsLive(s) && s.m_Player.CardInst != null && s.m_Player.CardInst.CardData.m_CardGroup == cardGroup);
		return info != null ? info.m_Player : null;
	}

	public NPlayer FindPlayerByCardIndex(int cardIndex)
	{
		NPlayerStateInfo info = m_PlayerList.Find(s => IsLive(s) && s.m_Player.CardInst != null && s.m_Player.CardInst.CardData.m_CardIndex == cardIndex);
		return info != null ? info.m_Player : null;
	}

	/// <summary> The living player of a troop class (boss, raid boss...) of the current wave. </summary>
	public NPlayer FindPlayerByClass(int classId)
	{
		if (NGameManager.sm_GameManager == null)
			return null;
		NPlayerStateInfo info = m_PlayerList.Find(s => IsLive(s) && NGameManager.sm_GameManager.GetClassPlayer(s.m_Player) == classId);
		return info != null ? info.m_Player : null;
	}

	/// <summary> Whether any player of the team is still alive. </summary>
	public bool IsAlive()
	{
		return m_PlayerList.Exists(IsLive);
	}

	public int GetTotalHp()
	{
		int hp = 0;
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (IsLive(info) && info.m_Player.m_Ability != null)
				hp += info.m_Player.m_Ability.Hp;
		}
		return hp;
	}

	/// <summary>
	/// Records damage: what a player of this team dealt (to the wave total), what one took (to the
	/// team total: the damage done to this team), and a heal (no target, negative damage).
	/// </summary>
	public void AddDeckDamage(NPlayer attPlayer, NPlayer tarPlayer, int adDamage, int apDamage)
	{
		NPlayerStateInfo attInfo = FindPlayerStateInfoByPlayer(attPlayer);
		if (attInfo != null)
		{
			if (tarPlayer == null && adDamage + apDamage < 0)
			{
				attInfo.m_Heal -= adDamage + apDamage;
			}
			else if (tarPlayer != null)
			{
				attInfo.m_AttAd += adDamage;
				attInfo.m_AttAp += apDamage;
				m_WaveTotalDamage += adDamage + apDamage;
			}
		}

		NPlayerStateInfo tarInfo = FindPlayerStateInfoByPlayer(tarPlayer);
		if (tarInfo != null)
		{
			tarInfo.m_OnHit += adDamage + apDamage;
			m_DeckTotalDamage += adDamage + apDamage;
		}
	}
	#endregion

	#region Team commands
	delegate void PlayerAction(NPlayer player);

	void ForEachLive(PlayerAction action)
	{
		foreach (NPlayerStateInfo info in m_PlayerList.ToArray())
		{
			if (IsLive(info))
				action(info.m_Player);
		}
	}

	void ForEachAi(PlayerAction action)
	{
		ForEachLive(p => { if (p.m_Ai != null) action(p); });
	}

	public void ShowPlayerModel(bool show, NPlayer exceptPlayer = null)
	{
		RenderPlayerModel(show, exceptPlayer);
	}

	public void RenderPlayerModel(bool render, NPlayer exceptPlayer)
	{
		ForEachLive(p => { if (p != exceptPlayer) p.SetRenderModel(render); });
	}

	/// <summary> During a cutscene every player but its caster is hidden with its buff marks. </summary>
	public void SetCineShow(bool show, NPlayer exceptPlayer = null)
	{
		ForEachLive(p =>
		{
			if (p == exceptPlayer)
				return;
			p.SetRenderModel(show);
			if (p.m_Ability != null)
				p.m_Ability.ShowBuff(show);
		});
	}

	public void SetObjActivePlayer(bool active, NPlayer exceptPlayer)
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player != null && info.m_Player != exceptPlayer && info.m_Death == false)
				info.m_Player.gameObject.SetActive(active);
		}
	}

	public void ShowDeck(bool show)
	{
		SetObjActivePlayer(show, null);
		ShowDeckGauge(show);
	}

	/// <summary> Sets the rim colour of every living player. </summary>
	public void SetRimColor(Color rimColor)
	{
		ForEachLive(p => p.SetRimColor(rimColor));
	}

	public void SetCollider(bool enable)
	{
		ForEachLive(p => p.SetCollider(enable));
	}

	public void SetShader(Shader shader, List<GameObject> exceptList)
	{
		ForEachLive(p => { if (exceptList == null || !exceptList.Contains(p.gameObject)) p.SetShader(shader, null); });
	}

	public void RecoverShader(List<GameObject> exceptList = null)
	{
		ForEachLive(p => { if (exceptList == null || !exceptList.Contains(p.gameObject)) p.RecoverShader(); });
	}

	public void SetPlayerObjectList(ref List<GameObject> objectList, bool liveOnly = true, List<GameObject> exceptList = null)
	{
		if (objectList == null)
			objectList = new List<GameObject>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player != null && (!liveOnly || IsLive(info)) && (exceptList == null || !exceptList.Contains(info.m_Player.gameObject)))
				objectList.Add(info.m_Player.gameObject);
		}
	}

	public void SetPlayerObjectList(ref List<NPlayer> playerList, bool liveOnly = true)
	{
		if (playerList == null)
			playerList = new List<NPlayer>();
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_Player != null && (!liveOnly || IsLive(info)))
				playerList.Add(info.m_Player);
		}
	}

	public void StopSync() { ForEachAi(p => p.m_Ai.SyncStop()); }
	public void StopNave() { ForEachAi(p => p.m_Ai.NavStop()); }
	public void ThinkAi() { ForEachAi(p => p.m_Ai.ThinkAi()); }
	public void SetAiState_None() { ForEachAi(p => p.m_Ai.SetAiState_None()); }
	public void BackUpRecoverTransform() { ForEachAi(p => p.m_Ai.BackUpRecoverTransform()); }
	public void ClearPlayerSkillReserve() { ForEachAi(p => p.m_Ai.ReserveCancel()); }
	public void SetTurnQueueProcTime(float procTime) { ForEachAi(p => p.m_Ai.SetTurnQueueProcTime(procTime)); }

	public bool IsQueueAction()
	{
		bool queued = false;
		ForEachAi(p => queued |= p.m_Ai.IsQueueAction());
		return queued;
	}

	/// <summary> The team cheers: each living player stops and plays the victory social. </summary>
	public void SetVictorySync()
	{
		int social = NConstants.sm_Instance != null ? NConstants.sm_Instance.Social_Victory : 0;
		ForEachAi(p =>
		{
			p.m_Ai.SetAiState_None();
			p.m_Ai.AniState_Social(social);
		});
	}

	/// <summary> The AIs hold still for a while (a cutscene plays), then think again. </summary>
	public void SetAiLockTime(float duration)
	{
		ForEachAi(p => p.m_Ai.SetAiState_Hold());
		StartCoroutine(AiUnlockCo(duration));
	}

	IEnumerator AiUnlockCo(float duration)
	{
		yield return new WaitForSeconds(duration);
		ForEachAi(p => p.m_Ai.SetAiState_None());
	}

	public void ClearExpireBuffInst() { ForEachLive(p => { if (p.m_Ability != null) p.m_Ability.ClearExpireBuffInst(); }); }
	public void ClearBuffInst(bool exceptClearable) { ForEachLive(p => { if (p.m_Ability != null) p.m_Ability.ClearBuffInst(exceptClearable); }); }

	/// <summary> Drops the ultimate skills the players had reserved. </summary>
	public void ClearUltimate()
	{
		ForEachAi(p =>
		{
			if (p.CardInst != null && p.CardInst.CardData.m_UltimateSkillData != null)
				p.m_Ai.ReserveCancel(p.CardInst.CardData.m_UltimateSkillData);
		});
	}

	/// <summary> Drops every reserved skill and ultimate; with lockAi the AIs then hold still, ultimates locked. </summary>
	public void ClearAiAndUltimate(bool lockAi)
	{
		ClearUltimate();
		ClearPlayerSkillReserve();
		ForEachAi(p =>
		{
			if (lockAi)
			{
				p.m_Ai.SetAiState_Hold();
				p.m_Ai.LockUltimate = true;
			}
			else
			{
				p.m_Ai.SetAiState_None();
			}
		});
	}

	/// <summary> Stops the skills being played and drops the reserved ones. </summary>
	public void ClearSkill()
	{
		ForEachAi(p =>
		{
			p.m_Ai.StopSkillSync();
			p.m_Ai.ReserveCancel();
		});
	}

	/// <summary> Deck emotions (icons and voices) show only while set; clearing removes the ones shown. </summary>
	public void SetDeckEmotion(bool enable)
	{
		m_DeckEmotion = enable;
		if (!enable)
			ForEachLive(p => p.ClearEmotion());
	}

	public void OnEmotion_GameState(NGameState gameState)
	{
		if (m_DeckEmotion)
			ForEachLive(p => p.OnEmotion_GameState(gameState));
	}
	#endregion

	#region Vital gauges
	public void CreateDeckGauge()
	{
		CreateDeckGauge(true);
	}

	public void CreateDeckGauge(bool initActive, NPlayerStateInfo added)
	{
		CreateDeckGauge(initActive);
	}

	/// <summary> A vital gauge over each living player of the team, under the UI camera. </summary>
	public virtual void CreateDeckGauge(bool initActive)
	{
		GameObject vitalPrefab = AssetLoader.LoadAsset<GameObject>(NConstants.InGame_VitalGauge_Path);
		if (vitalPrefab == null || NGameManager.sm_GameManager == null)
			return;

		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (!IsLive(info))
				continue;
			if (info.m_VitalGauge != null)
				Destroy(info.m_VitalGauge.gameObject);

			GameObject obj = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam, vitalPrefab);
			info.m_VitalGauge = obj != null ? obj.GetComponent<NVitalGauge>() : null;
			if (info.m_VitalGauge != null)
				info.m_VitalGauge.SetAttachPlayer(info.m_Player);
			if (obj != null)
				obj.SetActive(initActive);
		}
	}

	public void ShowDeckGauge(bool show)
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_VitalGauge != null)
				info.m_VitalGauge.gameObject.SetActive(show && IsLive(info));
		}
	}

	public void DestroyDeckGauge()
	{
		foreach (NPlayerStateInfo info in m_PlayerList)
		{
			if (info.m_VitalGauge != null)
				Destroy(info.m_VitalGauge.gameObject);
			info.m_VitalGauge = null;
		}
	}
	#endregion

	#region Battle power and team buffs
	/// <summary>
	/// Battle power of a card: attack, magic, armor and resist plus a tenth of its life, read from
	/// its player (the one of the given list with the same card, or a throw-away one built here).
	/// </summary>
	public static int GetCardBattleAbility(NCardInstance cardInst, NPlayer player, List<NPlayer> playerList, NTeamFlag teamFlag, bool emotion)
	{
		if (cardInst == null)
			return 0;
		if (player == null && playerList != null)
			player = playerList.Find(s => s != null && s.CardInst != null && s.CardInst.Card_Seq == cardInst.Card_Seq);

		GameObject dummy = null;
		if (player == null)
		{
			dummy = NCardData.CreatePlayer();
			player = dummy != null ? dummy.GetComponent<NPlayer>() : null;
			if (player == null)
				return 0;
			player.CardInst = new NCardInstance(cardInst);
			player.SetTeamFlag(teamFlag);
			player.m_SkillInven.BuildSkill(player.CardInst);
			player.m_Ability.BuildAbility(player.CardInst);
		}

		NAbilityBase ability = player.m_Ability;
		int power = ability.GetTotalAdMax(null) + ability.GetTotalApMax(null) + ability.GetTotalArmorMax(null)
			+ ability.GetTotalResistMax(null) + ability.GetTotalLifeMax(null) / 10;

		if (dummy != null)
			Destroy(dummy);
		return power;
	}

	public static int GetTotalDeckBattleAbility(NCardInstance[] cardInstList, List<NPlayer> playerList = null, bool emotion = true, NTeamFlag teamFlag = NTeamFlag.User)
	{
		int power = 0;
		if (cardInstList == null)
			return power;
		foreach (NCardInstance cardInst in cardInstList)
			power += GetCardBattleAbility(cardInst, null, playerList, teamFlag, emotion);
		return power;
	}

	/// <summary> Support power of a card: 100 per level of each of its skills that buffs (base attacks aside). </summary>
	public static int GetCardSupportAbility(NCardInstance cardInst)
	{
		int power = 0;
		if (cardInst == null || cardInst.SkillInstList == null)
			return power;
		foreach (NSkillInstance skillInst in cardInst.SkillInstList)
		{
			if (skillInst == null || skillInst.m_SkillData == null || skillInst.m_SkillData.m_SkillType == NSkillType.Base)
				continue;
			if (skillInst.m_SkillData.m_SelfBuffData != null)
				power += 100 * skillInst.m_SkillLevel;
		}
		return power;
	}

	static NCardManager GetTeamManager(NPlayer player)
	{
		if (player == null)
			return null;
		return player.GetTeamFlag() == NTeamFlag.User ? NDeckManager.sm_Instance : NEnemyManager.sm_Instance;
	}

	static void AddTeamBuff(NPlayer player, NBuffData buffData, NSkillData skillData)
	{
		if (player == null || player.m_Ability == null || buffData == null)
			return;
		player.m_Ability.AddBuffInstance(player, player, buffData, skillData != null ? new NSkillInstance(skillData) : null, null, player.transform.position);
	}

	/// <summary> The buff of the formation the player's team stands in, by the player's deck slot. </summary>
	public static void SetFormationBuff(NPlayer player)
	{
		NCardManager manager = GetTeamManager(player);
		if (manager == null || player.CardInst == null || NDataManager.sm_Instance == null)
			return;
		byte slot = player.CardInst.GetDeckSlotPos(manager.m_PrepareTroopType);
		NSkillData skillData = NDataManager.sm_Instance.FindFormationSkillData(manager.m_PrepareFormationType, slot);
		if (skillData != null)
			AddTeamBuff(player, skillData.m_SelfBuffData, skillData);
	}

	/// <summary> The leader skill of the user's master card buffs every player of the user's team. </summary>
	public static void SetLeaderSkill(NPlayer player)
	{
		if (player == null || player.GetTeamFlag() != NTeamFlag.User || NUserInstance.sm_Instance == null || NUserInstance.sm_Instance.MasterCardInst == null)
			return;
		NSkillInstance leader = NUserInstance.sm_Instance.MasterCardInst.GetSkillInst(NSKillInstType.Skill_Leader);
		if (leader != null && leader.m_SkillData != null)
			AddTeamBuff(player, leader.m_SkillData.m_SelfBuffData, leader.m_SkillData);
	}

	/// <summary> The account skills the user has learned buff every player of the user's team. </summary>
	public static void SetAccountSkill(NPlayer player)
	{
		if (player == null || player.GetTeamFlag() != NTeamFlag.User || NUserInstance.sm_Instance == null || NUserInstance.sm_Instance.BaseInfo == null || NDataManager.sm_Instance == null)
			return;
		int learned = (int)(uint)NUserInstance.sm_Instance.BaseInfo.user_skill;
		foreach (NAccountSkillData skill in NDataManager.sm_Instance.GetAccountSkillDatas(learned))
			AddTeamBuff(player, NDataManager.sm_Instance.FindBuffData(skill.m_BuffIndex), null);
	}

	/// <summary> The skills the user's guild has developed buff every player of the user's team. </summary>
	public static void SetGuildSkill(NPlayer player)
	{
		if (player == null || player.GetTeamFlag() != NTeamFlag.User || NGuildInven.sm_Instance == null || !NGuildInven.sm_Instance.ExistGuild || NDataManager.sm_Instance == null)
			return;
		foreach (NGuildSkillType type in Enum.GetValues(typeof(NGuildSkillType)))
		{
			NetGuildSkillInfo info = NGuildInven.sm_Instance.FindGuildSkillinfo(type);
			if (info == null || info.skillLevel <= 0)
				continue;
			NGuildSkillData skill = NDataManager.sm_Instance.FindGuildSkillData((int)info.skillSeq);
			if (skill != null)
				AddTeamBuff(player, NDataManager.sm_Instance.FindBuffData(skill.m_Buff), null);
		}
	}
	#endregion
}

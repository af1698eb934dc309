/*
 * Holds the client's invade-mode state as a scene singleton registered in Awake: daily counters,
 * gold ore and mine level, the season window, owned weapons, the defence troop layout, rank
 * entries and the battle log. Defence tool lookups chain a troop entry (troop number and slot to
 * weapon index) through NDataManager's defence tool data and card group list to an NCardInstance
 * carrying the owned weapon's level, enhance and evolve. Three dirty flags start set and act as
 * one-shot latches that the Packet methods consume and Clear re-arms. WeaponList and
 * WeaponTroopList are never allocated here and must be assigned before the troop methods return
 * anything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;





/// <summary>
/// 59.결전
/// </summary>
public class NInvadeInven : MonoBehaviour 
{
	public static NInvadeInven sm_Instance = null;

	[HideInInspector] public uint	m_Invade_cnt;				// 오늘 결전한 횟수(결전모드)
	[HideInInspector] public uint	m_Invaded_cnt;				// 오늘 결전당한 횟수(결전모드)
	[HideInInspector] public byte	m_Invade_state;				// 오늘 매칭상태(주인공)	1:탐색 중, 2:대기 중, 3:점령 중
	[HideInInspector] public uint   m_Gold_Ore = 0;             // 보유 골드광석  
    [HideInInspector] public byte	m_MineEnhance = 1;          // 광산 강화 레벨 
	[HideInInspector] public DateTime m_ShieldTime;				// 실드 시간 
	[HideInInspector] public DateTime m_NextGatheringTime;		// 다음 광석 수령 시간 
    [HideInInspector] public uint     m_TotalGatherGoldOreCount;	// 마지막 채굴시간부터 경과된 채굴량 
	[HideInInspector] public uint	m_Lp;						// 결전모드 승급 포인트(명예)
	[HideInInspector] public ulong	m_My_tier_rank;					// 티어내 순위(동률처리가 됨)  
	[HideInInspector] public ulong	m_My_rank;						// 랭커내 순위  (참고로 챔피언은 유닛 순위 표시를 안합니다 랭커내 순위라는건..챔피언보다 높은사람을말함 )
	[HideInInspector] public byte	m_MiningCount;					//  오늘 채굴 시도 횟수 (현재 채굴의 는 3)
	[HideInInspector] public byte	m_SearchCount = 0;				//  오늘 상대 탐색 시도 횟수 
	

	[HideInInspector] public ulong	SeasonId;		// 시즌 아디 
	[HideInInspector] public 	DateTime	StartDT;	// 시작 일시 
	[HideInInspector] public 	DateTime	EndDT;		// 종료 일시 
    [HideInInspector] public 	DateTime	CalculateEndDT;		// 정산 팀임 종료 일시(시간이남아서 하는 말이지만  EndDT와 같음)

	List<NetInvadeWeapon> m_WeaponList;								// 내가 소지한 병기   
	List<NetInvadeWeaponTroop> m_WeaponTroopList;					// 내가 편성한 방어병기  
	public List<NetInvadeWeapon> WeaponList { get { return m_WeaponList; } set { m_WeaponList = value; } }
	public List<NetInvadeWeaponTroop> WeaponTroopList { get { return m_WeaponTroopList; } set { m_WeaponTroopList = value; } }

	// Invade Info.
	protected NInvadeInfoInstance   m_InvadeTargetInfo;				// 상대 정보 
	protected NInvadeInfoInstance   m_InvadeRevengeInfo;			// 복수 상대 정보 

	public NInvadeInfoInstance InvadeTargetInfo { get { return m_InvadeTargetInfo; } }
	public NInvadeInfoInstance InvadeRevengeInfo { get { return m_InvadeRevengeInfo; } }

	[HideInInspector] public DateTime m_LastInvadeNotifyTime;

	protected List<NInvadeInfoInstance> m_ListRankInfo;				// 결전의 랭킹내 유저들
	protected List<NInvadeBattleLogInfo> m_ListBattleLog;			// 결전의 전보기록

	/// <summary>
	/// Each flag starts true, so the first matching Packet call after load returns true; that call
	/// clears it and Clear sets all three again.
	/// </summary>
	protected bool m_DirtyFlag = true;
	protected bool m_DirtyFlag_Log = true;
	protected bool m_DirtyFlag_Deck = true;

	List<NetInvadeRankInfo> m_InvadeRankInfoList;					// 자신의 Tier 정보  
	List<NetInvadeHistory> m_InvadeHistoryList;						// Tier History  

	public List<NInvadeInfoInstance> ListRankInfo { get { return m_ListRankInfo; } }
	public List<NInvadeBattleLogInfo> ListBattleLog { get { return m_ListBattleLog; } }
	public List<NetInvadeRankInfo> InvadeRankInfoList { get { return m_InvadeRankInfoList; } }


	
	/// <summary>
	/// Brons casts the tier straight to TierSprite, while Silver through Diamond subtract their
	/// group's first tier value and add one, so a Silver tier whose Tier value is 8 gives 8 - 6 + 1
	/// = 3. Champion and unknown groups leave the numeral as None. Only numerals strictly between
	/// None and Max become a name; anything else, including a tier passed with the wrong group,
	/// yields an empty string.
	/// </summary>
	public static void GetTierNames(TierGroup group, Tier tier, out string group_sprite, out string tier_sprite)
	{		
		group_sprite = string.Empty;
		tier_sprite = string.Empty;
		TierSprite tier_num_spr = TierSprite.None;

		switch (group)
		{
		case TierGroup.Brons:
			group_sprite = "challenge_bronze";
			tier_num_spr = (TierSprite)tier;
			break;

			
		case TierGroup.Silver:
			group_sprite = "challenge_silver";
			tier_num_spr = (TierSprite)((int)tier - 6 + 1);
			break;

		case TierGroup.Gold:
			group_sprite = "challenge_gold";
			tier_num_spr = (TierSprite)((int)tier - 11 + 1);
			break;

		case TierGroup.Platinum:
			group_sprite = "challenge_platinum";
			tier_num_spr = (TierSprite)((int)tier - 16 + 1);
			break;

		case TierGroup.Diamond:
			group_sprite = "challenge_diamond";
			tier_num_spr = (TierSprite)((int)tier - 21 + 1);
			break;

		case TierGroup.Champion:
			group_sprite = "challenge_challenge";
			break;

		default:
			group_sprite = "challenge_unRank";
			break;
		}

		// 티어 넘버링 
        tier_sprite = (tier_num_spr != TierSprite.None && tier_num_spr < TierSprite.Max) ? tier_num_spr.ToString() : string.Empty;
    }
    		



	
	/// <summary>
	/// Returns the numeral within a group, so Brons_3 and Gold_3 both give 3; Champion counts as 1
	/// and any other value returns 0.
	/// </summary>
	public static int ConvertTierNum(Tier tier)
	{		
		switch (tier)
		{
		case Tier.Brons_5:
		case Tier.Silver_5:
		case Tier.Gold_5:
		case Tier.Platinum_5:
		case Tier.Diamond_5:
			{
				return 5;
			}

		case Tier.Brons_4:
		case Tier.Silver_4:
		case Tier.Gold_4:
		case Tier.Platinum_4:
		case Tier.Diamond_4:
			{
				return 4;
			}

		case Tier.Brons_3:
		case Tier.Silver_3:
		case Tier.Gold_3:
		case Tier.Platinum_3:
		case Tier.Diamond_3:
			{
				return 3;
			}

		case Tier.Brons_2:
		case Tier.Silver_2:
		case Tier.Gold_2:
		case Tier.Platinum_2:
		case Tier.Diamond_2:
			{
				return 2;
			}

		case Tier.Brons_1:
		case Tier.Silver_1:
		case Tier.Gold_1:
		case Tier.Platinum_1:
		case Tier.Diamond_1:
		case Tier.Champion:
			{
				return 1;
			}

		default:
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Orders rank entries by their rank field through CaseInsensitiveComparer, which ignores case
	/// for strings and otherwise uses the values' own comparison. A null entry compares equal to
	/// anything, so nulls are not pushed to either end.
	/// </summary>
	static Comparison<NetInvadeRankInfo> bcv = delegate(NetInvadeRankInfo rank1, NetInvadeRankInfo rank2)
	{
		if (rank1 == null || rank2 == null)
		{
			return 0;
		}

		return new CaseInsensitiveComparer().Compare(rank1.rank, rank2.rank);
	};

	/// <summary>
	/// Sorts a copy, then refills the existing list object, so references already taken from
	/// InvadeRankInfoList stay valid. Array.Sort is not stable, so entries with equal rank may come
	/// out in any order.
	/// </summary>
	public void SetRankList(List<NetInvadeRankInfo> rankList)
	{
		
		NetInvadeRankInfo[] transList = rankList.ToArray();

		Array.Sort(transList, bcv);

		m_InvadeRankInfoList.Clear();
		for (int i = 0; i < transList.Length; i++)
		{
			m_InvadeRankInfoList.Add(transList[i]);
		}
		
	}


	public List<NetInvadeHistory> InvadeHistoryList 
	{ 
		get 
		{ 
			return m_InvadeHistoryList; 
		} 
		// Clears the list currently held before replacing it, so anyone still holding the old list
		// through the getter sees it emptied.
		set 
		{ 
			m_InvadeHistoryList.Clear();
			m_InvadeHistoryList = value; 
		} 
	}

	bool m_IsRevengeState = false;
	public bool IsRevengeState
	{
		get
		{
			return m_IsRevengeState;
		}
		set
		{
			m_IsRevengeState = value;
		}
	}

	/// <summary>
	/// Both candidates are created once in Awake and never replaced here; only the flag picks
	/// between them.
	/// </summary>
	public NInvadeInfoInstance FindInvadeInfo()
	{
		if( !m_IsRevengeState )
			return m_InvadeTargetInfo;
		else
			return m_InvadeRevengeInfo;
	}

	/// <summary>
	/// Returns null when the weapon index has no defence tool data or that data has no card.
	/// Otherwise it scans the card group of the tool's card index and returns the first card whose
	/// initial grade equals grade, or null.
	/// </summary>
	public NCardData FindCardData(int weapon_index, int grade)
	{
		if (!NDataManager.sm_Instance.InvadeDefenceToolDataMap.ContainsKey(weapon_index))
		{
			return null;
		}

		NInvadeDefenceToolData data = NDataManager.sm_Instance.InvadeDefenceToolDataMap[weapon_index];
		if (data.CardData == null)
		{
			return null;
		}

		// card group
		NCardData cardData = null;
		List<NCardData> list = NDataManager.sm_Instance.FindCardGroupList(data.m_CardIndex, true);
		foreach (NCardData item in list)
		{
			if (item.m_InitGrade == grade)
			{
				cardData = item;
				break;
			}
		}

		return cardData;
	}

	void Awake()
	{
		// Awake Instance
		sm_Instance = this;

		m_InvadeTargetInfo = new NInvadeInfoInstance();
		m_InvadeRevengeInfo = new NInvadeInfoInstance();

	    m_ListRankInfo		= new List<NInvadeInfoInstance>();
	    m_ListBattleLog		= new List<NInvadeBattleLogInfo>();

		m_InvadeRankInfoList = new List<NetInvadeRankInfo>();

		m_InvadeHistoryList = new List<NetInvadeHistory>();
	}

	void Start()
	{

	}

	void OnDestroy()
	{
		
		sm_Instance = null;	
	}

	/// <summary>
	/// Weapon lists, counters and target info are left untouched.
	/// </summary>
	public void Clear()
	{
		m_DirtyFlag = true;
		m_DirtyFlag_Log = true;
		m_DirtyFlag_Deck = true;

		m_ListRankInfo.Clear();
		m_ListBattleLog.Clear();
	}


	/// <summary>
	/// Returns true only on the first call after startup or Clear, so a caller can request invade
	/// info once per refresh.
	/// </summary>
	public bool PacketInvadeInfo()
	{
		if( m_DirtyFlag )
		{
			m_DirtyFlag = false;
			return true;
		}
		return false;
	}


	public bool PacketInvadeBattleLogList()
	{
		if( m_DirtyFlag_Log )
		{
			m_DirtyFlag_Log = false;
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// The latch is cleared even when no session exists, in which case the troop info request is
	/// skipped until Clear is called.
	/// </summary>
	public bool PacketInvadeDeck()
	{
		// 덱 설치 
		if( m_DirtyFlag_Deck )
		{
            m_DirtyFlag_Deck = false;
            
            // 방어부대 정보를 요청한다.
            if (NSession.sm_Session != null)
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsInfo(TroopType.Troop_Invade, NTroopsNo.TroopsNo_None));
            
            return true;
		}
		return false;
	}


	
	
	public void SendPacket_InvadeFindMatch()
	{
	}

    public void Send_PacketInvadeBattleRevenge( string guid )
	{
	}


	//
	public static int GetInvadeProgress(bool enemyAllDown)
	{
		// Progress is 100 when every enemy is down, otherwise wave index times 30 plus total kills
		// times 2, clamped to 0..100: wave 2 with 15 kills gives 60 + 30 = 90, and wave 3 with 10
		// kills gives 110, clamped to 100. Both inputs stay 0 without an enemy manager.
		int ret = 0;
		int wave = 0;
		int killCount = 0;

		if (NEnemyManager.sm_Instance != null)
		{
			wave			= NEnemyManager.sm_Instance.m_WaveIndex;
		}

		if (NEnemyManager.sm_Instance != null)
		{
			// Guarded by and read from the enemy manager instance.
			killCount		= NEnemyManager.sm_Instance.DeckTotalKill;	
		}


		if (enemyAllDown)
		{
			ret = 100;
		}
		else
		{			
			ret = (wave * 30)  + (killCount * 2);
		}
		
		return Mathf.Clamp(ret, 0, 100);
	}
	
	
	/// <summary>
	/// Only the first entry for this troop and slot is used; if its tool has no data the loop stops
	/// and 0 is returned without checking later entries. 0 also means the slot is empty.
	/// </summary>
	public int GetSlotDefenceToolGroup(byte slot, NTroopsNo troopsNo)
	{
		if (m_WeaponTroopList == null) { return 0; }

		for (int i = 0; i < m_WeaponTroopList.Count; i++)
		{
			NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
			if (weaponTroop == null) { continue; }

			if (weaponTroop.troop_num == (int)troopsNo)
			{
				if (weaponTroop.troop_slot == slot)
				{
					NInvadeDefenceToolData data = NDataManager.sm_Instance.FindInvadeDefenceToolData((int)weaponTroop.weapon_idx);
					{
						if (data == null)
						{
							break;
						}
							
						return data.CardGroup;
					}
				}
			}
		}

		return 0;
	}
	
	public int GetSlotDefenceTool(byte slot, NTroopsNo troopsNo)
	{
		if (m_WeaponTroopList == null) { return 0; }

		for (int i = 0; i < m_WeaponTroopList.Count; i++)
		{
			NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
			if (weaponTroop == null) { continue; }

			if (weaponTroop.troop_num == (int)troopsNo)
			{
				if (weaponTroop.troop_slot == slot)
				{
					return (int)weaponTroop.weapon_idx;							
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Entries without tool data are skipped; the first entry in this troop whose tool belongs to
	/// the group gives the slot, and 0 means none was found.
	/// </summary>
	public byte GetDefenceToolDeckSlotByGroup(int defenceToolGroup, NTroopsNo troopsNo)
	{
		if (m_WeaponTroopList == null) { return 0; }

		for (int i = 0; i < m_WeaponTroopList.Count; i++)
		{
			NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
			if (weaponTroop == null) { continue; }

			NInvadeDefenceToolData data = NDataManager.sm_Instance.FindInvadeDefenceToolData((int)weaponTroop.weapon_idx);
			if (data == null) { continue; }

			if (data.CardGroup == defenceToolGroup && weaponTroop.troop_num == (int)troopsNo)
			{
				return weaponTroop.troop_slot;
			}
		}

		return 0;
	}

	public byte GetDefenceToolDeckSlot(int defenceToolIndex, NTroopsNo troopsNo)
	{
		if (m_WeaponTroopList == null) { return 0; }

		for (int i = 0; i < m_WeaponTroopList.Count; i++)
		{
			NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
			if (weaponTroop == null) { continue; }

			if (weaponTroop.weapon_idx == defenceToolIndex && weaponTroop.troop_num == (int)troopsNo)
			{
				return weaponTroop.troop_slot;
			}
		}

		return 0;
	}

	/// <summary>
	/// A positive index with a positive slot overwrites the weapon of the first entry at that troop
	/// and slot, or appends a new entry if there is none. A positive index with slot 0 removes the
	/// first entry holding that weapon in the troop. An index of 0 or less removes every entry at
	/// that troop and slot. Placing a weapon does not clear it from another slot it already
	/// occupies.
	/// </summary>
	public void SetDefenceToolDeckSlot(int defenceToolIndex, NTroopsNo troopsNo, byte slot)
	{
		if (m_WeaponTroopList == null) { return; }

		if (defenceToolIndex > 0)
		{
			// set
			if (slot > 0)
			{
				// replace old
				for (int i = 0; i < m_WeaponTroopList.Count; i++)
				{
					NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
					if (weaponTroop == null) { continue; }

					if (weaponTroop.troop_slot == slot && weaponTroop.troop_num == (int)troopsNo)
					{
						weaponTroop.weapon_idx = (uint)defenceToolIndex;
						return;
					}
				}

				// add
				NetInvadeWeaponTroop newWeaponTroop = new NetInvadeWeaponTroop();
				newWeaponTroop.weapon_idx = (uint)defenceToolIndex;
				newWeaponTroop.troop_num = (byte)troopsNo;
				newWeaponTroop.troop_slot = slot;
				m_WeaponTroopList.Add(newWeaponTroop);
			}

			// remove
			else
			{
				for (int i = 0; i < m_WeaponTroopList.Count; i++)
				{
					NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
					if (weaponTroop == null) { continue; }

					if (weaponTroop.weapon_idx == defenceToolIndex && weaponTroop.troop_num == (int)troopsNo)
					{						
						m_WeaponTroopList.Remove(weaponTroop);
						return;					
					}
				}
			}
		}

		else
		{
			// Matches are collected first and removed afterwards, because removing inside the
			// index loop would shift later entries and skip one.
			List<NetInvadeWeaponTroop> removeItemList = new List<NetInvadeWeaponTroop>();

			for (int i = 0; i < m_WeaponTroopList.Count; i++)
			{
				NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
				if (weaponTroop == null) { continue; }

				if (weaponTroop.troop_slot == slot && weaponTroop.troop_num == (int)troopsNo)
				{
					removeItemList.Add(weaponTroop);					
				}
			}

			for (int i = 0; i < removeItemList.Count; i++)
			{
				m_WeaponTroopList.Remove(removeItemList[i]);
			}
		}
	}
	

	/// <summary>
	/// Returns the first owned weapon with that index, or null; WeaponList must already be
	/// assigned.
	/// </summary>
	public NetInvadeWeapon FindInvadeWeapon(uint weapon_idx)
	{
		for (int i = 0; i < m_WeaponList.Count; i++)
		{
			NetInvadeWeapon weapon = m_WeaponList[i];
			if (weapon == null) { continue; }
			
			if (weapon.weapon_idx == weapon_idx)
			{
				return weapon;
			}
		}

		return null;
	}

	//
	public NCardInstance CreateDefenceToolCardInstance(NTroopsNo troopsNo, byte slot)
	{
		// The card is the one whose initial grade is evolve + 1, so evolve 0 gives grade 1, and
		// level, enhance and evolve are copied onto it. An entry whose tool has no data ends the
		// search with null, while an entry whose weapon is not owned or has no matching card lets
		// the loop try later entries.
		if (m_WeaponTroopList == null || m_WeaponList == null) { return null; }

		for (int i = 0; i < m_WeaponTroopList.Count; i++)
		{
			NetInvadeWeaponTroop weaponTroop = m_WeaponTroopList[i];
			if (weaponTroop == null) { continue; }

			if (weaponTroop.troop_num == (int)troopsNo)
			{
				if (weaponTroop.troop_slot == slot)
				{
					NInvadeDefenceToolData data = NDataManager.sm_Instance.FindInvadeDefenceToolData((int)weaponTroop.weapon_idx);
					if (data != null)
					{
						NetInvadeWeapon weapon = FindInvadeWeapon(weaponTroop.weapon_idx);
						if (weapon != null)
						{
							NCardData cardData = sm_Instance.FindCardData((int)weapon.weapon_idx, weapon.evolve + 1);
							if (cardData != null)
							{
								NCardInstance cardInstance = new NCardInstance(cardData);
								cardInstance.Level = weapon.lv;

								cardInstance.SetEnchance(weapon.enhance);
								cardInstance.m_CardTranscendence = weapon.evolve;

								return cardInstance;
							}
						}
					}
					else
					{
						break;
					}
				}
			}
		}

		return null;
	}
	//
	public NCardInstance CreateDefenceToolCardInstance(uint weapon_idx)
	{
		// Returns null unless both lists are assigned, the weapon is owned, it has tool data and a
		// card matches its grade. The card is looked up through the tool data's m_Index rather
		// than the weapon index.
		if (m_WeaponTroopList == null || m_WeaponList == null) { return null; }

		for (int i = 0; i < m_WeaponList.Count; i++)
		{
			NetInvadeWeapon weapon = m_WeaponList[i];
			if (weapon == null) { continue; }

			if (weapon.weapon_idx == weapon_idx)
			{
				NInvadeDefenceToolData data = NDataManager.sm_Instance.FindInvadeDefenceToolData((int)weapon.weapon_idx);
				if (data != null)
				{
					NCardInstance cardInstance = null;
					NetInvadeWeapon weaponInstance = FindInvadeWeapon(weapon.weapon_idx);
					if (weaponInstance != null)
					{
						NCardData cardData = sm_Instance.FindCardData(data.m_Index, weaponInstance.evolve + 1);
						if (cardData != null)
						{
							cardInstance = new NCardInstance(cardData);
							cardInstance.Level = weaponInstance.lv;

							cardInstance.SetEnchance(weaponInstance.enhance);
							cardInstance.m_CardTranscendence = weaponInstance.evolve;
						}
					}
					else
					{
						NCardData cardData = sm_Instance.FindCardData(data.m_Index, weapon.evolve + 1);
						if (cardData != null)
						{
							cardInstance = new NCardInstance(cardData);
							cardInstance.Level = weapon.lv;

							cardInstance.SetEnchance(weapon.enhance);
							cardInstance.m_CardTranscendence = weapon.evolve;
						}
					}

					return cardInstance;
				}
				
				break;
			}
		}

		return null;
	}

    // 웨이브 카운트 
    public int GetWaveCount()
    {
        int waveCount = 3;

        return waveCount;
    }

    // 기본 채굴량
    public uint GetGoldOre()
    {
        // Convert.ToUInt32 rounds the enhance multiplier to the nearest whole number, ties to
        // even, before multiplying, so the yield rises in whole steps of BASE_MINING_COUNT.
        return NConstantsCS.InvadeDefine.BASE_MINING_COUNT * Convert.ToUInt32( 1.0 + NConstantsCS.InvadeDefine.MINING_ENHANCE_FACTOR * m_MineEnhance); 
	}

    public uint GetGoldOreStorageMax()
    {
        // Unlike GetGoldOre, the whole product is computed as a double and the cast truncates it
        // toward zero.
        return (uint)(NConstantsCS.InvadeDefine.START_GOLD_ORE_STORAGE_MAX * (1.0 + NConstantsCS.InvadeDefine.GOLD_ORE_STORAGE_FATOR * m_MineEnhance)); 
    }
    
    public uint GetNextGoldOreStorageMax(int enchantLevel)
    {
        return (uint)(NConstantsCS.InvadeDefine.START_GOLD_ORE_STORAGE_MAX * (1.0 + NConstantsCS.InvadeDefine.GOLD_ORE_STORAGE_FATOR * enchantLevel));
    }


    // 상대 찾기 가격 체크한다.
    public int GetSearchPrice()
    {
        // 하루 무료 횟수가 있다고 한다 이젠 무료횟수가 없다고 한다.
        int multiply = 1;

        // The price grows with today's searches. If MATCH_FIND_GOLD were 500, the first search
        // would cost 500 and the third 1500, and the seventh would come to 3500 but is capped at
        // 3000 below.
        multiply = m_SearchCount + 1;

        int findGoldCnt = (int)NConstantsCS.InvadeDefine.MATCH_FIND_GOLD * multiply;
        if( findGoldCnt > 3000 )
            findGoldCnt = 3000;

        return findGoldCnt;
    }


	/// <summary>
	/// Returns true, meaning still searching, unless the singleton's target info already holds
	/// match data; it also returns true when there is no singleton.
	/// </summary>
	public bool IsSearchState()
	{
		if (sm_Instance != null && sm_Instance.InvadeTargetInfo != null)
		{
			if (sm_Instance.InvadeTargetInfo.ExistMatchInfo())
			{
				return false;		
			}
		}

		return true;
	}


	public bool IsSeasonCalculate()
	{		
		// Falls back to local DateTime.Now when no session exists. The window is inclusive at both
		// ends and is read from the singleton, so sm_Instance must be set.
		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		if (now >= sm_Instance.EndDT && now <= sm_Instance.CalculateEndDT)
		{
			return true;
		}
		
		return false;
	}
}

/*
 * Wraps one card's server record (NCardInfo) together with its table data (NCardData) and keeps
 * the derived state in step with them. That derived state is the level and enhancement computed
 * from exp and enhance points, item instances built from equip_items, a 13-slot skill-instance
 * array, and an expiry state. Assigning BaseInfo is the main path: it looks up the card data,
 * recomputes level and enhancement, then builds equipment before skills, because the devil-crystal
 * skill slot reads the equip list. Equip and unequip calls change both the instance list and
 * BaseInfo.equip_items so the two stay parallel. Period getters measure remaining time against
 * server time and switch the record to its disabled expire type once time runs out. Static
 * Comparison delegates supply sort orders for card lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class NCardInstance : IComparable<NCardInstance>
{
	private NCardData _cardData;
	private List<NItemInstance> _equipList;
	private NCardInfo _baseInfo;
	/// <summary>
	/// Held as anti-cheat obscured values and starting at -1 before any computation. The BaseInfo
	/// setter and the copy constructor overwrite them.
	/// </summary>
	private ObscuredInt _cardLevel = -1;
	private ObscuredInt _cardEnhance = -1;
	/// <summary>
	/// Indexed by (int)NSKillInstType. BuildSkillInstance replaces it with a fresh 13-element
	/// array, so slots with no skill data stay null.
	/// </summary>
	private NSkillInstance[] m_SkillInstList;
	private bool _newCard;

	private bool m_IsRingUnLockEffect = false;
	private bool m_IsNecklaceUnLockEffect = false;

	protected bool m_DirtyFlag = true;

	public string Owner_NickName;

	/// <summary>
	/// Expiry state derived from BaseInfo's expire_type and dates by SetPeriodTime. The two totals
	/// keep their previous values when the expire type has no period.
	/// </summary>
	private NCardInstance.PeriodType m_PeriodType = NCardInstance.PeriodType.P_NONE;
	private TimeSpan m_PeriodTotalTimeSpan = TimeSpan.Zero;
	private double m_PeriodTotalTime = 0;

	/// <summary>
	/// Goes through the BaseInfo setter, so card data lookup, level, enhancement, equipment, skills
	/// and period are all computed here.
	/// </summary>
	public NCardInstance(NCardInfo baseInfo)
	{
		BaseInfo = baseInfo;
	}

	public NCardInstance() : this(new NCardInfo())
	{
	}

	/// <summary>
	/// The chained constructor has already run the BaseInfo setter for this index using the
	/// looked-up card data. This body then swaps in the given NCardData and rebuilds equipment and
	/// skills from it. Level and enhancement stay as the setter computed them.
	/// </summary>
	public NCardInstance(NCardData cardData)
	: this(new NCardInfo(cardData.m_CardIndex))
	{
		this._cardData = cardData;

		BuildEquipItem();
		BuildSkillInstance();

		//set period
		if (_baseInfo != null)
		{
			SetPeriodTime(_baseInfo);
		}
	}

	public NCardInstance(int cardIndex)
	: this(new NCardInfo(cardIndex))
	{
		// Repeats the lookup the BaseInfo setter already made. On a miss this replaces the
		// setter's card-1 fallback with an empty NCardData.
		_cardData = NDataManager.sm_Instance.FindCardData((uint)_baseInfo.card_index);
		if (_cardData == null)
		{
			Debug.LogError("not exist card : card index : " + _baseInfo.card_index);

			_cardData = new NCardData();
		}

		BuildEquipItem();
		BuildSkillInstance();

		//set period
		if (_baseInfo != null)
		{
			SetPeriodTime(_baseInfo);
		}
	}

	// instance copy
	public NCardInstance(NCardInstance rObject)
	{
		this._cardData = rObject.CardData;
		this._baseInfo = new NCardInfo(rObject.BaseInfo);
		this._cardLevel = rObject._cardLevel;
		this._cardEnhance = rObject._cardEnhance;

		BuildEquipItem();
		BuildSkillInstance();

		//set period
		if (_baseInfo != null)
		{
			SetPeriodTime(_baseInfo);
		}
	}

	public NSkillInstance[] SkillInstList
	{
		get { return m_SkillInstList; }
	}

	public bool IsRingUnLockEffect
	{
		get
		{
			return m_IsRingUnLockEffect;
		}

		set
		{
			m_IsRingUnLockEffect = value;
		}
	}

	public bool IsRingUnLock
	{
		get
		{
			// True once the level reaches the ring threshold. m_CardExp's setter uses the same
			// threshold to decide when to raise IsRingUnLockEffect.
			return _cardLevel >= NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING ? true : false;
		}
	}

	public bool IsNecklaceUnLockEffect
	{
		get
		{
			return m_IsNecklaceUnLockEffect;
		}

		set
		{
			m_IsNecklaceUnLockEffect = value;
		}
	}

	public bool IsNecklaceUnLock
	{
		get
		{
			return _cardLevel >= NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE ? true : false;
		}
	}

    /// <summary>
    /// NCardData ref type get/set
    /// </summary>
    public NCardData CardData
    {
        get { return _cardData; }
        set
        {
            _cardData = value;
        }
    }

	public bool IsSendTroop
	{
		// Stored as a byte in BaseInfo. Any nonzero value reads as true, and writing stores
		// exactly 0 or 1.
		get { return (byte)BaseInfo.card_guild_troop == 0 ? false : true ; }
		set { BaseInfo.card_guild_troop = (ObscuredByte)(value == false ? 0 : 1); }
	}
	public bool IsSendTraining
	{
		get { return (byte)BaseInfo.card_guild_training == 0 ? false : true; }
		set { BaseInfo.card_guild_training = (ObscuredByte)(value == false ? 0 : 1); }
	}

	public bool IsLock
	{
		get
		{
			return (byte)BaseInfo.is_lock == 0 ? false : true;
		}
		set
		{
			BaseInfo.is_lock = (ObscuredByte)(value == false ? 0 : 1);
		}
	}

	public bool DirtyFlag
	{
		get
		{
			return m_DirtyFlag;
		}
		set
		{
			m_DirtyFlag = value;
		}
	}

	/// <summary>
	/// 카드 레벨
	/// </summary>
	public int Level
    {
        get
        {
            return _cardLevel;
        }
		set
		{
			_cardLevel = value;
		}
	}

	public int MaxLevel
	{
		get
		{
			// Each transcendence adds CARD_TRANSCENDENCE_ADD_LEVEL to the base cap. With zero
			// transcendence, MaxLevel equals MaxCardLevel.
			return (int)(NConstantsCS.Restriction.MaxCardLevel + m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL);
		}
	}

	public bool IsPossibleLevelUp
	{
		get
		{
			if (_cardLevel < MaxLevel)
			{
				return true;
			}

			return false;
		}
	}

    public bool newCard
    {
        get { return _newCard; }
        set
        {
			_newCard = value;
        }
    }

	/// <summary>
	/// NCardInfo ref type get/set
	/// </summary>
	public NCardInfo BaseInfo
	{
		get { return _baseInfo; }
		// The value must not be null, because its card_index is read straight away. If the card
		// index is unknown, a warning is logged and card 1's data is used. The card data has to be
		// set before the level computation, since GetCardGrade reads it.
		set
		{
			_baseInfo = value;
			_cardData = NDataManager.sm_Instance.FindCardData((uint)_baseInfo.card_index);
			if (_cardData == null)
			{
				Debug.LogError("not exist card : card index : " + _baseInfo.card_index);

				_cardData = NDataManager.sm_Instance.FindCardData(1);
			}

			_cardLevel = NDataManager.GetCardLevel(GetCardGrade(), _baseInfo.card_exp, _baseInfo.card_transcendence);
			_cardEnhance = NCardData.EnhancePoint2Enhance((ushort)_cardData.m_InitGrade, (uint)BaseInfo.card_enhance_point);

			// Equipment is rebuilt before skills because BuildSkillInstance reads the
			// devil-crystal item from _equipList.
			BuildEquipItem();
			BuildSkillInstance();

			//set period
			if (_baseInfo != null)
			{
				SetPeriodTime(_baseInfo);
			}
		}
	}

	/// <summary>
	/// 카드 guid get/set
	/// 소프트 코딩 완료
	/// </summary>
	public ulong Card_Seq
	{
		get
		{
			// Returns 0 while no BaseInfo is attached, and the setter silently does nothing in
			// that case.
			return _baseInfo != null ? _baseInfo.card_seq : 0;
		}
		set
		{
			if( _baseInfo != null )
				_baseInfo.card_seq = value;
		}
	}

	/// <summary>
	/// 	/// bss_card_inhouse table seq 값 스트링타입으로 반환
	/// </summary>
	public string CardGuid
	{
		get { return Convert.ToString(_baseInfo.card_seq); }
	}
	/// <summary>
	/// 장착 액쇠서리 정보 ref type
	/// </summary>
	public List<NItemInstance> EquipList
	{
		get { return _equipList; }
		set
		{
			// A null assignment is ignored, so this property never clears the list.
			if (value != null)
			{
				_equipList = value;
			}
		}
	}

	/// <summary>
	/// 진영 정보 업데이트
	/// </summary>
	public void UpdateTroopInfo(NCardInfo net_card)
	{
		// Only merges data for the same card_seq. If the local troop list is empty, it adopts the
		// incoming list object as is. Otherwise it only adds entries whose (troop_type, troop_no)
		// pair is new; existing entries are never updated or removed.
		if (net_card == null || BaseInfo == null ) { return; }

		if (net_card.card_seq != BaseInfo.card_seq)
		{
			return;
		}

		if (BaseInfo.card_troop_info == null || BaseInfo.card_troop_info.Count == 0)
		{
			BaseInfo.card_troop_info = net_card.card_troop_info;
			return;
		}

		if (net_card.card_troop_info != null)
		{
			for (int i = 0; i < net_card.card_troop_info.Count; ++i)
			{
				NetCardTroopInfo troop_info = net_card.card_troop_info[i];
				if (troop_info == null) { continue; }
				// Entries with troop_type 0 or no troop number are skipped as empty placements.
				if ((byte)troop_info.troop_type == 0 || troop_info.troop_no == NTroopsNo.TroopsNo_None) { continue; }
				if (BaseInfo.card_troop_info.Find( s => ((s.troop_type == troop_info.troop_type) && (s.troop_no == troop_info.troop_no))) != null )
				{
					continue;
				}
				BaseInfo.card_troop_info.Add(troop_info);
			}
		}
	}

	/// <summary>
	/// 스킬 정보 업데이트
	/// </summary>
	public void SetSkillInfo(List<NCardSkillInfo> skillInfoList)
	{
		_baseInfo.card_skill_info = skillInfoList;
		// Rebuilding rereads each skill's level from the new list. Skills missing from it get a
		// new level-1 record added.
		BuildSkillInstance();
	}

	/// <summary>
	/// 133 | 액세서리 함성시키기
	/// </summary>
	/// <param name="equipList"></param>
	public bool EquipItem(List<NItemInfo> equipList)
	{
		if (equipList == null)
		{
			return false;
		}

		return EquipItem(equipList.ToArray());
	}

	/// <summary>
	/// Stops at the first item that fails. Items equipped before it stay equipped, and later items
	/// are not tried.
	/// </summary>
	public bool EquipItem(NItemInfo[] equipList)
	{
		if (equipList == null)
		{
			return false;
		}

		foreach (var item in equipList)
		{
			if (EquipItem(item) == false)
			{
				return false;
			}
		}

		return true;
	}

    /// <summary>
    /// Rejects an item whose item_seq is already equipped or whose item data cannot be resolved. On
    /// success the item is added to both _equipList and BaseInfo.equip_items. Skill instances are
    /// not rebuilt here.
    /// </summary>
    public bool EquipItem(NItemInfo equipItem)
    {
        if (FindEquipItem(equipItem.item_seq) != null)
        {
            return false;
        }

		var newInst = new NItemInstance(equipItem);
		if (newInst.ItemData == null)
		{
			return false;
		}

		if (_equipList == null)
		{
			_equipList = new List<NItemInstance>();
		}
		_equipList.Add(newInst);

		if (_baseInfo.equip_items == null)
        {
            _baseInfo.equip_items = new List<NItemInfo>();
        }
        _baseInfo.equip_items.Add(equipItem);

        return true;
    }

	/// <summary>
	/// Unlike the NItemInfo overload, this skips the item-data check and gives no result. It
	/// records the instance's own BaseInfo in equip_items.
	/// </summary>
	public void EquipItem(NItemInstance equipItem)
	{
		if (FindEquipItem(equipItem.ItemSeq) != null)
		{
			return;
		}

		if (_equipList == null)
		{
			_equipList = new List<NItemInstance>();
		}
		_equipList.Add(equipItem);

		if (_baseInfo.equip_items == null)
		{
			_baseInfo.equip_items = new List<NItemInfo>();
		}
		_baseInfo.equip_items.Add(equipItem.BaseInfo);
	}

	/// <summary>
	/// 135 | 액세서리 벗기기
	/// </summary>
	/// <param name="unEquipList"></param>
	public void UnEquip(ref List<NItemInstance> unEquipList)
	{
		foreach (var item in unEquipList)
		{
			UnEquip(item);
		}
	}

	public void UnEquip(string item_seq)
	{
		if (_equipList == null)
			return;

		// Matches on the string m_ItemGuid, not on the numeric item_seq used by FindEquipItem.
		NItemInstance itemInst = _equipList.Find(item => item.m_ItemGuid == item_seq);
		if (itemInst != null)
			UnEquip(itemInst);
	}

	/// <summary>
	/// Removal works by object equality. The item's BaseInfo has to be the same object held in
	/// equip_items for that list to shrink.
	/// </summary>
	public void UnEquip(NItemInstance unEquipItem)
	{
		if (_baseInfo.equip_items != null)
		{
			_baseInfo.equip_items.Remove(unEquipItem.BaseInfo);
		}

		if (_equipList != null)
		{
			_equipList.Remove(unEquipItem);
		}
	}

	/// <summary>
	/// 아이템 조회
	/// </summary>
	/// <param name="item_seq"></param>
	/// <returns></returns>
	public NItemInstance FindEquipItem(ulong item_seq)
    {
        if (_equipList == null)
        {
            return null;
        }

        NItemInstance result = null;

        // Linear scan that skips null slots and returns the first match, or null.
        for (int i = 0; i < _equipList.Count; ++i)
        {
            if (_equipList[i] == null)
                continue;

            if (_equipList[i].ItemSeq == item_seq)
            {
                result = _equipList[i];
                break;
            }
        }

        return result;
    }

	/// <summary>
	/// 카드의 아이템 타입(무기,방어구,장갑,신발,링,목걸이) 별로 복수 개 장착 고려하여 검색 가능
	/// </summary>
	/// <param name="itemType"></param>
	/// <param name="order">몇 번째로 조회된 해당 타입의 아이템 인지 전달</param>
	/// <returns></returns>
	public NItemInstance FindEquipItemByItemType(NItemType itemType, int order)
	{
		if (_equipList == null)
		{
			return null;
		}

		List<NItemInstance> searchRes;
		// FindAll keeps equip-list order, so order is a zero-based position among items of that
		// type. For example, with two rings, 0 gives the first, 1 the second, and 2 gives null.
		searchRes = _equipList.FindAll(itemInfo =>
		{
			if (itemInfo.ItemData != null && itemInfo.ItemData.m_ItemType == itemType)
			{
				return true;
			}

			return false;
		});

		if (order < searchRes.Count)
		{
			return searchRes[order];
		}

		return null;
	}

	public NItemInstance GetEquipItemByGuid(string guid)
    {
        if (_equipList != null)
        {
            var result = _equipList.Find(
                item =>
                {
                    // The guid string is parsed again for every element that has a BaseInfo, and a
                    // non-numeric guid throws a FormatException at that point.
                    if( item.BaseInfo != null && item.BaseInfo.item_seq == Convert.ToUInt64(guid) )
                        return true;

                    return false;
                }
                );

            return result;
        }

        return null;
    }

	public NItemInstance GetEquipItemByGuid(ulong guid)
	{
		if (_equipList != null)
		{
			var result = _equipList.Find(
				item =>
				{
					if (item.BaseInfo != null && item.BaseInfo.item_seq == guid)
						return true;

					return false;
				}
				);

			return result;
		}

		return null;
	}

	/// <summary>
	/// 아이템 인덱스로 장착 아이템 조회
	/// </summary>
	/// <param name="itemIndex"></param>
	/// <returns></returns>
	public NItemInstance GetEquipItemByItemIndex(int itemIndex)
    {
        if (_equipList != null)
        {
            var result = _equipList.Find(
                item =>
                {
                    // Unlike the guid lookups, this reads item.BaseInfo without a null check.
                    if (item.BaseInfo.item_index == itemIndex)
                        return true;

                    return false;
                }
                );

            return result;
        }

        return null;
    }

    public NItemInstance GetEquipItem(NItemType itemType)
    {
        if (_equipList != null)
        {
            var result = _equipList.Find(
                item =>
                {
                    if (item.GetItemType() == itemType)
                        return true;

                    return false;
                }
                );

            return result;
        }

        return null;
    }

    public NItemInstance GetEquipItemByMaterial(int mat)
    {
        if (_equipList != null)
        {
            var result = _equipList.Find(
                item =>
                {
                    if (item.GetMaterial() == mat)
                        return true;

                    return false;
                }
                );

            return result;
        }

        return null;
    }

    /// <summary>
    /// Maps an item to a slot 0 to 5 in the order weapon, armor, gloves, shoes, ring, necklace. It
    /// returns -1 for a null item, missing item data, or any other type, such as DevilCrystal.
    /// </summary>
    public static int GetItemEquipPartIndex(NItemInstance itemInst)
    {
        if (itemInst != null && itemInst.ItemData != null)
        {
            return GetItemEquipPartIndex(itemInst.ItemData.m_ItemType);
        }

        return -1;
    }

    public static int GetItemEquipPartIndex(NItemType eType)
    {
        int result = -1;

        switch (eType)
        {
            case NItemType.Weapon: result = 0; break;
            case NItemType.Armor: result = 1; break;
            case NItemType.Gloves: result = 2; break;
            case NItemType.Shose: result = 3; break;
            case NItemType.Ring: result = 4; break;
            case NItemType.Necklace: result = 5; break;
        }

        return result;
    }

	/// <summary>
	/// 136 | 보유 카드 정보 조회
	/// </summary>
	/// <returns></returns>
	public NJobType GetJobType()
	{
		return CardData != null ? CardData.m_JobType : NJobType.None;
	}

	/// <summary>
	/// 현재 카드의 사거리 리턴
	/// </summary>
	/// <returns></returns>
	public float GetSerchRange()
	{
		// Fixed at 100 for every card.
		return 100;
	}

	/// <summary>
	/// 강화포인트
	/// </summary>
	/// <param name="enhancePoint"></param>
	public void SetEnchancePoint(int enhancePoint)
	{
		// Stores the raw points, then derives the enhancement level from them using the card's
		// initial grade through NCardData.EnhancePoint2Enhance.
		BaseInfo.card_enhance_point = (uint)enhancePoint;
		_cardEnhance = NCardData.EnhancePoint2Enhance((ushort)CardData.m_InitGrade, (uint)enhancePoint);
	}

	public uint EnhancePoint
	{
		get { return BaseInfo.card_enhance_point; }
	}

	public void SetEnchance(int enchant)
	{
		// Overrides the enhancement level without touching the stored points, so the two can
		// disagree until SetEnchancePoint or the BaseInfo setter recomputes it.
		_cardEnhance = enchant;
	}

	public int GetCardEnhance()
	{
		return _cardEnhance;
	}

	public int GetCardGrade()
	{
		return CardData.m_InitGrade;
	}

	public Color GetCardGradeColor()
	{
		// Grades 1 to 3 and any unlisted grade use white.
		switch (GetCardGrade())
		{
			case 1: return Color.white;
			case 2: return Color.white;
			case 3: return Color.white;
			case 4: return Color.magenta;
			case 5: return Color.red;
			case 6: return Color.yellow;
		}

		return Color.white;
	}

	public UIAtlas GetCardAtlas()
	{
		return CardData.GetCardAtlas();
	}

	public string GetCardSpriteName()
	{
		return CardData.m_IconSpriteName;
	}

	public string GetCardName()
	{
		return m_CardData == null ? String.Empty : m_CardData.GetCardNameNS();
	}

	public string GetCardDesignation()
	{
		return m_CardData == null ? String.Empty : m_CardData.GetCardDesignationNS();
	}

	public NCardData GetCardDemoteCardData()
	{
		return NDataManager.sm_Instance.FindCardData(CardData.m_DemoteIdx);
	}

	public NCardData GetCardPromoteCardData()
	{
		return NDataManager.sm_Instance.FindCardData(CardData.m_PromoteIdx);
	}

	public int GetSkillLevel(int skillIndex)
	{
		int result = 1;

		// Returns 1 when BaseInfo has no record for this skill index.
		NCardSkillInfo netSkillInfo = BaseInfo.GetNetSkillInfo(skillIndex);

		if (netSkillInfo != null)
			result = netSkillInfo.skill_level;

		return result;
	}

	public bool EquipItemPermission(NItemInstance itemInst)
	{
		if (itemInst == null || itemInst.ItemData == null)
		{
			return false;
		}

		// An item with job type None fits any card. Any other item must match this card's job type
		// exactly.
		if (itemInst.ItemData.m_JobType == NJobType.None ||
			CardData.m_JobType == itemInst.ItemData.m_JobType)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Deck 을 편성하는 타입(Gate 제외)중 하나에 배치중인지...
	/// </summary>
	/// <returns></returns>
	public bool IsEquipDeck()
	{
		// Walks every integer value from Troop_Base to Troop_Spot_Boss inclusive, except the guild
		// type. A type counts only when it has a troop number above None and a slot position above
		// 0.
		for (int type = (int)TroopType.Troop_Base; type <= (int)TroopType.Troop_Spot_Boss; type++)
		{
            TroopType troopType = (TroopType)type;

            if (troopType == TroopType.Troop_Guild)
                continue;

			if (GetTroopNo(troopType) > NTroopsNo.None && GetDeckSlotPos(troopType) > 0)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// 길드 관문 Deck 배치 중인지...
	/// </summary>
	/// <returns></returns>
	public bool IsEquipGateDeck()
	{
		// Same test as IsEquipDeck, but only for the guild troop type.
		if (GetTroopNo(TroopType.Troop_Guild) > NTroopsNo.None && GetDeckSlotPos(TroopType.Troop_Guild) > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	#region Cs_Transfer

	/// <summary>
	/// 액세서리 정보
	/// </summary>
	public List<NItemInstance> m_EquipItems
	{
		get
		{
			return _equipList;
		}
	}

	/// <summary>
	/// 카드 주인 키 값
	/// </summary>
	public UInt64 Owner_Seq
	{
		get { return BaseInfo.user_seq; }
	}

	/// <summary>
	/// 카드 주인 guid(string 타입)
	/// </summary>
	public string Owner_Guid
	{
		get { return BaseInfo.user_seq.ToString(); }
	}

	/// <summary>
	/// 카드 승급 포인트
	/// </summary>
	public byte m_CardPromotePoint
	{
		get { return BaseInfo.card_promotion; }
		set { BaseInfo.card_promotion = value; }
	}

	/// <summary>
	/// 카드 초월횟수
	/// </summary>
	public byte m_CardTranscendence
	{
		get { return BaseInfo.card_transcendence; }
		set { BaseInfo.card_transcendence = value; }
	}

	/// <summary>
	/// 진영 부대 번호 get
	/// </summary>
	/// <param name="troopType"></param>
	/// <returns></returns>
	public NTroopsNo GetTroopNo(TroopType troopType)
	{
		return BaseInfo.GetTroopNo(troopType);
	}

	/// <summary>
	/// 진영 부대 번호 get
	/// </summary>
	/// <param name="troopType"></param>
	/// <param name="troopsNo"></param>
	/// <returns></returns>
	public NTroopsNo GetTroopNo(TroopType troopType, NTroopsNo troopsNo)
	{
		return BaseInfo.GetTroopNo(troopType, troopsNo);
	}

	/// <summary>
	/// 진영 부대 번호 set
	/// </summary>
	/// <param name="troopType"></param>
	/// <param name="troopsNo"></param>
	public void SetTroopNo(TroopType troopType, NTroopsNo troopsNo)
	{
		BaseInfo.SetTroopNo(troopType, troopsNo);
	}

	public byte GetDeckSlotPos(TroopType troopType)
	{
		return BaseInfo.GetDeckSlotPos(troopType);
	}

	public byte GetDeckSlotPos(TroopType troopType, NTroopsNo troopsNo)
	{
		return BaseInfo.GetDeckSlotPos(troopType, troopsNo);
	}

	public void SetDeckSlotPos(TroopType troopType, NTroopsNo troopsNo, byte slot)
	{
		BaseInfo.SetDeckSlotPos(troopType, troopsNo, slot);
	}

	/// <summary>
	/// 카드 exp get/set
	/// (카드 레벨 수치를 변경한다)
	/// </summary>
	public int m_CardExp
	{
		// Convert.ToInt32 throws OverflowException if the stored unsigned exp exceeds
		// int.MaxValue.
		get { return Convert.ToInt32(BaseInfo.card_exp); }
		set
		{
			// The level before this update is kept so threshold crossings can be detected.
			int defLevel = this._cardLevel;

			BaseInfo.card_exp = (uint)value;
			_cardLevel = NDataManager.GetCardLevel(
				GetCardGrade(),
				BaseInfo.card_exp,
				BaseInfo.card_transcendence);

			// The effect flags only switch on. The flag is raised when this update moves the level
			// from below the threshold to at or above it, and it stays true until something
			// outside sets it back. For example, a threshold of 20 with the level going from 19 to
			// 21 sets the flag, while going from 21 to 22 leaves it unchanged.
			if (this.IsRingUnLockEffect == false)
			{
				this.IsRingUnLockEffect = defLevel < (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING &&
									      this._cardLevel >= (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING;
			}

			if( this.IsNecklaceUnLockEffect == false )
			{
				this.IsNecklaceUnLockEffect = defLevel < (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE &&
											  this._cardLevel >= (int)NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE;
			}

			// Uses the base MaxCardLevel, not the transcendence-raised MaxLevel. The user's
			// card-library entry, keyed by card index, is marked as max level the first time that
			// cap is crossed.
			if (defLevel < (int)NConstantsCS.Restriction.MaxCardLevel && this._cardLevel >= (int)NConstantsCS.Restriction.MaxCardLevel)
			{
				NCardLIbraryInfo cardLibInfo = null;
				NUserInstance.sm_Instance.ExistedCardData.TryGetValue(Convert.ToUInt32(m_CardIndex), out cardLibInfo);
				if (cardLibInfo != null && !cardLibInfo.is_max_level)
				{
					cardLibInfo.is_max_level = true;
				}
			}
		}
	}

	/// <summary>
	/// 카드 인덱스
	/// </summary>
	public UInt32 m_CardIndex
	{
		get { return BaseInfo.card_index; }
	}

	/// <summary>
	/// 카드 정보
	/// </summary>
	public NCardData m_CardData
	{
		get
		{
			return _cardData;
		}
	}

	/// <summary>
	/// 신형 Guid
	/// </summary>
	public string m_CardGuid
	{
		// Decimal string of card_seq. The setter parses it back, and non-numeric text throws a
		// FormatException.
		get { return _baseInfo.card_seq.ToString(); }
		set { _baseInfo.card_seq = Convert.ToUInt64(value); }
	}

	#region Skill Instance

	/// <summary>
	/// Discards all earlier instances and rebuilds each slot from the card data. Slots with no
	/// source skill stay null, because UpdateSkillInstance returns early on null data. The devil
	/// slot reads the equipped DevilCrystal, so _equipList must already be current.
	/// </summary>
	public void BuildSkillInstance()
	{
		m_SkillInstList = new NSkillInstance[13];
		for (int i = 0; i < m_SkillInstList.Length; ++i)
		{
			NSkillData skill_data = null;
			NItemData item_data = null;
			NSKillInstType enumType = (NSKillInstType)i;

			switch (enumType)
			{
				// Skill_Leader
				case NSKillInstType.Skill_Leader:
					if (_cardData.m_LeaderSkillData != null)
						skill_data = _cardData.m_LeaderSkillData;
					break;

				// Skill_Base1...Skill_Base3
				case NSKillInstType.Skill_Base1:
				case NSKillInstType.Skill_Base2:
				case NSKillInstType.Skill_Base3:
					{
						// Base skill slots map to m_BaseSkillDatas[i - 1]. For example, the slot
						// with integer value 2 reads element 1. Out-of-range or null entries leave
						// the slot empty.
						int idx = i - 1;
						if (idx < 0) idx = 0;

						if (_cardData.m_BaseSkillDatas != null &&
							idx < _cardData.m_BaseSkillDatas.Length &&
							_cardData.m_BaseSkillDatas[idx] != null)
						{
							skill_data = _cardData.m_BaseSkillDatas[idx];
						}
					}
					break;

				// Skill_Cri
				case NSKillInstType.Skill_Cri:
					if (_cardData.m_CriticalSkillData != null)
						skill_data = _cardData.m_CriticalSkillData;
					break;

				// Skill_Active1...Skill_Active5
				case NSKillInstType.Skill_Active1:
				case NSKillInstType.Skill_Active2:
				case NSKillInstType.Skill_Active3:
				case NSKillInstType.Skill_Active4:
				case NSKillInstType.Skill_Active5:
					{
						// Active slots map to m_ActiveSkillDatas[i - 5]. For example, integer
						// value 7 reads element 2.
						int idx = i - 5;
						if (idx < 0) idx = 0;

						if (_cardData.m_ActiveSkillDatas != null &&
							idx < _cardData.m_ActiveSkillDatas.Length &&
							_cardData.m_ActiveSkillDatas[idx] != null)
						{
							skill_data = _cardData.m_ActiveSkillDatas[idx];
						}
					}
					break;

				// Skill_Ultimate
				case NSKillInstType.Skill_Ultimate:
					// The ultimate slot is only filled when the active-skill array also exists.
					if (_cardData.m_ActiveSkillDatas != null && _cardData.m_UltimateSkillData != null)
						skill_data = _cardData.m_UltimateSkillData;
					break;

				// Skill_Devil
				case NSKillInstType.Skill_Devil:
					{
						NItemInstance devilInst = GetEquipItem(NItemType.DevilCrystal);
						if (devilInst != null && devilInst.ItemData != null && devilInst.ItemData.m_SkillData != null)
						{
							skill_data = devilInst.ItemData.m_SkillData;
							item_data = devilInst.ItemData;
						}
					}
					break;
			}

			UpdateSkillInstance(enumType, skill_data, item_data);
		}
	}

	/// <summary>
    /// 스킬 정보 수정/삽입
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="skill_data"></param>
	/// <param name="item_data"></param>
    /// <param name="skill_info"></param>
	public void UpdateSkillInstance(NSKillInstType eType, NSkillData skill_data, NItemData item_data, NCardSkillInfo skill_info = null)
	{
		int index = (int)eType;

		if (m_SkillInstList == null || 
            index >= m_SkillInstList.Length ||
            skill_data == null)
        {
            return;
        }

		if (m_SkillInstList[index] == null)
		{
			m_SkillInstList[index] = NSkillInven.CreateSkillInstance();
		}

		m_SkillInstList[index].m_SkillData = skill_data;
		m_SkillInstList[index].m_ItemData = item_data;

		m_SkillInstList[index].m_SkillType = eType;
		m_SkillInstList[index].m_SkillLevel = 1;

		if (BaseInfo == null)
            return;

		NCardSkillInfo netSkillInfo = null;
		netSkillInfo = BaseInfo.GetNetSkillInfo(m_SkillInstList[index].m_SkillData.m_SkillIndex);

		if (netSkillInfo == null)
		{
			if (skill_info != null)
				netSkillInfo = skill_info;
			else
			{
				netSkillInfo = new NCardSkillInfo();
				netSkillInfo.card_seq = BaseInfo.card_seq;
				netSkillInfo.skill_index = NUtil.IntToUint(m_SkillInstList[index].m_SkillData.m_SkillIndex);
				netSkillInfo.skill_level = 1;
			}

			BaseInfo.AddNetSkillInfo(netSkillInfo);
		}
		else
		{
			if (skill_info != null)
				netSkillInfo = skill_info;
		}

		m_SkillInstList[index].SkillLevel = netSkillInfo.skill_level;
	}

	/// <summary>
	/// Drops the skill's record from BaseInfo as well as clearing the slot, so a later rebuild
	/// recreates it at level 1.
	/// </summary>
	public void RemoveSkillInstance(NSKillInstType eType)
	{
		int index = (int)eType;

		if (m_SkillInstList == null || 
            index >= m_SkillInstList.Length ||
            m_SkillInstList[index] == null)
        {
            return;
        }

		if (m_SkillInstList[index].m_SkillData != null)
		{
			BaseInfo.RemoveNetSkillInfo(m_SkillInstList[index].m_SkillData.m_SkillIndex);
		}

		m_SkillInstList[index] = null;
	}
	
	public NSkillInstance GetSkillInst(NSkillData skillData)
	{
		if (m_SkillInstList == null)
			return null;

		for (int i = 0; i < m_SkillInstList.Length; ++i)
		{
			// Matches by reference to the same NSkillData object.
			if (m_SkillInstList[i] != null && m_SkillInstList[i].m_SkillData == skillData)
			{
				return m_SkillInstList[i];
			}
		}

		return null;
	}

	public NSkillInstance GetSkillInst(NSKillInstType skillInstType)
	{
		if (m_SkillInstList == null)
			return null;

		int index = (int)skillInstType;
		if (index < m_SkillInstList.Length)
			return m_SkillInstList[index];

		return null;
	}
	/// <summary>
	/// Searches by the skill's m_SkillIndex, not by slot position. This differs from the
	/// NSKillInstType overload.
	/// </summary>
	public NSkillInstance GetSkillInst(int index)
	{
		if (m_SkillInstList != null)
		{
			foreach (var item in m_SkillInstList)
			{
				if (item == null)
				{
					continue;
				}

				if (item.m_SkillData == null)
				{
					continue;
				}

				if (item.m_SkillData.m_SkillIndex == index)
				{
					return item;
				}
			}
		}

		return null;
	}
	#endregion

	#region Period

	private void SetPeriodTime(NCardInfo baseInfo)
	{
		if (baseInfo != null)
		{
			// The state resets to P_NONE first, so any expire type not listed leaves no active
			// period.
			m_PeriodType = NCardInstance.PeriodType.P_NONE;
			switch (baseInfo.expire_type)
			{
				case NItemExpireType.PeriodEnable:
				case NItemExpireType.AttendenceEnable:
					m_PeriodType = NCardInstance.PeriodType.P_Progress;
					// The total is the whole span from registration to expiry. For example,
					// registration at 10:00 and expiry at 12:00 gives 7200 seconds.
					m_PeriodTotalTimeSpan = baseInfo.expire_date - baseInfo.reg_date;
					m_PeriodTotalTime = m_PeriodTotalTimeSpan.TotalSeconds;
					break;
				case NItemExpireType.PeriodDisable:
				case NItemExpireType.AttendenceDisable:
					m_PeriodType = NCardInstance.PeriodType.P_END;
					break;
			}
		}
	}

	public void SetPeriodTime(NItemExpireType type, DateTime expireDate)
	{
		if (_baseInfo != null)
		{
			// The registration time becomes the current server time, so the total span is measured
			// from this call.
			_baseInfo.reg_date = NSession.sm_Session.GetServerTimeNow();
			_baseInfo.expire_date = expireDate;
			_baseInfo.expire_type = type;
			SetPeriodTime(_baseInfo);
		}
	}

	public double GetPeriodTotalTimeSeconds()
	{
		return m_PeriodTotalTime;
	}

	public TimeSpan GetPeriodTotalTimeSpan()
	{
		return m_PeriodTotalTimeSpan;
	}

	/// <summary>
	/// Reads the remaining time against server time and returns 0 unless the period is in progress.
	/// When time has run out it also switches the state to P_END and turns the expire type into its
	/// disabled form. For example, expiry at 12:00 read at 11:59:30 gives 30; read at 12:00:05 it
	/// gives 0 and ends the period.
	/// </summary>
	public double GetPeriodSpareTimeSeconds()
	{
		double sec = 0;
		if (_baseInfo != null && NSession.sm_Session != null && m_PeriodType == NCardInstance.PeriodType.P_Progress)
		{
			sec = (_baseInfo.expire_date - NSession.sm_Session.GetServerTimeNow()).TotalSeconds;
			if (sec <= 0)
			{
				sec = 0;
				m_PeriodType = NCardInstance.PeriodType.P_END;

				EndPeriodType(_baseInfo.expire_type);
			}
		}
		return sec;
	}

	/// <summary>
	/// TimeSpan version of GetPeriodSpareTimeSeconds with the same switch to the ended state on
	/// expiry.
	/// </summary>
	public TimeSpan GetPeriodSpareTimeSpan()
	{
		TimeSpan result = TimeSpan.Zero;
		if (m_PeriodType == NCardInstance.PeriodType.P_Progress && _baseInfo != null && NSession.sm_Session != null)
		{
			result = _baseInfo.expire_date - NSession.sm_Session.GetServerTimeNow();
			if (result.TotalSeconds <= 0)
			{
				result = TimeSpan.Zero;
				m_PeriodType = NCardInstance.PeriodType.P_END;

				EndPeriodType(_baseInfo.expire_type);
			}
		}
		return result;
	}

	/// <summary>
	/// True for any card that has a period, whether active or ended.
	/// </summary>
	public bool GetPeriodCheck()
	{
		bool result = false;
		if (_baseInfo != null)
		{
			switch (_baseInfo.expire_type)
			{
				case NItemExpireType.PeriodEnable:
				case NItemExpireType.PeriodDisable:
				case NItemExpireType.AttendenceEnable:
				case NItemExpireType.AttendenceDisable:
					result = true;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// True only for the two disabled expire types.
	/// </summary>
	public bool GetPeriodEndCheck()
	{
		bool result = false;
		if (_baseInfo != null)
		{
			switch (_baseInfo.expire_type)
			{
				case NItemExpireType.AttendenceDisable:
				case NItemExpireType.PeriodDisable:
					result = true;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// True only for the two enabled expire types.
	/// </summary>
	public bool GetPeriodPressChek()
	{
		bool result = false;
		if (_baseInfo != null)
		{
			switch (_baseInfo.expire_type)
			{
				case NItemExpireType.AttendenceEnable:
				case NItemExpireType.PeriodEnable:
					result = true;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Elapsed fraction of the period. For example, a total of 7200 seconds with 1800 remaining
	/// gives (7200 - 1800) / 7200 = 0.75. Reading the remaining time can end the period, which then
	/// yields 1. An ended period returns 1, and no period returns 0.
	/// </summary>
	public float GetPeriodPercent()
	{
		float percent = 0;
		if (_baseInfo != null)
		{
			if (m_PeriodType == NCardInstance.PeriodType.P_Progress)
			{
				percent = (((float)GetPeriodTotalTimeSeconds() - (float)GetPeriodSpareTimeSeconds()) / (float)GetPeriodTotalTimeSeconds());
			}
			else if (m_PeriodType == NCardInstance.PeriodType.P_END)
			{
				percent = 1;
			}
		}
		return percent;
	}

	/// <summary>
	/// Turns each enabled expire type into its disabled counterpart and leaves other types
	/// unchanged.
	/// </summary>
	private void EndPeriodType(NItemExpireType type)
	{
		if (_baseInfo != null)
		{
			switch (type)
			{
				case NItemExpireType.AttendenceEnable:
					_baseInfo.expire_type = NItemExpireType.AttendenceDisable;
					break;
				case NItemExpireType.PeriodEnable:
					_baseInfo.expire_type = NItemExpireType.PeriodDisable;
					break;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// 카드 어빌리티 데이터
	/// </summary>
	/// <param name="teamFlag"></param>
	/// <returns></returns>
	public NAbilityData GetAbilityData(NTeamFlag teamFlag)
	{
		if (m_CardData == null)
			return null;

		return m_CardData.m_AbilityData;
	}

	public NCardFactorData GetCardFactor(NTeamFlag teamFlag)
	{
		if (m_CardData == null)
			return null;

		return m_CardData.m_CardFactor;
	}
	
	public int CompareTo(NCardInstance other)
	{
		// Orders ascending by card index.
		return Convert.ToInt32(BaseInfo.card_index).CompareTo(Convert.ToInt32(other.BaseInfo.card_index));
	}

	/// <summary>
	/// Replaces _equipList with fresh instances built from equip_items. If equip_items is null, the
	/// existing list is kept. Unlike EquipItem, items whose data cannot be resolved are not
	/// filtered out.
	/// </summary>
	public void BuildEquipItem()
	{
		if (_baseInfo == null || _baseInfo.equip_items == null)
		{
			return;
		}

		_equipList = new List<NItemInstance>();
		foreach (var itemInfo in _baseInfo.equip_items)
		{
			_equipList.Add(new NItemInstance(itemInfo));
		}
	}

	public static Comparison<NCardInstance> DefaultComparison = delegate(NCardInstance p1, NCardInstance p2)
	{
		// Ascending by the card table's initial grade.
		return p1.CardData.m_InitGrade.CompareTo(p2.CardData.m_InitGrade);
	};

	public static Comparison<NCardInstance> CardIndexComparison = delegate (NCardInstance p1, NCardInstance p2) 
	{
		return Convert.ToInt32(p1.BaseInfo.card_index).CompareTo(Convert.ToInt32(p2.BaseInfo.card_index));
	};

	/// <summary>
	/// The stat orders below read the card table's initial ability values through NUtil.CompareTo,
	/// so level, exp and equipment do not affect them. They need CardData and its m_AbilityData to
	/// be non-null.
	/// </summary>
	public static Comparison<NCardInstance> AttackComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitAD, (int)p2.CardData.m_AbilityData.m_InitAD);
	};
	public static Comparison<NCardInstance> MagicComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitAD, (int)p2.CardData.m_AbilityData.m_InitAD);
	};

	public static Comparison<NCardInstance> DefenceComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitArmor, (int)p2.CardData.m_AbilityData.m_InitArmor);
	};
	public static Comparison<NCardInstance> RegistComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitResist, (int)p2.CardData.m_AbilityData.m_InitResist);
	};

	public static Comparison<NCardInstance> LifeComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitHP, (int)p2.CardData.m_AbilityData.m_InitHP);
	};
	public static Comparison<NCardInstance> ManaComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((int)p1.CardData.m_AbilityData.m_InitMana, (int)p2.CardData.m_AbilityData.m_InitMana);
	};
	public static Comparison<NCardInstance> CriticalComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		return NUtil.CompareTo((float)p1.CardData.m_AbilityData.m_InitFatalChance, (float)p2.CardData.m_AbilityData.m_InitFatalChance);
	};

	/// <summary>
	/// 1.덱에 배치하지 않은 카드
	///   1-1. 단 파병 대기열에는 있을 수 있다.
	/// 
	/// </summary>
	public static Comparison<NCardInstance> EquipItemComparison = delegate (NCardInstance p1, NCardInstance p2)
	{
		bool p1_equip = p1.IsEquipDeck();
		bool p2_equip = p2.IsEquipDeck();

		if (p1_equip == false && p2_equip == true)
		{
			return 1;
		}
		else if (p1_equip == true && p2_equip == true)
		{
			if ((int)p1.GetTroopNo(TroopType.Troop_Base) > (int)p2.GetTroopNo(TroopType.Troop_Base))
			{
				return 1;
			}
			else if ((int)p1.GetTroopNo(TroopType.Troop_Base) < (int)p2.GetTroopNo(TroopType.Troop_Base))
			{
				return -1;
			}
			else
			{
				if (p1.GetCardGrade() > p2.GetCardGrade())
				{
					return -1;
				}
				else if (p1.GetCardGrade() < p2.GetCardGrade())
				{
					return 1;
				}
			}
		}
		else if (p1_equip == true && p2_equip == false)
		{
			return -1;
		}
		else if (p1_equip == false && p2_equip == false)
		{
			bool p1_equip_2 = p1.IsSendTroop;
			bool p2_equip_2 = p2.IsSendTroop;

			if (p1_equip_2 == false && p2_equip_2 == true)
			{
				return 1;
			}
			else if (p1_equip_2 == true && p2_equip_2 == true)
			{
				if ((int)p1.GetTroopNo(TroopType.Troop_Base) > (int)p2.GetTroopNo(TroopType.Troop_Base))
				{
					return 1;
				}
				else if ((int)p1.GetTroopNo(TroopType.Troop_Base) < (int)p2.GetTroopNo(TroopType.Troop_Base))
				{
					return -1;
				}
				else
				{
					if (p1.GetCardGrade() > p2.GetCardGrade())
					{
						return -1;
					}
					else if (p1.GetCardGrade() < p2.GetCardGrade())
					{
						return 1;
					}
				}
			}
			else if (p1_equip_2 == true && p2_equip_2 == false)
			{
				return -1;
			}
			else // p1_equip_2 == false && p2_equip_2 == false
			{
				if (p1.GetCardGrade() > p2.GetCardGrade())
				{
					return -1;
				}
				else if (p1.GetCardGrade() < p2.GetCardGrade())
				{
					return 1;
				}

				if (p1.m_CardExp > p2.m_CardExp)
				{
					return -1;
				}
				else if (p1.m_CardExp < p2.m_CardExp)
				{
					return 1;
				}

				if (p1.GetCardEnhance() > p2.GetCardEnhance())
				{
					return -1;
				}
				else if (p1.GetCardEnhance() < p2.GetCardEnhance())
				{
					return 1;
				}

				if (p1.GetJobType() > p2.GetJobType())
				{
					return 1;
				}
				else if (p1.GetJobType() < p2.GetJobType())
				{
					return -1;
				}
			}
		}

		return 0;
	};

	/// <summary>
	/// 현재 카드 정보가 마스터 파우치에 포함됐는지...
	///   마스터 파우치에 없으면 막 내릴 수 있어야 함, 레드 프로토샤크 카드는 파우치에 있을 필요 없다
	/// </summary>
	/// <returns></returns>
	public bool IsMasterCard()
	{
		// Delegates to the user instance using this card's seq as a string.
		return NUserInstance.sm_Instance.IsMasterCard(this.m_CardGuid);
	}

	/// <summary>
	/// 현재 카드 정보가 보유한 카드 정보와 일치하는지...
	/// </summary>
	/// <returns></returns>
	public bool IsMyCard()
	{
		// Looks the card's seq up in the troop dictionary. It returns false when the troop
		// inventory or its dictionary is missing.
		if (NCardTroopInven.sm_Instance != null &&
			NCardTroopInven.sm_Instance.TroopDic != null)
		{
			return NCardTroopInven.sm_Instance.TroopDic.FindCardInst(this.m_CardGuid) != null;
		}

		return false;
	}

	/// <summary>
	/// - 5,6성 + Red, Blue 팩션 카드 또는 전설급 에픽 카드 이면 true
	/// </summary>
	/// <returns></returns>
	public bool IsHighCard()
	{
		// The code requires an initial grade of at least 3 and a nonzero m_CardKinds.
		if (m_CardData != null && m_CardData.m_InitGrade >= 3 && m_CardData.m_CardKinds != 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 주인공 카드 체크
	/// </summary>
	/// <returns></returns>
	public bool IsMainCard()
	{
		// The code requires an initial grade of at least 3 and one of the two card-group values
		// listed.
		if (m_CardData != null && m_CardData.m_InitGrade >= 3)
		{
			if (m_CardData.m_CardGroup == 151 ||
				m_CardData.m_CardGroup == 301)
			{
				return true;
			}
		}

		return false;
	}

	#endregion

	/// <summary>
	/// Merges server-sent data into this instance. Equip items go through EquipItem, so
	/// already-equipped item_seq values are skipped. Troop info is merged first, then the card is
	/// withdrawn from and rejoined to the troop dictionary so its placement follows the merged
	/// info.
	/// </summary>
	public void AppendNetCardInfo(NCardInfo cardInfo)
	{
		if (cardInfo.equip_items != null)
		{
			for (int i = 0; i < cardInfo.equip_items.Count; i++)
			{
				EquipItem(cardInfo.equip_items[i]);
			}
		}

		if (cardInfo.card_troop_info != null)
		{
			UpdateTroopInfo(cardInfo);

			if (NCardTroopInven.sm_Instance != null)
			{
				NCardTroopInven.sm_Instance.TroopDic.Withdraw(this);
				NCardTroopInven.sm_Instance.TroopDic.TroopJoin(this);
			}
		}
	}

	#region Training

	/// <summary>
	/// Estimates the training time still needed to reach MaxLevel, in the same minute units as
	/// ABILITY_TRAINING_EXP_MIN. It returns 0 when already at the cap or when guild or lab data is
	/// missing. If the flag is set, exp already earned in the current training session is
	/// subtracted first.
	/// </summary>
	public double MaxLevelTrainingTime(bool sub_getexp_time = true)
	{
		if (NGuildInven.sm_Instance == null)
			return 0;

		if (Level >= MaxLevel)
			return 0;

		NetGuildLabInfo inf = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
		if( inf == null ) return 0;

		int exp_per = NGuildInven.GetLabAbility_Training_ExpPerTime(inf.labLevel);

		DateTime serverTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		int exp_need = NDataManager.GetCardLevelExp(MaxLevel, this.GetCardGrade()) - m_CardExp;

		if (sub_getexp_time)
		{
			int exp_get = 0;
			NetGuildTrainingInfo trainingInfo = NGuildInven.sm_Instance.FindGuildTraininfo(this.Card_Seq);

			if (trainingInfo != null)
			{
				// Counts only whole training intervals elapsed. For example, 25 minutes against a
				// 10-minute interval yields 2 intervals, times the per-interval exp.
				exp_get = Mathf.FloorToInt(Convert.ToSingle((serverTimeNow - trainingInfo.trainingEnterDate).TotalMinutes)) / Convert.ToInt32(NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN) * exp_per;
			}

			exp_need -= exp_get;
		}

		// The loop rounds the time up to a whole number of intervals. For example, 250 exp needed
		// at 100 exp per interval gives 2.5 intervals, returned as 3 intervals' worth of minutes.
		// A need of zero or less returns 0.
		double time = (exp_need / (float)exp_per) * NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN;

		double Tresult = 0;
		while (time > 0)
		{
			time -= NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN;
			Tresult += NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN;
		}

		return Tresult;
	}

	/// <summary>
	/// Exp earned so far in the current training session, using the same whole-interval formula as
	/// MaxLevelTrainingTime. It returns 0 without a guild, a training lab, or a training record for
	/// this card.
	/// </summary>
	public int GetTrainingEXP()
	{
		if (NGuildInven.sm_Instance == null)
			return 0;

		NetGuildLabInfo inf = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
		if (inf == null) return 0;

		int exp_per = NGuildInven.GetLabAbility_Training_ExpPerTime(inf.labLevel);

		DateTime serverTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		int exp_get = 0;
		NetGuildTrainingInfo trainingInfo = NGuildInven.sm_Instance.FindGuildTraininfo(this.Card_Seq);
		if (trainingInfo != null)
		{
			exp_get = Mathf.FloorToInt(Convert.ToSingle((serverTimeNow - trainingInfo.trainingEnterDate).TotalMinutes)) / Convert.ToInt32(NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN) * exp_per;
		}

		return exp_get;
	}

	#endregion

	/// <summary>
	/// P_NONE means no expiry, P_Progress means counting down to expire_date, and P_END means
	/// expired.
	/// </summary>
	enum PeriodType
	{
		P_NONE,
		P_Progress,
		P_END,
	}
}

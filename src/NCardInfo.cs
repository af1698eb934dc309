/*
 * Holds one card's client-side state (progression values in obscured types, equipment, troop
 * placements and changed skills). It is built either by copying another NCardInfo or by converting
 * a NetCardInfo. Troop placements are NetCardTroopInfo entries keyed by troop type, or by type
 * plus troop number. The two FindCardTroopInfo overloads locate entries, and the Get, Set and
 * Remove methods build on them, with slot 0 meaning not placed. Skill entries are keyed by
 * skill_index and kept unique when added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NCardInfo 
{	
	public ObscuredULong				user_seq			= 0;					//user_seq
	public ObscuredULong				card_seq			= 0;					//카드 시퀀스
	public ObscuredUInt				card_index			= 0;					//카드 식별 인덱스
	public ObscuredUInt				card_exp			= 0;					//영웅 수련치 (경험치)
	public ObscuredUInt				card_enhance_point	= 0;					//강화 패턴 포인트
	public ObscuredByte				card_promotion			= 0;					//계열 승급 단계
	public ObscuredByte				card_transcendence	= 0;					//초월 단계
	public ObscuredByte				card_guild_troop		= 0;					//길드 참전형태, GUILD_TROOP_TPYE
	public ObscuredByte				card_guild_training	= 0;					//길드 훈련 참여여부
	public ObscuredByte				skill_enhance_active1	= 0;					//액티브 스킬1 강화단계
	public ObscuredByte				skill_enhance_active2	= 0;					//액티브 스킬2 강화단계
	public ObscuredByte				skill_enhance_ultimate	= 0;					//궁극기 강화단계
	/// <summary>
	/// Stays null unless a constructor or converter fills it from a non-null source, so readers
	/// must handle null.
	/// </summary>
	public List<NItemInfo>			equip_items			= null;				//장비 정보
	/// <summary>
	/// Null while the card has no placements; SetTroopNo and SetDeckSlotPos create it on first use,
	/// and every reader here checks for null and skips null entries.
	/// </summary>
	public List<NetCardTroopInfo>	card_troop_info		= null;				//용병단 정보
	public List<NCardSkillInfo>		card_skill_info		= null;				//변화된 스킬 정보
	/// <summary>
	/// Unlike the other lists this starts non-null, and neither the copy constructor nor the
	/// converter fills it.
	/// </summary>
	public List<NCardStateInfo>     userCardStateList   = new List<NCardStateInfo>();

	public DateTime					reg_date			= DateTime.MinValue;	//등록일
	public DateTime					expire_date			= DateTime.MinValue;	//카드 만기일
	public NItemExpireType				expire_type			= 0;					//카드 만기 타입 (0 ? 기간 제한없음, 1 : 특정 기간제)	
	public ObscuredByte				is_lock				= 0;					//0 : 잠금, 1 : 공개
	public ObscuredByte					road_trial_hp_rate	= 0;					//용병의 길 hp 회복비율
	public ObscuredByte					road_trial_mp_rate	= 0;					//용병의 길 mp 회부비율
	public ObscuredUShort               road_trial_enter_day= 0;                 //용병의 길 등록일 

	public NCardInfo( NCardInfo refNetCardInfo ) 
	{
		user_seq			= refNetCardInfo.user_seq;
		card_seq			= refNetCardInfo.card_seq;
		card_index			= refNetCardInfo.card_index;
		card_exp			= refNetCardInfo.card_exp;
		card_enhance_point	= refNetCardInfo.card_enhance_point;
		card_promotion			= refNetCardInfo.card_promotion;
		card_transcendence	= refNetCardInfo.card_transcendence;
		card_guild_troop		= refNetCardInfo.card_guild_troop;
		card_guild_training	= refNetCardInfo.card_guild_training;
		skill_enhance_active1	= refNetCardInfo.skill_enhance_active1;
		skill_enhance_active2	= refNetCardInfo.skill_enhance_active2;
		skill_enhance_ultimate	= refNetCardInfo.skill_enhance_ultimate;
		
		// Equipment and troop entries are copied item by item through their copy constructors, so
		// adding or removing entries in the copy's lists leaves the source's lists unchanged.
		if (refNetCardInfo.equip_items != null)
		{
			equip_items = new List<NItemInfo>();
			
			for (int i = 0; i < refNetCardInfo.equip_items.Count; i++)
			{
				NItemInfo newNItemInfo	= new NItemInfo(refNetCardInfo.equip_items[i]);
				equip_items.Add(newNItemInfo);
			}
		}
		
		if (refNetCardInfo.card_troop_info != null)
		{
			card_troop_info = new List<NetCardTroopInfo>();
			
			for (int i = 0; i < refNetCardInfo.card_troop_info.Count; i++)
			{
				NetCardTroopInfo newNetCardTroopInfo = new NetCardTroopInfo(refNetCardInfo.card_troop_info[i]);
				card_troop_info.Add(newNetCardTroopInfo);
			}
		}
		
		if (refNetCardInfo.card_skill_info != null)
		{
			// The skill list is shared, not copied, so AddNetSkillInfo, RemoveNetSkillInfo or
			// SetSkillLevel on either card is seen by the other.
			card_skill_info = refNetCardInfo.card_skill_info;
		}
		
		reg_date = refNetCardInfo.reg_date;
		expire_date = refNetCardInfo.expire_date;
		expire_type = refNetCardInfo.expire_type;
		is_lock = refNetCardInfo.is_lock;
		road_trial_hp_rate	= refNetCardInfo.road_trial_hp_rate;
		road_trial_mp_rate	= refNetCardInfo.road_trial_mp_rate;
		road_trial_enter_day = refNetCardInfo.road_trial_enter_day;
	}

	public NCardInfo() 
	{		
	}
	
	public NCardInfo(uint cardIndex)
	{
		card_index = cardIndex;
	}

	public NCardInfo(int cardIndex)
	{
		// Negative input wraps in the default unchecked context, e.g. -1 becomes 4294967295.
		card_index = (uint)cardIndex;
	}

	/// <summary>
	/// Returns an empty card rather than null when the source is null, so callers always get an
	/// object. Skill entries go through NCardSkillInfo.ConvertToList, which drops null items.
	/// </summary>
	public static NCardInfo ConverToNCardInfo(NetCardInfo refNetCardInfo)
	{
		NCardInfo netCardInfo = new NCardInfo();

		if (refNetCardInfo == null) { return netCardInfo; }		

		netCardInfo.user_seq			= refNetCardInfo.user_seq;
		netCardInfo.card_seq			= refNetCardInfo.card_seq;
		netCardInfo.card_index			= refNetCardInfo.card_index;			
		netCardInfo.card_exp			= refNetCardInfo.card_exp;			
		netCardInfo.card_enhance_point	= refNetCardInfo.card_enhance_point;	
		netCardInfo.card_promotion		= refNetCardInfo.card_promotion;		
		netCardInfo.card_transcendence	= refNetCardInfo.card_transcendence;	
		netCardInfo.card_guild_troop	= refNetCardInfo.card_guild_troop;	
		netCardInfo.card_guild_training	= refNetCardInfo.card_guild_training;	
		netCardInfo.skill_enhance_active1	= refNetCardInfo.skill_enhance_active1;		
		netCardInfo.skill_enhance_active2	= refNetCardInfo.skill_enhance_active2;		
		netCardInfo.skill_enhance_ultimate	= refNetCardInfo.skill_enhance_ultimate;		

		if (refNetCardInfo.equip_items != null)
		{										
			netCardInfo.equip_items = NItemInfo.ConverToNItemInfoList(refNetCardInfo.equip_items);
		}		

		if (refNetCardInfo.card_troop_info != null)
		{
			netCardInfo.card_troop_info = new List<NetCardTroopInfo>();
			
			for (int i = 0; i < refNetCardInfo.card_troop_info.Count; i++)
			{
				NetCardTroopInfo newNetCardTroopInfo = new NetCardTroopInfo(refNetCardInfo.card_troop_info[i]);
				netCardInfo.card_troop_info.Add(newNetCardTroopInfo);
			}	
		}
		
		if (refNetCardInfo.card_skill_info != null)
		{
			netCardInfo.card_skill_info = NCardSkillInfo.ConvertToList(refNetCardInfo.card_skill_info);
		}
		
		
		netCardInfo.reg_date		= refNetCardInfo.reg_date;
		netCardInfo.expire_date		= refNetCardInfo.expire_date;
		netCardInfo.expire_type		= refNetCardInfo.expire_type;	

		netCardInfo.is_lock			= refNetCardInfo.is_lock;
		netCardInfo.road_trial_hp_rate	= refNetCardInfo.road_trial_hp_rate;
		netCardInfo.road_trial_mp_rate	= refNetCardInfo.road_trial_mp_rate;
		netCardInfo.road_trial_enter_day	= refNetCardInfo.road_trial_enter_day;	

		return netCardInfo;
	}
	
	// 배치된 용병이 있는지 확인
	public bool InTroopCheck()
	{
		if (card_troop_info != null)
		{
			foreach (NetCardTroopInfo cti in card_troop_info) 
			{
				if (cti == null) { continue; }
				
				// Any troop_type above zero counts as a placement; entries whose type is 0 are
				// ignored.
				if (cti.troop_type > 0)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the troop number of the first entry with this type, or TroopsNo_None when there is
	/// none.
	/// </summary>
	public NTroopsNo GetTroopNo(TroopType troopType)
	{
		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType);
		
		if (cardTroopInfo != null)
		{
			return cardTroopInfo.troop_no;
		}
		
		return NTroopsNo.TroopsNo_None;
	}
	
	/// <summary>
	/// Because the match requires troop_no to equal troopsNo, this returns troopsNo itself when the
	/// pair exists and TroopsNo_None otherwise, so it works as a membership test.
	/// </summary>
	public NTroopsNo GetTroopNo(TroopType troopType, NTroopsNo troopsNo)
	{
		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType, troopsNo);
		
		if (cardTroopInfo != null)
		{
			return cardTroopInfo.troop_no;
		}	
		
		return NTroopsNo.TroopsNo_None;
	}
	
	/// <summary>
	/// Matches on type alone, so the first entry of that type has its number overwritten; a new
	/// entry is appended only when no entry of that type exists.
	/// </summary>
	public void SetTroopNo(TroopType troopType, NTroopsNo troopsNo)
	{	

		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType);

		if (cardTroopInfo == null)
		{
			cardTroopInfo = new NetCardTroopInfo();
			cardTroopInfo.troop_type = troopType;
			
			if (card_troop_info == null)
			{
				card_troop_info = new List<NetCardTroopInfo>();
			}			
			
			card_troop_info.Add(cardTroopInfo);
		}

		cardTroopInfo.troop_no = troopsNo;
	}
	
	/// <summary>
	/// Returns 0 when there is no entry, the same value SetDeckSlotPos treats as removal, so 0
	/// reads as not placed.
	/// </summary>
	public byte GetDeckSlotPos(TroopType troopType)
	{
		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType);
		
		if (cardTroopInfo != null)
		{
			return cardTroopInfo.troop_slot;
		}
		
		return 0;
	}
	
	public byte GetDeckSlotPos(TroopType troopType, NTroopsNo troopsNo)
	{
		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType, troopsNo);
		
		if (cardTroopInfo != null)
		{
			return cardTroopInfo.troop_slot;
		}	
		
		return 0;
	}
	
	public void SetDeckSlotPos(TroopType troopType, NTroopsNo troopsNo, byte slot)
	{
		// Slot 0 deletes the type-and-number entry instead of storing 0, so this method never
		// leaves an entry with slot 0.
		if (slot == 0) 
		{
			RemoveCardTroopInfo(troopType, troopsNo);
			return;
		}
		
		NetCardTroopInfo cardTroopInfo = FindCardTroopInfo(troopType, troopsNo);
		
		if (cardTroopInfo == null)
		{
			cardTroopInfo = new NetCardTroopInfo();
			cardTroopInfo.troop_type = troopType;
			cardTroopInfo.troop_no = troopsNo;
			
			if (card_troop_info == null)
			{
				card_troop_info = new List<NetCardTroopInfo>();
			}

			card_troop_info.Add(cardTroopInfo);
		}
		
		cardTroopInfo.troop_no = troopsNo;
		cardTroopInfo.troop_slot = slot;
	}
	
	public void RemoveCardTroopInfo(TroopType troopType)
	{
		if (card_troop_info == null) { return; }
		
		for (int i = 0; i < card_troop_info.Count; i++)
		{
			if (card_troop_info[i] == null) { continue; }
			
			if (card_troop_info[i].troop_type == troopType)
			{
				// Only the first match is removed; breaking right away also avoids reading past
				// the shift that RemoveAt causes.
				card_troop_info.RemoveAt(i);
				break;
			}
		}
	}
	
	public void RemoveCardTroopInfo(TroopType troopType, NTroopsNo troopsNo)
	{
		if (card_troop_info == null) { return; }
		
		for (int i = 0; i < card_troop_info.Count; i++)
		{
			if (card_troop_info[i] == null) { continue; }
			
			if (card_troop_info[i].troop_type == troopType && 
			    card_troop_info[i].troop_no == troopsNo)
			{
				card_troop_info.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Linear scan returning the first match, so when several entries share a type, the later ones
	/// are never returned by this overload.
	/// </summary>
	public NetCardTroopInfo FindCardTroopInfo(TroopType troopType)
	{		
		if (card_troop_info == null) { return null; }
		
		foreach (NetCardTroopInfo ctInfo in card_troop_info) 
		{			
			if (ctInfo == null) { continue; }
			
			if (ctInfo.troop_type == troopType)
			{
				return ctInfo;
			}
		}
		
		return null;
	}
	
	public NetCardTroopInfo FindCardTroopInfo(TroopType troopType, NTroopsNo troopsNo)
	{
		if (card_troop_info == null) { return null; }
		
		foreach (NetCardTroopInfo ctInfo in card_troop_info) 
		{			
			if (ctInfo == null) { continue; }
			
			if (ctInfo.troop_type == troopType && ctInfo.troop_no == troopsNo)
			{
				return ctInfo;
			}
		}
		
		return null;
	}

	public NCardSkillInfo GetNetSkillInfo(int data_key)
	{
		if (card_skill_info != null)
		{
			// Returns the first entry whose skill_index equals data_key, or null when none matches
			// or the list is null.
			return card_skill_info.Find(s => (s != null && s.skill_index == data_key));
		}

		return null;
	}

	/// <summary>
	/// Null input is ignored and the list is created on first add. An entry whose skill_index is
	/// already present is dropped, so the first one added stays.
	/// </summary>
	public void AddNetSkillInfo(NCardSkillInfo newSkillInfo)
	{
		if (newSkillInfo == null) { return ; }
		if (card_skill_info == null)
		{ 
			card_skill_info = new List<NCardSkillInfo>();
		}

		//이미 스킬정보가 존재하는 경우 추가하지 않는다
		if (card_skill_info.Find(s => (s != null && s.skill_index == newSkillInfo.skill_index)) == null)
		{
			card_skill_info.Add(newSkillInfo);
		}
	}

	/// <summary>
	/// Removes only the first entry with this index; nothing happens when it is absent or the list
	/// is null.
	/// </summary>
	public void RemoveNetSkillInfo(int data_key)
	{
		if (card_skill_info != null)
		{
			NCardSkillInfo SkillInfo = card_skill_info.Find(s => (s != null && s.skill_index == data_key));
			if (SkillInfo != null) 
			{
				card_skill_info.Remove(SkillInfo);
			}
		}
	}

	/// <summary>
	/// True for any non-null, non-empty list, even if every entry is null or has troop type 0,
	/// which InTroopCheck would report as not placed.
	/// </summary>
	public bool Exist_Card_troop_info()
	{
		if (card_troop_info != null && card_troop_info.Count > 0)
		{
			return true;
		}

		return false;
	}


	public void SetSkillLevel(int skillIndex, int skillLevel)
	{
		if(card_skill_info == null){
			return;
		}

		for(int i=0; i<card_skill_info.Count; ++i){
			if(card_skill_info[i] != null && card_skill_info[i].skill_index == skillIndex){
				// The cast keeps the low byte in the default unchecked context, e.g. 300 becomes
				// 44. A skill with no entry is not added, so AddNetSkillInfo must come first.
				card_skill_info[i].skill_level = (byte)skillLevel;
				break;
			}
		}
	}
};

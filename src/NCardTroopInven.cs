/*
 * Keeps the player's troop state: the selected deck number, saved through NConfigManager.LastDeck,
 * the formation record set through Organized, and a per-troop-type bitmask of deck numbers whose
 * info was already requested. Request_TroopsInfo consults and sets that bitmask, so each type and
 * deck pair starts the session's Process_TroopsInfo coroutine once until Clear resets it.
 * Request_TroopsDetailInfo instead starts a detail coroutine whenever any card in the deck is
 * flagged dirty. Formation lookups fall back to FormationType_32, and deck and item lookups are
 * passed to NTroopDic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NCardTroopInven : MonoBehaviour
{
	/// <summary>
	/// Bit flags per deck number, matched to NTroopsNo by member name; TroopsNo_2 maps to 4, so
	/// decks 1 and 3 together are 2 | 8 = 10.
	/// </summary>
	public enum NTroopsNoDirty
	{
		Dirty_Clear		= 0,
		TroopsNo_None	= 1,
		TroopsNo_1		= 2,
		TroopsNo_2		= 4,
		TroopsNo_3		= 8,
		TroopsNo_4		= 16,
	}

	/// <summary>
	/// One bitmask per TroopType, indexed by the enum's integer value; ClearDirty allocates it with
	/// 7 entries, so it stays null until Start runs.
	/// </summary>
	private	NTroopsNoDirty[]						_dirtys					= null;
	private	bool									_dirtyFlag				= false;
	/// <summary>
	/// Stored deck; the SelectedTroopsNo getter may report deck 1 instead for single-deck troop
	/// types.
	/// </summary>
	private	NTroopsNo								m_SelectedTroopsNo;
	private	NTroopDic								m_TroopDic				= null;
	private	NetTroopsDisposition					m_TroopsDisposition		= null;

	[HideInInspector]
	public	List<NCardInstance>						m_CardNotifyList		= null;
	public	NSceneStage								m_TryComposeStage;
	public	int										m_CardComposeDiretionType;

	public	static NCardTroopInven					sm_Instance				= null;
	public static bool IsValid() { return sm_Instance != null; }
	public static NCardTroopInven Instance() { return sm_Instance; }

	//--------------------------------------------------------------------------------

	public	bool		GetDirty(TroopType type, NTroopsNo no)
	{
		// Returns true when this deck's bit is still clear, meaning its info has not been
		// requested. It also returns true if the name lookup fails, before Start allocates the
		// array, or when the type's index is 7 or more. Example: with mask 10, TroopsNo_2 tests 10
		// & 4 = 0 and returns true.
		NTroopsNoDirty dirty			= NTroopsNoDirty.Dirty_Clear;
		try
		{
			// Enum.Parse matches by name, so an NTroopsNo member with no same-named NTroopsNoDirty
			// member throws, is logged and counts as not requested.
			dirty						= (NTroopsNoDirty)Enum.Parse(typeof(NTroopsNoDirty), no.ToString());
		}
		catch(Exception e)
		{
			Debug.LogError(e);
			return true;
		}

		int index						= (int)type;
		if(_dirtys != null && index < _dirtys.Length)
		{
			return (_dirtys[index] & dirty) == 0;
		}
		return true;
	}

	public	void		SetDirty(TroopType type, NTroopsNo troopsNo)
	{
		// None is recorded under deck 1's bit.
		if(troopsNo == NTroopsNo.TroopsNo_None)
			troopsNo					= NTroopsNo.TroopsNo_1;

		NTroopsNoDirty dirty			= NTroopsNoDirty.Dirty_Clear;
		try
		{
			dirty						= (NTroopsNoDirty)Enum.Parse(typeof(NTroopsNoDirty), troopsNo.ToString());
		}
		catch(Exception e)
		{
			Debug.LogError(e);
			return;
		}

		int index						= (int)type;
		// Types outside the array are ignored, so GetDirty keeps reporting them as not requested.
		if(_dirtys != null && index < _dirtys.Length)
		{
			_dirtys[index]				|= dirty;
		}
	}

	public	bool		DirtyFlag
	{
		get { return _dirtyFlag; }
		set { _dirtyFlag = value; }
	}

	/// <summary>
	/// Pvp, Raid, DeathTemple and RoadTrial are reported as deck 1 without changing the stored
	/// value; the hero manager's troop type takes precedence over the session's pre-stage type, and
	/// Invade is not in this list.
	/// </summary>
	public	NTroopsNo	SelectedTroopsNo
	{
		get
		{
			NTroopsNo troopsNo			= m_SelectedTroopsNo;
			if(NHeroManager.sm_Instance != null)
			{
				switch(NHeroManager.sm_Instance.GetTroopType())
				{
				case TroopType.Troop_Pvp:
				case TroopType.Troop_Raid:
				case TroopType.Troop_DeathTemple:
				case TroopType.Troop_RoadTrial:
					troopsNo			= NTroopsNo.TroopsNo_1;
					break;
				}
			}
			else if(NSession.sm_Session != null)
			{
				switch(NSession.sm_Session.GetPreStageTroopType(0))
				{
				case TroopType.Troop_Pvp:
				case TroopType.Troop_Raid:
				case TroopType.Troop_DeathTemple:
				case TroopType.Troop_RoadTrial:
					troopsNo			= NTroopsNo.TroopsNo_1;
					break;
				}
			}
			return troopsNo;
		}
		set
		{
			m_SelectedTroopsNo			= value;
			// Every assignment is also saved to NConfigManager.LastDeck, which Start reads back.
			NConfigManager.LastDeck		= (int)m_SelectedTroopsNo;
		}
	}

	/// <summary>
	/// The current stage's troop type from the session, or Troop_Base when there is no session.
	/// </summary>
	public	TroopType	SelectedTroopType
	{
		get
		{
			TroopType troopType			= TroopType.Troop_Base;
			if(NSession.sm_Session != null)
				troopType				= NSession.sm_Session.GetStageTroopType();
			return troopType;
		}
	}

	public	NTroopDic	TroopDic
	{
		get { return m_TroopDic; }
	}

	public	bool		IsRemainCardNotify
	{
		get { return m_CardNotifyList.Count > 0; }
	}

	//--------------------------------------------------------------------------------

	void Awake()
	{
		// The dictionary and notify list are created here so lookups work before Start, while the
		// dirty array waits for Start.
		sm_Instance						= this;
		m_TroopDic						= new NTroopDic();
		m_CardNotifyList				= new List<NCardInstance>();
	}

	void Start()
	{
		// Restores the last deck; a saved None becomes deck 1 and is saved back through the
		// property.
		m_SelectedTroopsNo				= (NTroopsNo)NConfigManager.LastDeck;
		if(m_SelectedTroopsNo == NTroopsNo.TroopsNo_None)
			SelectedTroopsNo			= NTroopsNo.TroopsNo_1;

		ClearDirty();
	}

	void OnDestroy()
	{
		sm_Instance						= null;
	}

	/// <summary>
	/// Empties the deck data and clears every requested bit, so the next Request_TroopsInfo call
	/// fetches again.
	/// </summary>
	public	void		Clear()
	{
		m_TroopDic.Clear();
		ClearDirty();
	}

	private	void		ClearDirty()
	{
		// _dirtyFlag is raised on every reset; apart from that it changes only through DirtyFlag.
		_dirtyFlag						= true;
		if(_dirtys == null)
			_dirtys						= new NTroopsNoDirty[7];

		for(int i=0; i<_dirtys.Length; ++i)
		{
			_dirtys[i]					= NTroopsNoDirty.Dirty_Clear;
		}
	}

	public	bool		SetTroopFormation(List<uint> levelList)
	{
		return true;
	}

	public	bool		Organized(NetTroopsDisposition cardTroopsInfo)
	{
		// GetCampFormation reads and SetCampFormation writes the formation fields of the record
		// stored here.
		m_TroopsDisposition				= cardTroopsInfo;
		return true;
	}

	/// <summary>
	/// Uses the current stage's troop type and deck; returns None when no session exists.
	/// </summary>
	public	NFormationType	GetCampFormation()
	{
		if(NSession.sm_Session != null)
			return GetCampFormation(NSession.sm_Session.GetStageTroopType(), GetTroopsNo());

		return NFormationType.FormationType_None;
	}

	/// <summary>
	/// Without a disposition record the default FormationType_32 is returned.
	/// </summary>
	public	NFormationType	GetCampFormation(TroopType troopType, NTroopsNo troopsNo)
	{
		if(m_TroopsDisposition == null)
			return NFormationType.FormationType_32;

		string formation				= string.Empty;
		switch(troopType)
		{
		case TroopType.Troop_Base:
			// Base and Invade start from slot 1, so a deck number other than 1 to 3, such as
			// TroopsNo_4, reads slot 1.
			formation					= m_TroopsDisposition.formation_1.ToString();
			switch(troopsNo)
			{
			case NTroopsNo.TroopsNo_1:	formation = m_TroopsDisposition.formation_1.ToString();	break;
			case NTroopsNo.TroopsNo_2:	formation = m_TroopsDisposition.formation_2.ToString();	break;
			case NTroopsNo.TroopsNo_3:	formation = m_TroopsDisposition.formation_3.ToString();	break;
			}
			break;
		case TroopType.Troop_Pvp:
			formation					= m_TroopsDisposition.formation_pvp.ToString();
			break;
		case TroopType.Troop_Invade:
			formation					= m_TroopsDisposition.formation_invade_1.ToString();
			switch(troopsNo)
			{
			case NTroopsNo.TroopsNo_1:	formation = m_TroopsDisposition.formation_invade_1.ToString();	break;
			case NTroopsNo.TroopsNo_2:	formation = m_TroopsDisposition.formation_invade_2.ToString();	break;
			case NTroopsNo.TroopsNo_3:	formation = m_TroopsDisposition.formation_invade_3.ToString();	break;
			}
			break;
		case TroopType.Troop_DeathTemple:
			formation					= m_TroopsDisposition.formation_death.ToString();
			break;
		case TroopType.Troop_Raid:
			formation					= m_TroopsDisposition.formation_raid.ToString();
			break;
		case TroopType.Troop_RoadTrial:
			formation					= m_TroopsDisposition.formation_roadTrial.ToString();
			break;
		}

		// The stored number is turned into its decimal string and parsed back into NFormationType.
		// An unlisted troop type leaves the string empty and keeps FormationType_32, and a failed
		// parse or None also gives FormationType_32.
		NFormationType formationType	= NFormationType.FormationType_32;
		if(!string.IsNullOrEmpty(formation))
		{
			try
			{
				formationType			= NEncoder.ParseEnum<NFormationType>(formation);
			}
			catch(Exception)
			{
				return NFormationType.FormationType_32;
			}
		}

		if(formationType == NFormationType.FormationType_None)
			formationType				= NFormationType.FormationType_32;

		return formationType;
	}

	/// <summary>
	/// Writes the formation as a byte into the matching slot; TroopsNo_4, other deck numbers and
	/// unlisted troop types write nothing. Organized must have stored a record first.
	/// </summary>
	public	void		SetCampFormation(TroopType troopType, NTroopsNo troopsNo, NFormationType formationType)
	{
		switch(troopType)
		{
		case TroopType.Troop_Base:
			switch(troopsNo)
			{
			case NTroopsNo.TroopsNo_1:	m_TroopsDisposition.formation_1 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_2:	m_TroopsDisposition.formation_2 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_3:	m_TroopsDisposition.formation_3 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_4:	break;
			}
			break;
		case TroopType.Troop_Pvp:
			m_TroopsDisposition.formation_pvp			= (byte)formationType;
			break;
		case TroopType.Troop_Invade:
			switch(troopsNo)
			{
			case NTroopsNo.TroopsNo_1:	m_TroopsDisposition.formation_invade_1 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_2:	m_TroopsDisposition.formation_invade_2 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_3:	m_TroopsDisposition.formation_invade_3 = (byte)formationType;	break;
			case NTroopsNo.TroopsNo_4:	break;
			}
			break;
		case TroopType.Troop_DeathTemple:
			m_TroopsDisposition.formation_death			= (byte)formationType;
			break;
		case TroopType.Troop_Raid:
			m_TroopsDisposition.formation_raid			= (byte)formationType;
			break;
		case TroopType.Troop_RoadTrial:
			m_TroopsDisposition.formation_roadTrial		= (byte)formationType;
			break;
		}
	}

	/// <summary>
	/// Item queries are passed to the troop dictionary, which Awake creates.
	/// </summary>
	public	bool		IsEquipItem(NItemInstance itemInst)
	{
		if(TroopDic != null)
			return TroopDic.IsEquipItem(itemInst);
		return false;
	}

	public	NItemInstance	FindItemInst(string guid)
	{
		if(TroopDic != null)
			return TroopDic.FindItemInst(guid);
		return null;
	}

	public	NItemInstance	FindItemInst(ulong guid)
	{
		if(TroopDic != null)
			return TroopDic.FindItemInst(guid);
		return null;
	}

	/// <summary>
	/// Resolves the deck number and marks it requested before starting the session's coroutine, so
	/// repeated calls return false until Clear. The bit is set and true returned even when no
	/// session exists. Unsupported troop types are logged and return false.
	/// </summary>
	public	bool		Request_TroopsInfo(TroopType troop_type)
	{
		NTroopsNo troopsNo				= NTroopsNo.TroopsNo_None;
		switch(troop_type)
		{
		case TroopType.Troop_Base:
			troopsNo					= SelectedTroopsNo;
			break;
		case TroopType.Troop_Pvp:
		case TroopType.Troop_Invade:
		case TroopType.Troop_Raid:
		case TroopType.Troop_DeathTemple:
		case TroopType.Troop_RoadTrial:
			troopsNo					= NTroopsNo.TroopsNo_1;
			break;
		default:
			Debug.LogErrorFormat("add implementation coding ( TroopsDetailInfo ). troop type is {0}", troop_type);
			return false;
		}

		if(GetDirty(troop_type, troopsNo))
		{
			SetDirty(troop_type, troopsNo);
			if(NSession.sm_Session != null)
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsInfo(troop_type, troopsNo));
			return true;
		}
		return false;
	}

	public	NTroopsNo	GetTroopsNo()
	{
		if(NSession.sm_Session != null)
			return GetTroopsNo(NSession.sm_Session.GetStageTroopType());

		return NTroopsNo.TroopsNo_None;
	}

	/// <summary>
	/// Troop_Base returns the stored deck directly, so the override in SelectedTroopsNo does not
	/// apply; every other type gets deck 1.
	/// </summary>
	public	NTroopsNo	GetTroopsNo(TroopType troop_type)
	{
		NTroopsNo troopsNo				= NTroopsNo.TroopsNo_1;
		if(troop_type == TroopType.Troop_Base)
			troopsNo					= m_SelectedTroopsNo;
		return troopsNo;
	}

	/// <summary>
	/// Resolves the deck as Request_TroopsInfo does, except that unsupported types are logged and
	/// fall back to deck 1 instead of failing. troop_no reports the deck used and is None only when
	/// the dictionary is missing.
	/// </summary>
	public	List<NCardInstance>	GetTroop(TroopType troop_type, out NTroopsNo troop_no)
	{
		troop_no						= NTroopsNo.TroopsNo_None;
		if(TroopDic == null)
			return null;

		switch(troop_type)
		{
		case TroopType.Troop_Base:
			troop_no					= SelectedTroopsNo;
			break;
		case TroopType.Troop_Pvp:
		case TroopType.Troop_Invade:
		case TroopType.Troop_Raid:
		case TroopType.Troop_DeathTemple:
		case TroopType.Troop_RoadTrial:
			troop_no					= NTroopsNo.TroopsNo_1;
			break;
		default:
			Debug.LogErrorFormat("add implementation coding ( TroopsDetailInfo ). troop type is {0}", troop_type);
			break;
		}

		if(troop_no == NTroopsNo.TroopsNo_None)
			troop_no					= NTroopsNo.TroopsNo_1;

		return TroopDic.GetDeckCardList(troop_type, troop_no);
	}

	/// <summary>
	/// No requested bits are used here: the detail coroutine starts on every call while any card in
	/// the deck has DirtyFlag set and a session exists.
	/// </summary>
	public	bool		Request_TroopsDetailInfo(TroopType troop_type)
	{
		NTroopsNo troopsNo;
		List<NCardInstance> cardList	= GetTroop(troop_type, out troopsNo);
		if(cardList == null)
			return false;

		NCardInstance dirtyCard			= cardList.Find(card => card.DirtyFlag == true);
		if(dirtyCard != null && NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsDetailInfo(troop_type, troopsNo));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds a card only once, compared by reference.
	/// </summary>
	public	void		AddCardNotifyList(NCardInstance cardInst)
	{
		if(m_CardNotifyList.Find(s => s == cardInst) != null)
			return;

		m_CardNotifyList.Add(cardInst);
	}

	/// <summary>
	/// Highest total battle ability among base decks (NTroopsNo)1 to (NTroopsNo)Base_Troop_Max;
	/// returns 0 when no deck scores above 0.
	/// </summary>
	public	int			GetBestTroopBattlePower()
	{
		int bestPower					= 0;
		for(int i=0; i<NConstantsCS.Troops.Base_Troop_Max; ++i)
		{
			NCardInstance[] deck		= TroopDic.GetDeckCardArray(TroopType.Troop_Base, (NTroopsNo)(i + 1));
			int power					= NCardManager.GetTotalDeckBattleAbility(deck, null, true, NTeamFlag.User);
			if(power > bestPower)
				bestPower				= power;
		}
		return bestPower;
	}
}

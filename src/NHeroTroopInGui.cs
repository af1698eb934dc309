/*
 * Places the hero chosen in NSession into one deck slot of a troop after a series of checks, then
 * asks the session to send the change. InitTroopIn must run first to set the slot and fallback
 * troop number. OnClick_TroopIn checks that the card exists, that no other card of the same group
 * already sits elsewhere in the troop, that the card is not already in this slot, and whether its
 * skill's targeting suits the slot. It stores the card, troop type and troop number in the m_Send
 * fields so that _SendTroopsCardChange, called directly or from a yes/no dialog, sends exactly
 * what was checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHeroTroopInGui : NGuiAttachment 
{
	protected int m_DeckSlot;
	protected NTroopsNo m_TroopsNo;	

	#region 
	/// <summary>
	/// Filled by OnClick_TroopIn and read by _SendTroopsCardChange, which can run later from a
	/// dialog callback.
	/// </summary>
	protected NCardInstance		m_SendCardInst;
	protected TroopType			m_SendTroopType;
	protected NTroopsNo			m_SelectTroopsNo;

	#endregion 

	#region Init

	/// <summary>
	///   <para>캐릭터 슬롯</para>
	/// </summary>
	public int DeckSlot
	{
		get
		{
			return m_DeckSlot;
		}
	}

	protected override void Start()
	{		
		base.Start();
	}
	
	#endregion

	#region Virtual
		
	/// <summary>
	///   <para>선택된 캐릭터 출진 NGUI 리스트에 데이터 삭제</para>
	/// </summary>
	public void ClearTroopInGuiList()
	{
		// Callback named by string in the error dialogs below, so renaming it breaks those
		// dialogs.
		if (NHeroDeckInfoGui.Instance())
			NHeroDeckInfoGui.Instance().ClearTroopInGuiList();

        if (NRtHeroManager.sm_RtInstance)
            NRtHeroManager.sm_RtInstance.SetActivePlayerSelectGui(true);
	}

	/// <summary>
	///   <para>출진 처리</para>
	/// </summary>
	public virtual void OnClick_TroopIn()
	{
		// 정보 체크
		m_SendCardInst = NCardTroopInven.Instance().TroopDic.FindCardInst(NSession.Instance().SelectCardGuid);
		if(m_SendCardInst == null || m_SendCardInst.m_CardData == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistCard"), this, "ClearTroopInGuiList");
			return;
		}
		m_SendTroopType = TroopType.Troop_Base;
		if(NSession.Instance() != null)
			m_SendTroopType = NSession.Instance().GetPreStageTroopType(0);

		// m_TroopsNo is only the fallback; the hero manager's spawn troop number wins whenever the
		// manager exists.
		m_SelectTroopsNo = m_TroopsNo;
		if (NHeroManager.Instance())
			m_SelectTroopsNo = NHeroManager.Instance().m_SpawnTroopsNo;

		// 같은 슬롯, 그룹 체크
        List<NCardInstance> cardList = null;
        // Invade troops are looked up by type alone; other types also by troop number.
        if(m_SendTroopType == TroopType.Troop_Invade)
		    cardList = NCardTroopInven.Instance().TroopDic.GetDeckCardList(m_SendTroopType);
        else
            cardList = NCardTroopInven.Instance().TroopDic.GetDeckCardList(m_SendTroopType, m_SelectTroopsNo);
		if(cardList != null)
		{
			for(int i = 0; i < cardList.Count; i++)
			{
				NCardInstance cardInstance = cardList[i];
				if (cardInstance == null || cardInstance.CardData == null)
				{
					continue;
				}

				if (m_SendCardInst.Card_Seq == cardInstance.Card_Seq)
				{
					continue;
				}

				// A card of the same group in a different slot blocks the move unless its slot and
				// troop, read without a troop number, both equal the target; the Invade message
				// also shows that card's troop number.
				if (cardInstance.GetDeckSlotPos(m_SendTroopType, m_SelectTroopsNo) != m_DeckSlot && m_SendCardInst.m_CardData.m_CardGroup == cardInstance.m_CardData.m_CardGroup)
				{
					int _currentslot = cardInstance.GetDeckSlotPos(m_SendTroopType);
					NTroopsNo _currentNo = cardInstance.GetTroopNo(m_SendTroopType);
					if (_currentslot != m_DeckSlot || _currentNo != m_SelectTroopsNo)
					{
						switch (m_SendTroopType)
						{
						case TroopType.Troop_Base:
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Hero_Troop_Error_001")), this, "ClearTroopInGuiList");
							break;
						case TroopType.Troop_Pvp:
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Hero_Troop_Error_002")), this, "ClearTroopInGuiList");
							break;
                        case TroopType.Troop_Invade:
                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Hero_Troop_Error_003"), (int)_currentNo), this, "ClearTroopInGuiList");
                            break;
						default:
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Hero_Troop_Error_001")), this, "ClearTroopInGuiList");
							break;
						}
						return;
					}
				}
			}
		}

		// 덱 중복 체크
		List<NCardInstance> deckCardList = NCardTroopInven.Instance().TroopDic.GetDeckCardList(m_SendTroopType, NCardTroopInven.Instance().SelectedTroopsNo);
		NCardInstance deckCard = null;
		NCardInstance sendCard = null;
		if (deckCardList != null && string.IsNullOrEmpty(NSession.Instance().SelectCardGuid) == false)
		{
			// deckCard is the chosen card if already in the deck and sendCard is the card in the
			// target slot; when they are the same card it is already placed there.
			deckCard = deckCardList.Find( card => (ulong)card.BaseInfo.card_seq == System.Convert.ToUInt64(NSession.Instance().SelectCardGuid) );
			sendCard = deckCardList.Find( card => card.BaseInfo.GetDeckSlotPos(m_SendTroopType, m_SelectTroopsNo) == (byte)m_DeckSlot);

			if(deckCard != null && sendCard != null && deckCard.Card_Seq == sendCard.Card_Seq)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Hero_Troop_Error_004")), this, "ClearTroopInGuiList");
				return;
			}
		}

		// 스킬 타겟팅 검사.
		NSkillData SkillData = NDataManager.Instance().FindSkillData(m_SendCardInst.CardData.m_BaseSkillDataId0);
		if (SkillData != null)
		{
			NFormationType	formationType	= NCardTroopInven.Instance().GetCampFormation(m_SendTroopType, m_SelectTroopsNo);
			// Slot numbers treated as front-line for the current formation and troop type; Invade
			// troops get fewer. For FormationType_41 Invade, or a formation not listed, it stays
			// null and no slot counts as front-line.
			int[] melee_index = null;
			
			switch (formationType)
			{
			case NFormationType.FormationType_32:
				if (m_SendTroopType == TroopType.Troop_Invade)
					melee_index = new int[] { 1 };
				else
					melee_index = new int[] { 1, 2 };
				break;
			case NFormationType.FormationType_23:
				if (m_SendTroopType == TroopType.Troop_Invade)
					melee_index = new int[] { 1, 2 };
				else
					melee_index = new int[] { 1, 2, 3 };
				break;
			case NFormationType.FormationType_41:
				if (m_SendTroopType == TroopType.Troop_Invade)
				{

				}
				else
				{
					melee_index = new int[] { 1 };
				}
				break;
			case NFormationType.FormationType_14:
				if (m_SendTroopType == TroopType.Troop_Invade)
				{
					melee_index = new int[] { 1, 2, 3 };
				}
				else
				{
					melee_index = new int[] { 1, 2, 3, 4 };
				}
				break;
			}

			bool bMelee = SkillData.m_TargetingType == NTargetingType.Melee;
			bool bMeleeslot = melee_index != null && (Array.FindIndex(melee_index, delegate (int s) { return s == m_DeckSlot;}) >= 0);
			// A melee-targeting skill outside a front-line slot, or a non-melee skill in one, asks
			// for confirmation. Example: FormationType_23 outside Invade makes slots 1 to 3
			// front-line, so a ranged hero sent to slot 2 shows the projectile warning.
			bool bMeleeOk = bMelee && !bMeleeslot;
			bool bRemoteOk = !bMelee && bMeleeslot;
			if(bMeleeOk)
			{
				NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Troop_WaringMeele"), new NEventDelegate(this, "_SendTroopsCardChange"));
				return;
			}
			else if(bRemoteOk)
			{
				NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Troop_WaringProj"), new NEventDelegate(this, "_SendTroopsCardChange"));
				return;
			}
		}

		_SendTroopsCardChange();
	}

	/// <summary>
	/// Called by name through NEventDelegate, so it must stay public with this name and no
	/// parameters.
	/// </summary>
	public void _SendTroopsCardChange()
	{
		NSession.Instance().StartCoroutine(NSession.Instance().Process_TroopsCardChange(m_SendCardInst, m_SendTroopType, m_SelectTroopsNo, m_DeckSlot));
	}

	#endregion Virtual

	#region Attach

	/// <summary>
	/// Sets the target slot and the troop number used when the hero manager is absent.
	/// </summary>
	public void InitTroopIn(int deckSlot, NTroopsNo troopsNo = NTroopsNo.TroopsNo_None)
	{
		m_DeckSlot = deckSlot;		
		m_TroopsNo = troopsNo;
	}

	#endregion Attach
}

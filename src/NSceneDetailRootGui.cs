/*
 * Drives the hero detail screen for the card selected in the session: it fills the card, item,
 * skill and ability widgets, and shows or hides the troop, leader and upgrade buttons. Each button
 * handler first checks the session action, guild rights and card state. A failed check opens a
 * message box; otherwise the handler hands the step to NDetailManager. Most handlers look the card
 * up again from NCardTroopInven by the session's selected card GUID. The panel slides (inventory,
 * title, ability detail) are played by restarting NGUI tweens between paired in/out transforms,
 * and the static sm_Instance lets other code reach the live screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLoad;

/// <summary>
/// Scene root for the hero detail view. It holds a static handle to itself while alive and reads
/// shared state from NSession, NDetailManager, NCardTroopInven and NGuildInven singletons rather
/// than owning any game data.
/// </summary>
public class NSceneDetailRootGui : NSceneRootGuiBase
{	
	protected override void Awake()
	{
		base.Awake();
		// Published after the base Awake so other objects can find this screen. It is cleared
		// again in OnDestroy, so code that reads sm_Instance must expect null once the scene
		// object is gone.
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
		// The widget placement is deferred by a coroutine because InitWidgetPos waits for the end
		// of the frame before reading transform positions.
		StartCoroutine(InitWidgetPos());
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	public void UpdateGui()
	{
        // Entry point for refreshing the whole screen, for example after the selected card or its
        // troop membership changed.
        StartCoroutine(UpdateGuiCo());
	}
	
	/// <summary>
	/// Contains no yield that suspends, so when started through StartCoroutine the whole refresh
	/// runs at once inside the calling frame. It stops early if there is no detail manager or the
	/// selected card cannot be found, and in that case leaves every widget as it was.
	/// </summary>
	public System.Collections.IEnumerator UpdateGuiCo()
	{
		if (NDetailManager.sm_Instance == null)
			yield break;
		
		NCardInstance cardInst = null;
		// The card source depends on the session action: guild castle editing looks in the guild
		// inventory, guild watching has no local card (so the refresh ends below), and every other
		// action looks in the player's own troop inventory.
		switch(NSession.sm_Session.SessionAction)
		{
		case NSessionAction.SessionAction_GuildCastleEdit:
			if(NGuildInven.sm_Instance!=null)
			{
				cardInst = NGuildInven.sm_Instance.Find_CardInst(NSession.sm_Session.SelectCardGuid);
			}
			break;
		case NSessionAction.SessionAction_GuildWatch:
			break;
		default:
			cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			break;
		}
		
		if(cardInst == null)
			yield break;
		
		/// 카드
		if (m_CardGui)
			m_CardGui.Card_Inst = cardInst;
		
		/// 아이템
		if(m_ItemInvenGui)
		{
			// The item inventory widget needs the card assigned before ReflashItemInven so that it
			// lists items for this card and not the previous one.
			m_ItemInvenGui.CardInst = cardInst;
			m_ItemInvenGui.ReflashItemInven();
		}
		
		if (m_SkillInvenGui)
		{
			// Unlike the card and item widgets, the skill widget is fed the detail player built by
			// NDetailManager, not the card instance.
			m_SkillInvenGui.Player = NDetailManager.sm_Instance.m_DetailPlayer;
		}
		
		//능력치창
		if (m_AbilityGui != null)
			m_AbilityGui.gameObject.SetActive(m_DetailToggle.value);

		// Ability values come from NDetailManager's detail player, so this is refreshed on every
		// screen update as well as when the detail panel is opened.
		StartCoroutine(UpdateAbilityDetailCo());
		
		UpdateLocalButton();
		
		/// 출진중영웅 갱신
		if(NSession.sm_Session!=null)
		{
			// Falls back to the base troop when no session is present; otherwise it uses the troop
			// type the previous stage reports, which the guild castle and default branches below
			// test membership against.
			TroopType stageTroopType = TroopType.Troop_Base;
			if(NSession.sm_Session!=null)
				stageTroopType = NSession.sm_Session.GetPreStageTroopType(1);
			
			if(m_spTroopIcons!=null)
			{
				// A card counts as a member of a troop type when FindCardTroopInfo returns a
				// non-null entry for that type; the five flags drive the membership icons.
				bool bLeader = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Base)!=null)?true:false;
				bool bInvade = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Invade)!=null)?true:false;
				bool bPvp = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Pvp)!=null)?true:false;
				bool bRaid = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Raid)!=null)?true:false;
				bool bGuild = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Guild)!=null)?true:false;
                
                // The icon slots are fixed by position: 0 base, 1 invade, 2 pvp, 3 guild, 4 raid,
                // and slot 5 is always hidden. Each slot is length-checked, so a shorter array in
                // the scene simply shows fewer icons.
                if (m_spTroopIcons.Length >0)
					m_spTroopIcons[0].gameObject.SetActive(bLeader);
				if (m_spTroopIcons.Length >1)
					m_spTroopIcons[1].gameObject.SetActive(bInvade);
				if (m_spTroopIcons.Length >2)
					m_spTroopIcons[2].gameObject.SetActive(bPvp);
				if (m_spTroopIcons.Length >3)
					m_spTroopIcons[3].gameObject.SetActive(bGuild);
				if (m_spTroopIcons.Length >4)
					m_spTroopIcons[4].gameObject.SetActive(bRaid);
				if (m_spTroopIcons.Length >5)
					m_spTroopIcons[5].gameObject.SetActive(false);

		    }
			if(m_TroopGrid!=null)
			{
				// Re-lays out the icon grid after the icons' visibility changed.
				m_TroopGrid.Reposition();
			}
			
			// Picks which troop the In/Out/Move buttons act on. In every branch except guild
			// watching, "In" is shown when the card is not in that troop, and "Out" and "Move"
			// when it is. Guild watching hides all three, and both guild modes hide the side
			// button container.
			switch(NSession.sm_Session.SessionAction)
			{
			case NSessionAction.SessionAction_ChallengeDeckEdit:
				{
					if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(true); }
					// Challenge deck editing checks membership of the pvp troop.
					bool bRe = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Pvp)!=null)?true:false;
					if(m_TroopInObj!=null)
						m_TroopInObj.SetActive(!bRe);
					if(m_TroopOutObj!=null)
						m_TroopOutObj.SetActive(bRe);
					if(m_TroopMoveObj!=null)
						m_TroopMoveObj.SetActive(bRe);
				}
				break;
			case NSessionAction.SessionAction_GuildWatch:
				{
					if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(false); }
					if(m_TroopInObj!=null)
						m_TroopInObj.SetActive(false);
					if(m_TroopOutObj!=null)
						m_TroopOutObj.SetActive(false);
					if(m_TroopMoveObj!=null)
						m_TroopMoveObj.SetActive(false);
				}
				break;
			case NSessionAction.SessionAction_GuildCastleEdit:
				{
					if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(false); }
					// Guild castle editing checks the troop number for the stage troop type, not a
					// guild troop entry; TroopsNo_None means the card has no slot there.
					bool bRe = (cardInst.BaseInfo.GetTroopNo(stageTroopType)!=NTroopsNo.TroopsNo_None)?true:false;
					if(m_TroopInObj!=null)
						m_TroopInObj.SetActive(!bRe);
					if(m_TroopOutObj!=null)
						m_TroopOutObj.SetActive(bRe);
					if(m_TroopMoveObj!=null)
						m_TroopMoveObj.SetActive(bRe);
				}
				break;
			case NSessionAction.SessionAction_InvadeDeckEdit:
				{
					if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(true); }
					// Invade deck editing uses the troop number test, while the raid branch below
					// uses the troop info lookup.
					bool bRe = (cardInst.BaseInfo.GetTroopNo(TroopType.Troop_Invade)!=NTroopsNo.TroopsNo_None)?true:false;
					if(m_TroopInObj!=null)
						m_TroopInObj.SetActive(!bRe);
					if(m_TroopOutObj!=null)
						m_TroopOutObj.SetActive(bRe);
					if(m_TroopMoveObj!=null)
						m_TroopMoveObj.SetActive(bRe);
				}
				break;
            case NSessionAction.SessionAction_RaidDeckEdit:
                {
                    if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(true); }
                    bool bRe = (cardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Raid)!=null)?true:false;
                    if (m_TroopInObj != null)
                        m_TroopInObj.SetActive(!bRe);
                    if (m_TroopOutObj != null)
                        m_TroopOutObj.SetActive(bRe);
                    if (m_TroopMoveObj != null)
                        m_TroopMoveObj.SetActive(bRe);
                }
                break;
            default:
				{
					if (m_LocalSideBtnContainer != null) { m_LocalSideBtnContainer.SetActive(true); }
					bool bRe = (cardInst.BaseInfo.GetTroopNo(stageTroopType)!=NTroopsNo.TroopsNo_None)?true:false;
					if(m_TroopInObj!=null)
						m_TroopInObj.SetActive(!bRe);
					if(m_TroopOutObj!=null)
						m_TroopOutObj.SetActive(bRe);
					if(m_TroopMoveObj!=null)
						m_TroopMoveObj.SetActive(bRe);
				}
				break;
			}
			if(m_RightBottomSort!=null)
			{
				// The leader marker shows only when the selected card is the user's master card;
				// the bottom-right grid is then re-laid out to match.
				if (NUserInstance.sm_Instance.IsMasterCard(NSession.sm_Session.SelectCardGuid) == true)
				{
					m_isLeader.SetActive(true);
				}
				else
				{
					m_isLeader.SetActive(false);
				}
				m_RightBottomSort.Reposition();
			}
		}
    }
	
	/// <summary>
	/// Places the slide-in panels at their start positions to match the current mode when the
	/// screen opens. It waits one frame end first so the anchor transforms have settled.
	/// </summary>
	IEnumerator InitWidgetPos()
	{
		yield return new WaitForEndOfFrame();
		
		//입장시에 트윈포지션 컴포넌트 현재 모드에 맞추어 초기화 
		Vector3 pos = Vector3.zero;
		if (m_TransInvenOut != null)
		{
			// Default is the inventory's hidden position; any detail mode other than
			// DetailMode_Def puts the inventory at its shown position instead.
			pos = m_TransInvenOut.localPosition;
		}
		if (NDetailManager.sm_Instance != null && NDetailManager.sm_Instance.m_DetailMode != NDetailManager.DetailMode.DetailMode_Def)
		{
			pos = m_TransInvenIn.localPosition;
		}
		if (m_ItemInvenTwPos != null)
		{
			m_ItemInvenTwPos.gameObject.transform.localPosition = pos;
		}
		
		// Same rule for the ability detail panel: it sits at its "in" anchor only when the detail
		// toggle is on.
		pos = m_TransDetailOut.localPosition;
		if (m_DetailToggle != null && m_DetailToggle.value)
		{
			pos = m_TransDetailIn.localPosition;
		}
		if (m_DetailTwPos != null)
		{
			m_DetailTwPos.gameObject.transform.localPosition = pos;
		}
	}
	
    /// <summary>
    /// The next few handlers only forward to NDetailManager when it exists; they do no checks of
    /// their own.
    /// </summary>
    public void OnClick_PreSceneStage()
    {
		if(NDetailManager.sm_Instance)
			NDetailManager.sm_Instance.ChangeToPreSceneStage();
    }

	public void OpenRandLevel()
	{
		if(NDetailManager.sm_Instance)
			NDetailManager.sm_Instance.OpenRandLevel();
	}
    
    public void OnClick_CardTroopIn()
    {
        if (NSession.sm_Session != null)
        {
            // Placing a card in a guild troop is allowed only for a guild master, and not while
            // the guild's war state is War. Each refusal shows a localized notice and stops.
            if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
            {
                if(!NGuildInven.sm_Instance.IsMaster)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null);
                    return;
                }
                else if(NGuildInven.sm_Instance.MyGuildInst !=null && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null);
                    return;
                }
            }
        }
        if (NDetailManager.sm_Instance)
            NDetailManager.sm_Instance.CurrentCardTroopIn();
    }
	
	public void OnClick_CardTroopOut()
	{
        if (NSession.sm_Session != null)
		{
			// Removing a card from a troop is guarded the same way as adding one, but only during
			// guild castle editing; guild watching is not checked here.
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit)
            {
				if(!NGuildInven.sm_Instance.IsMaster)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null);
					return;
				}
				else if(NGuildInven.sm_Instance.MyGuildInst !=null && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null);
					return;
				}
			}
		}
		
		if(NDetailManager.sm_Instance)
			NDetailManager.sm_Instance.CurrentCardTroopOut();
	}

    public void OnClick_CardTroopMove()
    {
        // Moving a card repeats the guild castle master and war checks.
        if (NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit)
        {
            if (!NGuildInven.sm_Instance.IsMaster)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null);
                return;
            }
            else if (NGuildInven.sm_Instance.MyGuildInst !=null && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null);
                return;
            }
        }

        if (NDetailManager.sm_Instance)
            NDetailManager.sm_Instance.CurrentCardTroopMove();
    }

    public void OnClick_HeroItem()
    {
        if (NDetailManager.sm_Instance)
            NDetailManager.sm_Instance.ChangeToHeroItem();
    }
    
    public void OnClick_HeroSeal()
    {
        if (NSession.sm_Session != null)
		{
			// Sealing is refused in both guild modes. Other modes go straight to the seal step,
			// with no troop check here.
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null);
				return;
			}
		}
        
		if(NDetailManager.sm_Instance)
		{
            NDetailManager.sm_Instance.ChangeToHeroSeal();
		}
    }

    public void OnClick_HeroEvolution()
    {
        if (NSession.sm_Session == null)
            return;

        // Evolution reads the card from the player's own troop inventory, so a card not found
        // there silently does nothing.
        NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        if (tCardInst == null)
            return;

        // Three preconditions in order: the card must have promotion data, have reached
        // MaxCardLevel, and have reached MAX_CARD_ENHANCE_LEVEL. The first failing check shows its
        // message and stops.
        if (tCardInst.GetCardPromoteCardData() == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Pormote_Err_001"), null);
            return;
        }
        if (tCardInst.Level < NConstantsCS.Restriction.MaxCardLevel)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Level_30"), null);
            return;
        }

        if (tCardInst.GetCardEnhance() < NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Enhant_5"), null);
            return;
        }

        if (NDetailManager.sm_Instance)
        {
            NDetailManager.sm_Instance.ChangeToHeroEvolution();
        }
    }

	public void OnClick_Enhance()
	{
        if (NSession.sm_Session != null)
		{
			// Enhancing is blocked in guild modes. A missing detail player gets one message, and a
			// card already at or above the maximum enhance level gets another, because it cannot
			// go higher.
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}
        if (NDetailManager.sm_Instance)
        {
			if(NDetailManager.sm_Instance.m_DetailPlayer == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);            
				return;
			}
			else if(NDetailManager.sm_Instance.m_DetailPlayer.CardInst.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_Reinforce_Name"), NUtil.Localize("Message_Hero_Reinforce"), null);           
				return;
			}
			
	        NDetailManager.sm_Instance.ChangeToEnhance();
		}
    }
	
	public void OnClick_Compose()
	{
		if (NSession.sm_Session == null)
            return;

        if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}
        // Composing requires, in order: an initial grade below 6, both maximum level and maximum
        // enhance, and no place in the base troop (troop number 0 or less).
        NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        if (tCardInst == null)
            return;

		if(tCardInst.m_CardData!=null)
		{
			if( tCardInst.m_CardData.m_InitGrade >= 6 )
			{
            	NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("최고등급영웅환생불가"), null);
            	return;
			}
		}
		
		if( NConstants.sm_Instance != null)
		{
			if( tCardInst.Level < NConstantsCS.Restriction.MaxCardLevel || tCardInst.GetCardEnhance() < NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
			{
            	// The two caps are passed as format arguments so the message shows the current
            	// limits.
            	NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
				                            string.Format(NUtil.Localize("레벨강화가능"), NConstantsCS.Restriction.MaxCardLevel, NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL), null);
            	return;
			}
		}
		
		if( tCardInst.GetTroopNo(TroopType.Troop_Base) >0 )
		{
           	NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("파티참가중영웅환생불가"), null);
           	return;
		}
		
        if (NDetailManager.sm_Instance)
        {
			NDetailManager.sm_Instance.ChangeToCompose();
		}
	}
	
	/// <summary>
	/// Skill enhancing only needs a detail player outside the guild modes; it has no level or
	/// enhance precondition.
	/// </summary>
	public void OnClick_SkillEnhance()
    {
        if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}
        if (NDetailManager.sm_Instance)
        {
			if(NDetailManager.sm_Instance.m_DetailPlayer == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
				return;
			}

            NDetailManager.sm_Instance.ChangeToSkillEnhance();
        }
    }

	public void OnClick_RandLevel()
	{
        if (NSession.sm_Session == null || NUserInstance.sm_Instance == null)
			return;

        if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
            return;
		}
		
		NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if(tCardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("카드정보가잘못됨"), null);
			return;
		}
		
		// Random levelling only applies to cards below MaxCardLevel; the same limit decides in
		// UpdateLocalButton whether this button or the transcend button is visible.
		if (tCardInst.Level >= NConstantsCS.Restriction.MaxCardLevel)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_RandomLUMax_Name"), NUtil.Localize("Message_Hero_RandomLUMax"), null);
			return;
		}
		
		string title = string.Empty;
		string message = string.Empty;
		
		// Ruby cost grows in steps with grade: (grade − 1) / 1.666 is rounded up, then 1 is added,
		// and the result is scaled by the factor and floored. Grade 1 gives 0, then 1 × factor.
		// Grade 4 gives 1.80 → 2, then 3 × factor. Grade 6 gives 3.0012 → 4, then 5 × factor.
		int randNeedRubyCount = Mathf.FloorToInt(NConstantsCS.CardRandLevelDefine.CARD_RANDLEVEL_RUBY_FACTOR * (1 + Mathf.CeilToInt((tCardInst.GetCardGrade() - 1) / 1.666f)));
		// CheckWealthBalance decides whether the user holds enough rubies; when it returns false
		// the handler stops.
		if( !NUserInstance.CheckWealthBalance(WealthType.Ruby, randNeedRubyCount) ) 
			return;

	}

	public void OnClick_Transcend()
	{
        if (NSession.sm_Session == null || NUserInstance.sm_Instance == null)
			return;
		
		if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
            return;
		}
		
		NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		
		if(tCardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("카드정보가잘못됨"), null);
			return;
		}
		
		// Transcending is the reverse case of random levelling: the card must already be at
		// MaxCardLevel.
		if ( tCardInst.Level < NConstantsCS.Restriction.MaxCardLevel )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Level_30"), null);
			return;
		}
		
		if (NDetailManager.sm_Instance)
		{
			NDetailManager.sm_Instance.ChangeToTranscend();
		}
	}
    public void OnClick_Leader()
    {
        if (NSession.sm_Session == null || m_CardGui == null || m_CardGui.Card_Inst==null)
            return;

        if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_HeroLeader_0002"), null);
				return;
			}
		}
        // The current master card cannot be chosen as leader again; any other card opens the
        // leader dialog from m_TitleHeroDlgPath.
        if (NUserInstance.sm_Instance.IsMasterCard(NSession.sm_Session.SelectCardGuid))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_LeaderSetErr_Name"), NUtil.Localize("Message_Hero_LeaderSetErr"), null);
            return;
        }

        if (NDetailManager.sm_Instance != null)
            NDetailManager.sm_Instance.PushDialog(m_TitleHeroDlgPath, CachingType.Mortality_LoadStep);
    }

    public void OnClick_DevilCrystal()
	{
		if (NDetailManager.sm_Instance)
			NDetailManager.sm_Instance.ChangeToDevilCrystal();
	}

    /// <summary>
    /// Flips between the default mode and item mode through NDetailManager. Opening the item
    /// inventory hides every object in m_InvenOpenHideGroup, and closing it shows them again. Null
    /// entries in the array are skipped.
    /// </summary>
    public void OnToggle_DetailMode()
    {
        if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}
        if (NDetailManager.sm_Instance)
        {
			if (NDetailManager.sm_Instance.m_DetailMode == NDetailManager.DetailMode.DetailMode_Def)
			{
				NDetailManager.sm_Instance.SetDetailMode(NDetailManager.DetailMode.DetailMode_Item);
				if (m_InvenOpenHideGroup != null)
				{
					foreach (var obj in m_InvenOpenHideGroup)
					{
						if (obj != null)
							obj.SetActive(false);
					}
				}
			}
			else
			{
				NDetailManager.sm_Instance.SetDetailMode(NDetailManager.DetailMode.DetailMode_Def);
				if (m_InvenOpenHideGroup != null)
				{
					foreach (var obj in m_InvenOpenHideGroup)
					{
						if (obj != null)
							obj.SetActive(true);
					}
				}
			}
        }
    }

    /// <summary>
    /// Plays the transitions for a mode. Each tween is rewound with tweenFactor 0, given new
    /// from/to values and re-enabled, which restarts it from the start. The title always moves
    /// opposite to the inventory. Modes other than Def and Item do nothing.
    /// </summary>
    public virtual void SetDetailMode(NDetailManager.DetailMode detailMode)
    {
		switch(detailMode)
		{
		case NDetailManager.DetailMode.DetailMode_Def:
			/// 아이템 인벤창 숨김
            if (m_ItemInvenTwAlpha != null)
			{
				m_ItemInvenTwAlpha.tweenFactor = 0f;
                m_ItemInvenTwAlpha.from = 1f;
				m_ItemInvenTwAlpha.to = 0f;
				m_ItemInvenTwAlpha.enabled = true;
			}
			if (m_ItemInvenTwPos != null)
			{
				m_ItemInvenTwPos.tweenFactor = 0f;
				m_ItemInvenTwPos.from = m_TransInvenIn.localPosition;
				m_ItemInvenTwPos.to = m_TransInvenOut.localPosition;
				m_ItemInvenTwPos.enabled = true;
			}
			if (m_TitleTwPos != null)
			{
				m_TitleTwPos.tweenFactor = 0f;
				m_TitleTwPos.from = m_TransTitleOut.localPosition;
				m_TitleTwPos.to = m_TransTitleIn.localPosition;
				m_TitleTwPos.enabled = true;
			}
			
			if (m_MenuToggle)
			{
				m_MenuToggle.value = false;
			}
			// m_MenuSounds is used by index: 0 plays when a panel opens and 1 when it closes, so
			// the array needs both entries for the closing sound.
			if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 2)
			{
				NAudioManager.sm_Instance.Play(m_MenuSounds[1], Vector3.zero, this.name);
			}

			break;
		case NDetailManager.DetailMode.DetailMode_Item:
			/// 아이템 인벤창 보이기
			if (m_ItemInvenTwAlpha != null)
			{
				m_ItemInvenTwAlpha.tweenFactor = 0f;
				m_ItemInvenTwAlpha.from = 0f;
				m_ItemInvenTwAlpha.to = 1f;
				m_ItemInvenTwAlpha.enabled = true;
			}
			if (m_ItemInvenTwPos != null)
			{
				m_ItemInvenTwPos.tweenFactor = 0f;
				m_ItemInvenTwPos.from = m_TransInvenOut.localPosition;
				m_ItemInvenTwPos.to = m_TransInvenIn.localPosition;
				m_ItemInvenTwPos.enabled = true;
			}
			if (m_TitleTwPos != null)
			{
				m_TitleTwPos.tweenFactor = 0f;
				m_TitleTwPos.from = m_TransTitleIn.localPosition;
				m_TitleTwPos.to = m_TransTitleOut.localPosition;
				m_TitleTwPos.enabled = true;
			}
			
			if (m_MenuToggle)
			{
				m_MenuToggle.value = true;
			}
			if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 1)
			{
				NAudioManager.sm_Instance.Play(m_MenuSounds[0], Vector3.zero, this.name);
			}
			break;
		}
    }

    public void SendLeader()
    {
    }

    /// <summary>
    /// Sealing a card is refused in guild modes and for cards in the base troop. Otherwise a yes/no
    /// box asks for confirmation.
    /// </summary>
    public void OnClick_CardSeal()
    {
        if (NSession.sm_Session == null)
			return;
		
		if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}
		NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if(tCardInst==null)
		{
			return;
		}

		if(tCardInst.GetTroopNo(TroopType.Troop_Base) >0 )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("파티영웅봉인불가"), null);
			return;
		}

		// The confirm box calls back by method name on this object, so renaming OnClick_HeroSeal
		// would break the seal flow.
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("봉인후사용불가알림"), this, "OnClick_HeroSeal", null);
	}

    /// <summary>
    /// Flips the ability detail toggle and matches the panel to it. Opening slides the panel to its
    /// "in" anchor, fades the menu out and refreshes ability values. Closing slides the panel out
    /// and fades the menu back in.
    /// </summary>
    public void ToggleAbilityDetail()
    {
        if (m_DetailToggle == null)
            return;

        m_DetailToggle.value = !m_DetailToggle.value;
        m_AbilityGui.gameObject.SetActive(m_DetailToggle.value);

        if (m_DetailToggle.value)
        {
            if (m_DetailTwPos != null)
            {
                m_DetailTwPos.tweenFactor = 0f;
                m_DetailTwPos.from = m_TransDetailOut.localPosition;
                m_DetailTwPos.to = m_TransDetailIn.localPosition;
                m_DetailTwPos.enabled = true;
            }

            if (m_MenuTwAlpha != null)
            {
                m_MenuTwAlpha.tweenFactor = 0f;
                m_MenuTwAlpha.from = 1f;
                m_MenuTwAlpha.to = 0f;
                m_MenuTwAlpha.enabled = true;
            }

            StartCoroutine(UpdateAbilityDetailCo());

            if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 2)
            {
                NAudioManager.sm_Instance.Play(m_MenuSounds[0], Vector3.zero, this.name);
            }
        }
        else
        {
            if (m_DetailTwPos != null)
            {
                m_DetailTwPos.tweenFactor = 0f;
                m_DetailTwPos.from = m_TransDetailIn.localPosition;
                m_DetailTwPos.to = m_TransDetailOut.localPosition;
                m_DetailTwPos.enabled = true;
            }

            if (m_MenuTwAlpha != null)
            {
                m_MenuTwAlpha.tweenFactor = 0f;
                m_MenuTwAlpha.from = 0f;
                m_MenuTwAlpha.to = 1f;
                m_MenuTwAlpha.enabled = true;
            }
        }

        if (NAudioManager.sm_Instance != null && m_MenuSounds.Length >= 2)
        {
            NAudioManager.sm_Instance.Play(m_MenuSounds[1], Vector3.zero, this.name);
        }
    }

	/// <summary>
	/// Shows exactly one of the transcend and random-level buttons: transcend at or above
	/// MaxCardLevel, random level below it. Nothing changes unless the card and both buttons are
	/// present.
	/// </summary>
	public void UpdateLocalButton()
	{
		if (m_CardGui != null)
		{
			NCardInstance cardInst = m_CardGui.Card_Inst;
			
			if (cardInst != null && m_RandLevelBtn != null && m_TranscendenceBtn != null)
			{
				if (cardInst.Level >= NConstantsCS.Restriction.MaxCardLevel)
				{
					m_TranscendenceBtn.SetActive(true);
					m_RandLevelBtn.SetActive(false);
				}
				else
				{
					m_TranscendenceBtn.SetActive(false);
					m_RandLevelBtn.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Copies the detail player's ability data into each ability widget that is assigned. The
	/// detail panel's NUpdateAbilityInfo is updated only while that panel's object is active.
	/// </summary>
	private System.Collections.IEnumerator UpdateAbilityDetailCo()
	{
		if (m_AbilityDetail != null && m_AbilityDetail.gameObject.activeSelf)
		{
			NUpdateAbilityInfo abilityInfo = m_AbilityDetail.GetComponent<NUpdateAbilityInfo>();
			
			if (abilityInfo != null && NDetailManager.sm_Instance.m_DetailPlayer != null)
				abilityInfo.Ability = NDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
		}

		if (NDetailManager.sm_Instance != null && NDetailManager.sm_Instance.m_DetailPlayer != null)
		{
			if (m_AbilityGraph != null)
				m_AbilityGraph.Ability = NDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
			if (m_HeroAbilityGui != null)
				m_HeroAbilityGui.Ability = NDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
			
			if (m_HeroDetailAbilityGui != null)
				m_HeroDetailAbilityGui.Ability = NDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
		}

		yield break;
	}

	/// <summary>
	/// Selling is refused in guild modes and for base troop members. Otherwise a price dialog opens
	/// with a gold price of grade × 100, so a grade 3 hero shows 300. On confirm it calls
	/// TryHeroSell by name.
	/// </summary>
	public void OnClick_HeroSell()
	{
        if (NSession.sm_Session == null)
			return;
		
		if (NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null);
				return;
			}
		}
		NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if(tCardInst==null)
		{
			return;
		}
		
		if( tCardInst.GetTroopNo(TroopType.Troop_Base) > 0 )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null);
			return;
		}
		
		string title = string.Format(NUtil.Localize("Message_Common_SellChk_Name"));
		string message = string.Format(NUtil.Localize("Message_Hero_SellChk"));
		
		NYSPriceDlg.OpenNYSPriceDlg(title , message, NUtil.Localize("Label_Common_Sell"),
		                            WealthType.Gold, tCardInst.GetCardGrade() * 100 , this, "TryHeroSell");
	}
	
	public void OnClick_GameView()
	{
        if (NDetailManager.sm_Instance)
        {
			// Resets the session's selected card level to -1 before switching to the game view.
			NSession.sm_Session.m_SelectCardLevel = -1;
			NDetailManager.sm_Instance.ChangeToGameView();
		}
	}

	/// <summary>
	/// Callback target for the sell price dialog; it is found by its name, so the name has to stay
	/// as it is.
	/// </summary>
	public void TryHeroSell()
	{
		NCardInstance tCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if(tCardInst==null)
		{
			return;
		}
	}

    /// <summary>
    /// Reuses an already open recommendation dialog through its singleton, or pushes the prefab
    /// through NDetailManager and takes the component from the new object. Either way the dialog is
    /// then given the selected card.
    /// </summary>
    public void OnClick_OpenRecommendItem()
    {
        if (NSession.sm_Session == null || NCardTroopInven.sm_Instance == null)
            return;

        NRecommandItemDlg RecommandObj = NRecommandItemDlg.sm_Instance;
        if (RecommandObj == null)
        {
            if (m_RecommandItemPreFab != null &&  NDetailManager.sm_Instance != null)
            {
                GameObject tPlayerObject = NDetailManager.sm_Instance.PushDialog(m_RecommandItemPreFab);

                if (tPlayerObject != null)
                    RecommandObj = tPlayerObject.GetComponent<NRecommandItemDlg>();
            }
            
        }

        if(RecommandObj != null && NCardTroopInven.sm_Instance.TroopDic != null)
            RecommandObj.m_CardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; null whenever no detail screen exists.
    /// </summary>
    public static NSceneDetailRootGui sm_Instance = null;
	
	/// <summary>
	/// Resource path of the dialog pushed by OnClick_Leader.
	/// </summary>
	public string m_TitleHeroDlgPath;

	public NUpdateCardInstInfo m_CardGui;
	public NItemInvenGui	m_ItemInvenGui;
	public NUpdateAbilityInfo m_AbilityGui;
	public NSkillInvenGui	m_SkillInvenGui;

	public NAbilityGraph m_AbilityGraph;
	public NHeroAbilityGui m_HeroAbilityGui;
	public NUpdateAbilityInfo m_HeroDetailAbilityGui;

    /// 오른쪽아래 버튼들
	public UIGrid		m_RightBottomSort;
	/// <summary>
	/// Shown only when the selected card is the user's master card.
	/// </summary>
	public GameObject	m_isLeader;

    /// 오른쪽상단버튼
	public GameObject 	m_TroopInObj;
	public GameObject 	m_TroopOutObj;
    public GameObject   m_TroopMoveObj;

	public GameObject m_AbilityDetail;

    /// <summary>
    /// Objects hidden while the item inventory is open and shown again when it closes.
    /// </summary>
    public GameObject[] m_InvenOpenHideGroup;

	/// <summary>
	/// Container for the side buttons; hidden in both guild modes.
	/// </summary>
	public GameObject m_LocalSideBtnContainer;

    public UILabel m_TxGuildOwnerName;

    /// 아이템 인벤창
    public TweenAlpha   m_ItemInvenTwAlpha;
    public TweenPosition    m_ItemInvenTwPos;
    public Vector3                      m_ItemInvenInPos;
    public Vector3                      m_ItemInvenOutPos;
    /// <summary>
    /// Paired anchors whose local positions are the end points of the slide tweens. Their positions
    /// are read directly, so the tween objects must share a parent space with them.
    /// </summary>
    public Transform                    m_TransInvenIn;
    public Transform                    m_TransInvenOut;
	public Transform					m_TransDetailIn;
	public Transform					m_TransDetailOut;

    public TweenAlpha                   m_DetailTwAlpha;
    public TweenPosition                m_DetailTwPos;
    public TweenPosition                m_TitleTwPos;   /// 타이틀

    public Transform                    m_TransTitleIn;
    public Transform                    m_TransTitleOut;

    public TweenAlpha                   m_MenuTwAlpha;
    public UIToggle                     m_MenuToggle;
    /// <summary>
    /// Index 0 is the opening sound and index 1 the closing sound.
    /// </summary>
    public AudioClip[]                  m_MenuSounds;
    /// <summary>
    /// Its value is the single source of whether the ability detail panel is open; InitWidgetPos,
    /// UpdateGuiCo and ToggleAbilityDetail all read it.
    /// </summary>
    public UIToggle                     m_DetailToggle;

    public GameObject                   m_RecommandItemPreFab;

    public GameObject                   m_RandLevelBtn;
    public GameObject                   m_TranscendenceBtn;

    /// <summary>
    /// Fixed slot order: base, invade, pvp, guild, raid, then one slot always hidden.
    /// </summary>
    public UISprite[]                   m_spTroopIcons;
    public UIGrid                       m_TroopGrid;
}

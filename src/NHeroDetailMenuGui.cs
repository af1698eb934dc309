/*
 * Drives the hero detail screen's tab menu and its action buttons for one card instance. Init
 * stores the card, hands it to the item inventory and the player to the skill inventory, and then
 * sets which buttons are enabled or shown from the card's enhance level, level cap, grade and the
 * deck's other cards. Start hides every detail frame and turns on the tab remembered in
 * NRtHeroManager; OnToggle_DetailMenu then shows the frame for that tab and writes the chosen
 * index back. Each click handler checks the session, guild castle state and the card's conditions,
 * shows a localized message on the first failure, and otherwise asks NManagerBase for a scene
 * change or pushes a dialog. Most handlers read m_CardInst, so Init has to run before they do
 * anything useful.
 */
using UnityEngine;

// 히어로 상세 메뉴 및 하단 버튼 GUI
public class NHeroDetailMenuGui : NGuiBase
{
	/// <summary>
	/// Card the menu acts on; null until Init, and every click handler that uses it checks for null
	/// first.
	/// </summary>
	NCardInstance			m_CardInst			= null;

	/// <summary>
	/// Tab toggles; entry i belongs with m_DetailFrameList[i], while OnToggle_DetailMenu receives a
	/// 1-based menu number.
	/// </summary>
	public UIToggle[] m_TgMenuList = null;

	public UIWidget[] m_DetailFrameList = null;

	public NItemInvenGui m_ItemInvenGui;

	public NSkillInvenGui m_SkillInvenGui;
	

	public UIButton m_BtnRandLv;
	public UIButton m_BtnEnhance;
	public UIButton m_BtnTranscend;
	public UIButton m_BtnPromote;
	public UIButton m_BtnCompose;
	public UIButton m_BtnDevil;
	public GameObject m_objComposeCheck;

	void Start()
	{
		// Every frame starts hidden, so only the tab turned on below can bring one back through
		// OnToggle_DetailMenu.
		foreach( UIWidget iWidget in m_DetailFrameList )
		{
			if( iWidget )
				iWidget.gameObject.SetActive(false);
		}

		// Defaults to index 1, the item tab, when no runtime hero manager exists to remember the
		// last tab.
		int idx = 1;
		if( NRtHeroManager.sm_RtInstance != null )
		{
			idx = NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex;
		}

		// The stored index is checked against the toggle count because it is shared state and may
		// exceed this list.
		if( m_TgMenuList != null
				&& idx < ( m_TgMenuList.Length )
				&& m_TgMenuList[idx] != null)
		{
			m_TgMenuList[idx].value = true;
		}
	}
		
	public void Init(NCardInstance cardInst, NPlayer nPlayer)
	{
		// Assigned before the null check, so a null card clears the previous one but leaves the
		// buttons in their last state.
		m_CardInst = cardInst;
		if(m_CardInst == null)
			return;

        if (m_ItemInvenGui != null)
        {
            m_ItemInvenGui.CardInst = cardInst;
            m_ItemInvenGui.ReflashItemInven();
        }

        // The skill inventory only receives the player while the runtime hero manager exists.
        if( m_SkillInvenGui != null  
			&& NRtHeroManager.sm_RtInstance != null )
		{
            m_SkillInvenGui.Player = nPlayer;
        }

		bool bMaxEnhance = m_CardInst.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL;
		// The level cap rises with transcendence: for a base cap B and a per-step bonus A,
		// transcendence 2 gives B + 2A, and the multiplication is done in long.
		bool bMaxLevel = m_CardInst.Level >= NConstantsCS.Restriction.MaxCardLevel + ((long)m_CardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL);
		// Promotion needs promote data, maximum enhance and a level of at least the base cap, not
		// the transcendence-raised cap; OnClick_HeroPromote repeats the same checks.
		bool bPromotion = m_CardInst.GetCardPromoteCardData() != null && bMaxEnhance && !(m_CardInst.Level < NConstantsCS.Restriction.MaxCardLevel);
		// Transcend is possible only at the current cap, and random level only below it, so these
		// two buttons are never enabled together.
		bool bTranscend = bMaxLevel;


		if(m_BtnRandLv != null)
		{
			m_BtnRandLv.isEnabled = !bMaxLevel;
		}

		if(m_BtnPromote != null)
		{
			m_BtnPromote.isEnabled = bPromotion;
		}

		if(m_BtnTranscend != null)
		{
			m_BtnTranscend.isEnabled = bTranscend;
		}

		// 강화, 재료 필터링
		if( m_BtnEnhance != null && m_BtnCompose != null )
		{
			// Enhance and Compose share a slot: exactly one of them is visible, depending on
			// whether enhance is maxed.
			m_BtnEnhance.gameObject.SetActive( !bMaxEnhance );
			m_BtnCompose.gameObject.SetActive( bMaxEnhance );

			// 재료 버튼 표시 여부
			bool bMainCheck = false;
			// The card itself qualifies as the compose base when its grade is below 6 and it is at
			// base max level and max enhance.
			if( m_CardInst.GetCardGrade() < 6
				&& m_CardInst.Level >= NConstantsCS.Restriction.MaxCardLevel
				&& m_CardInst.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL )
			{
				bMainCheck = true;
			}

			bool bMaterialCheck = false;
			// Searches the deck for at least one other card of the same grade at max level and max
			// enhance; finding one is enough, and the loop keeps going without changing the
			// result.
			if( NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null )
			{
				System.Collections.Generic.List<NCardInstance> ListDeckCard = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
				if( ListDeckCard != null )
				{
					foreach( NCardInstance iCheck in ListDeckCard )
					{
						// The card itself is skipped by Card_Seq, so it can't count as its own
						// material.
						if( iCheck.Card_Seq == m_CardInst.Card_Seq )
							continue;

						if( iCheck.GetCardGrade() == m_CardInst.GetCardGrade()
								&& iCheck.Level >= NConstantsCS.Restriction.MaxCardLevel
								&& iCheck.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL )
						{
							bMaterialCheck = true;
						}
					}
				}
			}

			// The compose button depends only on the card itself, but the check marker also needs
			// a material card in the deck.
			m_BtnCompose.isEnabled = bMainCheck;
			if( m_objComposeCheck )
				m_objComposeCheck.SetActive( bMainCheck && bMaterialCheck );
		}

//기간제 히어로 일때
		if( m_CardInst.GetPeriodEndCheck() )
		{
			SetPeriodFrame(true);
		}
		else
		{
			SetPeriodFrame(false);
		}

    }

	public UISprite m_PeriodFrame;
	/// <summary>
	/// Has no effect until Init has set a card, even when asked to hide the frame.
	/// </summary>
	public void SetPeriodFrame(bool bShow)
	{
		if(m_PeriodFrame != null)
		{
			if(m_CardInst != null)
			{
				m_PeriodFrame.gameObject.SetActive(bShow);
			}
		}
	}

	// 기간제 획득 가능 영웅인지 확인
	public void PeriodCheck(NCardInstance cardInst)
	{
		// Unlike SetPeriodFrame, this uses the passed card and not m_CardInst, so it works before
		// Init; the card must not be null when the frame exists.
		if (m_PeriodFrame != null)
		{
			if( cardInst.GetPeriodEndCheck()==true )
			{
				m_PeriodFrame.gameObject.SetActive(true);
			}
			else
			{
				m_PeriodFrame.gameObject.SetActive(false);
			}
		}
	}

	

    /// <summary>
    /// 상세설명 메뉴들 토글(우측 화살표를 눌렀을때 나오는 버튼들)
    /// </summary>
    /// <param name="menuNo"></param>
    public void OnToggle_DetailMenu(int menuNo)
	{
		if( m_DetailFrameList != null && m_TgMenuList != null )
		{
			// Converts the 1-based menu number to a 0-based index: menuNo 3 gives 2, and menuNo 0
			// gives Clamp(-1, 0, 0) = 0.
			int iIdx = Mathf.Clamp( menuNo-1, 0, menuNo );

			if(iIdx<m_TgMenuList.Length
				&& m_TgMenuList[iIdx] != null
				&& iIdx<m_DetailFrameList.Length
				&& m_DetailFrameList[iIdx] != null)
			{
				// A toggle that is on shows its frame and one that is off hides it.
				if( m_TgMenuList[iIdx].value )
				{
					// Tab 0, hero detail, is only shown while the hero root GUI exists.
					if( iIdx == 0 )
					{
						// 영웅상세는 NSceneHeroRootGui의 값을 따른다
						if( NSceneHeroRootGui.sm_Instance )
							m_DetailFrameList[iIdx].gameObject.SetActive(true);
						else
							m_DetailFrameList[iIdx].gameObject.SetActive(false);
					}
					else
						m_DetailFrameList[iIdx].gameObject.SetActive(true);

					// The tab is remembered only inside the hero root scene; on a change, an open
					// item info panel is closed first so it doesn't stay over the new tab.
					if( NRtHeroManager.sm_RtInstance && NSceneHeroRootGui.sm_Instance )
					{
						if( NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex != iIdx )
						{
							if(NPanelItemInfoBaseGui.sm_Instance)
								NPanelItemInfoBaseGui.sm_Instance.OnClick_Close();

							NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex = iIdx;
						}						
					}
				}
				else
				{
					m_DetailFrameList[iIdx].gameObject.SetActive(false);
				}
			}

			// 아이템 탭은 좀더 특별하게 처리한다.
			if( iIdx==1 && m_TgMenuList[iIdx].value ) 
			{
				// Turning the item tab on opens the item inventory in the V3 hero root.
				NSceneHeroV3RootGui heroRoot = (NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui);
				if(heroRoot != null)
					heroRoot.OpenItemInven();
			}
			else
			{
				// Any other change, including the item tab turning off, restores the detail info
				// when the root is in Detail mode and has an item frame.
				NSceneHeroV3RootGui heroRoot = (NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui);
				if(heroRoot != null && heroRoot.CurHeroDetailItemFrameGui != null 
						&& heroRoot.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
					heroRoot.SetActiveDetailInfo(true);
			}
		}
	}

	// 강화
	public void OnClick_Enhance()
	{
		// The missing-card message reuses the sell-error strings.
		if( m_CardInst == null )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}

		// 길드성 출진중
		if( NSession.sm_Session != null )
		{
			// Editing or watching a guild castle blocks enhancing.
			if( NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
					|| NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch )
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
				return;
			}
		}

		// At max enhance a message is shown instead of the scene change, matching the hidden
		// Enhance button from Init.
		if( m_CardInst.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_Reinforce_Name"), NUtil.Localize("Message_Hero_Reinforce"), null);
		}
		else
		{
			if( NManagerBase.sm_BaseInstance != null )
				NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_Enhance );
		}
	}

	// 승급
	public void OnClick_HeroPromote()
	{
		// Without a session this returns with no message at all.
		if( NSession.sm_Session == null )
			return;
		
		if(m_CardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}
		// Same conditions as bPromotion in Init, checked one by one so that each failure shows its
		// own message.
		if(m_CardInst.GetCardPromoteCardData() == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Pormote_Err_001"), null);
			return;
		}
		// 조건 안맞음 - 만렙이 아님
		if(m_CardInst.Level < NConstantsCS.Restriction.MaxCardLevel)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Level_30"), null);
			return;
		}
		// 조건 안맞음 - 강화 5단계 미만
		if(m_CardInst.GetCardEnhance() < NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Err_Enhant_5"), null);
			return;
		}


		if( NManagerBase.sm_BaseInstance != null )
			NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_Promote );
	}

	// 초월
	public void OnClick_Transcend()
	{
		// Transcend stays blocked while the card can still level up, and also once its level
		// reaches the absolute CARD_MAX_LEVEL.
		if( NSession.sm_Session == null || NUserInstance.sm_Instance == null )
			return;

		// 길드성 출진중
		if( NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
			|| NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
			return;
		}
	
		if(m_CardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}

		// 레벨업 가능한 상황일때
		if (m_CardInst.IsPossibleLevelUp)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Transcend_0002"), null);
			return;
		}

		// 초월 가능한 레벨 보유하고 있는지 체크
		if (m_CardInst.Level >= NConstantsCS.ExpDefine.CARD_MAX_LEVEL )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Transcend_0001"), null);
			return;
		}
			
		if( NManagerBase.sm_BaseInstance != null )
			NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_Transcend );
	}
		
	// 랜덤 레벨업
	public void OnClick_RandLevel()
	{
		// Goes through the same session, guild and card checks as transcend, but with the level-up
		// test reversed.
		if( NSession.sm_Session == null || NUserInstance.sm_Instance == null )
			return;

		// 길드성 출진중
		if( NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
			|| NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch )
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null);
			return;
		}

		if(m_CardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}

		// 레벨업 불가능한 상황일때
		if (!m_CardInst.IsPossibleLevelUp)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_RandomLUMax_Name"), NUtil.Localize("Message_Hero_RandomLUMax"), null);
			return;
		}

		string strBtnDesc = string.Empty;
		string strContent = string.Empty;
	
		// Stops before any dialog if the ruby balance check fails.
		if( NUserInstance.CheckWealthBalance(WealthType.Ruby, NConstantsCS.CardRandLevelDefine.CARD_RANDLEVEL_RUBY_FACTOR, 2) == false )
			return;

		// 확인창
		if( NManagerBase.sm_BaseInstance != null )
		{
			GameObject objPopup = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/shop/NOkPriceDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep );
			if( objPopup != null )
			{
				NOkPriceDlg iPopupRef = objPopup.GetComponent<NOkPriceDlg>();
				if( iPopupRef != null )
				{
					// The confirm button is wired by method name, so renaming SendRandLevelUp
					// breaks the confirmation silently.
					iPopupRef.SetEvent(this, "SendRandLevelUp");
					iPopupRef.m_strCaption = NUtil.Localize("Message_Hero_RandomLUChkr_Name");
					iPopupRef.m_strBtnDesc = NUtil.Localize("Label_RandomLevel");
					iPopupRef.m_strContent = NUtil.Localize("Message_Hero_RandomLUChkr");
					// The displayed price is the same factor used by the balance check above.
					iPopupRef.m_JewelPrice = NConstantsCS.CardRandLevelDefine.CARD_RANDLEVEL_RUBY_FACTOR;
				}
			}
		}
	}
	
	public void SendRandLevelUp()
	{		
		// The coroutine runs on the session object, so it keeps going after this GUI is destroyed.
		if( NSession.sm_Session != null && m_CardInst != null )
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_CardRandLevel(m_CardInst.CardGuid) );
	}
	
	// 악마의 결정
	public void OnClick_DevilCrystal()
	{
		// No card or session checks here; the scene change is requested directly.
		if( NManagerBase.sm_BaseInstance != null )
			NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_DevilCrystal );
	}

	// 추천 장비 보기
	public void OnClick_RecommendGears()
	{
		// Reuses an open recommended-gear dialog if there is one, otherwise pushes a new one, then
		// gives it the card and refreshes it.
		NRecommandItemDlg iRefRecommandItemDlg = null;

		// 이미 켜놓은 추천장비 GUI가 있는지 체크
		if(NRecommandItemDlg.sm_Instance != null)
		{
			iRefRecommandItemDlg = NRecommandItemDlg.sm_Instance;
		}
		// 없으면 생성
		else
		{
			GameObject objRecommand = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/item/NRecommendItemDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
			if( objRecommand != null )
			{
				iRefRecommandItemDlg = objRecommand.GetComponent<NRecommandItemDlg>();
			}
		}

		// 데이터 갱신
		if(iRefRecommandItemDlg != null)
		{
			// m_CardInst may still be null here if Init has not run.
			iRefRecommandItemDlg.m_CardInst = m_CardInst;
			iRefRecommandItemDlg.UpdateGui();
		}
	}

	public void OnClick_PeriodUnLock()
	{
		GameObject objTemp = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep );
		if( objTemp != null )
		{
			NPeriodCardUnLockPopup kPopupGui = objTemp.GetComponent<NPeriodCardUnLockPopup>();
			// Runs on this GUI, so the popup's load stops if this object is destroyed or
			// deactivated.
			if( kPopupGui != null )
				StartCoroutine( kPopupGui.Load_Gui( m_CardInst, NUtil.Localize("Label_TimeLimit_Guide_1") ) );
		}
	}

	// 재료상자 선택창 열기 버튼
	public void OnClick_CardCompose()
	{
		// Checks run in order and stop at the first failure; the level and enhance failures share
		// one message.
		if(m_CardInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}

		// 부대에 배치되어있어도 안됨
		if( m_CardInst.BaseInfo.InTroopCheck() == true )
		{
			// Confirming this yes/no box calls TroopInCheck by name.
			NMessageBoxYesNo.OpenMessageBoxYesNo( NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_Troops_Err"), NUtil.Localize("Label_Troop_Chk"), null,
												 new NEventDelegate(this,"TroopInCheck"), null );
			return;
		}

		// 만렙이 되지 않으면 안됨
		if(m_CardInst.Level < NConstantsCS.Restriction.MaxCardLevel)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroLevel_Err"), null);
			return;
		}

		// 강화5 되지 않으면 안됨
		if(m_CardInst.GetCardEnhance() < NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroLevel_Err"), null);
			return;
		}

		// 출진중이면 안됨
		if(m_CardInst.IsSendTroop == true)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_SendTroop_Err"), null);
			return;
		}

		// 대표히어로면 안됨
		if(m_CardInst.IsMasterCard() == true)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroLeader_Err"), null);
			return;
		}

		// 잠겨 있으면 안됨
		if(m_CardInst.IsLock == true)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroLock_Err"), null);
			return;
		}

		// 기간제이면 안됨
		if(m_CardInst.GetPeriodCheck() == true)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroPeroid_Err"), null);
			return;
		}

		if( NManagerBase.sm_BaseInstance != null )
			NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_Compose );
	}

	// 부대 확인 팝업 확인버튼 클릭시 호출
	public void TroopInCheck()
	{
		// 초월 팝업 호출
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/hero/NTranscendCheckGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
		// Opens the transcend check GUI for the current card; nothing happens without a card or if
		// the dialog fails to load.
		if( obj != null && m_CardInst != null )
		{
			NTranscendCheckGui iTranscendGui = obj.GetComponent<NTranscendCheckGui>();
			iTranscendGui.InitGui( m_CardInst );	// 히어로 초월 상세 GUI 출력
		}
	}
}

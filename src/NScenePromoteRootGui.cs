/*
 * Drives the promotion setup screen. It shows the selected card, its current and next grade stars
 * and the gold price, and it lists material heroes filtered to core-job cards of matching groups.
 * The promote button is enabled once a material is chosen. Start refreshes at once and again after
 * the inventory prefab is created at end of frame, because Init only runs from RefreshGui when
 * m_HeroInven exists. SetMaterialCard tracks the one selected material widget and builds or clears
 * the preview characters on NPromoteManager. OnClick_CardPromote hands off to
 * NPromoteManager.Promote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NScenePromoteRootGui : NSceneRootGuiBase {
	public static NScenePromoteRootGui sm_Instance = null;

	public NUpdateCardInstInfo      m_PromoteCardInfo;

	/// <summary>
	/// The selected material widget, or null. UpdateEvolutionBtn enables promotion only while it is
	/// set.
	/// </summary>
	[HideInInspector]
	public NUpdateCardInstInfo      m_MaterialCard; // cor 재료 카드
	/// <summary>
	/// The card being promoted, looked up in Init by the session's SelectCardGuid.
	/// </summary>
	[HideInInspector]
	public NCardInstance            m_OwnerCard;
	[HideInInspector]
	public NCardInstance            m_AfterCard;

	public NHeroDeckInvenGui   m_HeroInven;

	public UIGrid              m_CurrentGrade;
	public UIGrid              m_NextGrade;

	public UILabel             m_EvolutionGold;
	public UIButton            m_EvolutionBtn;

	public NPromoteAbility     m_PromoteAbility;

	/// <summary>
	/// A core group list filled in the inspector. Init only checks that it is non-null and builds
	/// its own group list from card data.
	/// </summary>
	public List<int> m_CoreGroup;
	public int m_SuperCoreGroup;

	public GameObject m_HeroDeckInvenGuiPrefab; 
	public GameObject m_HeroDeckInvenParent; 

	protected override void Awake() {
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start() {
		base.Start();

		StartCoroutine(InitHeroDeckInven());

		RefreshGui();

		if(m_PromoteAbility != null && m_PromoteAbility.m_uiAbility != null) {
			m_PromoteAbility.ShowTweenAlpha(m_PromoteAbility.m_uiAbility, false);
		}
	}

	IEnumerator InitHeroDeckInven() {
		yield return  new WaitForEndOfFrame();
		// Creates the inventory only if no NHeroDeckInvenGui instance exists yet.
		// WaitForEndOfFrame defers this past the first frame, by which time Start's own RefreshGui
		// has already run.
		if (m_HeroDeckInvenGuiPrefab && m_HeroDeckInvenParent && NHeroDeckInvenGui.sm_Instance == null) {

			GameObject childGo = AddChild(m_HeroDeckInvenParent, m_HeroDeckInvenGuiPrefab);
			if (childGo) {
				m_HeroInven = childGo.GetComponent<NHeroDeckInvenGui>();
				if (m_HeroInven) {
					UIRect rect = m_HeroInven.GetComponent<UIRect>();
					// Anchors the new inventory's top and bottom to the parent and applies them
					// once. It then calls SetAnchor(null), which clears the targets so the
					// placement stays fixed.
					rect.topAnchor.target = m_HeroDeckInvenParent.transform;
					rect.bottomAnchor.target = m_HeroDeckInvenParent.transform;
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor(null);
                    m_HeroInven.HideTopMenu(NUtil.Localize("Label_Promotion_Material_Hero"));
					// Runs Init now that m_HeroInven exists.
					RefreshGui();
				}
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}

	//----------------------------------------
	// Method
	//----------------------------------------

	public void Init() {
        if (NSession.sm_Session != null)
        {
            // The owner card comes from the troop inventory by the session's selected guid. If it
            // is not found, the inventory filter and character are skipped, all grade stars are
            // hidden and the price shows empty.
            m_OwnerCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        }

		if (m_OwnerCard != null) {

			NCardData promoteCardData = null;
			NCardInstance promoteCardInstance = null;

			if (NSession.sm_Session != null && m_OwnerCard != null) {
				// Looks up the owner card's own index again, so the preview character is built
				// from a fresh instance of the same card data rather than from the owned instance.
				promoteCardData = NDataManager.sm_Instance.FindCardData(m_OwnerCard.CardData.m_CardIndex);
				if(promoteCardData != null) {
					promoteCardInstance = new NCardInstance(promoteCardData);
				}
			}

			if (m_PromoteCardInfo != null)
				m_PromoteCardInfo.Card_Inst = m_OwnerCard;

			if (NPromoteManager.sm_Instance.m_SelectCharacter != null) {
				NPromoteManager.sm_Instance.m_SelectCharacter.BuildPlayer(promoteCardInstance);
				// Fills HP and mana to their totals after building, so the preview starts full.
				NPromoteManager.sm_Instance.m_SelectCharacter.m_Ability.Hp = NPromoteManager.sm_Instance.m_SelectCharacter.m_Ability.GetTotalLifeMax();
				NPromoteManager.sm_Instance.m_SelectCharacter.m_Ability.Mana = NPromoteManager.sm_Instance.m_SelectCharacter.m_Ability.GetTotalManaMax();
				if (NPromoteManager.sm_Instance.m_SelectCharacter.m_Ai != null) {
					NPromoteManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Stand();
					NPromoteManager.sm_Instance.m_SelectCharacter.m_Ai.PlayAniState("idlestand", 0, 0f);
					NPromoteManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
				}
			}

			// 코어 그룹 카드 리스트
			if (m_HeroInven != null && m_OwnerCard != null && m_CoreGroup != null) {
				// Filter setup: the owner card is excluded by its guid, and the list is limited to
				// the owner's grade and to the groups collected below.
				m_HeroInven.SetPoupList(GameSort.SortTool.CardInvenMaterial);
				m_HeroInven.SetExceptMasterCard(true);
				m_HeroInven.SetExceptSendGuild(true);
				m_HeroInven.SetExceptSendTraining(true);
				m_HeroInven.SetExceptPeriod(true);
				m_HeroInven.SetExceptionTroop(false);
				m_HeroInven.SetExceptLockCard(false);
                m_HeroInven.SetExceptCardGuid(m_OwnerCard.CardGuid);

				// 속성별/영웅타입 다른 영웅들 리스트 필터링. 그룹값이 같은 영웅들만 띄우도록함.
				m_HeroInven.SetGroupCheck(true);
                m_HeroInven.SetSelectCardGrade(m_OwnerCard.GetCardGrade());
				List<int> coreGroup = new List<int>();
                Dictionary<int, NCardData> cardDataDic = null;
                if (NDataManager.sm_Instance != null)
                {
                    cardDataDic = NDataManager.sm_Instance.DATA_CARD_MAP;
                }
				if (cardDataDic != null)
				{
					NAttribute ownerAttr = m_OwnerCard.m_CardData.m_Attribute;
					foreach (var cardData in cardDataDic)
					{
						if (cardData.Value == null)
							continue;

						// 코어인 카드만 체크함.
						if (cardData.Value.m_JobType != NJobType.Core)
							continue;

						int group = 0;
						// Only core-job cards count, and only if their attribute is Super or
						// equals the owner's; other core cards keep group 0 and are skipped. For
						// example, core cards with group 5 (Super), group 5 (owner's attribute)
						// and group 7 (another attribute) yield [5].
						if (cardData.Value.m_Attribute == NAttribute.Super || cardData.Value.m_Attribute == ownerAttr)
						{
							group = cardData.Value.m_CardGroup;
						}

						if (group > 0 && false == coreGroup.Contains(group))
						{
							coreGroup.Add(group);
						}
					}
				}
				m_HeroInven.SetSelectCardGroup(coreGroup.ToArray());
			}
		}

		// With null info SetMaterialCard returns at once, so this does not clear the current
		// material or its models.
		SetMaterialCard(null, false);

		if (m_CurrentGrade != null) {
			int currentGrade = 0;
			if (m_OwnerCard != null) {
				currentGrade = m_OwnerCard.GetCardGrade();
			}

			for (int i = 0; i < m_CurrentGrade.transform.childCount; ++i) {
				GameObject star = m_CurrentGrade.transform.GetChild(i).gameObject;

				// Shows the first grade-count stars, so grade 3 leaves children 0 to 2 active. The
				// next-grade row below shows one more.
				if (i < currentGrade) {
					star.SetActive(true);
				}
				else {
					star.SetActive(false);
				}
			}

			m_CurrentGrade.Reposition();
		}

		if (m_NextGrade != null) {
			int nextGrade = 0;
			if (m_OwnerCard != null) {
				nextGrade = m_OwnerCard.GetCardGrade() + 1;
			}
	
			for (int i = 0; i < m_NextGrade.transform.childCount; ++i) {
				GameObject star = m_NextGrade.transform.GetChild(i).gameObject;
	
				if (i < nextGrade) {
					star.SetActive(true);
				}
				else {
					star.SetActive(false);
				}
			}
	
			m_NextGrade.Reposition();
		}

		int price = 0;
		if (m_OwnerCard != null) {
			price = NDataManager.GetPriceHeroPromoteGold(m_OwnerCard.GetCardGrade());
		}

		// 강화 골드.
		if (m_EvolutionGold != null) {
			// The custom format adds thousands separators, so 15000 becomes "15,000", and a price
			// of 0 formats as an empty string.
			m_EvolutionGold.text = string.Format("{0:#,###}", price);
		}

		// GUI 갱신
		UpdateGui();
	}


	/// <summary>
	/// Init needs m_HeroInven, so before the inventory exists this does nothing.
	/// </summary>
	public void RefreshGui() {
		if (m_HeroInven) {
			Init();
			m_HeroInven.UpdateHeroDeckInvenBySession();
		}
	}


	public void SetMaterialCard(NUpdateCardInstInfo info, bool select) {
		// 재료카드 세팅
		if (info == null) {
			return;
		}

		// Selecting a new widget deselects the old one and rebuilds the preview characters.
		// Selecting the widget already held leaves bChange false, which clears both preview models
		// while keeping m_MaterialCard.
		if (select) {
			bool bChange = false;

			if (m_MaterialCard == null) {
				m_MaterialCard = info;
				bChange = true;
			}
			else if (m_MaterialCard != info) {
				m_MaterialCard.SetSelected(false);
				m_MaterialCard = info;
				bChange = true;
			}

			if (bChange) {

				// 캐릭터 표시.
				NCardData demoteCardData = null;
				NCardInstance demoteCardInstance = null;

				if (NSession.sm_Session != null && m_OwnerCard != null) {
                 	// The material character preview is built from the owner card's m_PromoteIdx
                 	// entry, and the core preview from the chosen widget's own card.
                 	demoteCardData = NDataManager.sm_Instance.FindCardData(m_OwnerCard.CardData.m_PromoteIdx);
					if(demoteCardData != null) {
						demoteCardInstance = new NCardInstance(demoteCardData);
					}
				}

				if (NPromoteManager.sm_Instance != null) {
					if (NPromoteManager.sm_Instance.m_MaterialCharacter != null && demoteCardInstance != null) {
						NPromoteManager.sm_Instance.m_MaterialCharacter.BuildPlayer(demoteCardInstance);
						if (NPromoteManager.sm_Instance.m_MaterialCharacter.m_Ai != null) {
							NPromoteManager.sm_Instance.m_MaterialCharacter.m_Ai.AniState_Stand();
							NPromoteManager.sm_Instance.m_MaterialCharacter.m_Ai.PlayAniState("idlestand", 0, 0f);
							NPromoteManager.sm_Instance.m_MaterialCharacter.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
						}
					}
				
					if (info != null && info.Card_Inst != null) {
						NPromoteManager.sm_Instance.m_MaterialCore.BuildPlayer(info.Card_Inst);
						if (NPromoteManager.sm_Instance.m_MaterialCore.m_Ai != null) {
							NPromoteManager.sm_Instance.m_MaterialCore.m_Ai.AniState_Stand();
							NPromoteManager.sm_Instance.m_MaterialCore.m_Ai.PlayAniState("idlestand", 0, 0f);
							NPromoteManager.sm_Instance.m_MaterialCore.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
						}
					}
				}
			}
			else {
				// 재료카드 해제.
				if (NPromoteManager.sm_Instance != null) {
					if (NPromoteManager.sm_Instance.m_MaterialCharacter != null) {
						NPromoteManager.sm_Instance.m_MaterialCharacter.ClearModel();
					}
					if (NPromoteManager.sm_Instance.m_MaterialCore != null) {
						NPromoteManager.sm_Instance.m_MaterialCore.ClearModel();
					}
				}
			}
		}
		else {
			// Deselecting acts only on the widget currently held; for any other widget only the
			// button refresh happens.
			if (m_MaterialCard == info) {
				// 재료카드 해제.
				if (NPromoteManager.sm_Instance != null) {
					if (NPromoteManager.sm_Instance.m_MaterialCharacter != null) {
						NPromoteManager.sm_Instance.m_MaterialCharacter.ClearModel();
					}
					if (NPromoteManager.sm_Instance.m_MaterialCore != null) {
						NPromoteManager.sm_Instance.m_MaterialCore.ClearModel();
					}
				}
			
				m_MaterialCard = null;
			}
		}
		// GUI 갱신
		UpdateGui();
	}


	public bool IsSameMaterialCard(NUpdateCardInstInfo info) {
		if (m_MaterialCard == null || info == null) {
            return false;
		}
		
		// Two widgets count as the same when they show the same card instance reference.
		if (m_MaterialCard == null || m_MaterialCard.Card_Inst == info.Card_Inst) {
			return true;
		}

		return false;
	}


	public void UpdateGui() {
		UpdateEvolutionBtn();
	}


	private void UpdateEvolutionBtn() {
		bool bEnable = false;

		// The button is enabled exactly when a material widget is held; the owner card is not
		// checked here.
		if (m_MaterialCard != null && m_MaterialCard != null) {
			bEnable = true;
		}

		if (m_EvolutionBtn != null) {
			m_EvolutionBtn.isEnabled = bEnable;
		}
	}

	//------------------------------------------------------
	// usability addup /////////////////////////////////////////////
	//------------------------------------------------------
	public void OnClick_PreSceneStage() {
		if (NPromoteManager.sm_Instance != null) {
			NPromoteManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

	public void OnClick_CardPromote() {
		// Without an owner card the click is ignored; otherwise NPromoteManager performs the
		// promotion.
		if (m_OwnerCard == null) {
			return;
		}

		if (NPromoteManager.sm_Instance) {
			NPromoteManager.sm_Instance.Promote();
		}
	}

	//------------------------------------------------------
	// Try /////////////////////////////////////////////
	//------------------------------------------------------
	public void Try_CardPromote() {
	}
	
	//------------------------------------------------------
	// Ability
	//------------------------------------------------------
	public void OnClick_CardAbility() {
		if (m_PromoteAbility != null) {
			m_PromoteAbility.StartUpdateGuiCo();
		}
	}

	//------------------------------------------------------
	// Hint
	//------------------------------------------------------
	public void OnClick_FindMaterialInfo() {
		// Shows the same localized message box as OnClick_Help.
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_HelpErr_Name"), NUtil.Localize("Message_HeroEvo_HelpErr"));
	}

	public void OnClick_Help() {
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroEvo_HelpErr_Name"), NUtil.Localize("Message_HeroEvo_HelpErr"));
	}
}

/*
 * Fills the promotion result screen with the card before and after promotion and their stat
 * changes. Awake creates two card widgets and hides the frame. NPromotePresentManager later calls
 * UpdatePromotePresentRootGuiForCard with the promoted player. That method shows the frame and
 * finds the earlier card through the promoted card's demote index. It builds
 * NPromotePresentManager.m_MaterialPlayer from that card without a model to read its stats, then
 * writes both sets of maxima and their differences into the labels. The back button forwards to
 * the manager's ChangeToPreStage.
 */
using UnityEngine;

public class NScenePromotePresentRootGui : NSceneRootGuiBase {
	/// <summary>
	/// Parent slots for the card widgets: slot 0 holds the before card and slot 1 the after card.
	/// Any further slot gets a widget that no field refers to.
	/// </summary>
	public GameObject[] m_wgtCard;

	public NUpdateCardInstInfo m_BeforeCardInfo;
	public NUpdateCardInstInfo m_AfterCardInfo;

    // 강화후 카드명.
    public UILabel m_PromoteCardName;
    public UILabel m_lbMaxLevel;

    // 강화 전.
    public UILabel m_lbBeforeLife;
    public UILabel m_lbBeforeMana;
    public UILabel m_lbBeforeAd;
    public UILabel m_lbBeforeAp;
    public UILabel m_lbBeforeAdDefance;
    public UILabel m_lbBeforeApRegist;

    // 강화 후.
    public UILabel m_lbAfterLife;
    public UILabel m_lbAfterMana;
    public UILabel m_lbAfterAd;
    public UILabel m_lbAfterAp;
    public UILabel m_lbAfterAdDefance;
    public UILabel m_lbAfterApRegist;

    // 강화 스탯 증가.
    public UILabel m_lbAfterLifeAdd;
    public UILabel m_lbAfterManaAdd;
    public UILabel m_lbAfterAdAdd;
    public UILabel m_lbAfterApAdd;
    public UILabel m_lbAfterAdDefanceAdd;
    public UILabel m_lbAfterApRegistAdd;

    public GameObject m_guiFrame;


    public static NScenePromotePresentRootGui sm_Instance = null;
	
	protected override void Awake() {
		base.Awake();
		sm_Instance = this;
		
		// When the slots exist, the widgets created here replace any m_BeforeCardInfo and
		// m_AfterCardInfo set in the inspector.
		if (m_wgtCard != null) {
			for (int i = 0; i < m_wgtCard.Length; ++i) {
				// 카드
				GameObject cardGo = NGuiMaker.AddChildByPath("bundle/gui/hero/pfHeroCardInfoGuiSmall.prefab", m_wgtCard[i], GameLoad.CachingType.Mortality_LoadStep);
				if (cardGo != null) {
					NUpdateCardInstInfo infoCard = cardGo.GetComponent<NUpdateCardInstInfo>();
					if (infoCard != null) {
						// Leader marking is turned off on widgets that have a leader sprite.
						if (infoCard.SpLeader) {
							infoCard.m_bShowLeader = false;
						}

						if (i == 0) {
							m_BeforeCardInfo = infoCard;
						}
						else if (i == 1) {
							m_AfterCardInfo = infoCard;
						}
					}
				}
			}
		}

        if (m_guiFrame != null)
        {
            // Stays hidden until UpdatePromotePresentRootGuiForCard runs after the cutscene wait.
            m_guiFrame.SetActive(false);
        }
    }
	
	protected override void Start() {
		base.Start();
		

	}

	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}
	
	public void UpdatePromotePresentRootGuiForCard(NPlayer promotePlayer) {
		// On bad input the frame is still shown, but the labels keep their previous text.
		if (promotePlayer == null || promotePlayer.CardInst == null) {
			Debug.Log("UpdatePromotePresentRootGuiForCard::wrong param");
            if (m_guiFrame != null)
            {
                m_guiFrame.SetActive(true);
            }
            return;
		}

        if (m_guiFrame != null)
        {
            m_guiFrame.SetActive(true);
        }

        // 강화 전.
        NAbilityBase beforeAbility = null;
		
		// 강화 후.
		NAbilityBase afterAbility = promotePlayer.m_Ability;
		
		// The promoted card goes into the after widget, and later steps read the card back from
		// that widget. Without m_AfterCardInfo, neither the name nor the before card is filled in.
		if (m_AfterCardInfo != null)
            m_AfterCardInfo.Card_Inst = promotePlayer.CardInst;

        if (m_PromoteCardName != null && m_AfterCardInfo != null && m_AfterCardInfo.Card_Inst != null) {
            m_PromoteCardName.text = m_AfterCardInfo.Card_Inst.CardData.GetCardDesignationNS() + " " + m_AfterCardInfo.Card_Inst.GetCardName();
        }
        
		NCardData beforeCardData = null;
		NCardInstance beforeCardInstance = null;
		if (m_AfterCardInfo != null && m_AfterCardInfo.Card_Inst != null && m_AfterCardInfo.Card_Inst.CardData != null)
        {
			// The before card is the promoted card's m_DemoteIdx entry, wrapped in a new
			// NCardInstance built from card data alone.
			beforeCardData = NDataManager.sm_Instance.FindCardData(m_AfterCardInfo.Card_Inst.CardData.m_DemoteIdx);
			if(beforeCardData != null) {
				beforeCardInstance = new NCardInstance(beforeCardData);
				if(beforeCardInstance != null && m_BeforeCardInfo != null) {
					m_BeforeCardInfo.Card_Inst = beforeCardInstance;

					// Reads NPromotePresentManager.sm_Instance without a null check, so that
					// manager must exist in the scene.
					if (NPromotePresentManager.sm_Instance.m_MaterialPlayer != null) {
						NPromotePresentManager.sm_Instance.m_MaterialPlayer.BuildPlayerNoModel(beforeCardInstance);
					
						// If any step above fails, beforeAbility stays null and every before value
						// below remains 0, so each difference equals the after value.
						beforeAbility = NPromotePresentManager.sm_Instance.m_MaterialPlayer.m_Ability;
					}
				}
			}
		}
		
		// 기본 능력치 표시.
		int beforeLife = 0;
		int beforeMana = 0;
		int beforeAd = 0;
		int beforeAp = 0;
		int beforeAdDefance = 0;
		int beforeDpDefance = 0;
		int afterLife = 0;
		int afterMana = 0;
		int afterAd = 0;
		int afterAp = 0;
		int afterAdDefance = 0;
		int dpAdDefance = 0;
		
		// Reads six maxima from each ability: life, mana, Ad, Ap, armor and resist.
		if (beforeAbility != null) {
			beforeLife = beforeAbility.GetLifeMax();
			beforeMana = beforeAbility.GetManaMax();
			beforeAd = beforeAbility.GetAdMax();
			beforeAp = beforeAbility.GetApMax();
			beforeAdDefance = beforeAbility.GetArmorMax();
			beforeDpDefance = beforeAbility.GetResistMax();
		}
		
		if (afterAbility != null) {
			afterLife = afterAbility.GetLifeMax();
			afterMana = afterAbility.GetManaMax();
			afterAd = afterAbility.GetAdMax();
			afterAp = afterAbility.GetApMax();
			afterAdDefance = afterAbility.GetArmorMax();
			dpAdDefance = afterAbility.GetResistMax();
		}
		
		if (m_lbBeforeLife) {
			m_lbBeforeLife.text = NEncoder.Int32ToStr(beforeLife);
		}
		
		if (m_lbBeforeMana) {
			m_lbBeforeMana.text = NEncoder.Int32ToStr(beforeMana);
		}

		if (m_lbBeforeAd) {
			m_lbBeforeAd.text = NEncoder.Int32ToStr(beforeAd);
		}
		
		if (m_lbBeforeAp) {
			m_lbBeforeAp.text = NEncoder.Int32ToStr(beforeAp);
		}
		
		if (m_lbBeforeAdDefance) {
			m_lbBeforeAdDefance.text = NEncoder.Int32ToStr(beforeAdDefance);
		}
		
		if (m_lbBeforeApRegist) {
			m_lbBeforeApRegist.text = NEncoder.Int32ToStr(beforeDpDefance);
		}
		
		if (m_lbAfterLife) {
			m_lbAfterLife.text = NEncoder.Int32ToStr(afterLife);
		}
		
		if (m_lbAfterMana) {
			m_lbAfterMana.text = NEncoder.Int32ToStr(afterMana);
		}
		
		if (m_lbAfterAd) {
			m_lbAfterAd.text = NEncoder.Int32ToStr(afterAd);
		}
		
		if (m_lbAfterAp) {
			m_lbAfterAp.text = NEncoder.Int32ToStr(afterAp);
		}
		
		if (m_lbAfterAdDefance) {
			m_lbAfterAdDefance.text = NEncoder.Int32ToStr(afterAdDefance);
		}
		
		if (m_lbAfterApRegist) {
			// The after resist value is held in dpAdDefance.
			m_lbAfterApRegist.text = NEncoder.Int32ToStr(dpAdDefance);
		}
		
		if (m_lbAfterLifeAdd) {
			// Each difference is after minus before, shown with a literal plus sign; for example,
			// life 1200 before and 1350 after gives "+150".
			m_lbAfterLifeAdd.text = string.Format("+{0}", afterLife - beforeLife);
		}
		
		if (m_lbAfterManaAdd) {
			m_lbAfterManaAdd.text = string.Format("+{0}", afterMana - beforeMana);
		}
		
		if (m_lbAfterAdAdd) {
			m_lbAfterAdAdd.text = string.Format("+{0}", afterAd - beforeAd);
		}
		
		if (m_lbAfterApAdd) {
			m_lbAfterApAdd.text = string.Format("+{0}", afterAp - beforeAp); ;
		}
		
		if (m_lbAfterAdDefanceAdd) {
			m_lbAfterAdDefanceAdd.text = string.Format("+{0}", afterAdDefance - beforeAdDefance); ;
		}
		
		if (m_lbAfterApRegistAdd) {
			m_lbAfterApRegistAdd.text = string.Format("+{0}", dpAdDefance - beforeDpDefance); ;
		}
	}
	
	//---------------------------------------------
	// Click Event
	//---------------------------------------------
	public void OnClick_ChangeToPreStage() {
		if (NPromotePresentManager.sm_Instance != null) {
			NPromotePresentManager.sm_Instance.ChangeToPreStage();
		}
	}
}

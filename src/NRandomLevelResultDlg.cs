/*
 * Shows how a card's stats change when new experience is applied, listing each stat before, after
 * and as a difference. Awake blanks every label, and UpdateRandomLevelResultDlg then fills them
 * in. It builds stats from a copy of the card to get the before values, writes the new experience
 * onto the real card, and builds stats again for the after values. A pooled dummy player does the
 * stat calculation and is handed back to the pool once all values are read. The same call also
 * updates achievements and notifications.
 */
using UnityEngine;

public class NRandomLevelResultDlg : NGuiBase
{
	/// <summary>
	/// Labels for the stats as they were before the experience update; every label in the dialog is
	/// optional and each use is guarded against a missing reference.
	/// </summary>
	public UILabel		m_txBeforeLevel;
	public UILabel		m_txBeforeLife;
	public UILabel		m_txBeforeMana;
	public UILabel		m_txBeforeDamage;
	public UILabel		m_txBeforeArmor;
	public UILabel		m_txBeforeAp;
	public UILabel		m_txBeforeApRegist;

	/// <summary>
	/// Labels for the stat totals after the experience update.
	/// </summary>
	public UILabel		m_txAfterLevel;
	public UILabel		m_txAfterLife;
	public UILabel		m_txAfterMana;
	public UILabel		m_txAfterDamage;
	public UILabel		m_txAfterArmor;
	public UILabel		m_txAfterAp;
	public UILabel		m_txAfterApRegist;

	/// <summary>
	/// Labels for the difference between the after and before values, drawn as green text.
	/// </summary>
	public UILabel		m_txAddLevel;
	public UILabel		m_txAddLife;
	public UILabel		m_txAddMana;
	public UILabel		m_txAddDamage;
	public UILabel		m_txAddArmor;
	public UILabel		m_txAddAp;
	public UILabel		m_txAddApRegist;

	/// <summary>
	/// Clears all labels so no leftover text from the prefab shows before the first update; the
	/// plain if uses Unity's implicit check for a missing or destroyed object.
	/// </summary>
	public void Awake()
	{
		if(m_txBeforeLevel)			m_txBeforeLevel.text		= string.Empty;
		if(m_txBeforeLife)			m_txBeforeLife.text			= string.Empty;
		if(m_txBeforeMana)			m_txBeforeMana.text			= string.Empty;
		if(m_txBeforeDamage)		m_txBeforeDamage.text		= string.Empty;
		if(m_txBeforeArmor)			m_txBeforeArmor.text		= string.Empty;
		if(m_txBeforeAp)			m_txBeforeAp.text			= string.Empty;
		if(m_txBeforeApRegist)		m_txBeforeApRegist.text		= string.Empty;

		if(m_txAfterLevel)			m_txAfterLevel.text			= string.Empty;
		if(m_txAfterLife)			m_txAfterLife.text			= string.Empty;
		if(m_txAfterMana)			m_txAfterMana.text			= string.Empty;
		if(m_txAfterDamage)			m_txAfterDamage.text		= string.Empty;
		if(m_txAfterArmor)			m_txAfterArmor.text			= string.Empty;
		if(m_txAfterAp)				m_txAfterAp.text			= string.Empty;
		if(m_txAfterApRegist)		m_txAfterApRegist.text		= string.Empty;

		if(m_txAddLevel)			m_txAddLevel.text			= string.Empty;
		if(m_txAddLife)				m_txAddLife.text			= string.Empty;
		if(m_txAddMana)				m_txAddMana.text			= string.Empty;
		if(m_txAddDamage)			m_txAddDamage.text			= string.Empty;
		if(m_txAddArmor)			m_txAddArmor.text			= string.Empty;
		if(m_txAddAp)				m_txAddAp.text				= string.Empty;
		if(m_txAddApRegist)			m_txAddApRegist.text		= string.Empty;
	}

	public void UpdateRandomLevelResultDlg(NCardInstance cardInst, int updateExp)
	{
		if( cardInst == null )
			return;

		// A pooled player is borrowed only to run the stat build, so the card's real owner is left
		// alone.
		NPlayer oPlayer = NCardData.GetDummyPlayer();
		// The before values are taken from a copy, because the original card gets its experience
		// overwritten further down.
		NCardInstance cardInstCopy = new NCardInstance(cardInst);
		oPlayer.CardInst = cardInstCopy;
		
		if( oPlayer == null || oPlayer.m_Ability == null )
			return;
		
		// BuildAbility fills m_Ability from the card, and the Get...Max calls below read those
		// totals, so it has to run before they are read.
		oPlayer.m_Ability.BuildAbility(cardInstCopy);

		int		nBeforeLevel						= cardInstCopy.Level;
		int		nBeforeLife							= oPlayer.m_Ability.GetLifeMax();
		int		nBeforeMana 						= oPlayer.m_Ability.GetManaMax();
		int		nBeforeDamage						= oPlayer.m_Ability.GetAdMax();
		int		nBeforeAp							= oPlayer.m_Ability.GetApMax();
		int		nBeforeArmor						= oPlayer.m_Ability.GetArmorMax();
		int		nBeforeApRegist						= oPlayer.m_Ability.GetResistMax();

		if(m_txBeforeLevel != null)
			m_txBeforeLevel.text					= NUtil.GetMoneyString(nBeforeLevel.ToString());

		if(m_txBeforeLife != null)
			m_txBeforeLife.text						= NUtil.GetMoneyString(nBeforeLife.ToString());

		if(m_txBeforeMana != null)
			m_txBeforeMana.text						= NUtil.GetMoneyString(nBeforeMana.ToString());

		if(m_txBeforeDamage != null)
			m_txBeforeDamage.text					= NUtil.GetMoneyString(nBeforeDamage.ToString());

		if(m_txBeforeAp != null)
			m_txBeforeAp.text						= NUtil.GetMoneyString(nBeforeAp.ToString());

		if(m_txBeforeArmor != null)
			m_txBeforeArmor.text					= NUtil.GetMoneyString(nBeforeArmor.ToString());

		if(m_txBeforeApRegist != null)
			m_txBeforeApRegist.text					= NUtil.GetMoneyString(nBeforeApRegist.ToString());

		// This writes to the caller's card and not to the copy, so the new experience outlasts
		// this dialog; the level is then read again from this card.
		cardInst.m_CardExp							= updateExp;
		oPlayer.m_Ability.BuildAbility(cardInst);

		int		nAfterLevel							= cardInst.Level;
		int		nAfterLife							= oPlayer.m_Ability.GetLifeMax();
		int		nAfterMana							= oPlayer.m_Ability.GetManaMax();
		int		nAfterDamage						= oPlayer.m_Ability.GetAdMax();
		int		nAfterAp							= oPlayer.m_Ability.GetApMax();
		int		nAfterArmor							= oPlayer.m_Ability.GetArmorMax();
		int		nAfterApRegist						= oPlayer.m_Ability.GetResistMax();

		// Each difference is after minus before, so if life goes from 1200 to 1350, nAddLife is
		// 150.
		int		nAddLevel							= nAfterLevel - nBeforeLevel;
		int		nAddLife							= nAfterLife - nBeforeLife;
		int		nAddMana							= nAfterMana - nBeforeMana;
		int		nAddDamage							= nAfterDamage - nBeforeDamage;
		int		nAddAp								= nAfterAp - nBeforeAp;
		int		nAddArmor							= nAfterArmor - nBeforeArmor;
		int		nAddApRegist						= nAfterApRegist - nBeforeApRegist;

		// Only the new total goes into these labels; the differences are shown in the Add labels.
		if(m_txAfterLevel != null)
			m_txAfterLevel.text						= string.Format("{0}", NUtil.GetMoneyString(nAfterLevel.ToString()), NUtil.GetMoneyString(nAddLevel.ToString()));

		if(m_txAfterLife != null)
			m_txAfterLife.text						= string.Format("{0}", NUtil.GetMoneyString(nAfterLife.ToString()), NUtil.GetMoneyString(nAddLife.ToString()));

		if(m_txAfterMana != null)
			m_txAfterMana.text						= string.Format("{0}", NUtil.GetMoneyString(nAfterMana.ToString()), NUtil.GetMoneyString(nAddMana.ToString()));

		if(m_txAfterDamage != null)
			m_txAfterDamage.text					= string.Format("{0}", NUtil.GetMoneyString(nAfterDamage.ToString()), NUtil.GetMoneyString(nAddDamage.ToString()));

		if(m_txAfterAp != null)
			m_txAfterAp.text						= string.Format("{0}", NUtil.GetMoneyString(nAfterAp.ToString()), NUtil.GetMoneyString(nAddAp.ToString()));

		if(m_txAfterArmor != null)
			m_txAfterArmor.text						= string.Format("{0}", NUtil.GetMoneyString(nAfterArmor.ToString()), NUtil.GetMoneyString(nAddArmor.ToString()));

		if(m_txAfterApRegist != null)
			m_txAfterApRegist.text					= string.Format("{0}", NUtil.GetMoneyString(nAfterApRegist.ToString()), NUtil.GetMoneyString(nAddApRegist.ToString()));


		// [00aa00] is NGUI colour markup for green, so a level gain of 2 shows as "(+2)" in green,
		// with the number passed through NUtil.GetMoneyString.
		if(m_txAddLevel)			m_txAddLevel.text			= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddLevel.ToString()));
		if(m_txAddLife)				m_txAddLife.text			= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddLife.ToString()));
		if(m_txAddMana)				m_txAddMana.text			= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddMana.ToString()));
		if(m_txAddDamage)			m_txAddDamage.text			= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddDamage.ToString()));
		if(m_txAddAp)				m_txAddAp.text				= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddAp.ToString()));
		if(m_txAddArmor)			m_txAddArmor.text			= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddArmor.ToString()));
		if(m_txAddApRegist)			m_txAddApRegist.text		= string.Format("[00aa00](+{0})", NUtil.GetMoneyString(nAddApRegist.ToString()));
		
		// Comes after the last read of m_Ability, since the dummy player goes back to the pool
		// here and may be reused.
		NCardData.ReturnDummyPlayer(oPlayer);

		// 레벨 업 업적 및 알림
		if( nBeforeLevel < NConstantsCS.Restriction.MaxCardLevel && nAfterLevel >= NConstantsCS.Restriction.MaxCardLevel )
		{
			if( NAchieveInven.sm_Instance != null )
			{
				NAchieveInven.sm_Instance.UpdateAchieveCondition( NAchieveDetailType.Hero_SystemMaxLevel, cardInst.m_CardIndex, 1 );
				NAchieveInven.sm_Instance.UpdateAchieveCondition( NAchieveDetailType.Hero_MaxLevel, cardInst.m_CardIndex, 1 );
			}
			if( NNotifyInven.sm_Instance != null )
				NNotifyInven.sm_Instance.AddNotify( NNotifyInven.NNotifyType.CardLevelMax, cardInst.GetCardName() );
		}
		// Unlike the max-level checks, this deck-strength condition goes up by one on every update
		// that gets this far.
		if( NAchieveInven.sm_Instance != null )
			NAchieveInven.sm_Instance.UpdateAchieveCondition( NAchieveDetailType.Deck_Strength, 0, 1 );
	}
}

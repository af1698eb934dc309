/*
 * Drives a popup that upgrades an invade defence tool in one of three modes (level-up 0, enhance
 * 1, evolution 2) and shows the current card beside a preview of the result. SetSelectDefenceTool
 * is the entry point: it stores the mode and tool, sets the captions, the visible currency buttons
 * and their prices, then calls SetSelectAbility to build the current card and pick a starting
 * target, and SetAfterAbility to build the preview. m_AfterEnchantLevel is the shared target
 * value; the plus, minus and max handlers move it, and SetEnchantLevel refreshes the step label,
 * button states, prices and preview. The ruby, gold and mithril handlers check what the user can
 * pay, start the enhance coroutine on the session with the number of steps between target and
 * current, and close the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NPanelInvadeDefenceEnchantDlg : NGuiBase
{
	/// <summary>
	/// Holds the tool's current card and ability, rebuilt by SetSelectAbility from the owned card
	/// instance.
	/// </summary>
	public NPlayer m_SelectPlayer;
	public NUpdateAbilityInfo m_SelectAbilityInfo;

	/// <summary>
	/// Preview player whose card SetAfterAbility reshapes into the result of the pending upgrade.
	/// </summary>
	public NPlayer m_AfterPlayer;
	public NAfterAbilityInfo m_AfterAbilityInfo;

	public UILabel m_TxCaption;
	public GameObject m_HeroCardInfoGuiPrefab;
	public GameObject m_HeroCardInfoGuiParent;
	/// <summary>
	/// Card widget spawned under m_HeroCardInfoGuiParent; kept so the next refresh can destroy it
	/// before spawning another.
	/// </summary>
	private GameObject m_HeroCardInfoGuiObj = null;
	public GameObject m_HeroCardInfoGuiParentAfter;
	private GameObject m_HeroCardInfoGuiObjAfter = null;

	/// <summary>
	/// Set only after the guard in SetSelectDefenceTool passes; the ability builders and the
	/// evolution price read it directly, so they rely on SetSelectDefenceTool having run first.
	/// </summary>
	protected NDefenceToolInstance m_SelectDefenceToolInstance = null;

	// 0:승급 1:강화 2:진화
	private int m_EnchantType = 0;

	public GameObject m_BtnRuby;
	public GameObject m_BtnGold;
	public GameObject m_BtnMithril;
	public UILabel m_TxRuby;
	public UILabel m_TxGold;
	public UILabel m_TxMithril;

	public GameObject m_ObjEnchantNum;
	public UILabel m_TxEnchantLevel;
	/// <summary>
	/// Target level in mode 0 or target enhance in mode 1; GetCostPrice and the payment handlers
	/// charge for the gap between it and the current value.
	/// </summary>
	int m_AfterEnchantLevel = 0;
	/// <summary>
	/// Every label here receives the same localized mode name as the caption.
	/// </summary>
	public List<UILabel> m_TxTypeList = new List<UILabel>();

	public void SetSelectDefenceTool(int enchantType, NDefenceToolInstance defenceToolInstance)
	{
		m_EnchantType = enchantType;

		// If any required piece is missing, only m_EnchantType has changed and the dialog keeps
		// its previous tool and display.
		if (defenceToolInstance == null || defenceToolInstance.InvadeDefenceToolData == null ||
			m_SelectPlayer == null || m_SelectPlayer.m_Ability == null || m_SelectAbilityInfo == null ||
			m_AfterPlayer == null || m_AfterPlayer.m_Ability == null || m_AfterAbilityInfo == null ||
			NInvadeInven.sm_Instance == null)
		{
			return;
		}

		m_SelectDefenceToolInstance = defenceToolInstance;

		// The step counter is shown only for level-up and enhance; evolution sends a single step.
		if (m_EnchantType == 0 || m_EnchantType == 1)
		{
			if (m_ObjEnchantNum != null)
				m_ObjEnchantNum.SetActive(true);
		}			
		else
		{
			if (m_ObjEnchantNum != null)
				m_ObjEnchantNum.SetActive(false);
		}

		if (m_EnchantType == 0)
		{
			if (m_TxCaption != null)
			{
				m_TxCaption.text = NUtil.Localize("Label_Invade_LevelUp");
			}

			foreach (UILabel textLabel in m_TxTypeList)
			{
				textLabel.text = NUtil.Localize("Label_Invade_LevelUp");
			}

			{
				m_BtnRuby.SetActive(true);
				m_BtnGold.SetActive(true);
				m_BtnMithril.SetActive(false);

				// These prices use whatever m_AfterEnchantLevel held before; SetSelectAbility then
				// picks the new target and SetEnchantLevel rewrites both labels in modes 0 and 1.
				uint rubyPrice = GetCostPrice(m_EnchantType, true);
				uint goldPrice = GetCostPrice(m_EnchantType, false);
				m_TxRuby.text = string.Format("{0}", NUtil.GetMoneyString(rubyPrice.ToString()));
				m_TxGold.text = string.Format("{0}", NUtil.GetMoneyString(goldPrice.ToString()));
			}
		}
		else if (m_EnchantType == 1)
		{
			if (m_TxCaption != null)
			{
				m_TxCaption.text = NUtil.Localize("Label_Invade_Enchant");
			}

			foreach (UILabel textLabel in m_TxTypeList)
			{
				textLabel.text = NUtil.Localize("Label_Invade_Enchant");
			}

			{
				m_BtnRuby.SetActive(true);
				m_BtnGold.SetActive(true);
				m_BtnMithril.SetActive(false);

				uint rubyPrice = GetCostPrice(m_EnchantType, true);
				uint goldPrice = GetCostPrice(m_EnchantType, false);
				m_TxRuby.text = string.Format("{0}", NUtil.GetMoneyString(rubyPrice.ToString()));
				m_TxGold.text = string.Format("{0}", NUtil.GetMoneyString(goldPrice.ToString()));
			}
		}
		else
		{
			if (m_TxCaption != null)
			{
				m_TxCaption.text = NUtil.Localize("Label_Invade_Evolution");
			}

			foreach (UILabel textLabel in m_TxTypeList)
			{
				textLabel.text = NUtil.Localize("Label_Invade_Evolution");
			}

			{
				// Evolution is paid with ruby or mithril instead of gold; in this mode
				// GetCostPrice returns the mithril count when isRuby is false.
				m_BtnRuby.SetActive(true);
				m_BtnGold.SetActive(false);
				m_BtnMithril.SetActive(true);

				uint rubyPrice = GetCostPrice(m_EnchantType, true);
				uint mithrilPrice = GetCostPrice(m_EnchantType, false);
				m_TxRuby.text = string.Format("{0}", NUtil.GetMoneyString(rubyPrice.ToString()));
				m_TxMithril.text = string.Format("{0}", NUtil.GetMoneyString(mithrilPrice.ToString()));
			}
		}

		// Order matters: SetSelectAbility sets the current card and m_AfterEnchantLevel, which
		// SetAfterAbility reads. In modes 0 and 1 the preview was already built through
		// SetEnchantLevel, so this call is what builds it for evolution.
		SetSelectAbility();
		SetAfterAbility();
	}

	/// <summary>
	/// Returns the cost in one currency: ruby when isRuby is true, otherwise gold for modes 0 and 1
	/// and mithril for mode 2; any other mode costs 0.
	/// </summary>
	private uint GetCostPrice(int enchantType, bool isRuby)
	{
		// 승급
		if (enchantType == 0)
		{
			int addLevel = 0;
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				// The gap counts only when the target is at or above the current level, so the
				// uint cast never sees a negative value. Example: level 3 and target 7 give
				// addLevel 4, so each price is four times its per-level constant.
				if (m_AfterEnchantLevel >= m_SelectPlayer.CardInst.Level)
				{
					addLevel = m_AfterEnchantLevel - m_SelectPlayer.CardInst.Level;
				}
			}
				

			uint rubyPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_LEVEL_UP_RUBY * (uint)addLevel;
			uint goldPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_LEVEL_UP_GOLD* (uint)addLevel;

			if (isRuby == true)
			{
				return rubyPrice;
			}
			else
			{
				return goldPrice;
			}
		}
		// 강화
		else if (enchantType == 1)
		{
			int addEnchant = 0;
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				// Same rule for enhance: a target below the current enhance costs nothing.
				if (m_AfterEnchantLevel >= m_SelectPlayer.CardInst.GetCardEnhance())
				{
					addEnchant = m_AfterEnchantLevel - m_SelectPlayer.CardInst.GetCardEnhance();
				}
			}

			uint rubyPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_ENHANCE_RUBY * (uint)addEnchant;
			uint goldPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_ENHANCE_GOLD * (uint)addEnchant;

			if (isRuby == true)
			{
				return rubyPrice;
			}
			else
			{
				return goldPrice;
			}
		}
		// 진화
		else if (enchantType == 2)
		{
			uint baseRubyPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_EVOLVE_RUBY;
			uint baseMithril = NConstantsCS.InvadeDefine.INVADE_WEAPON_EVOLVE_MITHRIL;

			// Evolution ignores m_AfterEnchantLevel; the price grows with the owned card's
			// transcendence. Example: transcendence 2 gives a multiplier of 3. If no card instance
			// comes back, the base constants are charged once.
			NCardInstance cardInstance = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance((uint)m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index);
			if (cardInstance != null)
			{
				int addTranscendence = 1 + cardInstance.m_CardTranscendence;

				baseRubyPrice = NConstantsCS.InvadeDefine.INVADE_WEAPON_EVOLVE_RUBY * (uint)addTranscendence;
				baseMithril = NConstantsCS.InvadeDefine.INVADE_WEAPON_EVOLVE_MITHRIL * (uint)addTranscendence;
			}
			

			if (isRuby == true)
			{
				return baseRubyPrice;
			}
			else
			{
				return baseMithril;
			}
		}

		return 0;
	}

	/// <summary>
	/// Rebuilds the current side: card data is found for transcendence + 1 and a fresh instance
	/// gets the owned level, enhance and transcendence. It then builds the ability, respawns the
	/// card widget and picks the starting target for the step counter.
	/// </summary>
	void SetSelectAbility()
	{
		NCardInstance cardInstance = null;

		NCardInstance ownedCardInstance = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance((uint)m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index);
		if (ownedCardInstance != null)
		{
            NCardData cardData = NInvadeInven.sm_Instance.FindCardData(m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index, ownedCardInstance.m_CardTranscendence + 1);
			if (cardData != null)
			{
				cardInstance = new NCardInstance(cardData);
				m_SelectPlayer.CardInst = cardInstance;

				m_SelectPlayer.CardInst.Level = ownedCardInstance.Level;
				m_SelectPlayer.CardInst.SetEnchance(ownedCardInstance.GetCardEnhance());
				m_SelectPlayer.CardInst.m_CardTranscendence = ownedCardInstance.m_CardTranscendence;
			}
		}

		// If no owned instance or card data is found, the player keeps whatever CardInst it
		// already had and the ability is built from that.
		m_SelectPlayer.m_Ability.BuildAbility(m_SelectPlayer.CardInst);
		if (m_SelectAbilityInfo != null)
		{
			m_SelectAbilityInfo.Ability = m_SelectPlayer.m_Ability;
		}

		// The old widget is destroyed first so only one card widget stays under the parent.
		if (m_HeroCardInfoGuiObj != null)
		{
			UnityEngine.Object.Destroy(m_HeroCardInfoGuiObj);
			m_HeroCardInfoGuiObj = null;
		}
		m_HeroCardInfoGuiObj = NGuiBase.AddChild(m_HeroCardInfoGuiParent, m_HeroCardInfoGuiPrefab);

		if (m_HeroCardInfoGuiObj)
		{
			NUpdateCardInstInfo updateCardInstInfo = m_HeroCardInfoGuiObj.GetComponent<NUpdateCardInstInfo>();
			if (updateCardInstInfo != null)
			{
				// cardInstance stays null when the lookup failed, so the widget then gets no card.
				updateCardInstInfo.Card_Inst = cardInstance;
			}
		}

		if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
		{
			// 승급
			if (m_EnchantType == 0)
			{
				// The starting target is one step above the current level, or the level itself at
				// the maximum. Example: level 5 starts at 6; at the maximum the counter shows 0
				// and the buttons are disabled.
				m_AfterEnchantLevel = m_SelectPlayer.CardInst.Level;

				if (m_AfterEnchantLevel < NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_LEVEL)
				{
					++m_AfterEnchantLevel;
				}
			}
			// 강화
			else if (m_EnchantType == 1)
			{
				// Same pattern for enhance, capped at INVADE_WEAPON_MAX_ENHANCE.
				m_AfterEnchantLevel = m_SelectPlayer.CardInst.GetCardEnhance();

				if (m_AfterEnchantLevel < NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_ENHANCE)
				{
					++m_AfterEnchantLevel;
				}
			}

			// Evolution leaves m_AfterEnchantLevel unchanged, and SetEnchantLevel acts only in
			// modes 0 and 1.
			SetEnchantLevel(m_AfterEnchantLevel);
		}
	}

	/// <summary>
	/// Builds the preview: a fresh instance from the same card data lookup as the current side,
	/// adjusted per mode to show the pending result, then its ability and widget.
	/// </summary>
	void SetAfterAbility()
	{
		NCardInstance cardInstance = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance((uint)m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index);

		if (cardInstance != null)
		{
            NCardData cardData = NInvadeInven.sm_Instance.FindCardData(m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index, cardInstance.m_CardTranscendence + 1);

            NCardInstance afterCardInstance = new NCardInstance(cardData);
            m_AfterPlayer.CardInst = afterCardInstance;
		}

		// Level-up preview: target level, with the owned enhance and transcendence unchanged.
		if (m_EnchantType == 0)
		{
			if (cardInstance != null)
			{
				m_AfterPlayer.CardInst.Level = m_AfterEnchantLevel;
				m_AfterPlayer.CardInst.SetEnchance(cardInstance.GetCardEnhance());
				m_AfterPlayer.CardInst.m_CardTranscendence = cardInstance.m_CardTranscendence;
			}
			else
			{
				m_AfterPlayer.CardInst.Level = m_AfterEnchantLevel;
			}
		}
		else if (m_EnchantType == 1)
		{
			// Enhance preview starts as a copy of the current level and enhance, then takes the
			// target enhance when it does not exceed the maximum.
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				m_AfterPlayer.CardInst.Level = m_SelectPlayer.CardInst.Level;
				m_AfterPlayer.CardInst.SetEnchance(m_SelectPlayer.CardInst.GetCardEnhance());
			}

			if (m_AfterPlayer != null && m_AfterPlayer.CardInst != null)
			{
				if (m_AfterEnchantLevel <= NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_ENHANCE)
				{
					m_AfterPlayer.CardInst.SetEnchance(m_AfterEnchantLevel);
				}
			}
		}
		else if (m_EnchantType == 2)
		{
			// Evolution preview resets to level 1 and enhance 0, then looks up GetCardGrade plus
			// one and swaps in that card data only if the lookup succeeds.
			if (m_AfterPlayer != null && m_AfterPlayer.CardInst != null)
			{
				m_AfterPlayer.CardInst.Level = 1;
				m_AfterPlayer.CardInst.SetEnchance(0);

				int addTranscendence = m_AfterPlayer.CardInst.GetCardGrade();

				// The bound is MAX_EVOLVE + 1, so a grade equal to MAX_EVOLVE still advances once.
				if (addTranscendence < NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_EVOLVE+1)
				{
					++addTranscendence;

					if (m_AfterPlayer.CardInst.CardData != null)
					{
                        NCardData cardData = NInvadeInven.sm_Instance.FindCardData(m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index, addTranscendence);
						if (cardData != null)
						{
							m_AfterPlayer.CardInst.CardData = cardData;
						}
					}
				}
			}
		}

		// UpdateGui receives the current player's ability alongside the preview ability, so
		// SetSelectAbility must have built it before this runs.
		m_AfterPlayer.m_Ability.BuildAbility(m_AfterPlayer.CardInst);
		if (m_AfterAbilityInfo != null)
		{
			m_AfterAbilityInfo.Ability = m_AfterPlayer.m_Ability;
			if (m_SelectPlayer != null)
			{
				m_AfterAbilityInfo.UpdateGui(m_SelectPlayer.m_Ability);
			}
		}



		// Same destroy-then-spawn refresh as the current side, skipped entirely when no after
		// parent is assigned.
		if (m_HeroCardInfoGuiParentAfter != null)
		{
			if (m_HeroCardInfoGuiObjAfter != null)
			{
				UnityEngine.Object.Destroy(m_HeroCardInfoGuiObjAfter);
				m_HeroCardInfoGuiObjAfter = null;
			}
			m_HeroCardInfoGuiObjAfter = NGuiBase.AddChild(m_HeroCardInfoGuiParentAfter, m_HeroCardInfoGuiPrefab);

			if (m_HeroCardInfoGuiObjAfter)
			{
				NUpdateCardInstInfo updateAfterCardInstInfo = m_HeroCardInfoGuiObjAfter.GetComponent<NUpdateCardInstInfo>();
				if (updateAfterCardInstInfo != null)
				{
					updateAfterCardInstInfo.Card_Inst = m_AfterPlayer.CardInst;
				}
			}
		}
	}

	/// <summary>
	/// Enables or disables the ruby and gold buttons together; acts only in modes 0 and 1 as read
	/// from m_EnchantType. The enabled check avoids reapplying a state the button already has.
	/// </summary>
	void SetStateButton(int enchantType, bool stateNormal)
	{
		if (m_EnchantType == 0 || m_EnchantType == 1)
		{
			if (m_BtnRuby != null)
			{
				UIButton btn = m_BtnRuby.GetComponent<UIButton>();
				if (btn != null)
				{
					if (stateNormal == true)
					{
						if (btn.enabled == false)
						{
							btn.enabled = true;
							btn.SetState(UIButtonColor.State.Normal, true);
						}
					}
					else
					{
						if (btn.enabled == true)
						{
							btn.enabled = false;
							btn.SetState(UIButtonColor.State.Disabled, true);
						}
					}
				}
			}

			if (m_BtnGold != null)
			{
				UIButton btn = m_BtnGold.GetComponent<UIButton>();
				if (btn != null)
				{
					if (stateNormal == true)
					{
						if (btn.enabled == false)
						{
							btn.enabled = true;
							btn.SetState(UIButtonColor.State.Normal, true);
						}
					}
					else
					{
						if (btn.enabled == true)
						{
							btn.enabled = false;
							btn.SetState(UIButtonColor.State.Disabled, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the step label, buttons, prices and preview for a new target. Example in level-up:
	/// current level 3 and target 7 show 4 with the buttons enabled; target 3 shows 0 and disables
	/// them.
	/// </summary>
	void SetEnchantLevel(int level)
	{
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				int enhance = level - m_SelectPlayer.CardInst.Level;
				// Clamped so the label never shows a negative count.
				if (enhance < 0)
				{
					enhance = 0;
				}
				if (m_TxEnchantLevel != null)
				{
					m_TxEnchantLevel.text = string.Format("{0}", enhance);
				}

				if (m_SelectPlayer.CardInst.Level < level)
				{
					SetStateButton(m_EnchantType, true);
				}
				else
				{
					SetStateButton(m_EnchantType, false);
				}
			}

			uint rubyPrice = GetCostPrice(m_EnchantType, true);
			uint goldPrice = GetCostPrice(m_EnchantType, false);
			m_TxRuby.text = string.Format("{0}", NUtil.GetMoneyString(rubyPrice.ToString()));
			m_TxGold.text = string.Format("{0}", NUtil.GetMoneyString(goldPrice.ToString()));

            // Rebuilds the preview so it reflects the new target.
            SetAfterAbility();
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				int enchant = level - m_SelectPlayer.CardInst.GetCardEnhance();
				if (enchant < 0)
				{
					enchant = 0;
				}
				if (m_TxEnchantLevel != null)
				{
					m_TxEnchantLevel.text = string.Format("{0}", enchant);
				}

				if (m_SelectPlayer.CardInst.GetCardEnhance() < level)
				{
					SetStateButton(m_EnchantType, true);
				}
				else
				{
					SetStateButton(m_EnchantType, false);
				}
			}

			uint rubyPrice = GetCostPrice(m_EnchantType, true);
			uint goldPrice = GetCostPrice(m_EnchantType, false);
			m_TxRuby.text = string.Format("{0}", NUtil.GetMoneyString(rubyPrice.ToString()));
			m_TxGold.text = string.Format("{0}", NUtil.GetMoneyString(goldPrice.ToString()));

            SetAfterAbility();
		}
	}

	/// <summary>
	/// Pays with ruby: checks the balance for the current price, counts the steps between target
	/// and current (1 for evolution), starts the request on the session and closes the dialog
	/// without waiting for the coroutine.
	/// </summary>
	public void OnClick_Ruby()
	{
		if (m_SelectDefenceToolInstance == null)
		{
			return;
		}

		uint rubyPrice = GetCostPrice(m_EnchantType, true);

		// On a short balance the handler returns and the dialog stays open.
		if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, (int)rubyPrice, 2))
		{
			return;
		}

		int enchantCount = 1;
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.Level;
			}
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.GetCardEnhance();
			}
		}

		// Ruby passes 1 as the fourth argument where the gold and mithril handlers pass 0, and
		// sends no material list.
		if (NSession.sm_Session)
		{
			NSession.sm_Session.StartCoroutine(
							NSession.sm_Session.Process_InvadeWeaponEnhance(
										m_SelectDefenceToolInstance.InvadeDefenceToolData, m_EnchantType, enchantCount, 1, null));
		}
		OnClick_Close();
	}

	/// <summary>
	/// Gold path; after the balance check it counts steps and sends the request like the ruby
	/// handler.
	/// </summary>
	public void OnClick_Gold()
	{
		uint goldPrice = GetCostPrice(m_EnchantType, false);

		if (!NUserInstance.CheckWealthBalance(WealthType.Gold, (int)goldPrice))
		{
			// When gold is short, an exchange box from ruby to gold opens for the full price,
			// given this dialog and this handler's name, and nothing is sent yet.
			NExchangeWealthDlg.OpenMessageBox(
				WealthType.Ruby,
				WealthType.Gold,
				goldPrice,
				this,
				"OnClick_Gold");
			return;
		}

		int enchantCount = 1;
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.Level;
			}
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.GetCardEnhance();
			}
		}

		if (NSession.sm_Session)
		{
			NSession.sm_Session.StartCoroutine(
							NSession.sm_Session.Process_InvadeWeaponEnhance(
										m_SelectDefenceToolInstance.InvadeDefenceToolData, m_EnchantType, enchantCount, 0, null));
		}
		OnClick_Close();
	}

	// 진화 재료 클릭
	public void OnClick_Mithril()
	{
		// Evolution payment with mithril items: GetCostPrice gives the mithril count, and the
		// matching material list is passed with the request.
		uint mithrilPrice = GetCostPrice(m_EnchantType, false);

		List<NetUseMaterial> UseMaterial = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.Mithril, (int)mithrilPrice);
		// 재료가 되는 아이템이 부족할 때
		if (UseMaterial == null || UseMaterial.Count < mithrilPrice)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Common_NotEnoughtMithril_Name"), NUtil.Localize("Message_Common_NotEnoughtMithril"));
			return;
		}

		// In evolution the mode checks below are skipped and a single step is sent.
		int enchantCount = 1;
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.Level;
			}
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_SelectPlayer != null && m_SelectPlayer.CardInst != null)
			{
				enchantCount = m_AfterEnchantLevel - m_SelectPlayer.CardInst.GetCardEnhance();
			}
		}

		if (NSession.sm_Session)
		{
			NSession.sm_Session.StartCoroutine(
							NSession.sm_Session.Process_InvadeWeaponEnhance(
										m_SelectDefenceToolInstance.InvadeDefenceToolData, m_EnchantType, enchantCount, 0, UseMaterial));
		}
		OnClick_Close();
	}

	/// <summary>
	/// Lowers the target by one but not below the current level or enhance, so the step count stays
	/// at zero or above in these modes.
	/// </summary>
	public void OnClick_EnchantMinus()
	{
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_AfterEnchantLevel <= m_SelectPlayer.CardInst.Level)
			{
				return;
			}
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_AfterEnchantLevel <= m_SelectPlayer.CardInst.GetCardEnhance())
			{
				return;
			}
		}

		--m_AfterEnchantLevel;
		SetEnchantLevel(m_AfterEnchantLevel);
	}

	/// <summary>
	/// Raises the target by one, up to the mode's maximum.
	/// </summary>
	public void OnClick_EnchantPlus()
	{
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_AfterEnchantLevel >= NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_LEVEL)
			{
				return;
			}
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_AfterEnchantLevel >= NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_ENHANCE)
			{
				return;
			}
		}

		++m_AfterEnchantLevel;
		SetEnchantLevel(m_AfterEnchantLevel);
	}

	/// <summary>
	/// Jumps straight to the maximum; when already there, nothing is refreshed.
	/// </summary>
	public void OnClick_EnchantMax()
	{
		// 승급
		if (m_EnchantType == 0)
		{
			if (m_AfterEnchantLevel >= NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_LEVEL)
			{
				return;
			}
			m_AfterEnchantLevel = NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_LEVEL;
		}
		// 강화
		else if (m_EnchantType == 1)
		{
			if (m_AfterEnchantLevel >= NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_ENHANCE)
			{
				return;
			}
			m_AfterEnchantLevel = NConstantsCS.InvadeDefine.INVADE_WEAPON_MAX_ENHANCE;
		}

		SetEnchantLevel(m_AfterEnchantLevel);
	}
}

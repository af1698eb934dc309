/*
 * Shows an item detail popup that can set a picked item beside the item of the same type already
 * worn by the selected card, so their stats can be compared. UpdateGui is the entry point. It
 * picks which item goes in the equip slot and which in the comparison slot, and builds a fresh
 * item-info widget under each slot's parent. It then wires that slot's labels into the widget,
 * sets the buttons from the equip-side item, and refreshes the lock icons and the stat comparison.
 * UpdateCompareInfo gets four summed stat totals per item from GetItemBuffValue and writes them
 * into parallel label arrays. A static field points at the live instance between Awake and
 * OnDestroy.
 */
using UnityEngine;

public class NPanelItemInfoComparisonDlgGui : NPanelItemInfoBaseGui
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy without checking which instance it holds, so if two
	/// dialogs exist, destroying either one clears it.
	/// </summary>
	public static NPanelItemInfoComparisonDlgGui	sm_NPanelItemInfoComparisonDlgGui = null;

	public GameObject m_ItemInfoObject = null;
	public UIGrid m_UIGrid = null;

	[HideInInspector]
	public NItemInstance m_Item_Equip = null;
	[HideInInspector]
	public NItemInstance m_Item_Comp = null;

	[HideInInspector]
	public NUpdateItemInfo m_UpdateItemInfo_Equip = null;

	public GameObject m_EquipRoot = null;
	public GameObject m_Parent_Equip = null;
	public NAddScrollViewItem m_AScroll_Equip = null;
	public UILabel m_Name_Equip = null;
	public UILabel m_SellPrice_Equip = null;
	public UISprite m_Lock_Equip = null;
	public UISprite m_UnLock_Equip = null;
	/// <summary>
	/// Shown only while the equip-side item is not worn by a card, together with the lock sprites.
	/// </summary>
	public GameObject m_LockUnlockEffect = null;
	public UILabel m_PriodTimer_Equip = null;
	public GameObject m_PriodCover_Equip = null;
	public GameObject m_PriodFrame_Equip = null;
	public UILabel m_Desc_Equip = null;

	[HideInInspector]
	public NUpdateItemInfo m_UpdateItemInfo_Comp = null;

	public GameObject m_CompRoot = null;
	public GameObject m_Parent_Comp = null;
	public NAddScrollViewItem m_AScroll_Comp = null;
	public UILabel m_Name_Comp = null;
	public UILabel m_SellPrice_Comp = null;
	public UISprite m_Lock_Comp = null;
	public UISprite m_UnLock_Comp = null;
	public UILabel m_PriodTimer_Comp = null;
	public GameObject m_PriodCover_Comp = null;
	public GameObject m_PriodFrame_Comp = null;
	public UILabel m_Desc_Comp = null;

	public UIButton m_btnCombine = null;
	public UIButton m_btnEnhance = null;
	public UIButton m_btnAwaken = null;
	public UIButton m_btnSell = null;
	public UIButton m_btnEquip = null;
	public UIButton m_btnUnEquip = null;
	public UIButton m_btnCollect = null;
	public UILabel m_TxEquipLabel = null;
	public UILabel m_TxUnEquipLabel = null;
	public UISprite m_SpEquip = null;
	public UISprite m_SpUnEquip = null;
	public UISprite m_SpDevil = null;
	public UISprite m_SpUnDevil = null;

	/// <summary>
	/// The three label arrays are indexed in parallel with the four-entry stat array from
	/// GetItemBuffValue, so each may hold at most four labels, and every element must be assigned.
	/// </summary>
	public UILabel[] m_lbEquipValue = null;
	public UILabel[] m_lbCompareValue = null;
	public UILabel[] m_lbResult = null;

	public override void Awake()
	{
		base.Awake();
		sm_NPanelItemInfoComparisonDlgGui = this;
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_NPanelItemInfoComparisonDlgGui = null;
	}

	public override void UpdateItemLock()
	{
		 bool IsLock_Equip = (m_Item_Equip != null) ? m_Item_Equip.IsLock : false ;
		// True when the equip-side item is null or has an empty m_EquipCardGuid, that is, when it
		// is not worn; a worn item hides both lock sprites and the effect.
		bool IsEquip_Equip = (m_Item_Equip != null && !string.IsNullOrEmpty(m_Item_Equip.m_EquipCardGuid)) ? false : true;

		if (m_Lock_Equip != null)
		{
			m_Lock_Equip.gameObject.SetActive(IsLock_Equip && IsEquip_Equip);
		}
		if (m_UnLock_Equip != null)
		{
			m_UnLock_Equip.gameObject.SetActive(!IsLock_Equip && IsEquip_Equip);
		}
		if (m_LockUnlockEffect != null)
		{
			m_LockUnlockEffect.SetActive(IsEquip_Equip);
		}
		if (m_UpdateItemInfo_Equip != null)
		{
			m_UpdateItemInfo_Equip.UpdateItemLock();
		}

		// The comparison side has no worn check, because UpdateGui only puts unworn items there.
		bool IsLock_Comp = (m_Item_Comp != null) ? m_Item_Comp.IsLock : false;
		if (m_Lock_Comp != null)
		{
			m_Lock_Comp.gameObject.SetActive(IsLock_Comp);
		}
		if (m_UnLock_Comp != null)
		{
			m_UnLock_Comp.gameObject.SetActive(!IsLock_Comp);
		}
		if (m_UpdateItemInfo_Comp != null)
		{
			m_UpdateItemInfo_Comp.UpdateItemLock();
		}
	}

	public override void UpdatePriodTime()
	{
		// The helper returns at once on a null item, so an empty comparison slot is skipped.
		UpdatePriodTime(m_Item_Equip, m_PriodTimer_Equip, m_PriodCover_Equip, m_PriodFrame_Equip);
		UpdatePriodTime(m_Item_Comp, m_PriodTimer_Comp, m_PriodCover_Comp, m_PriodFrame_Comp);
	}

	/// <summary>
	/// Asks each slot's widget to rebuild itself through ReflashItem; a slot with no widget is
	/// skipped.
	/// </summary>
	public void RefreshPriodTime()
	{
		if (m_UpdateItemInfo_Equip != null)
		{
			m_UpdateItemInfo_Equip.ReflashItem();
		}
		if (m_UpdateItemInfo_Comp != null)
		{
			m_UpdateItemInfo_Comp.ReflashItem();
		}
	}

	/// <summary>
	/// Hides the frame first, then takes one of three outcomes. Time left means a countdown text is
	/// written and the cover is shown. A period item with no time left gets the frame and no cover.
	/// Anything else gets neither. The text uses the two largest non-zero units. For example, 1 day
	/// 5 hours 20 minutes formats as days and hours (1, 5), while 45 seconds uses the seconds-only
	/// format.
	/// </summary>
	void UpdatePriodTime(NItemInstance inst, UILabel timer, GameObject cover, GameObject frame)
	{
		if (inst == null)
		{
			return;
		}

		if (frame != null)
		{
			frame.SetActive(false);
		}

		double Seconds = inst.GetPeriodSpareTimeSeconds();

		bool current = (Seconds > 0);
		if (current)
		{
			// If every component of the span is zero, this stays empty and the label shows only
			// the heading line.
			string strTime = string.Empty;

			System.TimeSpan spareSpan = inst.GetPeriodSpareTimeSpan();
			if (spareSpan.Days > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_D_H"), spareSpan.Days, spareSpan.Hours);
			}
			else if (spareSpan.Hours > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_H_M"), spareSpan.Hours, spareSpan.Minutes);
			}
			else if (spareSpan.Minutes > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_M_S"), spareSpan.Minutes, spareSpan.Seconds);
			}
			else if (spareSpan.Seconds > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_S"), spareSpan.Seconds);
			}

			// Unity's object truth test, which is also false for a destroyed label.
			if (timer)
			{
				timer.text = string.Format("{0}\n{1}", NUtil.Localize("Fomat_PeriodTime"), strTime);
			}
		}
		else if (inst.GetPeriodCheck())
		{
			if (frame != null)
			{
				frame.SetActive(true);
			}
			current = false;
		}

		if (cover != null)
		{
			cover.SetActive(current);
		}
	}

	/// <summary>
	/// Null closes the dialog. A worn item is shown alone. Otherwise the inventory is searched for
	/// the item of the same type worn by the session's selected card. If one is found, it goes left
	/// and the picked item goes right; if not, the picked item is shown alone.
	/// </summary>
	public void UpdateGui(NItemInstance inst)
	{
		if (inst == null)
		{
			OnClick_Close();
			return;
		}

		// Cleared first so a comparison item from an earlier call does not linger.
		m_Item_Comp = null;

		if (!string.IsNullOrEmpty(inst.m_EquipCardGuid))
		{
			m_Item_Equip = inst;
		}
		else
		{
			if (NItemInven.sm_Instance != null)
			{
				m_Item_Equip = NItemInven.sm_Instance.FindItemByEquipType(NSession.sm_Session.SelectCardGuid, inst.GetItemType());
			}

			if (m_Item_Equip == null)
			{
				m_Item_Equip = inst;
			}
			else
			{
				m_Item_Comp = inst;
			}
		}

		bool EquipEnable = (m_Item_Equip != null);
		bool CompEnable  = (m_Item_Comp != null);

		if (m_ItemInfoObject != null)
		{
			if (EquipEnable && m_Parent_Equip != null)
			{
				if (m_UpdateItemInfo_Equip != null)
				{
					// The old widget is destroyed before a fresh copy of the prefab is added. When
					// the comparison slot is empty, its old widget is not rebuilt; only its root
					// is hidden below.
					Destroy(m_UpdateItemInfo_Equip.gameObject);
				}
				GameObject ItemInfo = NGUITools.AddChild(m_Parent_Equip, m_ItemInfoObject);
				if (ItemInfo != null)
				{
					m_UpdateItemInfo_Equip = ItemInfo.GetComponent<NUpdateItemInfo>();
				}
			}

			if (CompEnable && m_Parent_Comp != null)
			{
				if (m_UpdateItemInfo_Comp != null)
				{
					Destroy(m_UpdateItemInfo_Comp.gameObject);
				}
				GameObject ItemInfo = NGUITools.AddChild(m_Parent_Comp, m_ItemInfoObject);
				if (ItemInfo != null)
				{
					m_UpdateItemInfo_Comp = ItemInfo.GetComponent<NUpdateItemInfo>();
				}
			}
		}

		if (m_EquipRoot != null)
		{
			m_EquipRoot.SetActive(EquipEnable);
		}
		if (m_CompRoot != null)
		{
			m_CompRoot.SetActive(CompEnable);
		}

		// Both widgets come from the same prefab, so each is bound here to its own slot's scroll
		// view and labels.
		if (m_UpdateItemInfo_Equip != null)
		{
			m_UpdateItemInfo_Equip.mNAddScrollViewItem = m_AScroll_Equip;
			m_UpdateItemInfo_Equip.TxName = m_Name_Equip;
			m_UpdateItemInfo_Equip.m_TxSellPrice = m_SellPrice_Equip;
			m_UpdateItemInfo_Equip.m_TxItemSkillDesc = m_Desc_Equip;
			m_UpdateItemInfo_Equip.Item_Inst = m_Item_Equip;
		}
		if (m_UpdateItemInfo_Comp != null)
		{
			m_UpdateItemInfo_Comp.mNAddScrollViewItem = m_AScroll_Comp;
			m_UpdateItemInfo_Comp.TxName = m_Name_Comp;
			m_UpdateItemInfo_Comp.m_TxSellPrice = m_SellPrice_Comp;
			m_UpdateItemInfo_Comp.m_TxItemSkillDesc = m_Desc_Comp;
			m_UpdateItemInfo_Comp.Item_Inst = m_Item_Comp;
		}

		if (m_UIGrid != null)
		{
			// Re-lays out the slots after their roots have been shown or hidden.
			m_UIGrid.Reposition();
		}

		// Every button state below comes from the equip-side item, which may be the worn item
		// rather than the one the player picked.
		if (m_Item_Equip != null)
		{
			//아이템 상태 체크 --------------
			bool bEquiped = false;
			if (NCardTroopInven.sm_Instance != null)
			{
				bEquiped = NCardTroopInven.sm_Instance.IsEquipItem(m_Item_Equip);
			}

			bool bEquipEnable = true;
			// Only equipment and devil crystals count here; this gates the equip/unequip enabled
			// state and whether the enhance checks run at all.
			bool bMaterialItem = m_Item_Equip.IsEquipmentItem() || m_Item_Equip.IsDevilCrystal(); // 강화재료나, 재료아이템은 강화창보내기 먹통

			bool bMaterialMenu = m_Item_Equip.IsMaterial();
			bool bEnhanceItem = bMaterialItem;
			// && binds tighter than ||, so this is !IsEnhanceMaterial() || (all the other
			// negations). Any item that is not an enhance material gets true, whatever the later
			// checks would say.
			bool bCombineEnable = !m_Item_Equip.IsEnhanceMaterial() || !m_Item_Equip.IsDevilCrystal() && !m_Item_Equip.IsRuneItem() && !m_Item_Equip.IsWealthItem() && !m_Item_Equip.IsMaterial();
			bool bCollectEnable = true;

			// The Material type forces combine on; the check below still runs afterwards and can
			// turn it back off.
			if (m_Item_Equip.GetItemType() == NItemType.Material)
			{
				bCombineEnable = true;
			}

			if (m_Item_Equip.IsInvenExtend() || m_Item_Equip.IsInformationBox() || m_Item_Equip.IsRebornTicket)
			{
				// 인벤슬롯 확장권은 합성버튼 막는다.
				bCombineEnable = false;
			}



			//각 버튼 상태 설정
			if (m_btnEquip)
			{
				// Visibility and clickability are separate. The button is shown when the item is
				// not worn, clickable only for equipment or devil crystals, and hidden outright
				// for material, inventory-extension, information-box and reborn-ticket items.
				m_btnEquip.isEnabled = (bMaterialItem && bEquipEnable);
				m_btnEquip.gameObject.SetActive(!bEquiped);
				if ((m_Item_Equip.IsMaterial() == true) ||
					(m_Item_Equip.IsInvenExtend() == true) || 
					(m_Item_Equip.IsInformationBox() == true) ||
					(m_Item_Equip.IsRebornTicket == true) )
				{
					m_btnEquip.gameObject.SetActive(false);
				}
			}
			if (m_btnUnEquip)
			{
				// Mirror of the equip button: shown only when worn, and additionally hidden for
				// enhance materials.
				m_btnUnEquip.isEnabled = (bMaterialItem && bEquipEnable);
				m_btnUnEquip.gameObject.SetActive(bEquiped);

				if ((m_Item_Equip.IsEnhanceMaterial() == true) || 
					(m_Item_Equip.IsMaterial() == true) || 
					(m_Item_Equip.IsInvenExtend() == true) ||
					(m_Item_Equip.IsInformationBox() == true) ||
					(m_Item_Equip.IsRebornTicket == true) )
				{
					m_btnUnEquip.gameObject.SetActive(false);
				}

			}
			if (m_btnCombine)
			{
				m_btnCombine.gameObject.SetActive(true);
			}
			if (m_btnCollect)
			{
				m_btnCollect.gameObject.SetActive(true);
			}

			// Both buttons must be assigned, or neither is touched. A devil crystal is capped by
			// MAX_SKILL_LEVEL and never allows awaken. Other enhanceable items are capped by
			// MAX_ITEM_ENHANCE_LEVEL and always allow awaken. For example, an item at the cap gets
			// enhance disabled but awaken enabled.
			if (m_btnEnhance && m_btnAwaken)
			{						
				bool bEnableEliteEnhance = false;
				bool bEnableAwakenEnhance = false;
				if (bEnhanceItem)
				{
					// 악마와의 계약은 스킬 강화 데이터를 사용한다.
					if (m_Item_Equip.IsDevilCrystal())
					{
						// 악마 계약서 강화 수치 추가
						if (m_Item_Equip.GetItemEnhance() < NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
						{
							bEnableEliteEnhance = true;						
						}
					}
					else
					{
						if (m_Item_Equip.GetItemEnhance() < NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
						{
							bEnableEliteEnhance = true;							
						}

						bEnableAwakenEnhance = true;
					}
				}

				m_btnEnhance.isEnabled = bEnableEliteEnhance;
				m_btnAwaken.isEnabled = bEnableAwakenEnhance;

				if (m_btnEnhance != null)
				{
					if (bEnableEliteEnhance == true)
					{
						m_btnEnhance.enabled = true;
						// The NGUI visual state is forced to match, along with isEnabled and the
						// component's enabled flag.
						m_btnEnhance.SetState(UIButtonColor.State.Normal, true);
					}
					else
					{				
						m_btnEnhance.enabled = false;
						m_btnEnhance.SetState(UIButtonColor.State.Disabled, true);
					}
				}

				if (m_btnAwaken != null)
				{
					if (bEnableAwakenEnhance == true)
					{
						m_btnAwaken.enabled = true;
						m_btnAwaken.SetState(UIButtonColor.State.Normal, true);
					}
					else
					{
						m_btnAwaken.enabled = false;
						m_btnAwaken.SetState(UIButtonColor.State.Disabled, true);
					}
				}
			}			
			// Only the combine button's enabled flag and visual state change here; it was made
			// visible unconditionally above.
			if (m_btnCombine)
			{
				if (bCombineEnable)
				{
					m_btnCombine.enabled = true;
					m_btnCombine.SetState(UIButtonColor.State.Normal, true);
				}
				else
				{
					m_btnCombine.enabled = false;
					m_btnCombine.SetState(UIButtonColor.State.Disabled, true);
				}
			}
			if (m_btnCollect)
			{
				m_btnCollect.gameObject.SetActive(bCollectEnable);
			}
			if (m_btnSell)
			{
				// Selling is blocked while the item is worn by a card troop.
				m_btnSell.isEnabled = !bEquiped;
			}

			// 계약서 아이템은 기존 장착 버튼에서 분리한다.
			bool bDevilCrystal = m_Item_Equip.IsDevilCrystal();
			
			// A devil crystal swaps the equip/unequip texts to contract wording and shows the
			// devil sprites in place of the normal ones.
			if (m_TxEquipLabel)
			{
				m_TxEquipLabel.text = (bDevilCrystal) ? NUtil.Localize("Label_Devil_Contract") : NUtil.Localize("Label_Item_Equip");
			}
			if (m_TxUnEquipLabel)
			{
				m_TxUnEquipLabel.text = (bDevilCrystal) ? NUtil.Localize("Label_Devil_Contract_Cancel") : NUtil.Localize("Label_Item_UnEquip");
			}
			if (m_SpEquip != null)
			{
				m_SpEquip.gameObject.SetActive(!bDevilCrystal);
			}
			if (m_SpUnEquip != null)
			{
				m_SpUnEquip.gameObject.SetActive(!bDevilCrystal);
			}
			if (m_SpDevil != null)
			{
				m_SpDevil.gameObject.SetActive(bDevilCrystal);
			}
			if (m_SpUnDevil != null)
			{
				m_SpUnDevil.gameObject.SetActive(bDevilCrystal);
			}
		}

		UpdateItemLock();

		// 비교정보 갱신
		UpdateCompareInfo();
	}
	
	/// <summary>
	/// Does nothing unless both slots are filled. The difference is equipped minus compared.
	/// Equipped 120 against compared 100 gives 20, shown red as "-20". Equipped 80 against compared
	/// 100 gives -20, shown green as "+20", and an equal value gives green "+0". The bracketed hex
	/// prefixes are NGUI colour tags.
	/// </summary>
	public void UpdateCompareInfo()
	{
		if (m_Item_Equip == null || m_Item_Comp == null)
		{
			return;
		}

		int[] EquipValue = GetItemBuffValue(m_Item_Equip);
		int[] CompValue = GetItemBuffValue(m_Item_Comp);

		if (m_lbEquipValue != null)
		{
			for (int index = 0; index < m_lbEquipValue.Length; ++index)
			{
				m_lbEquipValue[index].text = EquipValue[index].ToString();
			}
		}

		if (m_lbCompareValue != null)
		{
			for (int index = 0; index < m_lbCompareValue.Length; ++index)
			{
				int rnt = EquipValue[index] - CompValue[index];
				// 비교값은 착용중인 거 - 비교중인 거를 표시해야 합니다. 
				// (0는 착용중인 장비입니다.)
				// 비교값은 음수일 경우 빨간색, 0이상일 경우 연두색으로 표시됩니다.
				if (rnt > 0)
				{
					m_lbCompareValue[index].text = "[ff0000ff]-" + rnt;
				}
				else
				{
					rnt = System.Math.Abs(rnt);
					m_lbCompareValue[index].text = "[aaff00ff]+" + rnt;
				}
			}
		}

		if (m_lbResult != null)
		{
			for (int index = 0; index < m_lbResult.Length; ++index)
			{
                // The result column shows the compared item's own totals, not the difference.
                m_lbResult[index].text = CompValue[index].ToString();
			}
		}

	}

    /// <summary>
    /// Builds four totals in two passes. Base buffs from ItemData.m_BuffList are scaled by the
    /// enhance level. Option buffs from BaseInfo.buffs are looked up by index and scaled by the
    /// amplify level. Each buff value is cut to an int before it is added, so two AD buffs of 10.7
    /// and 5.2 add up to 15. Buff types outside the four are ignored.
    /// </summary>
    public int[] GetItemBuffValue(NItemInstance itemInst)
	{
		int[] Value = new int[4]; // AD, AP, 방어력, 마법방어력
		int[] AddedValue = new int[4]; // AD, AP, 방어력, 마법방어력
		
		// A null item or a missing data manager gives all zeros.
		if (itemInst != null && NDataManager.sm_Instance)
		{
			// 아이템 기본 버프.
			bool GetBuff = false;
			int BuffIndex = 0;

			if (itemInst.ItemData.m_BuffList != null)
			{
				for (int i = 0; i < itemInst.ItemData.m_BuffList.Count; ++i)
				{
					GetBuff = false;
					BuffIndex = 0;
					switch (itemInst.ItemData.m_BuffList[i].GetBuffType())
					{
						//이게 물리. 
						case NBuffType.AD:
							{
								GetBuff = true;
								BuffIndex = 0;
							}
							break;

						//이게 마법. 
						case NBuffType.AP:
							{
								GetBuff = true;
								BuffIndex = 1;
							}
							break;
						case NBuffType.Armor:
							{
								GetBuff = true;
								BuffIndex = 2;
							}
							break;

						case NBuffType.Resist:
							{
								GetBuff = true;
								BuffIndex = 3;
							}
							break;
						default:
							{
								GetBuff = false;
							}
							break;
					}

					if (GetBuff == true)
					{
						Value[BuffIndex] += (int)NDataManager.sm_Instance.GetItemBuffValue(itemInst.ItemData.m_BuffList[i], 0.0f, itemInst.GetItemEnhance(), 0, 0);
					}
				}
			}

			//옵션 버프 
			if (itemInst.BaseInfo.buffs != null)
			{
				int OptionAmp = itemInst.GetItemAmplify();
				for (int i = 0; i < itemInst.BaseInfo.buffs.Count; ++i)
				{
					GetBuff = false;
					BuffIndex = 0;
					// Option entries whose buff index has no data are skipped.
					NBuffData BuffData = NDataManager.sm_Instance.FindBuffData(itemInst.BaseInfo.buffs[i].buffIdx);
					if (BuffData != null)
					{
						switch (BuffData.GetBuffType())
						{
							//이게 물리. 
							case NBuffType.AD:
								{
									GetBuff = true;
									BuffIndex = 0;
								}
								break;

							//이게 마법. 
							case NBuffType.AP:
								{
									GetBuff = true;
									BuffIndex = 1;
								}
								break;
							case NBuffType.Armor:
								{
									GetBuff = true;
									BuffIndex = 2;
								}
								break;

							case NBuffType.Resist:
								{
									GetBuff = true;
									BuffIndex = 3;
								}
								break;
							default:
								{
									GetBuff = false;
								}
								break;
						}

						if (GetBuff == true)
						{
							AddedValue[BuffIndex] += (int)NDataManager.sm_Instance.GetItemBuffValue(BuffData, 0.0f, 0, itemInst.GetItemAmplify(), 1);
						}
					}
				}
			}

			// The option totals are merged into the base totals slot by slot.
			for (int loofInt = 0; loofInt < 4; ++loofInt)
			{
				Value[loofInt] += AddedValue[loofInt]; 
			}
		}

		return Value;
	}

	public void OnClick_PeriodUnLock_Equip()
	{
		// Hands the slot's item, possibly null, to the inherited Try_PeriodUnLock.
		Try_PeriodUnLock(m_Item_Equip);
	}

	public void OnClick_PeriodUnLock_Comp()
	{
		Try_PeriodUnLock(m_Item_Comp);
	}

	public void OnClick_SellEquip()
	{
		if (m_Item_Equip != null)
		{
			// Items at or above ITEM_WARNING_GRADE ask for confirmation first. The callback is
			// passed as this object plus the method name string, so renaming Try_Sell_Equip means
			// changing this string too.
			if (m_Item_Equip.ItemData.m_ItemGrade >= NConstants.ITEM_WARNING_GRADE)
			{
				NYNMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("Message_Item_Are_you_sell_over_grade"),
					this,
					"Try_Sell_Equip"
				);
			}
			else
			{
				Try_Sell_Equip();
			}
		}
	}

	public void Try_Sell_Equip()
	{
		// Sells whatever item is in the equip slot at the moment the confirmation returns.
		Try_Sell(m_Item_Equip);
	}

	public void OnClick_SellComp()
	{
		if (m_Item_Comp != null)
		{
			// Same grade check for the comparison slot; its callback string names Try_Sell_Comp.
			if (m_Item_Comp.ItemData.m_ItemGrade >= NConstants.ITEM_WARNING_GRADE)
			{
				NYNMessageBox.OpenMessageBox(
					NUtil.Localize("Label_Common_Notify"),
					NUtil.Localize("Message_Item_Are_you_sell_over_grade"),
					this,
					"Try_Sell_Comp"
				);
			}
			else
			{
				Try_Sell(m_Item_Comp);
			}
		}
	}

	public void Try_Sell_Comp()
	{
		Try_Sell(m_Item_Comp);
	}
}

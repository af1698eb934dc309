/*
 * Shows one item as a list or inventory cell and turns clicks on it into actions that depend on
 * the current scene stage. Assigning Item_Inst or Item_Data, or calling ReflashItem, runs
 * UpdateByItemInst. That method blanks the bound widgets through InitItemInfo, then fills icon,
 * name, grade, enhance text, option rows, counts and the period countdown from the shared
 * mItemData and mItemInst pair. OnClick_ItemDetail branches on the session stage to open a detail
 * dialog, or to add and remove this cell in sell, decomposition, enhance, rune, compose or trade
 * lists, keeping m_Selected and the select marker in step. LateUpdate keeps the period label
 * counting down while InitPeriod has found time remaining.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NUpdateItemInfo : MonoBehaviour
{
	/** 항목에 대한 정보를 갱신한다. */
	protected	NItemData	mItemData;

	/** 항목 인스턴스 정보를 갱신한다 */
	protected	NItemInstance	mItemInst;

	// 일부 처리에서 사용함.
	public NItemType		m_EquipType;
	/// <summary>
	/// Shown only when the instance has a non-empty m_EquipCardGuid; InitItemInfo hides it before
	/// each refresh.
	/// </summary>
	public GameObject spEquip;
	/// <summary>
	/// Gets atlas and sprite together from GetItemIconInfo; if the same object carries a UIButton,
	/// the button's normal sprite is set to the same name so it keeps showing the icon.
	/// </summary>
	public UISprite			SpIcon;
	
	// Item 이름 표시 형식을 결정한다.
	// 표시 형식에 따라 nameformat 와 format 키워드를 찾아서 출력을 결정한다.
	public NamePrintType	m_NameType = NamePrintType.NameOnly;
	/// <summary>
	/// Filled from GetItemName, except that Material items on an object that also has an
	/// NItemCombineObject get the grade name, in the grade color, in front.
	/// </summary>
	public UILabel			TxName;
	public UILabel			TxLevel;
	/// <summary>
	/// DevilCrystal items show a Lv value; other instances show +amplify or +enhance after a
	/// localized color prefix, with amplify checked first.
	/// </summary>
	public UILabel			TxEnchant;
	/// <summary>
	/// Written only for count items of the lottery types listed in UpdateByItemInst; InitItemInfo
	/// does not clear it.
	/// </summary>
	public UILabel			TxSummonName;
	/// <summary>
	/// Written only for count items with more than one piece, or directly through SetItemCount.
	/// </summary>
	public UILabel			TxCount;
	
	/** 소환 희귀도 표시 */
	public UIGrid 			GrGrad;
	/// <summary>
	/// When bound, the grade is shown as colored text and the GrGrad star grid is hidden; GrGrad
	/// stars are used only when this label is absent.
	/// </summary>
	public UILabel 			TxGrad;

	/// <summary>
	/// Holds one row per option; InitItemInfo clears it and each refresh adds base buff rows,
	/// amplify rows and a skill row.
	/// </summary>
	public NAddScrollViewItem 	mNAddScrollViewItem;

	/// <summary>
	/// Switched on by InitItemInfo and hidden while the instance is equipped, the reverse of
	/// spEquip.
	/// </summary>
	public UISprite SpEquipParts;

	// 선택 UI
	public GameObject		m_objSelect;

	public UILabel			m_TxJob;
	/// <summary>
	/// Activated only for items whose job type isn't None; the sprite name is the job enum's name
	/// with Small appended.
	/// </summary>
	public UISprite			m_spJobIcon;
	public UILabel			m_TxItemSkillDesc;
	/// <summary>
	/// Filled only when an instance is present, from its grade and current enhance level.
	/// </summary>
	public UILabel			m_TxSellPrice;

	// 장비 아이템 잠금 상태 표시.
	public	UISprite		SpItemLock;
	/// <summary>
	/// After a refresh with an instance it shows the opposite of SpItemLock; UpdateItemLock redraws
	/// only SpItemLock.
	/// </summary>
	public UISprite			m_SpItemUnLock;

	// 장비 아이템 신규 상태 표시.
	public	GameObject		SpNew;

	/** 신규 아이템과 기존 아이템을 비교할 때, 비교 결과로 출력.*/
	public	GameObject		m_objEnhanceAmp;
	/// <summary>
	/// Receives the ratio formatted through the localized Format_EnhanceAMP string.
	/// </summary>
	public	UILabel			m_lbEnhanceAmp;	

	// 아이템 상점 전용(Item shop only)
	private bool			m_Selected = false;
	/// <summary>
	/// When true, GetItemIconInfo skips the item's own atlas and sprite as a starting point. Wealth
	/// item types then get a wealth sprite name. Other types end with an empty name and fall back
	/// to the item's own sprite and atlas.
	/// </summary>
	public bool				m_UseWealthOverride	= false;
	/// <summary>
	/// Key passed to NDataManager.FindStringDataMap; the resulting asset path loads the atlas
	/// prefab used whenever GetItemIconInfo ends with a non-empty sprite name.
	/// </summary>
	public int				m_WealthAtalsIndex	= 0;

	/// <summary>
	/// Shown for a period instance whose remaining time is zero or less when InitPeriod runs.
	/// </summary>
	public GameObject 		m_PeriodCover = null;	
    /// <summary>
    /// Countdown text; its visibility follows m_bPeriod unless m_PeriodShow has been cleared.
    /// </summary>
    public UILabel          m_lbPeriodTime = null; 	
    /// <summary>
    /// Last remaining-seconds reading; UpdatePriodTime rebuilds the text only when a new reading
    /// differs from it.
    /// </summary>
    protected double        m_PeriodTime = 0;
    /// <summary>
    /// True while a countdown is running; LateUpdate calls UpdatePriodTime only while it is set.
    /// </summary>
    protected bool			m_bPeriod = false;
	/// <summary>
	/// Cleared by ShowPeriodTime; nothing in this class sets it back to true, so after that call
	/// UpdatePriodTime keeps the label hidden.
	/// </summary>
	protected bool 			m_PeriodShow = true;


	public	bool			m_isItmeSkillDesc;
	/// <summary>
	/// Sprite name comes from GetItemGrade with grade and item type; InitItemInfo leaves it
	/// untouched.
	/// </summary>
	public	UISprite		m_spItemGrade;
	//아이템 판매 물품 체크용
	private bool m_IsPostCheck;

	public GameObject m_objLock;
	/// <summary>
	/// With the default name type, appends " x" and the formatted count to the names of count
	/// items.
	/// </summary>
	public bool m_bTextValue = false;

	/// <summary>
	/// Hidden by InitItemInfo and shown by every refresh that finds item data; OnClick_OpenForum
	/// opens the forum page for the item index.
	/// </summary>
	public GameObject m_spForum;
	

	/// <summary>
	/// Setting data re-runs the full refresh. When an instance is also held, that refresh replaces
	/// mItemData with the instance's own ItemData, so a display from data alone needs Item_Inst to
	/// be null first.
	/// </summary>
	public NItemData Item_Data { 	get { return mItemData; }
		set { 	mItemData	= value; UpdateByItemInst(); }	}

	/// <summary>
	/// Assigning null also drops the item data, so the refresh leaves the cell blank; a non-null
	/// instance supplies the data through its ItemData.
	/// </summary>
	public NItemInstance Item_Inst { get { return mItemInst; }
		set { 
				mItemInst	= value;
				if (value == null)
				{
					mItemData = null;
				}
				UpdateByItemInst(); }
	}

	/// <summary>
	/// While set, a click hands this cell to the post item choice GUI instead of running the stage
	/// switch in OnClick_ItemDetail.
	/// </summary>
	public bool IsPostCheck {
		get { return m_IsPostCheck; }
		set { m_IsPostCheck = value;}
	}

	/// <summary>
	/// Each new cell starts in normal click mode, with post checking off.
	/// </summary>
	public void Awake()
	{
		//체크 변수 초기화
		m_IsPostCheck = false;
	}

	/// <summary>
	/// Protected virtual and empty here, so derived components may override it.
	/// </summary>
	protected virtual void Start()
	{
	}

	/// <summary>
	/// Debounces clicks through the manager's static GlobalClickWaitTime. It refuses while that
	/// value is above zero. Otherwise it arms the timer with waitTime, or 0.2 when waitTime is zero
	/// or less, and allows the click. Example: GetClickAble() with the timer at 0 sets it to 0.2
	/// and returns true, and a second call while it is still positive returns false. Without a
	/// manager instance every call is allowed.
	/// </summary>
	protected bool GetClickAble(float waitTime = 0.0f)
	{
		if (NManagerBase.sm_BaseInstance != null)
		{
			if (NManagerBase.sm_BaseInstance.GlobalClickWaitTime > 0.0f)
			{
				return false;
			}

			if (waitTime > 0.0f)
			{
				NManagerBase.sm_BaseInstance.GlobalClickWaitTime = waitTime;
			}
			else
			{
				NManagerBase.sm_BaseInstance.GlobalClickWaitTime = 0.2f;
			}
		}
		return true;
	}

	/// <summary>
	/// The setter goes through SetSelected so the marker follows. Some click paths write m_Selected
	/// first and call SetSelected afterwards.
	/// </summary>
	public bool Selected
	{
		get { return m_Selected;}
		set { SetSelected(value); }
	}

	/// <summary>
	/// Only drops the references. Widgets keep showing the old item until InitItemInfo or a refresh
	/// runs. Virtual, so derived cells may extend it.
	/// </summary>
	public virtual void ClearItemInfo()
	{
		mItemData = null;
		mItemInst = null;
	}

	/// <summary>
	/// Puts the cell into its empty look: texts cleared, markers hidden, grade stars off, option
	/// rows removed. It also clears m_Selected, which is why a refresh ends with the select marker
	/// off.
	/// </summary>
	public void InitItemInfo()
	{
		m_Selected = false;

		if (SpIcon)
		{
			// The atlas is dropped together with the sprite name so no previous icon is drawn.
			SpIcon.atlas 		= null;
			SpIcon.spriteName	= string.Empty;
		}

		if (TxName)
		{
			TxName.text = string.Empty;
		}

		if (TxLevel)
		{
			TxLevel.text = string.Empty;
		}

		if (TxEnchant)
		{
			TxEnchant.text = string.Empty;
		}

		if (TxCount)
		{
			TxCount.text = string.Empty;
		}

		if (m_TxJob)
		{
			m_TxJob.text = string.Empty;
		}

		if (m_TxItemSkillDesc)
		{
			m_TxItemSkillDesc.text = string.Empty;
		}

		if (m_TxSellPrice)
		{
			m_TxSellPrice.text = string.Empty;
		}

		if (m_spJobIcon)
		{
			m_spJobIcon.gameObject.SetActive(false);
		}

		if (spEquip)
		{
			spEquip.gameObject.SetActive(false);
		}

		// Unlike the other markers this one is switched on; UpdateByItemInst hides it again for
		// equipped instances.
		if (SpEquipParts)
		{
			SpEquipParts.gameObject.SetActive(true);
		}	
		
		if (m_objSelect)
		{
			m_objSelect.SetActive(false);
		}

		if (SpItemLock != null)
		{
			SpItemLock.gameObject.SetActive(false);
		}

		if (m_SpItemUnLock != null)
		{
			m_SpItemUnLock.gameObject.SetActive(false);
		}

		if (SpNew != null)
		{
			SpNew.gameObject.SetActive(false);
		}

		if (m_objEnhanceAmp)
		{
			m_objEnhanceAmp.SetActive(false);
		}	

		if (GrGrad)
		{
			// Each child of the grade grid is one star; all are hidden here and UpdateByItemInst
			// reactivates the first grade-count of them.
			for (int i = 0; i < GrGrad.transform.childCount; ++i)
			{
				GrGrad.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		if (TxGrad)
		{
			TxGrad.text = string.Empty;
		}
		
		if (mNAddScrollViewItem != null)
		{
			mNAddScrollViewItem.ClearScrollView();
		}
		
		if (m_PeriodCover)
		{	
			m_PeriodCover.SetActive(false);
		}

		if (m_lbPeriodTime)
		{
			m_lbPeriodTime.gameObject.SetActive(false);
		}
		
		if(m_objLock != null)
			m_objLock.SetActive(false);

		if(m_spForum != null)
			m_spForum.SetActive(false);
	}

	/** Manager 의 갱신을 통해서 처리한다. */
	public void		ReflashItem()
	{
		// Public entry point; it runs the full rebuild, not a partial update.
		UpdateByItemInst();
	}

	/// <summary>
	/// Runs the refresh synchronously on the coroutine's first step and then ends, for callers that
	/// need an IEnumerator.
	/// </summary>
	protected IEnumerator UpdateByItemInstCo()
	{
		UpdateByItemInst();

		yield break;
	}

	/// <summary>
	/// Rebuilds the cell from scratch. InitItemInfo blanks it, the instance's ItemData overrides
	/// any separately set data, and each bound widget is filled in turn. It ends by reapplying
	/// m_Selected and restarting the period countdown. Cells with data but no instance skip every
	/// instance-based widget: sell price, equip markers, lock, new, enhance text, counts and summon
	/// name.
	/// </summary>
	protected virtual void	UpdateByItemInst()
	{
		InitItemInfo();

		if (mItemInst != null)
		{
			// The instance wins: its ItemData overwrites whatever Item_Data held.
			mItemData	= mItemInst.ItemData;
		}

		if (mItemData == null)
		{
			// Returning here leaves the cell blank and skips InitPeriod, so m_bPeriod keeps its
			// previous value.
			return;
		}

		// reset
		if (SpIcon != null)
		{
			string	iconName = string.Empty;
			UIAtlas atlas = null;
			// Wealth item types get substituted sprites here; see GetItemIconInfo for the
			// fallbacks.
			GetItemIconInfo(out atlas, out iconName);

			SpIcon.atlas 		= atlas;
			SpIcon.spriteName	= iconName;

			UIButton button	= SpIcon.GetComponent<UIButton>();
			if (button)
			{
				button.normalSprite	= SpIcon.spriteName;
			}
		}

		// 이름과 개수.
		if (TxName)
		{
			// 품목 이름을 바꾸어 뿌려줌.
			NItemCombineObject itemCombineObject = GetComponent<NItemCombineObject>();
			// Combine material cells get the grade name in the grade's color, then the [FFFFFF]
			// tag switches to white before the name; GetItemName may still append a count
			// according to m_NameType.
			if (itemCombineObject != null && mItemData.m_ItemType == NItemType.Material)
			{
				Color idColor = mItemData.GetItemGradeColor();
				string hex = NUtil.ToRGBHex(idColor);

				TxName.text = string.Format("[{0}]{1} [FFFFFF]{2}", hex, mItemData.GetItemGradeNameNS(), GetItemName());
			}
			else
			{
				TxName.text = GetItemName();
			}
		}		

		if (m_TxJob)
		{
			m_TxJob.text = NItemData.JobTypeToStr(mItemData.m_JobType);
		}

		// 판매 골드 표시
		if (m_TxSellPrice != null && mItemInst != null)
		{
			// The price comes from a static lookup by grade and current enhance level, converted
			// by NEncoder.Int32ToStr before money formatting.
			int iSellPrice = NDataManager.GetPricItemSellGold(mItemData.m_ItemGrade, mItemInst.GetItemEnhance());
			m_TxSellPrice.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(iSellPrice));
		}

		if (m_spJobIcon && mItemData.m_JobType != NJobType.None)
		{
			m_spJobIcon.gameObject.SetActive(true);
			m_spJobIcon.spriteName	= mItemData.m_JobType.ToString() + "Small";
		}

		// 현재 람다에서 아이템이 착용중일 때 착용중표시.
		if (spEquip && mItemInst != null && !string.IsNullOrEmpty(mItemInst.m_EquipCardGuid))
		{
			// A non-empty m_EquipCardGuid marks an instance as equipped. The same test hides
			// SpEquipParts below and blocks selling, decomposing and enhancing in
			// OnClick_ItemDetail.
			spEquip.gameObject.SetActive(true);
		}

		if (SpEquipParts && mItemInst != null && !string.IsNullOrEmpty(mItemInst.m_EquipCardGuid))
		{
			SpEquipParts.gameObject.SetActive(false);
		}

		// 희귀도에 따른 별 갯수 또는 텍스트
		if (TxGrad != null && mItemData != null)
		{
			TxGrad.text = mItemData.GetItemGradeNameNS();

			// Gradient labels get the grade color on both gradient ends and plain labels get it as
			// their color, so the label shows one flat grade color either way.
			if (TxGrad.applyGradient)
			{
				TxGrad.gradientTop = mItemData.GetItemGradeColor();
				TxGrad.gradientBottom = mItemData.GetItemGradeColor();
			}
			else
			{
				TxGrad.color = mItemData.GetItemGradeColor();
			}

			if (GrGrad != null)
			{
				GrGrad.gameObject.SetActive(false);
			}
		}
		else if (GrGrad != null)
		{
			// 등급을 구한다.
			int grade = mItemData.m_ItemGrade;

			// Star path: child i is on when i is below the grade. Example: grade 3 with five stars
			// lights children 0 to 2 and hides 3 and 4. Reposition then lays out the visible stars
			// again.
			for (int i = 0; i < GrGrad.transform.childCount; i++)
			{
				bool active = false;

				if (i < grade)
				{
					active	= true;
				}

				GrGrad.transform.GetChild(i).gameObject.SetActive(active);
			}

			GrGrad.Reposition();
		}

		if (m_spItemGrade)
		{
			m_spItemGrade.spriteName = mItemData.GetItemGrade(mItemData.m_ItemGrade, mItemData.m_ItemType);
		}

		// 장비 아이템 선택 상태 Update.
		if (mItemInst != null)
		{
			if (SpItemLock != null)
			{
				// The lock and unlock sprites are set as a pair from IsLock, so exactly one of
				// them shows when both are bound.
				SpItemLock.gameObject.SetActive(mItemInst.IsLock);
			}

			if (m_SpItemUnLock != null)
			{
				m_SpItemUnLock.gameObject.SetActive(!mItemInst.IsLock);
			}
		}

		// 장비 아이템 신규 선택 상태 Update.
		if (SpNew != null && mItemInst != null)
		{
			// Set in both branches, so the marker always matches the instance's newItem flag.
			if (mItemInst.newItem == true)
			{
				SpNew.gameObject.SetActive(true);
			}
			else
			{
				SpNew.gameObject.SetActive(false);
			}
		}

		// 강화에 따른 값 반영
		if ( TxEnchant != null && mItemInst != null)
		{
			// DevilCrystal levels start at 1: enhance 2 shows Lv 3, and enhance 0 or less shows Lv
			// 1.
			if (mItemInst.GetItemType() == NItemType.DevilCrystal)
			{
				int iDefault = 1;
				if (mItemInst.GetItemEnhance() > 0)
				{
					TxEnchant.text = "Lv " + string.Format("{0}", iDefault + mItemInst.GetItemEnhance());
				}
				else
				{
					TxEnchant.text = "Lv " + string.Format("{0}", iDefault);
				}
			}
			// 증폭이 있는 경우.
			else if (mItemInst.GetItemAmplify() > 0)
			{
				// Amplify is checked before enhance, so an item with amplify 1 and enhance 7 shows
				// +1 with the purple color prefix, not +7.
				TxEnchant.text = string.Format("{0}+{1}",NUtil.Localize("Color_Purple"), mItemInst.GetItemAmplify());
			}
			// 강화 레벨 표시.
			else if (mItemInst.GetItemEnhance() > 0)
			{	
				TxEnchant.text = string.Format("{0}+{1}",NUtil.Localize("Color_LightGreen"), mItemInst.GetItemEnhance());
			}
			// 공백.
			else
			{
				TxEnchant.text = string.Empty;
			}
		}

		// 강화 증폭.
		if (NItemEnhanceManager.sm_Instance != null && m_objEnhanceAmp  != null && Item_Data != null)			
		{
			// Shown only when an enhance manager exists and the ratio is above 1.0, for example
			// 1.5; otherwise the object stays hidden from InitItemInfo.
			if (Item_Data.m_EnhanceAmp > 1.0f)
			{
				m_objEnhanceAmp.SetActive(true);

				if (m_lbEnhanceAmp != null)
				{
					m_lbEnhanceAmp.text = string.Format(NUtil.Localize("Format_EnhanceAMP"), Item_Data.m_EnhanceAmp);
				}
			}
		}		

		// 아이템 버프 설명인 경우 처리.
		if (m_TxItemSkillDesc != null && mItemData != null)
		{
			// Starts active and is switched off below when the text is still empty, which covers
			// non-matching item types because InitItemInfo cleared the text.
			bool isActive = true;
		
			// devil crystal skill description
			if (mItemData.IsDevilCrystal == true)
			{
				if (mItemData.m_SkillData != null)
				{
					m_TxItemSkillDesc.gameObject.SetActive(true);

					// Skill level is 1 plus the instance's enhance: enhance 4 gives level 5, and a
					// cell with no instance uses level 1.
					int skillLevel = 1;

					// 강화 되어 있는 경우 강화치를 통한 계산.
					if (mItemInst != null)
					{
						skillLevel += mItemInst.GetItemEnhance();
					}

					m_TxItemSkillDesc.text = mItemData.m_SkillData.GetSkillDesc(null, skillLevel);
				}
			}
			else if (mItemData.IsMaterial() == true || mItemData.IsEnhanceMaterial == true || 
				mItemData.m_ItemType == NItemType.DBoxLottery || mItemData.m_ItemType == NItemType.HBoxLottery)
			{
				// item page만 있음.
				m_TxItemSkillDesc.text	= mItemData.GetItemDescNS();
			}
            // An empty description, including a DevilCrystal without skill data, hides the label.
            if (m_TxItemSkillDesc.text.Length == 0)
            {
                isActive = false;
            }

            m_TxItemSkillDesc.gameObject.SetActive(isActive);

		}

		if (mNAddScrollViewItem != null)
		{
			// 버프 확률.
            float		randAmp = 1.0f;

			// 강화 수치.
			int			itemEnhance = 0;

			// 증폭 수치 
			int			itempAmplify = 0;

			// Without an instance the rows use neutral values: rand amp 1.0 and enhance 0.
			if (mItemInst != null)
			{
				// 확률 획득.
				randAmp = mItemInst.GetRandAmp();

				itemEnhance = mItemInst.GetItemEnhance();

				itempAmplify = mItemInst.GetItemAmplify();
			}

			if (mItemData.m_BuffList != null)
			{
				// One row per base buff, scaled by the instance's rand amp and enhance, with 0 and
				// 0 as the last arguments where amplify rows pass the amp point and 1.
				foreach(NBuffData item in mItemData.m_BuffList)
				{
					// AddItemSelf may return null, in which case this buff gets no row.
					GameObject newAdd = mNAddScrollViewItem.AddItemSelf();
					if (newAdd != null)
					{
						newAdd.SetActive(true);
						NItemOptDescGui newItemOption = newAdd.GetComponent<NItemOptDescGui>();
						if (newItemOption != null)
						{
							// The row fills itself in a coroutine owned by this component, so that
							// work stops if this cell's GameObject is deactivated first.
							StartCoroutine(newItemOption.UpdateItemOptDescGuiCo(item, randAmp, itemEnhance, 0, 0));
						}
					}
				}

			}

			// 증폭 옵션이 들어갈 차례.
			if (mItemInst != null && mItemInst.BaseInfo != null && mItemInst.BaseInfo.buffs != null)
			{
				// Amplify rows come from BaseInfo.buffs, each buff index looked up through
				// NDataManager.
				for (int i = 0; i < mItemInst.BaseInfo.buffs.Count; ++i)
				{
					GameObject newAmp = mNAddScrollViewItem.AddItemSelf();
					if (newAmp != null)
					{
						newAmp.SetActive(true);
						NItemOptDescGui newAmpOption = newAmp.GetComponent<NItemOptDescGui>();
						if (newAmpOption != null)
						{
							NBuffData buff = NDataManager.sm_Instance.FindBuffData(mItemInst.BaseInfo.buffs[i].buffIdx);
							StartCoroutine(newAmpOption.UpdateItemOptDescGuiCo(buff, randAmp, 0, Convert.ToInt32(mItemInst.BaseInfo.item_amp_point), 1));
						}
					}
				}
			}
			
			// 스킬 설명 처리
			// Buff를 기반으로 하지 않는 스킬 설명등을 작성한다.
			if (mItemData.m_SkillData != null && mItemData.m_ItemType != NItemType.DevilCrystal)
			{
				// DevilCrystal skills already went to m_TxItemSkillDesc above, so only other item
				// types get a skill row here; its text is set directly, without a coroutine.
				GameObject objSkill = mNAddScrollViewItem.AddItemSelf();
				if (objSkill != null)
				{
					int skillLevel = 1;

					// 강화 되어 있는 경우 강화치를 통한 계산.
					if (mItemInst != null)
					{
						skillLevel += mItemInst.GetItemEnhance();
					}

					objSkill.SetActive(true);
					NItemOptDescGui itemOption = objSkill.GetComponent<NItemOptDescGui>();
					if (itemOption != null && itemOption.m_txItemOptDesc != null)
					{
						itemOption.m_txItemOptDesc.text = mItemData.m_SkillData.GetSkillDesc(null, skillLevel);
					}
				}
			}

			// 갱신.
			mNAddScrollViewItem.ResetPosition();
		}

		// 아이템 갯수가 1 이상인 경우 갯수출력.
		if (TxCount && mItemInst != null && mItemInst.IsCountItem() == true)
		{
			// A count of 1 leaves the label empty, while 3 shows x3; unlike SetItemCount this path
			// applies no money formatting.
			if (mItemInst.m_ItemCount > 1)
			{
				TxCount.text	= string.Format("x{0}", mItemInst.m_ItemCount);
			}
			else
			{
				TxCount.text	= string.Empty;
			}
		}

		// 소환된 아이템의 Summon Name 표시.
		if (TxSummonName && mItemInst != null && mItemInst.IsCountItem() == true )
		{
			// 소환 아이템 획득 시 출력. :  $$iItemName$$\nx$$iCount$$ \n Format="{0}\nx{1}" 
			if (mItemInst.GetItemType() == NItemType.HighCardLottery
				|| mItemInst.GetItemType() == NItemType.HighItemLottery
				|| mItemInst.GetItemType() == NItemType.NorCardLottery
				|| mItemInst.GetItemType() == NItemType.NorItemLottery
				|| mItemInst.GetItemType() == NItemType.CardLottery11
				|| mItemInst.GetItemType() == NItemType.ItemLottery11
				|| mItemInst.GetItemType() == NItemType.ChoiceItemLottery
				|| mItemInst.GetItemType() == NItemType.ChoiceCardLottery
				|| mItemInst.GetItemType() == NItemType.PeriodChoiceCardLottery
				|| mItemInst.GetItemType() == NItemType.AttendChoiceCardLottery
				|| mItemInst.GetItemType() == NItemType.PeriodChoiceItemLottery
				|| mItemInst.GetItemType() == NItemType.PeriodCardLottery
				|| mItemInst.GetItemType() == NItemType.PeriodItemLottery
				|| mItemInst.GetItemType() == NItemType.HBoxLottery
				|| mItemInst.GetItemType() == NItemType.DBoxLottery
				)
			{
				// Unlike TxCount, a count of exactly 1 is shown here, as x1 on the line under the
				// name.
				if (mItemInst.m_ItemCount >= 1)
				{
					TxSummonName.text = string.Format("{0}\nx{1}", GetItemName(), mItemInst.m_ItemCount); ;
				}
				else
				{
					TxSummonName.text = string.Empty;
				}
			}
		}

		if (m_spForum)
		{
			// Reached only with item data, so empty cells keep the forum button hidden.
			m_spForum.SetActive(true);
		}

		// m_Selected is false here after InitItemInfo, so this hides the select marker; keeping a
		// cell selected takes a Selected assignment after the refresh.
		SetSelected(m_Selected);	
		// Restarts the countdown state from the current instance.
		InitPeriod();
	}



	public void SetSelected(bool selected)
	{
		// Sets the state first; the marker is shown only if one is bound.
		m_Selected	= selected;

		if (m_objSelect != null)
		{
			if (m_Selected)
			{
				m_objSelect.SetActive(true);
			}
			else
			{
				m_objSelect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Plays the same switch sound for both states and repeats the marker toggle that SetSelected
	/// did; nothing happens when no select marker is bound.
	/// </summary>
	private void PlaySelectSound()
	{
		if (m_objSelect != null)
		{
			if (m_Selected)
			{
				NAudioManager.sm_Instance.Play("bundle/sound/ui/ui_Power Dril Switch Button 5.wav", Vector3.zero, name, 1f);
				// 착용 아이콘 표시.
				m_objSelect.SetActive(true);
			}
			else
			{
				NAudioManager.sm_Instance.Play("bundle/sound/ui/ui_Power Dril Switch Button 5.wav", Vector3.zero, name, 1f);
				// 착용 아이콘 비표시.
				m_objSelect.SetActive(false);
			}
		}
	}

	/** item 상세 페이지 표시(Item detail page) */
	public void OnClick_ItemDetail()
	{
		// A cell with neither instance nor data ignores the click.
		if (this.mItemInst == null && this.mItemData == null)
		{
			return;
		}

		// 장비 변경 CLOSE.
		if (NItemEquipGui.sm_Instance != null)
		{
			// Any open equip-change GUI is closed before the stage-specific action.
			NItemEquipGui.sm_Instance.OnClick_Close();
		}

		//아이템 판매 목록 체크.
		if (m_IsPostCheck == true && m_IsPostCheck == true)
		{
			// Post check mode hands the cell to the post item choice GUI and skips the stage
			// switch entirely.
			if (NPostItemChoiceGui.sm_Instance != null)
			{
				NPostItemChoiceGui.sm_Instance.SetSelectItem(this);
			}
			return;
		}
		

		// 장세상에서 가질 수 있는 동작.
		if (NSession.sm_Session != null)
		{
			// Each scene stage gives a click its own meaning; stages without a case do nothing.
			switch (NSession.sm_Session.CurrentStage)
			{
			case NSceneStage.SceneStage_Hero:
			case NSceneStage.SceneStage_RoadTrialDeck:
			case NSceneStage.SceneStage_SurvivalDeck:
			case NSceneStage.SceneStage_ChallengeDeck:
			case NSceneStage.SceneStage_RaidDeck:
				// With the recommended-items dialog open, a books-style data view opens only if no
				// item info panel is already up. Otherwise any open panel is closed and the
				// comparison dialog opens for the instance.
				if (NRecommandItemDlg.sm_Instance != null)
				{
					// 아이템 상세 열기.
					if (NPanelItemInfoBaseGui.sm_Instance == null)
					{
						GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/pfSimpleItemInfoDlgInBooks.prefab",
							GameLoad.CachingType.Mortality_LoadStep);
						
						if (objDlg != null)
						{
							NPanelItemInfoDlgGui infoDlgGui = objDlg.GetComponent<NPanelItemInfoDlgGui>();
							StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
						}
					}

					return;
				}
				else
				{
					if (NPanelItemInfoBaseGui.sm_Instance)
					{
						NPanelItemInfoBaseGui.sm_Instance.OnNotify_Close();
					}

					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NCompareItemInfoDlgGuiPrefab.prefab",
						GameLoad.CachingType.Mortality_LoadStep);
					if (objDlg != null)
					{
						NPanelItemInfoComparisonDlgGui infoGui = objDlg.GetComponent<NPanelItemInfoComparisonDlgGui>();
						if (infoGui != null)
						{
							infoGui.UpdateGui(mItemInst);
						}
					}
				}
				break;
#region devilcrystal
			// Same comparison dialog as the hero stages, using the centered prefab.
			case NSceneStage.SceneStage_DevilCrystal:
				{
					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NCompareItemInfoDlgCenterGuiPrefab.prefab",
																				GameLoad.CachingType.Mortality_LoadStep);
					if (objDlg != null)
					{
						NPanelItemInfoComparisonDlgGui infoGui = objDlg.GetComponent<NPanelItemInfoComparisonDlgGui>();
						if (infoGui != null)
						{
							infoGui.UpdateGui(mItemInst);
						}
					}
				}
				break;
#endregion			
			// Clicks do nothing in this stage.
			case NSceneStage.SceneStage_SkillEnhance:
				break;
			// An open sell or decomposition GUI turns clicks into list toggling. An open item info
			// panel makes the click do nothing. Otherwise the full item info dialog opens.
			case NSceneStage.SceneStage_Item:
				// 상점이 열려있는 경우 처리. 상점 스타일.
				if ((NItemSellInfoGui.sm_Instance != null || NItemDecompositionGui.sm_Instance != null))
				{
					// Locked and equipped items are refused with a notice before any list change.
					if (mItemInst.IsLock == true)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemSell_0001"),null, string.Empty);
						return;
					}

					// 람다 착용에 따른 판매불가및 분해불가 조건 추가.
					if (NItemSellInfoGui.sm_Instance != null && string.IsNullOrEmpty(mItemInst.m_EquipCardGuid) == false)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Cant_SellEquipItem"), null, string.Empty);
						return;
					}

					// 람다 착용에 따른 판매불가및 분해불가 조건 추가.
					if (NItemDecompositionGui.sm_Instance != null && string.IsNullOrEmpty(mItemInst.m_EquipCardGuid) == false)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Cant_SellDecompositionItem"), null, string.Empty);
						return;
					}

					// A selected cell is removed from the open list, with the sell GUI taking
					// precedence when both exist.
					if (m_Selected == true)
					{
						// 장비 리스트에서 제거한다.
						if (NItemSellInfoGui.sm_Instance != null)
						{
							NItemSellInfoGui.sm_Instance.RemoveSellItemInfo(this);
						}
						else if (NItemDecompositionGui.sm_Instance != null)
						{
							NItemDecompositionGui.sm_Instance.RemoveDecompositionItemInfo(this);
						}
						m_Selected	= false;
					}
					else 
					{
						// 강화치가 있는 경우 판매 진행 여부를 물어본다.
						if (mItemInst.GetItemEnhance() > 0)
						{
							// Enhanced items ask first; the wording switches to decomposition when
							// that GUI is open.
							string sellMessage = NUtil.Localize("Message_Item_Enhance_Sell");
							if (NItemDecompositionGui.sm_Instance != null)
							{
								sellMessage = NUtil.Localize("Message_Item_Enhance_Decomposition");
							}

							// The yes callback is bound by the method name string RegistItem, so
							// renaming that method breaks this confirmation; the selection happens
							// in RegistItem, not here.
							NMessageBoxYesNo.OpenMessageBoxYesNo(sellMessage, new NEventDelegate(this, "RegistItem"));

							return;
						}

						// 장비 리스트에 추가한다.
						if (NItemSellInfoGui.sm_Instance != null && NItemSellInfoGui.sm_Instance.AddSellItemInfo(this, false) == false)
						{
							// A refused add leaves the cell unselected and plays no sound.
							return;
						}

						if (NItemDecompositionGui.sm_Instance != null && NItemDecompositionGui.sm_Instance.AddDecompositionItemInfo(this, false) == false)
						{
							return;
						}
						

						m_Selected	= true;
					}

					// window 갱신.
					SetSelected(m_Selected);

					// Sound plays only after the list change went through, for both select and
					// deselect.
					PlaySelectSound();
				}
				else if (NPanelItemInfoBaseGui.sm_Instance != null)
				{
					// 	아이템 상세 열려있는 상태.
				}
				else
				{
					// 상점이 아닌 상태. 상점 아닐 때 스타일.
					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
						GameLoad.CachingType.Mortality_LoadStep);
					
					// 컴포넌트 찾기.
					NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();

					StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));

					if (NPanelItemViewGui.sm_Instance != null)
					{
						// The equip select list in the item view panel is cleared once the info
						// dialog has been pushed.
						NPanelItemViewGui.sm_Instance.ClearPanelEquipSelectGuiList();
					}
				}
				break;
			case NSceneStage.SceneStage_Rune:
				if (NRuneManager.sm_Instance != null)
				{
					// A cell already among the rune materials is removed on click, whatever toggle
					// is active.
					bool bExist = NRuneManager.sm_Instance.ExistMatItem(mItemInst) ? true : false;
					if(bExist == true)
					{
						NRuneManager.sm_Instance.RemoveMatItem(mItemInst);
					}
					else if(NSceneRuneRootGui.sm_Instance != null)
					{	
						// Toggle 0 opens item info, 1 picks synthesis materials and 2 picks the
						// rune.
						switch(NSceneRuneRootGui.sm_Instance.GetSelectToggle())
						{
						case 0:	// 아이템 정보창.
							GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
																						GameLoad.CachingType.Mortality_LoadStep);
							if (objDlg != null)
							{
								NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();
								if (infoDlgGui != null)
								{
									StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
								}
							}
							break;
						case 1: // "합성진행 - 재료 선택.")
							// At most five materials, each of grade 5 or lower, and IsAddAble must
							// accept it. A grade 6 item or a sixth pick gets a notice instead.
							if (NRuneManager.sm_Instance.GetMaterialItemCount() < 5)
							{
								if (mItemInst.ItemData != null && mItemInst.ItemData.m_ItemGrade <= 5)
								{
									if (NRuneManager.sm_Instance.IsAddAble(mItemInst))
									{
										NRuneManager.sm_Instance.AddMatItem(mItemInst);
									}
									else
									{
										NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("같은등급만선택가능"), null, string.Empty);
									}
								}
								else
								{
									NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("5성이하만선택가능"), null, string.Empty);
								}
							}
							else
							{
								NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_NoMoreSelected"), null, string.Empty);
							}
							break;

						case 2: //"합성진행 - 룬 선택.")
							// Only one rune is held: an empty list takes this item, while any
							// other state clears the list and this click adds nothing.
							if (NRuneManager.sm_Instance.GetMaterialItemCount() < 1)
							{
								NRuneManager.sm_Instance.AddMatItem(mItemInst);
							}
							else
							{
								// 이전 목록을 제거.
								NRuneManager.sm_Instance.ClearMatItem();
							}
							break;

						default:
							break;
						}
					}
				}
				break;
			case NSceneStage.SceneStage_HeroItem:
				if (NHeroItemManager.sm_Instance != null)
				{
					// Dialog pushed through the hero item manager rather than the base manager.
					GameObject objDlg = NHeroItemManager.sm_Instance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
																				GameLoad.CachingType.Mortality_LoadStep);
					NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();
					StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
				}
				break;
			case NSceneStage.SceneStage_Detail:
                if(NSession.sm_Session != null)
                {
                    // Guild castle edit and guild watch sessions block item inspection with a
                    // notice.
                    if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit ||
                       NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
                    {
                        // 길드 성채 방어부대에서 아이템 조사가 불가능 하도록.
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"), null, string.Empty);
                        return;
                    }
                }
            
				// Same books-style data view as the hero stages when the recommended-items dialog
				// is open.
				if (NRecommandItemDlg.sm_Instance != null)
				{
					// 아이템 상세 열기.
					if (NPanelItemInfoBaseGui.sm_Instance == null)
					{
						GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/pfSimpleItemInfoDlgInBooks.prefab",
							GameLoad.CachingType.Mortality_LoadStep);
						
						if (objDlg != null)
						{
							NPanelItemInfoDlgGui infoDlgGui = objDlg.GetComponent<NPanelItemInfoDlgGui>();
							StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
						}
					}
				}
				else
				{
					// 이펙트 편집기와 관련된 경우 아무 동작을 수행하지 않는다.
					if (mItemInst == null)
					{
						// A cell without an instance toggles detail mode instead of opening a
						// dialog.
						if (NSceneDetailRootGui.sm_Instance)
						{
							NSceneDetailRootGui.sm_Instance.OnToggle_DetailMode();
						}
						return;
					}

					if (NManagerBase.sm_BaseInstance != null)
					{
						GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
														GameLoad.CachingType.Mortality_LoadStep);


						NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();
						StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
					}
				}
				break;
			case NSceneStage.SceneStage_BooksDetail:
				// 아이템 상세 열기.
				if (NPanelItemInfoBaseGui.sm_Instance == null && NRecommandItemDlg.sm_Instance != null)
				{
					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/pfSimpleItemInfoDlgInBooks.prefab",
						GameLoad.CachingType.Mortality_LoadStep);
					
					if (objDlg != null)
					{
						NPanelItemInfoDlgGui infoDlgGui = objDlg.GetComponent<NPanelItemInfoDlgGui>();
						StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
					}
				}
				break;
			case NSceneStage.SceneStage_VisitHero:
				{
					// Uses the friend item prefab, fed with the instance.
					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelFriendItemInfoDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
					if (objDlg != null)
					{
						NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();
						StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
					}
				}
				break;
			case NSceneStage.SceneStage_ItemCombine:
				// Instance cells get the full panel; cells with data only get the data view.
				if (NItemCombineManager.sm_Instance != null)
				{
					GameObject objDlg = NItemCombineManager.sm_Instance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab",
						GameLoad.CachingType.Mortality_LoadStep);
					NPanelItemInfoDlgGui infoDlgGui = objDlg.GetComponent<NPanelItemInfoDlgGui>();

					if (mItemInst != null)
					{
						StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
					}
					else
					{
						StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
					}
				}
				break;
			// Period, lock and equip checks apply only to instance cells; cells without an
			// instance toggle directly.
			case NSceneStage.SceneStage_ItemEnhance:
				// or Specialicon color Equip - Soulstone - Material
				if (mItemInst != null)
				{
					// 기간제 아이템 만료 체크.
					if (mItemInst.GetPeriodCheck() == true)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_TimeLimit_Item_Select_Err"), null, string.Empty);
						return;
					}
					
					// 장비 아이템 Lock 상태인 경우 처리하지 않는다.
					if (mItemInst.IsLock == true)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemSell_0001"), null, string.Empty);
						return;
					}

					// 람다 착용에 따른 강화불가 조건 추가.
					if (string.IsNullOrEmpty(mItemInst.m_EquipCardGuid) == false)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Cant_SellEquipItem"), null, string.Empty);
						return;
					}

					// 강화시 경고창 팝업. 기존에 강화치가 없으면 Pass
					if (NSceneItemEnhanceRootGui.sm_Instance.IsContainItem(this) == false && m_Selected == false && mItemInst.GetItemEnhance() > 0)
					{
						// The first pick of an enhanced item asks for confirmation.
						// SetEnhanceRegistItem then does the toggle and list update, so this click
						// returns without changing state.
						NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Item_EnhanceItem_Use"), new NEventDelegate(SetEnhanceRegistItem));

						return;
					}
				}

				// Toggle first, then sync the list; a failed add below undoes the toggle.
				m_Selected = !m_Selected;
				SetSelected(m_Selected);
				PlaySelectSound();

				if (m_Selected == true)
				{
					// 리스트에 포함되지 않는 경우 리스트에 추가한다.
					if (NSceneItemEnhanceRootGui.sm_Instance.IsContainItem(this) == false)
					{
						// A failed AddItemInfo reverts the selection; the notice is skipped while
						// an enhance is running.
						if (NSceneItemEnhanceRootGui.sm_Instance.AddItemInfo(this) == false)
						{
							// Message - 현재 강화진행중입니다. 강화진행이 완료된 후에, 강화재료를 선택할 수 있습니다. 
							// Message_Hero_SellSelectErr_Name / Message_Hero_SellSelectErr
							if (NSceneItemEnhanceRootGui.sm_Instance.m_EnhanceProcess == false)
							{
								NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellSelectErr_Name"), NUtil.Localize("Message_Hero_SellSelectErr"), null, string.Empty);
							}
							m_Selected = false;
							SetSelected(m_Selected);
							PlaySelectSound();
							return;
						}
					}
					else
					{
						// Selecting a cell the list already holds removes it instead of adding it
						// twice.
						NSceneItemEnhanceRootGui.sm_Instance.RemoveItemInfo(this);
					}
				}
				else
				{
						NSceneItemEnhanceRootGui.sm_Instance.RemoveItemInfo(this);
				}
				break;
			case NSceneStage.SceneStage_Shop:
				// 상점 창에서 고유의 상점 item info gui 열기.
				if (NShopManager.sm_Instance != null)
				{
					// Opens the simple info prefab through the shop manager.
					GameObject objDlg = NShopManager.sm_Instance.PushDialog("bundle/gui/item/NPanelSimpleItemInfoDlgGuiPrefab.prefab",
																			GameLoad.CachingType.Mortality_LoadStep);
					NPanelItemInfoDlgGui	infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();
					StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
				}
				break;
			case NSceneStage.SceneStage_GameView:
			case NSceneStage.SceneStage_Game:
				// Instance cells get the panel view and cells with data only get the data view,
				// both on the simple prefab.
				if (NGameManager.sm_GameManager != null)
				{
					GameObject objDlg = NGameManager.sm_GameManager.PushDialog("bundle/gui/item/NPanelSimpleItemInfoDlgGuiPrefab.prefab",
																				GameLoad.CachingType.Mortality_LoadStep);
					// 컴포넌트 찾기.
					NPanelItemInfoDlgGui infoDlgGui	= objDlg.GetComponent<NPanelItemInfoDlgGui>();

					if (mItemInst != null)
					{
						StartCoroutine(infoDlgGui.UpdatePanelItemInfoDlgCo(mItemInst));
					}
					else
					{
						StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
					}
				}
				break;
			case NSceneStage.SceneStage_SpecialCompose:
				
				if(Item_Inst != null)
				{
					// A period item opens the unlock popup and consumes the click.
					if(PeriodCheckDlg())
						return;
				}

				if(NSpecialComposeUseMaterialGui.sm_Instance != null)
				{
					if(Item_Inst != null)
					{
						if(Item_Inst.IsLock == true)
						{
							// A locked item must pass MaterialCheck before it can be toggled.
							if(NSpecialComposeUseMaterialGui.sm_Instance.MaterialCheck(this) == false)
								return;
						}
					}	

					m_Selected = !m_Selected;
					SetSelected(m_Selected);
					PlaySelectSound();

					if(m_Selected == true)
					{	
						// When SetRegistInfo returns false the cell goes to ChangeSelectMaterial
						// for a replacement confirmation; the compose button refreshes only after
						// a direct register or a remove.
						if(NSpecialComposeUseMaterialGui.sm_Instance.SetRegistInfo(this) == true)
						{
							NSceneHeroSpecialComposeGui.sm_Instance.UpdateComposeBtn();
						}
						else // 교체 확인창.
						{
							NSpecialComposeUseMaterialGui.sm_Instance.ChangeSelectMaterial(this);	
						}
					}
					else
					{
						NSpecialComposeUseMaterialGui.sm_Instance.RemoveInfo(this);	
						NSceneHeroSpecialComposeGui.sm_Instance.UpdateComposeBtn();
					}
				}
				break;
			case NSceneStage.SceneStage_ItemTrade:

				// A period item is refused; otherwise only the my-trade tab reacts, passing this
				// cell as the selected trade item.
				if (mItemInst != null && mItemInst.GetPeriodCheck())
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemTrade_0011"), null, string.Empty);
				}
				else
				{
					if (NItemTradeManager.sm_Instance != null && NSceneItemTradeRootGui.sm_Instance != null)
					{
						switch (NSceneItemTradeRootGui.sm_Instance.GetTabPage())
						{
							// 거래소
							case (int)NSceneItemTradeRootGui.TabPage.MarketTradePage:
								break;

							// 내거래(구매 등록한 거래 목록 등록)
							case (int)NSceneItemTradeRootGui.TabPage.MyTradePage:
								NSceneItemTradeRootGui.sm_Instance.SetSelectMyItemTradeInfo(this);
								break;

							default:
								break;
						}
					}
				}

				break;

			case NSceneStage.SceneStage_ItemBook:
				if (NSceneItemBookRootGui.sm_Instance != null)
				{
					// The item book root handles selection itself.
					NSceneItemBookRootGui.sm_Instance.UpdateItemSelect(this);
				}
				break;
		}
	}
	}

	/** 아이템 선택 창에서 아이템 잠금 선택 여부를 결정 한다.(Item selection window of the item select lock )*/
	public void OnClick_ItemLock()
	{
		// Rings and necklaces get a notice formatted with their lock level constant. IsLock itself
		// isn't changed here; the lock sprite is only redrawn from it.
		switch(m_EquipType)
		{
			case NItemType.Ring:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
					string.Format(NUtil.Localize("Message_EquLock_30"), NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING)
					, null, string.Empty);
				break;
			case NItemType.Necklace:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
					string.Format(NUtil.Localize("Message_EquLock_32"), 
					NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE)
					, null, string.Empty);
				break;
		}

		UpdateItemLock();
	}

	public void UpdateItemLock()
	{
		// Redraws only SpItemLock; m_SpItemUnLock waits for the next full refresh.
		if (SpItemLock != null && mItemInst != null)
		{
			SpItemLock.gameObject.SetActive(mItemInst.IsLock);
		}
	}

	public void OpenItemInven(NItemType type)
	{
		// If the hero scene reports no open inventory, detail mode is toggled and the inventory
		// opened before the filter is applied.
		if (NSceneHeroRootGui.sm_Instance && !NSceneHeroRootGui.sm_Instance.CheckOpenInven())
		{		
			// 영웅씬이 상세 페이지 형태로 출력됨. 아이템 표시 전에 상세 페이지 표시.
			if (NSceneDetailRootGui.sm_Instance)
			{
				NSceneDetailRootGui.sm_Instance.OnToggle_DetailMode();
			}
			
			if (NSceneHeroRootGui.sm_Instance)
			{
				NSceneHeroRootGui.sm_Instance.OpenItemInven();
			}
		}

		if (NPanelItemInvenGui.sm_Instance != null)
		{
			// Types without a case keep the All filter. The inventory reopens only when the filter
			// changes, so clicking a weapon slot while Weapon is already selected does nothing.
			GameSort.FilterType type2 = GameSort.FilterType.All;

			switch (type)
			{
			case NItemType.Weapon:
				type2 = GameSort.FilterType.Weapon;
				break;

			case NItemType.Armor:
				type2 = GameSort.FilterType.Armor;
				break;

			case NItemType.Gloves:
				type2 = GameSort.FilterType.Gloves;
				break;

			case NItemType.Shose:
				type2 = GameSort.FilterType.Shose;
				break;

			case NItemType.Ring:
				type2 = GameSort.FilterType.Ring;
				break;

			case NItemType.Necklace:
				type2 = GameSort.FilterType.Necklace;
				break;
			}

			if (type2 != NPanelItemInvenGui.sm_Instance.SelectFilterType)
			{
				NPanelItemInvenGui.sm_Instance.OpenItemInven(type2);
			}
		}
	}

	public void OnClick_ItemDetail_Filter(int filter)
	{
		// Empty slots in hero, detail and deck stages open the inventory filtered by slot number:
		// 1 to 6 map to Weapon, Armor, Gloves, Shose, Ring and Necklace, and any other number
		// means All. Filled slots behave like OnClick_ItemDetail.
		if (this.mItemInst == null && this.mItemData == null)
		{
			// item 편용량 조회.
			if (NSession.sm_Session != null)
			{
				switch (NSession.sm_Session.CurrentStage)
				{
				case NSceneStage.SceneStage_Hero:
				case NSceneStage.SceneStage_Detail:
				case NSceneStage.SceneStage_SurvivalDeck:
				case NSceneStage.SceneStage_ChallengeDeck:
				case NSceneStage.SceneStage_RaidDeck:
				case NSceneStage.SceneStage_RoadTrialDeck:
					// 영웅씬이 상세 페이지 형태로 출력됨. 아이템 표시 전에 상세 페이지 표시.
					if (NSceneDetailRootGui.sm_Instance)
					{
						// Detail mode is toggled unconditionally here, unlike OpenItemInven, which
						// checks CheckOpenInven first.
						NSceneDetailRootGui.sm_Instance.OnToggle_DetailMode();
					}

					if (NPanelItemInvenGui.sm_Instance != null)
					{
						GameSort.FilterType type = GameSort.FilterType.All;

						switch (filter)
						{
						case 1:
							type = GameSort.FilterType.Weapon;
							break;

						case 2:
							type = GameSort.FilterType.Armor;
							break;

						case 3:
							type = GameSort.FilterType.Gloves;
							break;

						case 4:
							type = GameSort.FilterType.Shose;
							break;

						case 5:
							type = GameSort.FilterType.Ring;
							break;

						case 6:
							type = GameSort.FilterType.Necklace;
							break;
						}

						if (type != NPanelItemInvenGui.sm_Instance.SelectFilterType)
						{
							NPanelItemInvenGui.sm_Instance.OpenItemInven(type);
						}
					}
					break;
				}
			}
		}
		else
		{
			OnClick_ItemDetail();
		}
	}

	// 아이템 데이터에 의한 상세창 열기.
	public void	OnClick_ItemDetailByItemData()
	{
		// Works from item data alone, so it also serves cells without an instance.
		if (mItemData == null)
		{
			return;
		}

		// 그림책에서 사용되는 경우.
		if (NAdventureDropItemDlgGui.sm_Instance != null || NStartCrystalDungeonDlg.sm_Instance != null)
		{
			// 아이템 상세 열기.
			GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelSimpleItemInfoDlgGuiPrefab.prefab",
																		GameLoad.CachingType.Mortality_LoadStep);
			// With an adventure drop or crystal dungeon dialog open, the simple info prefab is
			// driven through NPanelItemInfoDlgGui.
			if (objDlg != null)
			{
				NPanelItemInfoDlgGui infoDlgGui = objDlg.GetComponent<NPanelItemInfoDlgGui>();
				if (infoDlgGui != null)
				{
					StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
				}
			}
		}
		else
		{
			// 아이템 상세 열기.
			GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/pfSimpleItemInfoDlgInBooks.prefab",
				GameLoad.CachingType.Mortality_LoadStep);
			
			// Outside those dialogs the books prefab is used, driven through
			// NSimpleItemInfoDlgInBooks instead.
			if (objDlg != null)
			{
				NSimpleItemInfoDlgInBooks infoDlgGui = objDlg.GetComponent<NSimpleItemInfoDlgInBooks>();
				if (infoDlgGui != null)
				{
					StartCoroutine(infoDlgGui.UpdateItemDataCo(mItemData));
				}
			}
		}
	}

	// 조합 팝업 열기. 
	public void OnClick_CombineChange()
	{
		// Only instance cells are forwarded to the combine material GUI.
		if (mItemInst != null)
		{
			if (NItemCombineUseMaterialGui.sm_Instance != null)
			{
				NItemCombineUseMaterialGui.sm_Instance.CheckMatIteminfo(this);
			}
		}
	}

	/// <summary>
	/// Maps a wealth type to a fixed sprite name. Several types, and any without a case such as
	/// DragonScales, return empty, which makes GetItemIconInfo fall back to the item's own icon.
	/// </summary>
	protected string GetWealthSprite(WealthType wealthType)
	{
		string spriteName = string.Empty;

		switch (wealthType)
		{
		case WealthType.Gold:
			spriteName = "rewardItem_Gold";
			break;

		case WealthType.Ruby:
			spriteName = "rewardItem_Ruby";
			break;

		case WealthType.Crystal:
			spriteName = "RewardCrystal";
			break;

		case WealthType.Dagger:
			spriteName = string.Empty;
			break;

		case WealthType.Flag:
			spriteName = string.Empty;
			break;

		case WealthType.Diamond:
			spriteName = string.Empty;
			break;

		case WealthType.LightKey:
			spriteName = string.Empty;
			break;

		case WealthType.Portal:
			spriteName = string.Empty;
			break;

		case WealthType.Skull:
			spriteName = string.Empty;
			break;

		case WealthType.Honor:
			spriteName = "rewardItem_Honor";
			break;
		}
		
		return spriteName;
	}

	// 아이템 이름 획득 주어진 출력 형식으로 
	protected string		GetItemName()
	{
		// Formats by m_NameType. The count is the instance's m_ItemCount, or 1 without an
		// instance, passed through NUtil.GetMoneyString. For example NameCountMultiLine gives the
		// name, a newline, then x and the formatted count.
		if (mItemData == null)
		{
			return string.Empty;
		}

		// 이름 취득.
		string	itemName = mItemData.GetItemNameNS();

		// 출력 이름. 
		string outputName = string.Empty;

		int itemCount	= 1;

		// 갯수에 관계된 상태 처리.
		if (mItemInst != null)
		{
			itemCount = mItemInst.m_ItemCount;
		}

		// 이름 출력 형식에 따른 처리.
		switch (m_NameType)
		{
		case NamePrintType.NameCount:
			outputName	= string.Format("{0} x{1}", itemName, NUtil.GetMoneyString(itemCount.ToString()));
			break;

		case NamePrintType.NameCountMultiLine:
			outputName	= string.Format("{0}\nx{1}", itemName, NUtil.GetMoneyString(itemCount.ToString()));
			break;

		case NamePrintType.Count:
			outputName	= string.Format("x{0}", NUtil.GetMoneyString(itemCount.ToString()));
			break;

		case NamePrintType.GradeName:
			// Same color-tag layout as the combine material name: grade name in the grade color,
			// then white for the item name.
			Color idColor = mItemData.GetItemGradeColor();
			string hex = NUtil.ToRGBHex(idColor);

			outputName = string.Format("[{0}]{1} [FFFFFF]{2}", hex, mItemData.GetItemGradeNameNS(), itemName);
			break;

		default:
			// NameOnly lands here; m_bTextValue adds the count for count items.
			if (m_bTextValue == true && mItemInst != null && mItemInst.IsCountItem())
			{
				outputName = string.Format("{0} x{1}", itemName, NUtil.GetMoneyString(itemCount.ToString()));
			}
			else
			{
				outputName = itemName;
			}
			break;
		}

		return outputName;
	}

	// 아이템 스프라이트 정보 획득.
	protected void GetItemIconInfo(out UIAtlas atlas, out string spriteName)
	{
		// Outputs start empty, so the early return leaves the icon blank.
		atlas		= null;
		spriteName	= string.Empty;

		if (mItemData == null)
		{
			return;
		}

		if (m_UseWealthOverride == false)
		{
			// Without the override, the item's own atlas and sprite are the starting point.
			atlas		= mItemData.GetItemAtlas();

			spriteName	= mItemData.GetItemSpriteName();
		}
		
		bool itemGetted = true;

		// Wealth item types swap in the wealth sprite name; Scales maps to DragonScales, which
		// GetWealthSprite returns as empty.
		switch(mItemData.m_ItemType)
		{
		case	NItemType.Ruby:
			spriteName = GetWealthSprite(WealthType.Ruby);
			break;

		case	NItemType.Gold:
			spriteName = GetWealthSprite(WealthType.Gold);
			break;

		case	NItemType.Crystal:
			spriteName = GetWealthSprite(WealthType.Crystal);
			break;

		case	NItemType.Honor:
			spriteName = GetWealthSprite(WealthType.Honor);
			break;

		case	NItemType.Scales:
			spriteName = GetWealthSprite(WealthType.DragonScales);
			break;
		}

		// 값이 회수 실패인 경우 아이템 회수.
		if (string.IsNullOrEmpty(spriteName))
		{
			// An empty name, from a wealth type without a sprite or from the override on a
			// non-wealth item, falls back to the item's own sprite and atlas.
			spriteName = mItemData.GetItemSpriteName();

			itemGetted = false;
		}

		if (itemGetted == false)
		{
			// bugfix 0006229: [안드로이드] 재화 전리품 미리보기가 안보임

			// 아이템 획득 실패시에는 아틀라스 재할당.(메모리 사용량이 많아질 수 있음.)
			atlas = mItemData.GetItemAtlas();
			spriteName = mItemData.GetItemSpriteName();

		}
		else
		{
			// itemGetted stays true for any non-empty name, including an ordinary item's own
			// sprite, so the atlas is replaced by the prefab at m_WealthAtalsIndex whenever that
			// prefab loads. If it doesn't load, the earlier atlas stays, which is null under the
			// override.
			if (NDataManager.sm_Instance != null)
			{
				// 다이아아이콘 때문에 해당 표시되게 팝업창에서 보이게수정.
				GameObject prefab = AssetLoader.LoadAsset<GameObject>(NDataManager.sm_Instance.FindStringDataMap(m_WealthAtalsIndex), true, GameLoad.CachingType.Mortality_LoadStep);
				if (prefab != null)
				{
					atlas = prefab.GetComponent<UIAtlas>();
				}
			}
		}
	}

	public void LateUpdate()
	{
		// Runs every frame only while a countdown is active.
		if ( m_bPeriod == true)
			UpdatePriodTime();
	}

	public void InitPeriod()
	{
		// Without both period widgets the countdown never starts.
		m_bPeriod = false;

		if (m_PeriodCover == null || m_lbPeriodTime == null)
		{
			return;
		}

		// A period instance with time left hides the cover and shows the counting label; one whose
		// time has run out shows the cover and hides the label. Non-period items hide both.
		if (mItemInst != null && mItemInst.GetPeriodCheck() == true)
		{
			// Seeding m_PeriodTime means the label text is first written on a later frame, when a
			// reading differs from this one.
			m_PeriodTime = mItemInst.GetPeriodSpareTimeSeconds();

			if (m_PeriodTime > 0)
			{
				m_bPeriod = true;
			}

			m_PeriodCover.SetActive(!m_bPeriod);
			m_lbPeriodTime.gameObject.SetActive(m_bPeriod);

		}
		else
		{
			m_PeriodCover.SetActive(m_bPeriod);
			m_lbPeriodTime.gameObject.SetActive(m_bPeriod);
		}
	}

	//기간 형식 갱신 되지 않도록
	public void ShowPeriodTime(bool isAct)
	{
		// Any call hides the countdown label from the next time change onwards.
		m_PeriodShow = false;
	}

	public void UpdatePriodTime()
	{
		// Text is rebuilt only when the remaining seconds change, and the largest nonzero unit
		// picks the format: 1 day 5 hours uses D_H with 1 and 5, 3 hours 20 minutes uses H_M, and
		// 45 seconds uses S.
		string sPeriod = string.Empty;
		if (Item_Inst == null)
		{
			// Losing the instance stops the countdown.
			m_bPeriod = false;
			return;
		}
		double newTime = Item_Inst.GetPeriodSpareTimeSeconds();

		if (m_PeriodTime != newTime)
		{
			m_PeriodTime = newTime;

			if (m_PeriodTime <= 0)
			{
				// Negative readings are stored as 0.
				m_PeriodTime = 0;
			}

			TimeSpan ts = Item_Inst.GetPeriodSpareTimeSpan();

			if (ts.Days > 0)
			{
				sPeriod = string.Format(NUtil.Localize("Fomat_Time_D_H"), ts.Days, ts.Hours);
			}
			else if (ts.Hours > 0)
			{
				sPeriod = string.Format(NUtil.Localize("Fomat_Time_H_M"), ts.Hours, ts.Minutes);
			}
			else if (ts.Minutes > 0)
			{
				sPeriod = string.Format(NUtil.Localize("Fomat_Time_M_S"), ts.Minutes, ts.Seconds);
			}
			else if (ts.Seconds > 0)
			{
				sPeriod = string.Format(NUtil.Localize("Fomat_Time_S"), ts.Seconds);
			}
			else
			{
				// At zero the countdown stops; the text stays empty and the label is hidden below,
				// while the cover waits for the next InitPeriod.
				m_bPeriod = false;
			}

			m_lbPeriodTime.text = sPeriod;   // 기간 

			if (m_PeriodShow == false)
			{
				m_lbPeriodTime.gameObject.SetActive(m_PeriodShow);	// 보이지 않도록.
			}
			else
			{
				m_lbPeriodTime.gameObject.SetActive(m_bPeriod);
			}
		}
	}
	
	/** 골드 주심 여부 판단*/
	public int GetItemPriceValue()
	{
		// 가격 계산.
		int itemPriceValue	= 0;

		// Uses the instance's GetSellPrice if present, else the grade-based price at enhance 0; no
		// data gives 0.
		if (mItemData != null)
		{
			if (mItemInst != null)
			{
				itemPriceValue = mItemInst.GetSellPrice();
			}
			else
			{
				itemPriceValue = NDataManager.GetPricItemSellGold(mItemData.m_ItemGrade, 0);
			}
		}

		return itemPriceValue;
	}

	/** 강화에 따른 선택시 팝업에 의한 추가. */
	public void SetEnhanceRegistItem()
	{
		// Confirmation callback from the enhance click: toggles, then adds or removes like the
		// click path, but without the select sound.
		m_Selected = !m_Selected;
		SetSelected(m_Selected);

		// 리스트에 포함되지 않는 경우 리스트에 추가한다.
		if (NSceneItemEnhanceRootGui.sm_Instance.IsContainItem(this) == false)
		{
			if (NSceneItemEnhanceRootGui.sm_Instance.AddItemInfo(this) == false)
			{
				// Message - 현재 강화진행중입니다. 강화진행이 완료된 후에, 강화재료를 선택할 수 있습니다. 
				// Message_Hero_SellSelectErr_Name / Message_Hero_SellSelectErr
				m_Selected = false;
				SetSelected(m_Selected);
				if (NSceneItemEnhanceRootGui.sm_Instance.m_EnhanceProcess == false)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellSelectErr_Name"), NUtil.Localize("Message_Hero_SellSelectErr"), null, string.Empty);
				}
			}
		}
		else
		{
			NSceneItemEnhanceRootGui.sm_Instance.RemoveItemInfo(this);
		}
	}

	/** 팝업 표시가 필요한 경우 표시.*/
	public bool PeriodCheckDlg()
	{
		// 기간제 아이템 만료 체크와 함께 해금팝업 띄워주기.
		if (mItemInst != null && mItemInst.GetPeriodCheck() == true)
		{
			// Returns true once the period check matches, even if the popup prefab fails to load,
			// so callers stop the click either way.
			GameObject guiObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep);

			if (guiObj != null)
			{
				NPeriodCardUnLockPopup unlockPopup = guiObj.GetComponent<NPeriodCardUnLockPopup>();

				StartCoroutine(unlockPopup.Load_Gui(mItemInst, NUtil.Localize("Label_TimeLimit_Guide_2")));
			}

			return true;
		}

		return false;
	}

	public void RegistItem()
	{
		// 장비 리스트에 추가한다.
		if (NItemSellInfoGui.sm_Instance != null)
		{
			// Confirmation callback from the sell and decomposition path, found by name. Add
			// results are ignored, so the cell is marked selected even if a list refused it.
			NItemSellInfoGui.sm_Instance.AddSellItemInfo(this, false);
		}

		if (NItemDecompositionGui.sm_Instance != null)
		{
			NItemDecompositionGui.sm_Instance.AddDecompositionItemInfo(this, false);
		}
		
		m_Selected	= true;
		SetSelected(m_Selected);
	}

	/** 아이템 갯수 출력에 사용함.*/
	public void	SetItemCount(int itemCount)
	{
		// Zero or negative counts leave the label as it was rather than clearing it; a positive
		// count is shown as x followed by GetMoneyString's output.
		if (TxCount && itemCount > 0)
			TxCount.text	= string.Format("x{0}", NUtil.GetMoneyString(itemCount.ToString()));
	}

	public void OnClick_OpenForum()
	{
		if(mItemData != null)
		{
			// Passes the item index to the forum page for items; does nothing for an empty cell.
			NForumWebpage.OpenForum(NForumWebpage.ForumType.Forum_Item, mItemData.m_ItemIndex);
		}
	}

	/** Ite Name Gui 에 표시할 떄, NItemInfo 내 설정을 통해서 설정할 수 있음.*/
	public enum NamePrintType
	{
		/** 이름만 표시한다.*/
		NameOnly,
		
		/** 상점 목록에서 이름만 표시한다.*/
		NameCount,

		/** Item Name 에서 이름 없이 개수만 출력한다.*/
		Count,

		/** 갯수 이름 없이 등급 이름만 출력함.*/
		GradeName,
		
		/** 강화 화면 강화 재료에 사용 할 이름과 개수.(\n을 사용할 수 있어야 함.)*/
		NameCountMultiLine,
	};
}

/*
 * Draws one skill slot of a card on the enhance screen and works out whether, and at what cost,
 * that skill can be raised one level. Setting CardInst picks the card's skill of this slot's
 * m_SkillType and hands it to SkillInst. The SkillInst setter fills in the max-level and
 * possibility flags, then redraws. During that redraw the gold cost is stored in m_GoldCost, which
 * NSceneSkillEnhanceRootGui later reads along with the flags. An empty slot is drawn with a
 * generic name, a notice frame and a common frame icon.
 */
using UnityEngine;

public class NSkillEnhanceInfo : NGuiBase
{
	protected NCardInstance m_CardInst;

	protected NSkillInstance m_SkillInst;

	protected NSkillData m_SkillData;

	public GameObject m_objNoticeFrame;

	public GameObject m_objUltimateLock;

	public GameObject m_objCostCover;

	public UISprite m_spNotCrystalBack;

	public UISprite m_spCrystalBack;

	public UISprite m_spIcon;

	public UILabel m_lbSkillName;

	public UILabel m_lbSkillLevel;

	public UISprite m_spSkillStone;

	public UILabel m_lbStonCost;

	public GameObject m_spLevelFrame;

	[HideInInspector]
	public int m_GoldCost;

	/// <summary>
	/// Set in the inspector; it decides which of the card's skills this slot shows and which cost
	/// tables apply.
	/// </summary>
	public NSKillInstType m_SkillType;

	[HideInInspector]
	public bool m_bEnhanceMax;

	[HideInInspector]
	public bool m_bEnhancePossibility;

	[HideInInspector]
	public int m_possibleLevel;

	public UILabel m_lbSkillDesc;

	public NPlayer m_Player;

	public NCardInstance CardInst
	{
		get
		{
			return this.m_CardInst;
		}
		set
		{
			this.m_CardInst = value;
			if (this.m_CardInst != null)
			{
				// Assigning null doesn't clear the slot's skill; only a non-null card replaces it.
				this.SkillInst = this.m_CardInst.GetSkillInst(this.m_SkillType);
			}
		}
	}

	public NSkillInstance SkillInst
	{
		get
		{
			return this.m_SkillInst;
		}
		set
		{
			this.m_SkillInst = value;
			if (this.m_SkillInst != null)
			{
				this.m_SkillData = this.m_SkillInst.m_SkillData;
				// Once m_bEnhancePossibility is set to true, this setter never
				// sets it back to false. A reused slot can keep an old value.
				this.m_bEnhanceMax = false;
				// At max level the possibility check is skipped. It also needs a card to be set,
				// because the required level depends on the card's level.
				if (this.m_SkillInst.SkillLevel >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
				{
					this.m_bEnhanceMax = true;
				}
				else if (this.m_CardInst != null)
				{
					this.m_bEnhancePossibility = this.GetEnhancePossibility(this.m_CardInst.Level);
				}
			}
			else
			{
				this.m_SkillData = null;
			}
			// Redraws even when the value is null, so the slot switches to its empty look.
			this.UpdateGui();
		}
	}

	public void Awake()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Returns the overlays and level text to their hidden or empty state, so that each UpdateGui
	/// starts from the same base.
	/// </summary>
	public void InitGui()
	{
		if (this.m_objNoticeFrame)
		{
			this.m_objNoticeFrame.SetActive(false);
		}
		if (this.m_objUltimateLock)
		{
			this.m_objUltimateLock.SetActive(false);
		}
		if (this.m_objCostCover)
		{
			this.m_objCostCover.SetActive(false);
		}
		if (this.m_spCrystalBack)
		{
			this.m_spCrystalBack.gameObject.SetActive(false);
		}
		if (this.m_spNotCrystalBack)
		{
			this.m_spNotCrystalBack.gameObject.SetActive(false);
		}
		if (this.m_lbSkillLevel)
		{
			this.m_lbSkillLevel.text = string.Empty;
		}
	}

	public void UpdateGui()
	{
		this.InitGui();
		// Devil slots switch between the empty background and the crystal background plus icon,
		// depending on whether the slot has skill data.
		if (this.m_SkillType == NSKillInstType.Skill_Devil)
		{
			bool isEmpty = false;
			if (this.m_SkillData == null)
			{
				isEmpty = true;
			}
			if (this.m_spNotCrystalBack)
			{
				this.m_spNotCrystalBack.gameObject.SetActive(isEmpty);
			}
			if (this.m_spIcon)
			{
				this.m_spIcon.gameObject.SetActive(!isEmpty);
			}
			if (this.m_spCrystalBack)
			{
				this.m_spCrystalBack.gameObject.SetActive(!isEmpty);
			}
		}
		if (this.m_SkillData != null)
		{
			// The lock overlay covers an ultimate skill whose card grade is below MIN_CARD_GRADE.
			if (this.m_CardInst.GetCardGrade() < NConstantsCS.SkillDefine.MIN_CARD_GRADE && this.m_SkillType == NSKillInstType.Skill_Ultimate && this.m_objUltimateLock != null)
			{
				this.m_objUltimateLock.SetActive(true);
			}
		}
		else
		{
			NSKillInstType skillType = this.m_SkillType;
			if (skillType != NSKillInstType.Skill_Ultimate)
			{
				if (this.m_lbSkillName)
				{
					this.m_lbSkillName.text = NUtil.Localize("Label_Skill");
				}
			}
			else if (this.m_lbSkillName)
			{
				this.m_lbSkillName.text = NUtil.Localize("Skill_Ultimate");
			}
			if (this.m_objNoticeFrame)
			{
				this.m_objNoticeFrame.SetActive(true);
			}
		}
		if (this.m_CardInst != null)
		{
			NItemData stoneData = null;
			if (NSkillEnhanceManager.sm_Instance)
			{
				stoneData = NSkillEnhanceManager.sm_Instance.m_SkillStoneData;
			}
			if (stoneData != null)
			{
				this.m_spSkillStone.atlas = stoneData.GetItemAtlas();
				this.m_spSkillStone.spriteName = stoneData.GetItemSpriteName();
			}
		}
		int stoneCost = 0;
		int haveStoneCount = 0;
		this.m_GoldCost = 0;
		if (NSkillEnhanceManager.sm_Instance)
		{
			haveStoneCount = NSkillEnhanceManager.sm_Instance.SkillStoneCount;
		}
		bool showCostCover = true;
		bool showLevelFrame = true;
		string levelText = string.Empty;
		if (this.m_SkillInst != null && this.m_SkillData != null)
		{
			if (this.m_lbSkillName)
			{
				this.m_lbSkillName.text = this.m_SkillData.GetSkillName();
			}
			// A level of 0 leaves the level text empty; levels between 1 and max show as "Lv.N".
			if ((int)this.m_SkillInst.m_SkillLevel >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
			{
				levelText = "Lv.Max";
			}
			else if ((int)this.m_SkillInst.m_SkillLevel > 0)
			{
				levelText = string.Format("Lv.{0}", this.m_SkillInst.m_SkillLevel);
			}
			if (this.m_spIcon)
			{
				this.m_spIcon.atlas = this.m_SkillData.GetSkillAtlas();
				this.m_spIcon.spriteName = this.m_SkillData.GetSkillSpriteName();
			}
			// Costs are looked up for SkillLevel + 1, matching what StartSkillEnhace checks. At
			// max level both costs stay 0.
			if (!this.m_bEnhanceMax)
			{
				if (this.m_SkillType == NSKillInstType.Skill_Devil)
				{
					this.m_GoldCost = NSkillData.GetDevilSkillEnhanceGoldCost(this.m_SkillInst.SkillLevel + 1);
					stoneCost = NSkillData.GetDevilSkillStoneCost(this.m_SkillInst.SkillLevel + 1);
				}
				else if (this.m_SkillInst.m_SkillType == NSKillInstType.Skill_Ultimate)
				{
					this.m_GoldCost = NSkillData.GetUltimateSkillEnhanceGoldCost(this.m_SkillInst.SkillLevel + 1);
					stoneCost = NSkillData.GetUltimateSkillStoneCost(this.m_SkillInst.SkillLevel + 1);
				}
				else
				{
					this.m_GoldCost = NSkillData.GetSkillEnhanceGoldCost(this.m_SkillInst.SkillLevel + 1);
					stoneCost = NSkillData.GetSkillStoneCost(this.m_SkillInst.SkillLevel + 1);
				}
			}
			// The cost cover goes away only when the skill is below max and the stock covers the
			// cost. Example: a cost of 5 with 3 stones keeps the cover; with 5 or more it is
			// hidden. Empty slots keep the cover.
			if ((int)this.m_SkillInst.m_SkillLevel < NConstantsCS.SkillDefine.MAX_SKILL_LEVEL && stoneCost <= haveStoneCount)
			{
				showCostCover = false;
			}
		}
		else
		{
			showLevelFrame = false;
			if (this.m_spIcon)
			{
				this.m_spIcon.atlas = this.GetCommonAtlas();
				this.m_spIcon.spriteName = "spInGameSkillFrame6";
			}
		}
		if (this.m_spLevelFrame != null)
		{
			this.m_spLevelFrame.SetActive(showLevelFrame);
		}
		if (this.m_lbSkillLevel)
		{
			this.m_lbSkillLevel.text = levelText;
		}
		if (this.m_objCostCover)
		{
			this.m_objCostCover.SetActive(showCostCover);
		}
		if (this.m_lbStonCost)
		{
			// "{0:#,###}" would give an empty string for 0, so zero is written out as "0".
			if (stoneCost > 0)
			{
				this.m_lbStonCost.text = string.Format("{0:#,###}", stoneCost);
			}
			else
			{
				this.m_lbStonCost.text = "0";
			}
		}
		// The description line needs both a label and a player, since cooldown and text are worked
		// out from the player's ability.
		if (this.m_lbSkillDesc && this.m_Player != null)
		{
			if (this.m_SkillInst == null)
			{
				this.m_lbSkillDesc.text = NUtil.Localize("Label_Skill_NoneInfo");
			}
			else
			{
				float coolTime = 0f;
				if (this.m_Player != null)
				{
					coolTime = this.m_SkillInst.GetSkillCoolTime(this.m_Player.m_Ability);
				}
				string coolTimeText = string.Empty;
				if (coolTime > 0f)
				{
					coolTimeText = string.Format(NUtil.Localize("Label_Hero_Skill_Cooltime"), coolTime);
				}
				string skillDesc = this.m_SkillInst.m_SkillData.GetSkillDesc(this.m_Player.m_Ability, (int)this.m_SkillInst.m_SkillLevel);
				this.m_lbSkillDesc.text = string.Format("{0}{1} : {2}", this.m_SkillInst.m_SkillData.GetSkillName(), coolTimeText, skillDesc);
			}
		}
	}

	public bool GetEnhancePossibility(int CardLevel = 0)
	{
		if (this.m_SkillInst != null)
		{
			this.m_possibleLevel = 0;
			// The loop leaves m_possibleLevel at 4 × the current skill level. Example: at level 3,
			// i runs from 0 to 3 and the last pass sets 12. The skill can then be enhanced only if
			// CardLevel is at least 12.
			for (int i = 0; i < this.m_SkillInst.m_SkillLevel + 1; i++)
			{
				this.m_possibleLevel = 4 * i;
			}
			if (this.m_possibleLevel <= CardLevel)
			{
				return true;
			}
		}
		return false;
	}

	public UIAtlas GetCommonAtlas()
	{
		UIAtlas result = null;
		// Loads the common atlas prefab through the asset loader with the Mortality_LoadStep
		// caching type. It returns null if the prefab can't be loaded.
		GameObject gameObject = AssetLoader.LoadAsset<GameObject>(NConstants.sm_Instance.atlas_common, true, GameLoad.CachingType.Mortality_LoadStep);
		if (gameObject != null)
		{
			result = gameObject.GetComponent<UIAtlas>();
		}
		return result;
	}
}

/*
 * Runs the devil crystal enhance screen. Each refresh reads the crystal from
 * NDevilCrystalEnhanceManager, shows it as the owner, limits the inventory to crystals of the same
 * index and fills in the skill level, description and gold cost. A material chosen in the
 * inventory passes SetMat and is stored in m_SelectedItemInfo, which the material slot mirrors.
 * OnClick_Enhance checks the owner, the material, the max level and the gold, then starts the
 * session's enhance coroutine, and UpdateResult shows the outcome and refreshes.
 */
using UnityEngine;

public class NSceneDevilCrystalEnhanceRootGui : NSceneRootGuiBase
{
	public static NSceneDevilCrystalEnhanceRootGui sm_Instance = null;

	public NUpdateItemInfo m_Owner = null;
	public NUpdateItemInfo m_Mat = null;
	public NPanelItemInvenGui m_ItemInvenGui = null;

	public UILabel m_SelectedSkillName = null;
	public UILabel m_CurrentSkillLevel = null;
	public UILabel m_CurrentSkillDesc = null;
	public UILabel m_NextSkillLevel = null;
	public UILabel m_NextSkillDesc = null;

	public GameObject m_ResultPannel = null;
	public NUpdateItemInfo m_ResultInfo = null;
	public GameObject[] m_ResultTws = null;
	public UILabel m_NeedGoldLabel = null;

	[HideInInspector]
	public NUpdateItemInfo m_SelectedItemInfo = null;

	public NItemInstance GetOwnerItem
	{
		get
		{
			return m_Owner ? m_Owner.Item_Inst : null;
		}
	}

	/// <summary>
	/// The material is read from the selected item info, not from the m_Mat slot, which only
	/// mirrors the selection.
	/// </summary>
	public NItemInstance GetMatItem
	{
		get
		{
			return m_SelectedItemInfo ? m_SelectedItemInfo.Item_Inst : null;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToPrep()
	{
		if (NDevilCrystalEnhanceManager.sm_Instance != null)
		{
			NDevilCrystalEnhanceManager.sm_Instance.ChangeToPrep();
		}
	}

	/// <summary>
	/// The old selection is cleared first, so a rejected material leaves no material at all. A
	/// crystal with a different index, or with an enhance different from the owner's (for example 2
	/// against 3), shows a notice and returns false.
	/// </summary>
	public bool SetMat(NUpdateItemInfo itemInfo)
	{
		ClearMat();

		if (m_Owner.Item_Inst == null || itemInfo.Item_Inst == null)
		{
			return false;
		}
		if (m_Owner.Item_Inst.GetItemIndex() != itemInfo.Item_Inst.GetItemIndex())
		{
			// 단조나 정제를 진행 할 수 없습니다.
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "같은 종류의 악마의 수정만 사용할 수 있습니다.", null, string.Empty);
			return false;
		}
		if (m_Owner.Item_Inst.GetItemEnhance() != itemInfo.Item_Inst.GetItemEnhance())
		{
			// 단조나 정제를 진행 할 수 없습니다.
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "같은 레벨의 악마의 수정만 사용할 수 있습니다.", null, string.Empty);
			return false;
		}

		m_SelectedItemInfo = itemInfo;
		return true;
	}

	public void ClearMat()
	{
		m_SelectedItemInfo = null;
	}

	public void CloseResult()
	{
		if (m_ResultPannel != null)
		{
			m_ResultPannel.SetActive(false);
		}
	}

	public void UpdateResult()
	{
		if (m_ResultTws != null)
		{
			foreach (GameObject item in m_ResultTws)
			{
				if (item == null)
					continue;
				// Each tweener on the result objects is rewound to factor 0 and enabled, so the
				// result animation plays from the start every time.
				UITweener[] tweener = item.GetComponents<UITweener>();
				if (tweener != null)
				{
					foreach (UITweener t in tweener)
					{
						if (t == null)
							continue;
						t.tweenFactor = 0.0f;
						t.enabled = true;
					}
				}
			}
		}

		if (m_ResultPannel != null)
		{
			m_ResultPannel.SetActive(true);
		}

		NItemInstance itemInst = null;
		if (NDevilCrystalEnhanceManager.sm_Instance != null)
		{
			itemInst = NDevilCrystalEnhanceManager.sm_Instance.m_ItemInstance;
		}

		if (m_ResultInfo != null)
		{
			m_ResultInfo.Item_Inst = itemInst;
		}

		// The result slot shows the manager's current item, and UpdateGui then refreshes the
		// owner, inventory and costs for the next enhance.
		UpdateGui();
	}

	public void UpdateMatItemInfo()
	{
		if (m_Mat != null)
		{
			// The slot is cleared before the new item is assigned, so it is reset when no material
			// is chosen.
			m_Mat.ClearItemInfo();
			m_Mat.Item_Inst = m_SelectedItemInfo ? m_SelectedItemInfo.Item_Inst : null;
		}
	}

	public void UpdateGui()
	{
		// Without the enhance manager nothing is refreshed, and all labels keep their last text.
		if (NDevilCrystalEnhanceManager.sm_Instance == null)
		{
			return;
		}

		// Update ItemInven
		NItemInstance itemInst = NDevilCrystalEnhanceManager.sm_Instance.m_ItemInstance;

		if (m_ItemInvenGui != null && itemInst != null)
		{
			// The inventory is limited to items with the owner's index, and the owner itself is
			// set as the excluded item so it cannot be picked as its own material.
			m_ItemInvenGui.AddFilterItemIndex(itemInst.ItemIndex);
			m_ItemInvenGui.UpdateItemInvenGuiBySession();

			m_ItemInvenGui.SetExceptItemGuid(itemInst);
		}

		if (m_Owner != null)
		{
			m_Owner.Item_Inst = itemInst;
		}

		UpdateMatItemInfo();

		NSkillData skillData = null;
		if (itemInst != null && itemInst.ItemData != null)
		{
			skillData = itemInst.ItemData.m_SkillData;
		}

		NAbilityBase abilityBase = null;
		// Enhance here is the level shown to the player, the stored enhance plus one: a stored 0
		// shows as Lv.1, and no item counts as 1.
		int enhance = itemInst != null ? itemInst.GetItemEnhance() + 1 : 1;
		// Ability data is given to the skill description only when the manager has both a player
		// and a card; otherwise null is passed.
		if (NDevilCrystalEnhanceManager.sm_Instance.m_Player != null && NDevilCrystalEnhanceManager.sm_Instance.m_CardInstance != null)
		{
			abilityBase = NDevilCrystalEnhanceManager.sm_Instance.m_Player.m_Ability;
		}

		string curSkillDesc = string.Empty;
		string nextSkillDesc = string.Empty;
		if (skillData != null)
		{
			curSkillDesc = skillData.GetSkillDesc(abilityBase, enhance);
			// The next level description uses a fixed limit of 10: from enhance 11 on, the max
			// level text is shown instead.
			if (enhance <= 10)
				nextSkillDesc = skillData.GetSkillDesc(abilityBase, enhance + 1);
			else
				nextSkillDesc = NUtil.Localize("ToMaxLevel");
		}

		if (m_SelectedSkillName)
		{
			m_SelectedSkillName.text = skillData != null ? skillData.GetSkillName() : string.Empty;
		}
		if (m_CurrentSkillLevel)
		{
			m_CurrentSkillLevel.text = string.Format(NUtil.Localize("Lv.{0}"), enhance);
		}
		if (m_CurrentSkillDesc)
		{
			m_CurrentSkillDesc.text = curSkillDesc;
		}

		if (m_NextSkillLevel)
		{
			string strLevel = string.Empty;
			// Cost and next level are shown only up to MAX_SKILL_LEVEL; e.g. enhance 3 shows next
			// Lv.4 and 13500 gold.
			if (skillData != null && enhance <= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
			{
				strLevel = string.Format(NUtil.Localize("Lv.{0}"), enhance + 1);
			}
			else
			{
				strLevel = NUtil.Localize("최대레벨");
			}
			m_NextSkillLevel.text = strLevel;
		}
		if (m_NextSkillDesc)
		{
			m_NextSkillDesc.text = nextSkillDesc;
		}

		if (m_NeedGoldLabel != null)
		{
			string strNeedGold = string.Empty;
			if (skillData != null && enhance <= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
			{
				// The same cost as the balance check in OnClick_Enhance.
				strNeedGold = string.Format("{0}", enhance * 4500);
			}
			else
			{
				strNeedGold = NUtil.Localize("최대레벨");
			}
			m_NeedGoldLabel.text = strNeedGold;
		}
	}

	/// <summary>
	/// The checks run in a fixed order and each failure stops the method: owner, then material,
	/// then max level, then gold.
	/// </summary>
	public void OnClick_Enhance()
	{
		if (GetOwnerItem == null)
		{
			NOkMessageBox.OpenMessageBox(
				NUtil.Localize("Label_Common_Notify"),
				NUtil.Localize("올바르지않은정보"),
				null,
				string.Empty
			);
			return;
		}

		if (GetMatItem == null)
		{
			NOkMessageBox.OpenMessageBox(
				NUtil.Localize("Label_Common_Notify"),
				NUtil.Localize("재료를선택"),
				null,
				string.Empty
			);
			return;
		}

		NSkillData skillData = null;
		if (GetOwnerItem != null && GetOwnerItem.ItemData != null)
		{
			skillData = GetOwnerItem.ItemData.m_SkillData;
		}
		// The owner was already checked for null above, so its enhance can be read here.
		int enhance = GetOwnerItem.GetItemEnhance() + 1;

		// 최대강화 레벨 검증.
		if (skillData != null && enhance >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
		{
			NOkMessageBox.OpenMessageBox(
				NUtil.Localize("Message_HeroRf_MaxRfErr_Name"),
				NUtil.Localize("Message_HeroRf_MaxRfErr"),
				null,
				string.Empty
			);
			return;
		}

		// 강화비용 확인.
		if (!NUserInstance.CheckWealthBalance(
				WealthType.Gold,
				enhance * 4500,
				1
			)
		)
		{
			return;
		}

		if (NSession.sm_Session != null)
		{
			// The enhance coroutine runs on the session object with the owner and the material;
			// without a session the click does nothing.
			NSession.sm_Session.StartCoroutine(
				NSession.sm_Session.Process_ItemDevilEnhance(GetOwnerItem, GetMatItem));
		}
	}
}

/*
 * Drives the skill-enhance screen: it shows one card's skill slots, shows the chosen skill at its
 * current and next level, and sends the enhance request. NSkillEnhanceManager calls
 * InitSkillEnhance once the scene is ready. That call gives the card to each NSkillEnhanceInfo
 * slot and selects one slot. Selecting a slot fills the two NSkillEnhanceDesc panels and the cost
 * labels. StartSkillEnhace checks the selected slot's flags, the stone stock and the gold balance
 * in turn, and only then starts the server coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NSceneSkillEnhanceRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set only by InitSkillEnhance; UpdateSkillDesc reads it to block ultimate skills on low-grade
	/// cards.
	/// </summary>
	private NCardInstance m_CardInst;

	public NPlayer m_Player;

	public NPlayer m_PlayerInGui;

	public NUpdateCardInstInfo m_CardInstInfo;

	public UISprite m_spSkillStone;

	public UILabel m_lbHaveSotne;

	/// <summary>
	/// Selection markers, matched by index to m_SkillInfoLIst; SetSkillSelect turns on the one at
	/// the chosen index and turns off every other one.
	/// </summary>
	public List<GameObject> m_objSelect;

	public List<NSkillEnhanceInfo> m_SkillInfoLIst;

	/// <summary>
	/// Starts null, so the first OnClick_Skill with a valid slot always goes through;
	/// StartSkillEnhace and the gold label both read from it.
	/// </summary>
	[HideInInspector]
	public NSkillEnhanceInfo m_SelectSkill;

	public UILabel m_SkillUpCostGold;

	public NSkillEnhanceDesc m_BeforeSkillDesc;

	public NSkillEnhanceDesc m_AfterSkillDesc;

	public UIButton m_EnhanceButton;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; NSkillEnhanceManager.UpdateScene reaches this screen
	/// through it.
	/// </summary>
	public static NSceneSkillEnhanceRootGui sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();
		NSceneSkillEnhanceRootGui.sm_Instance = this;
		// If the inventory is marked dirty, the full item list is reloaded so that stone counts on
		// this screen are current.
		if (NItemInven.sm_Instance != null && NItemInven.sm_Instance.Dirty)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NSceneSkillEnhanceRootGui.sm_Instance = null;
	}

	public void InitSkillEnhance(NCardInstance cardInst, int skillIdx)
	{
		// The manager's player, when present, replaces the one assigned in the inspector; without
		// either player nothing is initialised.
		if (NSkillEnhanceManager.sm_Instance != null && NSkillEnhanceManager.sm_Instance.m_Player != null)
		{
			this.m_Player = NSkillEnhanceManager.sm_Instance.m_Player;
		}
		if (this.m_Player == null || cardInst == null)
		{
			return;
		}
		this.m_CardInst = cardInst;
		this.m_Player.BuildPlayerNoModel(cardInst);
		if (this.m_PlayerInGui != null)
		{
			this.m_PlayerInGui.BuildPlayerNoModel(cardInst);
		}
		// Stays 0 when no slot's skill index equals skillIdx; if several slots match, the last one
		// wins.
		int selectIndex = 0;
		NItemData stoneData = null;
		if (NSkillEnhanceManager.sm_Instance)
		{
			stoneData = NSkillEnhanceManager.sm_Instance.m_SkillStoneData;
		}
		if (this.m_CardInstInfo != null && NSkillEnhanceManager.sm_Instance)
		{
			this.m_CardInstInfo.Card_Inst = cardInst;
			if (stoneData != null && this.m_spSkillStone != null)
			{
				this.m_spSkillStone.atlas = stoneData.GetItemAtlas();
				this.m_spSkillStone.spriteName = stoneData.GetItemSpriteName();
			}
			if (this.m_SkillInfoLIst != null)
			{
				for (int i = 0; i < this.m_SkillInfoLIst.Count; i++)
				{
					// Assigning CardInst makes the slot look up its own skill and redraw itself,
					// so every slot is ready before one is selected.
					this.m_SkillInfoLIst[i].CardInst = cardInst;
					if (this.m_SkillInfoLIst[i].SkillInst != null && this.m_SkillInfoLIst[i].SkillInst.m_SkillData.m_SkillIndex == skillIdx)
					{
						selectIndex = i;
					}
				}
				this.OnClick_Skill(selectIndex);
			}
		}
	}

	public void OnClick_PrepStage()
	{
		if (NSkillEnhanceManager.sm_Instance)
		{
			NSkillEnhanceManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

	public void OnClick_Skill(int index)
	{
		NSkillEnhanceInfo skillInfo = null;
		if (this.m_SkillInfoLIst != null && this.m_SkillInfoLIst.Count > index && this.m_SkillInfoLIst[index] != null && this.m_SkillInfoLIst[index].SkillInst != null)
		{
			skillInfo = this.m_SkillInfoLIst[index];
		}
		// Clicking the slot that is already selected, or an empty or out-of-range slot, changes
		// nothing.
		if (skillInfo == this.m_SelectSkill || skillInfo == null)
		{
			return;
		}
		this.m_SelectSkill = skillInfo;
		this.SetSkillSelect(index);
		this.UpdateSkillDesc(this.m_SelectSkill.SkillInst);
	}

	public void SetSkillSelect(int index)
	{
		if (this.m_SkillInfoLIst != null && this.m_SkillInfoLIst.Count > index && this.m_SkillInfoLIst[index] != null && this.m_SkillInfoLIst[index].SkillInst != null && this.m_objSelect != null)
		{
			for (int i = 0; i < this.m_objSelect.Count; i++)
			{
				if (i == index)
				{
					this.m_objSelect[i].SetActive(true);
				}
				else
				{
					this.m_objSelect[i].SetActive(false);
				}
			}
		}
	}

	public void UpdateSkillDesc(NSkillInstance skillInst)
	{
		int level = 1;
		if (this.m_Player != null && skillInst != null)
		{
			// Example: a level-3 skill fills the before panel at Lv.3. It then sets SkillLevel to
			// 4 and fills the after panel, so the after panel draws level 4 with orgLevel 3.
			// Finally it writes 3 back. Each panel's SkillInst setter redraws at once, so this
			// order decides what each panel shows.
			level = (int)skillInst.m_SkillLevel;
			if (this.m_BeforeSkillDesc)
			{
				this.m_BeforeSkillDesc.SkillInst = skillInst;
			}
			// Convert.ToByte throws OverflowException if level + 1 is above 255.
			skillInst.SkillLevel = Convert.ToByte(level + 1);
			if (this.m_AfterSkillDesc)
			{
				this.m_AfterSkillDesc.orgLevel = level;
				this.m_AfterSkillDesc.SkillInst = skillInst;
			}
			// Both panels hold this same instance, so any later redraw of either panel uses the
			// restored level.
			skillInst.m_SkillLevel = Convert.ToByte(level);
			if (this.m_SkillUpCostGold != null)
			{
				this.m_SkillUpCostGold.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(this.m_SelectSkill.m_GoldCost));
			}
			if (this.m_lbHaveSotne != null && NSkillEnhanceManager.sm_Instance)
			{
				int skillStoneCount = NSkillEnhanceManager.sm_Instance.SkillStoneCount;
				// "{0:#,###}" formats zero as an empty string, which is why zero takes the other
				// branch and shows "0".
				if (skillStoneCount > 0)
				{
					this.m_lbHaveSotne.text = string.Format("{0:#,###}", skillStoneCount);
				}
				else
				{
					this.m_lbHaveSotne.text = "0";
				}
			}
			if (this.m_EnhanceButton)
			{
				bool canEnhance = true;
				// The ultimate skill of a card below grade 4 can't be enhanced, and neither can
				// any skill already at MAX_SKILL_LEVEL.
				if (skillInst.m_SkillType == NSKillInstType.Skill_Ultimate && this.m_CardInst != null && this.m_CardInst.GetCardGrade() < 4)
				{
					canEnhance = false;
				}
				if (skillInst.SkillLevel >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
				{
					canEnhance = false;
				}
				this.m_EnhanceButton.isEnabled = canEnhance;
			}
		}
	}

	public void OnClick_UpgradeSkill()
	{
		// The delegate names StartSkillEnhace as a string, so renaming that method means changing
		// this string too.
		NPanelSkillEnhanceBoxYesNo.OpenSkillEnhanceBoxYesNo(this.m_SelectSkill, new NEventDelegate(this, "StartSkillEnhace"), null);
	}

	public void StartSkillEnhace()
	{
		if (this.m_SelectSkill == null)
		{
			return;
		}
		// The checks run in order: max level, card-level requirement, stone item data, stone
		// count, material list, gold. The first one that fails shows a message or dialog and
		// stops.
		if (this.m_SelectSkill.m_bEnhanceMax)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_SkillEnhance_MaxLevel"), null, string.Empty);
			return;
		}
		if (!this.m_SelectSkill.m_bEnhancePossibility)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_SkillEnhance_LevelError"), this.m_SelectSkill.m_possibleLevel), null, string.Empty);
			return;
		}
		NItemData stoneData = null;
		if (NSkillEnhanceManager.sm_Instance)
		{
			stoneData = NSkillEnhanceManager.sm_Instance.m_SkillStoneData;
		}
		if (stoneData == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistItem"), null, string.Empty);
			return;
		}
		bool notEnoughStone = false;
		int stoneCost = 0;
		// If the slot has no skill, or the stone type is None, stoneCost stays 0 and the count
		// check is skipped.
		if (this.m_SelectSkill.SkillInst != null && stoneData.m_ItemType != NItemType.None)
		{
			if (this.m_SelectSkill.SkillInst.m_SkillType == NSKillInstType.Skill_Devil)
			{
				// Every cost is looked up for the next level, the current level + 1, and the skill
				// type picks which table is used.
				stoneCost = NSkillData.GetDevilSkillStoneCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
			}
			else if (this.m_SelectSkill.SkillInst.m_SkillType == NSKillInstType.Skill_Ultimate)
			{
				stoneCost = NSkillData.GetUltimateSkillStoneCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
			}
			else
			{
				stoneCost = NSkillData.GetSkillStoneCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
			}
			if (NItemInven.sm_Instance.GetHaveItemCount(stoneData.m_ItemIndex) < stoneCost)
			{
				notEnoughStone = true;
			}
		}
		string message = string.Format(NUtil.Localize("Message_SkillRf_NeedMaterialErr"), stoneData.GetItemNameNS());
		if (notEnoughStone)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_SkillRf_NeedMaterialErr_Name"), message, null, string.Empty);
			return;
		}
		// Turns the stone cost into the material list sent to the server; a null result is
		// reported as missing material.
		List<NetUseMaterial> netUseMaterials = NItemInven.sm_Instance.GetNetUseMaterials(stoneData.m_ItemIndex, stoneCost);
		if (netUseMaterials == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_SkillRf_NeedMaterialErr_Name"), message, null, string.Empty);
			return;
		}
		int goldCost = 0;
		if (this.m_SelectSkill.m_SkillType == NSKillInstType.Skill_Devil)
		{
			goldCost = NSkillData.GetDevilSkillEnhanceGoldCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
		}
		else if (this.m_SelectSkill.SkillInst.m_SkillType == NSKillInstType.Skill_Ultimate)
		{
			goldCost = NSkillData.GetUltimateSkillEnhanceGoldCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
		}
		else
		{
			goldCost = NSkillData.GetSkillEnhanceGoldCost(this.m_SelectSkill.SkillInst.m_SkillLevel + 1);
		}
		if (!NUserInstance.CheckWealthBalance(WealthType.Gold, goldCost))
		{
			// If gold is short, an exchange dialog opens for the missing amount, named by its
			// method string so StartSkillEnhace can run again.
			NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)goldCost, this, "StartSkillEnhace", null, string.Empty);
			return;
		}
		bool isDevil = false;
		if (this.m_SelectSkill.SkillInst.m_SkillType == NSKillInstType.Skill_Devil)
		{
			isDevil = true;
		}
		if (NSession.sm_Session != null && this.m_SelectSkill.SkillInst != null)
		{
			// Sends the skill's data index, the devil flag and the materials; the server coroutine
			// handles what happens next.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SkillEnhance(this.m_SelectSkill.SkillInst.m_SkillData.m_SkillIndex, isDevil, netUseMaterials));
		}
	}

	public void OnClick_OpenHelp()
	{
		if (NHelpInven.sm_Instance != null)
		{
			NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Skill, 0);
		}
	}
}

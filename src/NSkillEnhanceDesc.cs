/*
 * Shows one skill instance as an icon, a title line and a description, for either the before or
 * the after side of an enhancement preview. Assigning SkillInst redraws the panel at once through
 * UpdateGui. That is how NSceneSkillEnhanceRootGui can show the same instance at two levels by
 * changing its level between the two assignments. Awake hides every element until a skill arrives.
 */
using UnityEngine;

public class NSkillEnhanceDesc : MonoBehaviour
{
	public enum SkillDescType
	{
		SDT_NONE,
		SDT_BEFORE,
		SDT_AFTER
	}

	protected NSkillInstance m_SkillInst;

	[HideInInspector]
	public int orgLevel;

	public UISprite m_SkillICon;

	public GameObject m_spNotCrystalBack;

	public GameObject m_spCrystalBack;

	public GameObject m_spLeader;

	public UILabel m_SkillDesc;

	public UILabel m_SkillName;

	public NPlayer m_Player;

	/// <summary>
	/// Only SDT_AFTER changes behaviour: it is the one type that can show the max-level label in
	/// place of the description.
	/// </summary>
	public NSkillEnhanceDesc.SkillDescType m_SkillDescType;

	public NSkillInstance SkillInst
	{
		get
		{
			if (this.m_SkillInst != null)
			{
				return this.m_SkillInst;
			}
			return null;
		}
		set
		{
			// The setter redraws at once, so whatever level the instance holds right now is the
			// level shown.
			this.m_SkillInst = value;
			this.UpdateGui();
		}
	}

	/// <summary>
	/// Hides the icon, backgrounds and leader mark and clears both labels, so an unassigned panel
	/// shows nothing.
	/// </summary>
	public void Awake()
	{
		if (this.m_spLeader)
		{
			this.m_spLeader.SetActive(false);
		}
		if (this.m_SkillICon)
		{
			this.m_SkillICon.gameObject.SetActive(false);
		}
		if (this.m_spNotCrystalBack)
		{
			this.m_spNotCrystalBack.SetActive(false);
		}
		if (this.m_spCrystalBack)
		{
			this.m_spCrystalBack.SetActive(false);
		}
		if (this.m_SkillName)
		{
			this.m_SkillName.text = string.Empty;
		}
		if (this.m_SkillDesc)
		{
			this.m_SkillDesc.text = string.Empty;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void UpdateGui()
	{
		// With no instance or no skill data the panel keeps what it last showed.
		if (this.m_SkillInst == null || this.m_SkillInst.m_SkillData == null)
		{
			return;
		}
		// The overlays are reset on every redraw, so switching from a devil or leader skill to
		// another kind doesn't leave them on.
		if (this.m_spLeader)
		{
			this.m_spLeader.SetActive(false);
		}
		if (this.m_spNotCrystalBack)
		{
			this.m_spNotCrystalBack.SetActive(false);
		}
		if (this.m_spCrystalBack)
		{
			this.m_spCrystalBack.SetActive(false);
		}
		if (this.m_SkillICon)
		{
			this.m_SkillICon.gameObject.SetActive(true);
			this.m_SkillICon.atlas = this.m_SkillInst.m_SkillData.GetSkillAtlas();
			this.m_SkillICon.spriteName = this.m_SkillInst.m_SkillData.GetSkillSpriteName();
		}
		if (this.m_SkillInst.m_SkillType == NSKillInstType.Skill_Devil)
		{
			bool hasCrystal = false;
			if (this.m_SkillInst != null)
			{
				hasCrystal = true;
			}
			if (this.m_spNotCrystalBack)
			{
				this.m_spNotCrystalBack.SetActive(!hasCrystal);
			}
			if (this.m_spCrystalBack)
			{
				this.m_spCrystalBack.SetActive(hasCrystal);
			}
		}
		if (this.m_spLeader && this.m_SkillInst.m_SkillType == NSKillInstType.Skill_Leader)
		{
			this.m_spLeader.SetActive(true);
		}
		if (this.m_SkillName)
		{
			string levelText = "0";
			// The title reads "Lv.{level} {name}{cooldown} {cost}"; the cooldown and cost parts
			// stay empty when there is no player or the value is zero.
			if ((int)this.m_SkillInst.m_SkillLevel >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
			{
				levelText = "Max";
			}
			else
			{
				levelText = NEncoder.Int32ToStr(this.m_SkillInst.SkillLevel);
			}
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
			string spendText = string.Empty;
			// Cost text has three cases: MP only, HP only, or both. When neither cost is above
			// zero nothing is added.
			if (this.m_Player != null && (int)this.m_SkillInst.m_SkillData.m_SpendMp > 0 && (int)this.m_SkillInst.m_SkillData.m_SpendHp == 0)
			{
				spendText = string.Format(NUtil.Localize("Label_Skill_SpendMp"), this.m_Player.m_Ability.GetSpendMana(this.m_SkillInst.m_SkillData));
			}
			else if (this.m_Player != null && (int)this.m_SkillInst.m_SkillData.m_SpendHp > 0 && (int)this.m_SkillInst.m_SkillData.m_SpendMp == 0)
			{
				spendText = string.Format(NUtil.Localize("Label_Skill_SpendHp"), this.m_Player.m_Ability.GetSpendHp(this.m_SkillInst.m_SkillData));
			}
			else if (this.m_Player != null && (int)this.m_SkillInst.m_SkillData.m_SpendHp > 0 && (int)this.m_SkillInst.m_SkillData.m_SpendMp > 0)
			{
				spendText = string.Format(NUtil.Localize("Label_Skill_SpendHpMp"), this.m_Player.m_Ability.GetSpendHp(this.m_SkillInst.m_SkillData), this.m_Player.m_Ability.GetSpendMana(this.m_SkillInst.m_SkillData));
			}
			this.m_SkillName.text = string.Format("Lv.{0} {1}{2} {3}", new object[]
			{
				levelText,
				this.m_SkillInst.m_SkillData.GetSkillName(),
				coolTimeText,
				spendText
			});
		}
		if (this.m_SkillDesc && this.m_Player)
		{
			// The "max level" label replaces the description only when the instance's level equals
			// both orgLevel and MAX_SKILL_LEVEL.
			if (this.m_SkillDescType == NSkillEnhanceDesc.SkillDescType.SDT_AFTER && (int)this.m_SkillInst.m_SkillLevel == this.orgLevel && (int)this.m_SkillInst.m_SkillLevel == NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
			{
				this.m_SkillDesc.text = NUtil.Localize("Label_SkillEnhance_MaxLevel");
			}
			else
			{
				this.m_SkillDesc.text = this.m_SkillInst.m_SkillData.GetSkillDesc(this.m_Player.m_Ability, (int)this.m_SkillInst.m_SkillLevel);
			}
		}
	}
}

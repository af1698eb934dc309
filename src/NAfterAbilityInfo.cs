/*
 * Fills a panel of NGUI stat labels that compares a character's ability values with an earlier
 * snapshot of them. A caller assigns the newer values through Ability and then calls UpdateGui
 * with the older NAbilityBase. UpdateGui first runs InitGui to reset every label and hide the
 * highlight effect. It then writes, for each stat, a base value, a positive change against the
 * older snapshot, and a total. Each label and GameObject reference is optional and skipped when
 * unassigned, so one component can drive panels that lay out only some of the stats. Last, the
 * highlight effect is moved under the stat marker that matches the card's job type.
 */
using UnityEngine;

/// <summary>
/// Field and method pairs share state only through m_Ability, m_IncludeCurrent and the assigned
/// label references; nothing is cached between UpdateGui calls.
/// </summary>
public class NAfterAbilityInfo : NGuiBase
{
    /// <summary>
    /// The newer ability whose values fill the labels; while it is null, UpdateGui leaves the panel
    /// in the reset state InitGui produces.
    /// </summary>
    private NAbilityBase m_Ability; 
    /// <summary>
    /// When true, the HP and MP total labels are written as "current/total" using the ability's Hp
    /// and Mana; every other total ignores this flag.
    /// </summary>
    public bool m_IncludeCurrent = false;

    /// <summary>
    /// Most stats use a triple of labels: the plain one shows the ability's Get...Max value, the
    /// Add one shows the rise in GetTotal...Max over the older snapshot, and the Total one shows
    /// GetTotal...Max itself.
    /// </summary>
    public UILabel TxName;
    public UILabel TxLevel;
    public UILabel TxEnhance;
    public UILabel TxHP;
    public UILabel TxHPAdd;
    public UILabel TxHPTotal;
    public UILabel TxMP;	
    public UILabel TxMPAdd;
    public UILabel TxMPTotal;
    public UILabel TxAttack;
    public UILabel TxAttackAdd;
    public UILabel TxAttackTotal;
    public UILabel TxDefence;
    public UILabel TxDefenceAdd;
    public UILabel TxDefenceTotal;
    public UILabel TxMagicPower;
    public UILabel TxMagicPowerAdd;
    public UILabel TxMagicPowerTotal;
    public UILabel TxMagicReg;
    public UILabel TxMagicRegAdd;
    public UILabel TxMagicRegTotal;
    /// <summary>
    /// The critical, critical damage and penetration labels follow the same base, Add and Total
    /// pattern as the unprefixed labels above.
    /// </summary>
    public UILabel m_TxCritical;
    public UILabel m_TxCriticalAdd;
    public UILabel m_TxCriticalTotal;
    public UILabel m_TxCriticalDamage;
    public UILabel m_TxCriticalDamageAdd;
    public UILabel m_TxCriticalDamageTotal;
    public UILabel m_TxPenetrate;
    public UILabel m_TxPenetrateAdd;
    public UILabel m_TxPenetrateTotal;
    public UILabel m_TxMagicPenetrate;
    public UILabel m_TxMagicPenetrateAdd;
    public UILabel m_TxMagicPenetrateTotal;
    public UILabel TxAttackSpeed;
    public UILabel TxAttackSpeedAdd;
    public UILabel TxAttackSpeedTotal;
    public UILabel TxDrain;
    public UILabel TxDrainAdd;
    public UILabel TxDrainTotal;
    public UILabel TxMagicDrain;
    public UILabel TxMagicDrainAdd;
    public UILabel TxMagicDrainTotal;
    public UILabel TxHpRegen;
    public UILabel TxHpRegenAdd;
    public UILabel TxHpRegenTotal;
    public UILabel TxMpRegen;
    public UILabel TxMpRegenAdd;
    public UILabel TxMpRegenTotal;
    public UILabel TxCoolTime;
    public UILabel TxCoolTimeAdd;
    public UILabel TxCoolTimeTotal;
    public UILabel TxStrong;
    public UILabel TxStrongAdd;
    public UILabel TxStrongTotal;
    public UILabel TxStr;
    public UILabel TxStrAdd;	
    public UILabel TxStrTotal;
    public UILabel TxAgi;
    public UILabel TxAgiAdd;
    public UILabel TxAgiTotal;
    public UILabel TxInt;
    public UILabel TxIntAdd;
    public UILabel TxIntTotal;
    public UILabel TxVit;
    public UILabel TxVitAdd;
    public UILabel TxVitTotal;

    /// <summary>
    /// Speed and cost labels also come in base, Add and Total triples; InitGui resets the cost
    /// triple, but UpdateGui never writes it, so it keeps the reset text.
    /// </summary>
    public UILabel m_TxSpeed;
    public UILabel m_TxSpeedAdd;
    public UILabel m_TxSpeedTotal;

    public UILabel m_TxCost;
    public UILabel m_TxCostAdd;
    public UILabel m_TxCostTotal;

    /// <summary>
    /// Six elemental resistance triples, filled from the matching GetResist...Max and
    /// GetTotalResist...Max calls.
    /// </summary>
    public UILabel	m_TxRegistWater;
    public UILabel	m_TxRegistWaterAdd;
    public UILabel	m_TxRegistWaterTotal;
    public UILabel	m_txRegistFire;
    public UILabel	m_txRegistFireAdd;
    public UILabel	m_txRegistFireTotal;
    public UILabel	m_txRegistWind;
    public UILabel	m_txRegistWindAdd;
    public UILabel	m_txRegistWindTotal;
    public UILabel	m_txRegistEarth;
    public UILabel	m_txRegistEarthAdd;
    public UILabel	m_txRegistEarthTotal;
    public UILabel	m_txRegistDark;
    public UILabel	m_txRegistDarkAdd;
    public UILabel	m_txRegistDarkTotal;
    public UILabel	m_txRegistLight;
    public UILabel	m_txRegistLightAdd;
    public UILabel	m_txRegistLightTotal;	

    /// <summary>
    /// Markers that the highlight effect is attached to: the Str marker is chosen for Warrior
    /// cards, Agi for Hunter cards and Int for Mage cards.
    /// </summary>
    public GameObject m_PointStr;
    public GameObject m_PointInt;
    public GameObject m_PointAgi;

    /// <summary>
    /// Effect object that InitGui hides and UpdateGui shows and reparents under the chosen marker.
    /// </summary>
    public GameObject m_effAbilityPoint;

    /// <summary>
    /// Setting this only stores the reference; the labels change only when UpdateGui runs again, so
    /// callers must set it first and call UpdateGui afterwards.
    /// </summary>
    public NAbilityBase Ability { get { return m_Ability; } set { m_Ability = value; } }

    /// <summary>
    /// Puts every label into a blank state: the name, level and enhance labels and every Add and
    /// Total label become empty, and each base value label becomes "0". UpdateGui depends on this
    /// because it writes an Add label only when the change is positive and writes TxEnhance only
    /// for enhanced cards. Without the reset, text from an earlier call would stay on screen in
    /// those cases.
    /// </summary>
    private void InitGui()
    {
        // The bare reference test relies on UnityEngine.Object's bool conversion, which is false
        // for an unassigned or destroyed object; this guard repeats for every label so missing
        // labels are simply skipped.
        if (TxName)
            TxName.text = string.Empty;
        if (TxLevel)
            TxLevel.text = string.Empty;
		if ( TxEnhance )
			TxEnhance.text = string.Empty;
        // Base value labels reset to "0" rather than empty, so a panel with a null Ability still
        // shows zeros in its value column.
        if (TxHP)
            TxHP.text = "0";
        if (TxHPAdd)
            TxHPAdd.text = string.Empty;
        if (TxMP)
            TxMP.text = "0";
        if (TxMPAdd)
            TxMPAdd.text = string.Empty;
        if (TxAttack)
            TxAttack.text = "0";
        if (TxAttackAdd)
            TxAttackAdd.text = string.Empty;
        if (TxDefence)
            TxDefence.text = "0";
        if (TxDefenceAdd)
            TxDefenceAdd.text = string.Empty;
        if (TxMagicPower)
            TxMagicPower.text = "0";
        if (TxMagicPowerAdd)
            TxMagicPowerAdd.text = string.Empty;
        if (TxMagicReg)
            TxMagicReg.text = "0";
        if (TxMagicRegAdd)
            TxMagicRegAdd.text = string.Empty;
        if (m_TxCritical)
            m_TxCritical.text = "0";
        if (m_TxCriticalAdd)
            m_TxCriticalAdd.text = string.Empty;
        if (m_TxCriticalDamage)
            m_TxCriticalDamage.text = "0";
        if (m_TxCriticalDamageAdd)
            m_TxCriticalDamageAdd.text = string.Empty;
        if (m_TxPenetrate)
            m_TxPenetrate.text = "0";
        if (m_TxPenetrateAdd)
            m_TxPenetrateAdd.text = string.Empty;
        if (m_TxMagicPenetrate)
            m_TxMagicPenetrate.text = "0";
        if (m_TxMagicPenetrateAdd)
            m_TxMagicPenetrateAdd.text = string.Empty;
        if (TxAttackSpeed)
            TxAttackSpeed.text = "0";
        if (TxAttackSpeedAdd)
            TxAttackSpeedAdd.text = string.Empty;
        if (TxDrain)
            TxDrain.text = "0";
        if (TxDrainAdd)
            TxDrainAdd.text = string.Empty;
        if (TxMagicDrain)
            TxMagicDrain.text = "0";
        if (TxMagicDrainAdd)
            TxMagicDrainAdd.text = string.Empty;
        if (TxHpRegen)
            TxHpRegen.text = "0";
        if (TxHpRegenAdd)
            TxHpRegenAdd.text = string.Empty;
        if (TxMpRegen)
            TxMpRegen.text = "0";
        if (TxMpRegenAdd)
            TxMpRegenAdd.text = string.Empty;
        if (TxCoolTime)
            TxCoolTime.text = "0";
        if (TxCoolTimeAdd)
            TxCoolTimeAdd.text = string.Empty;
        if (TxStrong)
            TxStrong.text = "0";
        if (TxStrongAdd)
            TxStrongAdd.text = string.Empty;
        if (TxStr)
            TxStr.text = "0";
        if (TxStrAdd)
            TxStrAdd.text = string.Empty;
        if (TxAgi)
            TxAgi.text = "0";
        if (TxAgiAdd)
            TxAgiAdd.text = string.Empty;
        if (TxInt)
            TxInt.text = "0";
        if (TxIntAdd)
            TxIntAdd.text = string.Empty;
        if (TxVit)
            TxVit.text = "0";
        if (TxVitAdd)
            TxVitAdd.text = string.Empty;
        if (m_TxSpeed)
            m_TxSpeed.text = "0";
        if (m_TxSpeedAdd)
            m_TxSpeedAdd.text = string.Empty;
        if (m_TxCost)
            m_TxCost.text = "0";
        if (m_TxCostAdd)
            m_TxCostAdd.text = string.Empty;
        // Total labels are cleared after all base and Add labels; each write is independent, so
        // this order has no effect on the result.
        if (TxHPTotal)
            TxHPTotal.text = string.Empty;
        if (TxMPTotal)
            TxMPTotal.text = string.Empty;
        if (TxAttackTotal)
            TxAttackTotal.text = string.Empty;
        if (TxDefenceTotal)
            TxDefenceTotal.text = string.Empty;
        if (TxMagicPowerTotal)
            TxMagicPowerTotal.text = string.Empty;
        if (TxMagicRegTotal)
            TxMagicRegTotal.text = string.Empty;
        if (m_TxCriticalTotal)
            m_TxCriticalTotal.text = string.Empty;
        if (m_TxCriticalDamageTotal)
            m_TxCriticalDamageTotal.text = string.Empty;
        if (m_TxPenetrateTotal)
            m_TxPenetrateTotal.text = string.Empty;
        if (m_TxMagicPenetrateTotal)
            m_TxMagicPenetrateTotal.text = string.Empty;
        if (TxAttackSpeedTotal)
            TxAttackSpeedTotal.text = string.Empty;
        if (TxDrainTotal)
            TxDrainTotal.text = string.Empty;
        if (TxMagicDrainTotal)
            TxMagicDrainTotal.text = string.Empty;
        if (TxHpRegenTotal)
            TxHpRegenTotal.text = string.Empty;
        if (TxMpRegenTotal)
            TxMpRegenTotal.text = string.Empty;
        if (TxCoolTimeTotal)
            TxCoolTimeTotal.text = string.Empty;
        if (TxStrongTotal)
            TxStrongTotal.text = string.Empty;
        if (TxStrTotal)
            TxStrTotal.text = string.Empty;
        if (TxAgiTotal)
            TxAgiTotal.text = string.Empty;
        if (TxIntTotal)
            TxIntTotal.text = string.Empty;
        if (TxVitTotal)
            TxVitTotal.text = string.Empty;
        if (m_TxSpeedTotal)
            m_TxSpeedTotal.text = string.Empty;
        if (m_TxCostTotal)
            m_TxCostTotal.text = string.Empty;
        // Elemental resistance triples are reset in the same way, with the base label at "0" and
        // the Add and Total labels empty.
        if (m_TxRegistWater)
            m_TxRegistWater.text = "0";
        if (m_TxRegistWaterAdd)
            m_TxRegistWaterAdd.text = string.Empty;
        if (m_TxRegistWaterTotal)
            m_TxRegistWaterTotal.text = string.Empty;
        if (m_txRegistFire)
            m_txRegistFire.text = "0";
        if (m_txRegistFireAdd)
            m_txRegistFireAdd.text = string.Empty;
        if (m_txRegistFireTotal)
            m_txRegistFireTotal.text = string.Empty;
        if (m_txRegistWind)
            m_txRegistWind.text = "0";
        if (m_txRegistWindAdd)
            m_txRegistWindAdd.text = string.Empty;
        if (m_txRegistWindTotal)
            m_txRegistWindTotal.text = string.Empty;
        if (m_txRegistEarth)
            m_txRegistEarth.text = "0";
        if (m_txRegistEarthAdd)
            m_txRegistEarthAdd.text = string.Empty;
        if (m_txRegistEarthTotal)
            m_txRegistEarthTotal.text = string.Empty;
        if (m_txRegistDark)
            m_txRegistDark.text = "0";
        if (m_txRegistDarkAdd)
            m_txRegistDarkAdd.text = string.Empty;
        if (m_txRegistDarkTotal)
            m_txRegistDarkTotal.text = string.Empty;
        if (m_txRegistLight)
            m_txRegistLight.text = "0";
        if (m_txRegistLightAdd)
            m_txRegistLightAdd.text = string.Empty;
        if (m_txRegistLightTotal)
            m_txRegistLightTotal.text = string.Empty;
        // Hiding the effect does not move it back; it stays parented under the last marker chosen
        // until UpdateGui picks another one.
        if (m_effAbilityPoint)
            m_effAbilityPoint.SetActive(false);
    }
    /// <summary>
    /// Compares m_Ability, the newer values, with beforeAbility, the older ones. Base and Total
    /// labels read only m_Ability. Every Add label reads beforeAbility without a null check, so
    /// beforeAbility must be non-null whenever m_Ability is set and any Add label is assigned.
    /// </summary>
    public void UpdateGui(NAbilityBase beforeAbility)
    {
        // The reset must run first so that labels skipped below keep blank text and not values
        // from a previous call.
        InitGui();

        // With no ability assigned, the method ends here and the panel keeps InitGui's zeros and
        // empty strings.
        if (m_Ability != null)
        {
            if (TxName && m_Ability.m_Player != null)
            {
                // The name comes from the card data's GetCardNameNS; this branch checks m_Player
                // but reads CardInst and CardData directly.
                TxName.text = m_Ability.m_Player.CardInst.CardData.GetCardNameNS();
            }
            if (TxLevel && m_Ability.m_Player != null)
            {
                // NGUI reads bracketed hex codes as colour tags, so a level 30 card with
                // enhancement 2 gets "[FFA300]Lv.30[00ff00]+2": the level in the first colour and
                // the "+2" in the second. Without enhancement it gets only "[FFA300]Lv.30", and
                // with a null CardInst the label stays empty.
                if(m_Ability.m_Player.CardInst != null && m_Ability.m_Player.CardInst.GetCardEnhance() > 0)
                {
                    TxLevel.text = string.Format("[FFA300]Lv.{0}[00ff00]+{1}", m_Ability.m_Player.CardInst.Level, m_Ability.m_Player.CardInst.GetCardEnhance());
                }
                else if (m_Ability.m_Player.CardInst != null)
                {
                    TxLevel.text = string.Format("[FFA300]Lv.{0}", m_Ability.m_Player.CardInst.Level);
                }
            }
            
            // The enhancement label is written only when the enhancement is above zero; otherwise
            // it keeps the empty text set by InitGui.
            if (TxEnhance && m_Ability.m_Player != null)
            {
                if ( m_Ability.m_Player.CardInst != null && m_Ability.m_Player.CardInst.GetCardEnhance() > 0 )
                {
                    TxEnhance.text = string.Format("[00ff00]+{0}[ffffff]", m_Ability.m_Player.CardInst.GetCardEnhance());
                }
            }
            // The base column uses GetLifeMax and the total column uses GetTotalLifeMax, so the
            // two can differ by whatever the total includes beyond the base.
            if (TxHP)
                TxHP.text = NUtil.GetMoneyString(m_Ability.GetLifeMax().ToString());
            if (TxHPAdd )
            {
                // Worked example: an older total of 1200 and a newer one of 1350 give 150, which
                // is above zero, so the label becomes "+" followed by NUtil.RoundToStr(150, 2). A
                // newer total of 1200 or less leaves the label empty, so decreases are never
                // shown.
                if (m_Ability.GetTotalLifeMax() - beforeAbility.GetTotalLifeMax() > 0)
                    TxHPAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalLifeMax() - beforeAbility.GetTotalLifeMax(), 2);
            }
            if (TxHPTotal)
            {
                // With the flag set, an Hp of 850 and a total of 1200 give "850/" followed by
                // NUtil.GetMoneyString("1200"); the current Hp is written as it is and is not
                // passed through GetMoneyString.
                if (m_IncludeCurrent)
                {
                    TxHPTotal.text = string.Format("{0}/{1}", m_Ability.Hp, NUtil.GetMoneyString(m_Ability.GetTotalLifeMax().ToString()));
                }                
                else
                { 
                    TxHPTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalLifeMax().ToString());
                }   
            }
            // MP mirrors HP: it uses GetManaMax for the base, GetTotalManaMax for the total and
            // the change, and Mana for the current value when m_IncludeCurrent is set.
            if (TxMP)
                TxMP.text = NUtil.GetMoneyString(m_Ability.GetManaMax().ToString());
            if (TxMPAdd)
            {
                if (m_Ability.GetTotalManaMax() - beforeAbility.GetTotalManaMax() > 0)
                    TxMPAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalManaMax() - beforeAbility.GetTotalManaMax(), 2);
            }
            if (TxMPTotal)
            {
                if (m_IncludeCurrent)
                {
                    TxMPTotal.text = string.Format("{0}/{1}", m_Ability.Mana, NUtil.GetMoneyString(m_Ability.GetTotalManaMax().ToString()));
                }                
                else
                {
                    TxMPTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalManaMax().ToString());
                }                
            }
            // The attack triple is filled from the Ad getters and the defence triple below from
            // the Armor getters.
            if (TxAttack)
            {
                TxAttack.text = NUtil.GetMoneyString(m_Ability.GetAdMax().ToString());
            }
            if (TxAttackAdd)
            {
                if (m_Ability.GetTotalAdMax() - beforeAbility.GetTotalAdMax() > 0)
                    TxAttackAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalAdMax() - beforeAbility.GetTotalAdMax(), 2);
            }
            if (TxAttackTotal)
            {
                TxAttackTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalAdMax().ToString());
            }
            if (TxDefence)
                TxDefence.text = NUtil.GetMoneyString(m_Ability.GetArmorMax().ToString());
            if (TxDefenceAdd)
            {
                if (m_Ability.GetTotalArmorMax() - beforeAbility.GetTotalArmorMax() > 0)
                    TxDefenceAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalArmorMax() - beforeAbility.GetTotalArmorMax(), 2);
            }
            if (TxDefenceTotal)
            {
                TxDefenceTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalArmorMax().ToString());
            }
            // The magic power labels use the Ap getters and the magic resistance labels below use
            // the Resist getters.
            if (TxMagicPower)
                TxMagicPower.text = NUtil.GetMoneyString(m_Ability.GetApMax().ToString());
            if (TxMagicPowerAdd)
            {
                if (m_Ability.GetTotalApMax() - beforeAbility.GetTotalApMax() > 0)
                    TxMagicPowerAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalApMax() - beforeAbility.GetTotalApMax(), 2);
            }
            if (TxMagicPowerTotal)
            {
                TxMagicPowerTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalApMax().ToString());
            }
            if (TxMagicReg)
                TxMagicReg.text = NUtil.GetMoneyString(m_Ability.GetResistMax().ToString());
            if (TxMagicRegAdd)
            {
                if (m_Ability.GetTotalResistMax() - beforeAbility.GetTotalResistMax() > 0)
                    TxMagicRegAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistMax() - beforeAbility.GetTotalResistMax(), 2);
            }
            if (TxMagicRegTotal)
            {
                TxMagicRegTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalResistMax().ToString());
            }
            // Critical chance is rounded with NUtil.RoundToStr and then given a "%" suffix instead
            // of going through GetMoneyString.
            if (m_TxCritical)
                m_TxCritical.text = NUtil.RoundToStr(m_Ability.GetFatalChanceMax(), 2) + "%";
            if (m_TxCriticalAdd)
            {
                if (m_Ability.GetTotalFatalChanceMax() - beforeAbility.GetTotalFatalChanceMax() > 0)
                    m_TxCriticalAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalFatalChanceMax() - beforeAbility.GetTotalFatalChanceMax(), 2);
            }
            if (m_TxCriticalTotal)
            {
                m_TxCriticalTotal.text = NUtil.RoundToStr(m_Ability.GetTotalFatalChanceMax(), 2);
            }
             // Critical damage reads GetFatalDamagePersentMax; the base and total labels both get
             // a "%" suffix, and the Add label shows only the signed change.
             if (m_TxCriticalDamage)
                m_TxCriticalDamage.text = NUtil.RoundToStr(m_Ability.GetFatalDamagePersentMax(), 2) + "%";
            if (m_TxCriticalDamageAdd)
            {
                if (m_Ability.GetTotalFatalDamagePersentMax() - beforeAbility.GetTotalFatalDamagePersentMax() > 0)
                    m_TxCriticalDamageAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalFatalDamagePersentMax() - beforeAbility.GetTotalFatalDamagePersentMax(), 2);
            }
            if (m_TxCriticalDamageTotal)
            {
                m_TxCriticalDamageTotal.text = NUtil.RoundToStr(m_Ability.GetTotalFatalDamagePersentMax(), 2) + "%";
            }
            // Both penetration triples write their base and total with plain ToString, with no
            // rounding or money formatting.
            if (m_TxPenetrate)
                m_TxPenetrate.text = m_Ability.GetArmorPassMax().ToString();
            if (m_TxPenetrateAdd)
            {
                if (m_Ability.GetTotalArmorPassMax() - beforeAbility.GetTotalArmorPassMax() > 0)
                    m_TxPenetrateAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalArmorPassMax() - beforeAbility.GetTotalArmorPassMax(), 2);
            }
            if (m_TxPenetrateTotal)
            {
                m_TxPenetrateTotal.text = m_Ability.GetTotalArmorPassMax().ToString();
            }
             if (m_TxMagicPenetrate)
                m_TxMagicPenetrate.text = m_Ability.GetResistPassMax().ToString();
            if (m_TxMagicPenetrateAdd)
            {
                if (m_Ability.GetTotalResistPassMax() - beforeAbility.GetTotalResistPassMax() > 0)
                    m_TxMagicPenetrateAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistPassMax() - beforeAbility.GetTotalResistPassMax(), 2);
            }
            if (m_TxMagicPenetrateTotal)
            {
                m_TxMagicPenetrateTotal.text = m_Ability.GetTotalResistPassMax().ToString();
            }
            float f = m_Ability.GetAttSecMax() * m_Ability.GetAttSecAdd() * 0.01f;
            // The base and total attack speed labels show the reciprocal of the Get...AttSecMax
            // value, rounded with 3 passed to RoundToStr. For a value of 0.8, 1 / 0.8 gives 1.25.
            if (TxAttackSpeed)
                TxAttackSpeed.text = NUtil.RoundToStr(1 / (m_Ability.GetAttSecMax()), 3);
            if (TxAttackSpeedAdd)
            {
                // Unlike the base and total labels, this Add label shows the change in the raw
                // GetTotalAttSecMax value, not in its reciprocal. It is filled when that raw value
                // rises.
                if (m_Ability.GetTotalAttSecMax() - beforeAbility.GetTotalAttSecMax() > 0)
                    TxAttackSpeedAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalAttSecMax() - beforeAbility.GetTotalAttSecMax(), 2);
            }
            if (TxAttackSpeedTotal)
            {
                TxAttackSpeedTotal.text = NUtil.RoundToStr(1 / (m_Ability.GetTotalAttSecMax()), 3);
            }
            // Physical drain reads the AdSucking getters and shows the base and total with a "%"
            // suffix.
            if (TxDrain)
                TxDrain.text = NUtil.RoundToStr(m_Ability.GetAdSuckingMax(), 2) + "%";
            if (TxDrainAdd)
            {
                if (m_Ability.GetTotalAdSuckingMax() - beforeAbility.GetTotalAdSuckingMax() > 0)
                    TxDrainAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalAdSuckingMax() - beforeAbility.GetTotalAdSuckingMax(), 2);
            }
            if (TxDrainTotal)
            {
                TxDrainTotal.text = NUtil.RoundToStr(m_Ability.GetTotalAdSuckingMax(), 2) + "%";
            }

            // Magic drain is the same pattern built on the ApSucking getters.
            if (TxMagicDrain)
                TxMagicDrain.text = NUtil.RoundToStr(m_Ability.GetApSuckingMax(), 2) + "%";
            if (TxMagicDrainAdd)
            {
                if (m_Ability.GetTotalApSuckingMax() - beforeAbility.GetTotalApSuckingMax() > 0)
                    TxMagicDrainAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalApSuckingMax() - beforeAbility.GetTotalApSuckingMax(), 2);
            }
            if (TxMagicDrainTotal)
            {
                TxMagicDrainTotal.text = NUtil.RoundToStr(m_Ability.GetTotalApSuckingMax(), 2) + "%";
            }

            // HP and MP regeneration are rounded numbers with no suffix, taken from the RegenLife
            // and RegenMana getters.
            if (TxHpRegen)
                TxHpRegen.text = NUtil.RoundToStr(m_Ability.GetRegenLifeMax(), 2);
            if (TxHpRegenAdd)
            {
                if (m_Ability.GetTotalRegenLifeMax() - beforeAbility.GetTotalRegenLifeMax() > 0)
                    TxHpRegenAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalRegenLifeMax() - beforeAbility.GetTotalRegenLifeMax(), 2);
            }
            if (TxHpRegenTotal)
            {
                TxHpRegenTotal.text = NUtil.RoundToStr(m_Ability.GetTotalRegenLifeMax(), 2);
            }
            if (TxMpRegen)
                TxMpRegen.text = NUtil.RoundToStr(m_Ability.GetRegenManaMax(), 2);
            if (TxMpRegenAdd)
            {
                if (m_Ability.GetTotalRegenManaMax() - beforeAbility.GetTotalRegenManaMax() > 0)
                    TxMpRegenAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalRegenManaMax() - beforeAbility.GetTotalRegenManaMax(), 2);
            }
            if (TxMpRegenTotal)
            {
                TxMpRegenTotal.text = NUtil.RoundToStr(m_Ability.GetTotalRegenManaMax(), 2);
            }
            // Cooldown reads the Cooling getters and shows the base and total with a "%" suffix.
            if (TxCoolTime)
                TxCoolTime.text = NUtil.RoundToStr(m_Ability.GetCoolingMax(), 2) + "%";
            if (TxCoolTimeAdd)
            {
                if (m_Ability.GetTotalCoolingMax() - beforeAbility.GetTotalCoolingMax() > 0)
                    TxCoolTimeAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalCoolingMax() - beforeAbility.GetTotalCoolingMax(), 2);
            }
            if (TxCoolTimeTotal)
            {
                TxCoolTimeTotal.text = NUtil.RoundToStr(m_Ability.GetTotalCoolingMax(), 2) + "%";
            }
            // The Strong values are shown with a "%" suffix in the base and total labels, in the
            // same way as cooldown.
            if (TxStrong)
                TxStrong.text = NUtil.RoundToStr(m_Ability.GetStrongMax(), 2) + "%";
            if (TxStrongAdd)
            {
                if (m_Ability.GetTotalStrongMax() - beforeAbility.GetTotalStrongMax() > 0)
                    TxStrongAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalStrongMax() - beforeAbility.GetTotalStrongMax(), 2);
            }
            if (TxStrongTotal)
            {
                TxStrongTotal.text = NUtil.RoundToStr(m_Ability.GetTotalStrongMax(), 2) + "%";
            }
            // Str, Agi, Int and Vit write their base and total with plain ToString, while their
            // Add labels still go through RoundToStr with a "+" prefix.
            if (TxStr)
                TxStr.text = m_Ability.GetStrMax().ToString();
            if (TxStrAdd)
            {
                if (m_Ability.GetTotalStrMax() - beforeAbility.GetTotalStrMax() > 0)
                    TxStrAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalStrMax() - beforeAbility.GetTotalStrMax(), 2);
            }
            if (TxStrTotal)
            {
                TxStrTotal.text = m_Ability.GetTotalStrMax().ToString();
            }
            if (TxAgi)
                TxAgi.text = m_Ability.GetAgiMax().ToString();
            if (TxAgiAdd)
            {
                if (m_Ability.GetTotalAgiMax() - beforeAbility.GetTotalAgiMax() > 0)
                    TxAgiAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalAgiMax() - beforeAbility.GetTotalAgiMax(), 2);
            }
            if (TxAgiTotal)
            {
                TxAgiTotal.text = m_Ability.GetTotalAgiMax().ToString();
            }
            if (TxInt)
                TxInt.text = m_Ability.GetIntMax().ToString();
            if (TxIntAdd)
            {
                if (m_Ability.GetTotalIntMax() - beforeAbility.GetTotalIntMax() > 0)
                    TxIntAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalIntMax() - beforeAbility.GetTotalIntMax(), 2);
            }
            if (TxIntTotal)
            {
                TxIntTotal.text = m_Ability.GetTotalIntMax().ToString();
            }
            // The Vit labels are filled from the Sta getters.
            if (TxVit)
                TxVit.text = m_Ability.GetStaMax().ToString();
            if (TxVitAdd)
            {
                if (m_Ability.GetTotalStaMax() - beforeAbility.GetTotalStaMax() > 0)
                    TxVitAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalStaMax() - beforeAbility.GetTotalStaMax(), 2);
            }
            if (TxVitTotal)
            {
                TxVitTotal.text = m_Ability.GetTotalStaMax().ToString();
            }
            // Speed shows its base and total with plain ToString.
            if (m_TxSpeed)
                m_TxSpeed.text = m_Ability.GetSpeedMax().ToString();
            if (m_TxSpeedAdd)
            {
                if (m_Ability.GetTotalSpeedMax() - beforeAbility.GetTotalSpeedMax() > 0)
                    m_TxSpeedAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalSpeedMax() - beforeAbility.GetTotalSpeedMax(), 2);
            }
            if (m_TxSpeedTotal)
            {
                m_TxSpeedTotal.text = m_Ability.GetTotalSpeedMax().ToString();
            }

            // Water resistance formats its base with GetMoneyString but its total with plain
            // ToString, so the two columns can be formatted differently for the same size of
            // number.
            if (m_TxRegistWater)
                m_TxRegistWater.text = NUtil.GetMoneyString((m_Ability.GetResistWaterMax()).ToString());
            if (m_TxRegistWaterAdd)
            {
                if (m_Ability.GetTotalResistWaterMax() - beforeAbility.GetTotalResistWaterMax() > 0)
                    m_TxRegistWaterAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistWaterMax() - beforeAbility.GetTotalResistWaterMax(), 2);
            }
            if (m_TxRegistWaterTotal)
            {
                m_TxRegistWaterTotal.text = m_Ability.GetTotalResistWaterMax().ToString();
            }
            // Fire and wind resistance follow water: the base uses GetMoneyString and the total
            // uses plain ToString.
            if (m_txRegistFire)
                m_txRegistFire.text = NUtil.GetMoneyString((m_Ability.GetResistFireMax()).ToString());
            if (m_txRegistFireAdd)
            {
                if (m_Ability.GetTotalResistFireMax() - beforeAbility.GetTotalResistFireMax() > 0)
                    m_txRegistFireAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistFireMax() - beforeAbility.GetTotalResistFireMax(), 2);
            }
            if (m_txRegistFireTotal)
            {
                m_txRegistFireTotal.text = m_Ability.GetTotalResistFireMax().ToString();
            }
            if (m_txRegistWind)
                m_txRegistWind.text = NUtil.GetMoneyString((m_Ability.GetResistWindMax()).ToString());
            if (m_txRegistWindAdd)
            {
                if (m_Ability.GetTotalResistWindMax() - beforeAbility.GetTotalResistWindMax() > 0)
                    m_txRegistWindAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistWindMax() - beforeAbility.GetTotalResistWindMax(), 2);
            }
            if (m_txRegistWindTotal)
            {
                m_txRegistWindTotal.text = m_Ability.GetTotalResistWindMax().ToString();
            }
            // Earth, dark and light resistance pass both the base and the total through
            // GetMoneyString.
            if (m_txRegistEarth)
                m_txRegistEarth.text = NUtil.GetMoneyString((m_Ability.GetResistEarthMax()).ToString());
            if (m_txRegistEarthAdd)
            {
                if (m_Ability.GetTotalResistEarthMax() - beforeAbility.GetTotalResistEarthMax() > 0)
                    m_txRegistEarthAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistEarthMax() - beforeAbility.GetTotalResistEarthMax(), 2);
            }
            if (m_txRegistEarthTotal)
            {
                m_txRegistEarthTotal.text = NUtil.GetMoneyString((m_Ability.GetTotalResistEarthMax()).ToString());
            }
            if (m_txRegistDark)
                m_txRegistDark.text = NUtil.GetMoneyString((m_Ability.GetResistDarkMax()).ToString());
            if (m_txRegistDarkAdd)
            {
                if (m_Ability.GetTotalResistDarkMax() - beforeAbility.GetTotalResistDarkMax() > 0)
                    m_txRegistDarkAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistDarkMax() - beforeAbility.GetTotalResistDarkMax(), 2);
            }
            if (m_txRegistDarkTotal)
            {
                m_txRegistDarkTotal.text = NUtil.GetMoneyString((m_Ability.GetTotalResistDarkMax()).ToString());
            }
            if (m_txRegistLight)
                m_txRegistLight.text = NUtil.GetMoneyString((m_Ability.GetResistLightMax()).ToString());
            if (m_txRegistLightAdd)
            {
                if (m_Ability.GetTotalResistLightMax() - beforeAbility.GetTotalResistLightMax() > 0)
                    m_txRegistLightAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetTotalResistLightMax() - beforeAbility.GetTotalResistLightMax(), 2);
            }
            if (m_txRegistLightTotal)
            {
                m_txRegistLightTotal.text = NUtil.GetMoneyString((m_Ability.GetTotalResistLightMax()).ToString());
            }

            // The highlight needs both a player and its card instance to know the job type;
            // without them the effect stays hidden, as InitGui left it.
            if (m_Ability.m_Player != null && m_Ability.m_Player.CardInst != null)
            {

                // The switch below leaves this null for any job type other than the three handled
                // and for a matching marker that is unassigned; either way the effect stays
                // hidden.
                GameObject gameObjectPoint = null;
                // Example: a Hunter card with m_PointAgi assigned selects that marker, while a
                // Hunter card without m_PointAgi selects nothing.
                switch (m_Ability.m_Player.CardInst.GetJobType())
                {
                    case NJobType.Warrior:
                        if (m_PointStr)
                        {
                            gameObjectPoint = m_PointStr;
                        }
                        break;
                    case NJobType.Hunter:
                        if (m_PointAgi)
                        {
                            gameObjectPoint = m_PointAgi;
                        }
                        break;
                    case NJobType.Mage:
                        if (m_PointInt)
                        {
                            gameObjectPoint = m_PointInt;
                        }
                        break;
                }

                // Both a chosen marker and the effect object are needed before anything is shown
                // or moved.
                if (gameObjectPoint != null && m_effAbilityPoint)
                {
                    m_effAbilityPoint.SetActive(true);
                    // Assigning transform.parent keeps the effect's world position, so the next
                    // line resets the local position to place the effect on the marker's origin;
                    // without it the effect would keep its old offset.
                    m_effAbilityPoint.transform.parent = gameObjectPoint.transform;
                    m_effAbilityPoint.transform.localPosition = Vector3.zero;
                }
            }
        }
    }
}

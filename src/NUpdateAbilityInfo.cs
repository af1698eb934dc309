/*
 * Shows a character's stats from an NAbilityBase in NGUI labels, refreshing about once per second
 * of real time while the panel's game object is active. Most stats have three labels: the base
 * value, a bonus ("Add") value and a total, and any of them may be left unassigned. Assigning
 * Ability, or Update's one-second timer, calls StartUpdateGuiCo, which runs UpdateGuiCo. That
 * coroutine first resets every label through InitGui and then writes the values for the current
 * ability. At the end it moves the m_effAbilityPoint effect under the anchor object that matches
 * the card's job type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class NUpdateAbilityInfo : NGuiBase
{
  /// <summary>
  /// Source of every value the panel shows. Update does nothing while this is null, and a refresh
  /// with null leaves every label in the cleared state InitGui sets.
  /// </summary>
  private NAbilityBase m_Ability;
  /// <summary>
  /// Seconds of unscaled time since the last refresh. Update compares it with 1.0, and both Update
  /// and the Ability setter set it back to zero.
  /// </summary>
  protected float m_ProcTime;
  /// <summary>
  /// When true, the HP and MP total labels show "current/total" instead of the total alone. The
  /// current part comes from m_Ability.Hp or m_Ability.Mana.
  /// </summary>
  public bool m_IncludeCurrent;
  /// <summary>
  /// Assigning this property refreshes the panel at once if it is active. If it is inactive, the
  /// labels keep their old text until Update's timer fires after the object is activated again.
  /// </summary>
  public NAbilityBase Ability
  {
    get
    {
      return m_Ability;
    }
    set
    {
      // Stored before the refresh starts, because the coroutine reads the field and not the value
      // passed in.
      m_Ability = value;
      if (gameObject.active)
      {
        // Resetting the timer pushes the next periodic refresh a full second past this immediate
        // one.
        m_ProcTime = 0f;
        StartUpdateGuiCo();
      }
    }
  }
  /// <summary>
  /// Each label below is optional. Every write in InitGui and UpdateGuiCo is guarded by Unity's
  /// null check, so an unassigned label is skipped.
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
  public UILabel m_TxSpeed;
  public UILabel m_TxSpeedAdd;
  public UILabel m_TxSpeedTotal;
  public UILabel m_TxCost;
  public UILabel m_TxCostAdd;
  public UILabel m_TxCostTotal;
  public UILabel m_TxRegistWater;
  public UILabel m_TxRegistWaterAdd;
  public UILabel m_TxRegistWaterTotal;
  public UILabel m_txRegistFire;
  public UILabel m_txRegistFireAdd;
  public UILabel m_txRegistFireTotal;
  public UILabel m_txRegistWind;
  public UILabel m_txRegistWindAdd;
  public UILabel m_txRegistWindTotal;
  public UILabel m_txRegistEarth;
  public UILabel m_txRegistEarthAdd;
  public UILabel m_txRegistEarthTotal;
  public UILabel m_txRegistDark;
  public UILabel m_txRegistDarkAdd;
  public UILabel m_txRegistDarkTotal;
  public UILabel m_txRegistLight;
  public UILabel m_txRegistLightAdd;
  public UILabel m_txRegistLightTotal;
  /// <summary>
  /// Anchor objects for the Warrior, Hunter and Mage job types. At the end of a refresh
  /// m_effAbilityPoint is reparented under one of them.
  /// </summary>
  public GameObject m_PointStr;
  public GameObject m_PointInt;
  public GameObject m_PointAgi;
  public GameObject m_effAbilityPoint;

  /// <summary>
  /// Unity cannot start a coroutine on an inactive game object, so the call is made only while the
  /// object is active. UpdateGuiCo never yields a value, so the whole refresh finishes inside
  /// StartCoroutine in the same frame, and two refreshes never overlap.
  /// </summary>
  public void StartUpdateGuiCo()
  {
    if (gameObject.active)
    {
      StartCoroutine(UpdateGuiCo());
    }
  }
  /// <summary>
  /// Gives every label a placeholder before values are written. Base labels get "0". Name, level,
  /// enhance, Add and Total labels get empty text. The ability-point effect is hidden. UpdateGuiCo
  /// writes some labels only on certain conditions: Add labels only for a positive bonus, and name
  /// and level only when a player and card exist. Without this reset, those labels would keep stale
  /// text from the previous ability or refresh.
  /// </summary>
  void InitGui()
  {
    if (TxName)
    {
      TxName.text = string.Empty;
    }
    if (TxLevel)
    {
      TxLevel.text = string.Empty;
    }
    if (TxEnhance)
    {
      TxEnhance.text = string.Empty;
    }
    if (TxHP)
    {
      // string.Format("{0}", 0) produces the text "0". The same is used for every base label here.
      TxHP.text = string.Format( "{0}", 0 );
    }
    if (TxHPAdd)
    {
      TxHPAdd.text = string.Empty;
    }
    if (TxMP)
    {
      TxMP.text = string.Format( "{0}", 0 );
    }
    if (TxMPAdd)
    {
      TxMPAdd.text = string.Empty;
    }
    if (TxAttack)
    {
      TxAttack.text = string.Format("{0}", 0 );
    }
    if (TxAttackAdd)
    {
      TxAttackAdd.text = string.Empty;
    }
    if (TxDefence)
    {
      TxDefence.text = string.Format( "{0}", 0 );
    }
    if (TxDefenceAdd)
    {
      TxDefenceAdd.text = string.Empty;
    }
    if (TxMagicPower)
    {
      TxMagicPower.text = string.Format( "{0}", 0 );
    }
    if (TxMagicPowerAdd)
    {
      TxMagicPowerAdd.text = string.Empty;
    }
    if (TxMagicReg)
    {
      TxMagicReg.text = string.Format( "{0}", 0 );
    }
    if (TxMagicRegAdd)
    {
      TxMagicRegAdd.text = string.Empty;
    }
    if (m_TxCritical)
    {
      m_TxCritical.text = string.Format("{0}", 0);
    }
    if (m_TxCriticalAdd)
    {
      m_TxCriticalAdd.text = string.Empty;
    }
    if (m_TxCriticalDamage)
    {
      m_TxCriticalDamage.text = string.Format("{0}", 0);
    }
    if (m_TxCriticalDamageAdd)
    {
      m_TxCriticalDamageAdd.text = string.Empty;
    }
    if (m_TxPenetrate)
    {
      m_TxPenetrate.text = string.Format("{0}", 0);
    }
    if (m_TxPenetrateAdd)
    {
      m_TxPenetrateAdd.text = string.Empty;
    }
    if (m_TxMagicPenetrate)
    {
      m_TxMagicPenetrate.text = string.Format("{0}", 0);
    }
    if (m_TxMagicPenetrateAdd)
    {
      m_TxMagicPenetrateAdd.text = string.Empty;
    }
    if(TxAttackSpeed)
    {
      TxAttackSpeed.text = string.Format("{0}", 0);
    }
    if(TxAttackSpeedAdd)
    {
      TxAttackSpeedAdd.text = string.Empty;
    }
    if (TxDrain)
    {
      TxDrain.text = string.Format("{0}", 0);
    }
    if (TxDrainAdd)
    {
      TxDrainAdd.text = string.Empty;
    }
    if (TxMagicDrain)
    {
      TxMagicDrain.text = string.Format("{0}", 0);
    }
    if (TxMagicDrainAdd)
    {
      TxMagicDrainAdd.text = string.Empty;
    }
    if (TxHpRegen)
    {
      TxHpRegen.text = string.Format("{0}", 0);
    }
    if (TxHpRegenAdd)
    {
      TxHpRegenAdd.text = string.Empty;
    }
    if (TxMpRegen)
    {
      TxMpRegen.text = string.Format("{0}", 0);
    }
    if (TxMpRegenAdd)
    {
      TxMpRegenAdd.text = string.Empty;
    }
    if (TxCoolTime)
    {
      TxCoolTime.text = string.Format("{0}", 0);
    }
    if (TxCoolTimeAdd)
    {
      TxCoolTimeAdd.text = string.Empty;
    }
    if (TxStrong)
    {
      TxStrong.text = string.Format("{0}", 0);
    }
    if (TxStrongAdd)
    {
      TxStrongAdd.text = string.Empty;
    }
    if (TxStr)
    {
      TxStr.text = string.Format("{0}", 0);
    }
    if (TxStrAdd)
    {
      TxStrAdd.text = string.Empty;
    }
    if (TxAgi)
    {
      TxAgi.text = string.Format("{0}", 0);
    }
    if (TxAgiAdd)
    {
      TxAgiAdd.text = string.Empty;
    }
    if (TxInt)
    {
      TxInt.text = string.Format("{0}", 0);
    }
    if (TxIntAdd)
    {
      TxIntAdd.text = string.Empty;
    }
    if (TxVit)
    {
      TxVit.text = string.Format("{0}", 0);
    }
    if (TxVitAdd)
    {
      TxVitAdd.text = string.Empty;
    }
    if( m_TxSpeed )
    {
      m_TxSpeed.text = string.Format( "{0}", 0 );
    }
    if( m_TxSpeedAdd )
    {
      m_TxSpeedAdd.text = string.Empty;
    }
    if( m_TxCost )
    {
      m_TxCost.text = string.Format( "{0}", 0 );
    }
    if( m_TxCostAdd )
    {
      m_TxCostAdd.text = string.Empty;
    }


    // Total labels are blanked rather than set to "0".
    if (TxHPTotal)
    {
      TxHPTotal.text = string.Empty;
    }
    if (TxMPTotal)
    {
      TxMPTotal.text = string.Empty;
    }
    if (TxAttackTotal)
    {
      TxAttackTotal.text = string.Empty;
    }
    if (TxDefenceTotal)
    {
      TxDefenceTotal.text = string.Empty;
    }
    if (TxMagicPowerTotal)
    {
      TxMagicPowerTotal.text = string.Empty;
    }
    if (TxMagicRegTotal)
    {
      TxMagicRegTotal.text = string.Empty;
    }
    if (m_TxCriticalTotal)
    {
      m_TxCriticalTotal.text = string.Empty;
    }
    if (m_TxCriticalDamageTotal)
    {
      m_TxCriticalDamageTotal.text = string.Empty;
    }
    if (m_TxPenetrateTotal)
    {
      m_TxPenetrateTotal.text = string.Empty;
    }
    if (m_TxMagicPenetrateTotal)
    {
      m_TxMagicPenetrateTotal.text = string.Empty;
    }
    if(TxAttackSpeedTotal)
    {
      TxAttackSpeedTotal.text = string.Empty;
    }
    if (TxDrainTotal)
    {
      TxDrainTotal.text = string.Empty;
    }
    if (TxMagicDrainTotal)
    {
      TxMagicDrainTotal.text = string.Empty;
    }
    if (TxHpRegenTotal)
    {
      TxHpRegenTotal.text = string.Empty;
    }
    if (TxMpRegenTotal)
    {
      TxMpRegenTotal.text = string.Empty;
    }
    if (TxCoolTimeTotal)
    {
      TxCoolTimeTotal.text = string.Empty;
    }
    if (TxStrongTotal)
    {
      TxStrongTotal.text = string.Empty;
    }
    if (TxStrTotal)
    {
      TxStrTotal.text = string.Empty;
    }
    if (TxAgiTotal)
    {
      TxAgiTotal.text = string.Empty;
    }
    if (TxIntTotal)
    {
      TxIntTotal.text = string.Empty;
    }
    if (TxVitTotal)
    {
      TxVitTotal.text = string.Empty;
    }
    if (m_TxSpeedTotal)
    {
      m_TxSpeedTotal.text = string.Empty;
    }
    if (m_TxCostTotal)
    {
      m_TxCostTotal.text = string.Empty;
    }
    // The elemental resistance labels are reset here as triples of base, Add and Total in one
    // pass. The base gets "0" and the other two get empty text.
    if (m_TxRegistWater)
    {
      m_TxRegistWater.text = string.Format( "{0}", 0 );
    }
    if (m_TxRegistWaterAdd)
    {
      m_TxRegistWaterAdd.text = string.Empty;
    }
    if (m_TxRegistWaterTotal)
    {
      m_TxRegistWaterTotal.text = string.Empty;
    }
    if (m_txRegistFire)
    {
      m_txRegistFire.text = string.Format( "{0}", 0 );
    }
    if (m_txRegistFireAdd)
    {
      m_txRegistFireAdd.text = string.Empty;
    }
    if (m_txRegistFireTotal)
    {
      m_txRegistFireTotal.text = string.Empty;
    }
    if (m_txRegistWind)
    {
      m_txRegistWind.text = string.Format( "{0}", 0 );
    }
    if (m_txRegistWindAdd)
    {
      m_txRegistWindAdd.text = string.Empty;
    }
    if (m_txRegistWindTotal)
    {
      m_txRegistWindTotal.text = string.Empty;
    }
    if (m_txRegistEarth)
    {
      m_txRegistEarth.text = string.Format( "{0}", 0 );
    }
    if (m_txRegistEarthAdd)
    {
      m_txRegistEarthAdd.text = string.Empty;
    }
    if (m_txRegistEarthTotal)
    {
      m_txRegistEarthTotal.text = string.Empty;
    }
    if (m_txRegistDark)
    {
      m_txRegistDark.text = string.Format( "{0}", 0 );
    }
    if (m_txRegistDarkAdd)
    {
      m_txRegistDarkAdd.text = string.Empty;
    }
    if (m_txRegistDarkTotal)
    {
      m_txRegistDarkTotal.text = string.Empty;
    }
    if (m_txRegistLight)
    {
      m_txRegistLight.text = string.Format( "{0}", 0 );
    }
    if (m_txRegistLightAdd)
    {
      m_txRegistLightAdd.text = string.Empty;
    }
    if (m_txRegistLightTotal)
    {
      m_txRegistLightTotal.text = string.Empty;
    }

    // Hidden here so the effect shows only when the job-type step at the end of UpdateGuiCo finds
    // an anchor.
    if (m_effAbilityPoint)
    {
      m_effAbilityPoint.SetActive(false);
    }

  }
  /// <summary>
  /// Drives the periodic refresh. It uses unscaled time, so it keeps running when Time.timeScale is
  /// zero.
  /// </summary>
  void Update()
  {
    if (m_Ability != null && gameObject.active)
    {
      m_ProcTime += Time.unscaledDeltaTime;
      // The timer goes back to zero instead of having one second subtracted, so any overshoot is
      // dropped. For example, with 0.3-second frames the timer reads 0.3, 0.6, 0.9 and then 1.2, a
      // refresh runs, and counting starts again from 0.
      if (m_ProcTime >= 1.0f)
      {
        m_ProcTime = 0f;
        StartUpdateGuiCo();
      }
    }
  }
  /// <summary>
  /// Rebuilds all label text from m_Ability. InitGui runs first, even when m_Ability is null, so a
  /// null ability leaves the panel cleared.
  /// </summary>
  IEnumerator UpdateGuiCo()
  {
    InitGui ();
    if (m_Ability != null)
    {
      // The card name needs both a player and a CardInst. CardData itself is dereferenced without
      // a check.
      if (TxName && m_Ability.m_Player != null && m_Ability.m_Player.CardInst != null)
      {
        TxName.text = m_Ability.m_Player.CardInst.CardData.GetCardNameNS();
      }

      // The level is wrapped in NGUI color tags. At level 30 with enhancement 2 the text is
      // "[FFA300]Lv.30[00ff00]+2". With no enhancement it is "[FFA300]Lv.30". If CardInst is null,
      // the label stays empty from InitGui.
      if (TxLevel && m_Ability.m_Player != null)
      {
        if (m_Ability.m_Player.CardInst != null && m_Ability.m_Player.CardInst.GetCardEnhance() > 0)
        {          
          TxLevel.text = string.Format("[FFA300]Lv.{0}[00ff00]+{1}"
                                        , m_Ability.m_Player.CardInst.Level
                                        , m_Ability.m_Player.CardInst.GetCardEnhance());
        }
        else if (m_Ability.m_Player.CardInst != null)
        {
          TxLevel.text = string.Format("[FFA300]Lv.{0}"
                                        , m_Ability.m_Player.CardInst.Level);
        }
      }
      // Shows the enhancement level on its own, then resets the color to white with [ffffff]. It
      // is written only when the enhancement is above zero.
      if (TxEnhance && m_Ability.m_Player != null && m_Ability.m_Player.CardInst != null && m_Ability.m_Player.CardInst.GetCardEnhance() > 0)
      {
        TxEnhance.text = string.Format("[00ff00]+{0}[ffffff]"
                                        , m_Ability.m_Player.CardInst.GetCardEnhance());
      }


      // Most stats follow this pattern. The base comes from GetXMax. GetXAdd is called with that
      // base, and the base is subtracted from its result to get the bonus. For example, a base of
      // 1000 with GetLifeAdd returning 1150 gives a bonus of 150, passed to NUtil.RoundToStr with
      // two places and prefixed with "+". The bonus label is written only when the difference is
      // positive. Otherwise it stays empty.
      if (TxHP)
      {
        TxHP.text = NUtil.GetMoneyString(m_Ability.GetLifeMax().ToString()); 
      }
      if (TxHPAdd)
      {
        if (m_Ability.GetLifeAdd(null, m_Ability.GetLifeMax()) - m_Ability.GetLifeMax() > 0)
        {
          TxHPAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetLifeAdd(null, m_Ability.GetLifeMax()) - m_Ability.GetLifeMax(), 2);
        }
      }
      // The total comes from its own call, GetTotalLifeMax(null), and is not computed as base plus
      // bonus.
      if( TxHPTotal )
      {
        if( m_IncludeCurrent )
        {
          // Only HP and MP offer the current-value form, controlled by m_IncludeCurrent. The other
          // totals always show the total alone.
          TxHPTotal.text = string.Format( "{0}/{1}", m_Ability.Hp, NUtil.GetMoneyString( m_Ability.GetTotalLifeMax( null ).ToString() ) );
        }
        else
        {
          TxHPTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalLifeMax(null).ToString());
        }
      }

      if (TxMP)
      {
        TxMP.text = NUtil.GetMoneyString(m_Ability.GetManaMax().ToString()); 
      }
      if (TxMPAdd)
      {
        if (m_Ability.GetManaAdd(null, m_Ability.GetManaMax()) - m_Ability.GetManaMax() > 0)
        {
          TxMPAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetManaAdd(null, m_Ability.GetManaMax()) - m_Ability.GetManaMax(), 2);
        }
      }
      if( TxMPTotal )
      {
        if( m_IncludeCurrent )
        {
          TxMPTotal.text = string.Format( "{0}/{1}", m_Ability.Mana, NUtil.GetMoneyString( m_Ability.GetTotalManaMax( null ).ToString() ) );
        }
        else
        {
          TxMPTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalManaMax(null).ToString());
        }
      }

      // Attack, defence, magic power and magic resist repeat the HP pattern. Each formats its base
      // and total through NUtil.GetMoneyString.
      if (TxAttack)
      {
        TxAttack.text = NUtil.GetMoneyString(m_Ability.GetAdMax().ToString()); 
      }
      if (TxAttackAdd )
      {
        if (m_Ability.GetAdAdd(null, m_Ability.GetAdMax()) - m_Ability.GetAdMax() > 0)
        {
          TxAttackAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetAdAdd(null, m_Ability.GetAdMax()) - m_Ability.GetAdMax(), 2);
        }
      }
      if (TxAttackTotal)
        TxAttackTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalAdMax(null).ToString());

      if (TxDefence)
      {
        TxDefence.text = NUtil.GetMoneyString(m_Ability.GetArmorMax().ToString()); 
      }
      if (TxDefenceAdd )
      {
        if (m_Ability.GetArmorAdd(null, m_Ability.GetArmorMax()) - m_Ability.GetArmorMax() > 0)
        {
          TxDefenceAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetArmorAdd(null, m_Ability.GetArmorMax()) - m_Ability.GetArmorMax(), 2);
        }
      }
      if (TxDefenceTotal)
        TxDefenceTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalArmorMax(null).ToString());

      if (TxMagicPower)
      {
        TxMagicPower.text = NUtil.GetMoneyString(m_Ability.GetApMax().ToString()); 
      }
      if (TxMagicPowerAdd )
      {
        if (m_Ability.GetApAdd(null, m_Ability.GetApMax()) - m_Ability.GetApMax() > 0)
        {
          TxMagicPowerAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetApAdd(null, m_Ability.GetApMax()) - m_Ability.GetApMax(), 2);
        }
      }
      if (TxMagicPowerTotal)
        TxMagicPowerTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalApMax(null).ToString());

      if (TxMagicReg)
      {
        TxMagicReg.text = NUtil.GetMoneyString(m_Ability.GetResistMax().ToString()); 
      }
      if (TxMagicRegAdd )
      {
        if (m_Ability.GetResistAdd(null, m_Ability.GetResistMax()) - m_Ability.GetResistMax() > 0)
        {
          TxMagicRegAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistAdd(null, m_Ability.GetResistMax()) - m_Ability.GetResistMax(), 2);
        }
      }
      if (TxMagicRegTotal)
        TxMagicRegTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalResistMax(null).ToString());

            // 크리티컬
      if (m_TxCritical)
      {
        // Critical chance is shown as a two-place rounded value with a "%" suffix. Its bonus uses
        // the same Add-minus-Max difference as HP.
        m_TxCritical.text = NUtil.RoundToStr(m_Ability.GetFatalChanceMax(), 2) + "%";
      }
      if (m_TxCriticalAdd)
      {
        if (m_Ability.GetFatalChanceAdd(null, m_Ability.GetFatalChanceMax()) - m_Ability.GetFatalChanceMax() > 0)
        {
          m_TxCriticalAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetFatalChanceAdd(null, m_Ability.GetFatalChanceMax()) - m_Ability.GetFatalChanceMax(), 2) + "%";
        }
      }
      if (m_TxCriticalTotal)
        m_TxCriticalTotal.text = NUtil.RoundToStr(m_Ability.GetTotalFatalChanceMax(null), 2);

      //크리티컬 데미지
      if (m_TxCriticalDamage)
      {
        // Critical damage follows the critical-chance pattern. Its base, bonus and total all carry
        // a "%" suffix.
        m_TxCriticalDamage.text = NUtil.RoundToStr(m_Ability.GetFatalDamagePersentMax(), 2) + "%";
      }
      if (m_TxCriticalDamageAdd)
      {
        if (m_Ability.GetFatalDamagePersentAdd(null, m_Ability.GetFatalDamagePersentMax()) - m_Ability.GetFatalDamagePersentMax() > 0)
        {
          m_TxCriticalDamageAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetFatalDamagePersentAdd(null, m_Ability.GetFatalDamagePersentMax()) - m_Ability.GetFatalDamagePersentMax(), 2) + "%";
        }                                      
      }
      if (m_TxCriticalDamageTotal)
        m_TxCriticalDamageTotal.text = NUtil.RoundToStr(m_Ability.GetTotalFatalDamagePersentMax(null), 2) + "%";

      // 관통력
      if (m_TxPenetrate)
      {
        // Armor and magic penetration show their base and total with plain ToString. Only the
        // bonus is rounded to two places.
        m_TxPenetrate.text = m_Ability.GetArmorPassMax().ToString();
      }
      if (m_TxPenetrateAdd)
      {
        if (m_Ability.GetArmorPassAdd(null, m_Ability.GetArmorPassMax()) - m_Ability.GetArmorPassMax() > 0)
        {
          m_TxPenetrateAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetArmorPassAdd(null, m_Ability.GetArmorPassMax()) - m_Ability.GetArmorPassMax(), 2);
        }
      }
      if (m_TxPenetrateTotal)
        m_TxPenetrateTotal.text = m_Ability.GetTotalArmorPassMax(null).ToString();

      if (m_TxMagicPenetrate)
      {
        m_TxMagicPenetrate.text = m_Ability.GetResistPassMax().ToString();
      }
      if (m_TxMagicPenetrateAdd)
      {
        if (m_Ability.GetResistPassAdd(null, m_Ability.GetResistPassMax()) - m_Ability.GetResistPassMax() > 0)
        {
          m_TxMagicPenetrateAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistPassAdd(null, m_Ability.GetResistPassMax()) - m_Ability.GetResistPassMax(), 2);
        }
      }
      if (m_TxMagicPenetrateTotal)
        m_TxMagicPenetrateTotal.text = m_Ability.GetTotalResistPassMax(null).ToString();

      #region 공격속도
      // Used only to decide whether the attack-speed bonus label is written. It is the base value
      // times GetAttSecAdd(null, 0) times 0.01. For example, a base of 2.0 and an add value of 10
      // give 0.2, which is nonzero, so the label is written.
      float fAttSecAdd = m_Ability.GetAttSecMax() * m_Ability.GetAttSecAdd(null, 0f) * 0.01f;
      if (TxAttackSpeed )
      {
        // The base label shows the reciprocal of GetAttSecMax, rounded to three places. For
        // example, 0.8 is shown as 1.25.
        TxAttackSpeed.text = NUtil.RoundToStr(1/m_Ability.GetAttSecMax(), 3);
      }
      if( TxAttackSpeedAdd && 0 != fAttSecAdd)
      {
        // The bonus is the reciprocal of the total minus the reciprocal of the base. A base of 1.0
        // and a total of 0.8 give 1.25 - 1 = 0.25. The "+" prefix is added whatever the sign of
        // the result.
        TxAttackSpeedAdd.text = "+" + NUtil.RoundToStr(1/m_Ability.GetTotalAttSecMax(null) - (1/m_Ability.GetAttSecMax()), 3);
      }
      if( TxAttackSpeedTotal )
      {
        // The total label uses the same reciprocal form as the base, so the three attack-speed
        // labels share one unit.
        TxAttackSpeedTotal.text = NUtil.RoundToStr(1/m_Ability.GetTotalAttSecMax(null), 3);
      }
      #endregion

      if (TxDrain)
      {
        // Physical drain is shown as a percentage.
        TxDrain.text = NUtil.RoundToStr(m_Ability.GetAdSuckingMax(), 2) + "%"; 
      }
      if (TxDrainAdd)
      {
        // Unlike the HP pattern, the Add method receives 1 instead of the stat's own base. The
        // bonus is that result minus 1, and it is shown only when positive.
        if(m_Ability.GetAdSuckingAdd(null, 1) - 1 > 0)
          TxDrainAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetAdSuckingAdd(null, 1) - 1, 2) + "%";
      }
      if (TxDrainTotal)
        TxDrainTotal.text = NUtil.RoundToStr(m_Ability.GetTotalAdSuckingMax(null), 2) + "%";

      // Magic drain mirrors physical drain, including the fixed base of 1 passed to
      // GetApSuckingAdd.
      if (TxMagicDrain)
      {
        TxMagicDrain.text = NUtil.RoundToStr(m_Ability.GetApSuckingMax(), 2) + "%"; 
      }
      if (TxMagicDrainAdd)
      {
        if (m_Ability.GetApSuckingAdd(null, 1) - 1 > 0)
          TxMagicDrainAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetApSuckingAdd(null, 1) - 1, 2) + "%";
      }
      if (TxMagicDrainTotal)
        TxMagicDrainTotal.text = NUtil.RoundToStr(m_Ability.GetTotalApSuckingMax(null), 2) + "%";

      if (TxHpRegen)
      {
        // The HP regeneration base is shown rounded to two places.
        TxHpRegen.text = NUtil.RoundToStr(m_Ability.GetRegenLifeMax(), 2); 
      }
      if (TxHpRegenAdd)
      {
        // The base is rounded to two places before it is passed to the Add method and before it is
        // subtracted, so the bonus is measured against the value the base label shows. For
        // example, 3.456 becomes 3.46. If GetRegenLifeAdd returns 4.00, the bonus is 0.54.
        if (m_Ability.GetRegenLifeAdd(null, NUtil.Round(m_Ability.GetRegenLifeMax(), 2)) - NUtil.Round(m_Ability.GetRegenLifeMax(), 2) > 0)
          TxHpRegenAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetRegenLifeAdd(null, NUtil.Round(m_Ability.GetRegenLifeMax(), 2)) - NUtil.Round(m_Ability.GetRegenLifeMax(), 2), 2);
      }
      if (TxHpRegenTotal)
        TxHpRegenTotal.text = NUtil.RoundToStr(m_Ability.GetTotalRegenLifeMax(null), 2);

      if (TxMpRegen)
      {
        TxMpRegen.text = NUtil.RoundToStr(m_Ability.GetRegenManaMax(), 2); 
      }
      if (TxMpRegenAdd)
      {
        // Mana regeneration uses the same rounded-base calculation as HP regeneration.
        if (m_Ability.GetRegenManaAdd(null, NUtil.Round(m_Ability.GetRegenManaMax(), 2)) - NUtil.Round(m_Ability.GetRegenManaMax(), 2) > 0)
          TxMpRegenAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetRegenManaAdd(null, NUtil.Round(m_Ability.GetRegenManaMax(), 2)) - NUtil.Round(m_Ability.GetRegenManaMax(), 2), 2);
      }
      if (TxMpRegenTotal)
        TxMpRegenTotal.text = NUtil.RoundToStr(m_Ability.GetTotalRegenManaMax(null), 2);

      if (TxCoolTime)
      {
        // The cooldown base and total get a "%" suffix.
        TxCoolTime.text = NUtil.RoundToStr(m_Ability.GetCoolingMax(), 2) + "%"; 
      }
      if (TxCoolTimeAdd)
      {
        // The Add method returns a multiplier for a base of 1. Subtracting 1 and multiplying by
        // 100 turns it into percentage points. For example, 1.15 becomes 15 and is shown with "+"
        // and "%".
        if (m_Ability.GetCoolingAdd(null, 1) - 1 > 0)
          TxCoolTimeAdd.text = "+" + NUtil.RoundToStr( (m_Ability.GetCoolingAdd(null, 1) - 1) * 100 , 2) + "%";
      }
      if (TxCoolTimeTotal)
        TxCoolTimeTotal.text = NUtil.RoundToStr(m_Ability.GetTotalCoolingMax(null), 2) + "%";

      if (TxStrong)
      {
        // Strong follows the cooldown pattern: a percentage base and total, and a bonus turned
        // from a multiplier into percentage points.
        TxStrong.text = NUtil.RoundToStr(m_Ability.GetStrongMax(), 2) + "%"; 
      }
      if (TxStrongAdd)
      {
        if (m_Ability.GetStrongAdd(null, 1) - 1 > 0)
          TxStrongAdd.text = "+" + NUtil.RoundToStr( (m_Ability.GetStrongAdd(null, 1) - 1) * 100 , 2) + "%";
      }
      if (TxStrongTotal)
        TxStrongTotal.text = NUtil.RoundToStr(m_Ability.GetTotalStrongMax(null), 2) + "%";

      // The four primary attributes use plain ToString for base and total, and the standard
      // Add-minus-Max bonus. TxVit is fed by the Sta methods.
      if (TxStr)
      {
        TxStr.text = m_Ability.GetStrMax().ToString(); 
      }
      if (TxStrAdd)
      {
        if (m_Ability.GetStrAdd(null, m_Ability.GetStrMax()) - m_Ability.GetStrMax() > 0)
          TxStrAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetStrAdd(null, m_Ability.GetStrMax()) - m_Ability.GetStrMax(), 2);
      }
      if (TxStrTotal)
        TxStrTotal.text = m_Ability.GetTotalStrMax(null).ToString();

      if (TxAgi)
      {
        TxAgi.text = m_Ability.GetAgiMax().ToString(); 
      }
      if (TxAgiAdd)
      {
        if (m_Ability.GetAgiAdd(null, m_Ability.GetAgiMax()) - m_Ability.GetAgiMax() > 0)
          TxAgiAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetAgiAdd(null, m_Ability.GetAgiMax()) - m_Ability.GetAgiMax(), 2);
      }
      if (TxAgiTotal)
        TxAgiTotal.text = m_Ability.GetTotalAgiMax(null).ToString();

      if (TxInt)
      {
        TxInt.text = m_Ability.GetIntMax().ToString(); 
      }
      if (TxIntAdd)
      {
        if (m_Ability.GetIntAdd(null, m_Ability.GetIntMax()) - m_Ability.GetIntMax() > 0)
          TxIntAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetIntAdd(null, m_Ability.GetIntMax()) - m_Ability.GetIntMax(), 2);
      }
      if (TxIntTotal)
        TxIntTotal.text = m_Ability.GetTotalIntMax(null).ToString();

      if (TxVit)
      {
        TxVit.text = m_Ability.GetStaMax().ToString(); 
      }
      if (TxVitAdd)
      {
        if (m_Ability.GetStaAdd(null, m_Ability.GetStaMax()) - m_Ability.GetStaMax() > 0)
          TxVitAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetStaAdd(null, m_Ability.GetStaMax()) - m_Ability.GetStaMax(), 2);
      }
      if (TxVitTotal)
        TxVitTotal.text = m_Ability.GetTotalStaMax(null).ToString();


      // Speed follows the primary-attribute pattern: plain ToString for base and total, and a
      // two-place rounded bonus.
      if( m_TxSpeed )
      {
        m_TxSpeed.text = m_Ability.GetSpeedMax().ToString(); 
      }
      if( m_TxSpeedAdd )
      {
        if( m_Ability.GetSpeedAdd( null, m_Ability.GetSpeedMax() ) - m_Ability.GetSpeedMax() > 0 )
          m_TxSpeedAdd.text = "+" + NUtil.RoundToStr( m_Ability.GetSpeedAdd( null, m_Ability.GetSpeedMax() ) - m_Ability.GetSpeedMax(), 2 );
      }
      if( m_TxSpeedTotal )
        m_TxSpeedTotal.text = m_Ability.GetTotalSpeedMax( null ).ToString();

      // Each element resistance formats its base through NUtil.GetMoneyString and uses the
      // standard Add-minus-Max bonus.
      if (m_TxRegistWater)
      {
        m_TxRegistWater.text = NUtil.GetMoneyString(m_Ability.GetResistWaterMax().ToString()); 
      }
      if (m_TxRegistWaterAdd)
      {
        if (m_Ability.GetResistWaterAdd(null, m_Ability.GetResistWaterMax()) - m_Ability.GetResistWaterMax() > 0)
        {
          m_TxRegistWaterAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistWaterAdd(null, m_Ability.GetResistWaterMax()) - m_Ability.GetResistWaterMax(), 2);
        }
      }
      // The water, fire and wind totals use plain ToString. The earth, dark and light totals below
      // pass through NUtil.GetMoneyString.
      if (m_TxRegistWaterTotal)
        m_TxRegistWaterTotal.text = m_Ability.GetTotalResistWaterMax(null).ToString();

      if (m_txRegistFire)
      {
        m_txRegistFire.text = NUtil.GetMoneyString(m_Ability.GetResistFireMax().ToString()); 
      }
      if (m_txRegistFireAdd)
      {
        if (m_Ability.GetResistFireAdd(null, m_Ability.GetResistFireMax()) - m_Ability.GetResistFireMax() > 0)
        {
          m_txRegistFireAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistFireAdd(null, m_Ability.GetResistFireMax()) - m_Ability.GetResistFireMax(), 2);
        }
      }
      if (m_txRegistFireTotal)
        m_txRegistFireTotal.text = m_Ability.GetTotalResistFireMax(null).ToString();

      if (m_txRegistWind)
      {
        m_txRegistWind.text = NUtil.GetMoneyString(m_Ability.GetResistWindMax().ToString()); 
      }
      if (m_txRegistWindAdd)
      {
        if (m_Ability.GetResistWindAdd(null, m_Ability.GetResistWindMax()) - m_Ability.GetResistWindMax() > 0)
        {
          m_txRegistWindAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistWindAdd(null, m_Ability.GetResistWindMax()) - m_Ability.GetResistWindMax(), 2);
        }
      }
      if (m_txRegistWindTotal)
        m_txRegistWindTotal.text = m_Ability.GetTotalResistWindMax(null).ToString();


      if (m_txRegistEarth)
      {
        m_txRegistEarth.text = NUtil.GetMoneyString(m_Ability.GetResistEarthMax().ToString()); 
      }
      if (m_txRegistEarthAdd)
      {
        if (m_Ability.GetResistEarthAdd(null, m_Ability.GetResistEarthMax()) - m_Ability.GetResistEarthMax() > 0)
        {
          m_txRegistEarthAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistEarthAdd(null, m_Ability.GetResistEarthMax()) - m_Ability.GetResistEarthMax(), 2);
        }
      }
      if (m_txRegistEarthTotal)
        m_txRegistEarthTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalResistEarthMax(null).ToString());

      if (m_txRegistDark)
      {
        m_txRegistDark.text = NUtil.GetMoneyString(m_Ability.GetResistDarkMax().ToString()); 
      }
      if (m_txRegistDarkAdd)
      {
        if (m_Ability.GetResistDarkAdd(null, m_Ability.GetResistDarkMax()) - m_Ability.GetResistDarkMax() > 0)
        {
          m_txRegistDarkAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistDarkAdd(null, m_Ability.GetResistDarkMax()) - m_Ability.GetResistDarkMax(), 2);
        }
      }
      if (m_txRegistDarkTotal)
        m_txRegistDarkTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalResistDarkMax(null).ToString());

      if (m_txRegistLight)
      {
        m_txRegistLight.text = NUtil.GetMoneyString(m_Ability.GetResistLightMax().ToString()); 
      }
      if (m_txRegistLightAdd)
      {
        if (m_Ability.GetResistLightAdd(null, m_Ability.GetResistLightMax()) - m_Ability.GetResistLightMax() > 0)
        {
          m_txRegistLightAdd.text = "+" + NUtil.RoundToStr(m_Ability.GetResistLightAdd(null, m_Ability.GetResistLightMax()) - m_Ability.GetResistLightMax(), 2);
        }
      }
      if (m_txRegistLightTotal)
        m_txRegistLightTotal.text = NUtil.GetMoneyString(m_Ability.GetTotalResistLightMax(null).ToString());

      

      // Chooses an anchor from the card's job type: Warrior to m_PointStr, Hunter to m_PointAgi,
      // Mage to m_PointInt. Any other job type, or an unassigned anchor, leaves parent null, and
      // the effect stays hidden from InitGui.
      if (m_Ability.m_Player != null && m_Ability.m_Player.CardInst != null)
      {
        GameObject parent = null;
        switch (m_Ability.m_Player.CardInst.GetJobType())
        {
          case NJobType.Warrior:
            if (m_PointStr)
            {
              parent = m_PointStr;
            }
            break;
          case NJobType.Hunter:
            if (m_PointAgi)
            {
              parent = m_PointAgi;
            }
            break;
          case NJobType.Mage:
            if (m_PointInt)
            {
              parent = m_PointInt;
            }
            break;
        }

        if (parent != null)
        {
          if (m_effAbilityPoint)
          {
            m_effAbilityPoint.SetActive(true);
            // Assigning transform.parent keeps the effect's world position. Resetting
            // localPosition afterwards places it at the anchor's origin.
            m_effAbilityPoint.transform.parent = parent.transform;
            m_effAbilityPoint.transform.localPosition = Vector3.zero;
          }

        }
      }
    }
    // Ends the coroutine without waiting. The refresh has already completed in the frame that
    // started it.
    yield break;
  }
}

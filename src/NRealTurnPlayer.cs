/*
 * Computes how much damage a skill hit from this unit deals to a target, split into a physical
 * amount, a magical or elemental amount and a deal type. The amount starts from the ability's
 * skill total or a forced value. Next, attacker buffs, an attribute matchup multiplier and target
 * on-hit buffs adjust it in turn. Finally armor or resistance mitigates it with a fixed constant
 * of 200. Start and Update only defer to the base player.
 */
using UnityEngine;

public class NRealTurnPlayer : NPlayer
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }



    /// <summary>
    /// buffCheck false skips both the attacker's TryDamage hook and the target's on-hit hook; the
    /// matchup and mitigation steps still run.
    /// </summary>
    public override void GetTotalSkillDamage(NSkillInstance skillInst, NPlayer tarPlayer, out int adDamage, out int apDamage, out NVitalDealType vitalDealType, int forceDamage = 0, bool buffCheck = true)
    {
        adDamage = 0;
        apDamage = 0;
        vitalDealType = NVitalDealType.None;

        NJobType playerClassType = NJobType.None;
        NAttribute playerSkillChange = NAttribute.None;
        NAttribute tarPlayerAttribute = NAttribute.None;

        // Any missing piece returns with zero damage and deal type None.
        if (this.m_CardInstance == null || this.m_SkillInven == null || this.m_Ability == null || skillInst == null)
        {
            return;
        }

        playerClassType = this.m_CardInstance.m_CardData.m_JobType;
        playerSkillChange = this.Attribute;

        // With no target or no target card data, the target attribute stays None, so of the
        // matchups below only Super can change damage.
        if (tarPlayer != null && tarPlayer.CardInst != null && tarPlayer.CardInst.CardData != null)
        {
            tarPlayerAttribute = tarPlayer.Attribute;
        }

        float damage = 0f;

        // A positive forceDamage replaces the computed amount; zero or negative uses the ability's
        // skill total.
        if (forceDamage > 0)
        {
            damage = forceDamage;
        }
        else
        {
            damage = m_Ability.GetTotalSkillDamage(playerClassType, skillInst, null);
        }

        NDamageType tempDamagetype = skillInst.m_SkillData.m_DamageType;
        NCardData cardData = m_CardInstance.CardData;

        // When the player's current attribute differs from its card's, a skill typed Fire through
        // Dark in enum order is re-typed by adding 2 to the attribute's underlying value. Ad, Ap,
        // Static and types outside that range keep the skill's type.
        if (cardData.m_Attribute != playerSkillChange && (tempDamagetype >= NDamageType.Fire && tempDamagetype <= NDamageType.Dark))
        {
            tempDamagetype = (NDamageType)(playerSkillChange + 2);
        }

        // Ad and Static land in adDamage. Every other type lands in apDamage, and unlisted types
        // get deal type ApDamage. The float amount is truncated to int.
        switch (tempDamagetype)
        {
            case NDamageType.Ad:
            case NDamageType.Static:
                adDamage = (int)damage;
                vitalDealType = NVitalDealType.AdDamage;
                break;
            case NDamageType.Ap:
                {
                    vitalDealType = NVitalDealType.ApDamage;
                    apDamage = (int)damage;
                }break;
            case NDamageType.Fire:
                {
                    vitalDealType = NVitalDealType.FireDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Water:
                {
                    vitalDealType = NVitalDealType.WaterDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Wind:
                {
                    vitalDealType = NVitalDealType.WindDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Earth:
                {
                    vitalDealType = NVitalDealType.EarthDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Dark:
                {
                    vitalDealType = NVitalDealType.DarkDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Light:
                {
                    vitalDealType = NVitalDealType.LightDamage;
                    apDamage = (int)damage;
                } break;
            case NDamageType.Super:
                {
                    vitalDealType = NVitalDealType.SuperDamage;
                    apDamage = (int)damage;
                } break;
            default:
                {                    
                    vitalDealType = NVitalDealType.ApDamage;
                    apDamage = (int)damage;
                }break;
        }

        if ( buffCheck == true )
        {
            // Attacker-side buffs may rewrite both amounts and the deal type before any multiplier
            // is applied.
            m_Ability.OnBuffNotify_TryDamage(tarPlayer, skillInst, adDamage, apDamage, vitalDealType, out adDamage, out apDamage, out vitalDealType);
        }

        float attributeRatio = 0f;
        float attributeReDuceRatio = 0f;
        // true fetches the multiplier for a favourable matchup, false the one for an unfavourable
        // matchup.
        m_Ability.OnBuffNotify_AttributeRatio(true, out attributeRatio);
        m_Ability.OnBuffNotify_AttributeRatio(false, out attributeReDuceRatio);

        // Elements form a ring: Fire beats Earth, Earth beats Wind, Wind beats Water, Water beats
        // Fire. Each is reduced against the one that beats it, with results rounded. Example: with
        // a bonus of 1.2 and a reduction of 0.8, 100 becomes 120 or 80.
        switch (playerSkillChange)    //공격자(플레이어)가 불이 스킬속성 공격이고
        {
            case NAttribute.Fire:
                {
                    if (tarPlayerAttribute == NAttribute.Earth)   //피격자(타겟)이 땅일 경우 상성1참
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeRatio);
                    }
                    else if (tarPlayerAttribute == NAttribute.Water)   //피격자(타겟)이 물일 경우 상성1감
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeReDuceRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeReDuceRatio);
                    }
                }break;
            case NAttribute.Water:
                {
                    if (tarPlayerAttribute == NAttribute.Fire)   //피격자(타겟)이 불일 경우 상성1참
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeRatio);
                    }
                    else if (tarPlayerAttribute == NAttribute.Wind)   //피격자(타겟)이 바람일 경우 상성1감
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeReDuceRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeReDuceRatio);
                    }
                }break;
            case NAttribute.Wind:
                {
                    if (tarPlayerAttribute == NAttribute.Water)   //피격자(타겟)이 물일 경우 상성1참
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeRatio);
                    }
                    else if (tarPlayerAttribute == NAttribute.Earth)   //피격자(타겟)이 땅일 경우 상성1감
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeReDuceRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeReDuceRatio);
                    }
                }break;
            case NAttribute.Earth:
                {
                    if (tarPlayerAttribute == NAttribute.Wind)   //피격자(타겟)이 바람일 경우 상성1참
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeRatio);
                    }
                    else if (tarPlayerAttribute == NAttribute.Fire)   //피격자(타겟)이 불일 경우 상성1감
                    {
                        adDamage = Mathf.RoundToInt(adDamage * attributeReDuceRatio);
                        apDamage = Mathf.RoundToInt(apDamage * attributeReDuceRatio);
                    }
                }break;
            // Dark and Light only gain against each other and never lose, using the bonus plus
            // 0.2. With a bonus of 1.2, 100 becomes 140.
            case NAttribute.Dark:
                {
                    if (tarPlayerAttribute == NAttribute.Light)   //피격자(타겟)이 빛일 경우 상성1참 
                    {
                        adDamage = Mathf.RoundToInt(adDamage * (attributeRatio + 0.2f));
                        apDamage = Mathf.RoundToInt(apDamage * (attributeRatio + 0.2f));
                    }
                }break;
            case NAttribute.Light:
                {
                    if (tarPlayerAttribute == NAttribute.Dark)   //피격자(타겟)이 어둠일 경우 상성1참
                    {
                        adDamage = Mathf.RoundToInt(adDamage * (attributeRatio + 0.2f));
                        apDamage = Mathf.RoundToInt(apDamage * (attributeRatio + 0.2f));
                    }
                }break;
            // Super applies the bonus plus 0.2 against every target, including a missing one.
            case NAttribute.Super:
                {
                    adDamage = Mathf.RoundToInt(adDamage * (attributeRatio + 0.2f));
                    apDamage = Mathf.RoundToInt(apDamage * (attributeRatio + 0.2f));
                }break;
        }

        if ( buffCheck == true )
        {
            // Target on-hit buffs run after the matchup and are skipped for self-hits or targets
            // without ability data.
            if (this != tarPlayer && tarPlayer != null && tarPlayer.m_Ability != null)
            {
                tarPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(this, skillInst, adDamage, apDamage, vitalDealType, out adDamage, out apDamage, out vitalDealType);
            }
        }

        float defResist = 0f;

        // Chooses which element resistance of the target is added on top of general defence. It
        // starts from the skill's own type, not the re-typed one. An Ad skill follows the
        // attacker's attribute instead and stays Ad, adding nothing, for None or an unlisted
        // attribute. Super adds nothing.
        NDamageType damageType = skillInst.m_SkillData.m_DamageType;
        if ( tempDamagetype == NDamageType.Ad )
        {
            switch (playerSkillChange)
            {
                case NAttribute.Fire:
                    {
                        damageType = NDamageType.Fire;
                    }
                    break;
                case NAttribute.Water:
                    {
                        damageType = NDamageType.Water;
                    }
                    break;
                case NAttribute.Wind:
                    {
                        damageType = NDamageType.Wind;
                    }
                    break;
                case NAttribute.Earth:
                    {
                        damageType = NDamageType.Earth;
                    }
                    break;
                case NAttribute.Dark:
                    {
                        damageType = NDamageType.Dark;
                    }
                    break;
                case NAttribute.Light:
                    {
                        damageType = NDamageType.Light;
                    }
                    break;
                case NAttribute.Super:
                    {
                        damageType = NDamageType.Super;
                    }
                    break;
            }
        }
        
        switch (damageType)
        {
            case NDamageType.Fire:
            {
                if (tarPlayer)
                {
                    defResist = tarPlayer.m_Ability.GetTotalResistFireMax();
                }
            } break;
            case NDamageType.Water:
                {
                    if (tarPlayer)
                    {
                        defResist = tarPlayer.m_Ability.GetTotalResistWaterMax();
                    }
                } break;
            case NDamageType.Wind:
                {
                    if (tarPlayer)
                    {
                        defResist = tarPlayer.m_Ability.GetTotalResistWindMax();
                    }
                }break;
            case NDamageType.Earth:
                {
                    if (tarPlayer)
                    {
                        defResist = tarPlayer.m_Ability.GetTotalResistEarthMax();
                    }
                }break;
            case NDamageType.Dark:
                {
                    if (tarPlayer)
                    {
                        defResist = tarPlayer.m_Ability.GetTotalResistDarkMax();
                    }
                }break;
            case NDamageType.Light:
                {
                    if (tarPlayer)
                    {
                        defResist = tarPlayer.m_Ability.GetTotalResistLightMax();
                    }
                }break;
            case NDamageType.Super:
                {                    
                }break;
        }

        // Defence d scales damage by 1 - d/(d+200) when non-negative and by 2 - d/(d-200) when
        // negative. Example: d = 100 keeps two thirds, so 300 becomes 200; d = -100 gives 2 - 1/3,
        // so 300 becomes 500.
        float p = 200f;

        switch (tempDamagetype)
        {
            // Physical hits fold both amounts into adDamage against armor, then zero apDamage.
            case NDamageType.Ad:
                {
                    // Target armor minus the attacker's flat reduction. While still positive, it
                    // is cut by the attacker's percentage reduction, then flat and percentage
                    // penetration, floored at 0. Example: 100 armor, 20 reduction gives 80, 25%
                    // gives 60, 10 pass gives 50, 20% gives 40. Armor already negative after the
                    // first step skips the rest.
                    float arm = 0f;

                    if (tarPlayer)
                    {
                        arm = tarPlayer.m_Ability.GetTotalArmorMax();
                    }

                    float otherPlayerArmor = m_Ability.GetTotaldecArmorMax();
                    arm -= otherPlayerArmor;

                    if (arm > 0)
                    {
                        arm -= arm * m_Ability.GetTotaldecPerArmorMax();
                    }

                    if (arm > 0)
                    {
                        arm -= m_Ability.GetTotalArmorPassMax();
                        arm -= (arm * m_Ability.GetTotalArmorPerPassMax());

                        if (arm < 0)
                        {
                            arm = 0;
                        }
                    }

                    // A positive element resistance is added after penetration, so penetration
                    // never lowers it.
                    if (defResist > 0)
                    {
                        arm += defResist;
                    }

                    if (arm >= 0)
                    {
                        adDamage = (int)((adDamage + apDamage) * (1f - (arm / (arm + p))));
                    }
                    else
                    {
                        adDamage = (int)((adDamage + apDamage) * (2f - (arm / (arm - p))));
                    }

                    apDamage = 0;
                }break;
            // Magical and elemental hits take the same steps with resistance values, fold both
            // amounts into apDamage and zero adDamage.
            case NDamageType.Ap:
            case NDamageType.Fire:
            case NDamageType.Water:
            case NDamageType.Wind:
            case NDamageType.Earth:
            case NDamageType.Dark:
            case NDamageType.Light:
            case NDamageType.Super:
                {
                    float resist = 0f;

                    if (tarPlayer)
                    {
                        resist = tarPlayer.m_Ability.GetTotalResistMax();
                    }

                    float otherPlayerResist = m_Ability.GetTotaldecResistMax();
                    resist -= otherPlayerResist;

                    if (resist > 0)
                    {
                        resist -= resist * m_Ability.GetTotaldecPerResistMax();
                    }

                    if (resist > 0)
                    {
                        resist -= m_Ability.GetTotalResistPassMax();
                        resist -= (resist * m_Ability.GetTotalPerResistPassMax());

                        if (resist < 0)
                        {
                            resist = 0;
                        }
                    }

                    if (defResist > 0)
                    {
                        resist += defResist;
                    }

                    if (resist >= 0)
                    {
                        apDamage = (int)((adDamage + apDamage) * (1f - (resist / (resist + p))));
                    }
                    else
                    {
                        apDamage = (int)((adDamage + apDamage) * (2f - (resist / (resist - p))));
                    }

                    adDamage = 0;
                }break;
            // Static, and any type not listed here, gets no armor or resistance reduction; the
            // buff and matchup changes above still apply.
            case NDamageType.Static:
                {                    
                }break;
        }
    }
}

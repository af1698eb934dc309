/*
 * Reshapes a single hit on the buff's owner before it is applied. The hook takes the hit's AD and
 * AP amounts and its vital deal type, and hands back adjusted copies through out parameters. It
 * switches on the buff type, so at most one case runs per call. Most cases do one of four things:
 * scale a part by GetBuffPersent (a whole-number percentage times 0.01f), nullify the hit, reflect
 * damage to the attacker through the caster's GetTotalSkillDamage and TakeDamage, or drain a
 * shield pool. The shield cases share one pattern: m_BuffValue is the remaining pool, the AD part
 * is charged before the AP part, and an empty pool sets m_ForceDelete (or, for Devil_Blessing,
 * clears m_BuffActivate). Per-instance fields carry state between hits: m_BuffActivate and
 * m_BuffPhase gate cases, m_OverlapCount scales stacked effects, and m_BuffValue and m_BuffValue1
 * hold running totals.
 */
using UnityEngine;

#region NBuff
public partial class NRealTurnBuffInstance : NBuffInstance
{
    /// <summary>
    /// Each out value starts equal to its input. A buff type with no case, or a case whose
    /// conditions fail, therefore passes the hit through unchanged. Because only one case runs,
    /// newAdDamage and newApDamage still equal adDamage and apDamage when any case begins. So cases
    /// that read the new values see the raw ones.
    /// </summary>
    public override void OnBuffNotify_TryOnHitDamage(NPlayer attPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType)
    {
        newAdDamage = adDamage;
        newApDamage = apDamage;
        newVitalDealType = vitalDealType;

        // Without buff data or type data there is nothing to dispatch on, so the hit is returned
        // exactly as received.
        if (m_BuffData == null || m_BuffData.m_BuffTypeData == null)
            return;

        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            // 광휘의 보호막 - 받는 데미지 감소
            case NBuffType.LightShield:
                {
                    // Each part is reduced only if positive. For example, adDamage 200 at 30
                    // percent gives floor(200 - 60) = 140. The clamp keeps the result between 0
                    // and the original, so a percentage above 100 yields 0 instead of a negative
                    // amount.
                    if (adDamage > 0)
                        newAdDamage = Mathf.Clamp(Mathf.FloorToInt(adDamage - adDamage * GetBuffPersent() * 0.01f), 0, adDamage);

                    if (apDamage > 0)
                        newApDamage = Mathf.Clamp(Mathf.FloorToInt(apDamage - apDamage * GetBuffPersent() * 0.01f), 0, apDamage);

                    if (adDamage > 0 || apDamage > 0)
                    {
                        // The effect spawns once per hit that carried any damage, not once per
                        // damaged part, and only when the type data names an effect path above
                        // zero.
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);
                    }
                }
                break;
            // 풍요로운 혈류
            case NBuffType.IH_RichVein:
                {
                    // Only hits from skills of type Base trigger this. The bonus is a percentage
                    // of the owner's own GetTotalAdMax, and it is added to the AP part rather than
                    // the AD part.
                    if (skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base)
                    {
                        newApDamage += Mathf.FloorToInt(m_Ability.GetTotalAdMax() * GetBuffPersent() * 0.01f);
                        // Forcing deletion on the first qualifying hit makes this a one-shot
                        // bonus.
                        m_ForceDelete = true;
                    }
                }
                break;
                // 치명타 방어
            case NBuffType.IA_BlockCritical:
                // Blocking is checked only while m_BuffActivate is false. Once the flag is set,
                // hits pass through this case untouched.
                if (m_BuffActivate == false)
                {
                    // Both an attacker and a skill instance are required, because
                    // attPlayer.m_Ai.IsCriticalSkill decides from the skill data whether the hit
                    // qualifies.
                    if (attPlayer != null && skillInst != null && attPlayer.m_Ai.IsCriticalSkill(skillInst.m_SkillData))
                    {
                        // For example, adDamage 150 at 40 percent blocks floor(60) = 60 and leaves
                        // 90. The AP part always passes through.
                        int testSuccessDamage = Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                        newAdDamage = adDamage - testSuccessDamage;
                        if (newAdDamage < 0)
                            newAdDamage = 0;
                        if (testSuccessDamage > 0)
                        {
                            // OnApplyBuff receives the blocked amount, not the remaining damage,
                            // and is called only when something was actually blocked.
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, testSuccessDamage, GetDealType());
                        }
                    }
                }
                break;
            // 차지리버스 죽이기
            case NBuffType.IW_DelayDeath:
                if (m_BuffActivate == false)
                {
                    // Only the AP part is diverted; the AD part reaches the owner unchanged.
                    if (apDamage > 0)
                    {
                        // For example, AP 100 at 25 percent diverts 25 and leaves 75 to land now.
                        // m_BuffValue keeps adding across hits, so it holds the total diverted so
                        // far.
                        int dmg = Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                        newApDamage = apDamage - dmg;
                        m_BuffValue += dmg;
                        // m_BuffValue1 is that running total divided by GetBuffTime() and rounded;
                        // a total of 25 over 5 gives 5. The guard avoids dividing by zero or by a
                        // negative time by storing the total itself instead.
                        if (GetBuffTime() > 0f)
                            m_BuffValue1 = Mathf.Round(m_BuffValue / GetBuffTime());
                        else
                            m_BuffValue1 = m_BuffValue;
                    }
                }
                break;
            // 성장의 둥지
            case NBuffType.StarNest:
                {
                    // This applies only once the buff is active, and only to the AD part. The
                    // floor is taken before multiplying by the stack count. For example, adDamage
                    // 99 at 10 percent with m_OverlapCount 2 adds 9 * 3 = 27.
                    if (m_BuffActivate == true && adDamage > 0)
                        newAdDamage += Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f) * (m_OverlapCount + 1);    // 중첩 사용 효과
                }
                break;
            // 어둠 표식
            // 대상자 대미지 증가, 시전자 치명타 확률 증가
            case NBuffType.DarkMarker:
                // 대상자 대미지 증가
                // 체력이 감소할 때 마다 받는 대미지 증가
                newAdDamage += Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                // Unlike most cases there is no sign check. Each part simply gains its own
                // percentage, so a zero part stays zero and both parts grow when both are present.
                newApDamage += Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                break;
            // 비바람이 불 때, 대상자가 받는 대미지
            case NBuffType.OnHitDamageIncBuff:
                {
                    // Both parts gain the same percentage with no further condition. For example,
                    // AD 120 at 15 percent adds 18.
                    newAdDamage += Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                    newApDamage += Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                }
                break;
                // 난무곰
            case NBuffType.OnHitDamageDecBuff:
                {
                    // newAdDamage still equals adDamage here, so this subtracts the floored
                    // percentage and clamps to between 0 and the original. For example, 80 at 125
                    // percent becomes 0 rather than -20.
                    newAdDamage = Mathf.Clamp(newAdDamage - Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f), 0, newAdDamage);
                    newApDamage = Mathf.Clamp(newApDamage - Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f), 0, newApDamage);
                }
                break;
            // 신비의 조각
            case NBuffType.OnHitDamageIncStack:
                {
                    // Stacks scale the percentage before flooring, unlike StarNest. So 99 at 10
                    // percent with m_OverlapCount 2 adds floor(29.7) = 29.
                    newAdDamage += Mathf.FloorToInt(adDamage * (float)(m_OverlapCount + 1) * GetBuffPersent() * 0.01f);
                    newApDamage += Mathf.FloorToInt(apDamage * (float)(m_OverlapCount + 1) * GetBuffPersent() * 0.01f);
                }
                break;
            case NBuffType.OnHitDamageDecStack:
                {
                    // This is a stack-scaled reduction clamped to between 0 and the original. For
                    // example, AD 200 at 10 percent with m_OverlapCount 4 removes floor(100) =
                    // 100, and ten stacks at 10 percent remove the whole part.
                    newAdDamage = Mathf.Clamp(newAdDamage - Mathf.FloorToInt(adDamage * (float)(m_OverlapCount + 1) * GetBuffPersent() * 0.01f), 0, newAdDamage);
                    newApDamage = Mathf.Clamp(newApDamage - Mathf.FloorToInt(apDamage * (float)(m_OverlapCount + 1) * GetBuffPersent() * 0.01f), 0, newApDamage);
                }
                break;
            // This adds a percentage of the caster's GetTotalAdMax to the AP part of Base-skill
            // hits; IH_RichVein uses the owner's instead. Nothing here removes the buff, so every
            // such hit gets the bonus.
            case NBuffType.Injury:
                {
                    // 시전자 공격력의 %의 피해
                    if (m_CastPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base)
                        newApDamage += Mathf.FloorToInt(m_CastPlayer.m_Ability.GetTotalAdMax() * GetBuffPersent() * 0.01f);
                }
                break;
            // 나태의 예각 - 받는 데미지 증가
            case NBuffType.OnAdDamageIncBuff:
                {
                    // This increase applies to the AD part only; the AP part is left alone.
                    if (adDamage > 0)
                        newAdDamage += Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                }
                break;
            // 분노의 둔각 - 받는 데미지 감소
            case NBuffType.OnAdDamageDecBuff:
                {
                    // The reduction is clamped to between 0 and adDamage before it is subtracted,
                    // so this buff never drives the AD part below zero.
                    if (adDamage > 0)
                        newAdDamage -= Mathf.Clamp(Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f), 0, adDamage);
                }
                break;
                // 공허
            case NBuffType.Devil_Void:
                // This case acts only in phase 1. It moves the buff to phase 2 when it triggers,
                // so this method nullifies at most one hit per phase-1 stretch.
                if (m_BuffPhase == 1)
                {
                    // Base-skill hits pass through. Any other hit that carries skill data is
                    // swallowed whole.
                    if (skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)
                    {
                        // m_ProcTimeSec is reset to 0 at the same moment the phase advances.
                        m_ProcTimeSec = 0f;
                        m_BuffPhase = 2;
                        newAdDamage = 0;
                        newApDamage = 0;
                        // The hit is reported with value 0 and the extra "Devil_Ability" argument,
                        // the same form Devil_Blessing uses when it reports.
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");
                    }
                }
                break;
            // 상처 : 어빌리티 스킬 맞으면 추가 피해
            case NBuffType.Devil_Injury:
                {
                    // This applies only while active, and only to non-Base skill hits. newApDamage
                    // equals apDamage here. For example, AP 100 at 10 percent with m_OverlapCount
                    // 1 adds floor(20) = 20.
                    if (m_BuffActivate == true)
                    {
                        if (skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)
                            newApDamage += Mathf.FloorToInt(newApDamage * GetBuffPersent() * 0.01f * (m_OverlapCount + 1));
                    }
                }
                break;
                // 아이템 - 흡혈박쥐
            case NBuffType.NewBlood:
                {
                    // The drain is a percentage of the hit's combined total; AD 60 plus AP 40 at
                    // 10 percent gives 10. The incoming hit itself is not reduced.
                    int drainValue = Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
                    if (drainValue > 0)
                    {
                        // m_BuffValue accumulates everything drained over the buff's life.
                        m_BuffValue += drainValue;
                        // The drain goes to the owner as a negative AP amount with a null
                        // attacker, the same reverse-damage recovery that BloodSuckShield uses.
                        m_Ability.m_Player.TakeDamage(GetDealType(), 0, -drainValue, null, m_BySkillInst);
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, drainValue, GetDealType());
                    }
                }
                break;
                // 모래바람
            case NBuffType.SandFog:
            // SandFog and SandVortex share this body.
            case NBuffType.SandVortex:
                {
                    // Hits whose skill targeting type is neither Melee nor MeleeSpot are fully
                    // nullified. A hit without a skill instance or skill data passes through
                    // unchanged.
                    if (skillInst != null && skillInst.m_SkillData != null && 
                        skillInst.m_SkillData.m_TargetingType != NTargetingType.Melee && skillInst.m_SkillData.m_TargetingType != NTargetingType.MeleeSpot)
                    {
                        newAdDamage = 0;
                        newApDamage = 0;
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType());
                    }
                }
                break;
            // 핏빛 검 : 대상이 치명타 대미지를 입음
            case NBuffType.BloodSmearedSword:
                {
                    // An attacker is needed because the bonus uses the attacker's
                    // GetTotalFatalDamagePersentMax. The vital type becomes CriticalDamage and the
                    // AD part grows by that percentage, so 100 AD at 150 percent becomes 250.
                    if (attPlayer != null && adDamage > 0)
                    {
                        newVitalDealType = NVitalDealType.CriticalDamage;
                        newAdDamage += Mathf.FloorToInt(adDamage * attPlayer.m_Ability.GetTotalFatalDamagePersentMax() * 0.01f);
                    }
                }
                break;
            // 마법 감옥
            case NBuffType.RuneJail:
                {
                    // This increase applies to the AP part only. For example, AP 80 at 50 percent
                    // adds 40.
                    if (apDamage > 0)
                        newApDamage += Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                }
                break;
            // 고통 확산
            case NBuffType.PainBear:
                {
                    // Random.Range over floats includes both ends, so the roll lies in 0..100 and
                    // m_BuffCondition acts as a trigger chance in percent. A condition of 0 or
                    // less never triggers.
                    float ranValue = UnityEngine.Random.Range(0f, 100f);
                    float conditionValue = (float)m_BuffData.m_BuffCondition;
                    if (conditionValue > 0f && ranValue <= conditionValue)
                    {
                        // The same flat amount from GetTotalBuffValue is subtracted from each part
                        // separately, each floored at 0. For example, 30 against AD 50 and AP 20
                        // leaves 20 and 0.
                        int bearDamage = (int)m_Ability.GetTotalBuffValue(m_BuffData, m_BySkillInst, m_ByItemInst);
                        newAdDamage = adDamage - bearDamage;
                        if (newAdDamage < 0)
                            newAdDamage = 0;

                        newApDamage = apDamage - bearDamage;
                        if (newApDamage < 0)
                            newApDamage = 0;

                        OnApplyBuff(m_Ability.gameObject, m_BuffData, bearDamage, GetDealType());
                    }
                }
                break;
            // TeamArmorPersent has its own case that leaves the hit unchanged.
            case NBuffType.TeamArmorPersent:
                break;
            // 헌신
            case NBuffType.Transfusion:
                {
                    // The shield works on damage recomputed by the attacker's GetTotalSkillDamage
                    // from the hit's combined total. Without both an attacker and a skill it falls
                    // back to the raw parts.
                    int adDamageConv = adDamage;
                    int apDamageConv = apDamage;
                    if (attPlayer != null && skillInst != null)
                    {
                        NVitalDealType newVitalDealType2;
                        attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, false);
                    }

                    // useBuffValue collects what is charged against the pool during this hit.
                    int useBuffValue = 0;
                    // The AD part is charged first. If the pool exceeds it, the part is absorbed
                    // whole. Otherwise newAdDamage becomes the part minus the truncated pool, and
                    // the pool empties. For example, pool 100 with AD 30 and AP 50 absorbs both
                    // parts, leaves the pool at 20 and sets both outputs to 0.
                    if (adDamageConv > 0)
                    {
                        if (m_BuffValue > adDamageConv)
                        {
                            newAdDamage = 0;
                            m_BuffValue -= adDamageConv;

                            useBuffValue += adDamageConv;
                        }
                        else
                        {
                            newAdDamage = adDamageConv - (int)m_BuffValue;

                            useBuffValue += (adDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 적용 안했다면
                    if (m_BuffValue > 0f && apDamageConv > 0)
                    {
                        // The AP part is charged only if the pool survived the AD part. For
                        // example, pool 40 with AD 30 leaves 10, so AP 50 becomes 40 and the pool
                        // empties. If the AD step emptied the pool, newApDamage keeps the raw
                        // apDamage.
                        if (m_BuffValue > apDamageConv)
                        {
                            newApDamage = 0;
                            m_BuffValue -= apDamageConv;

                            useBuffValue += apDamageConv;
                        }
                        else
                        {
                            newApDamage = apDamageConv - (int)m_BuffValue;

                            useBuffValue += (apDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 다 사용해 버렸으면
                    if (m_BuffValue <= 0f)
                    {
                        // 스택을 제거하자
                        m_ForceDelete = true;
                    }
                    else if (useBuffValue > 0)
                    {
                        // This runs only when the pool is still above zero, which happens only
                        // when every charged part was absorbed whole. So the tally equals the
                        // damage blocked this hit, and m_BuffValue1 keeps a running sum of it
                        // across hits.
                        m_BuffValue1 += useBuffValue;
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                    }
                }
                break;
            // Before shielding, a Base-skill hit with an AD part gives the attacker the buff whose
            // id is m_BuffData.m_BuffValue rounded, if GetDeBuffEnableState allows it.
            case NBuffType.ShadowTent:
                {
                    if (adDamage > 0 && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base)
                    {
                        // The buff id is looked up after rounding the stored value. If no data is
                        // found, the debuff step is skipped and the shield still runs.
                        NBuffData buffData = NDataManager.sm_Instance.FindBuffData(Mathf.RoundToInt(m_BuffData.m_BuffValue));
                        if (buffData != null && attPlayer.m_Ability.GetDeBuffEnableState(buffData))
                        {
                            // 버프시키기
                            attPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, attPlayer, buffData, m_BySkillInst, m_ByItemInst, m_Ability.transform.position);
                        }
                    }

                    // The shield logic below matches Transfusion but keeps no m_BuffValue1 tally,
                    // and it spawns the effect on every hit that reaches this point, whether or
                    // not anything was absorbed.
                    int adDamageConv = adDamage;
                    int apDamageConv = apDamage;
                    if (attPlayer != null && skillInst != null)
                    {
                        NVitalDealType newVitalDealType2;
                        attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, false);
                    }

                    int useBuffValue = 0;
                    if (adDamageConv > 0)
                    {
                        if (m_BuffValue > adDamageConv)
                        {
                            newAdDamage = 0;
                            m_BuffValue -= adDamageConv;

                            useBuffValue += adDamageConv;
                        }
                        else
                        {
                            newAdDamage = adDamageConv - (int)m_BuffValue;

                            useBuffValue += (adDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 적용 안했다면
                    if (m_BuffValue > 0f && apDamageConv > 0)
                    {
                        if (m_BuffValue > apDamageConv)
                        {
                            newApDamage = 0;
                            m_BuffValue -= apDamageConv;

                            useBuffValue += apDamageConv;
                        }
                        else
                        {
                            newApDamage = apDamageConv - (int)m_BuffValue;

                            useBuffValue += (apDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }


                    // 실드가 먹혔으면 시각효과
                    if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                        SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                    // 다 사용해 버렸으면
                    if (m_BuffValue <= 0f)
                    {
                        // 스택을 제거하자
                        m_ForceDelete = true;
                    }
                    else if (useBuffValue > 0)
                    {
                        // This is reached only when the pool survived, which means the charged
                        // parts were fully absorbed.
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                    }
                }
                break;
            // 흰 쉴드
            case NBuffType.WhiteShield:
                {
                    // While inactive, any hit with damage is nullified and its full total is
                    // reported. Neither m_BuffValue nor m_ForceDelete changes here, so this method
                    // puts no limit on how many hits it blocks.
                    if (m_BuffActivate == false)
                    {
                        // 실드가 먹혔으면 시각효과
                        if (adDamage > 0 || apDamage > 0)
                        {
                            newAdDamage = 0;
                            newApDamage = 0;
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, adDamage + apDamage, GetDealType());
                        }
                    }
                }
                break;
            // 천사의 방패, 수시의 방패
            case NBuffType.IW_AngelShield:
            // IW_AngelShield and IW_BloodShield share this body, which acts only while the buff is
            // active.
            case NBuffType.IW_BloodShield:
                {
                    if (m_BuffActivate == true)
                    {
                        // There is no GetTotalSkillDamage recomputation here; the pool is charged
                        // with exactly the raw parts the hit carries.
                        int adDamageConv = adDamage;
                        int apDamageConv = apDamage;

                        int useBuffValue = 0;
                        if (adDamageConv > 0)
                        {
                            if (m_BuffValue > adDamageConv)
                            {
                                newAdDamage = 0;
                                m_BuffValue -= adDamageConv;

                                useBuffValue += adDamageConv;
                            }
                            else
                            {
                                newAdDamage = adDamageConv - (int)m_BuffValue;

                                useBuffValue += (adDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 적용 안했다면
                        if (m_BuffValue > 0f && apDamageConv > 0)
                        {
                            if (m_BuffValue > apDamageConv)
                            {
                                newApDamage = 0;
                                m_BuffValue -= apDamageConv;

                                useBuffValue += apDamageConv;
                            }
                            else
                            {
                                newApDamage = apDamageConv - (int)m_BuffValue;

                                useBuffValue += (apDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 실드가 먹혔으면 시각효과
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                        // 다 사용해 버렸으면
                        if (m_BuffValue <= 0f)
                        {
                            // 스택을 제거하자
                            m_ForceDelete = true;
                        }
                        else if (useBuffValue > 0)
                        {
                            // This is reported only when the pool survived the hit.
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                        }
                    }
                }
                break;
            // 왕의 보호막
            case NBuffType.ShieldOfKing:
                {
                    // This shield acts only while inactive and charges damage recomputed through
                    // GetTotalSkillDamage, as Transfusion does.
                    if (m_BuffActivate == false)
                    {
                        int adDamageConv = adDamage;
                        int apDamageConv = apDamage;
                        if (attPlayer != null && skillInst != null)
                        {
                            NVitalDealType newVitalDealType2;
                            attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, false);
                        }

                        int useBuffValue = 0;
                        if (adDamageConv > 0)
                        {
                            if (m_BuffValue > adDamageConv)
                            {
                                newAdDamage = 0;
                                m_BuffValue -= adDamageConv;

                                useBuffValue += adDamageConv;
                            }
                            else
                            {
                                newAdDamage = adDamageConv - (int)m_BuffValue;

                                useBuffValue += (adDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 적용 안했다면
                        if (m_BuffValue > 0f && apDamageConv > 0)
                        {
                            if (m_BuffValue > apDamageConv)
                            {
                                newApDamage = 0;
                                m_BuffValue -= apDamageConv;

                                useBuffValue += apDamageConv;
                            }
                            else
                            {
                                newApDamage = apDamageConv - (int)m_BuffValue;

                                useBuffValue += (apDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 실드가 먹혔으면 시각효과
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                        // 다 사용해 버렸으면
                        if (m_BuffValue <= 0f)
                        {
                            // 스택을 제거하자
                            m_ForceDelete = true;
                        }
                        else if (useBuffValue > 0)
                        {
                            // When the shield survives a Base-skill Melee hit that has an AD part,
                            // and GetDeBuffEnableState allows it, an instance of this same buff
                            // data is added to the attacker with a trailing true argument.
                            if (adDamage > 0 && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base
                                && skillInst.m_SkillData.m_TargetingType == NTargetingType.Melee
                                && attPlayer.m_Ability.GetDeBuffEnableState(m_BuffData))
                            {
                                attPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, attPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, m_Ability.transform.position, true);
                            }

                            OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                        }
                    }
                }
                break;
            // 피의 실드
            case NBuffType.BloodSuckShield:
                {
                    // While inactive, this case first returns a percentage of the AD part to the
                    // owner, then shields.
                    if (m_BuffActivate == false)
                    {
                        // The recovery amount is truncated by the int cast. For example, AD 90 at
                        // 20 percent gives 18.
                        int hpValueToRecover = (int)(adDamage * (GetBuffPersent() * 0.01f));
                        if (hpValueToRecover > 0)
                        {
                            // If recovery is allowed, the amount goes to the owner as negative AD
                            // damage with the Recover type. Otherwise the localized
                            // "Bf_NotRecover" text is shown through an OnApplyBuff overload. The
                            // shield runs either way.
                            if (m_Ability.m_Player.m_Ability.GetRecoverEnableState())
                            {
                                // 데미지로 거꾸로 회복 시킨다
                                m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -hpValueToRecover, 0, attPlayer, m_BySkillInst);
                            }
                            else
                            {
                                OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, hpValueToRecover);
                            }
                        }

                        // 실드 효과 추가
                        int adDamageConv = adDamage;
                        // From here the shield behaves like Transfusion, without the m_BuffValue1
                        // tally.
                        int apDamageConv = apDamage;
                        if (attPlayer != null && skillInst != null)
                        {
                            NVitalDealType newVitalDealType2;
                            attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, false);
                        }

                        int useBuffValue = 0;
                        if (adDamageConv > 0)
                        {
                            if (m_BuffValue > adDamageConv)
                            {
                                newAdDamage = 0;
                                m_BuffValue -= adDamageConv;

                                useBuffValue += adDamageConv;
                            }
                            else
                            {
                                newAdDamage = adDamageConv - (int)m_BuffValue;

                                useBuffValue += (adDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 적용 안했다면
                        if (m_BuffValue > 0f && apDamageConv > 0)
                        {
                            if (m_BuffValue > apDamageConv)
                            {
                                newApDamage = 0;
                                m_BuffValue -= apDamageConv;

                                useBuffValue += apDamageConv;
                            }
                            else
                            {
                                newApDamage = apDamageConv - (int)m_BuffValue;

                                useBuffValue += (apDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 실드가 먹혔으면 시각효과
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                        // 다 사용해 버렸으면
                        if (m_BuffValue <= 0f)
                        {
                            // 스택을 제거하자
                            m_ForceDelete = true;
                        }
                        else if (useBuffValue > 0)
                        {
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                        }
                    }
                }
                break;
            // 폭풍의 보호막 
            case NBuffType.StormWindShield:
                {
                    // While inactive, this case retaliates against the attacker first, then
                    // shields.
                    if (m_BuffActivate == false)
                    {
                        // The retaliation base is a percentage of the owner's GetTotalApMax. For
                        // example, 300 at 20 percent gives 60.
                        int dmg = Mathf.FloorToInt(m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f);
                        // m_CastPlayer is tested through its implicit bool conversion rather than
                        // a null comparison.
                        if (dmg > 0 && attPlayer != null && m_CastPlayer)
                        {
                            int resultAdValue = 0;
                            int resultApValue = dmg;
                            NVitalDealType castDealType = NVitalDealType.None;
                            // The caster's GetTotalSkillDamage with m_BySkillInst converts the
                            // base into AD and AP against the attacker. Their sum is dealt as AP
                            // only, credited to the caster, and reported on the attacker as
                            // DeBuff.
                            m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, attPlayer, out resultAdValue, out resultApValue, out castDealType, resultApValue);

                            if (resultAdValue + resultApValue > 0)
                            { 
                                attPlayer.TakeDamage(GetDealType(), 0, resultAdValue + resultApValue, m_CastPlayer, m_BySkillInst);
                                OnApplyBuff(attPlayer.gameObject, m_BuffData, resultAdValue + resultApValue, NVitalDealType.DeBuff);
                            }
                        }

                        // 실드 효과 추가
                        int adDamageConv = adDamage;
                        // The shield step does not depend on whether retaliation happened.
                        int apDamageConv = apDamage;
                        if (attPlayer != null && skillInst != null)
                        {
                            NVitalDealType newVitalDealType2;
                            attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, false);
                        }

                        int useBuffValue = 0;
                        if (adDamageConv > 0)
                        {
                            if (m_BuffValue > adDamageConv)
                            {
                                newAdDamage = 0;
                                m_BuffValue -= adDamageConv;

                                useBuffValue += adDamageConv;
                            }
                            else
                            {
                                newAdDamage = adDamageConv - (int)m_BuffValue;

                                useBuffValue += (adDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 적용 안했다면
                        if (m_BuffValue > 0f && apDamageConv > 0)
                        {
                            if (m_BuffValue > apDamageConv)
                            {
                                newApDamage = 0;
                                m_BuffValue -= apDamageConv;

                                useBuffValue += apDamageConv;
                            }
                            else
                            {
                                newApDamage = apDamageConv - (int)m_BuffValue;

                                useBuffValue += (apDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 실드가 먹혔으면 시각효과
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                        // 다 사용해 버렸으면
                        if (m_BuffValue <= 0f)
                        {
                            // 스택을 제거하자
                            m_ForceDelete = true;
                        }
                        else if (useBuffValue > 0)
                        {
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                        }
                    }
                }
                break;
            // 냉기의 보호막
            case NBuffType.IN_RandShield:
                {
                    // This acts only while active. The conversions start at 0 and are filled only
                    // when an attacker and a skill exist, with a trailing true argument. Without
                    // an attacker or skill nothing is charged, and the hit passes unchanged.
                    if (m_BuffActivate == true)
                    {
                        int useBuffValue = 0;
                        int adDamageConv = 0;
                        int apDamageConv = 0;
                        if (attPlayer != null && skillInst != null)
                        {
                            NVitalDealType newVitalDealType2;
                            attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, true);
                        }

                        if (adDamageConv > 0)
                        {
                            if (m_BuffValue > adDamageConv)
                            {
                                newAdDamage = 0;
                                m_BuffValue -= adDamageConv;

                                useBuffValue += adDamageConv;
                            }
                            else
                            {
                                newAdDamage = adDamageConv - (int)m_BuffValue;

                                useBuffValue += (adDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 적용 안했다면
                        if (m_BuffValue > 0f && apDamageConv > 0)
                        {
                            if (m_BuffValue > apDamageConv)
                            {
                                newApDamage = 0;
                                m_BuffValue -= apDamageConv;

                                useBuffValue += apDamageConv;
                            }
                            else
                            {
                                newApDamage = apDamageConv - (int)m_BuffValue;

                                useBuffValue += (apDamageConv - (int)m_BuffValue);
                                m_BuffValue = 0;
                            }
                        }

                        // 실드가 먹혔으면 시각효과
                        if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                        // 다 사용해 버렸으면
                        if (m_BuffValue <= 0f)
                        {
                            // 스택을 제거하자
                            m_ForceDelete = true;
                        }
                        else if (useBuffValue > 0)
                        {
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                        }
                    }
                }
                break;
            // 흡기의 보호막
            case NBuffType.AbsorptionExp:
            // 피해의 보호막
            case NBuffType.BlackShield:
                {
                    // AbsorptionExp and BlackShield share this body. It is the same as
                    // IN_RandShield but has no activation check.
                    int useBuffValue = 0;
                    int adDamageConv = 0;
                    int apDamageConv = 0;
                    if (attPlayer != null && skillInst != null)
                    {
                        NVitalDealType newVitalDealType2;
                        attPlayer.GetTotalSkillDamage(skillInst, m_Ability.m_Player, out adDamageConv, out apDamageConv, out newVitalDealType2, adDamage + apDamage, true);
                    }

                    if (adDamageConv > 0)
                    {
                        if (m_BuffValue > adDamageConv)
                        {
                            newAdDamage = 0;
                            m_BuffValue -= adDamageConv;

                            useBuffValue += adDamageConv;
                        }
                        else
                        {
                            newAdDamage = adDamageConv - (int)m_BuffValue;

                            useBuffValue += (adDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 적용 안했다면
                    if (m_BuffValue > 0f && apDamageConv > 0)
                    {
                        if (m_BuffValue > apDamageConv)
                        {
                            newApDamage = 0;
                            m_BuffValue -= apDamageConv;

                            useBuffValue += apDamageConv;
                        }
                        else
                        {
                            newApDamage = apDamageConv - (int)m_BuffValue;

                            useBuffValue += (apDamageConv - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 실드가 먹혔으면 시각효과
                    if (m_BuffData.m_BuffTypeData.m_ActBuffPath > 0)
                        SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);

                    // 다 사용해 버렸으면
                    if (m_BuffValue <= 0f)
                    {
                        // 스택을 제거하자
                        m_ForceDelete = true;
                    }
                    else if (useBuffValue > 0)
                    {
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType());
                    }
                }
                break;
            // 영환의 보호막 - 받은 마법 데미지에 비례해서 공격자에게 피해
            case NBuffType.ProtectionOfSpirit:
                {
                    // The reflected base is a truncated percentage of the AP part only. The caster
                    // converts it against the attacker, and the result is dealt with the owner as
                    // source. The report shows the pre-conversion value, and the incoming hit is
                    // left unchanged.
                    int dmgValue = (int)(apDamage * (GetBuffPersent() * 0.01f));
                    if (dmgValue > 0 && attPlayer != null && m_CastPlayer)
                    {
                        int adDmg = 0;
                        int apDmg = 0;
                        NVitalDealType newVitalDealType2;
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, attPlayer, out adDmg, out apDmg, out newVitalDealType2, dmgValue);

                        attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, m_Ability.m_Player, m_BySkillInst);
                        OnApplyBuff(attPlayer.gameObject, m_BuffData, dmgValue, NVitalDealType.DeBuff);
                    }
                }
                break;
            // 마음의 보호막 - 받는 데미지 무효화 (받은 마법 데미지에 비례해서 공격자에게 피해)
            case NBuffType.WordShield:
                {
                    // This reflects the same way as ProtectionOfSpirit, but then nullifies the hit
                    // whether or not the reflection happened.
                    int dmgValue = (int)(apDamage * (GetBuffPersent() * 0.01f));
                    if (dmgValue > 0 && attPlayer != null && m_CastPlayer)
                    {
                        int adDmg = 0;
                        int apDmg = 0;
                        NVitalDealType newVitalDealType2;
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, attPlayer, out adDmg, out apDmg, out newVitalDealType2, dmgValue);

                        attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, m_Ability.m_Player, m_BySkillInst);
                        OnApplyBuff(attPlayer.gameObject, m_BuffData, dmgValue, NVitalDealType.DeBuff);
                    }

                    newAdDamage = 0;
                    newApDamage = 0;
                    OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff);
                }
                break;
            // 바람의 보호막
            case NBuffType.WindShield:
                {
                    // The roll lies in 0..1 and is compared with the percentage divided by 100.
                    // For example, 25 becomes 0.25, so a roll at or below it cancels the hit. The
                    // cancellation is reported on the owner as DeBuff.
                    float ranValue = UnityEngine.Random.Range(0f, 1f);
                    float bv = GetBuffPersent() * 0.01f;
                    if (bv > 0f && ranValue <= bv)
                    {
                        newAdDamage = 0;
                        newApDamage = 0;
                        OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
                    }
                }
                break;
            // 치명타 상처
            case NBuffType.CriticalOwnerOnHit:
                {
                    // Only hits from the buff's own caster count. The buff is consumed by that
                    // hit, the vital type becomes CriticalDamage, and the AD part grows by the
                    // attacker's fatal damage percentage.
                    if (attPlayer != null && attPlayer == m_CastPlayer)
                    {
                        m_ForceDelete = true;

                        newVitalDealType = NVitalDealType.CriticalDamage;

                        float fatalAtk = 1f;
                        if (attPlayer != null)
                        {
                            fatalAtk = attPlayer.m_Ability.GetTotalFatalDamagePersentMax() * 0.01f;
                        }

                        // For example, AD 100 with a fatal damage percentage of 200 adds 200 and
                        // gives 300.
                        newAdDamage += Mathf.FloorToInt(adDamage * fatalAtk);
                    }
                }
                break;
            // 마법 봉인 (마법 대미지 증가)
            case NBuffType.MagicSeal:
                {
                    // newApDamage equals apDamage here. The int cast truncates; for example, AP 55
                    // at 10 percent adds 5.
                    if (newApDamage > 0)
                        newApDamage = newApDamage + (int)(apDamage * GetBuffPersent() * 0.01f);
                }
                break;
            // 투영 : 마법 대미지를 받으면 대미지 무효화 후 반사 피해
            case NBuffType.Projection:
                {
                    // The reflected base is a percentage of the combined hit, sent through the
                    // caster's GetTotalSkillDamage. The incoming hit is then always nullified.
                    int dmgValue = (int)((adDamage + apDamage) * (GetBuffPersent() * 0.01f));
                    if (dmgValue > 0 && attPlayer != null && m_CastPlayer)
                    {
                        int adDmg = 0;
                        int apDmg = 0;
                        NVitalDealType newVitalDealType2;
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, attPlayer, out adDmg, out apDmg, out newVitalDealType2, dmgValue);

                        attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, m_Ability.m_Player, m_BySkillInst);
                        OnApplyBuff(attPlayer.gameObject, m_BuffData, dmgValue, NVitalDealType.DeBuff);
                    }

                    newAdDamage = 0;
                    newApDamage = 0;
                    OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff);
                }
                break;
            // 압박
            case NBuffType.Intercept:
                {
                    // Only hits with an AP part qualify. Four conditions must all hold: the buff
                    // has a source skill, the owner's m_Ai grants permission, that skill is not
                    // already m_ActiveSkillData, and NUtil.TestChance succeeds at the buff
                    // percentage.
                    if (apDamage > 0)
                    {
                        if (m_BySkillInst != null 
                            && m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData) == NSkillPermission.SkillPermission_Success
                            && m_Ability.m_Player.m_Ai.m_ActiveSkillData != m_BySkillInst.m_SkillData 
                            && NUtil.TestChance(GetBuffPersent() * 0.01f))
                        {
                            newAdDamage = 0;
                            newApDamage = 0;
                            OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType());
                            // The hit is nullified before the owner's m_Ai is switched to cast the
                            // buff's source skill.
                            m_Ability.m_Player.m_Ai.SetAiState_Skill(m_BySkillInst.m_SkillData);
                        }
                    }
                }
                break;
            // 치명타에 피해 증가
            case NBuffType.CriticalOnHit:
                {
                    // This follows the same formula as BloodSmearedSword: CriticalDamage type,
                    // plus the attacker's fatal damage percentage of the AD part.
                    if (attPlayer != null && adDamage > 0)
                    {
                        newVitalDealType = NVitalDealType.CriticalDamage;

                        float fatalAtk = 1f;
                        if (attPlayer != null)
                        {
                            fatalAtk = attPlayer.m_Ability.GetTotalFatalDamagePersentMax() * 0.01f;
                        }

                        newAdDamage += Mathf.FloorToInt(adDamage * fatalAtk);
                    }
                }
                break;
            // 불사
            case NBuffType.Immortality:
                {
                    // If the total exceeds m_Ability.Hp, the AD part becomes Hp - 1 and the AP
                    // part becomes 0. For example, Hp 50 against a total of 80 gives AD 49. With
                    // Hp 1 or less the hit becomes 0.
                    int totalDamage = newAdDamage + newApDamage;
                    if (totalDamage > m_Ability.Hp)
                    {
                        if (m_Ability.Hp > 1)
                            newAdDamage = m_Ability.Hp - 1;
                        else
                            newAdDamage = 0;
                        newApDamage = 0;

                        OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType());
                    }
                }
                break;
            // 반사 피해 후 불사
            case NBuffType.SummonDeath:
                {
                    // The reflected amount is the floored percentage of the combined hit. The
                    // caster converts it, and it is dealt to the attacker as AP only, credited to
                    // the caster.
                    int dmgValue = Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
                    if (dmgValue > 0 && attPlayer != null && m_CastPlayer != null)
                    {
                        int adDmg = 0;
                        int apDmg = 0;
                        NVitalDealType newVitalDealType2 = NVitalDealType.None;
                        m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, attPlayer, out adDmg, out apDmg, out newVitalDealType2, dmgValue);

                        if (adDmg + apDmg > 0)
                        {
                            attPlayer.TakeDamage(GetDealType(), 0, adDmg + apDmg, m_CastPlayer, m_BySkillInst);
                            OnApplyBuff(attPlayer.gameObject, m_BuffData, adDmg + apDmg, NVitalDealType.DeBuff);
                        }
                    }

                    // The same cap as Immortality runs after the reflection, using the new values,
                    // which still equal the raw inputs here.
                    int totalDamage = newAdDamage + newApDamage;
                    if (totalDamage > m_Ability.Hp)
                    {
                        if (m_Ability.Hp > 1)
                            newAdDamage = m_Ability.Hp - 1;
                        else
                            newAdDamage = 0;
                        newApDamage = 0;

                        OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType());
                    }
                }
                break;
            // 불굴의 마음, 진실의 방패
            case NBuffType.Unbeatable:
            case NBuffType.JusticeProtect:
                {
                    // Unbeatable and JusticeProtect nullify every hit unconditionally and report
                    // 0.
                    newAdDamage = 0;
                    newApDamage = 0;
                    OnApplyBuff(m_Ability.gameObject, m_BuffData, 0, GetDealType());
                }
                break;
            // 축복 : 피해 흡수 회복
            case NBuffType.Devil_Blessing:
                // This shield acts only while active and charges the raw parts, with no
                // GetTotalSkillDamage recomputation.
                if (m_BuffActivate == true)
                {
                    int useBuffValue = 0;
                    if (adDamage > 0)
                    {
                        if (m_BuffValue > adDamage)
                        {
                            newAdDamage = 0;
                            m_BuffValue -= adDamage;

                            useBuffValue += adDamage;
                        }
                        else
                        {
                            newAdDamage = adDamage - (int)m_BuffValue;

                            useBuffValue += (adDamage - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 적용 안했다면
                    if (m_BuffValue > 0f && apDamage > 0)
                    {
                        if (m_BuffValue > apDamage)
                        {
                            newApDamage = 0;
                            m_BuffValue -= apDamage;

                            useBuffValue += apDamage;
                        }
                        else
                        {
                            newApDamage = apDamage - (int)m_BuffValue;

                            useBuffValue += (apDamage - (int)m_BuffValue);
                            m_BuffValue = 0;
                        }
                    }

                    // 다 사용해 버렸으면
                    if (m_BuffValue <= 0f)
                    {
                        // 스택을 제거하자
                        m_BuffActivate = false;
                        // When the pool empties, the buff is deactivated and its initial effect
                        // cleared rather than force-deleted, so the instance stays in place.
                        ClearInitEffect();
                    }
                    else if (useBuffValue > 0)
                    {
                        // 효과 공개..
                        int addHp = Mathf.FloorToInt(useBuffValue * GetBuffPersent() * 0.01f);
                        // The heal is a floored percentage of the amount absorbed this hit. For
                        // example, 50 at 20 percent gives 10, applied as negative AP with the
                        // Recover type and a trailing false argument.
                        if (addHp > 0)
                        {
                            m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -addHp, m_CastPlayer, m_BySkillInst, false);
                        }

                        OnApplyBuff(m_Ability.gameObject, m_BuffData, useBuffValue, GetDealType(), "Devil_Ability");
                    }
                }
                break;
        }
    }
}
#endregion NBuff

/*
 * Reacts each time the buff's owner deals skill damage, choosing what to do from the buff type in
 * the buff data. Most cases require a positive ad + ap total and split on whether the hitting
 * skill is the Base type. They then grant mana, heal the owner, deal extra damage, spawn
 * explosions or add buff instances to the owner, the target or a random teammate. Several cases
 * keep counters between calls in m_BuffValue1, m_BuffValue and m_OverlapCount. Those counters
 * advance once per notification, so the method must be called exactly once per landed hit.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NRealTurnBuffInstance : NBuffInstance {
    // OnBuffNotify_HitDamage: NTurnAbility가 스킬로 상대방에게 데미지를 준 직후 호출
    //	tarPlayer: 공격 대상
    //	skillInst: 데미지를 준 스킬
    public override void OnBuffNotify_HitDamage(int adDamage, int apDamage, NPlayer tarPlayer, NSkillInstance skillInst) {
        // Without buff data or its type data there is nothing to switch on, so the call ends
        // before any state or player is touched.
        if(m_BuffData == null || m_BuffData.m_BuffTypeData == null) {
            return;
        }

        // Many cases also require m_BuffActivate to be false, so they only fire on the dormant
        // instance. Cases that test NSkillType.Base react only to basic attacks; cases that test
        // != Base react only to other skills.
        switch (m_BuffData.m_BuffTypeData.m_BuffType) {
            case NBuffType.IR_RangeMana: {
                // Zero total damage, a missing skill instance or a basic attack ends this case
                // without granting mana.
                if ((adDamage + apDamage > 0) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType != NSkillType.Base)) {

                    // Mana equals the percent share of the total damage, rounded down: 150 total
                    // damage at 12 percent gives FloorToInt(18.0) = 18, while 5 damage at 12
                    // percent gives 0 and is dropped below.
                    int manaValue = Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
                    if(manaValue > 0) {
                        NCardManager targetCardManager = null;
                        // The owner's team picks the manager searched: NDeckManager for the User
                        // team, NEnemyManager for every other flag.
                        if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User) {
                            targetCardManager = NDeckManager.sm_Instance;
                        }
                        else {
                            targetCardManager = NEnemyManager.sm_Instance;
                        }

                        List<NPlayer> playerList = new List<NPlayer>();
                        // A fresh list receives the search results from the caster's position and
                        // GetBuffValue(), so the same mana amount goes to every player found.
                        targetCardManager.SearchPlayer(false, false, m_CastPlayer.transform.position, GetBuffValue(), playerList, 0);
                        for (int i = 0; i < playerList.Count; ++i) {
                            NPlayer curPlayer = playerList[i];
                            // Null entries and players not in the Live state are skipped, so only
                            // living players gain mana or trigger the buff notification.
                            if(curPlayer == null || curPlayer.m_PlayerState != NPlayerState.Live) {
                                continue;
                            }

                            // The mana is added with no upper bound in this method; any cap
                            // depends on the Mana setter.
                            curPlayer.m_Ability.Mana += manaValue;
                            OnApplyBuff(this, curPlayer.gameObject, m_BuffData, manaValue, NVitalDealType.Buff);
                        }
                    }
                }
            } break;
            case NBuffType.IN_Spirit: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType != NSkillType.Base)) {
                    // A non-basic skill hit re-adds this same buff to its owner through the
                    // ability, passing the caster and source skill and item.
                    m_Ability.AddBuffInstance(m_CastPlayer, null, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                }
            } break;
            case NBuffType.IR_StealAp: {
                if(!m_BuffActivate && tarPlayer != null && (tarPlayer != m_Ability.m_Player) && (adDamage + apDamage > 0) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType != NSkillType.Base)) {

                    // The stolen-ap buff goes on the target only when GetDeBuffEnableState accepts
                    // it for this buff data.
                    if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                        NBuffInstance buffInst = tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                        // This instance's overlap count is set one above the count on the instance
                        // returned for the target.
                        m_OverlapCount = buffInst.OverlapCount + 1;
                    }
                }
            } break;
            case NBuffType.ElecCharge: {
                // Unlike most cases here, only basic attacks advance this charge.
                if((adDamage + apDamage > 0) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {
                    // Every third basic hit that deals damage triggers the discharge, and the
                    // count restarts from 0.
                    ++m_OverlapCount;
                    if(m_OverlapCount >= 3) {
                        m_OverlapCount = 0;
                        int ad = 0;
                        int ap = 0;
                        NVitalDealType outDealType = NVitalDealType.None;
                        if(m_Ability.m_Player) {
                            // ad and ap stay 0 when the owner player is missing, so the explosion
                            // is then spawned with a value of 0.
                            m_Ability.m_Player.GetTotalSkillDamage(m_BySkillInst, null, out ad, out ap, out outDealType);
                        }
                        m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, ad + ap, NApplyType.Enemy);
                        m_InitExplosion.transform.rotation = m_Ability.m_Player.transform.rotation;
                        // The explosion sits 2.5 units ahead of the owner's facing, scaled by its
                        // x scale: with localScale.x = 2 it lands 5 units forward.
                        m_InitExplosion.transform.position = m_Ability.m_Player.transform.position + (m_Ability.m_Player.transform.rotation * Vector3.forward * 2.5f * m_Ability.m_Player.transform.localScale.x);
                    }
                }
            } break;
            case NBuffType.TheBlackArt: {
                if((adDamage + apDamage > 0) && tarPlayer != null && (tarPlayer != m_Ability.m_Player) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {
                    // The bonus starts as a percent of the hit, e.g. 200 damage at 15 percent
                    // gives 30. It is passed as the trailing argument before the out parameters
                    // overwrite addDamage and ap.
                    int addDamage = Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
                    int ap = 0;
                    NVitalDealType outDealType;
                    m_Ability.m_Player.GetTotalSkillDamage(skillInst, tarPlayer, out addDamage, out ap, out outDealType, addDamage, false);
                    // The totals then pass through OnBuffNotify_TryOnHitDamage on the owner's
                    // ability, which can change them again before the final check.
                    m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, addDamage, ap, NVitalDealType.Buff, out addDamage, out ap, out outDealType);

                    // Damage and the popup happen only if anything survives both adjustments; a
                    // total of 0 or less does nothing.
                    if(addDamage + ap > 0) {
                        m_Ability.m_Player.TakeDamage(GetDealType(), addDamage, ap, tarPlayer, skillInst, true);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, addDamage + ap, GetDealType());
                    }
                }
            } break;
            case NBuffType.Devil_Injury: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (tarPlayer != m_Ability.m_Player) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {
                    // Each damaging basic attack on another player adds this buff to the target,
                    // with the owner as caster.
                    tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst);
                }
            } break;
            case NBuffType.Devil_BloodWell: {
                if(adDamage + apDamage > 0 && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) {
                    // The float m_BuffValue keeps growing with every qualifying hit and is never
                    // floored here: 240 damage at 5 percent adds 12.0, and 7 damage adds 0.35.
                    m_BuffValue += (adDamage + apDamage) * GetBuffPersent() * 0.01f;
                }
            } break;
            case NBuffType.Devil_Rune: {
                if((adDamage + apDamage > 0) && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base) {
                    // The overlap count is saved before re-adding the buff, so the check below
                    // passes only if AddBuffInstance raised this instance's m_OverlapCount.
                    int prevOverlapCount = m_OverlapCount;

                    m_Ability.AddBuffInstance(m_CastPlayer, null, m_BuffData, m_BySkillInst, null, Vector3.zero, false);
                    if(prevOverlapCount < m_OverlapCount) {
                        // A new stack restarts m_ProcTime and shows the new stack count as the
                        // popup value.
                        m_ProcTime = 0.0f;
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, GetDealType(), "Devil_Ability");
                    }
                }
            } break;
            case NBuffType.Devil_Shock: {
                if((adDamage + apDamage > 0) && !m_BuffActivate && tarPlayer != null && (tarPlayer != m_Ability.m_Player) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType != NSkillType.Base)) {

                    if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                        tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, tarPlayer.transform.position, true);
                    }
                }
            } break;
            case NBuffType.Devil_AdSucking: {
                // Only the ad part of the hit feeds this heal; ap damage is ignored.
                if(adDamage > 0) {
                    // 90 ad at 10 percent gives 9. The amount is sent negated to TakeDamage with
                    // the Recover type, which is how a heal is expressed here.
                    int suckPersent = Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                    if(m_Ability.GetRecoverEnableState()) {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -suckPersent, m_CastPlayer, m_BySkillInst, false);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, suckPersent, NVitalDealType.Recover, "Devil_Ability");
                    }
                    else {
                        // When the owner cannot recover, no heal is applied and a localized
                        // message looked up by key is shown with the blocked amount instead.
                        OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, suckPersent);
                    }
                }
            } break;
            case NBuffType.Devil_ApSucking: {
                // Same flow as the ad variant, but driven by the ap part of the hit.
                if(apDamage > 0) {
                    int suckPersent = Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                    if(m_Ability.GetRecoverEnableState()) {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -suckPersent, m_CastPlayer, m_BySkillInst, false);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, suckPersent, NVitalDealType.Recover, "Devil_Ability");
                    }
                    else {
                        OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, suckPersent);
                    }
                }
            } break;
            // Both ap types share one body. They heal silently with no popup and pass true as the
            // last TakeDamage argument, unlike the Devil variants.
            case NBuffType.ApSucking:
            case NBuffType.ApSuckingTime: {
                if(apDamage > 0) {
                    int suckPersent = Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                    if(m_Ability.GetRecoverEnableState()) {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -suckPersent, m_CastPlayer, m_BySkillInst, true);
                    }
                }
            } break;
            // The ad counterpart of the case above: a silent heal sized from adDamage only,
            // skipped when the owner cannot recover.
            case NBuffType.AdSucking:
            case NBuffType.AdSuckingTime: {
                if(adDamage > 0) {
                    int suckPersent = Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                    if(m_Ability.GetRecoverEnableState()) {
                        m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -suckPersent, m_CastPlayer, m_BySkillInst, true);
                    }
                }
            } break;
            case NBuffType.IW_BloodShield: {
                // Only a dormant instance reacts, and only to ad damage.
                if(!m_BuffActivate && (adDamage > 0)) {

                    // Re-adding the buff to the owner returns an instance, whose stored value is
                    // then topped up.
                    NBuffInstance buffInst = m_Ability.AddBuffInstance(m_Ability.m_Player, null, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                    if(buffInst != null) {
                        int addValue = Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
                        // The shield value is clamped to 0..GetBuffMax(): a shield at 80 with a
                        // max of 100 that gains 30 from 100 ad at 30 percent ends at 100, not 110.
                        buffInst.BuffValue = Mathf.Clamp(buffInst.BuffValue + addValue, 0, GetBuffMax());
                    }
                }
            } break;
            case NBuffType.IW_AngelShield: {
                // The ap mirror of the blood shield: ap damage tops up the shield on the instance
                // returned for the owner, within the same clamp.
                if(!m_BuffActivate && (apDamage > 0)) {

                    NBuffInstance buffInst = m_Ability.AddBuffInstance(m_Ability.m_Player, null, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                    if(buffInst != null) {
                        int addValue = Mathf.FloorToInt(apDamage * GetBuffPersent() * 0.01f);
                        buffInst.BuffValue = Mathf.Clamp(buffInst.BuffValue + addValue, 0, GetBuffMax());
                    }
                }
            } break;
            case NBuffType.LightShield: {
                // Requires a basic attack that damages a player other than the owner, and an owner
                // player that exists.
                if((adDamage + apDamage > 0) && tarPlayer != null && (tarPlayer != m_Ability.m_Player) && (m_Ability.m_Player != null) && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    // The numeric value in this buff's data is rounded and used as the id of a
                    // different buff: 1203.0 looks up buff 1203. A missing entry does nothing.
                    NBuffData targetBuffData = NDataManager.sm_Instance.FindBuffData((int)Mathf.Round((float)(m_BuffData.m_BuffValue)));
                    if(targetBuffData != null) {
                        if(tarPlayer.m_Ability.GetDeBuffEnableState(targetBuffData) == true) {
                            // The looked-up buff goes on the target at the owner's position, and
                            // only if the target accepts it as a debuff.
                            tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, targetBuffData, m_BySkillInst, m_ByItemInst, m_Ability.transform.position, false);
                        }
                    }
                }
            } break;
            case NBuffType.IS_Hermes: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    // m_BuffValue1 counts qualifying basic hits. Adding 1.01 before flooring makes
                    // a stored 2.0 become 3, and a value a hair low such as 1.999 still reaches 3
                    // rather than 2.
                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // The third counted hit resets the counter and adds this buff to the owner.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 3.0f) {
                        m_BuffValue1 = 0.0f;
                        m_Ability.AddBuffInstance(m_CastPlayer, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                    }
                }
            } break;
            case NBuffType.IS_RandCool: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every tenth counted basic hit triggers the cooldown effect and restarts the
                    // count.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 10.0f) {
                        m_BuffValue1 = 0.0f;

                        bool bActOK = false;
                        // The percent is converted once to a fraction and applied to every cooling
                        // skill below.
                        float curPersent = GetBuffPersent() * 0.01f;
                        if(m_Ability.m_Player.m_SkillInven.ActiveSkillInstList != null) {
                            for (int i = 0; i < m_Ability.m_Player.m_SkillInven.ActiveSkillInstList.Count; ++i) {
                                NSkillInstance skillInst1 = m_Ability.m_Player.m_SkillInven.ActiveSkillInstList[i];
                                if (skillInst1 != null && skillInst1.Cooling == true) {
                                    // Only skills reporting Cooling are touched. CoolProcTime
                                    // grows by its own share: 4.0 at 25 percent becomes 5.0, and 0
                                    // stays 0.
                                    skillInst1.CoolProcTime += skillInst1.CoolProcTime * curPersent;
                                    bActOK = true;
                                }
                            }
                        }

                        // Ultimate skills get the same change as the active list.
                        if(m_Ability.m_Player.m_SkillInven.UltimateSkillList != null) {
                            for (int i = 0; i < m_Ability.m_Player.m_SkillInven.UltimateSkillList.Count; ++i) {
                                NSkillInstance skillInst1 = m_Ability.m_Player.m_SkillInven.UltimateSkillList[i];
                                if (skillInst1 != null && skillInst1.Cooling == true) {
                                    skillInst1.CoolProcTime += skillInst1.CoolProcTime * curPersent;
                                    bActOK = true;
                                }
                            }
                        }

                        // The single crystal skill, if present, gets the same change.
                        if(m_Ability.m_Player.m_SkillInven.CrystalSkillInst != null) {
                            NSkillInstance skillInst1 = m_Ability.m_Player.m_SkillInven.CrystalSkillInst;
                            if (skillInst1 != null && skillInst1.Cooling == true) {
                                skillInst1.CoolProcTime += skillInst1.CoolProcTime * curPersent;
                                bActOK = true;
                            }
                        }

                        // The notification shows only if at least one skill was cooling and
                        // changed.
                        if(bActOK) {
                            OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff);
                        }
                    }
                }
            } break;
            case NBuffType.IS_Pure: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every tenth counted basic hit adds this buff to the owner, then the count
                    // restarts.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 10.0f) {
                        m_BuffValue1 = 0.0f;
                        m_Ability.AddBuffInstance(m_CastPlayer, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                    }
                }
            } break;
            case NBuffType.IN_RandShield: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every seventh counted basic hit places the shield buff on a random player of
                    // the owner's side.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 7.0f) {
                        m_BuffValue1 = 0.0f;
                        NCardManager targetCardManager = null;
                        if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User) {
                            targetCardManager = NDeckManager.sm_Instance;
                        }
                        else {
                            targetCardManager = NEnemyManager.sm_Instance;
                        }
                        if(targetCardManager != null) {
                            NPlayer targetPlayer = null;
                            // The candidate list comes from the team's manager. A null or empty
                            // list leaves targetPlayer null, and nothing is applied.
                            List<NPlayer> playerList = targetCardManager.GetEnablePlayerList(null);
                            if (playerList != null && playerList.Count > 0) {
                                // The int overload of Random.Range excludes its upper bound, so
                                // the index always falls within 0..Count-1.
                                targetPlayer = playerList[Random.Range(0, playerList.Count)];
                            }

                            if(targetPlayer != null) {
                                targetPlayer.m_Ability.AddBuffInstance(m_CastPlayer, targetPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                            }
                        }
                    }
                }
            } break;
            case NBuffType.IH_RandHeal : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every tenth counted basic hit heals one random player on the owner's side.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 10.0f) {
                        m_BuffValue1 = 0.0f;
                        NCardManager targetCardManager = null;
                        if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User) {
                            targetCardManager = NDeckManager.sm_Instance;
                        }
                        else {
                            targetCardManager = NEnemyManager.sm_Instance;
                        }
                        if(targetCardManager != null) {
                            NPlayer targetPlayer = null;
                            List<NPlayer> playerList = targetCardManager.GetEnablePlayerList(null);
                            if (playerList != null && playerList.Count > 0) {
                                targetPlayer = playerList[Random.Range(0, playerList.Count)];
                            }

                            if(targetPlayer != null) {
                                // The heal is a percent of the owner's total ap max: 500 at 8
                                // percent gives 40, sent negated in the ad slot.
                                int healValue = Mathf.FloorToInt(m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                                if(targetPlayer.m_Ability.GetRecoverEnableState()) {
                                    targetPlayer.TakeDamage(NVitalDealType.Recover, -healValue, 0, m_Ability.m_Player, m_BySkillInst);
                                    // The act effect plays only when the heal lands. If the chosen
                                    // player cannot recover, a localized notice is shown on them
                                    // instead.
                                    SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, targetPlayer.gameObject, true);
                                }
                                else {
                                    OnApplyBuff(NUtil.Localize("Bf_NotRecover"), targetPlayer.gameObject, m_BuffData, healValue);
                                }
                            }
                        }
                    }
                }
            } break;
            case NBuffType.IH_DeepBleed : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every fifth counted basic hit applies this buff to the current target if it
                    // accepts the debuff, then the count restarts.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 5.0f) {
                        m_BuffValue1 = 0.0f;

                        if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                            tarPlayer.m_Ability.AddBuffInstance(m_CastPlayer, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, tarPlayer.transform.position, true);
                        }
                    }
                }
            } break;
            case NBuffType.IA_Rescue: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    if(Mathf.FloorToInt(m_BuffValue1) >= 10.0f) {
                        m_BuffValue1 = 0.0f;

                        // Every tenth counted basic hit sizes a team-wide explosion from the
                        // owner's ap max: 800 at 5 percent gives 40.
                        int addValue = Mathf.FloorToInt(m_Ability.GetTotalApMax(null) * GetBuffPersent() * 0.01f);
                        m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, addValue, NApplyType.Team);
                        OnApplyBuff(this, m_Ability.gameObject, m_BuffData, addValue, NVitalDealType.Buff);
                    }
                }
            } break;
            case NBuffType.IW_Thunder: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every third counted basic hit strikes the current target with a bolt.
                    if (Mathf.FloorToInt(m_BuffValue1) >= 3.0f) {
                        m_BuffValue1 = 0.0f;

                        int attackAd = 0;
                        // The floored buff value seeds the ap. If there is no caster, it stays the
                        // final ap with ad 0; otherwise it is passed as the trailing argument and
                        // both values are recomputed.
                        int attackAp = Mathf.FloorToInt(GetBuffValue());
                        NVitalDealType outDealType = NVitalDealType.None;
                        if(m_CastPlayer != null) {
                            m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, tarPlayer, out attackAd, out attackAp, out outDealType, attackAp);
                        }

                        // The target's own hit-damage hook adjusts the bolt before it lands, so
                        // its buffs can reduce or cancel it.
                        tarPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, attackAd, attackAp, outDealType, out attackAd, out attackAp, out outDealType);
                        if(attackAd + attackAp > 0) {
                            tarPlayer.TakeDamage(NVitalDealType.ApDamage, attackAd, attackAp, null, m_BySkillInst);
                            // The bolt explosion is spawned with value 0 and NApplyType.None at
                            // the target's position.
                            m_InitExplosion = SpawnExplosion(tarPlayer.transform.position, true, 0, NApplyType.None);

                            if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                                // If the debuff is accepted, mana drops by the full bolt total and
                                // is held at 0: 30 mana hit by 50 ends at 0.
                                tarPlayer.m_Ability.Mana -= (attackAd + attackAp);
                                if(tarPlayer.m_Ability.Mana < 0) {
                                    tarPlayer.m_Ability.Mana = 0;
                                }

                                OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, attackAp, NVitalDealType.DeBuff);
                            }

                            if(m_InitExplosion != null) {
                                NExplosion nExplocion = m_InitExplosion.GetComponent<NExplosion>();
                                if(nExplocion != null) {
                                    // The explosion's m_EnableApplySkill flag is switched off, so
                                    // the spawned object only carries the visual while the damage
                                    // was dealt above.
                                    nExplocion.m_EnableApplySkill = false;
                                }
                            }
                        }
                    }
                }
            } break;
            case NBuffType.IW_RedIgnition: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    if(Mathf.FloorToInt(m_BuffValue1) >= 3.0f) {
                        m_BuffValue1 = 0.0f;

                        int ad = 0;
                        // The ap is seeded from a percent of the owner's total ad max, e.g. 400 at
                        // 20 percent gives 80, before GetTotalSkillDamage recomputes it for a
                        // present caster.
                        int ap = Mathf.FloorToInt(m_Ability.GetTotalAdMax(null) * GetBuffPersent() * 0.01f);
                        NVitalDealType outDealType = NVitalDealType.None;
                        if(m_CastPlayer) {
                            m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, tarPlayer, out ad, out ap, out outDealType, ap);
                        }
                        tarPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, ad, ap, outDealType, out ad, out ap, out outDealType);
                        if(ad + ap > 0) {
                            tarPlayer.TakeDamage(NVitalDealType.ApDamage, ad, ap, null, m_BySkillInst, false);
                            OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, ad + ap, GetDealType());
                        }

                        // The ignition debuff is attempted even when the damage was reduced to 0
                        // above; it depends only on the target accepting it.
                        if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                            tarPlayer.m_Ability.AddBuffInstance(m_CastPlayer, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                        }
                    }
                }
            } break;
            case NBuffType.IS_NorthGlacier: {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && tarPlayer != null && (skillInst != null && skillInst.m_SkillData != null) &&
                    (skillInst.m_SkillData.m_SkillType == NSkillType.Base)) {

                    // m_BuffValue remembers the card index of the last target. Hitting a different
                    // card restarts the count, so only consecutive hits on one card build up.
                    if(Mathf.FloorToInt(m_BuffValue) != tarPlayer.CardInst.m_CardData.m_CardIndex) {
                        m_BuffValue = tarPlayer.CardInst.m_CardData.m_CardIndex;
                        m_BuffValue1 = 0;
                    }

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    // Every counted hit resets m_ProcTimeSec and shows the running count on the
                    // target.
                    m_ProcTimeSec = 0.0f;

                    OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, Mathf.FloorToInt(m_BuffValue1), GetDealType());
                    // The sixth consecutive hit on the same card clears both the tracked card and
                    // the count, then tries to apply the debuff.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 6.0f){
                        m_BuffValue = 0;
                        m_BuffValue1 = 0.0f;

                        if(tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true) {
                            tarPlayer.m_Ability.AddBuffInstance(m_CastPlayer, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                        }
                    }
                }
            } break;
            case NBuffType.WeakPointAttack: {
                // Unlike the cases around it, any damaging hit counts here, whatever the skill
                // type and whether or not the instance is active.
                if((adDamage + apDamage > 0) && tarPlayer != null) {

                    // Same card tracking as above: hitting card 5 twice and then card 8 leaves
                    // m_BuffValue at 8 and the count at 1.
                    if(Mathf.FloorToInt(m_BuffValue) != tarPlayer.CardInst.m_CardData.m_CardIndex) {
                        m_BuffValue = tarPlayer.CardInst.m_CardData.m_CardIndex;
                        m_BuffValue1 = 0;
                    }

                    m_BuffValue1 = Mathf.FloorToInt(m_BuffValue1 + 1.01f);
                    m_ProcTimeSec = 0.0f;

                    // The previous stage effect is cut short by setting its auto-destruct lifetime
                    // to 0.01 and dropping the reference, so at most one stage effect stays on
                    // screen.
                    if(m_InitEffect != null) {
                        NcAutoDestruct autoDestruct = m_InitEffect.GetComponent<NcAutoDestruct>();
                        if(autoDestruct != null) {
                            autoDestruct.m_fLifeTime = 0.01f;
                        }
                        m_InitEffect = null;
                    }

                    OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, Mathf.FloorToInt(m_BuffValue1), GetDealType());
                    // The third consecutive hit on one card resets the tracking and deals a burst;
                    // hits one and two only swap the stage effect below.
                    if(Mathf.FloorToInt(m_BuffValue1) >= 3.0f){
                        m_BuffValue = 0;
                        m_BuffValue1 = 0.0f;

                        int ad = 0;
                        int ap = 0;
                        NVitalDealType outDealType = NVitalDealType.None;
                        if(m_CastPlayer != null) {
                            m_CastPlayer.GetTotalSkillDamage(m_BySkillInst, tarPlayer, out ad, out ap, out outDealType, 0);
                        }
                        // ad + ap from the damage calculation is passed as a single ad value with
                        // ap 0, and TakeDamage below uses the same shape.
                        tarPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, ad + ap, 0, outDealType, out ad, out ap, out outDealType);

                        if(ad + ap > 0) {
                            tarPlayer.TakeDamage(GetDealType(), ad + ap, 0, null, m_BySkillInst);
                            SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_EndBuffPath, tarPlayer.gameObject);
                        }
                    }
                    else if(Mathf.FloorToInt(m_BuffValue1) == 1) {
                        m_InitEffect = SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_BeginBuffPath, tarPlayer.gameObject, false);
                    }
                    else if(Mathf.FloorToInt(m_BuffValue1) == 2) {
                        m_InitEffect = SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, tarPlayer.gameObject, false);
                    }
                }
            } break;
            case NBuffType.Devil_Ignition: {
                if((adDamage + apDamage > 0) && (tarPlayer != null)&& (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) &&
                    (m_Ability.m_Player != tarPlayer) && (tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true)) {

                    // The popup is shown only when the target has no Devil_Ignition instance yet,
                    // so repeat hits add stacks without repeating it.
                    if(tarPlayer.m_Ability.FindBuffInst(NBuffType.Devil_Ignition) == null) {
                        OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");
                    }
                    tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst);
                }
            } break;
            case NBuffType.IR_BoostSuck : {
                // While dormant, a non-basic damaging hit on another player activates the buff on
                // the owner. While active, every ad hit heals instead.
                if(!m_BuffActivate) {
                    if((adDamage + apDamage > 0) && (tarPlayer != null)&& (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) &&
                        (m_Ability.m_Player != tarPlayer)) {

                        m_Ability.AddBuffInstance(m_Ability.m_Player, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst);
                    }
                }
                else {
                    if(adDamage > 0) {
                        // The heal scales with stacks: 100 ad with m_OverlapCount 2 at 5 percent
                        // gives 100 × 3 × 0.05 = 15.
                        int adPersent = Mathf.FloorToInt(adDamage * (float)(m_OverlapCount + 1) * GetBuffPersent() * 0.01f);
                        if(m_Ability.GetRecoverEnableState()) {
                            m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -adPersent, m_CastPlayer, m_BySkillInst, true);
                            OnApplyBuff(this, m_Ability.gameObject, m_BuffData, adPersent, NVitalDealType.Recover);
                        }
                        else {
                            OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, adPersent);
                        }
                    }

                }
            } break;
            case NBuffType.IW_Roa : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && (tarPlayer != null)&& (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) &&
                    (m_Ability.m_Player != tarPlayer) && (tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true)) {

                    // A non-basic skill damaging another player adds this buff to the target, if
                    // the target accepts it as a debuff.
                    tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                }
            } break;
            case NBuffType.IW_Anger : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && (tarPlayer != null) && (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)) {
                    // The buff goes on the owner's ability, with the hit target passed along, and
                    // no check that the target differs from the owner.
                    m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                }
            } break;
            case NBuffType.IW_DarkAx : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && (tarPlayer != null) && (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) &&
                    (m_Ability.m_Player != tarPlayer) && (tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true)) {

                    // Same rule as IW_Roa: a non-basic damaging hit on another player applies the
                    // buff to a target that accepts it.
                    tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true);
                }
            } break;
            case NBuffType.IW_KingSord : {
                if(!m_BuffActivate && (adDamage + apDamage > 0) && (tarPlayer != null) && (skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base) &&
                    (m_Ability.m_Player != tarPlayer) && (tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true)) {

                    // Same rule as IW_Roa, except the owner's current position is passed when
                    // adding the buff to the target.
                    tarPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player, tarPlayer, m_BuffData, m_BySkillInst, m_ByItemInst, m_Ability.m_Player.transform.position, true);
                }
            } break;
        }
    }
}

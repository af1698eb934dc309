/*
 * Runs the end-of-buff cleanup for turn-based buffs and applies reaction buffs triggered by skill
 * hits. BuffEnd switches on the buff type in m_BuffData and either undoes changes on the owning
 * player (shader, animation scale, stun pose, model scale, AI locks, swapped card models) or
 * applies a final effect (damage, recovery, explosion, end effect). It then always calls the base
 * BuffEnd and clears m_BuffLine. OnReActBuff chooses which buff type in the skill's data governs
 * the reaction and hands it to DoOnReActBuff. DoOnReActBuff then heals, deals damage through
 * GetTotalSkillDamage and TakeDamage, and/or adds the skill's self or target buff to the hit
 * player.
 */
using UnityEngine;

public partial class NRealTurnBuffInstance : NBuffInstance {

    // 턴형 버프들은 상속하여 지정하거나 적절히 구현해야 함.
    public override void BuffEnd () {
        switch (m_BuffData.m_BuffTypeData.m_BuffType) {
            case NBuffType.IW_AngelShield:
            case NBuffType.IW_BloodShield:
            case NBuffType.IN_RandShield:
                // The end effect spawns only if the buff actually activated and the configured end
                // path is positive; a path of zero or below means no end effect.
                if (m_BuffActivate == true && m_BuffData != null && m_BuffData.m_BuffTypeData.m_EndBuffPath > 0) {
                    SpawnBuffEffect ((int) m_BuffData.m_BuffTypeData.m_EndBuffPath, null);
                }
                break;
            case NBuffType.Neurotoxin:
                // Releases both the skill and the ultimate lock on the owner's AI, so it can use
                // those attacks again.
                m_Ability.m_Player.m_Ai.LockSkillAttack = false;
                m_Ability.m_Player.m_Ai.LockUltimate = false;
                break;
            case NBuffType.JordanRiver:
                if (m_BuffActivate == true) {
                    int _damage = 0;
                    // Base bonus is a percentage of the owner's maximum life: max life 2000 with a
                    // buff percent of 15 gives 2000 * 15 * 0.01 = 300. It is passed into
                    // GetTotalSkillDamage, whose out parameters then overwrite _damage, _add and
                    // _damageType.
                    int _add = Mathf.RoundToInt (m_Ability.GetTotalLifeMax (null) * GetBuffPersent () * 0.01f);
                    NVitalDealType _damageType = NVitalDealType.None;
                    if (m_Ability.m_Player) {
                        m_Ability.m_Player.GetTotalSkillDamage (m_BySkillInst, null, out _damage, out _add, out _damageType, _add);
                    }
                    // The combined damage is dealt to the buff owner itself, with the caster and
                    // the causing skill credited as the source, and only when the sum is positive.
                    if ((_damage + _add) > 0) {
                        m_Ability.m_Player.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), m_CastPlayer, m_BySkillInst);
                    }
                }
                break;
            case NBuffType.SpiderWeb:
                if (m_BuffActivate == true) {
                    // User-team players get their normal shader back; every other team instead has
                    // its model rendering switched back on.
                    if (m_Ability.m_Player.GetTeamFlag () == NTeamFlag.User) {
                        m_Ability.m_Player.SkipRecoverShader = false;
                        m_Ability.m_Player.RecoverShader ();
                    }
                    else {
                        m_Ability.m_Player.SetRenderModel (true);
                    }
                }
                break;
			case NBuffType.Assassination:
				// Only phase 3 does anything. The fade-out effect is placed at the player's
				// current position first, and only then is the player moved. The effect therefore
				// appears where the player vanished, while the player returns to m_BuffPos snapped
				// onto the navigation ground.
				if( m_BuffPhase == 3 ) {
					// 페이드아웃 이펙트.
					GameObject _effect = SpawnBuffEffect( (int) m_BuffData.m_BuffTypeData.m_EndBuffPath, null, false );
					if( _effect != null ) {
						_effect.transform.position = m_Ability.m_Player.transform.position;
					}
					// 시작위치로 이동
					m_Ability.m_Player.SetPosition( m_Ability.m_Player.AttachNavGround( m_BuffPos ) ); //초최 시전 위치로 한다.
				}
				break;
            case NBuffType.Giant:
                // Scale is reset to one only when m_BuffActivate is false; an activated Giant buff
                // leaves the scale unchanged here.
                if (m_BuffActivate == false) {
                    m_Ability.m_Player.transform.localScale = Vector3.one;
                }
                break;
            case NBuffType.MakeChild:
                // Resets the owner's scale and releases the ultimate lock whether or not the buff
                // activated.
                m_Ability.m_Player.transform.localScale = Vector3.one;
                m_Ability.m_Player.m_Ai.LockUltimate = false;
                break;
            case NBuffType.Transfusion:
                // Multiplication binds first, so the result is GetBuffValue() + (m_BuffValue1 *
                // percent * 0.01), floored. For example, value 100, m_BuffValue1 400 and percent
                // 25 give 100 + 100 = 200.
                int _recover = Mathf.FloorToInt (GetBuffValue () + m_BuffValue1 * GetBuffPersent () * 0.01f);
                if (m_Ability.GetRecoverEnableState () == true) {
                    // Recovery goes through TakeDamage with the Recover type and a negated amount
                    // in the value slot. OnApplyBuff then reports the healed amount.
                    m_Ability.m_Player.TakeDamage (NVitalDealType.Recover, -_recover, 0, m_CastPlayer, m_BySkillInst);
                    NBuffInstance.OnApplyBuff (this, m_Ability.gameObject, m_BuffData, _recover, NVitalDealType.Buff);
                }
                else {
                    // When recovery is blocked, the localized "not recover" text is shown with the
                    // amount that would have been healed, and nothing is healed.
                    NBuffInstance.OnApplyBuff (NUtil.Localize ("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, _recover);
                }
                break;
            case NBuffType.AbsorptionExp:
                // The explosion strength is (m_BuffValue1 - m_BuffValue) * percent * 0.01, floored
                // and clamped to [0, m_BuffValue1]. For example, 500, 200 and 50% give 150. If
                // m_BuffValue exceeds m_BuffValue1, the negative result clamps to 0.
                int _abExp = Mathf.Clamp (Mathf.FloorToInt ((m_BuffValue1 - m_BuffValue) * GetBuffPersent () * 0.01f), 0, (int) m_BuffValue1);
                // The explosion is centred on the owner, applies to enemies, and is kept in
                // m_InitExplosion.
                m_InitExplosion = SpawnExplosion (m_Ability.m_Player.transform.position, true, _abExp, NApplyType.Enemy);
                break;
            case NBuffType.StoneSkin:
                // StoneSkin restores the animation speed and shader only when active and in phase
                // 2; StoneMaker below does the same unconditionally.
                if (m_BuffActivate == true && m_BuffPhase == 2) {
                    m_Ability.m_Player.m_Ai.SetAniSacle (1.0f);
                    m_Ability.m_Player.SkipRecoverShader = false;
                    m_Ability.m_Player.RecoverShader ();
                }
                break;
            case NBuffType.StoneMaker:
                m_Ability.m_Player.m_Ai.SetAniSacle (1.0f);
                m_Ability.m_Player.SkipRecoverShader = false;
                m_Ability.m_Player.RecoverShader ();
                break;
            case NBuffType.GazeOfFear:
                if (m_BuffActivate == true) {
                    m_Ability.m_Player.m_Ai.SetAniSacle (1.0f);
                    m_Ability.m_Player.SkipRecoverShader = false;
                    m_Ability.m_Player.RecoverShader ();
                }
                break;
            // Only the animation speed is restored here; the shader is left untouched, unlike the
            // stone and fear buffs above.
            case NBuffType.IS_NorthGlacier:
                if (m_BuffActivate == true) {
                    m_Ability.m_Player.m_Ai.SetAniSacle (1.0f);
                }
                break;
            case NBuffType.IceJail:
                m_Ability.m_Player.m_Ai.SetAniSacle (1.0f);
                break;
            case NBuffType.KissOfSnake:
            case NBuffType.Stun:
            case NBuffType.Sleep:
                // Ends the stun animation unconditionally for these three types; StarNest and
                // HuntingTrap below do so only when activated.
                m_Ability.m_Player.m_Ai.AniState_Stun (false);
                break;
            case NBuffType.StarNest:
            case NBuffType.HuntingTrap:
                if (m_BuffActivate == true) {
                    m_Ability.m_Player.m_Ai.AniState_Stun (false);
                }
                break;
            case NBuffType.LightSword:
                // With a recorded target, the AI's target list is replaced by that single player
                // and skill animation 1 is started on it. The model is also made visible again.
                if (m_TargetPlayer != null) {
                    m_Ability.m_Player.m_Ai.m_TargetList.Clear ();
                    m_Ability.m_Player.m_Ai.m_TargetList.Add (m_TargetPlayer);
                    m_Ability.m_Player.m_Ai.AniState_Skill (1);
                    m_Ability.m_Player.SetRenderModel (true);
                }
                break;
            case NBuffType.AirBlade:
                break;
            case NBuffType.Polymorph:
                // The phase moves from 2 to 3 before the work is done, so a later BuffEnd call
                // fails this check and the model restore runs at most once per phase 2.
                if (m_BuffPhase == 2) {
                    m_BuffPhase = 3;
                    if (m_Ability.m_Player.m_Ai.AiState == NAiState.AiState_Move) {
                        m_Ability.m_Player.m_Ai.SetAiState_None ();
                    }
                    if (m_Coroutine != null) {
                        m_Ability.m_Player.StopCoroutine (m_Coroutine);
                    }
                    // Removes the transformed model added for the card index held in m_BuffValue,
                    // shows the original model, and reinitialises the AI.
                    m_Ability.m_Player.RemoveModelByCardIdx ((int) m_BuffValue);
                    m_Ability.m_Player.SetRenderModel (true);
                    m_Ability.m_Player.m_Ai.InitAi ();
                }
                break;
            case NBuffType.ArmorOfGod:
            case NBuffType.SaberTiger:
                // Undoes a card transformation. ClearSkill must run while CardData still holds the
                // transformed card, before CardData is replaced with the card found for
                // m_BuffValue1. The ability is then rebuilt from that card.
                if (m_BuffPhase == 2) {
                    m_BuffPhase = 3;
                    if (m_Coroutine != null) {
                        m_Ability.m_Player.StopCoroutine (m_Coroutine);
                    }
                    m_Ability.m_Player.RemoveModelByCardIdx (Mathf.RoundToInt (m_BuffValue));
                    m_Ability.m_Player.m_SkillInven.ClearSkill (m_Ability.m_Player.CardInst.CardData);
                    m_Ability.m_Player.CardInst.CardData = NDataManager.sm_Instance.FindCardData (Mathf.RoundToInt (m_BuffValue1));
                    m_Ability.m_Player.BuildPlayerAbility ();
                    m_Ability.m_Player.SetRenderModel (true);
                    m_Ability.m_Player.m_Ai.InitAi ();

                    // The deck info panel is refreshed only when the game root GUI exists and has
                    // a panel for this player.
                    if (NSceneGameRootGui.sm_Instance != null)
                    {
                        NDeckInfoGui _dig = NSceneGameRootGui.sm_Instance.FindDeckInfoGui(m_Ability.m_Player);
                        if (_dig != null)
                        {
                            _dig.InitDeckInfoGui(m_Ability.m_Player);
                        }
                    }
                }
                break;
            case NBuffType.Projection:
                m_Ability.m_Player.SkipRecoverShader = false;
                m_Ability.m_Player.RecoverShader ();
                break;
            case NBuffType.HideCritical:
                m_Ability.m_Player.m_Ai.LockBaseAttack = false;
                m_Ability.m_Player.SkipRecoverShader = false;
                m_Ability.m_Player.RecoverShader ();

                // 와일드 스턴으로 원래 자세로 복구
                if (BySkillData.m_MecanimList != null && BySkillData.m_MecanimList.Length > 1) {
                    m_Ability.m_Player.m_Ai.AniState_Skill (BySkillData.m_MecanimList[1]);
                }

                break;
            case NBuffType.KickMarker:
                break;
            case NBuffType.SkullFear:
                // Leaves the move state so the player stops movement that was started under fear.
                if (m_Ability.m_Player.m_Ai.AiState == NAiState.AiState_Move) {
                    m_Ability.m_Player.m_Ai.SetAiState_None ();
                }
                break;
            case NBuffType.Revive:
                // Turns on the effect's auto-destruct so it can remove itself. The reference is
                // cleared only when that component was found.
                if (m_InitEffect != null) {
                    NcAutoDestruct _des = m_InitEffect.GetComponent<NcAutoDestruct> ();
                    if (_des != null) {
                        _des.enabled = true;
                        m_InitEffect = null;
                    }
                }
                break;
        }

        // Base cleanup runs after the type-specific handling for every buff type, including those
        // with no case here.
        base.BuffEnd ();
        m_BuffLine = null;
    }

    // 반응 버프
    public static void OnReActBuff (NPlayer attPlayer, NPlayer onHitPlayer, NSkillInstance skillInst, float buffParam, Vector3 pos) {
        // Returns silently when the attacker, the hit player or the skill instance is null.
        if (attPlayer == null || onHitPlayer == null || skillInst == null)
            return;

        // 반응버프의 경우 버프값이 스킬인스턴스내에 없음. 
        if (skillInst.m_SkillData.m_SelfBuffData != null &&
            skillInst.m_SkillData.m_TargetingType == NTargetingType.None) {
            // Selection order: a self buff on an untargeted skill wins. Otherwise the target buff
            // is used, then a self buff on a targeted skill, and with neither the None type falls
            // through to plain damage in DoOnReActBuff.
            DoOnReActBuff (skillInst.m_SkillData.m_SelfBuffData.m_BuffTypeData.m_BuffType, attPlayer, onHitPlayer, skillInst, buffParam, pos);
        }
        else if (skillInst.m_SkillData.m_TarBuffData != null) {
            DoOnReActBuff (skillInst.m_SkillData.m_TarBuffData.m_BuffTypeData.m_BuffType, attPlayer, onHitPlayer, skillInst, buffParam, pos);
        }
        else if (skillInst.m_SkillData.m_SelfBuffData != null) {
            DoOnReActBuff (skillInst.m_SkillData.m_SelfBuffData.m_BuffTypeData.m_BuffType, attPlayer, onHitPlayer, skillInst, buffParam, pos);
        }
        else {
            DoOnReActBuff (NBuffType.None, attPlayer, onHitPlayer, skillInst, buffParam, pos);
        }
    }

    /// <summary>
    /// buffParam is floored wherever it is used, either as a recovery amount or as the base value
    /// handed to GetTotalSkillDamage.
    /// </summary>
    public static void DoOnReActBuff (NBuffType buffType, NPlayer attPlayer, NPlayer onHitPlayer, NSkillInstance skillInst, float buffParam, Vector3 pos) {
        switch (buffType) {
            case NBuffType.StarBlessing:
            case NBuffType.NewBlood:
            case NBuffType.InstantHeal:
            case NBuffType.SoulSteal:
            case NBuffType.BloodDrain:
            case NBuffType.BloodLineSuck:
            case NBuffType.IA_Rescue:
                // Heals the hit player by the floored parameter (120.7 heals 120), credited to the
                // attacker. If recovery is blocked, only the localized "not recover" text is
                // shown.
                if (onHitPlayer != null) {
                    if (onHitPlayer.m_Ability.GetRecoverEnableState () == true) {
                        onHitPlayer.TakeDamage (NVitalDealType.Recover, -Mathf.FloorToInt (buffParam), 0, attPlayer, skillInst);
                    }
                    else {
                        NBuffInstance.OnApplyBuff (NUtil.Localize ("Bf_NotRecover"), onHitPlayer.gameObject, null, Mathf.FloorToInt (buffParam));
                    }
                }
                break;
            case NBuffType.FireRing:
            case NBuffType.Referee:
                // The skill's target buff is added only if the hit player accepts it as a debuff.
                // Damage is computed and dealt afterwards either way.
                if (attPlayer != null && onHitPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_TarBuffData != null) {
                    if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_TarBuffData) == true) {
                        onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_TarBuffData, skillInst);
                    }

                    int _damage = 0;
                    int _add = 0;
                    NVitalDealType _damageType = NVitalDealType.None;
                    if (attPlayer) {
                        attPlayer.GetTotalSkillDamage (skillInst, onHitPlayer, out _damage, out _add, out _damageType, Mathf.FloorToInt (buffParam));
                    }
                    if ((_damage + _add) > 0) {
                        onHitPlayer.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), attPlayer, skillInst);
                    }
                }
                break;
            case NBuffType.HeavySnow:
            case NBuffType.HuntingTrap:
            case NBuffType.MagneticArrest:
            case NBuffType.Surge:
            case NBuffType.StarNest:
            case NBuffType.EnergyArrest:
            case NBuffType.JordanRiver:
                // Same as above but with the skill's self buff, placed at pos and with the extra
                // true flag passed to AddBuffInstance.
                if (attPlayer != null && onHitPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SelfBuffData != null) {
                    if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_SelfBuffData) == true) {
                        onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_SelfBuffData, skillInst, null, pos, true);
                    }

                    int _damage = 0;
                    int _add = 0;
                    NVitalDealType _damageType = NVitalDealType.None;
                    if (attPlayer) {
                        attPlayer.GetTotalSkillDamage (skillInst, onHitPlayer, out _damage, out _add, out _damageType, Mathf.FloorToInt (buffParam));
                    }
                    if ((_damage + _add) > 0) {
                        onHitPlayer.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), attPlayer, skillInst);
                    }
                }
                break;
            case NBuffType.SpiderWeb:
            case NBuffType.Assault:
            case NBuffType.SandFog:
            case NBuffType.Giant:
                // These types only apply the self buff and deal no damage. The attacker is not
                // required to be non-null here.
                if (onHitPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SelfBuffData != null) {
                    if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_SelfBuffData) == true) {
                        onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_SelfBuffData, skillInst, null, pos, true);
                    }
                }
                break;
            case NBuffType.CallOfIce:
                if (attPlayer != null && onHitPlayer != null && skillInst != null) {
                    // Damage applies only across teams, while the self buff below is offered to
                    // any hit player whatever its team.
                    if (attPlayer.GetTeamFlag () != onHitPlayer.GetTeamFlag ()) {
                        int _damage = 0;
                        int _add = 0;
                        NVitalDealType _damageType = NVitalDealType.None;
                        attPlayer.GetTotalSkillDamage (skillInst, onHitPlayer, out _damage, out _add, out _damageType, Mathf.FloorToInt (buffParam));
                        if ((_damage + _add) > 0) {
                            onHitPlayer.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), attPlayer, skillInst);
                        }
                    }
                    if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_SelfBuffData) == true) {
                        onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_SelfBuffData, skillInst, null, pos, true);
                    }
                }
                break;
            case NBuffType.Pollen:
                if (attPlayer != null && onHitPlayer != null && skillInst != null) {
                    int _damage = 0;
                    int _add = 0;
                    NVitalDealType _damageType = NVitalDealType.None;
                    attPlayer.GetTotalSkillDamage (skillInst, onHitPlayer, out _damage, out _add, out _damageType, Mathf.FloorToInt (buffParam));
                    // Unlike CallOfIce, the self buff is offered only when the hit actually did
                    // positive damage.
                    if ((_damage + _add) > 0) {
                        onHitPlayer.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), attPlayer, skillInst);

                        if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_SelfBuffData) == true) {
                            onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_SelfBuffData, skillInst, null, pos, true);
                        }
                    }
                }
                break;
            case NBuffType.DarkPlague:
                if (onHitPlayer != null && skillInst != null) {
                    // If the hit player has no instance of the target buff yet, one is added at
                    // its position. The debuff-enabled path below may then add another with the
                    // true flag.
                    if (onHitPlayer.m_Ability.FindBuffInst (skillInst.m_SkillData.m_TarBuffData) == null) {
                        NBuffInstance _tarInst = onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_TarBuffData, skillInst, null, onHitPlayer.transform.position);
                        // With no attacker to derive a value from, the new instance's BuffValue is
                        // set directly from buffParam.
                        if (_tarInst != null && attPlayer == null) {
                            _tarInst.BuffValue = buffParam;
                        }
                    }
                    if (onHitPlayer.m_Ability.GetDeBuffEnableState (skillInst.m_SkillData.m_TarBuffData) == true) {
                        NBuffInstance _debuffInst = onHitPlayer.m_Ability.AddBuffInstance (attPlayer, onHitPlayer, skillInst.m_SkillData.m_TarBuffData, skillInst, null, onHitPlayer.transform.position, true);
                        if (_debuffInst != null && attPlayer == null) {
                            _debuffInst.BuffValue = buffParam;
                        }
                    }
                }
                break;
            case NBuffType.DarkHeal:
                // Heals only when the hit player has no DarkHeal buff instance of its own, so an
                // active DarkHeal blocks this reaction heal.
                if (onHitPlayer != null && onHitPlayer.m_Ability.FindBuffInst (buffType) == null) {
                    if (onHitPlayer.m_Ability.GetRecoverEnableState () == true) {
                        onHitPlayer.TakeDamage (NVitalDealType.Recover, -Mathf.FloorToInt (buffParam), 0, attPlayer, skillInst);
                    }
                    else {
                        NBuffInstance.OnApplyBuff (NUtil.Localize ("Bf_NotRecover"), onHitPlayer.gameObject, null, Mathf.FloorToInt (buffParam));
                    }
                }
                break;
            default:
                // Any other type, including None, just deals skill damage when attacker, hit
                // player and skill are all present.
                if (attPlayer != null && onHitPlayer != null && skillInst != null) {
                    int _damage = 0;
                    int _add = 0;
                    NVitalDealType _damageType = NVitalDealType.None;
                    if (attPlayer) {
                        attPlayer.GetTotalSkillDamage (skillInst, onHitPlayer, out _damage, out _add, out _damageType, Mathf.FloorToInt (buffParam));
                    }
                    if ((_damage + _add) > 0) {
                        onHitPlayer.TakeDamage (_damageType, 0, Mathf.FloorToInt (_damage + _add), attPlayer, skillInst);
                    }
                }
                break;
        }
    }
}

/*
 * Handles hit-damage, death and kill notifications for a buff instance by switching on the buff
 * type in m_BuffData and running that type's case. The cases share instance state: m_BuffValue
 * serves as a counter, a damage pool or a running total; m_BuffActivate gates some cases;
 * m_ForceDelete marks the buff for removal. Effects go out through TakeDamage on the holder or the
 * attacker, and through AddBuffInstance for follow-up buffs, whose id is m_BuffData.m_BuffValue
 * rounded. The static OnApplyBuff calls report each result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*-----------------------------------------------------------------------------*/
/*-----------------------------------------------------------------------------*/
public partial class NRealTurnBuffInstance : NBuffInstance
{
	//-------------------------
	//-------------------------

	//--------------------------------------------
	public	override	void	OnBuffNotify_OnHitDamage(int adDamage, int apDamage, NPlayer attPlayer, NSkillInstance skillInst)
	{
		// Without buff data or its type data there is no buff type to switch on, so the hit is
		// ignored.
		if (m_BuffData == null || m_BuffData.m_BuffTypeData == null)
		{
			return;
		}
		
		//-------------------------
		switch (m_BuffData.m_BuffTypeData.m_BuffType)
		{
		case NBuffType.IS_LostGiant				:
			// Needs positive total damage from a skill whose type is not Base; a null skillInst
			// skips the case.
			if (adDamage + apDamage > 0 && skillInst != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)
			{
				// Scales with missing life: max 1000, Hp 400 and buff percent 10 give round(600 *
				// 10 * 0.01) = 60, passed negated with the Recover deal type.
				int	filler		= Mathf.RoundToInt((m_Ability.GetTotalLifeMax() - m_Ability.Hp) * GetBuffPersent() * 0.01f);
				// When the holder's player cannot recover, the not-recover message goes to the
				// attacker's object with the amount that was withheld.
				if (m_Ability.m_Player.m_Ability.GetRecoverEnableState())
				{
					m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -filler, 0, attPlayer, m_BySkillInst, true);
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType());
				}
				else
				{
					NBuffInstance.OnApplyBuff(NUtil.Localize("Bf_NotRecover"), attPlayer.gameObject, m_BuffData, filler);
				}
			}
			break;
		case NBuffType.IA_IceArmor				:
			// Only while this buff is not activated, and only for a non-null attacker other than
			// the holder that dealt AP damage; the same buff data is then added to the attacker,
			// with the holder as caster.
			if (!m_BuffActivate && attPlayer != null && attPlayer != m_Ability.m_Player && apDamage > 0)
			{
				attPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player
													, attPlayer
													, m_BuffData
													, m_BySkillInst
													, m_ByItemInst
													, Vector3.zero
													, true);
			}
			break;
		case NBuffType.HealingFactor			:
			if (adDamage + apDamage > 0)
			{
				// Scales with damage taken rather than missing life: 300 total damage at 20
				// percent gives 60.
				int	filler		= Mathf.RoundToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
				if (m_Ability.m_Player.m_Ability.GetRecoverEnableState())
				{
					m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -filler, 0, attPlayer, m_BySkillInst, true);
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType());
				}
				else
				{
					NBuffInstance.OnApplyBuff(NUtil.Localize("Bf_NotRecover"), attPlayer.gameObject, m_BuffData, filler);
				}
			}
			break;
		case NBuffType.RuneGate				:
			// Ultimate skills never trigger RuneGate; the attacker's AI decides what counts as
			// ultimate, so the check needs both the skill and the attacker.
			bool	isUltimateSkill	= false;
			if (skillInst != null	&& attPlayer != null)
			{
				if (attPlayer.m_Ai.IsUltimateSkill(skillInst.m_SkillData) == true)
				{
					isUltimateSkill		= true;
				}
			}

			if (!isUltimateSkill	&&adDamage + apDamage > 0 && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)
			{
				Vector3		spotPos			= Vector3.zero;
				Quaternion	spotRot			= Quaternion.identity;
				NCardManager	enemylManager		= null;
				// The side to search follows the holder's team flag. A User holder uses the enemy
				// manager's spot for the current wave; any other holder uses the deck manager's
				// spot one wave earlier, so wave index 3 reads spot 2.
				if (m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
				{
					enemylManager		= NEnemyManager.sm_Instance;
					spotPos				= NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
					spotRot				= NEnemyManager.sm_Instance.GetSpotRot(NEnemyManager.sm_Instance.m_WaveIndex);
				}
				else
				{
					enemylManager		= NDeckManager.sm_Instance;
					spotPos				= NDeckManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex - 1);
					spotRot				= NDeckManager.sm_Instance.GetSpotRot(NEnemyManager.sm_Instance.m_WaveIndex - 1);
				}
				if (enemylManager != null)
				{
					List<NPlayer>	playerList		= enemylManager.GetPlayerListSort(spotPos);
					if (playerList != null)
					{
						// The break takes only the first non-null player in the list sorted around
						// the spot. The holder moves one unit along the spot rotation's forward
						// from that player, snapped to the nav ground.
						for (int i = 0 ; i < playerList.Count ; ++i)
						{
							NPlayer	player	= playerList[i];
							if (player == null)
							{
								continue;
							}
							Vector3		tarVector	= player.transform.position + (spotRot * Vector3.forward);
							m_Ability.m_Player.SetPosition(m_Ability.m_Player.AttachNavGround(tarVector));
							SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.gameObject, false);
							NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType());
							break;
						}
					}
				}
			}
			break;
		case NBuffType.StoneSkin				:
			// Like IceArmor, but any damage counts, the attacker must accept this debuff, and no
			// item instance is passed on.
			if (!m_BuffActivate							&& adDamage + apDamage > 0	&& attPlayer != null && attPlayer.m_Ability.GetDeBuffEnableState(m_BuffData))
			{
				attPlayer.m_Ability.AddBuffInstance(m_Ability.m_Player
													, attPlayer
													, m_BuffData
													, m_BySkillInst
													, null
													, Vector3.zero
													, true);
			}
			break;
		case NBuffType.Dazzlement				:
			// Only AD damage counts, floored: 150 AD at 30 percent gives 45.
			if (adDamage > 0										&& attPlayer != null				)
			{
				int	finalDamage		= Mathf.FloorToInt(adDamage * GetBuffPersent() * 0.01f);
				// The holder takes the amount, credited to the caster, only if it accepts the
				// debuff. The attacker's recovery below runs either way.
				if (m_Ability.GetDeBuffEnableState(m_BuffData))
				{
					m_Ability.m_Player.TakeDamage(GetDealType(), 0, finalDamage, m_CastPlayer, m_BySkillInst, false);
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, finalDamage, NVitalDealType.DeBuff);
				}
				if (attPlayer.m_Ability.GetRecoverEnableState())
				{
					attPlayer.TakeDamage(NVitalDealType.Recover, -finalDamage, 0, m_Ability.m_Player, m_BySkillInst, true);
				}
				else
				{
					NBuffInstance.OnApplyBuff(NUtil.Localize("Bf_NotRecover"), attPlayer.gameObject, m_BuffData, finalDamage);
				}
			}
			break;
		case NBuffType.IceMark					:
			// Consumed by a Water-damage hit from any skill except the one that applied it.
			// Removal is set before the lookup, so the buff still goes away if the follow-up buff
			// is missing or rejected.
			if (adDamage + apDamage > 0 && skillInst != null && skillInst != m_BySkillInst	&& skillInst.m_SkillData.m_DamageType == NDamageType.Water		)
			{
				m_ForceDelete		= true;
				NBuffData		iceShock		= NDataManager.sm_Instance.FindBuffData(Mathf.RoundToInt(m_BuffData.m_BuffValue));
				if (iceShock != null && m_Ability.GetDeBuffEnableState(iceShock))
				{
					m_Ability.AddBuffInstance(m_CastPlayer
												, m_Ability.m_Player
												, iceShock
												, m_BySkillInst
												, m_ByItemInst
												, m_Ability.transform.position
												, false);
				}
			}
			break;
		case NBuffType.Sleep					:
		case NBuffType.KissOfSnake				:
			// m_BuffValue is a damage pool: a pool of 500 hit for 200 AD and 350 AP drops to -50,
			// and the buff is removed.
			if (adDamage + apDamage > 0)
			{
				bool	buffIsDeBuff		= false;
				// Hits from skills that carry Sleep or KissOfSnake as target or self buff do not
				// drain the pool.
				if (skillInst != null && skillInst.m_SkillData != null)
				{
					if (skillInst.m_SkillData.m_TarBuffData != null)
					{
						if (skillInst.m_SkillData.m_TarBuffData.GetBuffType() == NBuffType.KissOfSnake || skillInst.m_SkillData.m_TarBuffData.GetBuffType() == NBuffType.Sleep)
						{
							buffIsDeBuff		= true;
						}
					}
					if (skillInst.m_SkillData.m_SelfBuffData != null)
					{
						if (skillInst.m_SkillData.m_SelfBuffData.GetBuffType() == NBuffType.KissOfSnake || skillInst.m_SkillData.m_SelfBuffData.GetBuffType() == NBuffType.Sleep)
						{
							buffIsDeBuff		= true;
						}
					}
				}
				if (!buffIsDeBuff)
				{
					m_BuffValue		-= (adDamage + apDamage);
					if (m_BuffValue <= 0)
					{
						m_ForceDelete		= true;
					}
				}
			}
			break;
		case NBuffType.Devil_Shock				:
			// Counts activated Base-skill hits that include AD damage. When the rounded count
			// reaches the overlap count, the follow-up buff is tried, the count resets and the
			// buff is removed; otherwise the current count is shown.
			if (adDamage + apDamage > 0 && m_BuffActivate && skillInst != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base		&& adDamage > 0)
			{
				m_BuffValue					+= 1;
				if (Mathf.Round(m_BuffValue) >= GetBuffOverlapCount())
				{
					NBuffData		moldenShock		= NDataManager.sm_Instance.FindBuffData(Mathf.RoundToInt(m_BuffData.m_BuffValue));
					if (moldenShock != null && m_Ability.GetDeBuffEnableState(moldenShock))
					{
						m_Ability.AddBuffInstance(m_CastPlayer
													, m_Ability.m_Player
													, moldenShock
													, m_BySkillInst
													, m_ByItemInst
													, m_Ability.transform.position
													, false);
					}
					m_BuffValue					= 0;
					m_ForceDelete				= true;
				}
				else
				{
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, Mathf.FloorToInt(m_BuffValue), NVitalDealType.DeBuff, "Devil_Ability");
				}
			}
			break;
		case NBuffType.SteelShock				:
			// Same counting as Devil_Shock, but with no activation requirement and a fixed
			// threshold, so the fifth qualifying hit triggers.
			if (adDamage + apDamage > 0 && skillInst != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base		&& adDamage > 0)
			{
				m_BuffValue					+= 1;
				if (m_BuffValue >= 5f)
				{
					NBuffData		knightShock		= NDataManager.sm_Instance.FindBuffData(Mathf.RoundToInt(m_BuffData.m_BuffValue));
					if (knightShock != null && m_Ability.GetDeBuffEnableState(knightShock))
					{
						m_Ability.AddBuffInstance(m_CastPlayer
													, m_Ability.m_Player
													, knightShock
													, m_BySkillInst
													, m_ByItemInst
													, m_Ability.transform.position
													, false);
					}
					m_BuffValue					= 0;
					m_ForceDelete				= true;
				}
				else
				{
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, Mathf.FloorToInt(m_BuffValue), NVitalDealType.DeBuff);
				}
			}
			break;
		case NBuffType.CircleOfSoul				:
			// Only accumulates the total damage taken into m_BuffValue; this case applies no
			// effect.
			if (adDamage + apDamage > 0)
			{
				m_BuffValue					+= adDamage + apDamage;
			}
			break;
		case NBuffType.WhipOfPain				:
			if (adDamage + apDamage > 0 && m_BuffLine != null && m_BuffLine.m_AttachPlayerList != null)
			{
				int finalDamage		= 0;
				NVitalDealType	vitalDealType		= NVitalDealType.None;
				// The shared amount is floored: 400 damage at 25 percent gives 100 for each linked
				// player.
				int	allDamage						= Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
				List<NPlayer>	playerList			= new List<NPlayer>();
				// Works on a copy of the attach list; index 0 is skipped by starting the loop at
				// 1.
				playerList.AddRange(m_BuffLine.m_AttachPlayerList);
				for (int i = 1  ;  i < playerList.Count ; ++i)
				{
					NPlayer	targetPlayer				= playerList[i];
					if (targetPlayer == null)
					{
						continue;
					}
					// The out values overwrite finalDamage, allDamage and vitalDealType, so each
					// later target starts from the previous target's adjusted amounts, not from
					// the original share.
					targetPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, finalDamage, allDamage, vitalDealType, out finalDamage, out allDamage, out vitalDealType);
					if (finalDamage + allDamage > 0)
					{
						targetPlayer.TakeDamage(GetDealType(), 0, finalDamage + allDamage, m_CastPlayer, m_BySkillInst);
						NBuffInstance.OnApplyBuff(this, targetPlayer.gameObject, m_BuffData, finalDamage + allDamage, GetDealType());
					}
				}
			}
			break;
		case NBuffType.CounterAttack				:
			if (attPlayer != null && attPlayer != m_Ability.m_Player		&& adDamage + apDamage > 0)
			{
				// Rolls 0 to 100 and procs when the roll is at most m_BuffCondition; a condition
				// of 0 or less never procs.
				float apprear			= UnityEngine.Random.Range(0f, 100f);
				float proc				= m_BuffData.m_BuffCondition;
				if (proc > 0 && apprear <= proc)
				{
					float	ratio		= m_Ability.GetTotalBuffValue(m_BuffData, m_BySkillInst, m_ByItemInst, null);
					// Only AD damage feeds the bonus, truncated by the cast: 250 AD at ratio 40
					// gives 100.
					int		bonus		= (int)(adDamage * (ratio / 100f));
					int		finalDamega = 0, finalHeal = 0;
					NVitalDealType	vitalDealType;
					if (attPlayer != null)
					{
						attPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, 0, bonus, NVitalDealType.Buff, out finalDamega, out finalHeal, out vitalDealType);
					}
					// The source skill's damage type picks the amount slot: Ad fills the second
					// amount argument, Ap and every other type the first. The attacker is also
					// passed as the source.
					NDamageType damageType		= BySkillData.m_DamageType;
					switch (damageType)
					{
					case NDamageType.Ad	:
						if (finalDamega + finalHeal > 0)
						{
							attPlayer.TakeDamage(GetDealType(), 0, finalHeal, attPlayer, m_BySkillInst);
						}
						break;
					case NDamageType.Ap	:
					default:
						if (finalDamega + finalHeal > 0)
						{
							attPlayer.TakeDamage(GetDealType(), finalHeal, 0, attPlayer, m_BySkillInst);
						}
						break;
					}
					// Reported on the holder whenever the roll succeeds, even if the adjusted
					// total was zero and nothing was dealt.
					NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, finalDamega + finalHeal, GetDealType());
				}
			}
			break;
		case NBuffType.Response			:
			// Same flow as CounterAttack without the chance roll.
			if (attPlayer != null	&& attPlayer != m_Ability.m_Player						&& adDamage + apDamage > 0)
			{
				float	ratio		= m_Ability.GetTotalBuffValue(m_BuffData, m_BySkillInst, m_ByItemInst, null);
				int		bonus		= (int)(adDamage * (ratio / 100f));
				int		finalDamega = 0, finalHeal = 0;
				NVitalDealType	vitalDealType;
				if (attPlayer != null)
				{
					attPlayer.m_Ability.OnBuffNotify_TryOnHitDamage(m_CastPlayer, m_BySkillInst, 0, bonus, NVitalDealType.Buff, out finalDamega, out finalHeal, out vitalDealType);
				}
				NDamageType damageType		= BySkillData.m_DamageType;
				switch (damageType)
				{
				case NDamageType.Ad	:
					if (finalDamega + finalHeal > 0)
					{
						attPlayer.TakeDamage(GetDealType(), 0, bonus, attPlayer, m_BySkillInst);
					}
					break;
				case NDamageType.Ap	:
				default:
					if (finalDamega + finalHeal > 0)
					{
						attPlayer.TakeDamage(GetDealType(), bonus, 0, attPlayer, m_BySkillInst);
					}
					break;
				}
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, finalDamega + finalHeal, GetDealType());
			}
			break;
		case NBuffType.Dueler			:
			if (attPlayer != null && attPlayer != m_Ability.m_Player && adDamage + apDamage > 0		)
			{
				float	ratio						= m_Ability.GetTotalBuffValue(m_BuffData, m_BySkillInst, m_ByItemInst, null);
				// Uses total damage, truncated: 500 damage at ratio 15 gives 75 back to the holder
				// as recovery.
				int		bonus						= (int)((adDamage + apDamage) * (ratio * 0.01f));
				if (m_Ability.GetRecoverEnableState())
				{
					m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -bonus, 0, attPlayer, m_BySkillInst, true);
				}
				else
				{
					NBuffInstance.OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, bonus);
				}
			}
			break;
		case NBuffType.DamageReflect			:
			if (attPlayer != null	&& attPlayer != m_Ability.m_Player						&& adDamage + apDamage > 0)
			{
				// The floored share of total damage is passed through the attacker's
				// GetTotalSkillDamage with the holder's ItemSkillAp. The returned split is dealt
				// with no source player.
				int		bonus						= Mathf.FloorToInt((adDamage + apDamage) * (GetBuffPersent() * 0.01f));
				if (bonus > 0)
				{
					int adDmg, apDmg;
					NVitalDealType	vitalDealType;
					attPlayer.GetTotalSkillDamage(m_Ability.ItemSkillAp, m_Ability.m_Player, out adDmg, out apDmg, out vitalDealType, bonus);
					if (adDmg + apDmg > 0)
					{
						attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, null, m_BySkillInst);
						NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonus, GetDealType());
					}
				}
			}
			break;
		case NBuffType.ItemAdReflect			:
			if (attPlayer != null	&& attPlayer != m_Ability.m_Player	&& adDamage > 0	)
			{
				// Reflects only the AD share. ItemApReflect below reflects only the AP share, and
				// both credit ItemSkillAp as the skill.
				int		bonus						= Mathf.FloorToInt(adDamage * (GetBuffPersent() * 0.01f));
				if (bonus > 0)
				{
					int adDmg, apDmg;
					NVitalDealType	vitalDealType;
					attPlayer.GetTotalSkillDamage(m_Ability.ItemSkillAp, m_Ability.m_Player, out adDmg, out apDmg, out vitalDealType, bonus);
					if (adDmg + apDmg > 0)
					{
						attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, null, m_Ability.ItemSkillAp);
						NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonus, GetDealType());
					}
				}
			}
			break;
		case NBuffType.ItemApReflect			:
			if (attPlayer != null	&& attPlayer != m_Ability.m_Player	&& apDamage > 0	)
			{
				int		bonus						= Mathf.FloorToInt(apDamage * (GetBuffPersent() * 0.01f));
				if (bonus > 0)
				{
					int adDmg, apDmg;
					NVitalDealType	vitalDealType;
					attPlayer.GetTotalSkillDamage(m_Ability.ItemSkillAp, m_Ability.m_Player, out adDmg, out apDmg, out vitalDealType, bonus);
					if (adDmg + apDmg > 0)
					{
						attPlayer.TakeDamage(GetDealType(), adDmg, apDmg, null, m_Ability.ItemSkillAp);
						NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonus, GetDealType());
					}
				}
			}
			break;
		case NBuffType.MapleStom			:
			// Any damage passes this gate, but the amount comes only from AP damage, so a pure AD
			// hit yields a bonus of 0 and does nothing.
			if (attPlayer != null && attPlayer != m_Ability.m_Player  && adDamage + apDamage > 0)
			{
				int		bonus					= Mathf.FloorToInt(apDamage * (GetBuffPersent() * 0.01f));
				if (bonus > 0)
				{
					if (m_Ability.GetRecoverEnableState())
					{
						m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -bonus, 0, attPlayer, m_BySkillInst, true);
						NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonus, NVitalDealType.Recover);
					}
					else
					{
						NBuffInstance.OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, bonus);
					}
				}
			}
			break;
		case NBuffType.ElectricShock		:
			if (adDamage + apDamage > 0)
			{
				int		filler		= Mathf.FloorToInt((adDamage + apDamage) * GetBuffPersent() * 0.01f);
				// The clamp keeps mana within zero and its current value: mana 50 with a drain of
				// 80 ends at 0.
				m_Ability.Mana			= Mathf.Clamp(m_Ability.Mana - filler, 0, m_Ability.Mana);
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, filler, GetDealType());
			}
			break;
		case NBuffType.DarkPlague			:
			// Removed only by a Base-skill hit whose apDamage is negative; positive damage leaves
			// it in place.
			if (apDamage < 0 && skillInst != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base	)
			{
				m_ForceDelete					= true;
			}
			break;
		default:
			break;
		}
	}
	//-------------------------
	public	override	void	OnBuffNotify_Death(NPlayer attPlayer, NSkillInstance skillInst)
	{
		//-------------------------
		switch (m_BuffData.m_BuffTypeData.m_BuffType)
		{
		// Revives the holder only when the buff came from a skill, restoring the buff percent of
		// max life and mana, then consumes the buff.
		case NBuffType.Samsara					:
			if (m_BySkillInst != null	)
			{
				m_Ability.m_Player.SetPlayerState(NPlayerState.Enable);
				m_Ability.m_Player.SetRenderModel(true);
				m_Ability.m_Player.SkipRecoverShader		= false;
				m_Ability.m_Player.RecoverShader();
				m_Ability.m_Player.m_Ai.AniState_Death(false);
				// Example: max life 2000 at 30 percent gives Hp 600.
				m_Ability.Hp					= Mathf.RoundToInt(m_Ability.GetTotalLifeMax() * GetBuffPersent() * 0.01f);
				m_Ability.Mana					= Mathf.RoundToInt(m_Ability.GetTotalManaMax() * GetBuffPersent() * 0.01f);
				SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, null, false);
				m_ForceDelete					= true;
			}
			break;
		case NBuffType.Devil_BloodWell		:
			// Needs skill permission and a positive stored value. Hp becomes the stored value
			// floored and mana is refilled.
			if (m_BySkillInst != null && m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData, false) == NSkillPermission.SkillPermission_Success && m_BuffValue > 0 )
			{
				m_Ability.m_Player.SetPlayerState(NPlayerState.Enable);
				m_Ability.m_Player.SetRenderModel(true);
				m_Ability.m_Player.SkipRecoverShader		= false;
				m_Ability.m_Player.RecoverShader();
				m_Ability.m_Player.m_Ai.AniState_Death(false);
				m_Ability.Hp					= Mathf.FloorToInt(m_BuffValue);
				m_Ability.Mana					= m_Ability.GetTotalManaMax();
				SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, null, false);
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");
				// The skill is recorded as used through OnSkill. The follow-up buff, looked up by
				// id from m_BuffData.m_BuffValue, is added with no caster.
				m_Ability.m_Player.m_SkillInven.OnSkill(m_BySkillInst.m_SkillData);
				NBuffData	smokeBuffData		= NDataManager.sm_Instance.FindBuffData(Mathf.RoundToInt(m_BuffData.m_BuffValue));
				if (smokeBuffData != null)
				{
					m_Ability.AddBuffInstance(m_Ability.m_Player
											, null
											, smokeBuffData
											, m_BySkillInst
											, m_ByItemInst
											, Vector3.zero
											, false);
				}
			}
			break;
		}
	}
	//-------------------------
	public	override	void	OnBuffNotify_Kill(NPlayer tarPlayer, NSkillInstance skillInst)
	{
		//-------------------------
		switch (m_BuffData.m_BuffTypeData.m_BuffType)
		{
		case NBuffType.IH_CollectKill		:
			// Counts kills of anyone other than the holder. Flooring value + 1.01 adds one step: 3
			// becomes 4, and 2.999 also becomes 4.
			if (tarPlayer != m_Ability.m_Player)
			{
				m_BuffValue						= Mathf.Floor(m_BuffValue + 1.01f);
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, Mathf.RoundToInt(m_BuffValue), GetDealType());
			}
			break;
		case NBuffType.Devil_Zombie			:
			// Needs a non-null target that accepts the debuff, this buff not activated, a source
			// skill, and permission for that skill.
			if (tarPlayer != null	&& tarPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) && m_BuffActivate == false	&& m_BySkillInst != null && m_Ability.m_Player.m_Ai.SkillPermission(m_BySkillInst.m_SkillData, false) == NSkillPermission.SkillPermission_Success)
			{
				NPlayerStateInfo		statInfo		= null;
				// The target's state info leaves its current manager's list and its gauge is
				// destroyed. Then it joins the opposite manager with a new gauge; if that manager
				// is absent, the info stays out of both lists.
				if (tarPlayer.GetTeamFlag() == NTeamFlag.User)
				{
					if (NDeckManager.sm_Instance != null)
					{
						statInfo		= NDeckManager.sm_Instance.FindPlayerStateInfoByPlayer(tarPlayer);
						NDeckManager.sm_Instance.m_PlayerList.Remove(statInfo);
					}
				}
				else
				{
					if (NEnemyManager.sm_Instance != null)
					{
						statInfo		= NEnemyManager.sm_Instance.FindPlayerStateInfoByPlayer(tarPlayer);
						NEnemyManager.sm_Instance.m_PlayerList.Remove(statInfo);
					}
				}
				if (statInfo != null	&& statInfo.m_VitalGauge != null)
				{
					GameObject.Destroy(statInfo.m_VitalGauge.gameObject);
					statInfo.m_VitalGauge		= null;
				}
				if (statInfo != null)
				{
					if (tarPlayer.GetTeamFlag() == NTeamFlag.User)
					{
						if (NEnemyManager.sm_Instance != null)
						{
							tarPlayer.SetTeamFlag(NTeamFlag.Enemy);
							NEnemyManager.sm_Instance.m_PlayerList.Add(statInfo);
							NEnemyManager.sm_Instance.CreateDeckGauge(true, statInfo);
						}
					}
					else
					{
						if (NDeckManager.sm_Instance != null)
						{
							tarPlayer.SetTeamFlag(NTeamFlag.User);
							NDeckManager.sm_Instance.m_PlayerList.Add(statInfo);
							NDeckManager.sm_Instance.CreateDeckGauge(true, statInfo);
						}
					}
				}
				// The converted target is revived with full life and mana. Its lifetime comes from
				// this buff's time, and it receives this buff again with itself as target.
				tarPlayer.m_DestroyOnDeath	= true;
				tarPlayer.SetPlayerState(NPlayerState.Enable);
				tarPlayer.SetRenderModel(true);
				tarPlayer.SkipRecoverShader		= false;
				tarPlayer.RecoverShader();
				tarPlayer.m_Ai.AniState_Death(false);
				tarPlayer.m_Ability.Hp					= tarPlayer.m_Ability.GetTotalLifeMax();
				tarPlayer.m_Ability.Mana					= tarPlayer.m_Ability.GetTotalManaMax();
				tarPlayer.SetLifeTime(GetBuffTime());
				tarPlayer.SetGrayShader();
				tarPlayer.m_Ability.AddBuffInstance(m_CastPlayer
													, tarPlayer
													, m_BuffData
													, m_BySkillInst
													, m_ByItemInst
													, tarPlayer.transform.position
													, true);
				// Records the skill as used and clears the holder's AI target list.
				m_Ability.m_Player.m_SkillInven.OnSkill(m_BySkillInst.m_SkillData);
				if (m_Ability.m_Player.m_Ai.m_TargetList != null)
				{
					m_Ability.m_Player.m_Ai.m_TargetList.Clear();
				}
				SpawnBuffEffect(m_BuffData.m_BuffTypeData.m_ActBuffPath, tarPlayer.gameObject, false);
				// Shows the current m_BuffValue on the converted target.
				NBuffInstance.OnApplyBuff(this, tarPlayer.gameObject, m_BuffData, Mathf.RoundToInt(m_BuffValue), GetDealType(), "Devil_Ability");
			}
			break;
		case NBuffType.Devil_Mantra			:
			if (tarPlayer != m_Ability.m_Player)
			{
				// Same kill counter as IH_CollectKill, reported with the Devil_Ability tag.
				m_BuffValue						= Mathf.Floor(m_BuffValue + 1.01f);
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, Mathf.RoundToInt(m_BuffValue), GetDealType(), "Devil_Ability");
			}
			break;
		case NBuffType.Devil_CorpseSuck		:
			if (tarPlayer != m_Ability.m_Player)
			{
				// Same kill counter again, reported with the Devil_Ability tag.
				m_BuffValue						= Mathf.Floor(m_BuffValue + 1.01f);
				NBuffInstance.OnApplyBuff(this, m_Ability.gameObject, m_BuffData, Mathf.RoundToInt(m_BuffValue), GetDealType(), "Devil_Ability");
			}
			break;
		}
	}
}













/*-----------------------------------------------------------------------------*/

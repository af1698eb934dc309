/*
 * Handles two behaviours of a turn buff: a coroutine that fires one projectile per target and can
 * damage the firing player per shot, and a damage hook that receives a hit's values and returns
 * them, possibly changed. The hook copies the incoming values to its out parameters, then switches
 * on the buff type. Some cases rescale, zero or convert that damage to critical. Others spawn
 * projectiles or explosions, restore mana or heal, or move the buff's phase, stack and deletion
 * flags. Percentages come from GetBuffPersent, scaled by 0.01.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class NRealTurnBuffInstance : NBuffInstance
{
	private IEnumerator BuffBegin_SpawnProjectileCo( NPlayer nPlayer, NSkillInstance bySkillInst, List<NPlayer> tarList, float buffParam, int damage )
	{
		// Nothing is fired without a skill whose data carries projectile data, or without a target
		// list.
		if( (bySkillInst == null || bySkillInst.m_SkillData.m_ProjectileData == null) || tarList == null )
			yield break;
		
		for(int i=0; i<tarList.Count; ++i)
		{
			// Checked on every pass, so if the caster stops being Live during a wait the rest of
			// the volley is dropped.
			if( nPlayer.m_PlayerState != NPlayerState.Live )
				yield break;
			
			NPlayer tarPlayer = tarList[i];
			if(tarPlayer == null)
				continue;
			
			// Up vector tilted by at most 0.1 on x and z, then normalized, so each shot leaves
			// mostly upward with a small random spread.
			Vector3 randUp = new Vector3( Random.Range(-0.1f, 0.1f), 1f, Random.Range(-0.1f, 0.1f));
			randUp.Normalize();
			Quaternion shotRot = Quaternion.LookRotation(randUp);
			
			NProjectile.SpawnProjectile( nPlayer, tarPlayer, nPlayer.GetHitPosition(), shotRot, Vector3.one, bySkillInst, Vector3.zero, true, buffParam );
			// Damages nPlayer itself once per spawned projectile, credited to m_CastPlayer; a
			// damage of zero or less skips it.
			if( damage > 0 )
				nPlayer.TakeDamage(BySkillData.GetVitalDealType(), 0, damage, m_CastPlayer, m_BySkillInst, true);
			
			// Waits only between shots: three targets wait twice, 0.4 seconds in all.
			if( (i + 1) < tarList.Count )
				yield return new WaitForSeconds(0.2f);
		}
		
		yield return null;
	}
	
	public override void OnBuffNotify_TryDamage( NPlayer tarPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType )
	{
		// Set first so every early return, and every buff type without a case, passes the hit
		// through unchanged.
		newAdDamage		= adDamage;
		newApDamage		= apDamage;
		newVitalDealType = vitalDealType;
		
		if(m_BuffData == null || m_BuffData.m_BuffTypeData == null)
			return;
		
		switch(m_BuffData.m_BuffTypeData.m_BuffType)
		{
		case NBuffType.IH_Sickle:
			{
				// Triggers only while the buff is inactive and the AI rates the skill critical;
				// restore is floor(maxMana*percent/100), e.g. 500 and 12 give 60.
				if(m_BuffActivate == false && skillInst != null && skillInst.m_SkillData != null && m_Ability.m_Player.m_Ai.IsCriticalSkill(skillInst.m_SkillData))
				{
					int manaRecover = Mathf.FloorToInt(m_Ability.GetTotalManaMax(null)*GetBuffPersent()*0.01f);
					if(manaRecover > 0)
					{
						m_Ability.Mana += manaRecover;
						OnApplyBuff( this, m_Ability.gameObject, m_BuffData,  manaRecover, GetDealType(), string.Empty);
					}
				}
			}
			break;
		case NBuffType.MoonSkyDance:
			{
				// Base skills spawn an explosion at the owner scaled from max AD plus max AP; the
				// hit's own damage is left as is.
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base && m_BuffData.m_BuffTypeData.m_ExpData != null)
				{
					int damage = Mathf.FloorToInt((m_Ability.GetTotalAdMax(null) + m_Ability.GetTotalApMax(null))*GetBuffPersent()*0.01f);
					NExplosion.SpawnExplosion( m_Ability.m_Player, null, m_Ability.m_Player.transform.position, m_Ability.m_Player.transform.rotation, Vector3.one, Vector3.up, m_BySkillInst, m_BuffData.m_BuffTypeData.m_ExpData, NApplyType.Enemy, true, damage );
				}
			}
			break;
		case NBuffType.IN_Spirit:
			{
				// Shot from the buff effect's object toward the target, for a share of this hit's
				// total damage: 80 AD plus 20 AP at 30 percent gives 30.
				if(m_BuffActivate && m_InitEffect != null && tarPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_TargetingType == NTargetingType.Projectile)
				{
					int damage = Mathf.FloorToInt((adDamage + apDamage)*GetBuffPersent()*0.01f);
					if(damage > 0)
					{
						NBuffEffect buffEffect = m_InitEffect.GetComponent<NBuffEffect>();
						if(buffEffect != null && buffEffect.m_BuffObj != null)
							NProjectile.SpawnProjectile( m_Ability.m_Player, tarPlayer, buffEffect.m_BuffObj.transform.position, m_Ability.m_Player.transform.rotation, m_Ability.m_Player.transform.localScale, skillInst, tarPlayer.transform.position, true, damage );
					}
				}
			}
			break;
		case NBuffType.Rohan:
			{
				// Same as IN_Spirit except that m_BuffActivate is not required.
				if(m_InitEffect != null && tarPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_TargetingType == NTargetingType.Projectile)
				{
					int damage = Mathf.FloorToInt((adDamage + apDamage)*GetBuffPersent()*0.01f);
					if(damage > 0)
					{
						NBuffEffect buffEffect = m_InitEffect.GetComponent<NBuffEffect>();
						if(buffEffect != null && buffEffect.m_BuffObj != null)
							NProjectile.SpawnProjectile( m_Ability.m_Player, tarPlayer, buffEffect.m_BuffObj.transform.position, m_Ability.m_Player.transform.rotation, m_Ability.m_Player.transform.localScale, skillInst, tarPlayer.transform.position, true, damage );
					}
				}
			}
			break;
		case NBuffType.NewBlood:
			{
				// The explosion is centred on the target but applies to the owner's team, scaled
				// from max AP only.
				if( tarPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base && m_BuffData.m_BuffTypeData.m_ExpData != null)
				{
					int damage = Mathf.FloorToInt(m_Ability.GetTotalApMax(null)*GetBuffPersent()*0.01f);
					NExplosion.SpawnExplosion( m_Ability.m_Player, null, tarPlayer.transform.position, tarPlayer.transform.rotation, tarPlayer.transform.localScale, Vector3.up, m_BySkillInst, m_BuffData.m_BuffTypeData.m_ExpData, NApplyType.Team, true, damage );
				}
			}
			break;
		case NBuffType.HitAdDamageIncBuff:
			{
				// The (int) cast truncates: 150 at 15 percent adds 22, not 22.5.
				newAdDamage += (int)((newAdDamage) * GetBuffPersent() * 0.01f);
			}
			break;
		case NBuffType.HitAdDamageDecBuff:
			{
				newAdDamage -= (int)(newAdDamage * GetBuffPersent() * 0.01f);
			}
			break;
		case NBuffType.HitApDamageIncBuff:
			{
				newApDamage += (int)(newApDamage*GetBuffPersent()*0.01f);
			}
			break;
		case NBuffType.HitApDamageDecBuff:
			{
				newApDamage -= (int)(newApDamage*GetBuffPersent()*0.01f);
			}
			break;
		case NBuffType.SwordEnergyRelease:
			{
				if(m_CastPlayer != null && skillInst != null && skillInst.m_SkillData != null && m_CastPlayer.m_Ai.IsUltimateSkill(skillInst.m_SkillData))
				{
					// Missing health of the caster: max 1000 and Hp 600 at 10 percent add 40 to AP
					// damage.
					int healthRestTotal = m_CastPlayer.m_Ability.GetTotalLifeMax(null) - m_CastPlayer.m_Ability.Hp;
					if(healthRestTotal > 0)
					{
						newApDamage += Mathf.FloorToInt(healthRestTotal*GetBuffPersent()*0.01f);
					}
				}
			}
			break;
		case NBuffType.CriticalAttack:
			{
				// Only hits with AD damage turn critical; the bonus uses the fatal damage percent,
				// and m_ForceDelete makes the buff one-shot.
				if( adDamage > 0 )
				{
					newVitalDealType = NVitalDealType.CriticalDamage;
					newAdDamage += Mathf.FloorToInt(adDamage*m_Ability.GetTotalFatalDamagePersentMax(null)*0.01f);
					m_ForceDelete = true;
				}
			}
			break;
			
		case NBuffType.Area_HardCheer:
			break;
		case NBuffType.LightSword:
			{
				// Phase 1 moves to 2 only on a skill whose self buff is LightSword; a target
				// already stored is kept.
				if(m_BuffPhase == 1 && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SelfBuffData != null && skillInst.m_SkillData.m_SelfBuffData.GetBuffType() == NBuffType.LightSword)
				{
					if(m_TargetPlayer == null)
						m_TargetPlayer = tarPlayer;
					m_BuffPhase = 2;
				}
			}
			break;
			
		case NBuffType.Dazzling:
			{
				// Any base skill hit is fully cancelled and reported with a zero value.
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base)
				{
					newAdDamage = 0;
					newApDamage = 0;
					OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
				}
			}
			break;
		case NBuffType.Pollen:
			{
				// Like Dazzling, but only while active and only on a chance roll of the buff
				// percent.
				if(m_BuffActivate && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base &&  NUtil.TestChance(GetBuffPersent()*0.01f))
				{
					newAdDamage = 0;
					newApDamage = 0;
					OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
				}
			}
			break;
		case NBuffType.Blind:
			{
				// Same roll as Pollen without the activation check.
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base &&  NUtil.TestChance(GetBuffPersent()*0.01f))
				{
					newAdDamage = 0;
					newApDamage = 0;
					OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
				}
			}
			break;
		case NBuffType.SpaceBlade:
			break;
		case NBuffType.HideCritical:
			{
				// The first base skill hit removes the buff, with no change to damage.
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base)
					m_ForceDelete = true;
			}
			break;
		case NBuffType.GodOfAngry:
			{
				// Damage is recomputed from m_BySkillInst, not taken from this hit; with no player
				// it stays zero.
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base && m_BuffData.m_BuffTypeData.m_ExpData != null)
				{
					int adDamage2 = 0;
					int apDamage2 = 0;
					NVitalDealType newVitalDealType2 = NVitalDealType.None;
					if( m_Ability.m_Player )
					{
						m_Ability.m_Player.GetTotalSkillDamage(m_BySkillInst, null, out adDamage2, out apDamage2, out newVitalDealType2, 0, false);
					}
				
					if(tarPlayer != null)
						NExplosion.SpawnExplosion( m_Ability.m_Player, tarPlayer, tarPlayer.transform.position, Quaternion.identity, Vector3.one, Vector3.up,  m_BySkillInst, m_BuffData.m_BuffTypeData.m_ExpData, NApplyType.Enemy, true, (adDamage2+apDamage2));
				}
			}
			break;
		case NBuffType.Assassination:
			{
				if( adDamage > 0 && m_BuffPhase == 3 && tarPlayer != null && skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType == NSkillType.Base )
				{
					// A dot above 0.3 means attacker and target face about the same way, i.e. the
					// hit comes from behind.
					float backAttackRate = 1f;
					float dot = Vector3.Dot(m_Ability.m_Player.transform.forward, tarPlayer.transform.forward);
					if( dot > 0.3f )
						backAttackRate += GetBuffPersent()*0.01f;
					
					// With fatal 150 and percent 50, AD 100 adds 150 from the front and 225 from
					// behind.
					newAdDamage += Mathf.FloorToInt(adDamage * m_Ability.GetTotalFatalDamagePersentMax(null)*0.01f*backAttackRate);
					newVitalDealType = NVitalDealType.CriticalDamage;
					
					// Above 1.01 only when the back bonus was added; that case is reported with a
					// fixed tag string.
					if( backAttackRate > 1.01f )
						OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), "암살-");
					else
						OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), string.Empty);
				}
			}
			break;
		case NBuffType.BloodDrink:
			{
				// Every hit, whatever the skill, heals the owner by percent of max AD, sent as
				// negative damage of type Recover.
				int dmg = (int)(m_Ability.GetTotalAdMax(null) * GetBuffPersent() * 0.01f);
				
				if( m_Ability.GetRecoverEnableState() )
					m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, 0, -dmg, m_CastPlayer, m_BySkillInst, true);
				else
					OnApplyBuff(NUtil.Localize("Bf_NotRecover"), m_Ability.gameObject, m_BuffData, dmg, string.Empty);
			}
			break;
		case NBuffType.Devil_Accelerate:
			{
				if(skillInst != null && skillInst.m_SkillData != null && skillInst.m_SkillData.m_SkillType != NSkillType.Base)
				{
					// Non-base skills add the same buff again; a higher m_OverlapCount afterwards
					// shows a stack was gained.
					int overlapCount = m_OverlapCount;
					m_Ability.AddBuffInstance(m_CastPlayer, null, m_BuffData, m_BySkillInst, null, Vector3.zero, false, true);
					
					if(overlapCount < m_OverlapCount)
					{
						// A stack gain resets m_ProcTime and reports the new stack count.
						m_ProcTime = 0.0f;
						OnApplyBuff( this, m_Ability.gameObject, m_BuffData, m_OverlapCount, GetDealType(), "Devil_Ability");
					}
				}
			}
			break;
		}
	}
}

/*
 * Starts a buff on the unit that owns m_Ability by branching on the buff's type from its data.
 * Each branch uses the caster (m_CastPlayer), the target (m_TargetPlayer), the source skill or
 * item, and the fields m_BuffActivate and m_BuffPhase to choose what happens. Depending on the
 * type, it can run AI and animation calls, deal damage through TakeDamage, spawn explosions,
 * effects or projectiles, add further buff instances, or spawn extra players. Most branches finish
 * with OnApplyBuff. After the switch, base.BuffBegin runs.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NRealTurnBuffInstance : NBuffInstance
{
	#region base methods
	/// <summary>
	/// Results produced here are kept in instance fields for later use: m_InitEffect,
	/// m_InitExplosion, m_InitSpawn, m_BuffValue, m_BuffValue1, m_BuffPhase, m_HideBuffIcon and
	/// m_ForceDelete. Some branches also overwrite m_TargetPlayer or m_BuffActivate.
	/// </summary>
	public override void BuffBegin()
	{
		// The default kind is DeBuff and becomes Buff only when both players exist and share a
		// team flag. If either player is null, the kind stays DeBuff.
		NVitalDealType buffApplyType = NVitalDealType.DeBuff;
		if(m_CastPlayer != null && m_TargetPlayer != null && 
		   m_CastPlayer.GetTeamFlag() == m_TargetPlayer.GetTeamFlag())
		{
			buffApplyType = NVitalDealType.Buff;
		}
		// Each case ends with break and none returns early, so base.BuffBegin at the end runs
		// after whichever branch was taken.
		switch(m_BuffData.m_BuffTypeData.m_BuffType)
		{
		case NBuffType.Emo_CriticalDamagePersent:// 감정-치명타 대미지증가(%)
		case NBuffType.Emo_CriticalChance:// 감정-치명타 확률증가(%)
		case NBuffType.Emo_AdUp:// 감정-공격력 증가(%)
		case NBuffType.Emo_ApUp:// 감정-주문력 증가(%)
		case NBuffType.Emo_AttackSpeedUp:// 감정-공격속도 증가(%)
		case NBuffType.Emo_ArmorIncBuff:// 감정-방어력 증가
		case NBuffType.Emo_ResistIncBuff:// 감정-저항력 증가
		case NBuffType.Emo_ArmorPassIncBuff:// 감정-무시방어력 증가
		case NBuffType.Emo_ResistPassIncBuff:// 감정-무시저항력 증가
		case NBuffType.Emo_HpRegenUpBuff:// 감정-체력회복 증가(%)
		case NBuffType.Emo_ManaRegenUpBuff:// 감정-마나회복 증가(%)
			// Emotion stat buffs hide their icon and always report as Buff, whatever the team
			// relation. They pass the current overlap count and a localized text prefix to
			// OnApplyBuff.
			m_HideBuffIcon = true;
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, m_OverlapCount, NVitalDealType.Buff, NUtil.Localize("감정-"));
			break;
			
		case NBuffType.StrongWill:
		case NBuffType.Devil_Regeneration:
			// These two types do work only when m_BuffActivate is set: they apply the buff, then
			// keep the act-path effect in m_InitEffect.
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
					
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath);
			}
			break;
			
		case NBuffType.WestWind:// 족쇄
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			break;
			
		// IN_Spirit applies no OnApplyBuff here. While active, it only spawns the begin-path
		// effect.
		case NBuffType.IN_Spirit:
			if(m_BuffActivate == true)
			{
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
			}
			break;
			
		case NBuffType.IN_ChainBall:
			// The projectile data is read only to confirm the source skill has a projectile. The
			// spawned projectile gets the explicit damage value. For example, 200 total AP at 30%
			// gives floor(200 * 30 * 0.01) = 60.
			if(m_BuffActivate == true)
			{
				NProjectileData projData = null;
				if(m_BySkillInst != null && m_BySkillInst.m_SkillData != null)
				{
					projData = m_BySkillInst.m_SkillData.m_ProjectileData;
				}
				if(projData != null)
				{
					int damage = Mathf.FloorToInt(m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f);
					NCardManager target = null;
					// The search side is the opposing manager: a User-team owner searches the
					// enemy manager, and any other team searches the deck manager. At most one
					// player is requested.
					if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
					{
						target = NEnemyManager.sm_Instance;
					}
					else
					{
						target = NDeckManager.sm_Instance;
					}
					List<NPlayer> findTargetList = new List<NPlayer>();
					target.SearchPlayer(
						false, false, m_Ability.transform.position, 0.0f, findTargetList, 1);
					if(findTargetList.Count > 0 && findTargetList[0] != null)
					{
						NProjectile.SpawnProjectile(
							m_Ability.m_Player, findTargetList[0], 
							m_Ability.m_Player.GetHitPosition(), m_Ability.m_Player.transform.rotation, 
							m_Ability.m_Player.GetSize(), m_BySkillInst, Vector3.zero, true, 
							damage);
		
						OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
					}
				}
				// The buff is flagged for deletion whenever it was active, even if no projectile
				// data or target was found, so it acts as a one-shot.
				m_ForceDelete = true;
			}
			break;
			
		case NBuffType.IS_Hermes:
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			}
			break;
			
		case NBuffType.IS_Pure:
			if(m_BuffActivate == true)
			{
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
			}
			break;
			
		case NBuffType.Purification:// 정화
		case NBuffType.ProtectionOfSpirit:// 정령의 보호
			// Purification and ProtectionOfSpirit spawn their begin effect with no activation
			// check and no OnApplyBuff call.
			m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
			break;

		case NBuffType.IH_RichVein:
			if(m_BuffActivate == true)
			{
				// RichVein reuses an existing begin effect, so repeated BuffBegin calls do not
				// stack visuals. OnApplyBuff still runs each time while active.
				if(m_InitEffect == null)
				{
					m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
				}
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			}
			break;
			
		case NBuffType.IW_AngelShield:
		case NBuffType.IW_BloodShield:
			// The shield effect is created only once, while active and no effect is held yet.
			if(m_BuffActivate == true && m_InitEffect == null)
			{
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
			}
			break;
			
		case NBuffType.IW_RedIgnition:
			if(m_BuffActivate == true)
			{
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, m_Ability.gameObject);
			}
			break;
			
		case NBuffType.IW_Roa:
		case NBuffType.IW_DarkAx:
			if(m_BuffActivate == true)
			{
				// These pass overlap 0 and an explicit DeBuff kind, independent of the team-based
				// buffApplyType.
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			break;
			
		case NBuffType.IW_Anger:// 분노
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			}
			break;
			
		case NBuffType.DarkHeal:
			// DarkHeal acts only in the inactive state, and only if current HP is strictly greater
			// than the cost. For example, with a buff value of 100, HP must be at least 101. The
			// owner then takes 100, and the explosion on its team carries floor(100 * percent *
			// 0.01), so at 50% it carries 50.
			if(m_BuffActivate == false)
			{
				int dmg = Mathf.FloorToInt(GetBuffValue());
				if(m_Ability.Hp > dmg)
				{
					m_Ability.m_Player.TakeDamage(
						GetDealType(), 0, dmg, m_Ability.m_Player, m_BySkillInst);
					dmg = Mathf.FloorToInt(dmg * GetBuffPersent() * 0.01f);
					OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
					
					m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, dmg, NApplyType.Team);
				}
			}
			break;
			
		case NBuffType.DarkPlague:
			// Both states refresh m_BuffValue from the caster's total AP, if a caster exists. Only
			// the inactive state also spawns the team explosion with that value and applies the
			// buff. With no caster, the previous m_BuffValue is used.
			if(m_BuffActivate == false)
			{
				if(m_CastPlayer != null)
				{
					m_BuffValue = m_CastPlayer.m_Ability.GetTotalApMax();
				}
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, (int)m_BuffValue, NApplyType.Team);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			}
			else
			{
				if(m_CastPlayer != null)
				{
					m_BuffValue = m_CastPlayer.m_Ability.GetTotalApMax();
				}
			}
			break;
			
		case NBuffType.Decompose:// 해체 
			int decomposeBonusBuff = 0;
			int decomposeBonusDebuff = 0;
			NVitalDealType vitalDealTypeDecompose = NVitalDealType.None;
			// Decompose sums the caster's skill damage outputs into one enemy-side explosion
			// amount. Without a caster, both stay 0 and the explosion carries 0.
			if(m_CastPlayer)
			{
				m_CastPlayer.GetTotalSkillDamage(
					m_BySkillInst, null, out decomposeBonusBuff, out decomposeBonusDebuff,
					out vitalDealTypeDecompose);
			}
			m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position,
				true, decomposeBonusBuff + decomposeBonusDebuff, NApplyType.Enemy);
			break;
			
		case NBuffType.BloodCocoon:// 혈당 고치 (즉시사망 효과)
		case NBuffType.MagicJail:// 마법 감옥
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;
			
		case NBuffType.DestroyEquip:// 혼돈 (장비파괴)
			NItemInstance destroyEquip = null;
			// An equipment is picked uniformly at random. The upper bound of Random.Range for ints
			// is exclusive, so valid indices 0 to count-1 are chosen.
			if(m_Ability.m_Player.CardInst != null && m_Ability.m_Player.CardInst.EquipList != null &&
			   m_Ability.m_Player.CardInst.EquipList.Count > 0)
			{				
				int rand = m_Ability.m_Player.CardInst.EquipList.Count;
				destroyEquip = m_Ability.m_Player.CardInst.EquipList[Random.Range(0, rand)];
			}
			if(destroyEquip != null)
			{				
				// Every buff on this unit whose source item has the same item index as the chosen
				// equipment is flagged for forced deletion. The loop does not remove buffs from
				// the list, so it can walk the list by index.
				for(int i=0;i<m_Ability.BuffInstList.Count;i++)
				{
					NBuffInstance befDestoryBuff = m_Ability.BuffInstList[i];
					if(befDestoryBuff == null)
						continue;
					
					if(befDestoryBuff.ByItemInst != null &&
					   befDestoryBuff.ByItemInst.ItemIndex == destroyEquip.ItemIndex)
					{
						befDestoryBuff.ForceDelete = true;
					}
				}		
				// The destroyed item's name is passed as a text prefix, so the applied effect is
				// labelled with that item.
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff, string.Format("{0}-", destroyEquip.GetItemName()));
			}
			break;
			
		case NBuffType.WindShield:// 바람 방벽
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			break;
			
		case NBuffType.Heating:// 난로 (스킬 쿨타임 초기화)
			// Heating clears the remaining cooldown progress (CoolProcTime = 0) of every skill
			// currently cooling in the active list, the ultimate list and the crystal slot. Skills
			// that are not cooling are left untouched.
			if(m_Ability.m_Player != null)
			{
				if(m_Ability.m_Player.m_SkillInven.ActiveSkillInstList != null)
				{
					for(int f=0;f<m_Ability.m_Player.m_SkillInven.ActiveSkillInstList.Count;f++)
					{
						NSkillInstance skillInst = m_Ability.m_Player.m_SkillInven.ActiveSkillInstList[f];
						if(skillInst != null && skillInst.Cooling == true)
						{
							skillInst.CoolProcTime = 0.0f;
						}
					}
				}
				if(m_Ability.m_Player.m_SkillInven.UltimateSkillList != null)
				{
					for(int f=0;f<m_Ability.m_Player.m_SkillInven.UltimateSkillList.Count;f++)
					{
						NSkillInstance skillInst = m_Ability.m_Player.m_SkillInven.UltimateSkillList[f];
						if(skillInst != null && skillInst.Cooling == true)
						{
							skillInst.CoolProcTime = 0.0f;
						}
					}
				}
				if(m_Ability.m_Player.m_SkillInven.CrystalSkillInst != null)
				{
					NSkillInstance skillInst = m_Ability.m_Player.m_SkillInven.CrystalSkillInst;
					if(skillInst != null && skillInst.Cooling == true)
					{
						skillInst.CoolProcTime = 0.0f;
					}
				}
			}
			break;
			
		case NBuffType.CallOfIce:// 얼음의 부름 (필드 2, 3)
			// In the inactive state, one explosion that affects all sides is spawned and phase 2
			// is set. In the active state, the phase depends on team: 2 when the caster shares the
			// owner's team, otherwise 3, including when there is no caster.
			if(m_BuffActivate == false)
			{
				int bonusBuff = 0;
				int bonusDebuff = 0;
				NVitalDealType vitalDealTypeCallOfIce = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, null, out bonusBuff, out bonusDebuff,
						out vitalDealTypeCallOfIce);
				}
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, 0, NApplyType.All);
				m_BuffPhase = 2;
			}
			else
			{
				if(m_CastPlayer != null && m_CastPlayer.GetTeamFlag() == m_Ability.m_Player.GetTeamFlag())
				{
					m_BuffPhase = 2;
				}
				else
				{
					m_BuffPhase = 3;
				}
			}
			break;
			
		case NBuffType.Stalactite:// 종유석
			// Stalactite acts only when the caster is on the other team. It marks itself active
			// and deals the sum of the caster's skill damage outputs, computed against this owner,
			// as damage attributed to the caster.
			if(m_CastPlayer != null && m_CastPlayer.GetTeamFlag() != m_Ability.m_Player.GetTeamFlag())
			{
				m_BuffActivate = true;
				
				int bonusBuff = 0;
				int bonusDebuff = 0;
				NVitalDealType vitalDealTypeStalactite = NVitalDealType.None;
				m_CastPlayer.GetTotalSkillDamage(
					m_BySkillInst, m_Ability.m_Player, out bonusBuff, out bonusDebuff, out vitalDealTypeStalactite);
				m_Ability.m_Player.TakeDamage(
					GetDealType(), 0, bonusBuff + bonusDebuff, m_CastPlayer, m_BySkillInst);
			}
			break;
			
		case NBuffType.RuneGate:// 룬 게이트 (마법도돌이)
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;
			
		case NBuffType.Drunken:// 술취함
			// The team flag passed to the AI search is the opposite of the owner's own flag. If a
			// target is found, the owner is forced to attack it with its base skill, and only then
			// is the debuff applied.
			if(m_Ability.m_Player != null && m_Ability.m_Player.m_Ai != null)
			{
				NTeamFlag teamFlag = NTeamFlag.Enemy;
				if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.Enemy)
				{
					teamFlag = NTeamFlag.User;
				}
				List<NPlayer> findResult = new List<NPlayer>();
				m_Ability.m_Player.m_Ai.FindSkillApplyTarget(
					m_Ability.m_Player.m_Ai.GetBaseSkill(), findResult, teamFlag, 1
				);
				if(findResult.Count > 0)
				{
					m_Ability.m_Player.m_Ai.SetAiState_Attack(
						m_Ability.m_Player.m_Ai.GetBaseSkill(), findResult);
					
					OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
				}
			}
			break;
			
		case NBuffType.Snowstorm:// 눈보라
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;
			
		case NBuffType.Assault:
			// Assault's inactive state spawns a team explosion at m_BuffPos and rotates it to the
			// owner's facing. The rotation is set after spawning, so the explosion object must
			// exist at that point.
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			else
			{
				m_InitExplosion = SpawnExplosion(m_BuffPos, true, 0, NApplyType.Team);
				m_InitExplosion.transform.rotation = m_Ability.m_Player.transform.rotation;
			}
			break;
			
		case NBuffType.EnergyArrest:// 전격 망칙
		case NBuffType.JordanRiver:
		case NBuffType.MagneticArrest:// 자력 망칙
		case NBuffType.Surge:// 전류 확산
			// These types share one pattern. When active, they apply as a debuff. When inactive,
			// they spawn an enemy-side explosion at m_BuffPos carrying the owner's own skill
			// damage sum, turned to the owner's facing.
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			else
			{
				int bonusBuff = 0;
				int bonusDebuff = 0;
				NVitalDealType vitalDealTypeCast = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, null, out bonusBuff, out bonusDebuff,
						out vitalDealTypeCast);
				}
				m_InitExplosion = SpawnExplosion(m_BuffPos, true, bonusBuff + bonusDebuff, NApplyType.Enemy);
				m_InitExplosion.transform.rotation = m_Ability.m_Player.transform.rotation;
			}
			break;
			
		case NBuffType.StoneSkin:// 돌망토
			if(m_BuffActivate == false)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			}
			break;
			
		case NBuffType.SandVortex:// 사막의 소용돌이
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;
			
		case NBuffType.JeusThunder:// 제우스의 분노
			// JeusThunder burns a share of current mana. For example, 300 mana at 20% burns 60.
			// The burned amount is the base passed to GetTotalSkillDamage, and its out value
			// replaces it. The resulting sum is dealt to the owner and reported to OnApplyBuff.
			int burnMana = Mathf.FloorToInt(m_Ability.Mana * GetBuffPersent() * 0.01f);
			// If the owner has little or no mana and the burn floors to 0, nothing happens, not
			// even OnApplyBuff.
			if(burnMana > 0)
			{
				m_Ability.Mana -= burnMana;
				int thunder = burnMana;
				int bonusBuff = 0;
				NVitalDealType vitalDealTypeCall = NVitalDealType.None;
				m_CastPlayer.GetTotalSkillDamage(
					BySkillInst, m_Ability.m_Player, out bonusBuff, out thunder, 
					out vitalDealTypeCall, thunder);
				m_Ability.m_Player.TakeDamage(GetDealType(), 0, bonusBuff + thunder, m_Ability.m_Player, m_BySkillInst);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonusBuff + thunder, buffApplyType);
			}
			break;
			
		case NBuffType.SpiderWeb:// 거미줄 (숲의 은신, DOT딜)
			if(m_BuffActivate == true)
			{
				// The act effect attaches to the player object and is made only once. A User-team
				// owner is faded, with shader recovery skipped so the fade stays. Any other
				// owner's model is hidden instead.
				if(m_InitEffect == null)
				{
					m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.m_Player.gameObject);
				}
				if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
				{
					m_Ability.m_Player.SkipRecoverShader = true;
					m_Ability.m_Player.SetFadeShader();
				}
				else
				{
					m_Ability.m_Player.SetRenderModel(false);
				}
			}
			else
			{
				// The inactive state hides its own icon and emits a team explosion from the
				// owner's position.
				m_HideBuffIcon = true;
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, 0, NApplyType.Team);
			}
			break;
			
		case NBuffType.Nightmare:// 악몽
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;
			
		case NBuffType.LightSword:// 빛의검 (효과는 없음. 이펙트만.)
			m_HideBuffIcon = true;
			break;
			
		case NBuffType.HuntingTrap:// 사냥꾼의 덫
			if(m_BuffActivate == true)
			{				
				// An ongoing synced skill is stopped before the AI is reset, then the stun
				// animation is started. The same order is used by the other control effects below.
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				m_Ability.m_Player.m_Ai.AniState_Stun(true);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			else
			{
				m_InitExplosion = SpawnExplosion(m_BuffPos, true, 0, NApplyType.Enemy);
			}
			break;
			
		case NBuffType.Referee:// 심판
			m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, true, 0, NApplyType.Enemy);
			break;

		// Pollen is the reverse of most cases: inactive spawns the enemy explosion with the
		// owner's skill damage, and active applies the debuff.
		case NBuffType.Pollen:
			if(m_BuffActivate == false)
			{
				int skillBonusBuff = 0;
				int skillBonusDebuff = 0;
				NVitalDealType vitalDealType = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, null, out skillBonusBuff, out skillBonusDebuff,
						out vitalDealType);
				}
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position,
					true, skillBonusBuff + skillBonusDebuff, NApplyType.Enemy);
			}
			else
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			break;
			
		case NBuffType.IH_DeepBleed:
			if(m_BuffActivate == true)
			{
				// Bleed types record the position at which they started and reset m_BuffValue to
				// 0. That value later accumulates from this starting point.
				m_BuffPos = m_Ability.m_Player.transform.position;
				m_BuffValue = 0.0f;
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			break;

		case NBuffType.Bleed:
			m_BuffPos = m_Ability.m_Player.transform.position;
			m_BuffValue = 0.0f;
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			break;

		case NBuffType.Anchor:
			// In the active state, Anchor stops the owner's AI and attaches the act effect to the
			// owner.
			if(m_BuffActivate == true)
			{
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_ActBuffPath, m_Ability.m_Player.gameObject);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			else if(m_TargetPlayer != null && m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
				if(BySkillData.m_MecanimList != null && 1 < BySkillData.m_MecanimList.Length)
				{
					m_Ability.m_Player.m_Ai.AniState_Integer("skill_Idx", BySkillData.m_MecanimList[1]);
				}
				
				if(m_TargetPlayer.m_Ability.GetDeBuffEnableState(m_BuffData) == true)
				{
					m_TargetPlayer.m_Ability.AddBuffInstance(
						m_CastPlayer, m_TargetPlayer, m_BuffData, m_BySkillInst, m_ByItemInst,
						m_CastPlayer.transform.position, true, true);
				}
			}
			break;

		case NBuffType.StarNest:
			// StarNest does nothing in the active state. In the inactive state, it spawns an enemy
			// explosion at m_BuffPos carrying the owner's skill damage sum.
			if(m_BuffActivate == true)
			{
			}
			else
			{
				int skillBonusBuff = 0;
				int skillBonusDebuff = 0;
				NVitalDealType vitalDealType = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, null, out skillBonusBuff, out skillBonusDebuff,
						out vitalDealType);
				}
				m_InitExplosion = SpawnExplosion(m_BuffPos,
					true, skillBonusBuff + skillBonusDebuff, NApplyType.Enemy);
			}
			break;

		case NBuffType.MoonSkyDance:
			// The apply kind comes from GetDealType rather than from the team check.
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType());
			break;

		case NBuffType.Devil_Ignition:
			if(m_BuffActivate == true)
			{
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, m_Ability.gameObject);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, GetDealType(), "Devil_Ability");
			}
			break;
			
		case NBuffType.KarmaOfFormerLife:
			// The damage source is the caster's own side: the deck manager for User, otherwise the
			// enemy manager. A share of that side's wave total damage is capped at GetBuffMax. For
			// example, 5000 at 10% is 500, and a max of 300 leaves 300.
			if(m_CastPlayer != null)
			{
				
				NCardManager damageBookTarget = null;
				if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
				{
					damageBookTarget = NDeckManager.sm_Instance;
				}
				else
				{
					damageBookTarget = NEnemyManager.sm_Instance;
				}
				int totalDamage = 0;
				if(damageBookTarget != null)
				{
					totalDamage = Mathf.FloorToInt(damageBookTarget.WaveTotalDamage * GetBuffPersent() * 0.01f);
				}
				
				if(totalDamage > 0)
				{
					int skillBonus = Mathf.Clamp(totalDamage, 0, (int)GetBuffMax());
					int bonus = 0;
					NVitalDealType vitalDealTypeComponent = NVitalDealType.None;
					// The capped amount is passed in as the base, and skillBonus receives the
					// adjusted result. That result plus the bonus is dealt to the owner and
					// reported to OnApplyBuff.
					m_CastPlayer.GetTotalSkillDamage(
						BySkillInst, m_Ability.m_Player, out bonus, out skillBonus,
						out vitalDealTypeComponent, skillBonus);
					// 스킬 데미지는 스킬을 쓴놈의 어빌리티가 결정
					m_Ability.m_Player.TakeDamage(GetDealType(), 0,
						bonus + skillBonus, m_Ability.m_Player, m_BySkillInst);
					OnApplyBuff(this, m_Ability.gameObject, m_BuffData, bonus + skillBonus, buffApplyType);
				}
			}
			break;
			
		case NBuffType.MakeChild:// 아이로 만들다
			// The scale shrinks by the percent and is clamped between 0.2 and the card's base
			// scale. For example, base 1.0 at 30% gives 0.7, while at 90% it gives 0.1 and is
			// raised to 0.2. The ultimate is also locked.
			float childScale = Mathf.Clamp(m_Ability.m_Player.CardInst.CardData.m_Scale * 
				(1.0f - (GetBuffPersent() * 0.01f)), 0.2f, m_Ability.m_Player.CardInst.CardData.m_Scale);
			m_Ability.m_Player.transform.localScale = new Vector3(
				childScale, childScale, childScale);
			m_Ability.m_Player.m_Ai.LockUltimate = true;
			break;
			
		case NBuffType.Giant:// 확대!
			if(m_BuffActivate == false)
			{
				// The scale grows by the percent and is clamped between the base scale and 2.0.
				// For example, 1.2 at 50% gives 1.8, while at 100% it would give 2.4 and is capped
				// to 2.0.
				float giantScale = Mathf.Clamp(m_Ability.m_Player.CardInst.CardData.m_Scale * 
					(1.0f + (GetBuffPersent() * 0.01f)), m_Ability.m_Player.CardInst.CardData.m_Scale, 2.0f);
				m_Ability.m_Player.transform.localScale = new Vector3(
					giantScale, giantScale, giantScale);
				// When recovery is allowed, the heal is sent through TakeDamage as a negative
				// Recover amount. Otherwise, only OnApplyBuff is called with the value and the
				// Recover kind.
				if(m_Ability.GetRecoverEnableState() == true)
				{
					m_Ability.m_Player.TakeDamage(NVitalDealType.Recover, -(int)GetBuffValue(), 0, m_CastPlayer, m_BySkillInst);
				}
				else
				{
					OnApplyBuff(this, m_Ability.gameObject, m_BuffData, (int)GetBuffValue(), NVitalDealType.Recover);
				}
				
				int skillBonusBuff = 0;
				int skillBonusDebuff = 0;
				NVitalDealType vitalDealType = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, null, out skillBonusBuff, out skillBonusDebuff,
						out vitalDealType);
				}
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position,
					true, skillBonusBuff + skillBonusDebuff, NApplyType.Enemy);
			}
			break;
			
		case NBuffType.TimeControl:// 시간조절
			// TimeControl sets m_BuffActivate from the team relation: true for an ally caster,
			// false for an opponent. Nothing happens without a caster.
			if(m_CastPlayer != null)
			{
				if(m_CastPlayer.GetTeamFlag() == m_Ability.m_Player.GetTeamFlag())
				{													
					m_BuffActivate = true;
				}
				else
				{
					m_BuffActivate = false;
				}
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			}
			break;
			
		case NBuffType.ThisIsDream:
			NCardManager dreamTarget = null;
			// ThisIsDream works on the owner's own side. Disabled players are re-enabled, have
			// their shaders, animation and cooldowns reset, and get HP and mana set to that share
			// of their maximums. Enabled players only gain that share of max HP on top of their
			// current HP. For example, max HP 1000 at 40% gives 400.
			if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
			{
				dreamTarget = NDeckManager.sm_Instance;
			}
			else
			{
				dreamTarget = NEnemyManager.sm_Instance;
			}
			if(dreamTarget != null)
			{
				float hpPersent = GetBuffPersent() * 0.01f;
				for(int p=0;p<dreamTarget.m_PlayerList.Count;p++)
				{
					NPlayerStateInfo stateInfo = dreamTarget.m_PlayerList[p];
					if(stateInfo == null)
						continue;
					
					NPlayer player = stateInfo.m_Player;
					if(player == null)
						continue;
					
					if(player.m_PlayerState == NPlayerState.Disable)
					{					
						player.SetPlayerState(NPlayerState.Enable);
						player.SetRenderModel(true);
						player.SkipRecoverShader = false;
						player.RecoverShader();
						player.m_Ai.AniState_Death(false);
						player.m_SkillInven.ResetSkillCool();

						player.m_Ability.Hp = 
							Mathf.FloorToInt(
							player.m_Ability.GetTotalLifeMax() * hpPersent);
						player.m_Ability.Mana = 
							Mathf.FloorToInt(
							player.m_Ability.GetTotalManaMax() * hpPersent);
					}
					else
					{
						player.m_Ability.Hp = player.m_Ability.Hp + 
							Mathf.FloorToInt(
							player.m_Ability.GetTotalLifeMax() * hpPersent);
					}
				}
			}
			// After the revive pass, both sides are moved back to their battle spots. The enemy
			// side uses the wave index minus one.
			if(NDeckManager.sm_Instance != null)
			{
				NDeckManager.sm_Instance.DeckPlayerMoveToBattleSpot(
					NTeamFlag.User, NEnemyManager.sm_Instance.m_WaveIndex, true);
			}
			if(NEnemyManager.sm_Instance)
			{
				NEnemyManager.sm_Instance.DeckPlayerMoveToBattleSpot(NTeamFlag.Enemy,
					NEnemyManager.sm_Instance.m_WaveIndex - 1, true);
			}
			break;
			
		case NBuffType.GazeOfFear:
			// The inactive state makes a cone check from the owner's forward direction. hitAngle
			// is read from the buff percent and compared in degrees.
			if(m_BuffActivate == false)
			{
				float hitAngle = GetBuffPersent();
				
				NCardManager findManager = null;
				if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
				{
					findManager = NEnemyManager.sm_Instance;
				}
				else
				{
					findManager = NDeckManager.sm_Instance;
				}
				if(findManager != null)
				{
					List<NPlayer> findResult = new List<NPlayer>();			
					findManager.SearchPlayer(
						false, false, m_Ability.transform.position, 0.0f, findResult, 0);
					
					Vector3 forwardVector = m_Ability.transform.forward;
					Vector3 forwardPos = m_Ability.transform.position;
					for(int i=0;i<findResult.Count;i++)
					{
						NPlayer findTarget = findResult[i];
						if(findTarget == null)
						{
							continue;
						}
						if(findTarget.m_PlayerState != NPlayerState.Enable)
						{
							continue;
						}
						
						Vector3 dirMV = (findTarget.transform.position - forwardPos).normalized;
						float cosine = Vector3.Dot(dirMV, forwardVector);
						// A cosine of 0 or less means the target is at 90 degrees or more, beside
						// or behind, and it is skipped.
						if(cosine <= 0.0f)
						{
							continue;
						}						
						
						bool attack = false;
						// A near-1 cosine counts as a hit directly, so Acos is never taken right
						// at 1. Otherwise the angle is computed. For example, a cosine of 0.866 is
						// about 30 degrees, which hits when hitAngle is at least 30.
						if(NUtil.EqualFloat(cosine, 1.0f, 0.01f) == false)
						{
							float distance = Mathf.Acos(cosine) * Mathf.Rad2Deg;
							
							if(hitAngle >= distance)
							{
								attack = true;
							}
						}
						else
						{
							attack = true;
						}
						if(attack == true && findTarget.m_Ability.GetDeBuffEnableState(m_BuffData) == true)
						{
							findTarget.m_Ability.AddBuffInstance(
								m_CastPlayer, findTarget, m_BuffData, m_BySkillInst,m_ByItemInst,
								m_Ability.transform.position, true, true);
						}
					}
				}
				// After spreading, the origin instance hides its icon and deletes itself. Only the
				// buffs it added to targets in the cone remain.
				m_HideBuffIcon = true;
				m_ForceDelete = true;
			}
			else
			{
				// The active state freezes the target: it stops the AI, sets the animation scale
				// to 0 and applies a gray shader. If there is a caster, it takes damage from the
				// caster's AP share, adjusted through GetTotalSkillDamage.
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				m_Ability.m_Player.m_Ai.SetAniSacle(0.0f);
				m_Ability.m_Player.SetGrayShader();
				if(m_CastPlayer != null)
				{
					int damage = Mathf.FloorToInt(
						m_CastPlayer.m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f);
					int skillBonusBuff = 0;
					NVitalDealType vitalDealType = NVitalDealType.None;
					m_CastPlayer.GetTotalSkillDamage(
						m_BySkillInst, m_Ability.m_Player, out skillBonusBuff, out damage,
						out vitalDealType, damage);
					m_Ability.m_Player.TakeDamage(GetDealType(), skillBonusBuff, damage, m_Ability.m_Player, m_BySkillInst);
				}
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			break;

		case NBuffType.Provocation:// 도발
			// Provocation forces the owner's AI to attack the caster with its base skill. The list
			// holds only m_CastPlayer.
			List<NPlayer> buffCast = new List<NPlayer>();
			buffCast.Add(m_CastPlayer);
			m_Ability.m_Player.m_Ai.SetAiState_Attack(
				m_Ability.m_Player.m_Ai.GetBaseSkill(), buffCast);
			
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.Airbone:
			// Only the first run, in phase 1, stops the AI and computes the lift. It uses 9.8 * t
			// * t / 2. For example, a buff time of 2 gives 19.6. The value is kept in both
			// m_BuffValue and m_BuffValue1.
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				if(m_Ability.m_Player.m_Ai.IsNavActive())
				{
					m_Ability.m_Player.m_Ai.NavStop(true);
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				
				m_BuffValue = 9.8f * ((float)m_BuffData.m_BuffTime) * ((float)m_BuffData.m_BuffTime) / 2.0f;
				m_BuffValue1 = m_BuffValue;
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.SoulSteal:
			List<NPlayer> soulTargetList = new List<NPlayer>();
			// The projectile targets are every player of the opposing side. A team flag other than
			// User or Enemy leaves the list empty.
			switch(m_Ability.m_Player.GetTeamFlag())
			{
			case NTeamFlag.User:
				if(NEnemyManager.sm_Instance != null)
				{
					NEnemyManager.sm_Instance.SetPlayerObjectList(ref soulTargetList);
				}
				break;
			case NTeamFlag.Enemy:
				if(NDeckManager.sm_Instance != null)
				{
					NDeckManager.sm_Instance.SetPlayerObjectList(ref soulTargetList);
				}
				break;
			}
			int soulBonus = 0;
			int soulDamge = 0;
			NVitalDealType vitalDealTypeSteal = NVitalDealType.None;
			if(m_CastPlayer)
			{
				m_CastPlayer.GetTotalSkillDamage(
					m_BySkillInst, m_Ability.m_Player, out soulBonus, out soulDamge,
					out vitalDealTypeSteal, 0, false);
			}
			// The total is capped at the owner's current HP and split evenly. For example, 300
			// over 4 targets gives 75 per target, passed both as a float and as a truncated int.
			float soulScatter = Mathf.Clamp(soulBonus + soulDamge, 0.0f, m_Ability.Hp);
			if(soulScatter > 0 && soulTargetList.Count > 0)
			{
				m_Ability.StartCoroutine(BuffBegin_SpawnProjectileCo(
					m_Ability.m_Player, m_BySkillInst, soulTargetList, soulScatter / soulTargetList.Count,
					(int)(soulScatter / soulTargetList.Count)));
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.BloodLineSuck:
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.GroundStrike:
			// GroundStrike reads another buff index from this buff's value, rounded to an int. It
			// adds that buff to the owner, with the icon hidden, if the owner accepts debuffs.
			NBuffData grBuffData = NDataManager.sm_Instance.FindBuffData(
				Mathf.RoundToInt((float)m_BuffData.m_BuffValue));
			if(grBuffData != null && m_Ability.GetDeBuffEnableState(grBuffData) == true)
			{
				NBuffInstance gr = m_Ability.AddBuffInstance(
					m_CastPlayer, m_Ability.m_Player, grBuffData, m_BySkillInst, m_ByItemInst,
					m_Ability.transform.position, false, true);
				if(gr != null)
				{
					gr.HideBuffIcon = true;
				}
			}
			break;

		case NBuffType.Sleep://수면
		case NBuffType.KissOfSnake:// 구렁이 입마춤				
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			m_Ability.m_Player.m_Ai.AniState_Stun(true);
			// Sleep stores its value as the flat buff value plus the owner's AP share. For
			// example, 50 plus 200 AP at 10% gives 70.
			m_BuffValue = GetBuffValue() + 
				m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f;
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.StoneMaker://석화
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			m_Ability.m_Player.m_Ai.SetAniSacle(0.0f);
			m_Ability.m_Player.SetGrayShader();
			if(m_CastPlayer != null)
			{
				int buffPersent = Mathf.FloorToInt(
					m_CastPlayer.m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f);
				int skillBonusBuff = 0;
				// buffApplyType is passed as the out argument here, so when a caster exists, the
				// apply kind used by the OnApplyBuff below comes from GetTotalSkillDamage and not
				// from the team check.
				m_CastPlayer.GetTotalSkillDamage(
					m_BySkillInst, m_Ability.m_Player, out skillBonusBuff, out buffPersent,
					out buffApplyType, buffPersent);
				// 스킬 데미지는 스킬을 쓴놈의 어빌리티가 결정
				m_Ability.m_Player.TakeDamage(
					GetDealType(), skillBonusBuff, buffPersent,
					m_Ability.m_Player, m_BySkillInst);
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.IS_NorthGlacier:
			// NorthGlacier works only while active. It stops the AI, freezes the animation,
			// applies the buff, then attaches its begin effect to the player.
			if(m_BuffActivate == true)
			{
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				m_Ability.m_Player.m_Ai.SetAniSacle(0.0f);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);//스턴효과				
				
				m_InitEffect = SpawnBuffEffect(
					(int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, m_Ability.m_Player.gameObject);
			}
			break;
			
		case NBuffType.IceJail:
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			m_Ability.m_Player.m_Ai.SetAniSacle(0.0f);
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.GlideAttker:
		case NBuffType.Taken:
		case NBuffType.KnockBack:
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.IW_KingSord:
			if(m_BuffActivate == true)
			{
				if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
				{
					m_Ability.m_Player.m_Ai.SyncStop();
				}
				m_Ability.m_Player.m_Ai.SetAiState_None();
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			}
			break;
			
		case NBuffType.Stun:
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			m_Ability.m_Player.m_Ai.AniState_Stun(true);
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.WordShield:
		case NBuffType.WhiteShield:// 하얀 장막
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.StormWindShield:
		case NBuffType.ShadowTent:// 그림자 장막
		case NBuffType.BlackShield:// 검은 장막
		case NBuffType.ShieldOfKing:// 킹의 보호막
			// These shields start with m_BuffValue at the buff's maximum, but only in the inactive
			// state.
			if(m_BuffActivate == false)
			{
				m_BuffValue = GetBuffMax();
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			}
			break;
			
		case NBuffType.IN_RandShield:// 랜덤실드
			if(m_BuffActivate == true)
			{
				m_BuffValue = GetBuffMax();
				m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, m_Ability.m_Player.gameObject);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			}
			break;

		case NBuffType.BloodSuckShield:
		case NBuffType.AbsorptionExp:// 마법막 1/2
			// Both values start at the maximum. m_BuffValue1 keeps the starting amount next to
			// m_BuffValue.
			m_BuffValue1 = m_BuffValue = GetBuffMax();
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.Transfusion://데스나이트
			m_BuffValue = GetBuffMax();
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.OnceBlade://옷벗기기
			float onceBuffPersent = GetBuffPersent() * 0.01f;
			// OnceBlade requires the owner to accept debuffs and a passed chance test at the
			// percent. It then deals damage equal to m_TargetPlayer's current HP to the owner.
			if(m_Ability != null && m_Ability.GetDeBuffEnableState(m_BuffData) &&
			   NUtil.TestChance(onceBuffPersent) == true)
			{
				int targetHp = m_TargetPlayer.m_Ability.Hp;
				m_Ability.m_Player.TakeDamage(GetDealType(), 0, targetHp, m_Ability.m_Player, m_BySkillInst);
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			}			
			break;

		case NBuffType.KickMarker:
			// KickMarker replaces the owner's AI target list with just m_TargetPlayer. Only the
			// first run, in phase 1, also switches the animation to the second mecanim entry.
			if(m_TargetPlayer != null && m_Ability.m_Player.m_Ai.m_TargetList != null)
			{
				m_Ability.m_Player.m_Ai.m_TargetList.Clear();
				m_Ability.m_Player.m_Ai.m_TargetList.Add(m_TargetPlayer);
			}
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
				
				if(BySkillData.m_MecanimList != null && 1 < BySkillData.m_MecanimList.Length)
				{
					m_Ability.m_Player.m_Ai.AniState_Integer("skill_Idx", BySkillData.m_MecanimList[1]);
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.DarkMarker:
			// The owner's position is saved before the move, so the caster can be placed at the
			// owner's old spot. Both positions are snapped to the nav ground, which swaps the two
			// players.
			Vector3 pos = m_Ability.m_Player.transform.position;
			if(m_CastPlayer != null)
			{
				m_Ability.m_Player.SetPosition(m_Ability.m_Player.AttachNavGround(m_CastPlayer.transform.position));
				
				m_CastPlayer.SetPosition(m_CastPlayer.AttachNavGround(pos));
			}			
			if(m_CastPlayer != null && BySkillData.m_MecanimList != null && 1 < BySkillData.m_MecanimList.Length)
			{
				m_CastPlayer.m_Ai.AniState_Skill(BySkillData.m_MecanimList[1]);
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.AirBlade:// 공기파동
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.BloodDrain:// 체력흡수
			float bloodBuff = 0.0f;
			if(m_CastPlayer != null)
			{
				// The multiplier starts at 1 and grows with any BloodSpread buff on the owner. For
				// example, 10% with overlap 2 gives 1 + 0.1 * 3 = 1.3. The drain is then the
				// caster's skill damage sum times that multiplier times this buff's percent.
				float maxPersent = 1.0f;
				NBuffInstance bloodSpread = m_Ability.FindBuffInst(NBuffType.BloodSpread);
				if(bloodSpread != null)
				{
					maxPersent += bloodSpread.GetBuffPersent() * 0.01f * (bloodSpread.OverlapCount + 1);
				}
				int skillBonusBuff = 0;
				int skillBonusDebuff = 0;
				NVitalDealType vitalDealType = NVitalDealType.None;				
				m_CastPlayer.GetTotalSkillDamage(
					m_BySkillInst, m_Ability.m_Player, out skillBonusBuff, out skillBonusDebuff,
					out vitalDealType, 0, false);
				bloodBuff = (skillBonusBuff + skillBonusDebuff) * maxPersent * GetBuffPersent() * 0.01f;
			}
			if(bloodBuff > 0.0f)
			{
				// Projectiles go to the owner's current AI target list, and the int amount is 0.
				// They are spawned only when the drain is positive.
				m_Ability.StartCoroutine(BuffBegin_SpawnProjectileCo(m_Ability.m_Player, m_BySkillInst, m_Ability.m_Player.m_Ai.m_TargetList, bloodBuff, 0));
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.Polymorph:// 양치기 (외형변경)
			// Polymorph transforms only in phase 1. Any fade is undone first. The card index of
			// the first active model is saved in m_BuffValue1. The model is then hidden, and a new
			// one is appended from the card whose index is the buff value. That card's index goes
			// into m_BuffValue, and the append coroutine into m_Coroutine.
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
	
				if(m_Ability.m_Player.FadeModelStep > 0)
				{
					m_Ability.m_Player.SkipRecoverShader = false;
					m_Ability.m_Player.RecoverShader();
				}
				
				if(m_Ability.m_Player.ModelObjList != null)
				{
					foreach(GameObject obj in m_Ability.m_Player.ModelObjList)
					{
						if(obj.activeSelf == false)
							continue;
						
						NPlayerModelInfo modelInfo = obj.GetComponent<NPlayerModelInfo>();
						if(modelInfo != null)
						{
							m_BuffValue1 = modelInfo.m_CardIndex;
						}
						break;
					}
				}
				
				m_Ability.m_Player.SetRenderModel(false);
				
				NCardData changeData = NDataManager.sm_Instance.FindCardData(
					(int)((float)m_BuffData.m_BuffValue));
				if(changeData != null)
				{
					m_BuffValue = changeData.m_CardIndex;
					m_Coroutine = m_Ability.m_Player.AppendModel(changeData, true);
				}

				// For an enemy-team owner, it picks a random point 0 to 2 units toward that side's
				// spot for the current wave. It moves there only if Polymorph is enabled on the
				// owner.
				if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.Enemy)
				{
					Vector3 targetPos = m_Ability.m_Player.transform.position;
					if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
					{
						targetPos = NDeckManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
					}
					else
					{
						targetPos = NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
					}
					
					targetPos = m_Ability.m_Player.transform.position + 
						(targetPos - m_Ability.m_Player.transform.position).normalized * 
						UnityEngine.Random.Range(0.0f, 2.0f);
					
					if(m_Ability.GetEnableState(NBuffType.Polymorph) == true)
					{
						m_Ability.m_Player.m_Ai.SetAiState_Move(targetPos);
					}
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.ArmorOfGod:// 신의 방패 (외형변경)
		case NBuffType.SaberTiger:// 검치호
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
				
				// As with Polymorph, the first active model's card index is kept, the model is
				// swapped, and in addition the card data is replaced and the ability rebuilt.
				if(m_Ability.m_Player.ModelObjList != null)
				{
					foreach(GameObject obj in m_Ability.m_Player.ModelObjList)
					{
						if(obj.activeSelf == false)
							continue;
						
						NPlayerModelInfo modelInfo = obj.GetComponent<NPlayerModelInfo>();
						if(modelInfo != null)
						{
							m_BuffValue1 = Mathf.RoundToInt(modelInfo.m_CardIndex);
						}
						break;
					}
				}
				
				m_Ability.m_Player.SetRenderModel(false);
				
				NCardData changeData = NDataManager.sm_Instance.FindCardData(
					Mathf.RoundToInt((float)m_BuffData.m_BuffValue));
				if(changeData != null)
				{
					m_BuffValue = Mathf.RoundToInt(changeData.m_CardIndex);
					m_Coroutine = m_Ability.m_Player.AppendModel(changeData, true);
					
					// 변경하기전 체력
					int hps = m_Ability.GetTotalLifeMax();
					// 카드 교체
					m_Ability.m_Player.CardInst.CardData = changeData;
					// 어빌리티 재생성
					m_Ability.m_Player.BuildPlayerAbility();
					// 변경된 후의 체력
					int afterHps = m_Ability.GetTotalLifeMax();
					// 변경전 체력보다 변경후의 체력이 더 큰경우
					if(afterHps - hps > 0)
					{
						// 기존의 체력보다 커진만큼 체력을 더해 줌
						m_Ability.Hp += afterHps - hps;
					}
					// 체력바도 갱신
					if(NSceneGameRootGui.sm_Instance != null)
					{
						NDeckInfoGui deckInfoGui =
							NSceneGameRootGui.sm_Instance.FindDeckInfoGui(m_Ability.m_Player);
						if(deckInfoGui != null)
						{
							deckInfoGui.InitDeckInfoGui(m_Ability.m_Player);
						}
					}					

					// The new card's skills are appended at the source skill's level, if a source
					// skill exists.
					if(m_BySkillInst != null)
					{
						m_Ability.m_Player.m_SkillInven.AppendSkill(m_BySkillInst.SkillLevel, changeData);
					}
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.HeadButt:
			// HeadButt adds a second buff, taken from the data table by a fixed index, with the
			// icon hidden, if the owner accepts debuffs. It then applies itself.
			NBuffData headButtAirBloneData = NDataManager.sm_Instance.FindBuffData(10001);
			if(headButtAirBloneData != null && m_Ability.GetDeBuffEnableState(headButtAirBloneData) == true)
			{
				NBuffInstance headButttAirBlonInst = m_Ability.AddBuffInstance(
					m_CastPlayer, m_Ability.m_Player, headButtAirBloneData, m_BySkillInst, m_ByItemInst,
					m_Ability.transform.position, false, true);
				if(headButttAirBlonInst != null)
				{
					headButttAirBlonInst.HideBuffIcon = true;
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.SkullFear:// 해골의 포효
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			
			// SkullFear sends the owner 1 to 4 units toward its own side's spot for the current
			// wave, if SkullFear is enabled on it.
			Vector3 targetMove = m_Ability.m_Player.transform.position;
			if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
			{
				targetMove = NDeckManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
			}
			else
			{
				targetMove = NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
			}
			
			targetMove = m_Ability.m_Player.transform.position + 
				(targetMove - m_Ability.m_Player.transform.position).normalized * 
				UnityEngine.Random.Range(1.0f, 4.0f);
			
			if(m_Ability.GetEnableState(NBuffType.SkullFear) == true)
			{
				m_Ability.m_Player.m_Ai.SetAiState_Move(targetMove);
			}
			
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.Revive:
			// Revive fully restores HP and mana either way. A disabled owner is first re-enabled,
			// shown again and has its cooldowns reset.
			if(m_Ability.m_Player.m_PlayerState == NPlayerState.Disable)
			{
				m_Ability.m_Player.SetPlayerState(NPlayerState.Enable);
				m_Ability.m_Player.SetRenderModel(true);
				m_Ability.m_Player.SkipRecoverShader = false;
				m_Ability.m_Player.RecoverShader();
				m_Ability.m_Player.m_Ai.AniState_Death(false);
				m_Ability.m_Player.m_SkillInven.ResetSkillCool();
				m_Ability.Hp = m_Ability.GetTotalLifeMax();
				m_Ability.Mana = m_Ability.GetTotalManaMax();
			}
			else
			{
				m_Ability.Hp = m_Ability.GetTotalLifeMax();
				m_Ability.Mana = m_Ability.GetTotalManaMax();
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.SoulHarvest:
			NCardManager playerSpawnTarget = null;
			NTeamFlag playerSpawnTeam;
			// SoulHarvest spawns its copy on the opposing team of the owner.
			if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
			{
				playerSpawnTeam = NTeamFlag.Enemy;
				playerSpawnTarget = NEnemyManager.sm_Instance;
			}
			else
			{
				playerSpawnTeam = NTeamFlag.User;
				playerSpawnTarget = NDeckManager.sm_Instance;
			}
			if(playerSpawnTarget != null)
			{
				TroopType tt = NSession.sm_Session.GetStageTroopType();
				NTroopsNo troopsNo = NCardTroopInven.sm_Instance.GetTroopsNo(tt);
				NCardInstance spawnCardInst = new NCardInstance(m_Ability.m_Player.CardInst);
				// Random.Range for ints excludes the upper bound, so the new sequence number lies
				// between 1 and 99999999.
				spawnCardInst.Card_Seq = (ulong)(1 + UnityEngine.Random.Range(0, 99999999));
				if(spawnCardInst != null)
				{
					NPlayerStateInfo playerInfo =
						playerSpawnTarget.SpawnPlayer(
						spawnCardInst, false, true, playerSpawnTeam, tt, troopsNo);
					if(playerInfo != null && playerInfo.m_Player != null)
					{
						playerInfo.m_Player.m_DestroyOnDeath = true;
						playerInfo.m_Player.m_Ai.LockUltimate = true;
						if(m_CastPlayer != null)
						{
							// The copy is placed 1.3 units in front of the caster, on the nav
							// ground, facing the caster's direction. The copy is destroyed on
							// death and cannot use its ultimate.
							playerInfo.m_Player.SetPosition(
								m_CastPlayer.AttachNavGround(
								m_CastPlayer.transform.position + m_CastPlayer.transform.forward * 1.3f));
							playerInfo.m_Player.transform.rotation = m_CastPlayer.transform.rotation;

						}
						playerSpawnTarget.CreateDeckGauge(true, playerInfo);
						
						playerInfo.m_Player.SkipRecoverShader = true;
						playerInfo.m_Player.SetFadeShader();
						playerInfo.m_Player.SetRimColor(new Color(0.0f, 0.0f, 1.0f, 1.0f));
				
						// The copy's HP is a share of the owner's current HP, and the owner loses
						// the same amount. For example, 800 HP at 25% gives 200. The copy becomes
						// m_TargetPlayer and m_InitSpawn.
						int spawnLife = Mathf.FloorToInt(
							m_Ability.Hp * GetBuffPersent() * 0.01f);
						playerInfo.m_Player.m_Ability.Hp = spawnLife;
						
						m_Ability.m_Player.TakeDamage(GetDealType(), 0, spawnLife, m_CastPlayer, m_BySkillInst);
						
						m_TargetPlayer = playerInfo.m_Player;
						m_InitSpawn = playerInfo.m_Player.gameObject;

						m_InitEffect = SpawnBuffEffect(
							(int)m_BuffData.m_BuffTypeData.m_BeginBuffPath, playerInfo.m_Player.gameObject);
					}
				}
			}
			break;
			
		case NBuffType.MirrorOfNightmare:
			NCardManager playerSpawnTarget1 = null;
			NTeamFlag playerSpawnTeam1;
			if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
			{
				playerSpawnTeam1 = NTeamFlag.Enemy;
				playerSpawnTarget1 = NEnemyManager.sm_Instance;
			}
			else
			{
				playerSpawnTeam1 = NTeamFlag.User;
				playerSpawnTarget1 = NDeckManager.sm_Instance;
			}
			
			if(playerSpawnTarget1 != null)
			{
				TroopType tt = NSession.sm_Session.GetStageTroopType();
				NTroopsNo troopsNo = NCardTroopInven.sm_Instance.GetTroopsNo(tt);
				NCardInstance spawnCardInst = new NCardInstance(m_Ability.m_Player.CardInst);
				spawnCardInst.Card_Seq = (ulong)(1 + UnityEngine.Random.Range(0, 99999999));
				if(spawnCardInst != null)
				{
					NPlayerStateInfo playerInfo =
						playerSpawnTarget1.SpawnPlayer(
						spawnCardInst, false, true, playerSpawnTeam1, tt, troopsNo);
					if(playerInfo != null && playerInfo.m_Player != null)
					{
						playerInfo.m_Player.m_DestroyOnDeath = true;
						playerInfo.m_Player.m_Ai.LockUltimate = true;
						// The mirror copy is placed at m_BuffPos, grayed, and given the owner's
						// exact HP and mana. It is then set to attack the owner.
						playerInfo.m_Player.SetPosition(
							m_CastPlayer.AttachNavGround(m_BuffPos));
						if(m_CastPlayer)
						{
							playerInfo.m_Player.transform.rotation = m_CastPlayer.transform.rotation;
						}
						else
						{
							playerInfo.m_Player.transform.rotation = m_Ability.transform.rotation;
						}
						playerSpawnTarget1.CreateDeckGauge(true, playerInfo);
						
						playerInfo.m_Player.SetGrayShader();
						
						playerInfo.m_Player.m_Ability.Hp = m_Ability.Hp;
						playerInfo.m_Player.m_Ability.Mana = m_Ability.Mana;
						List<NPlayer> attackTargetList = new List<NPlayer>();
						attackTargetList.Add(m_Ability.m_Player);
						playerInfo.m_Player.m_Ai.SetAiState_Attack(null, attackTargetList);
						
						m_TargetPlayer = playerInfo.m_Player;
						m_InitSpawn = playerInfo.m_Player.gameObject;
					}
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.SummonRand:
			NCardManager sRandSpawnTarget = null;
			NCardManager sRandOpponentTarget = null;
			if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
			{
				sRandSpawnTarget = NDeckManager.sm_Instance;
				sRandOpponentTarget = NEnemyManager.sm_Instance;
			}
			else
			{
				sRandSpawnTarget = NEnemyManager.sm_Instance;
				sRandOpponentTarget = NDeckManager.sm_Instance;
			}
			if(sRandSpawnTarget != null && sRandOpponentTarget != null)
			{
				TroopType tt = NSession.sm_Session.GetStageTroopType();
				NTroopsNo troopsNo = NCardTroopInven.sm_Instance.GetTroopsNo(tt);
				NCardData sRandData = null;
				// SummonRand spawns, on the caster's team, a card taken from a random opponent of
				// the owner's card group. The level is that opponent's level scaled by the percent
				// and rounded. For example, level 30 at 50% gives 15.
				NPlayer opponentTarget = sRandOpponentTarget.GetPlayerRand(
					m_Ability.m_Player.CardInst.CardData.m_CardGroup);
				if(opponentTarget != null)
				{
					sRandData = opponentTarget.CardInst.m_CardData;
				}
				if(sRandData != null)
				{
					NCardInstance spawnCardInst = new NCardInstance(sRandData);
					spawnCardInst.Card_Seq = (ulong)(1 + UnityEngine.Random.Range(0, 99999999));
					spawnCardInst.Level = Mathf.RoundToInt(
						opponentTarget.CardInst.Level * GetBuffPersent() * 0.01f);
					NPlayerStateInfo spawnInfo = sRandSpawnTarget.SpawnPlayer(
						spawnCardInst, false, true, m_CastPlayer.GetTeamFlag(), tt, troopsNo);
					if(spawnInfo != null && spawnInfo.m_Player != null)
					{
						spawnInfo.m_Player.m_DestroyOnDeath = true;
						spawnInfo.m_Player.SetPosition(
							m_CastPlayer.AttachNavGround(m_BuffPos));
						spawnInfo.m_Player.transform.rotation = m_CastPlayer.transform.rotation;
						sRandSpawnTarget.CreateDeckGauge(true, spawnInfo);

						m_TargetPlayer = spawnInfo.m_Player;
						m_InitSpawn = spawnInfo.m_Player.gameObject;
						m_InitEffect = SpawnBuffEffect(
							(int)m_BuffData.m_BuffTypeData.m_BeginBuffPath,
							spawnInfo.m_Player.gameObject);
					}
				}
			}
			break;
			
		case NBuffType.MakeAgo:
			NCardManager mAgoTarget = null;
			if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
			{
				mAgoTarget = NDeckManager.sm_Instance;
			}
			else
			{
				mAgoTarget = NEnemyManager.sm_Instance;
			}
			if(mAgoTarget != null && NDataManager.sm_Instance != null)
			{
				TroopType tt = NSession.sm_Session.GetStageTroopType();
				NTroopsNo troopsNo = NCardTroopInven.sm_Instance.GetTroopsNo(tt);
				NCardData cData = null;
				// A positive buff value selects the summoned card from the data table. Otherwise
				// the caster's own card is copied. The level is scaled from the caster's level.
				if((float)m_BuffData.m_BuffValue > 0.0f)
				{
					cData = NDataManager.sm_Instance.FindCardData(
						Mathf.RoundToInt((float)m_BuffData.m_BuffValue));
				}
				else
				{
					cData = m_CastPlayer.CardInst.CardData;
				}
				if(cData != null)
				{
					NCardInstance spawnCardInst = new NCardInstance(cData);
					spawnCardInst.Card_Seq = (ulong)(1 + UnityEngine.Random.Range(0, 99999999));
					spawnCardInst.Level = Mathf.RoundToInt(
						m_CastPlayer.CardInst.Level * GetBuffPersent() * 0.01f);
					NPlayerStateInfo spawnInfo = mAgoTarget.SpawnPlayer(
						spawnCardInst, false, true, m_CastPlayer.GetTeamFlag(), tt, troopsNo);
					if(spawnInfo != null && spawnInfo.m_Player != null)
					{
						spawnInfo.m_Player.m_DestroyOnDeath = true;
						// The summon can neither use skills nor ultimates. It becomes
						// m_TargetPlayer, which AngrySand later looks up to explode at its
						// position.
						spawnInfo.m_Player.m_Ai.LockSkillAttack = true;
						spawnInfo.m_Player.m_Ai.LockUltimate = true;
						spawnInfo.m_Player.SetPosition(
							m_CastPlayer.AttachNavGround(m_BuffPos));
						spawnInfo.m_Player.transform.rotation = m_CastPlayer.transform.rotation;
						mAgoTarget.CreateDeckGauge(true, spawnInfo);
						
						m_TargetPlayer = spawnInfo.m_Player;
						m_InitSpawn = spawnInfo.m_Player.gameObject;
						m_InitEffect = SpawnBuffEffect(
							(int)m_BuffData.m_BuffTypeData.m_BeginBuffPath,
							spawnInfo.m_Player.gameObject);
					}
				}
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.Projection:
			if(NConstants.sm_Instance)
			{
				m_Ability.m_Player.SkipRecoverShader = true;
				m_Ability.m_Player.SetFadeShader();
			}			
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData);
			break;

		case NBuffType.SpaceBlade:
			break;
			
		case NBuffType.HideCritical:
			// Only phase 1 fades the owner, when NConstants exists, locks base attacks and resets
			// the AI. The phase value is not advanced here.
			if(m_BuffPhase == 1)
			{
				if(NConstants.sm_Instance)
				{
					m_Ability.m_Player.SkipRecoverShader = true;
					m_Ability.m_Player.SetFadeShader();
				}
				m_Ability.m_Player.m_Ai.LockBaseAttack = true;
				m_Ability.m_Player.m_Ai.SetAiState_None();
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.Neurotoxin:// 신경독
		case NBuffType.Captivation:// 매혹의 주문
			// The owner drops its targets. Then every enabled opponent that targets the owner has
			// its whole target list cleared. Only Neurotoxin also locks skills and ultimates.
			m_Ability.m_Player.m_Ai.m_TargetList.Clear();
			m_Ability.m_Player.m_Ai.SetAiState_None();
			
			NCardManager neuroOpponentTarget = null;
			if(m_Ability.m_Player.GetTeamFlag() == NTeamFlag.User)
			{
				neuroOpponentTarget = NEnemyManager.sm_Instance;
			}
			else
			{
				neuroOpponentTarget = NDeckManager.sm_Instance;
			}
			if(neuroOpponentTarget != null)
			{
				for(int np=0;np<neuroOpponentTarget.m_PlayerList.Count;np++)
				{
					NPlayer player = neuroOpponentTarget.m_PlayerList[np].m_Player;					
					if(player == null)
						continue;
					if(player.m_PlayerState != NPlayerState.Enable)
						continue;
					if(player.m_Ai.m_TargetList == null)
						continue;
					for(int t=0;t<player.m_Ai.m_TargetList.Count;t++)
					{
						if(player.m_Ai.m_TargetList[t] == m_Ability.m_Player)
						{
							player.m_Ai.m_TargetList.Clear();
							break;
						}
					}					
				}
			}
			if(m_BuffData.m_BuffTypeData.m_BuffType == NBuffType.Neurotoxin)
			{
				m_Ability.m_Player.m_Ai.LockSkillAttack = true;
				m_Ability.m_Player.m_Ai.LockUltimate = true;
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.WaterJail:
			if(m_Ability.m_Player.m_Ai.IsSkillSync() == true)
			{
				m_Ability.m_Player.m_Ai.SyncStop();
			}
			m_Ability.m_Player.m_Ai.SetAiState_None();
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.StarBlessing:
			// StarBlessing skips a self-cast. The threshold is a share of the caster's max life.
			// Projectiles are sent only while the caster's HP is above it and the caster's skill
			// damage sum is positive.
			if(m_CastPlayer != null && m_CastPlayer != m_Ability.m_Player)
			{
				float maxHp = m_CastPlayer.m_Ability.GetTotalLifeMax() * GetBuffPersent() * 0.01f;
				if(maxHp < m_CastPlayer.m_Ability.Hp)
				{
					List<NPlayer> findList = new List<NPlayer>();
					findList.Add(m_Ability.m_Player);
					
					int skillBonusBuff = 0;
					int skillBonusDebuff = 0;
					NVitalDealType vitalDealType = NVitalDealType.None;
					if(m_CastPlayer)
					{
						m_CastPlayer.GetTotalSkillDamage(
							m_BySkillInst, null, out skillBonusBuff, out skillBonusDebuff,
							out vitalDealType, 0, false);
					}
					if(skillBonusBuff + skillBonusDebuff > 0)
					{
						m_Ability.StartCoroutine(BuffBegin_SpawnProjectileCo(m_CastPlayer, m_BySkillInst, findList, 
						skillBonusBuff + skillBonusDebuff, Mathf.FloorToInt(maxHp)));
					}
				}
				// The apply is reported on the caster's object, not on the owner, with the floored
				// threshold as its value.
				OnApplyBuff(this, m_CastPlayer.gameObject, m_BuffData, Mathf.FloorToInt(maxHp), buffApplyType);
			}
			break;

		case NBuffType.PollutionArea:// 오염지역
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
			
		case NBuffType.Assassination:
			if(m_BuffPhase == 1)
			{
				m_BuffPhase = 2;
			}
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;

		case NBuffType.Reload:
			NCardManager reloadTargetManager = null;
			if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
			{
				reloadTargetManager = NDeckManager.sm_Instance;
			}
			else
			{
				reloadTargetManager = NEnemyManager.sm_Instance;
			}
			if(reloadTargetManager != null)
			{
				List<NPlayer> findList = new List<NPlayer>();
				// Reload looks for allies of the caster within GetBuffValue of the caster. For
				// each enabled ally, it clears Cooling and CoolTime on all active skills and
				// applies the buff to that ally. Afterwards it deletes itself.
				reloadTargetManager.SearchPlayer(
					false, false, m_CastPlayer.transform.position, GetBuffValue(), findList, 0);
				for(int rp=0;rp<findList.Count;rp++)
				{
					NPlayer player = findList[rp];
					if(player == null)
						continue;
					if(player.m_PlayerState != NPlayerState.Enable)
						continue;
					List<NSkillInstance> skillInstList = player.m_SkillInven.ActiveSkillInstList;
					if(skillInstList != null)
					{
						for(int s=0;s<skillInstList.Count;s++)
						{
							if(skillInstList[s] != null)
							{
								skillInstList[s].Cooling = false;
								skillInstList[s].CoolTime = 0.0f;
							}
						}
					}
					OnApplyBuff(this, player.gameObject, m_BuffData, 0, buffApplyType);
				}
			}
			m_ForceDelete = true;
			break;

		case NBuffType.WhipOfPain:// 고통의 채찍
			m_InitEffect = SpawnBuffEffect(
				(int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
			// The lightning line component is read from the begin effect. Without it, no chain is
			// built.
			if(m_InitEffect != null)
			{
				m_BuffLine = m_InitEffect.GetComponent<NBuffLine>();
			}
			
			NCardManager findTargetManager = null;
			if(m_CastPlayer.GetTeamFlag() == NTeamFlag.User)
			{
				findTargetManager = NEnemyManager.sm_Instance;
			}
			else
			{
				findTargetManager = NDeckManager.sm_Instance;
			}
			if(m_BuffLine != null && m_BuffLine.m_LightningBolt != null &&
			   findTargetManager != null && NCineConfig.sm_Instance != null)
			{
				GameObject parent = NCineConfig.sm_Instance.GetSpawnRoot();
				m_BuffLine.m_LightningBolt.LightningPath.List.Clear();
				List<NPlayer> findList = new List<NPlayer>();
				findTargetManager.SearchPlayerChain(
					false, false, m_Ability.m_Player, GetBuffValue(), findList, 0);
				// A chain needs at least two players. For each player, an attach object is
				// parented under the spawn root and follows the player at hit height. It is added
				// in order as a lightning path point, along with the player.
				if(findList.Count > 1 && parent != null)
				{
					if(m_BuffLine.m_AttachParentList == null)
					{
						m_BuffLine.m_AttachParentList = new List<NAttachParent>();
					}
					if(m_BuffLine.m_AttachPlayerList == null)
					{
						m_BuffLine.m_AttachPlayerList = new List<NPlayer>();
					}
					for(int i=0;i<findList.Count;i++)
					{
						GameObject obj = new GameObject("BuffAttach" + i);
						if(obj == null)
							continue;
						
						NAttachParent parentAttach = obj.AddComponent<NAttachParent>();
						if(parentAttach == null)
							continue;
			
						parentAttach.transform.parent = parent.transform;
						parentAttach.m_AttachObj = findList[i].gameObject;
						parentAttach.m_Offset.y = findList[i].GetHitHeight();
						parentAttach.m_AttachPos = true;
						m_BuffLine.m_AttachParentList.Add(parentAttach);
						m_BuffLine.m_AttachPlayerList.Add(findList[i]);
						m_BuffLine.m_LightningBolt.LightningPath.List.Add(parentAttach.gameObject);
					}
				}
			}			
			break;
		case NBuffType.AngrySand:// 분노의 모래
			// AngrySand's damage is the owner's AP share plus its skill damage sum. It explodes
			// once around the owner.
			int skillDamagePersent = Mathf.FloorToInt(m_Ability.GetTotalApMax() * GetBuffPersent() * 0.01f);
			int skillBonusBuff1 = 0;
			int skillBonusDebuff1 = 0;
			NVitalDealType vitalDealType1 = NVitalDealType.None;
			if(m_Ability.m_Player)
			{
				m_Ability.m_Player.GetTotalSkillDamage(
					m_BySkillInst, null, out skillBonusBuff1, out skillBonusDebuff1,
					out vitalDealType1, 0, false);
			}
			SpawnExplosion(m_Ability.m_Player.transform.position,
				true, skillBonusBuff1 + skillBonusDebuff1 + skillDamagePersent, NApplyType.Enemy);
			
			// Every MakeAgo buff on the owner is flagged for deletion. Where it has a summoned
			// target, a second explosion with the same amount goes off at that target.
			for(int i=0;i<m_Ability.BuffInstList.Count;i++)
			{
				if(m_Ability.BuffInstList[i].BuffData.GetBuffType() == NBuffType.MakeAgo)
				{
					m_Ability.BuffInstList[i].ForceDelete = true;
					if(m_Ability.BuffInstList[i].TargetPlayer != null)
					{
						SpawnExplosion(m_Ability.BuffInstList[i].TargetPlayer.transform.position,
							true, skillBonusBuff1 + skillBonusDebuff1 + skillDamagePersent, NApplyType.Enemy);
					}
				}
			}
			break;
			
		case NBuffType.HeavySnow:
		case NBuffType.FireRing:
			// HeavySnow and FireRing compute the owner's skill damage against m_TargetPlayer for
			// the inactive-state explosion. The active state hides the icon and applies as a
			// debuff.
			if(m_BuffActivate == false)
			{
				int skillBonusBuff = 0;
				int skillBonusDebuff = 0;
				NVitalDealType vitalDealType = NVitalDealType.None;
				if(m_Ability.m_Player)
				{
					m_Ability.m_Player.GetTotalSkillDamage(
						m_BySkillInst, m_TargetPlayer, out skillBonusBuff, out skillBonusDebuff,
						out vitalDealType, 0, false);
				}
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position,
					true, skillBonusBuff + skillBonusDebuff, NApplyType.Enemy);
			}
			else
			{
				m_HideBuffIcon = true;
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff);
			}
			break;
			
		case NBuffType.SandFog:// 모래안개
			// SandFog applies no OnApplyBuff. The inactive state spawns a team explosion, and the
			// active state only hides its icon.
			if(m_BuffActivate == false)
			{
				m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position,
					true, 0, NApplyType.Team);
			}
			else
			{
				m_HideBuffIcon = true;
			}
			break;
			
		case NBuffType.Devil_Curse:
			if(m_BuffActivate == true)
			{
				OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.DeBuff, "Devil_Ability");
			}
			break;
		case NBuffType.SwordEnergyRelease:
			m_HideBuffIcon = true;
			break;
		default:
			// Types without a case apply with overlap 0 and the team-based kind.
			OnApplyBuff(this, m_Ability.gameObject, m_BuffData, 0, buffApplyType);
			break;
		}
		// The base BuffBegin runs after the type-specific branch has set the fields it may read.
		base.BuffBegin();
	}
	#endregion
}

/*
 * Reactions of a buff instance to skill and buff events, each switching on the buff type in
 * m_BuffData. A skill use can restore mana, add a hidden or passive copy of the buff, raise a
 * stack value or deal damage; post-skill marks a buff for deletion; the ratio hook scales an
 * affinity ratio; the add-buff hook copies or removes an incoming buff; the overlap hook decides
 * whether stacking goes ahead. Types without a case leave state untouched.
 */
using UnityEngine;

public partial class NRealTurnBuffInstance : NBuffInstance
{
	//스킬후 처리

		/// <summary>
		/// 버프의 스킬발동시 처리
		/// </summary>
		/// <param name="skill_idx"> 실제 발동된 스킬 인덱스임 </param>
		public override void OnBuffNotify_OnSkill( NSkillData skillData, int skill_idx )
		{
			if( skillData == null ) return;
	
			switch( m_BuffData.m_BuffTypeData.m_BuffType )
			{
				case NBuffType.IR_ManaRecycle:
					{
						//소모되는 마나의 n% 만큼 회복
						int iRestoreValue = Mathf.FloorToInt( m_Ability.m_Player.m_Ability.GetSpendMana( skillData ) * GetBuffPersent() * 0.01f );
						if( iRestoreValue > 0 )
						{
							if( m_Ability.GetRecoverEnableState() == true )
							{
								m_Ability.m_Player.TakeDamage( NVitalDealType.Recover, -iRestoreValue, 0, m_CastPlayer, m_BySkillInst, true );
							}
							else OnApplyBuff( this, m_Ability.gameObject, m_BuffData, iRestoreValue, NVitalDealType.Recover, string.Empty );
						}
					}
					break;

				// Only while this instance is inactive and for skills that are neither ultimate
				// nor Base type, a copy of the same buff data is added to the owner, with its icon
				// hidden.
				case NBuffType.IN_ChainBall:
					// 궁극기를 제외한 모든 스킬 적용시 패시브 버프의 버프(서치 상태로만 변경)
					
					if( m_BuffActivate == false && m_Ability.m_Player.m_Ai.IsUltimateSkill( skillData ) == false && skillData.m_SkillType != NSkillType.Base )
					{
						NBuffInstance searchBuff = m_Ability.AddBuffInstance( m_CastPlayer, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true, true );
						if( searchBuff != null ) searchBuff.HideBuffIcon = true;
					}
					break;

				// Same conditions as above, but the added copy keeps its icon.
				case NBuffType.IH_RichVein:
				// 궁을 제외한 모든 스킬적용시 패시브 버프 적용
				
					if( m_BuffActivate == false && m_Ability.m_Player.m_Ai.IsUltimateSkill( skillData ) == false && skillData.m_SkillType != NSkillType.Base )
						m_Ability.AddBuffInstance( m_CastPlayer, m_Ability.m_Player, m_BuffData, m_BySkillInst, m_ByItemInst, Vector3.zero, true, true );
					break;

				case NBuffType.IW_FairyTear:
					// 궁을 제외한 모든 대미지 행동 스킬적용마다 값이 증가.최대 max 까지.
					if( m_BuffActivate == false && m_Ability.m_Player.m_Ai.IsUltimateSkill( skillData ) == false && skillData.m_SkillType != NSkillType.Base )
					{
						// Effect is value × stacks, rounded and clamped to 0..max; OnApplyBuff
						// fires only if the stack raised it. Example: value 3, max 10: stacks 3→4
						// gives 9→10 and fires, 4→5 gives 10→10 and does not.
						int nbefore = Mathf.Clamp( Mathf.RoundToInt(GetBuffValue() * m_OverlapCount), 0, Mathf.RoundToInt(GetBuffMax()) );
						m_OverlapCount++; 
						int nafter = Mathf.Clamp( Mathf.RoundToInt(GetBuffValue() * m_OverlapCount), 0, Mathf.RoundToInt(GetBuffMax()) );

						if( nafter > nbefore )
						{
							OnApplyBuff( this, m_Ability.gameObject, m_BuffData, 0, NVitalDealType.Buff, string.Empty );
						}
					}
					break;
					
				case NBuffType.BurnInside:
					// 스킬 마다 하는 행동력의 n%만큼 대미지
					// 사용 상대의 버프량 적용.
					if( (int)skillData.m_SpendMp > 0 )
					{	
						// 사용 상대의 버프량 적용.
						int applyDamage = Mathf.FloorToInt( (int)skillData.m_SpendMp * GetBuffPersent() * 0.01f * (m_OverlapCount+1) );
						// Damage is floor(MP spent × percent × 0.01 × (stacks + 1)); 40 MP at 10%
						// with 1 stack gives 8. It passes through TryOnHitDamage, and the sum of
						// its defence and attack parts is dealt to the owner, who is also named as
						// the attacker.
						int resultDef;
						int resultAd;
						NVitalDealType resultDealType = NVitalDealType.DeBuff;
						m_Ability.OnBuffNotify_TryOnHitDamage( m_Ability.m_Player, BySkillInst, 0, applyDamage, resultDealType, out resultDef, out resultAd, out resultDealType );

						m_Ability.m_Player.TakeDamage( GetDealType(), 0, resultDef + resultAd, m_Ability.m_Player, m_BySkillInst, false );
						OnApplyBuff( this, m_Ability.gameObject, m_BuffData, resultDef + resultAd, resultDealType, string.Empty );
					}
					break;
			}
		}
		
		public override void OnBuffNotify_OnPostSkill( NSkillData skillData, int skill_idx )
		{
			if( skillData == null ) return;
	
			switch( m_BuffData.m_BuffTypeData.m_BuffType )
			{
				case NBuffType.SwordEnergyRelease:
					{
						// A SwordEnergyRelease buff is flagged for deletion once its skill has
						// resolved.
						m_ForceDelete = true;
					}
					break;
			}
		}
		
		
		//비율에 대해 변경.
		public override void OnBuffNotify_AttributeRatio( bool advantageous, float curRatio, out float newRatio )
		{
			// Without a matching type and advantage, the ratio comes back unchanged.
			newRatio = curRatio;
			
			switch( m_BuffData.m_BuffTypeData.m_BuffType )
			{
				case NBuffType.AtomAmplification:
					{
						if( advantageous == true )	// 목표 : 상성 버프
						{
							// Example: ratio 1.5 at 20% becomes 1.8.
							newRatio += curRatio * GetBuffPersent() * 0.01f;
						}
					}
					break;
					
				case NBuffType.ElementDestruction:
					{	// 상성에 유효한 컷 보정 버프
						if( advantageous == true )
						{
							// Lowers the ratio by the percentage and keeps it between 0 and its
							// old value; 1.5 at 20% becomes 1.2.
							newRatio = Mathf.Clamp( newRatio - curRatio * GetBuffPersent() * 0.01f, 0.0f, newRatio );
						}
					}
					break;
			}
		}
		
		public override void OnBuffNotify_OnAddBuff( NBuffInstance newBuffInst )
		{
			switch( m_BuffData.m_BuffTypeData.m_BuffType )
			{
				case NBuffType.AtomCopy:
					// X 상태이상이 적용 시 상태이상이 적용된 플레이어에게 상태이상 A 적용.
					{
						// A cleanable incoming buff is also added to its own caster, if the caster
						// can receive it, with this buff's owner as the new caster.
						if( newBuffInst != null && newBuffInst.BuffData.m_BuffTypeData.m_CleanAble == true &&
							newBuffInst.CastPlayer != null && newBuffInst.CastPlayer.m_Ability.GetDeBuffEnableState( newBuffInst.BuffData ) == true )
						{
							newBuffInst.CastPlayer.m_Ability.AddBuffInstance( m_Ability.m_Player, newBuffInst.CastPlayer, 
								newBuffInst.BuffData, newBuffInst.BySkillInst, 
								newBuffInst.ByItemInst, newBuffInst.BuffPos, newBuffInst.BuffActivate, false );
						}
					}
					break;

				case NBuffType.AtomDecomposition:
					// X 상태가 발생시 그 상태를 제거함과 동시에 X 상태를 시전한 자의 공격력의 n% 만큼 대미지
					
					if( newBuffInst != null && newBuffInst.BuffData.m_BuffTypeData.m_CleanAble == false )
					{
						// A non-cleanable incoming buff is removed at once, and the owner takes
						// floor(this caster's maximum total attack × percent × 0.01) as damage.
						newBuffInst.ForceDelete = true;
						
						if( m_CastPlayer != null )
						{
							int iDamageValue = Mathf.FloorToInt( m_CastPlayer.m_Ability.GetTotalAdMax( null ) * GetBuffPersent() * 0.01f );
							if( iDamageValue > 0 )
							{
								m_Ability.m_Player.TakeDamage( GetDealType(), 0, iDamageValue, m_CastPlayer, m_BySkillInst, true );
								OnApplyBuff( this, m_Ability.gameObject, m_BuffData, iDamageValue, GetDealType(), string.Empty );
							}
						}
					}
					break;
			}
		}
		
		//중복적용 발동.
		//최초 신규 생성시에도 발동됨.
		
		public override bool OnBuffNotify_OverLap()
		{
			// Returns false for Airbone and Referee in every case and for the conditions below,
			// and true for all other cases.
			switch( m_BuffData.m_BuffTypeData.m_BuffType )
			{
				case NBuffType.Airbone:
				case NBuffType.Referee:
					return false;
					
				case NBuffType.HorizonOfVoid:
					{
						// X 상태이상이 2회 중첩되면 추가발동한다.
						if( m_OverlapCount >= 2 && m_BuffPhase == 1 )
						{
							// Phase 2 stops this second effect from firing again; m_BuffValue,
							// rounded, is used as the id of the buff to look up, which goes to the
							// target with its icon hidden before this buff deletes itself.
							m_BuffPhase = 2;
							NBuffData newBuffData = NDataManager.sm_Instance.FindBuffData( Mathf.RoundToInt((float)m_BuffData.m_BuffValue) );
							if( m_TargetPlayer != null && newBuffData != null && m_TargetPlayer.m_Ability.GetDeBuffEnableState( newBuffData ) == true )
							{
								NBuffInstance bufffInst = m_TargetPlayer.m_Ability.AddBuffInstance( m_Ability.m_Player, m_TargetPlayer, newBuffData, m_BySkillInst, m_ByItemInst, m_Ability.transform.position, false, true );
								if( bufffInst != null ) bufffInst.HideBuffIcon = true;
							}
							m_ForceDelete = true;
							return false;
						}
					}
					break;
					
				case NBuffType.StarNest:
					{
						// A StarNest buff that is active and in phase 2 refuses to stack.
						if( m_BuffActivate == true && m_BuffPhase == 2 ) return false;
					}
					break;
					
				case NBuffType.SandFog:
				case NBuffType.CallOfIce:
					{
						// SandFog and CallOfIce stack only while active.
						if( m_BuffActivate == false ) return false;
					}
					break;
			}
			
			return true;
		}
		
		public override int OnBuffNotify_SkillMecanim( NSkillData skillData )
		{
			if( skillData == null ) return 0;
			
			// The first entry of the skill's mecanim list is returned; a null skill or an empty or
			// null list gives 0.
			if( skillData.m_MecanimList != null && skillData.m_MecanimList.Length > 0 )
				return skillData.m_MecanimList[0];
			return 0;
		}
}

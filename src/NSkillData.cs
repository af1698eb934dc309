/*
 * Holds one skill's table row, most values in ObscuredTypes wrappers, and turns its integer ids
 * into buff, on-hit, projectile and explosion records by asking the NDataManager singleton on
 * every property read, with no caching. GetApplySkillRage derives an effect radius from those
 * records' prefabs and keeps it in the non-saved m_ApplySkillRage. GetSkillDesc fills the
 * localized description template with level-scaled damage from GetDamage, AD and AP bonuses from
 * the caller's ability object, and buff names, durations and maximums from the private helpers,
 * each wrapped in color tags. Static helpers give enhancement costs that grow linearly with level.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class NSkillData
{
	public int m_SkillIndex;
	/// <summary>
	/// The ObscuredTypes wrappers convert implicitly to their plain types, which is how these
	/// fields are used below in arithmetic, string checks and Localize calls.
	/// </summary>
	public ObscuredString m_SkillNSID;
	public ObscuredString m_SkillDesc;
	public NSkillDescType m_SkillDescType;
	public ObscuredFloat m_AttackRage;
	public ObscuredInt m_SpendHp;
	public ObscuredInt m_SpendMp;
	public ObscuredBool m_CertainPos;
	public ObscuredInt m_Mecanim0;
	public ObscuredInt m_Mecanim1;
	public ObscuredInt m_Mecanim2;
	public ObscuredInt m_CardGroup0;
	public ObscuredInt m_CardGroup1;
	public ObscuredInt m_CardGroup2;
	public ObscuredInt m_CardGroup3;
	public ObscuredInt m_SkillPriority;
	public ObscuredInt m_Damage;
	public NApplyType m_ApplyType;
	public NSkillType m_SkillType;
	public NDamageType m_DamageType;
	public ObscuredBool m_DamageDisable;
	public ObscuredInt m_SkillFactorId;
	public ObscuredFloat m_ADFactor;
	public ObscuredFloat m_APFactor;
	public ObscuredFloat m_CoolTime;
	public ObscuredFloat m_CoolFactor;
	public NTargetingType m_TargetingType;
	public ObscuredInt m_SelfBuffDataId;
	public ObscuredInt m_TarBuffDataId;
	public ObscuredInt m_OnHitDataId;
	public ObscuredInt m_ProjectileDataId;
	public ObscuredInt m_ExplosionDataId;
	public ObscuredInt m_ExpFlashDataId;
	public ObscuredInt m_ExpReFlashDataId;
	public NAutoSkillFlag m_AutoSkillFlag;
	public ObscuredString m_IconSpriteName;
	/// <summary>
	/// Not a path itself but an integer key; GetSkillAtlas turns it into a path through
	/// FindStringDataMap.
	/// </summary>
	public int m_IconAtlasPath;

	//Non-Save-Data
	public float m_ApplySkillRage = 0f;

	/// <summary>
	/// Builds a new three-element array from the three mecanim fields on each read, so callers get
	/// a fresh copy every time.
	/// </summary>
	public int[] m_MecanimList
	{
		get 
		{
			int[] array = new int[3];

			array[0] = m_Mecanim0;
			array[1] = m_Mecanim1;
			array[2] = m_Mecanim2;

			return array;
		}
	}

	/// <summary>
	/// Same pattern as m_MecanimList, with four card group ids in field order.
	/// </summary>
	public int[] m_CardGroupList
	{
		get 
		{
			int[] array = new int[4];

			array[0] = m_CardGroup0;
			array[1] = m_CardGroup1;
			array[2] = m_CardGroup2;
			array[3] = m_CardGroup3;

			return array;
		}
	}

	/// <summary>
	/// Lazily computes the radius the skill affects and stores it in m_ApplySkillRage; a value of
	/// zero or less means "not yet known", so any path that leaves it at zero runs the lookup and
	/// asset load again on the next call.
	/// </summary>
	public float GetApplySkillRage()
	{
		if(m_ApplySkillRage <= 0f)
		{
			switch(m_TargetingType)
			{
			// Melee types leave the radius at 0, so callers get 0 here.
			case NTargetingType.Melee:
			case NTargetingType.MeleeSpot:
			{
			}break;
			case NTargetingType.Projectile:
			case NTargetingType.ProjectileCenter:
			case NTargetingType.ProjectileSpawn:
			case NTargetingType.ProjectileSpot:
			{
				NProjectileData projectileData = m_ProjectileData;
				if(projectileData != null)
				{
					// For a projectile, the radius is read from the prefab of its projectile; if
					// the data, prefab or area component is missing, the cache stays 0.
					GameObject projectileObject = AssetLoader.LoadAsset<GameObject>(projectileData.m_ProjectilePrefab, true, GameLoad.CachingType.Mortality_LoadStep);
					if(projectileObject != null)
					{
						NExplosionAreaSerch areaSerch = projectileObject.GetComponentInChildren<NExplosionAreaSerch>();
						if(areaSerch != null)
						{
							// Takes the larger horizontal extent of the collider's target scale,
							// ignoring y; for example a scale of (3, 1, 5) gives 5.
							m_ApplySkillRage = Mathf.Max(areaSerch.m_ColliderScaleTo.x, areaSerch.m_ColliderScaleTo.z);
						}

					}
				}
			}break;
			case NTargetingType.Explosion:
			case NTargetingType.ExplosionCenter:
			case NTargetingType.ExplosionSpawn:
			case NTargetingType.ExplosionSpot:
			{
				NExplosionData explosionData = m_ExplosionData;

				// Fallback order for the explosion source: the skill's own explosion id first,
				// then the self buff's type data, then the target buff's; the first one found
				// wins.
				if(explosionData == null && m_SelfBuffData != null && m_SelfBuffData.m_BuffTypeData != null)
					explosionData = m_SelfBuffData.m_BuffTypeData.m_ExpData;

				if(explosionData == null && m_TarBuffData != null && m_TarBuffData.m_BuffTypeData != null)
					explosionData = m_TarBuffData.m_BuffTypeData.m_ExpData;

				if(explosionData != null)
				{
					GameObject explosionObject = AssetLoader.LoadAsset<GameObject>(explosionData.m_ExplosionPrefab, true, GameLoad.CachingType.Mortality_LoadStep);
					if(explosionObject != null)
					{
						NExplosionAreaSerch areaSerch = explosionObject.GetComponentInChildren<NExplosionAreaSerch>();
						if(areaSerch != null)
						{
							m_ApplySkillRage = Mathf.Max(areaSerch.m_ColliderScaleTo.x, areaSerch.m_ColliderScaleTo.z);
						}

					}
				}
			}break;
			// Random explosions use the skill's attack range directly; if that is 0 or less, this
			// is redone on every call.
			case NTargetingType.ExplosionRand:
			{
				m_ApplySkillRage = m_AttackRage;
			}break;
			}
		}

		// Types not listed in the switch fall through and return 0.
		return m_ApplySkillRage;
	}

	/// <summary>
	/// These lookup properties each call into the data manager on every access, so code reading one
	/// repeatedly, as the explosion branch above does, repeats the lookup each time.
	/// </summary>
	public NBuffData m_SelfBuffData
	{
		get{ return NDataManager.sm_Instance.FindBuffData(m_SelfBuffDataId); }
	}

	public NBuffData m_TarBuffData
	{
		get{ return NDataManager.sm_Instance.FindBuffData(m_TarBuffDataId); }
	}

	public NOnHitData m_OnHitData
	{
		get{ return NDataManager.sm_Instance.FindOnHitData(m_OnHitDataId); }
	}

	public NProjectileData m_ProjectileData
	{
		get{ return NDataManager.sm_Instance.FindProjectileData(m_ProjectileDataId); }
	}

	public NExplosionData m_ExplosionData
	{
		get{ return NDataManager.sm_Instance.FindExplosionData(m_ExplosionDataId); }
	}

	public NExplosionData m_ExpFlashData
	{
		get{ return NDataManager.sm_Instance.FindExplosionData(m_ExpFlashDataId); }
	}

	public NExplosionData m_ExpReFlashData
	{
		get{ return NDataManager.sm_Instance.FindExplosionData(m_ExpReFlashDataId); }
	}

	/// <summary>
	/// Returns null when the data manager instance is absent, the loaded object is null, or it
	/// carries no UIAtlas component.
	/// </summary>
	public UIAtlas GetSkillAtlas()
	{
		UIAtlas retAtlas = null;

		if(NDataManager.sm_Instance != null)
		{
			string path = NDataManager.sm_Instance.FindStringDataMap(m_IconAtlasPath);
			GameObject atlasObject = AssetLoader.LoadAsset<GameObject>(path, true, GameLoad.CachingType.Mortality_LoadStep);

			if (atlasObject != null)
			{
				retAtlas = atlasObject.GetComponent<UIAtlas>();
			}
		}

		return retAtlas;
	}

	public string GetSkillSpriteName()
	{
		// An unset icon name falls back to the "skEmpty" sprite.
		if(string.IsNullOrEmpty(m_IconSpriteName))
			return "skEmpty";

		return m_IconSpriteName;
	}

	//Parsing
	public NTargetingType StrToTargetingType(string str)
	{
		// Enum.Parse is case-sensitive, also accepts numeric text such as "3" even for undefined
		// values, and throws on null, empty or unknown names; any such exception is logged and
		// mapped to None.
		NUtil.StrTrim(str);

		NTargetingType type = NTargetingType.None;
		try
		{
			type = (NTargetingType)Enum.Parse(typeof(NTargetingType), str);
		}
		catch(Exception)
		{
			Debug.LogErrorFormat("StrToTargetingType Error, Can not find {0}", str);
			return NTargetingType.None;
		}

		return type;
	}

	/// <summary>
	/// Same parse-or-None pattern as StrToTargetingType, for NApplyType.
	/// </summary>
	public NApplyType StrToApplyType(string str)
	{
		NUtil.StrTrim(str);

		NApplyType damageType = NApplyType.None;
		try
		{
			damageType = (NApplyType)Enum.Parse(typeof(NApplyType), str);
		}
		catch(Exception)
		{
			Debug.LogErrorFormat("StrToApplyType Error, Can not find {0}", str);
			return NApplyType.None;
		}

		return damageType;
	}

	/// <summary>
	/// Same parse-or-None pattern, for NDamageType.
	/// </summary>
	public NDamageType StrToDamageAttribute(string str)
	{
		NUtil.StrTrim(str);

		NDamageType attr = NDamageType.None;
		try
		{
			attr = (NDamageType)Enum.Parse(typeof(NDamageType), str);
		}
		catch(Exception)
		{
			Debug.LogErrorFormat("StrToDamageAttribute Error, Can not find {0}", str);
			return NDamageType.None;
		}

		return attr;
	}

	/// <summary>
	/// Returns empty rather than null when no name key is set; otherwise the text NUtil.Localize
	/// produces for the key.
	/// </summary>
	public string GetSkillName()
	{
		if(!string.IsNullOrEmpty(m_SkillNSID))
			return NUtil.Localize(m_SkillNSID.ToString());

		return string.Empty;
	}
	
	/// <summary>
	/// Builds the tooltip text for the skill at a level; ability may be null, in which case the
	/// stat ratio stays 1 and the AD and AP bonuses stay 0. The color strings are bracketed hex
	/// tags, and the ones with "+" put a literal plus sign before the bonus number.
	/// </summary>
	public string GetSkillDesc(NAbilityBase ability, int skillLevel)
	{
		string retDesc = string.Empty;

		//색: 흰색,
		string colorWhite = "[ffffff]";
		//색: 살구색,
		string colorDamage = "[eeb25a]";
		//색: 주황색,
		string colorSkillValue = "[ff8c00]+";
		//색: 연두색,
		string colorSkillValue2 = "[99ff99]+";
		//색: 연한 회색
		string colorTime = "[a0acbd]";
		//색: 연한 녹색
		string colorSkillToolTipLimit = "[39ffbb]";
		//색: 노란색
		string colorBuffName = "[ffff00]";
		//색: 진한 주황색
		string colorBuffMax = "[ff7800]";

		//job ratio
		float skillStatRatio = 1f;
		// The stat ratio comes from the job type of the player's current card, and only multiplies
		// the base damage, not the AD or AP bonuses.
		if(ability != null && ability.m_Player != null && ability.m_Player.CardInst != null)
			skillStatRatio = ability.GetStatRatio(ability.m_Player.CardInst.CardData.m_JobType);

		// The bonuses are computed from the level as passed in, before the clamp below, so an
		// out-of-range level reaches the ability methods unchanged.
		int totalSkillAd = 0;
		if(ability != null)
			totalSkillAd = ability.GetTotalSkillAdDamage(skillLevel, this);

		int totalSkillAp = 0;
		if(ability != null)
			totalSkillAp = ability.GetTotalSkillApDamage(skillLevel, this);

		// From here on the level is limited to 1..MAX_SKILL_LEVEL for the damage and buff values
		// shown.
		skillLevel = Mathf.Clamp(skillLevel, 1, NConstantsCS.SkillDefine.MAX_SKILL_LEVEL);

		// A skill with no description type gets a fixed placeholder text instead of a template.
		if(m_SkillDescType != NSkillDescType.None)
		{
			// If localization yields nothing, the raw description key itself is used as the
			// template.
			string skillDesc = NUtil.Localize(m_SkillDesc);
			if(string.IsNullOrEmpty(skillDesc))
				skillDesc = m_SkillDesc;
			
			// Each case passes a fixed argument list to string.Format, so the template's
			// placeholders {0}, {1}, … must match that order; an index past the last argument
			// makes string.Format throw. Types without a case leave the result empty.
			switch (m_SkillDescType)
			{
			case NSkillDescType.None:
				retDesc = skillDesc;
				break;
			// DAP folds everything into one number: with m_Damage 100 at level 3 (GetDamage 120),
			// ratio 1.5, AD bonus 30 and AP bonus 20, the value is 120 × 1.5 + 50 = 230.
			case NSkillDescType.DAP:
				retDesc = string.Format(skillDesc,
					colorDamage + ((Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio + totalSkillAd + totalSkillAp)) + colorWhite)
					);
				break;
			case NSkillDescType.DAP_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + ((Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio + totalSkillAd + totalSkillAp)) + colorWhite),
					colorBuffName + GetTarBuffName(skillLevel) + colorWhite
					);
				break;
			// The Def_ cases, unlike DAP, show base damage × ratio alone, followed by the AD
			// and/or AP bonus as separate arguments.
			case NSkillDescType.Def_Ad:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ap:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_SBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					colorBuffName + GetSelfBuffName(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					colorBuffName + GetTarBuffName(skillLevel) + colorWhite
					);
				break;
			// The damage type appears as a localized name looked up by key, for example
			// "DamageType_Fire".
			case NSkillDescType.Def_Ad_Ap_Att:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString())
					);
				break;
			case NSkillDescType.Def_Ad_Ap_Att_SBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString()),
					colorBuffName + GetSelfBuffName(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_Att_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString()),
					colorBuffName + GetTarBuffName(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_Att_SSec_SBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString()),
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite,
					colorBuffName + GetSelfBuffName(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_Att_TSec_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString()),
					colorTime + GetTarBuffTime(skillLevel) + colorWhite,
					colorBuffName + GetTarBuffName(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.Def_Ad_Ap_Att_SBuf_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString()),
					colorBuffName + GetSelfBuffName(skillLevel) + colorWhite,
					colorBuffName + GetTarBuffName(skillLevel) + colorWhite
					);
				break;
			// In the SM cases the buff maximum and time come before the damage type, so templates
			// for these types expect a different argument order from the Def_Ad_Ap_Att_ cases.
			case NSkillDescType.Def_Ad_SM_SSec_Att:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorBuffMax + GetSelfBuffMax(skillLevel) + colorWhite,
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString())
					);
				break;
			case NSkillDescType.Def_Ap_SM_SSec_Att:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					colorBuffMax + GetSelfBuffMax(skillLevel) + colorWhite,
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString())
					);
				break;
			case NSkillDescType.Def_Ad_Ap_SM_SSec_Att:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					colorBuffMax + GetSelfBuffMax(skillLevel) + colorWhite,
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString())
					);
				break;
			case NSkillDescType.Def_Ad_Ap_TM_TSec_Att:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue + Mathf.FloorToInt(totalSkillAd) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					colorBuffMax + GetTarBuffMax(skillLevel) + colorWhite,
					colorTime + GetTarBuffTime(skillLevel) + colorWhite,
					NUtil.Localize("DamageType_" + m_DamageType.ToString())
					);
				break;
			case NSkillDescType.Def_Ap_SBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					(colorBuffName + GetSelfBuffName(skillLevel) + colorWhite)
					);
				break;
				
			case NSkillDescType.Def_Ap_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					(colorBuffName + GetTarBuffName(skillLevel) + colorWhite)
					);
				break;
			case NSkillDescType.Def_Ap_SM_SBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					(colorBuffMax + GetSelfBuffMax(skillLevel) + colorWhite),
					(colorBuffName + GetSelfBuffName(skillLevel) + colorWhite)
					);
				break;
			case NSkillDescType.Def_Ap_TM_TBuf:
				retDesc = string.Format(skillDesc,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite,
					colorSkillValue2 + Mathf.FloorToInt(totalSkillAp) + colorWhite,
					(colorBuffMax + GetTarBuffMax(skillLevel) + colorWhite),
					(colorBuffName + GetTarBuffName(skillLevel) + colorWhite)
					);
				break;
			// Buff-only types pass nothing but buff names, so their templates hold no damage
			// placeholders.
			case NSkillDescType.SBuf:
				retDesc = string.Format(skillDesc,
					(colorBuffName + GetSelfBuffName(skillLevel) + colorWhite)
					);
				break;
			case NSkillDescType.TBuf:
				retDesc = string.Format(skillDesc,
					(colorBuffName + GetTarBuffName(skillLevel) + colorWhite)
					);
				break;
			case NSkillDescType.SBuf_TBuf:
				retDesc = string.Format(skillDesc,
					(colorBuffName + GetSelfBuffName(skillLevel) + colorWhite),
					(colorBuffName + GetTarBuffName(skillLevel) + colorWhite)
					);
				break;
			case NSkillDescType.SSec:
				retDesc = string.Format(skillDesc,
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite
					);
				break;
			case NSkillDescType.TSec:
				retDesc = string.Format(skillDesc,
					colorTime + GetTarBuffTime(skillLevel) + colorWhite
					);
				break;
			// The buff duration is a float and is turned into text with default formatting, so 4.5
			// appears as "4.5" in the current culture.
			case NSkillDescType.SSec_Def:
				retDesc = string.Format(skillDesc,
					colorTime + (GetSelfBuffTime(skillLevel))+ colorWhite,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite
					);
				break;
			case NSkillDescType.TSec_Def:
				retDesc = string.Format(skillDesc,
					colorTime + (GetTarBuffTime(skillLevel)) + colorWhite,
					colorDamage + Mathf.FloorToInt(GetDamage(skillLevel) * skillStatRatio) + colorWhite
					);
				break;
			case NSkillDescType.SSec_SBuff:
				retDesc = string.Format(skillDesc,
					colorTime + GetSelfBuffTime(skillLevel) + colorWhite,
					colorBuffName + GetSelfBuffName(skillLevel) + colorWhite
					);
				break;
			}
			
		}
		else
		{
			retDesc = "SkillDescType None";
		}
		

		return retDesc;
	}
	
	/// <summary>
	/// Base damage grows by 10% of m_Damage for each level above 1 and is floored: m_Damage 95 at
	/// level 4 gives 95 × 1.3 = 123.5, returned as 123.
	/// </summary>
	public int GetDamage(int skillLevel)
	{
		// Levels of 1 or less come out as 0 here, so they keep the unscaled base damage.
		skillLevel = Mathf.Clamp(skillLevel-1, 0, skillLevel);
		
		return Mathf.FloorToInt((int)m_Damage *
		                        (1.0f + (skillLevel) * 0.1f));
	}

	/// <summary>
	/// Returns an empty string when the skill has no self buff; the last argument tells the buff
	/// whether the skill is passive.
	/// </summary>
	private string GetSelfBuffName(int skillLevel)
	{
		if(m_SelfBuffData != null)
			return m_SelfBuffData.GetBuffTypeDesc(1f, 0, 0, skillLevel, m_SkillType == NSkillType.Passive);

		return string.Empty;
	}

	private string GetTarBuffName(int skillLevel)
	{
		if(m_TarBuffData != null)
			return m_TarBuffData.GetBuffTypeDesc(1f, 0, 0, skillLevel, m_SkillType == NSkillType.Passive);

		return string.Empty;
	}

	/// <summary>
	/// Duration is the buff's base time scaled by the buff's own per-level amplifier; 0 when there
	/// is no self buff.
	/// </summary>
	private float GetSelfBuffTime(int skillLevel)
	{
		if(m_SelfBuffData != null)
			return m_SelfBuffData.m_BuffTime * m_SelfBuffData.GetSkillAmp(skillLevel);

		return 0;
	}

	private float GetTarBuffTime(int skillLevel)
	{
		if(m_TarBuffData != null)
			return m_TarBuffData.m_BuffTime * m_TarBuffData.GetSkillAmp(skillLevel);

		return 0;
	}

	/// <summary>
	/// Uses the same 10%-per-level scaling as GetDamage but without flooring, and needs both the
	/// buff and its type data, returning 0 otherwise.
	/// </summary>
	private float GetSelfBuffMax(int skillLevel)
	{
		skillLevel = Mathf.Clamp(skillLevel-1, 0, skillLevel);
		
		if(m_SelfBuffData != null && m_SelfBuffData.m_BuffTypeData != null)
			return m_SelfBuffData.m_BuffTypeData.m_BuffMaxValue *  (1.0f + (skillLevel) * 0.1f);

		return 0;
	}

	private float GetTarBuffMax(int skillLevel)
	{
		skillLevel = Mathf.Clamp(skillLevel-1, 0, skillLevel);
		if(m_TarBuffData != null && m_TarBuffData.m_BuffTypeData != null)
			return m_TarBuffData.m_BuffTypeData.m_BuffMaxValue *  (1.0f + (skillLevel) * 0.1f);

		return 0;
	}
	
	/// <summary>
	/// Index 0 is the default; any index outside 0..2 yields 0.
	/// </summary>
	public int GetMecanim(int idx = 0)
	{
		if(m_MecanimList == null)
			return 0;

		if (idx >= 0 && idx < m_MecanimList.Length)
		{
			return m_MecanimList[idx];
		}
		return 0;
	}
	
	/// <summary>
	/// Static damage maps to the same AD deal type as Ad; None and any unlisted type map to Max.
	/// </summary>
	public NVitalDealType GetVitalDealType()
	{
		switch(m_DamageType)
		{
		case NDamageType.Ad:
			return NVitalDealType.AdDamage;
		case NDamageType.Ap:
			return NVitalDealType.ApDamage;
		case NDamageType.Water:
			return NVitalDealType.WaterDamage;
		case NDamageType.Fire:
			return NVitalDealType.FireDamage;
		case NDamageType.Wind:
			return NVitalDealType.WindDamage;
		case NDamageType.Earth:
			return NVitalDealType.EarthDamage;
		case NDamageType.Dark:
			return NVitalDealType.DarkDamage;
		case NDamageType.Light:
			return NVitalDealType.LightDamage;
		case NDamageType.Super:
			return NVitalDealType.SuperDamage;
		case NDamageType.Static:
			return NVitalDealType.AdDamage;
		default:
			return NVitalDealType.Max;
		}
	}

	/// <summary>
	/// Each enhancement cost is (level − 1) × its constant factor, so level 1 costs 0 and a level
	/// below 1 gives a negative result.
	/// </summary>
	public static int GetSkillEnhanceGoldCost(int level)
	{
		int goldFactor = (level - 1) * NConstantsCS.SkillDefine.NORMAL_SKILL_ENHANCE_GOLD_FACTOR;
		return goldFactor;
	}
	public static int GetUltimateSkillEnhanceGoldCost(int level)
	{
		int ultiGoldFactor = (level - 1) * NConstantsCS.SkillDefine.ULTIMATE_SKILL_ENHANCE_GOLD_FACTOR;
		return ultiGoldFactor;
	}
	public static int GetDevilSkillEnhanceGoldCost(int level)
	{
		int devilFactor = (level - 1) * NConstantsCS.SkillDefine.DEVIL_SKILL_ENHANCE_GOLD_FACTOR;
		return devilFactor;
	}
	public static int GetSkillStoneCost(int level)
	{
		int skillStoneCost = (level - 1) * NConstantsCS.SkillDefine.NORMAL_SKILL_ENHANCE_STONE_FACTOR;
		return skillStoneCost;
	}
	public static int GetUltimateSkillStoneCost(int level)
	{
		int ultSkillStoneCost = (level - 1) * NConstantsCS.SkillDefine.ULTIMATE_SKILL_ENHANCE_STONE_FACTOR;
		return ultSkillStoneCost;
	}
	public static int GetDevilSkillStoneCost(int level)
	{
		// Unlike the other costs, the devil stone cost adds a flat 20, so level 1 already costs
		// 20.
		int devilSkillStoneCost = (level - 1) * NConstantsCS.SkillDefine.DEVIL_SKILL_ENHANCE_STONE_FACTOR + 20;
		return devilSkillStoneCost;
	}
}

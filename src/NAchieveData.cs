/*
 * Holds one achievement definition as an ordered list of detail steps, each pairing detail data
 * with a reward, and turns those steps into display text, progress counts and a shortcut scene.
 * GetAchieveTarget and GetAchieveDesc pick a localized format from the step's detail data. They
 * can swap in a numbered override format and method, then pass both to GetStepNsFormat to fill in
 * condition names and counts. Index lookups return null past the end of the list, and the public
 * accessors turn a missing step into an empty or None result. The StrTo helpers parse table
 * strings into enums, logging and returning None on failure.
 */
using System;
using System.Collections.Generic ;

public class NAchieveData
{
	public int m_AchieveDataIndex	;
	public bool m_Active ;
	public bool m_UsePostFormat ;
	public string m_NameNs;

	public NAchieveType m_AchieveType;
	public NAchieveRewardWay m_RewardWay ;

	/// <summary>
	/// The step count comes from the list itself, so it is 0 for an achievement with no steps.
	/// </summary>
	public int StepMax { get { return m_DetailStep.Count; } }

	/// <summary>
	/// Enum.Parse is case sensitive and throws on unknown names; the catch logs and returns None,
	/// so a bad table value never escapes as an exception. A numeric string parses to that value
	/// even if no member has it.
	/// </summary>
	public NAchieveRewardWay StrToAchieveRewardWayType(string str) 
	{ 
		NUtil.StrTrim( str, ' ');
    	NAchieveRewardWay returntype = NAchieveRewardWay.None ; 
		
        try
        {
	        returntype = ( NAchieveRewardWay ) Enum.Parse ( typeof (NAchieveRewardWay), str ) ;
        }
        catch ( Exception exe )
        {
	        UnityEngine.Debug.LogErrorFormat("StrToAchieveType Error, Can not find {0}", str);
			return NAchieveRewardWay.None ; 
        }
		
		return returntype ;
	}

    /// <summary>
    /// Same parse-and-fallback pattern as StrToAchieveRewardWayType, applied to the achievement
    /// type.
    /// </summary>
    public NAchieveType StrToAchieveType( string str ) 
    { 
	    NUtil.StrTrim( str, ' ');
    	NAchieveType returntype = NAchieveType.None ; 
		
	    try
	    {
		    returntype = ( NAchieveType ) Enum.Parse ( typeof ( NAchieveType ), str ) ;
	    }
	    catch ( Exception exe )
	    {
            UnityEngine.Debug.LogErrorFormat("StrToAchieveType Error, Can not find {0}", str);
			return NAchieveType.None ; 
	    }
		
	    return returntype ;
    }
    
	public enum NoticeGuiType { None, MessageBox, GrowStrong_01, GrowStrong_02, GrowStrong_03, GrowStrong_04, Max, };
	public NoticeGuiType m_GuiType;

    /// <summary>
    /// Unknown GUI names log an error and give None.
    /// </summary>
    public NoticeGuiType StrToNoticeGuiType( string str ) 
    { 
	    NUtil.StrTrim( str, ' ');
    	NoticeGuiType returntype = NoticeGuiType.None ; 
		
	    try
	    {
		    returntype = ( NoticeGuiType ) Enum.Parse ( typeof ( NoticeGuiType ), str ) ;
	    }
	    catch ( Exception exe )
	    {
            UnityEngine.Debug.LogErrorFormat("StrToNoticeGuiType Error, Can not find {0}", str);
			return NoticeGuiType.None ; 
	    }
		
	    return returntype ;
    }

	public bool m_Repeat;
	public uint m_Prerequisite ;
	public int m_Group 	;

	/// <summary>
	/// One step of the achievement. The Detail properties read through m_DetailData and fall back
	/// to None or an empty string when it is null. Target and description text are chosen by
	/// m_MethodType.
	/// </summary>
	public class DetailStep
	{
		public NAchieveDetailData m_DetailData ;
		public NRewardData m_RewardData ;

		public NAchieveDetailType DetailType { get { return m_DetailData != null ? m_DetailData.m_DetailType : NAchieveDetailType.None; } }
		public string DetailTitle { get { return m_DetailData != null ? m_DetailData.m_DetailTitleNs : string.Empty; } }
		public string DetailTarget { get { return m_DetailData != null ? m_DetailData.GetTargetNs(m_MethodType) : string.Empty; } }
		public string DetailDesc { get { return m_DetailData != null ? m_DetailData.GetDescNs(m_MethodType) : string.Empty; } }
		public NAchieveMethod m_MethodType;

		/// <summary>
		/// Condition values whose meaning depends on DetailType, as GetStepNsFormat reads them:
		/// card, item, stage, achievement or product ids, grades, or raw numbers. Its length is the
		/// goal for Condition-method progress.
		/// </summary>
		public uint[] m_Condition ;
		/// <summary>
		/// Goal for non-Condition progress, and a format argument for ConditionCount and Count
		/// text.
		/// </summary>
		public uint m_ConditionCount ; 

		/// <summary>
		/// 1-based index into the detail data's override lists; 0 means no override.
		/// </summary>
		public uint m_OverrideTarget ;
		public uint m_OverrideDesc ;
	}

	public List<DetailStep> m_DetailStep = new List<DetailStep> () ;
	
	/// <summary>
	/// Unlike the other parsers, this one does not call NUtil.StrTrim first.
	/// </summary>
	public static NAchieveMethod StrToAchieveMethod( string str )
	{ 
		NAchieveMethod returntype = NAchieveMethod.None ; 
			
		try
		{
			returntype = ( NAchieveMethod ) Enum.Parse ( typeof ( NAchieveMethod ), str ) ;
		}
		catch ( Exception exe )
		{
			UnityEngine.Debug.LogErrorFormat("StrToAchieveDetailType Error, Can not find {0}", str);
			return NAchieveMethod.None ; 
		}
			
		return returntype ;
	}

	/// <summary>
	/// Returns null when index is at or past the end of the step list.
	/// </summary>
	public DetailStep GetDetail(int index)
	{
		return index < m_DetailStep.Count ? m_DetailStep[index] : null;
	}
	/// <summary>
	/// Linear search returning the first non-null step whose DetailType matches, or null when none
	/// does.
	/// </summary>
	public DetailStep GetDetail(NAchieveDetailType detailType)
	{
		foreach (DetailStep step in m_DetailStep)
		{
			if (step != null && step.DetailType == detailType)
			{
				return step;
			}
		}
		return null;
	}
	public bool IsContainDetailType(NAchieveDetailType detailType)
	{
		return GetDetail(detailType) != null;
	}

	/// <summary>
	/// Builds a step's display string. For Condition and ConditionCount it resolves each condition
	/// value to a name by DetailType, skips values with no data or no name, and joins the rest with
	/// ", ". Condition fills {0} with the names, ConditionCount fills {0} with the names and {1}
	/// with m_ConditionCount, and Count fills {0} with m_ConditionCount. Any other method returns
	/// the format unchanged. For example, Adven_StageClear with two stages in chapter 2, slots 3
	/// and 4, gives "2-3, 2-4".
	/// </summary>
	private string GetStepNsFormat(DetailStep step, string string_format, NAchieveMethod methodType)
	{
		string stepName = string.Empty;
		if (methodType == NAchieveMethod.Condition || methodType == NAchieveMethod.ConditionCount)
		{
			// Without conditions or a data manager instance, stepName stays empty, but the format
			// is still filled below.
			if (step.m_Condition != null && NDataManager.sm_Instance != null)
			{
				foreach (uint param in step.m_Condition)
				{
					string name = string.Empty;
					switch (step.DetailType)
					{
						case NAchieveDetailType.Hero_Get:
						case NAchieveDetailType.Hero_Enhance:
						case NAchieveDetailType.Hero_Transcend:
						case NAchieveDetailType.Hero_Get_Lottery:
							NCardData cardData = NDataManager.sm_Instance.FindCardData((int)param);
							// continue moves on to the next condition value, so a missing card
							// adds nothing to the list.
							if (cardData == null) { continue; }
							name = cardData.GetCardNameNS();
							break;
						case NAchieveDetailType.Hero_Promote:
							NCardData maxGradeCardData = NDataManager.sm_Instance.FindCardData((int)param);
							if (maxGradeCardData == null) { continue; }
							name = maxGradeCardData.GetCardGradeNameNS();
							break;
						case NAchieveDetailType.Item_Get:
						case NAchieveDetailType.Item_Equip:
						case NAchieveDetailType.Item_Enhance:
						case NAchieveDetailType.Item_Combine:
						case NAchieveDetailType.Item_DevilContract:
						case NAchieveDetailType.Item_Amplify:
						case NAchieveDetailType.Item_RunEnhance:
						case NAchieveDetailType.Item_Get_Lottery:
						case NAchieveDetailType.Item_BuffAttach:
							NItemData itemData = NDataManager.sm_Instance.FindItemData((int)param);
							if (itemData == null) { continue; }
							name = (step.DetailType == NAchieveDetailType.Item_Combine_Grade ? itemData.GetItemGradeNameNS() : itemData.GetItemNameNS());
							break;
						// Grades 1 to 6 map to localized labels; any other value leaves name empty
						// and is left out.
						case NAchieveDetailType.Item_Combine_Grade:
							switch (param)
							{
								case 1: name = NUtil.Localize("Label_Item_Grade_1"); break;
								case 2: name = NUtil.Localize("Label_Item_Grade_2"); break;
								case 3: name = NUtil.Localize("Label_Item_Grade_3"); break;
								case 4: name = NUtil.Localize("Label_Item_Grade_4"); break;
								case 5: name = NUtil.Localize("Label_Item_Grade_5"); break;
								case 6: name = NUtil.Localize("Label_Item_Grade_6"); break;
							}
							break;
						case NAchieveDetailType.Epic_StageClear:
							NStageData epicData = NDataManager.sm_Instance.FindStageData((int)param);
							if (epicData == null) { continue; }
							// Epic stages show only the chapter, while adventure stages below show
							// chapter-slot.
							name = String.Format("{0}", epicData.m_Chapter);
							break;
						case NAchieveDetailType.Adven_StageClear:
							NStageData stageData = NDataManager.sm_Instance.FindStageData((int)param);
							if (stageData == null) { continue; }
							name = String.Format("{0}-{1}", stageData.m_Chapter, stageData.m_Slot);
							break;
						// The condition value itself is shown, with no lookup.
						case NAchieveDetailType.Adven_PerfectChapterClear_Easy:
						case NAchieveDetailType.Adven_PerfectChapterClear_Normal:
						case NAchieveDetailType.Adven_PerfectChapterClear_Epic:
							name = param.ToString();
							break;
						case NAchieveDetailType.Achieve_Clear:
							NAchieveData achieveData = NDataManager.sm_Instance.FindAchieveDataMap((int)param);
							if (achieveData == null) { continue; }
							name = NUtil.Localize(achieveData.m_NameNs);
							break;
						case NAchieveDetailType.Shop_Buy:
							NProductData productData = NDataManager.sm_Instance.FindProductData((int)param);
							if (productData == null) { continue; }
							name = NUtil.Localize(productData.m_ProductName);
							break;
						// Unlisted detail types show the raw condition value.
						default:
							name = param.ToString();
							break;
					}
					// Names A, B and C build up as "A", then "A, B", then "A, B, C".
					if (!string.IsNullOrEmpty(name))
					{
						if (string.IsNullOrEmpty(stepName))
						{
							stepName = name;
						}
						else
						{
							stepName += String.Format(", {0}", name);
						}
					}
				}
			}
		}
		// An empty format skips String.Format and is returned as is.
		if (!string.IsNullOrEmpty(string_format))
		{
			switch (methodType)
			{
				case NAchieveMethod.Condition:
					return String.Format(string_format, stepName);
				case NAchieveMethod.ConditionCount:
					return String.Format(string_format, stepName, step.m_ConditionCount);
				case NAchieveMethod.Count:
					return String.Format(string_format, step.m_ConditionCount);
			}
		}
		return string_format;
	}

	/// <summary>
	/// Returns an empty string when the step index is out of range.
	/// </summary>
	public string GetAchieveDetailTitle(int step_index)
	{
		DetailStep step = GetDetail(step_index);
		if (step == null) { return string.Empty; }
		
		return NUtil.Localize(step.DetailTitle);
	}

	/// <summary>
	/// Starts from the step's own method and target format. When m_OverrideTarget is positive and
	/// that override entry exists, both the method and the format are replaced before formatting. A
	/// positive index with no matching entry keeps the defaults.
	/// </summary>
	public string GetAchieveTarget(int step_index)
	{
        DetailStep step = GetDetail(step_index);
		if (step == null) { return string.Empty; }

		NAchieveMethod methodType = step.m_MethodType;
		string string_format = NUtil.Localize(step.DetailTarget);
		if (step.m_OverrideTarget > 0 && step.m_DetailData != null)
		{
			NAchieveDetailData.OverrideFormat target = step.m_DetailData.GetOverrideTargetNs((int)step.m_OverrideTarget);
			if (target != null)
			{
				methodType = target.method;
				string_format = NUtil.Localize(target.desc);
			}
		}

		return GetStepNsFormat(step, string_format, methodType);
	}

	/// <summary>
	/// Mirrors GetAchieveTarget, using the description text and m_OverrideDesc.
	/// </summary>
	public string GetAchieveDesc(int step_index)
	{
		DetailStep step = GetDetail (step_index) ;
		if (step == null) { return string.Empty; }

		NAchieveMethod methodType = step.m_MethodType;
		string string_format = NUtil.Localize(step.DetailDesc);
		if (step.m_OverrideDesc > 0 && step.m_DetailData != null)
		{
			NAchieveDetailData.OverrideFormat desc = step.m_DetailData.GetOverrideDescNs((int)step.m_OverrideDesc);
			if (desc != null)
			{
				methodType = desc.method;
				string_format = NUtil.Localize(desc.desc);
			}
		}

		return GetStepNsFormat(step, string_format, methodType);
	}

	/// <summary>
	/// An out-of-range index gives SceneStage_None.
	/// </summary>
	public NSceneStage GetShortCutSceneType(UInt16 step_index) 
	{ 
		DetailStep step = GetDetail (step_index) ;
		if (step == null) { return NSceneStage.SceneStage_None; }

		return GetShortCutSceneType(step);
	}
    
	/// <summary>
	/// Maps the step's detail type to the scene a shortcut should open; a null step or an unlisted
	/// detail type gives SceneStage_None.
	/// </summary>
	public NSceneStage GetShortCutSceneType( DetailStep step ) 
	{
		if (step == null) { return NSceneStage.SceneStage_None; }

		NSceneStage returnv = NSceneStage.SceneStage_None ;
		switch ( step.DetailType )
		{
			case NAchieveDetailType.Hero_Enhance:
			case NAchieveDetailType.Hero_Transcend:
			case NAchieveDetailType.Hero_Promote:
			case NAchieveDetailType.Hero_Promote_Grade:
			case NAchieveDetailType.Hero_MaxLevel:
			case NAchieveDetailType.Skill_Enhance:
			case NAchieveDetailType.Item_DevilContract:
			case NAchieveDetailType.Hero_Enhance_Grade:
			case NAchieveDetailType.Troop_Arrange:
			case NAchieveDetailType.Troop_Enhance:
			case NAchieveDetailType.Troop_Change:
			case NAchieveDetailType.Hero_Enhance_Job:
			case NAchieveDetailType.Hero_MaxLevel_Job:
				returnv = NSceneStage.SceneStage_Hero ;
				break ;
			case NAchieveDetailType.Hero_Compose:
				returnv = NSceneStage.SceneStage_Compose ;
				break ;
			case NAchieveDetailType.Hero_Compose_Special:
				returnv = NSceneStage.SceneStage_SpecialCompose ;
				break ;
			case NAchieveDetailType.Hero_Get_Lottery:			
			case NAchieveDetailType.Item_Get_Lottery:	
			case NAchieveDetailType.Shop_Buy:
				returnv = NSceneStage.SceneStage_SummonShop ;
				break ;
			case NAchieveDetailType.Item_Equip :
			case NAchieveDetailType.Item_Enhance :
			case NAchieveDetailType.Item_Amplify :
			case NAchieveDetailType.Item_RunEnhance :			
			case NAchieveDetailType.Item_BuffAttach:		
			case NAchieveDetailType.Item_Decomposition: 
				returnv = NSceneStage.SceneStage_Item ; 
				break ;
			case NAchieveDetailType.Item_Combine :
			case NAchieveDetailType.Item_Combine_Grade :
				returnv = NSceneStage.SceneStage_ItemMake ; 
				break ;
			case NAchieveDetailType.Hero_Get :
			case NAchieveDetailType.Hero_Get_Grade :
			case NAchieveDetailType.Item_Get :
				returnv = NSceneStage.SceneStage_Lobby ; 
				break ;
			case NAchieveDetailType.Adven_StageClear :
			case NAchieveDetailType.Adven_PerfectChapterClear_Easy :
			case NAchieveDetailType.Adven_PerfectChapterClear_Normal :
			case NAchieveDetailType.Adven_PerfectChapterClear_Epic :
			case NAchieveDetailType.Adven_MobKill :
			case NAchieveDetailType.Adven_BossKill :
			case NAchieveDetailType.Adven_GoldGet :
			case NAchieveDetailType.Adven_Fail_Difficulty:
			case NAchieveDetailType.Epic_StageClear:
				returnv = NSceneStage.SceneStage_Aventure ; 
				break ;
            case NAchieveDetailType.Infi_StageClear:
                returnv = NSceneStage.SceneStage_InfiniteSelect;
                break;
            case NAchieveDetailType.Pvp_Complete :
			case NAchieveDetailType.Pvp_Win :
				returnv = NSceneStage.SceneStage_Challenge ; 
				break ;
			case NAchieveDetailType.Invade_Complete :
			case NAchieveDetailType.Invade_GoldSteal :
				returnv = NSceneStage.SceneStage_Invade ; 
				break ;
			case NAchieveDetailType.Daily_StageClear :
				returnv = NSceneStage.SceneStage_Daily ; 
				break ;
				
			case NAchieveDetailType.Raid_StageClear:
				returnv = NSceneStage.SceneStage_Raid ;
			break;
			case NAchieveDetailType.Guild_Join:
			case NAchieveDetailType.Guild_Send_Troop:
			case NAchieveDetailType.Guild_Training:
				returnv = NSceneStage.SceneStage_Guild; break;
			case NAchieveDetailType.Trial_Road:
				returnv = NSceneStage.SceneStage_RoadTrial; break;
		}
		return returnv ; 
	}

	/// <summary>
	/// Returns the instance's state with progress and goal. cnt and cntmax start at 0 and 1, which
	/// a null Unit or a step-less Unit leaves as they are. For Condition steps the goal is the
	/// number of condition values. When ListCount does not exceed that goal, progress is goal minus
	/// ListCount, so 3 values with ListCount 1 gives 2 of 3; otherwise progress stays Unit.Count.
	/// Other methods use m_ConditionCount as the goal and Unit.Count as progress. Progress is
	/// clamped to the goal, so a count of 12 against 10 reports 10.
	/// </summary>
	public NAchieveState GetAchieveProgress(NAchieveInven.AchieveInstance Unit, out uint cnt, out uint cntmax) 
	{
		cnt = 0; cntmax = 1;
		if (Unit == null) return NAchieveState.None ; 

		NAchieveState state = Unit.State ;
		DetailStep step = Unit.DetailStep;		
			
		if ( step != null ) 
		{
			cnt = Unit.Count ;
			if(step.m_MethodType== NAchieveMethod.Condition)
			{
				
				cntmax = step.m_Condition != null ? (uint)step.m_Condition.Length : 0 ;
				if(cntmax>=Unit.ListCount)
					cnt = cntmax-(Unit.ListCount) ;
			
			}
			else 
				cntmax = step.m_ConditionCount ;				
			
			if ( cnt > cntmax ) cnt = cntmax ;
		}

		return state ;
	}

	/// <summary>
	/// Both accessors return null when the index is out of range or the step holds no data.
	/// </summary>
	public NAchieveDetailData GetDetailData( UInt16 step_index ) 
	{ 
		DetailStep step = GetDetail (step_index) ;
		if ( step != null ) return step.m_DetailData ; 
		return null ; 
	}
	public NRewardData GetRewardData( UInt16 step_index ) 
	{ 
		DetailStep step = GetDetail (step_index) ;
		if ( step != null ) return step.m_RewardData ; 
		return null ; 
	}

    public bool HaveDetailStep(NAchieveDetailType dTypes)
    {
        return m_DetailStep.FindIndex(s => s.DetailType == dTypes) >= 0;
    }
} ;

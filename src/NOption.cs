/*
 * Holds shared constants and data definitions: asset bundle file names and load-screen text, GUI
 * prefab paths, setting key names, plain user and guild records, and the buff tables.
 * NBuffTypeData describes one kind of buff and turns table text into enum values. Each NBuffData
 * row refers to one NBuffTypeData by id and resolves it through NDataManager.sm_Instance every
 * time it is read. NBuffData scales its base numbers by item stats and skill level, and
 * GetBuffTypeDesc formats those numbers into the localized description chosen by the type's
 * NBuffDescType.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Asset bundle tree file names plus three labels for download and load progress.
/// </summary>
public class NAssetBundleConfig
{
  public const string var_build_linktree_xml = "LinkAssetBundleTree.xml";
  public const string var_patch_linktree_xml = "PatchLinkTree.xml";
  /// <summary>
  /// These labels are literal display text; nothing in this file passes them through
  /// NUtil.Localize.
  /// </summary>
  public const string var_current_download_string = "현재 다운로드..";
  public const string var_all_download_string = "전체 다운로드..";
  public const string var_load_string = "데이터 로드..";
}

/// <summary>
/// Prefab asset paths for the fade, progress and message box UI, kept as plain path strings.
/// </summary>
public class NCoreGuiPrefabs
{
  public const string prefab_FadeIn = "Assets/Resources/pfGui/pfFadeInCover.prefab";
  public const string prefab_FadeOut = "Assets/Resources/pfGui/pfFadeOutCover.prefab";
  public const string prefab_Progress_01 = "Resources/Prefabs/UI/Etc/pfNProgress01.prefab";
  public const string prefab_Progress_02 = "Resources/Prefabs/UI/Etc/pfNProgress02.prefab";
  public const string prefab_MsgOk = "Assets/Resources/UIPrefab/pfMessageBoxOk.prefab";
  public const string prefab_MsgYesNo = "Assets/Resources/UIPrefab/pfMessageBoxYesNo.prefab";
}

/// <summary>
/// Key names for persisted settings and per-user state; only the string value identifies a setting,
/// so every reader and writer must use the same constant.
/// </summary>
public class NConfigVarName
{
  public const string var_client_v = "N_CLIENT_V";
  public const string var_auto_signin = "N_AUTO_SIGNIN";
  public const string var_user_logined = "N_USER_LOGINED";
  public const string var_platform_code = "N_PLATFORM_CODE";
  public const string var_linked_platform_code = "N_LINKED_PLATFORM_CODE";
  public const string var_user_guid = "N_USER_GUID";
  public const string var_effect_volume = "N_EFFECT_VOLUME";
  public const string var_effect_mute = "N_EFFECT_MUTE";
  public const string var_music_volume = "N_MUSIC_VOLUME";
  public const string var_music_mute = "N_MUSIC_MUTE";
  public const string var_quality_level = "N_QUALITY_LEVEL";
  public const string var_screen_resolution = "N_SCREEN_RESOLUTION";
  public const string var_render_frame = "N_Render_FRAME";
  public const string var_game_acceleration = "N_GAME_ACCELERATION";
  public const string var_game_auto = "N_GAME_AUTO";
  public const string var_game_bloom = "N_GAME_BLOOM";
  public const string var_game_dof = "N_GAME_DOF";
  public const string var_game_ssao = "N_GAME_SSAO";
  public const string var_game_color_collect = "N_GAME_COLOR_COLLECT";
  public const string var_game_sunshine = "N_GAME_SUNSHINE";
  public const string var_game_cloud_shadow = "N_GAME_CLOUD_SHADOW";
  public const string var_fxaa = "N_FXAA";
  public const string var_skip_ultimate = "N_SKIP_ULTIMATE";
  public const string var_skill_foucs_Camera = "N_SKILL_FOCUS_CAMERA";
  public const string var_simple_reward = "N_SIMPLE_REWARD";

  public const string var_enable_Achieve = "N_ENABLE_ACHIEVE";
  public const string var_enable_Combine = "N_ENABLE_COMBINE";

  public const string var_last_guild_member_reg_time = "N_GUILD_MEMBER_REG_TIME";
  public const string var_last_guild_join_reg_time = "N_GUILD_JOIN_REG_TIME";
  public const string var_guild_battle_point = "N_GUILD_BATTLE_POINT";
  public const string var_last_deck = "N_LAST_DECK";
  public const string var_last_guildGate = "N_LAST_GUILD_GATE";
  public const string var_last_story_chapter = "N_LAST_STORY_CHAPTER";
  public const string var_User_Email = "N_USER_EMAIL";
  public const string var_user_terms = "N_USER_TERMS";
  public const string var_last_pvp_season = "N_LAST_PVP_SEASON";
  public const string var_push_day = "N_PUSH_DAY";
  public const string var_push_night = "N_PUSH_NIGHT";
  public const string var_push_crystal = "N_PUSH_CRYSTRAL";
  public const string var_push_dagger = "N_PUSH_DAGGER";
  public const string var_push_raid = "N_PUSH_RAID";
  public const string var_push_lightkey = "N_PUSH_LIGHTKEY";
  public const string var_latest_stamp = "N_LATEST_STAMP";
  public const string var_last_sessionKey = "N_LAST_SESSIONKEY";

  public const string var_last_tower = "N_LAST_TOWER";

  public const string var_mission_code_1 = "N_MISSION_CODE_1";

  public const string var_review_possible = "N_REVIEW_POSSIBLE";
  public const string var_review_later = "N_REVIEW_LATER";

  public const string var_adbrix_tutorialstart = "N_ADBRIX_TUTORIAL_START";
  public const string var_adbrix_tutorialend = "N_ADBRIX_TUTORIAL_END";
  public const string var_adbrix_nickname = "N_ADBRIX_TUTORIAL_NICKNAME";

  public const string var_account1st_done = "N_ACCOUNT_1ST_DONE";

  public const string var_last_invade_nickname = "N_LAST_INVADE_NICKNAME";

}
public class NGuildMemberData
{
  public string m_GuildMemberName;  
}

public class NGuildData
{
  public int m_GuildIndex;
  public string m_GuildName;
  public int m_GuildLevel;
  public int m_GuildBuildLevel;  
  /// <summary>
  /// Starts as an empty list, so a fresh NGuildData never exposes a null member list.
  /// </summary>
  public List<NGuildMemberData> m_GuildMemberList = new List<NGuildMemberData>();
}

public class NUserData
{
  public int m_UserIndex;
  public string m_UserName;
  public int m_Stemina;
  public long m_Gold;
  public int m_Honor;
  public int m_Jewel;

  /// <summary>
  /// Stays null until assigned, which is how a user with no guild data is represented.
  /// </summary>
  public NGuildData m_GuildData;  
}

/// <summary>
/// [System.Serializable] lets Unity's serializer persist the public fields of this type.
/// </summary>
[System.Serializable]
public class NBuffTypeData
{
  /// <summary>
  /// The anti-cheat ObscuredInt, ObscuredFloat, ObscuredBool and ObscuredString fields convert
  /// implicitly to plain int, float, bool and string where they are read below.
  /// </summary>
  public ObscuredInt m_BuffTypeIndex;
  public NBuffType m_BuffType = NBuffType.None;
  public NBuffDescType m_BuffDescType = NBuffDescType.None;
  public ObscuredFloat m_BuffMaxValue;

  public ObscuredInt m_BuffPriority;
  /// <summary>
  /// Base overlap count; NBuffData.GetBuffOverlapCount grows it by m_LevelOverlap per skill level
  /// above 1.
  /// </summary>
  public ObscuredInt m_BuffOverlapCount;

  public ObscuredBool m_CleanAble;
  public ObscuredBool m_ActCleanAble;
  public ObscuredBool m_StackAble;

  /// <summary>
  /// Per-level multipliers read by NBuffData: m_LevelFactor scales value, percent and times,
  /// m_LevelOverlap the overlap count and m_LevelMax the maximum; skill level 1 or lower adds
  /// nothing.
  /// </summary>
  public ObscuredFloat m_LevelFactor;
  public ObscuredFloat m_LevelOverlap;
  public ObscuredFloat m_LevelMax;

  public ObscuredInt m_BeginBuffPath;
  public ObscuredInt m_ActBuffPath;
  public ObscuredInt m_EndBuffPath;

  public ObscuredString m_BuffTypeDesc;
  public ObscuredString m_BuffDescNs;
  public ObscuredString m_DeBuffDescNs;

  /// <summary>
  /// Ids into NDataManager tables, resolved by the m_ExpData and m_ProjData properties.
  /// </summary>
  public ObscuredInt m_ExpDataId;
  public ObscuredInt m_ProjDataId;
  public ObscuredBool m_ExpExpire;

  public NBuffUse m_BuffUse = NBuffUse.None;

  /// <summary>
  /// Looks the explosion up by m_ExpDataId on every read instead of caching it, so the result
  /// follows whatever NDataManager holds at that moment.
  /// </summary>
  public NExplosionData m_ExpData
  {
    get { return NDataManager.sm_Instance.FindExplosionData(m_ExpDataId); }
  }

  /// <summary>
  /// Same per-read lookup as m_ExpData, keyed by m_ProjDataId.
  /// </summary>
  public NProjectileData m_ProjData
  {
    get { return NDataManager.sm_Instance.FindProjectileData(m_ProjDataId); }
  }

  /// <summary>
  /// Converts a table string to NBuffType by member name, falling back to None.
  /// </summary>
  public static NBuffType StrToBuffType(string str)
  {
    NUtil.StrTrim(str, ' ');
    NBuffType result = NBuffType.None;
    try
    {
      // Enum.Parse is case-sensitive here and throws for null, empty or unknown names; a numeric
      // string parses even when no member has that value.
      result = (NBuffType)System.Enum.Parse(typeof(NBuffType), str);
    }
    catch (System.Exception)
    {
      // The failure is logged and mapped to None, so callers cannot tell a bad string from one
      // that named None.
      Debug.LogErrorFormat("StrToBuffType Error, Can not find {0}", str);
      return NBuffType.None;
    }

    return result;
  }

  /// <summary>
  /// Same parse-or-None pattern as StrToBuffType, for NBuffUse.
  /// </summary>
  public static NBuffUse StrToBuffUse(string str)
  {
    NUtil.StrTrim(str, ' ');
    NBuffUse result = NBuffUse.None;

    try
    {
      result = (NBuffUse)System.Enum.Parse(typeof(NBuffUse), str);
    }
    catch (System.Exception)
    {
      Debug.LogErrorFormat("StrToBuffUse Error, Can not find {0}", str);
      return NBuffUse.None;
    }

    return result;
  }

  /// <summary>
  /// Same parse-or-None pattern, for NBuffDescType.
  /// </summary>
  public static NBuffDescType StrToBuffDescType(string str)
  {
    NUtil.StrTrim(str, ' ');
    NBuffDescType result = NBuffDescType.None;

    try
    {
      result = (NBuffDescType)System.Enum.Parse(typeof(NBuffDescType), str);
    }
    catch (System.Exception)
    {
      Debug.LogErrorFormat("StrToBuffDescType Error, Can not find {0}", str);
      return NBuffDescType.None;
    }

    return result;
  }

  /// <summary>
  /// Localizes the raw description key without filling any placeholders; GetBuffTypeDesc on
  /// NBuffData does the formatting.
  /// </summary>
  public string GetBuffTypeDescNS()
  {
    return NUtil.Localize(m_BuffTypeDesc);
  }

  public bool ExistBuffDesc()
  {
    // True when the key converts to a non-null, non-empty string; whitespace alone still counts as
    // present.
    if (!string.IsNullOrEmpty(m_BuffDescNs))
      return true;
    return false;
  }

  public bool ExistDeBuffDes()
  {
    // Same test as ExistBuffDesc, applied to the debuff description key.
    if (!string.IsNullOrEmpty(m_DeBuffDescNs))
      return true;
    return false;
  }
}

/// <summary>
/// One buff row: base numbers plus the id of the NBuffTypeData that supplies its type, limits and
/// level factors.
/// </summary>
[System.Serializable]
public class NBuffData
{
  public ObscuredInt m_BuffIndex;
  public ObscuredInt m_BuffTypeDataId;
  
  public ObscuredFloat m_BuffValue;
  public ObscuredFloat m_BuffPersent;
  public ObscuredFloat m_BuffTime;
  public ObscuredFloat m_BuffActTime;
  /// <summary>
  /// m_BuffCondition is never scaled; GetBuffTypeDesc shows it as stored.
  /// </summary>
  public ObscuredFloat m_BuffCondition;

  public NBuffTypeData m_BuffTypeData
  {
    get
    {      
      // Runs a fresh lookup on every access, so a method reading this property twice performs two
      // lookups.
      return NDataManager.sm_Instance.FindBuffTypeData(m_BuffTypeDataId);
    }
  }

  public int GetBuffTypeIndex()
  {
    // Returns 0 when the type id resolves to null, so 0 also stands for "no type".
    if( m_BuffTypeData != null )
      return m_BuffTypeData.m_BuffTypeIndex;
    return 0;
  }

  public int GetOverlapCount()
  {
    if (m_BuffTypeData != null)
      return m_BuffTypeData.m_BuffOverlapCount;
    return 0;
  }

  public NBuffType GetBuffType()
  {
    if (m_BuffTypeData != null)
      return m_BuffTypeData.m_BuffType;
    return NBuffType.None;
  }

  /// <summary>
  /// Item multiplier: (1 - randAmp) + 0.03 per enhance + 0.05 per amplification. Example: randAmp
  /// 0.2, Enhance 5, amplification 2 gives 0.8 + 0.15 + 0.10 = 1.05; randAmp 1 with no enhance or
  /// amplification gives 0.
  /// </summary>
  public float GetItemAmp(float randAmp, int Enhance, int amplification)
  {
    return (1.0f - randAmp) + (Enhance * 0.03f) + (amplification * 0.05f);
  }

  public float GetSkillAmp(int skillLevel)
  {
    // Clamp(skillLevel - 1, 0, skillLevel) is skillLevel - 1 for levels of 1 and up and 0 for 0 or
    // negatives. Example: level 3 with m_LevelFactor 0.1 gives 2 * 0.1 = 0.2.
    return Mathf.Clamp(skillLevel - 1, 0, skillLevel) * (float)m_BuffTypeData.m_LevelFactor;
  }

  public float GetBuffTime(float randAmp, int Enhance, int amplification, int skillLevel)
  {
    // Base plus base times item multiplier plus base times skill multiplier. Example: m_BuffTime
    // 10, randAmp 1, Enhance 0, amplification 0, skill level 3, factor 0.1 gives 10 + 0 + 2 = 12.
    return (float)m_BuffTime + ((float)m_BuffTime * GetItemAmp(randAmp, Enhance, amplification)) + ((float)m_BuffTime * GetSkillAmp(skillLevel));
  }

  public float GetBuffActTime(float randAmp, int Enhance, int amplification, int skillLevel)
  {
    // Same formula as GetBuffTime, applied to m_BuffActTime.
    return (float)m_BuffActTime + ((float)m_BuffActTime * GetItemAmp(randAmp, Enhance, amplification)) + ((float)m_BuffActTime * GetSkillAmp(skillLevel));
  }

  public float GetBuffValue(float randAmp, int Enhance, int amplification, int skillLevel)
  {
    // Same formula, applied to m_BuffValue.
    return (float)m_BuffValue + ((float)m_BuffValue * GetItemAmp(randAmp, Enhance, amplification)) + ((float)m_BuffValue * GetSkillAmp(skillLevel));
  }

  public float GetBuffPersent(float randAmp, int Enhance, int amplification, int skillLevel)
  {
    // Same formula, applied to m_BuffPersent.
    return (float)m_BuffPersent + ((float)m_BuffPersent * GetItemAmp(randAmp, Enhance, amplification)) + ((float)m_BuffPersent * GetSkillAmp(skillLevel));
  }

  public float GetBuffMax(float randAmp, int Enhance, int amplification, int skillLevel)
  {    
    // Ignores the item arguments; only skill level raises the max, and only the increase is
    // rounded. Example: max 5, level 3, m_LevelMax 0.3 gives 5 + Round(5 * 0.6) = 8.
    return (float)m_BuffTypeData.m_BuffMaxValue + Mathf.Round((float)m_BuffTypeData.m_BuffMaxValue * (Mathf.Clamp(skillLevel - 1, 0, skillLevel) * (float)m_BuffTypeData.m_LevelMax));
  }

  public float GetBuffOverlapCount(float randAmp, int Enhance, int amplification, int skillLevel)
  {
    // Like GetBuffMax but on the overlap count with m_LevelOverlap. Example: count 3, level 4,
    // m_LevelOverlap 0.2 gives 3 + Round(1.8) = 5; the result is returned as a float.
    return (int)m_BuffTypeData.m_BuffOverlapCount + Mathf.Round((int)m_BuffTypeData.m_BuffOverlapCount * (Mathf.Clamp(skillLevel - 1, 0, skillLevel) * (float)m_BuffTypeData.m_LevelOverlap));
  }

  /// <summary>
  /// Builds the display text by localizing m_BuffTypeDesc and filling its placeholders with the
  /// scaled numbers in the order named by m_BuffDescType.
  /// </summary>
  public string GetBuffTypeDesc(float randAmp, int Enhance, int amplification, int skillLevel, bool passive)
  {
    // With no resolvable type there is neither text nor numbers, so an empty string is returned.
    if (m_BuffTypeData == null)
      return string.Empty;

    // Every shown number goes through NUtil.RoundToStr with this same argument, so all values
    // share one formatting.
    int round_integer = 3;
    string buffDescNS = string.Empty;
    // All six values are computed up front, even those the chosen description type never uses.
    float buffVal = GetBuffValue(randAmp, Enhance, amplification, skillLevel);
    string buffValStr = NUtil.RoundToStr(buffVal, round_integer);
    float buffTime = GetBuffTime(randAmp, Enhance, amplification, skillLevel);
    string buffTimeStr = NUtil.RoundToStr(buffTime, round_integer);
    float buffAtime = GetBuffActTime(randAmp, Enhance, amplification, skillLevel);
    string buffAtimeStr = NUtil.RoundToStr(buffAtime, round_integer);
    float buffPer = GetBuffPersent(randAmp, Enhance, amplification, skillLevel);
    string buffPerStr = NUtil.RoundToStr(buffPer, round_integer);
    float buffMax = GetBuffMax(randAmp, Enhance, amplification, skillLevel);
    string buffMaxStr = NUtil.RoundToStr(buffMax, round_integer);
    float buffOverlap = GetBuffOverlapCount(randAmp, Enhance, amplification, skillLevel);

    if (passive == true)
      buffOverlap = Mathf.Clamp(buffOverlap - 1.0f, 0.0f, buffOverlap);

    string buffOverlapStr = NUtil.RoundToStr(buffOverlap, round_integer);

    if (m_BuffTypeData.m_BuffDescType == NBuffDescType.None)
    {
      // None means the localized text has no placeholders and is used as is.
      buffDescNS = NUtil.Localize(m_BuffTypeData.m_BuffTypeDesc);
    }
    else
    {
      string fomatStr = NUtil.Localize(m_BuffTypeData.m_BuffTypeDesc);
      // Each case name lists its arguments in placeholder order: Val value, Time or Sec duration,
      // ATime act time, Per percent, Max maximum, Ol overlap, Con condition. Description types
      // without a case leave the text empty, and string.Format throws FormatException if the text
      // uses a placeholder index beyond the arguments given.
      switch (m_BuffTypeData.m_BuffDescType)
      {
        case NBuffDescType.Val: buffDescNS = string.Format(fomatStr, buffValStr); break;
        case NBuffDescType.Val_Time: buffDescNS = string.Format(fomatStr, buffValStr, buffTimeStr); break;
        case NBuffDescType.Val_Per: buffDescNS = string.Format(fomatStr, buffValStr, buffPerStr); break;
        case NBuffDescType.Val_Max: buffDescNS = string.Format(fomatStr, buffValStr, buffMaxStr); break;
        case NBuffDescType.Val_Per_Time: buffDescNS = string.Format(fomatStr, buffValStr, buffPerStr, buffTimeStr); break;
        case NBuffDescType.Val_Time_Per: buffDescNS = string.Format(fomatStr, buffValStr, buffTimeStr, buffPerStr); break;
        case NBuffDescType.Val_Time_Per_ATime: buffDescNS = string.Format(fomatStr, buffValStr, buffTimeStr, buffPerStr, buffAtimeStr); break;        
        case NBuffDescType.Per: buffDescNS = string.Format(fomatStr, buffPerStr); break;
        case NBuffDescType.Per_Time: buffDescNS = string.Format(fomatStr, buffPerStr, buffTimeStr); break;
        case NBuffDescType.Per_Max: buffDescNS = string.Format(fomatStr, buffPerStr, buffMaxStr); break;
        case NBuffDescType.Per_Time_Val: buffDescNS = string.Format(fomatStr, buffPerStr, buffTimeStr, buffValStr); break;
        case NBuffDescType.Per_Ol: buffDescNS = string.Format(fomatStr, buffPerStr, buffOverlapStr); break;
        case NBuffDescType.Sec_Per: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr); break;
        case NBuffDescType.Time: buffDescNS = string.Format(fomatStr, buffTimeStr); break;
        case NBuffDescType.Time_ATime: buffDescNS = string.Format(fomatStr, buffTimeStr, buffAtimeStr); break;
        case NBuffDescType.Time_Val: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr); break;
        case NBuffDescType.Time_Val_Per: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr, buffPerStr); break;
        case NBuffDescType.Time_Val_Per_Ol: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr, buffPerStr, buffOverlapStr); break;
        case NBuffDescType.Time_Max: buffDescNS = string.Format(fomatStr, buffTimeStr, buffMaxStr); break;
        case NBuffDescType.Time_Max_Per: buffDescNS = string.Format(fomatStr, buffTimeStr, buffMaxStr, buffPerStr); break;
        case NBuffDescType.Time_Per: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr); break;
        case NBuffDescType.Time_Per_ATime: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffAtimeStr); break;
        case NBuffDescType.Time_Val_ATime: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr, buffAtimeStr); break;
        case NBuffDescType.Time_Val_Per_ATime: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr, buffPerStr, buffAtimeStr); break;        
        case NBuffDescType.Time_Per_Max: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffMaxStr); break;
        case NBuffDescType.Time_Per_Val_Max: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffValStr, buffMaxStr); break;
        case NBuffDescType.Time_Per_Val_Ol: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffValStr, buffOverlapStr); break;
        case NBuffDescType.Time_Val_Per_Max: buffDescNS = string.Format(fomatStr, buffTimeStr, buffValStr, buffPerStr, buffMaxStr); break;
        case NBuffDescType.Time_Ol: buffDescNS = string.Format(fomatStr, buffTimeStr, buffOverlapStr); break;
        case NBuffDescType.Time_Per_Val: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffValStr); break;
        // The condition is passed as the stored field itself rather than a RoundToStr string, so
        // it is formatted by its own ToString.
        case NBuffDescType.Time_Con: buffDescNS = string.Format(fomatStr, buffTimeStr, m_BuffCondition); break;
        case NBuffDescType.Time_Per_Ol: buffDescNS = string.Format(fomatStr, buffTimeStr, buffPerStr, buffOverlapStr); break;
        case NBuffDescType.Max: buffDescNS = string.Format(fomatStr, buffMaxStr); break;
        case NBuffDescType.Max_Time: buffDescNS = string.Format(fomatStr, buffMaxStr, buffTimeStr); break;

        // Con_ cases put the unrounded condition first, then the rounded numbers.
        case NBuffDescType.Con_Time_Max: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffMaxStr); break;
        case NBuffDescType.Con_Time_Per: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffPerStr); break;
        case NBuffDescType.Con_Time_Val: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffValStr); break;
        case NBuffDescType.Con_Time_Val_Per: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffValStr, buffPerStr); break;
        case NBuffDescType.Con_ATime_Val_Per: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffAtimeStr, buffValStr, buffPerStr); break;
        case NBuffDescType.Con_Time_Val_Max: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffValStr, buffMaxStr); break;
        case NBuffDescType.Con_Time_Per_Max: buffDescNS = string.Format(fomatStr, m_BuffCondition, buffTimeStr, buffPerStr, buffMaxStr); break;

        // Marker cases ignore this row's numbers and fill six placeholders, {0} to {5}, from
        // NBuffInstance in a fixed order: AD, AP, Armor, Resist, Life, DecCooling.
        case NBuffDescType.MobRaidMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobRaidMarker(NBuffType.AD), NBuffInstance.GetMobRaidMarker(NBuffType.AP), NBuffInstance.GetMobRaidMarker(NBuffType.Armor), NBuffInstance.GetMobRaidMarker(NBuffType.Resist), NBuffInstance.GetMobRaidMarker(NBuffType.Life), NBuffInstance.GetMobRaidMarker(NBuffType.DecCooling)); break;
        case NBuffDescType.MobWarriorMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobWarriorMarker(NBuffType.AD), NBuffInstance.GetMobWarriorMarker(NBuffType.AP), NBuffInstance.GetMobWarriorMarker(NBuffType.Armor), NBuffInstance.GetMobWarriorMarker(NBuffType.Resist), NBuffInstance.GetMobWarriorMarker(NBuffType.Life), NBuffInstance.GetMobWarriorMarker(NBuffType.DecCooling)); break;
        case NBuffDescType.MobHunterMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobHunterMarker(NBuffType.AD), NBuffInstance.GetMobHunterMarker(NBuffType.AP), NBuffInstance.GetMobHunterMarker(NBuffType.Armor), NBuffInstance.GetMobHunterMarker(NBuffType.Resist), NBuffInstance.GetMobHunterMarker(NBuffType.Life), NBuffInstance.GetMobHunterMarker(NBuffType.DecCooling)); break;
        case NBuffDescType.MobMageMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobMageMarker(NBuffType.AD), NBuffInstance.GetMobMageMarker(NBuffType.AP), NBuffInstance.GetMobMageMarker(NBuffType.Armor), NBuffInstance.GetMobMageMarker(NBuffType.Resist), NBuffInstance.GetMobMageMarker(NBuffType.Life), NBuffInstance.GetMobMageMarker(NBuffType.DecCooling)); break;
        case NBuffDescType.MobBossMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobBossMarker(NBuffType.AD), NBuffInstance.GetMobBossMarker(NBuffType.AP), NBuffInstance.GetMobBossMarker(NBuffType.Armor), NBuffInstance.GetMobBossMarker(NBuffType.Resist), NBuffInstance.GetMobBossMarker(NBuffType.Life), NBuffInstance.GetMobBossMarker(NBuffType.DecCooling)); break;
        case NBuffDescType.MobMidBossMarker: buffDescNS = string.Format(fomatStr, NBuffInstance.GetMobMidBossMarker(NBuffType.AD), NBuffInstance.GetMobMidBossMarker(NBuffType.AP), NBuffInstance.GetMobMidBossMarker(NBuffType.Armor), NBuffInstance.GetMobMidBossMarker(NBuffType.Resist), NBuffInstance.GetMobMidBossMarker(NBuffType.Life), NBuffInstance.GetMobMidBossMarker(NBuffType.DecCooling)); break;
      }
    }

    // Empty when no case matched, localized text otherwise.
    return buffDescNS;
  }
}

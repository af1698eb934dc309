/*
 * Game-data lookups and formulas for the NDataManager singleton, which exposes its one instance
 * through sm_Instance. Instance methods read the class's dictionaries and lists by key, by linear
 * scan or by position, and return null, 0, -1 or an empty string on a miss. Static methods turn
 * grades, points and experience totals into levels and costs from NConstantsCS factors. Several of
 * them return a fallback of 1 or 0 while sm_Instance is null, but GetPriceItemUnEquip and
 * CreateRewardGui read through it unchecked. The rest checksums the data assets named in an XML
 * index and builds a reward preview object under the UI camera.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;


public partial class NDataManager : MonoBehaviour
{
    #region public static NDataManager sm_Instance = null;

    /// <summary>
    /// Process-wide handle to the manager; the static level formulas below test it before doing any
    /// work, so their results fall back to 1 or 0 until it is assigned.
    /// </summary>
    public static NDataManager sm_Instance = null;
    public static bool IsValid() { return sm_Instance != null; }
    public static NDataManager Instance() { return sm_Instance; }

    #endregion

    #region 아이템

    /// <summary>
    /// Scans every combine entry and returns the first one whose resulting item has the given item
    /// index; entries with no item data are skipped, and null comes back when nothing matches.
    /// </summary>
    public NItemCombineData GetItemCombineDataByCombinedItemData(int itemDataIndex)
    {
        foreach (KeyValuePair<int, NItemCombineData> pair in m_ItemCombineDataMap)
        {
            NItemCombineData data = pair.Value;
            if (data.m_ItemData != null &&
                data.m_ItemData.m_ItemIndex == itemDataIndex)
                return data;
        }
        return null;
    }

    /// <summary>
    /// Same scan as above, but matches the material key stored on the combine entry's resulting
    /// item data rather than its item index.
    /// </summary>
    public NItemCombineData GetItemCombineDataByMaterial(int mtrl)
    {
        foreach (KeyValuePair<int, NItemCombineData> pair in m_ItemCombineDataMap)
        {
            NItemCombineData data = pair.Value;
            if (data.m_ItemData != null &&
                data.m_ItemData.m_MaterialKey == mtrl)
                return data;
        }
        return null;
    }

    #endregion
    
    #region 아이템 추천 설정

    /// <summary>
    /// TryGetValue leaves the out variable at its type's default when the key is absent, so a
    /// missing key comes back as that default instead of throwing; the lookups below follow the
    /// same pattern.
    /// </summary>
    public NItemRecommandData FindItemRecommandData(int keyValue)
    {
        NItemRecommandData data;
        m_ItemRecommandDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #endregion

    #region 튜토리얼

    public NTutoData FindTutoData(int keyValue)
    {
        NTutoData tutoData;
        m_TutoDataMap.TryGetValue(keyValue, out tutoData);
        return tutoData;
    }

    #endregion

    #region 메인 튜토리얼

    public NAbilityData FindAbilityData(int keyValue)
    {
        NAbilityData data;
        m_AbilityDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #endregion

    public NDiceEventData FindDiceEventData(int keyValue)
    {
        NDiceEventData data;
        m_DiceEventDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #region 챕터

    public NChapterData FindChapterData(int keyValue)
    {
        NChapterData data;
        m_ChapterDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    /// <summary>
    /// Looks a chapter up by world and chapter number instead of by map key, returning the first
    /// entry met in enumeration order that matches both, or null.
    /// </summary>
    public NChapterData FindChapterData(NAdvStageDepth world, int keyValue)
    {
        foreach (KeyValuePair<int, NChapterData> pair in m_ChapterDataMap)
        {
            if (pair.Value.m_World == world &&
                pair.Value.m_Chapter == keyValue)
                return pair.Value;
        }
        return null;
    }

    #endregion

    #region 월드

    public NWorldData FindWorldDataMap(int keyValue)
    {
        NWorldData data;
        m_WorldDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #endregion

    #region 업적

    public int GetAchieveDataMapCnt()
    {
        return m_AchieveDataMap.Count;
    }

    /// <summary>
    /// Returns the entry at position order in the map's enumeration order. If that entry's value is
    /// null, i moves past order on the next pass and the loop breaks, so the result is null rather
    /// than the following entry; an order beyond the map's size also gives null.
    /// </summary>
    public NAchieveData FindAchieveDataMapByOrder(int order)
    {
        int i = 0;
        foreach ( KeyValuePair<int, NAchieveData> data in m_AchieveDataMap )
        {
            if ( i == order ) {
                NAchieveData a_data = data.Value;
                if ( a_data != null )
                    return a_data;
            } 
            else if ( i > order )
                break;

            i++;
        }

        return null;
    }

    public NAchieveData FindAchieveDataMap(int keyValue)
    {
        NAchieveData data;
        m_AchieveDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    /// <summary>
    /// Collects every achievement of the given type; when none match the result is an empty array,
    /// never null.
    /// </summary>
    public NAchieveData[] FindAchieveDataMap(NAchieveType type)
    {
        List<NAchieveData> result = new List<NAchieveData>();

        foreach (KeyValuePair<int, NAchieveData> pair in m_AchieveDataMap)
        {
            if (pair.Value.m_AchieveType == type)
            {
                result.Add(pair.Value);
            }
        }

        return result.ToArray();
    }

    #endregion
    
    #region 일일 출석부

    public NAttendanceData FindAttendanceDataMap(uint keyValue)
    {
        NAttendanceData data;
        m_AttendanceDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #endregion

    #region 업적 상세

    public NAchieveDetailData FindAchieveDetailDataMap(int keyValue)
    {
        NAchieveDetailData data;
        m_AchieveDetailDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    #endregion

    #region 도감 사용될 테이블

    public NBookInfoData FindBookInfoData(int keyValue)
    {
        NBookInfoData data;
        m_BookInfoDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    /// <summary>
    /// keyValue counts only entries whose m_Show is set, starting at 1: with 1 it returns the first
    /// shown entry, with 3 the third. The match test runs after the counter is updated, and the
    /// loop stops at the first hit. A null map or a count past the last shown entry gives null.
    /// </summary>
    public NSpecialBookInfoData FindSpecialBookInfoData(int keyValue)
    {
        NSpecialBookInfoData data = null;
        int		l_Count = 0;

        if (m_SpecialBookInfoDataMap != null)
        {
            foreach (KeyValuePair<int, NSpecialBookInfoData> pair in m_SpecialBookInfoDataMap)
            {
                if ( pair.Value != null && pair.Value.m_Show )
                    ++l_Count;

                if ( l_Count == keyValue )
                {
                    data = pair.Value;
                    break;
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Counts the shown, non-null entries, which is the upper bound for the position
    /// FindSpecialBookInfoData accepts.
    /// </summary>
    public int GetSpecialBookInfoDataCnt()
    {
        int l_Count = 0;

        if (m_SpecialBookInfoDataMap != null)
        {
            foreach ( KeyValuePair<int, NSpecialBookInfoData> pair in m_SpecialBookInfoDataMap )
            {
                if ( pair.Value != null && pair.Value.m_Show )
                    l_Count++;
            }
        }

        return l_Count;
    }

    /// <summary>
    /// True when any book entry's m_Epic list contains the group.
    /// </summary>
    public bool IsEpicCard(int group)
    {
        int results = 0;

        foreach (KeyValuePair<int, NBookInfoData> pair in m_BookInfoDataMap)
        {
            // List<int>.Find returns 0 when nothing matches, so a nonzero result means a hit, and
            // a group value of 0 is never reported as epic.
            results = pair.Value.m_Epic.Find((item) => item == group);

            if (results != 0)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region GetStringData

    /// <summary>
    /// Unlike the other lookups, a missing key gives string.Empty rather than null, so callers can
    /// use the result directly.
    /// </summary>
    public string FindStringDataMap(int keyValue)
    {
        string data;
        if (m_StringDataMap.TryGetValue(keyValue, out data))
			return data;

        return string.Empty;
    }
    #endregion
    

    #region 타워

    public NTowerData FindTowerData(int keyValue)
    {
        NTowerData data;
        m_TowerDataMap.TryGetValue(keyValue, out data);
		return data;
    }

    #endregion

    #region 서사 던전

    public NEpicDungeonData FindEpicDungeonData(int keyValue)
    {
        NEpicDungeonData data;
        m_EpicDungeonDataMap.TryGetValue(keyValue, out data);
        return data;
    }

    /// <summary>
    /// Linear in the difficulty's enum value: a value of 0 gives 50, a value of 2 gives 70.
    /// </summary>
    public int GetEpicDungeonChargePoint(NLevelOfDifficulty levelOfDifficulty)
    {
        return (50 + ((int)levelOfDifficulty * 10));
    }
    #endregion
    #region 우편 머릿말 관련

    /// <summary>
    /// Linear scan of the sender list by m_SenderIndex; first match wins, null if none.
    /// </summary>
    public NPostSenderData FindPostSenderData(int senderindex)
    {
        foreach (NPostSenderData senderdata in m_PostSenderData)
        {
            if (senderdata.m_SenderIndex == senderindex)
                return senderdata;
        }
        return null;
    }
    #endregion

    #region 일반 레벨업 공식

    /// <summary>
    /// Adds the clamped bonus to a base of 10, so the result stays between 20 and 60: level 3 gives
    /// 6, raised to 10, for 20 members; level 30 gives 60, cut to 50, for 60 members.
    /// </summary>
    public static int GetGuildMemberCount( int level  )
    {
        int add_member = Mathf.Clamp( level * 2, 10, 50 );

        return 10 + add_member;
    }

    /// <summary>
    /// Returns the highest level whose threshold the points reach, by walking levels upward until
    /// the next level's threshold is above guildPoint. With factor F, 4F points pass levels 1 and 2
    /// (thresholds F and 4F) and stop at 3 because level 4 needs 9F. Hitting MaxGuildLevel returns
    /// the cap whatever the points are.
    /// </summary>
    public static int GetGuildLevel(ulong guildPoint)
    {
        if (sm_Instance == null)
            return 1;

        for (int l = (int)NConstantsCS.Restriction.MaxGuildLevel + 1, i = 1; i < l; ++i)
        {
            if (guildPoint < GetGuildLevelExp(i + 1))
            {
                return i;
            }
            else if (i == NConstantsCS.Restriction.MaxGuildLevel)
            {
                return i;
            }
        }

        return 1;
    }

    /// <summary>
    /// Cumulative experience needed to reach a level is factor times (level - 1) squared, so level
    /// 2 needs 1 factor, level 3 needs 4 and level 5 needs 16. Level 1 or less needs 0.
    /// </summary>
    public static uint GetGuildLevelExp(int level)
    {
        if (level <= 1)
            return 0;

        // Clamping holds the threshold at the cap's value for levels above MaxGuildLevel.
        uint levelDiff = (uint)(Mathf.Clamp(level, 1, (int)NConstantsCS.Restriction.MaxGuildLevel) - 1);

        return (uint)(NConstantsCS.ExpDefine.GUILD_EXP_FACTOR * (levelDiff * levelDiff));
    }

    /// <summary>
    /// Same upward walk as GetGuildLevel, using the gate thresholds and MaxGuildGateLevel as the
    /// cap.
    /// </summary>
    public static int GetGuildGateLevel(ulong gatePoint)
    {
        if (sm_Instance == null)
            return 1;

        for(int l = (int)NConstantsCS.Restriction.MaxGuildGateLevel + 1, i = 1; i < l; ++i)
        {
            if(gatePoint < GetGuildGateLevelExp(i+1))
            {
                return i;
            }
            else if ( i == NConstantsCS.Restriction.MaxGuildGateLevel )
            {
                return i;
            }
        }

        return 1;
    }

    /// <summary>
    /// Gate threshold: GUILD_GATE_EXP_FACTOR times (level - 1) squared, 0 for level 1 or below.
    /// </summary>
    public static uint GetGuildGateLevelExp(int level)
    {
        if (level <= 1)
            return 0;
        
        uint levelDiff = (uint)(Mathf.Clamp(level, 1, (int)NConstantsCS.Restriction.MaxGuildLevel) - 1);
        return (uint)(NConstantsCS.ExpDefine.GUILD_GATE_EXP_FACTOR * (levelDiff * levelDiff));
    }

    /// <summary>
    /// Same upward walk as GetGuildLevel, comparing total experience against GetUserLevelExp for
    /// the next level and stopping at MaxUserLevel.
    /// </summary>
    public static int GetUserLevel(int nTotalExp)
    {
        if (sm_Instance == null)
            return 1;

        for (int l = (int)NConstantsCS.Restriction.MaxUserLevel + 1, i = 1; i < l; ++i)
        {
            if (nTotalExp < GetUserLevelExp(i + 1))
            {
                return i;
            }
            else if (i == NConstantsCS.Restriction.MaxUserLevel)
            {
                return i;
            }
        }

        return 1;
    }

    public static int GetCardLevel(int grade, uint nTotalExp, byte Transcendence)
    {
        return GetCardLevel(grade, (int)nTotalExp, Transcendence);
    }
    /// <summary>
    /// Works in two passes. The first checks every normal level from 1 to MaxCardLevel and keeps
    /// the highest whose threshold for this grade is met. Only when that reaches the cap does the
    /// second pass continue into transcendence levels.
    /// </summary>
    public static int GetCardLevel(int grade, int nTotalExp, byte Transcendence)
    {
        if (sm_Instance == null)
            return 1;

        // Starts at 1, so experience below every threshold still yields level 1.
        int nRetLv = 1;
        
        // 등급에 따른 경험치 통과 검사 . 
        for (int i = (int)NConstantsCS.Restriction.MaxCardLevel, level = nRetLv; level < 1 + i; ++level)
        {
            // The loop does not break on a miss, so the result is the highest satisfied level even
            // if a lower one is skipped.
            if (nTotalExp >= GetCardLevelExp(level, grade))
            {
                nRetLv = level;
            }
        }

        // 최대 레벨 이후 전수 레벨 검사 하도록 처리
        if (nRetLv >= NConstantsCS.Restriction.MaxCardLevel)
        {
            // The top level tested is MaxCardLevel + Transcendence * CARD_TRANSCENDENCE_ADD_LEVEL:
            // two transcendences with an add level of 5 open five more levels each, ten in all.
            // Thresholds here come from GetTranscendenceCardLevelExp, starting again at the level
            // already reached.
            for (int i = nRetLv; i < NConstantsCS.Restriction.MaxCardLevel + 1 + (Transcendence* NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL); ++i)
            {
                if (nTotalExp >= GetTranscendenceCardLevelExp(i, grade))
                {
                    nRetLv = i;
                }
            }
                
        }

        return nRetLv;
    }

    /// <summary>
    /// Counts how many multiples of the grade's one-step point the total covers, capped at
    /// MAX_ITEM_ENHANCE_LEVEL. With a step of 100, 250 points pass 100 and 200 but not 300 and give
    /// 2; 0 points return 0 early.
    /// </summary>
    public static int GetItemEnhance(int grade, uint enhancePoint)
    {
        if (sm_Instance == null)
            return 0;
        if (enhancePoint == 0)
            return 0;

        int retEnhance = 0;

        // Point value of a single enhance step for this grade; each further level needs one more
        // step.
        uint min = NItemData.Enhance2EnhancePoint((ushort)grade, 1);

        for (int i = 0; i < NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL; ++i)
        {
            uint point = min * ((uint)i + 1);
            if (enhancePoint >= point)
                retEnhance = i + 1;
        }
        return retEnhance;
    }

    /// <summary>
    /// Same multiple counting as GetItemEnhance, with MAX_SKILL_LEVEL as the cap.
    /// </summary>
    public static int GetItemSkillLevel(int grade, uint enhancePoint)
    {
        if (sm_Instance == null)
            return 0;
        if (enhancePoint == 0)
            return 0;

        int retEnhance = 0;

        uint min = NItemData.Enhance2EnhancePoint((ushort)grade, 1);

        for (int i = 0; i < NConstantsCS.SkillDefine.MAX_SKILL_LEVEL; ++i)
        {
            uint point = min * ((uint)i + 1);
            if (enhancePoint >= point)
                retEnhance = i + 1;
        }
        return retEnhance;
    }

    // 해당 강화치의 필요포인트. 3강 2스택일 경우 3강 포인트를 반한.
    public static int GetItemEnhancePoint(int grade, int enhance)
    {
        if (sm_Instance == null)
            return 0;

        // With a step of 100, enhance 2 returns 300, the point at which GetItemEnhance first
        // reports 3.
        int min = (int)NItemData.Enhance2EnhancePoint((ushort)grade, 1);

        return min * (enhance + 1);
    }
        
    /// <summary>
    /// Amplify points map straight to a level, held within 0 and ITEM_BUFF_MAX_AMPLIFY_LEVEL.
    /// </summary>
    public static int GetItemAmplify(int amplifyPoint)
    {
        return Mathf.Clamp(amplifyPoint, 0, 
            NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL);
    }

    #endregion

    #region 획득 재화 공식

    /***************** 
    * 영웅 강화재료 aka 영혼의 결정 *
    *****************/
    public static int GetPriceCampEnhance(int Lv)
    {
        return 0;
    }
    /*****************/

    /****************
     * 아이템 합성 *
     ***************/

    // 합성하려는 아이템의 현재 등급을 기준으로 골드 소요량을 리턴.
    public static int GetPriceItemCombine(int grade)
    {
        // Quadratic in the current grade: grade 3 costs 9 times ITEM_COMBINE_NEED_GOLD_FACTOR,
        // truncated to int.
        return (int)(grade * grade * NConstantsCS.ItemCombineDefine.ITEM_COMBINE_NEED_GOLD_FACTOR);
    }
    /*****************/
    /******************
     * 아이템 착용 해제*/

    public static NPriceItemUnEquip GetPriceItemUnEquip(int grade)
    {
        // Reads through sm_Instance without a null check, so it needs the singleton set; a grade
        // with no price entry gives null.
        if (sm_Instance.PriceItemUnEquipDataMap.ContainsKey(grade))
            return sm_Instance.PriceItemUnEquipDataMap[grade];

        return null;
    }
    /****************
     * 룬 합성      *
     ***************/
    public static int GetPriceRuneCombine(int grade)
    {
        return 0;
    }

    /**************
     * 룬 기호 전환 *
     **************/
    public static int GetPriceRuneConversion(int grade)
    {
        return 0;
    }

    /***************
     *  영혼의 수정*  
     ***************/
    public static int GetPriceDevilContract(int grade)
    {
        // Contract cost is linear in grade with a gold factor; the uncontract cost below uses a
        // diamond factor in the same way.
        return grade* NConstantsCS.ItemDevilCrystalDefine.DEVIL_CONTRACT_GOLD_FACTOR;
    }

    public static int GetPriceDevilUnContract(int grade)
    {
        return grade * NConstantsCS.ItemDevilCrystalDefine.DEVIL_UNCONTRACT_DIAMOND_FACTOR;
    }
    /***************
     *  영웅 강화   *  
     ***************/
    public static int GetHeroEnhanceAddPoint(List<NCardInstance> cardInstList)
    {
        // Sums each card's enhance point, computed from its grade and its card data's
        // m_EnhanceAmp. Null entries are skipped, and a null list gives 0.
        if (cardInstList == null)
            return 0;

        int Point = 0;

        foreach (NCardInstance cardInst in cardInstList)
        {
            if (cardInst == null)
                continue;

            int addPoint = (int)(NCardData.EnhancePoint((ushort)cardInst.GetCardGrade(),
                                                        cardInst.CardData.m_EnhanceAmp));
            
            Point += addPoint;
        }

        return Point;
    }

    // 영혼의 결정 필요량을 가져옵니다.
    public static int GetPriceHeroEnhanceGold(int grade, List<NCardInstance> cardInstList, bool bAmpChcek = true)
    {
        if (cardInstList == null)
            return 0;

        int Point = 0;

        foreach (NCardInstance cardInst in cardInstList)
        {
            if (cardInst == null)
                continue;

            // Each card contributes its grade's one-step enhance point.
            int addPoint = (int)NCardData.EnhancePoint((ushort)cardInst.GetCardGrade(), 1);

            // With bAmpChcek on and card data present, the point is multiplied by the card's
            // m_EnhanceAmp; with it off, every card counts one step.
            if (cardInst.CardData != null && bAmpChcek)
            {
                addPoint *= (int)cardInst.CardData.m_EnhanceAmp;
            }

            Point += addPoint;
        }

        // The grade passed in is that of the card being enhanced and goes into the divisor; the
        // material cards' grades only set the points.
        return GetPriceHeroEnhanceGold(grade, Point);
    }

    public static int GetPriceHeroEnhanceGold(int grade, int point)
    {
        // The divisor grows with grade: grade 1 divides by 1.0 and grade 6 by 2.0. The result is
        // rounded to the nearest ten, halves away from zero, so a raw 1234 becomes 1230 and 1235
        // becomes 1240.
        double rawValue = point * NConstantsCS.CardEnhanceDefine.CARD_ENHANCE_GOLD_FACTOR / (0.8 + 0.2 * grade);
        
        // 1의 자리에서 반올림한다.
        return System.Convert.ToInt32(Math.Round(rawValue / 10.0, 0, MidpointRounding.AwayFromZero) * 10.0);
    }

    /****************
     * 아이템 강화  *
     ***************/
    // 영혼의 결정 필요량을 가져옵니다.
    public static int GetPriceItemEnhanceGold(int point)
    {
        return point * NConstantsCS.ItemEnhanceDefine.ITEM_ENHANCE_GOLD_FACTOR;
    }

    /****************
     * 영웅 돌파   *
     ***************/
    // 영혼의 결정 필요량을 가져옵니다.
    public static int GetPriceHeroPromoteGold(int grade)
    {
        return grade * NConstantsCS.CardPromoteDefine.CARD_PROMOTE_GOLD_FACTOR;
    }

    /****************
     * 영웅 합성    *
     ***************/
    public static int GetPriceCardComposeGold(int grade)
    {
        // grade * (grade - 1) is 0 for grade 1, leaving only CARD_COMPOSE_FACTOR_3. The total is
        // then rounded to a multiple of 10000, halves away from zero, so 125000 becomes 130000 and
        // 124999 becomes 120000.
        double rawValue = ((grade * (grade - 1)) / NConstantsCS.CardComposeDefine.CARD_COMPOSE_FACTOR_1 * 
                          NConstantsCS.CardComposeDefine.CARD_COMPOSE_FACTOR_2 + NConstantsCS.CardComposeDefine.CARD_COMPOSE_FACTOR_3);

        // 1000의 자리에서 반올림한다.
        return System.Convert.ToInt32(Math.Round(rawValue / 10000.0, 0, MidpointRounding.AwayFromZero) * 10000.0);
    }

    /// <summary>
    /// Same shape and rounding as GetPriceCardComposeGold, with the special-compose factors.
    /// </summary>
    public static int GetPriceSpecialCardComposeGold(int grade)
    {
        double rawValue = ((grade * (grade - 1)) / NConstantsCS.CardSpecialComposeDefine.CARD_SPECIAL_COMPOSE_FACTOR_1 * 
                          NConstantsCS.CardSpecialComposeDefine.CARD_SPECIAL_COMPOSE_FACTOR_2 + NConstantsCS.CardSpecialComposeDefine.CARD_SPECIAL_COMPOSE_FACTOR_3);

        // 1000의 자리에서 반올림한다.
        return System.Convert.ToInt32(Math.Round(rawValue / 10000.0, 0, MidpointRounding.AwayFromZero) * 10000.0);
    }

    /// <summary>
    /// Fixed retry price, independent of grade or card.
    /// </summary>
    public static int GetPriceComposeRetry()
    {        
        return 100;
    }

    /****************
    * 영웅 전수   *
    ***************/
    // 영혼의 결정 필요량을 가져옵니다.
    public static int GetPricePriceHeroTranscendenceGold(int transcendenceCount)
    {
        // Cost grows with the number of transcendences already done: 0 pays
        // CARD_TRANSCENDENCE_NEED_GOLD once, 2 pays it three times.
        return (int)((transcendenceCount + 1) * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_NEED_GOLD);
    }

    public static int GetPriceHeroSellGold(int grade, int enhant)
    {
        // Evaluated left to right, then floored. The (2 + enhant) multiplier means an unenhanced
        // card pays twice the base and a +3 card five times.
        return Mathf.FloorToInt(grade * grade * NConstantsCS.BasicExchangeRate.GOLD / NConstantsCS.CardSellDefine.VARIABLE_2 * (2+enhant));
    }

    public static int GetPricItemSellGold(int grade, int enhant)
    {
        // Item sale uses the same shape as card sale, with the item divisor.
        return Mathf.FloorToInt(grade * grade * NConstantsCS.BasicExchangeRate.GOLD / NConstantsCS.ItemSellDefine.VARIABLE_2 * (2+enhant));
    }

    /// <summary>
    /// Builds the localization key from the enum name, such as "WealthType_Gold"; None gives an
    /// empty string without a lookup.
    /// </summary>
    public static string GetWealthNs(WealthType wealthType)
    {
        if (wealthType == WealthType.None)
            return string.Empty;

        return NUtil.Localize(string.Format("WealthType_{0}", wealthType.ToString()));
    }

    /// <summary>
    /// Wealth를 루비로 환산한다. Gold만 환산하고 그 외는 0을 리턴한다.
    /// </summary>
    public static int GetWealthToRuby(WealthType wealthType, int short_wealth)
    {
        int rubyCount = 0;
        switch (wealthType)
        {
            case WealthType.None:
                break;
            case WealthType.Gold:
                int ONE_RUBY_TO_GOLD = System.Convert.ToInt32(NConstantsCS.BasicExchangeRate.ONE_RUBY_TO_GOLD);
                // The float division is floored, so partial rubies are dropped: at 100 gold per
                // ruby, 250 gold gives 2.
                rubyCount = Mathf.FloorToInt((short_wealth / (float)ONE_RUBY_TO_GOLD));
                break;
        }

        return rubyCount;
    }

    /// <summary>
    /// Ruby 를 wealth로 환산해 리턴 하는 함수. Gold만 환산하고 그 외는 0을 리턴한다.
    /// </summary>
    public static int GetRubyToWealth(WealthType wealthType, int rubyCount)
    {
        int gemOrGold = 0;
        switch (wealthType)
        {
            case WealthType.None:
                break;
            case WealthType.Gold:
                // Multiplies in float and floors, so the rate's fractional part, if any, is
                // dropped from the product.
                gemOrGold = Mathf.FloorToInt(rubyCount * (float)NConstantsCS.BasicExchangeRate.ONE_RUBY_TO_GOLD);
                break;
        }

        return gemOrGold;
    }

    #endregion

    #region 아이템 강화 관련

    /// <summary>
    /// Linear scan of the amplify table for the first row with this amplifyId. A missing id gives
    /// 0, which looks the same as a row whose rate is 0; the five methods below read other columns
    /// of the same row in the same way.
    /// </summary>
    public int GetSuccessPersent(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.successRate;
        }
        return 0;
    }

    public int GetFailPersent(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.failRate;
        }
        return 0;
    }

    public int GetDownPersent(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.downRate;
        }
        return 0;
    }

    public int GetResetPersent(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.resetRate;
        }
        return 0;
    }

    public int GetDestoryPersent(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.destroyRate;
        }
        return 0;
    }

    /// <summary>
    /// Returns the row's protect-ticket value, not a count of tickets spent; 0 when the amplify id
    /// is absent.
    /// </summary>
    public int UseProtectTicket(int amplify)
    {
        foreach (NItemAmplifyData data in m_NItemAmplifyData)
        {
            if (data.amplifyId == amplify)
                return data.useProtectTicket;
        }
        return 0;
    }

    #endregion

    #region 아이템 버프 설정

    /// <summary>
    /// Result is a color prefix followed by the buff description. An explicit textColor wins;
    /// otherwise EnhanceType 0 gives light green, 1 gives purple, and any other value no prefix.
    /// </summary>
    public string GetItemBuffText(NBuffData buff, float randAmp, int Enhance, int Amplification, int EnhanceType = 0, string textColor = "")
    {
        string colorStr = string.Empty;
        // textColor is read through Length, so it must be a string (possibly empty), not null.
        if (textColor.Length > 0)
        {
            colorStr = textColor;
        }
        else
        {
            switch (EnhanceType)
            {
                case 0:
                    colorStr = NUtil.Localize("Color_LightGreen");
                    break;
                case 1:
                    colorStr = NUtil.Localize("Color_Purple");
                    break;
            }
        }

        // The prefix is kept even for a missing buff, so the placeholder text is colored the same
        // way.
        if (buff == null ||
            buff.m_BuffTypeData == null)
            return string.Format("{0}{1}", colorStr, "NotExistBuff");

        // The fourth argument is passed as 1 and the last as false for every item buff.
        return string.Format("{0}{1}",
                             colorStr,
                             buff.GetBuffTypeDesc(randAmp,
                                                  Enhance,
                                                  Amplification,
                                                  1,
                                                  false));
    }

    /// <summary>
    /// Both handled enhance types floor the base value times the item amp, so they give the same
    /// number. Any other type, a null buff or missing type data gives 0.
    /// </summary>
    public double GetItemBuffValue(NBuffData buff, float randAmp, int Enhance, int Amplification, int EnhanceType = 0)
    {
        double _value = 0f;
        
        if (buff == null ||
            buff.m_BuffTypeData == null)
            return 0f;

        switch (EnhanceType)
        {
            case 0:
                {
                    _value = Math.Floor((buff.m_BuffValue * buff.GetItemAmp(randAmp,
                                                                Enhance,
                                                                Amplification)));
                }
                break;
            case 1:
                {
                    _value = Math.Floor((buff.m_BuffValue * buff.GetItemAmp(randAmp,
                                                                Enhance,
                                                                Amplification)));
                }
                break;
        }

        return _value;
    }

    /// <summary>
    /// Returns the singleton's own dictionary, not a copy, so changes made by callers are seen by
    /// FindStringDataMap.
    /// </summary>
    public Dictionary<int, string> GetStringDataMap()
    {
        return sm_Instance.m_StringDataMap;
    }

    /// <summary>
    /// Maps each of the six elemental attributes to its skill-material item type; any other
    /// attribute gives NItemType.None.
    /// </summary>
    public NItemType GetAttributeToItemType(NAttribute attr)
    {
        NItemType type = NItemType.None;

        switch(attr)
        {
            case NAttribute.Dark:
                type = NItemType.MatSkillDark;
                break;

            case NAttribute.Earth:
                type = NItemType.MatSkillEarth;
                break;

            case NAttribute.Fire:
                type = NItemType.MatSkillFire;
                break;

            case NAttribute.Light:
                type = NItemType.MatSkillLight;
                break;

            case NAttribute.Water:
                type = NItemType.MatSkillWater;
                break;

            case NAttribute.Wind:
                type = NItemType.MatSkillWind;
                break;
        }

        return type;
    }

    #endregion

    #region 시간 표기 관련

    /// <summary>
    /// Seconds are truncated to int before the split. hour is total hours rather than hours within
    /// a day, but any value of a day or more takes the day branch, so the hour shown in the other
    /// branches is always below 24.
    /// </summary>
    public static string GetTimeText(double dTime, bool bLongText = false)
    {
        string timeText = string.Empty;
        int day = (int)dTime / (60 * 60 * 24);
        int hour = (int)dTime / (60 * 60);
        int minute = ((int)dTime % (60 * 60)) / 60;
        int second = (((int)dTime % (60 * 60)) % 60);

        // From one day up, only the day count is shown, even with bLongText set: 90000 seconds
        // gives day 1.
        if (day > 0)
        {
            timeText = string.Format(NUtil.Localize("Time_Value_Day"), day);
        }
        else if (bLongText == false)
        {
            // Short form shows only the largest nonzero unit: 3725 seconds shows hour 1, 125
            // seconds shows minute 2, and 5 seconds shows second 5.
            if (hour > 0)
            {
                timeText = string.Format(NUtil.Localize("Time_Value_Hour"), hour);
            }
            else if (minute > 0)
            {
                timeText = string.Format(NUtil.Localize("Time_Value_D2_Minute"), minute);
            }
            else
            {
                timeText = string.Format(NUtil.Localize("Time_Value_D2_Second"), second);
            }
        }

        else
        {
            // Long form always joins hour, minute and second with spaces, including zero parts:
            // 3725 seconds gives 1, 2 and 5.
            string strHour = string.Format(NUtil.Localize("Time_Value_Hour"), hour);
            string strMin = string.Format(NUtil.Localize("Time_Value_D2_Minute"), minute);
            string strSec = string.Format(NUtil.Localize("Time_Value_D2_Second"), second);
            timeText = strHour + " " + strMin + " " + strSec;
        }

        return timeText;
    }

    #endregion
    
    #region Card SpecialRebirth
    /// <summary>
    /// A card that is itself a rebirth key is returned unchanged. Otherwise every entry's check
    /// list is searched, and a card found there maps to that entry's m_Index. A null map or no
    /// match gives -1.
    /// </summary>
    public int GetSpecialRebirthCardIndex(int cardIndex)
    {
        if (DATA_CARDPECIALREBIRTHDATA_MAP != null)
        {
            if (DATA_CARDPECIALREBIRTHDATA_MAP.ContainsKey(cardIndex))
                return cardIndex;

            foreach (KeyValuePair<int, NCardSpecialRebirth> pair in DATA_CARDPECIALREBIRTHDATA_MAP)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.m_CheckIndexList != null)
                    {
                        for (int i = 0; i < pair.Value.m_CheckIndexList.Count; ++i)
                        {
                            if (pair.Value.m_CheckIndexList[i] == cardIndex)
                            {
                                return pair.Value.m_Index;      // 매칭되는 카드 인덱스가 있으면 map index 리턴
                            }
                        }
                    }
                }
            }
            
        }
        return -1;
    }

    /// <summary>
    /// True when the card index appears as a material in any rebirth entry; it does not look at map
    /// keys or check lists.
    /// </summary>
    public bool SpecialRebirthCheck(uint cardIndex)
    {
        if (DATA_CARDPECIALREBIRTHDATA_MAP != null)
        {
            foreach (KeyValuePair<int, NCardSpecialRebirth> pair in DATA_CARDPECIALREBIRTHDATA_MAP)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.m_MatCardList != null)
                    {
                        for (int i = 0; i < pair.Value.m_MatCardList.Count; ++i)
                        {
                            if (pair.Value.m_MatCardList[i].index == cardIndex)
                            {
                                return true;      // 매칭되는 재료 카드가 있으면 true 리턴
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    #endregion

    #region  FormationSkill

    /// <summary>
    /// Each formation splits its slots into a leading group and the rest, and each group gets its
    /// own skill id. The leading group is slots 1-2 for 32, 1-3 for 23, slot 1 for 41 and 1-4 for
    /// 14. Any other formation leaves the result null.
    /// </summary>
    public NSkillData FindFormationSkillData(NFormationType formationType, byte slot)
    {
        NSkillData skillData = null;

        switch (formationType)
        {
            case NFormationType.FormationType_32:
                {
                    if (slot == 1 || slot == 2)
                    {
                        skillData = FindSkillData(989050);
                    }
                    else
                    {
                        skillData = FindSkillData(989051);
                    }
                }
                break;
            case NFormationType.FormationType_23:
                {
                    if (slot == 1 || slot == 2 || slot == 3)
                    {
                        skillData = FindSkillData(989052);
                    }
                    else
                    {
                        skillData = FindSkillData(989053);
                    }
                }
                break;
            case NFormationType.FormationType_41:
                {
                    if (slot == 1)
                    {
                        skillData = FindSkillData(989054);
                    }
                    else
                    {
                        skillData = FindSkillData(989055);
                    }
                }
                break;
            case NFormationType.FormationType_14:
                {
                    if (slot == 1 || slot == 2 || slot == 3 || slot == 4)
                    {
                        skillData = FindSkillData(989056);
                    }
                    else
                    {
                        skillData = FindSkillData(989057);
                    }
                }
                break;
        }
        if (null == skillData)
            return null;

        return skillData;
    }

    #endregion

    #region 로딩 방안
    public void WriteXmlMd5List()
    {
    }

    /// <summary>
    /// Loads the index asset, treats each child node's inner text as an asset path, and hashes each
    /// asset that loads. Children that fail to load are skipped, so the list can be shorter than
    /// the node count, and positions need not line up with nodes.
    /// </summary>
    public List<string> GetXmlMd5List()
    {
        List<string> md5List = new List<string>();
        TextAsset xmlData = AssetLoader.LoadAsset<TextAsset>(m_XmlCheckLoadingPath, false, GameLoad.CachingType.Mortality_LoadStep);
       
        // A missing or empty index is logged and gives an empty list rather than null.
        if (xmlData == null || string.IsNullOrEmpty(xmlData.text))
        {
            Debug.LogError("GetXmlMd5List::" + m_XmlCheckLoadingPath + " cant loading.");
            return md5List;
        }

        XmlDocument Data = new XmlDocument();
        // LoadXml throws on malformed text, so a broken index stops the method here instead of
        // returning a list.
        Data.LoadXml(xmlData.text);

        XmlNode node = Data.DocumentElement;
       
        for (XmlNode childNode = node.FirstChild; childNode != null; childNode = childNode.NextSibling)
        {

            TextAsset xmlFileData =  AssetLoader.LoadAsset<TextAsset>(childNode.InnerText, false, GameLoad.CachingType.Mortality_LoadStep);

            if ( xmlFileData == null )
                continue;

            byte[] md5Data = MD5.Create().ComputeHash(xmlFileData.bytes);
            string result = string.Empty;
            for (int i = 0; i < md5Data.Length; i++)
            {
                // Each byte becomes lowercase hex padded to two digits, so 0x0a is "0a" rather
                // than "a"; an MD5 digest gives a 32-character string.
                result += System.Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
            }
            
            md5List.Add(result);
        }

        return md5List;
    }

    #endregion
    
    /************ 선물 보상에 대한 유틸 **************/
    
    /// <summary>
    /// 대표 보상 데이터를 바탕으로 그려준다.
    /// </summary>
    public static GameObject CreateRewardGui(NRewardData rewardData, GameObject cardPrefab, GameObject itemPrefab)
    {
        // Creates either an item preview or a card preview for a reward under the UI camera, or
        // returns null when there is no reward, no camera, no matching prefab or nothing to show.
        if (rewardData == null)
            return null;

        NCardData cardData = null;
        NItemData itemData = null;
        int count = 1;

        // 표시 아이템 정보가 있으면 불러와주는데... 
        // 과거의 이름 정보가 바뀌지 않았다는 가정이 있다.
        if (rewardData.m_RepresentativeItemIndex > 0)
        {
            // A representative item overrides the reward list, and the count stays at 1.
            itemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
        }
        else
        {
            // 0번 인덱스의 정보만 설정해준다는 가정
            NRewardData.NRewardBase firstData = null;

            // Only the first reward entry is looked at; an empty list leaves both data fields null
            // and the method returns null further down.
            if (rewardData.m_Rewards.Count > 0)
            {
                firstData = rewardData.m_Rewards[0]; 
            }

            if (firstData != null)
            {
                // Item and card repositories take the first element their getter returns, and the
                // currency repositories are turned into item data through
                // NConstants.GetWealthData. Any other repository leaves both data fields null.
                switch (firstData.Reposit)
                {
                    case NRewardReposit.ItemInven:
                        NItemData[] itemListData = firstData.GetItems();
                        if (itemListData != null && itemListData.Length > 0)
                            itemData = itemListData[0];
                        break;
                    case NRewardReposit.CardInven:
                        NCardData[] cardListData = firstData.GetCards();
                        if (cardListData != null && cardListData.Length > 0)
                            cardData = cardListData[0];
                        break;
                    case NRewardReposit.GoldInven:
                    case NRewardReposit.RubyInven:
                    case NRewardReposit.FlagInven:
                    case NRewardReposit.CrystalInven:
                    case NRewardReposit.DiamondInven:
                    case NRewardReposit.HonorInven:
                    case NRewardReposit.ScalesInven:
                        itemData = NConstants.GetWealthData(firstData.Reposit);
                        break;
                }

                // The preview shows the entry's minimum count, not the maximum.
                count = firstData.GetCount(NRewardData.NRewardBase.CountType.Min);
            }
        }
        
        GameObject newGameObject = null;
        NUpdateCardInstInfo nUpdateCardInstInfo = null;
        NUpdateItemInfo nUpdateItemInfo = null;

        Camera uiCamera = NUtil.GetUICamera();

        // Without a UI camera there is no parent for the object, so nothing is created.
        if (uiCamera == null)
            return null;

        // Item data is checked first, so when both could be set the item preview wins.
        if (itemData != null)
        {
            if (itemPrefab && nUpdateItemInfo == null)
            {
                newGameObject = NGUITools.AddChild(uiCamera.gameObject, itemPrefab);
                
                nUpdateItemInfo = newGameObject.GetComponent<NUpdateItemInfo>();
                NItemInstance itemInst = new NItemInstance(itemData);
                itemInst.m_ItemCount = count;

                // Crystal, gold and ruby show the count only, the lottery types show the name
                // only, and every other type shows name and count.
                switch ( itemInst.GetItemType() )
                {
                    case NItemType.Crystal:
                    case NItemType.Gold:
                    case NItemType.Ruby:
                        nUpdateItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                        break;
                    case NItemType.PeriodCardLottery:
                    case NItemType.PeriodItemLottery:
                    case NItemType.HighCardLottery:
                    case NItemType.HighItemLottery:
                    case NItemType.NorCardLottery:
                    case NItemType.NorItemLottery:
                        nUpdateItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                        break;
                    default:
                        nUpdateItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
                        break;
                }
                nUpdateItemInfo.m_bTextValue = true;
                
                nUpdateItemInfo.Item_Inst = itemInst;
            }
        }
        else if (cardData != null)
        {
            // A null cardPrefab skips creation, and the method then returns null.
            if (cardPrefab && nUpdateCardInstInfo == null)
            {
                newGameObject = NGUITools.AddChild(uiCamera.gameObject, cardPrefab);
                nUpdateCardInstInfo = newGameObject.GetComponent<NUpdateCardInstInfo>();
            }

            if (nUpdateCardInstInfo != null)
            {
                nUpdateCardInstInfo.Card_Data = cardData;
            }
        }

        // Null when no branch created an object, for example when the prefab for the chosen kind
        // was missing.
        return newGameObject;
    }
}

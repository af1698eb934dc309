/*
 * Lookups over the tables that NDataManager loads, plus the loader for a single policy record.
 * Most lookups take a key and return the matching record, or null through TryGetValue. Others scan
 * a whole map and either return the first match in enumeration order or collect every match into a
 * new list or array. Stage helpers walk from world to chapter to a per-difficulty stage list. Tier
 * helpers pick the highest cut line that a point total reaches, and the static formulas turn a
 * level into experience or gate HP. Static members read the shared sm_Instance rather than this
 * instance.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Xml;


public partial class NDataManager : MonoBehaviour
{
	#region ContentsData
    private void LoadContentsData()
    {
        foreach( string path in m_ContentsDataPaths )
        {
            AddLoadingProgress();

            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>( path, false, GameLoad.CachingType.Mortality_LoadStep );

            if ( null == textAsset || true == string.IsNullOrEmpty( textAsset.text ) )
            {
                Debug.LogError( "LoadContentsData::xml" + path + " not exist." );
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml( textAsset.text );

            XmlNode xmlRoot = xmlDoc.DocumentElement;

            // Each root child overwrites m_PolicyData, so only the last record of the last path
            // read is kept.
            for ( XmlNode xmlRootChild = xmlRoot.FirstChild; null != xmlRootChild; xmlRootChild = xmlRootChild.NextSibling )
            {
                NPolicyData data = new NPolicyData();

                for ( XmlNode xmlNode = xmlRootChild.FirstChild; null != xmlNode; xmlNode = xmlNode.NextSibling )
                {
                    switch ( xmlNode.Name )
                    {
                        case "visible":
                            data.m_Visible = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "speedCheckTime":
                            // XmlConvert.ToSingle parses with invariant formatting, so the decimal
                            // separator must be a dot.
                            data.m_SpeedCheckTime = XmlConvert.ToSingle( xmlNode.InnerText );
                            break;
                    }
                }
                m_PolicyData = data;
            }

            xmlDoc = null;
        }
    }
    #endregion

    #region DataFind
	public NSkillData FindSkillData( int keyValue )
	{
		NSkillData outValue;
		// The keyed Find methods below share this shape: TryGetValue returns the record on a hit,
		// and a miss yields null instead of an exception.
		if ( m_SkillDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NChanceTable FindChanceTable( int keyValue )
	{
		NChanceTable outValue;
		if ( m_ChanceTableMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}

		return null;
	}

	public NChanceTableData FindChanceTableData( int keyValue )
	{
		NChanceTableData outValue;
		if ( m_ChanceTableDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}

		return null;
	}

    public NInvadeDefenceToolData FindInvadeDefenceToolData(int keyValue)
    {
        NInvadeDefenceToolData outValue;
        if (m_InvadeDefenceToolDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NInvadeDefenceToolData FindInvadeDefenceToolDataByCardIndex(int cardIndex)
    {
        // This is a linear scan over the map; if several tools share a card index, the first one
        // enumerated is returned.
        foreach (KeyValuePair<int, NInvadeDefenceToolData> pair in m_InvadeDefenceToolDataMap)
        {
            if (pair.Value.m_CardIndex == cardIndex)
            {
                return pair.Value;
            }
        }

        return null;
    }

    public NAccountSkillData FindAccountSkillData( int keyValue )
    {
        NAccountSkillData outValue;
        if ( m_AccountSkillDataMap.TryGetValue( keyValue, out outValue ) == true )
        {
            return outValue;
        }

        return null;
    }

    public List<NAccountSkillData> GetAccountSkillDatas(int learn_index)
    {
        List<NAccountSkillData> skillDataList = new List<NAccountSkillData>();

        // This reads through AccountSkillDataMap rather than the field. Every skill whose index is
        // at most learn_index is included, so learn_index 3 returns the existing entries with
        // indexes up to 3. A new list is built on each call.
        foreach (KeyValuePair<int, NAccountSkillData> pair in AccountSkillDataMap)
        {
            if (pair.Value.m_Index <= learn_index)
            {
                skillDataList.Add(pair.Value);
            }
        }

        return skillDataList;
    }

	public NCardFactorData FindCardFactorData( int keyValue )
	{
		NCardFactorData outValue;
		if ( m_CardFactorDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NAiData FindAiData( int keyValue )
	{
		NAiData outValue;
		if ( m_AiDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NCardData FindCardData( int keyValue )
	{
		NCardData outValue;
		if ( m_CardDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

    public List<NCardData> FindCardGroupList(int GroupKey, bool includePromote)
    {
        List<NCardData> findCardList = new List<NCardData>();

        // A null card map yields an empty list rather than null.
        if (m_CardDataMap != null)
        {
            foreach (KeyValuePair<int, NCardData> pair in m_CardDataMap)
            {
                // With includePromote false, only cards whose m_PromoteIdx is non-zero are kept;
                // with true, every card of the group is kept.
                if (includePromote == false)
                {
                    if (pair.Value != null && pair.Value.m_CardGroup == GroupKey && pair.Value.m_PromoteIdx != 0)
                    {
                        findCardList.Add(pair.Value);
                    }
                }
                else
                {
                    if (pair.Value != null && pair.Value.m_CardGroup == GroupKey)
                    {
                        findCardList.Add(pair.Value);
                    }
                }
            }
        }

        return findCardList;
    }
    public NCardData FindCardDataByKind(int kind)
    {
        NCardData card = null;
        List<int> kindList = null;
        // m_CardKindMap maps a kind to a list of card indexes. Null is returned if the kind is
        // absent, its list is empty, or its first index has no card.
        if (m_CardKindMap.TryGetValue(kind, out kindList) == true)
        {
            // 같은 종류 카드의 첫 번째 카드를 반환
            if (kindList.Count > 0)
            {
                m_CardDataMap.TryGetValue(kindList[0], out card);
            }
        }

        return card;
    }

    public NCardData[] FindCardDatasByKind(int kind)
    {
        List<NCardData> cardDataList = new List<NCardData>();

        List<int> kindList = null;
        if (m_CardKindMap.TryGetValue(kind, out kindList) == true)
        {
            // Indexes with no card in m_CardDataMap are skipped, so the array can be shorter than
            // the kind list; the order follows the kind list.
            foreach (int cardIndex in kindList)
            {
                NCardData card = null;
                if (m_CardDataMap.TryGetValue(cardIndex, out card) == true)
                {
                    cardDataList.Add(card);
                }
            }
        }

        return cardDataList.ToArray();
    }

    public NCardData[] FindCardDatasByJob(NJobType job)
    {
        List<NCardData> cardDataList = new List<NCardData>();
        
        foreach (KeyValuePair<int, NCardData> pair in m_CardDataMap) 
        {
            // Every value is dereferenced here, so the map must not hold null entries when this
            // runs.
            if (pair.Value.m_JobType != job) 
            {
                continue;
            }

            cardDataList.Add(pair.Value);
        }

        return cardDataList.ToArray();
    }
	
	public NCollectData FindCollectData( int keyValue )
	{
		NCollectData outValue;
		if ( m_CollectDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	/// <summary>
	/// With no argument, this looks up key 0.
	/// </summary>
	public NCardEmotionData FindCardEmotionData( int keyValue = 0)
	{
		NCardEmotionData outValue;
		if ( m_CardEmotionDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NCardData FindCardData( uint keyValue )
	{
		// In an unchecked context, the plain cast turns a value above int.MaxValue into a negative
		// key, which then misses.
		return FindCardData((int)keyValue);
	}
	
	/// <summary>
	/// The int Random.Range excludes its upper bound, and the pre-decrement returns the first entry
	/// when randCount is 0. For example, with Count 5, randCount falls in 0..4 and the entries
	/// returned are 1st, 2nd, 3rd, 4th and 5th.
	/// </summary>
	public NCardData GetRandCardData()
	{
		// With an empty map the range is (0, 0), and the method then returns null.
		int randCount = Random.Range(0, m_CardDataMap.Count);
		
		foreach( KeyValuePair<int, NCardData> pair in m_CardDataMap)
		{
			randCount--;
			if( randCount < 0 )
			{
				return pair.Value;
			}
		}
		
		return null;
	}
    
	public NTroopData FindTroopData( int keyValue )
	{
		NTroopData outValue;
		if ( m_TroopDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NTrapData FindTrapData( int keyValue )
	{
		NTrapData outValue;
		if ( m_TrapDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
    public NStageData FindStageData( int keyValue )
    {
        NStageData outValue;
        if ( m_StageDataMap.TryGetValue( keyValue, out outValue ) == true )
        {
            return outValue;
        }
        
        return null;
    }

	public NRaidInfoData FindRaidInfoData( int keyValue )
	{
		NRaidInfoData outValue;
		if ( m_RaidInfoData.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

    public NGuildDungeonData FindGuildDungeonData(int keyValue)
    {
        NGuildDungeonData outValue;
        if (m_GuildDungeonMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NGuildSkillData FindGuildSkillData(int keyValue)
    {
        NGuildSkillData outValue;
        if (m_GuildSkillMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NGuildSkillData FindGuildSkillData(NGuildSkillType guildSkillType)
    {
        foreach (KeyValuePair<int, NGuildSkillData> pair in m_GuildSkillMap)
        {
            if (pair.Value.m_GuildSkillType == guildSkillType)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 챕터별 첫번째 스테이지 월드 번호
    /// </summary>
    /// <returns></returns>
    public NAdvStageDepth GetAdvStageDepth(int chapter)
    {
        // The chapter's world is taken from the first stage in its first difficulty list. World1
        // is the fallback when the chapter is unknown or has no stage lists.
        NChapterData chapterData = FindChapterData(chapter);
        if (chapterData != null && chapterData.m_StageList.Length > 0)
        {
            return chapterData.m_StageList[0][0].m_World;
        }
        return NAdvStageDepth.World1;
    }

    /// <summary>
    /// 각 단계의 마지막 스테이지 인덱스
    /// </summary>
    /// <param name="advStageDepth">월드 번호.
    ///         각 월드의 마지막 스테이지를 구할 수 없으므로 마지막 월드 번호로 부탁한다</param>
    /// <param name="levelOfDifficulty">난이도 
    ///                 일반 = 0, 하드 = 1, 헬 = 2 </param>
    public int GetLastStageIndex(NAdvStageDepth advStageDepth, NLevelOfDifficulty levelOfDifficulty)
    {
        // This takes the world's last chapter and the last stage in that chapter's list for the
        // requested difficulty; for example, Hard (1) reads m_StageList[1]. If any step is
        // missing, the method returns 0.
        NWorldData worldData = FindWorldDataMap((int)advStageDepth);
        if (worldData != null && worldData.m_ChapterList.Count > 0)
        {
            NChapterData chapterData = worldData.m_ChapterList[worldData.m_ChapterList.Count - 1];
            if (chapterData != null && (int)levelOfDifficulty < chapterData.m_StageList.Length)
            {
                List<NStageData> stageList = chapterData.m_StageList[(int)levelOfDifficulty];
                if (stageList != null && stageList.Count > 0)
                {
                    return (int)stageList[stageList.Count - 1].m_StageIndex;
                }
            }
        }
        
        return 0;
    }

    /// <summary>
    /// 각 스테이지의 index
    /// </summary>
    /// <param name="chapter">챕터번호</param>
    /// <param name="levelOfDifficulty">난이도 
    ///                 일반 = 0, 하드 = 1, 헬 = 2 </param>
    /// <param name="world">월드 번호. 1, 2, 3 중 1</param>
    public int GetLastStageIndex(int chapter, NLevelOfDifficulty levelOfDifficulty, NAdvStageDepth world)
    {
        // Every world is searched, and a chapter counts only if both its number and its world
        // match. The first such chapter with a non-empty list for the difficulty decides the
        // result.
        foreach (KeyValuePair<int, NWorldData> pair in m_WorldDataMap)
        {
            NChapterData chapterData = pair.Value.FindContainChapter(chapter);
            if (chapterData != null && chapterData.m_Chapter == chapter && chapterData.m_World == world
                && (int)levelOfDifficulty < chapterData.m_StageList.Length)
            {
                List<NStageData> stageList = chapterData.m_StageList[(int)levelOfDifficulty];
                if (stageList != null && stageList.Count > 0)
                {
                    return (int)stageList[stageList.Count - 1].m_StageIndex;
                }
            }
        }

        return 0;
    }
    
    /// <summary>
    /// 이전 월드들의 챕터 갯수 합계
    /// </summary>
    /// <param name="advStageDepth">이전의 챕터 갯수를 구함</param>
    public int GetLastChaterIndex(NAdvStageDepth advStageDepth)
    {
        int intAdvStageDepth = (int)advStageDepth;
        int beforeWorldAllChapterCount = 0;
        
        // This sums the chapter counts of worlds 1 through depth minus 1. With worlds of 5 and 6
        // chapters, depth 3 gives 11. A depth of 1 or lower gives 0, and a missing world adds
        // nothing.
        for (int i = 1; i < intAdvStageDepth; i++)
        {
            NWorldData worldData = FindWorldDataMap(i);
            if (worldData != null)
            {
                beforeWorldAllChapterCount += worldData.m_ChapterList.Count;
            }
        }

        return beforeWorldAllChapterCount;
    }

	public NCutSceneData FindCutSceneData(int keyValue)
	{
		NCutSceneData outValue;
		if (m_CutSceneDataMap.TryGetValue(keyValue, out outValue) == true)
		{
			return outValue;
		}
		
		return null;
	}
	
	public NItemData FindItemData( uint keyValue )
	{
		// Convert.ToInt32 throws an OverflowException for values above int.MaxValue, unlike the
		// cast in the uint overload of FindCardData.
		return FindItemData(System.Convert.ToInt32(keyValue));
	}
	
	public NItemData FindItemData( int keyValue )
	{
		NItemData outValue;
		if ( m_ItemDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	public NItemData FindItemDataByMaterial(int materialKey)
	{
		// A material key of 0 means no material, so it never matches.
		if (materialKey == 0)
		{
			return null;
		}
		
		foreach( KeyValuePair<int, NItemData> pair in m_ItemDataMap )
		{
			if (pair.Value.m_MaterialKey == materialKey)
			{
				return pair.Value;
			}
		}
		
		return null;
	}
	
    public NItemData FindItemDataByType(NItemType type)
    {
        // NItemType.None returns null at once; any other type returns the first item of that type
        // in enumeration order.
        if (type == NItemType.None)
        {
            return null;
        }

        foreach (KeyValuePair<int, NItemData> pair in m_ItemDataMap)
        {
            if (pair.Value.m_ItemType == type)
            {
                return pair.Value;
            }
        }

        return null;
    }

	/// <summary>
	/// Every entry can be picked, because the upper bound is excluded and equals the count; an
	/// empty map returns null.
	/// </summary>
	public NItemData GetRandomItem()
	{
		int randCount = Random.Range( 0, m_ItemDataMap.Count );
		
		int currCount = 0;
		
		foreach( KeyValuePair<int, NItemData> pair in m_ItemDataMap)
		{
			if( currCount == randCount )
			{
				return pair.Value;
			}
			
			currCount++;
		}
		
		return null;
	}

	public NBuffData FindBuffData( int keyValue )
	{
		NBuffData outValue;
		if ( m_BuffDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}
	
	public NProductData FindProductData( int keyValue )
	{
        NProductData outValue;
		if ( m_ProductDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	public List<NProductData> FindProductDataList(NShopPage shopPage)
	{
		List<NProductData> productDataList = new List<NProductData>();
        // Every product on the given shop page goes into a new list, in enumeration order.
        foreach (KeyValuePair<int, NProductData> pair in m_ProductDataMap)
		{
			if (pair.Value.m_ShopPage == shopPage)
			{
				productDataList.Add( pair.Value );
			}
		}
		
		return productDataList;
	}   

    public int FindStageDataIndex(int chater, int slot)
    {
        // This scans every stage regardless of world or difficulty and returns the index of the
        // first one with this chapter and slot. It returns 0 when nothing matches.
        foreach( var stagedata in m_StageDataMap.Values )
        {
            if( (int)(stagedata.m_Chapter) == chater
                && (int)(stagedata.m_Slot) == slot )
            {
                return (int)(stagedata.m_StageIndex);
            }
        }

        return 0;
    }

	/// <summary>
	/// 난이도별 스테이지 찾기
	/// </summary>
	/// <param name="world">월드</param>
	/// <param name="chater">챕터</param>
	/// <param name="slot">슬롯</param>
	/// <param name="levelOfDifficulty">0 : 일반, 1 : 하드, 2 : 전설</param>
	/// <returns></returns>
    public NStageData FindStageData(int world, int chater, int slot, NLevelOfDifficulty levelOfDifficulty)
    {
        // Unlike the overload without a world, this finds the chapter inside the given world
        // through FindContainChapter.
        NWorldData worldData = FindWorldDataMap(world);
		if (worldData == null)
		{
			return null;
		}
		
		NChapterData chapterData = worldData.FindContainChapter(chater);
		if (chapterData != null && (int)levelOfDifficulty < chapterData.m_StageList.Length)
		{
			// The difficulty's integer value indexes m_StageList, which is why the guard above
			// requires it to be below the length.
			foreach (NStageData stageData in chapterData.m_StageList[(int)levelOfDifficulty])
			{
				if ((int)stageData.m_Chapter == chater && (int)stageData.m_Slot == slot)
				{
					return stageData;
				}
			}   
		}
		
		return null;
    }
    
	/// <summary>
	/// 난이도별 스테이지 찾기
	/// </summary>
	/// <param name="chater">챕터</param>
	/// <param name="slot">슬롯</param>
	/// <param name="levelOfDifficulty">0 : 일반, 1 : 하드, 2 : 전설</param>
	/// <returns></returns>
    public NStageData FindStageData(int chater, int slot, NLevelOfDifficulty levelOfDifficulty)
	{
		// The chapter comes from FindChapterData with no world given; the chapter-and-slot match
		// then runs over that difficulty's list.
		NChapterData chapterData = FindChapterData(chater);
		if (chapterData != null && (int)levelOfDifficulty < chapterData.m_StageList.Length)
		{
			foreach (NStageData stageData in chapterData.m_StageList[(int)levelOfDifficulty])
			{
				if ((int)stageData.m_Chapter == chater && (int)stageData.m_Slot == slot)
				{
					return stageData;
				}
			}   
		}
		
		return null;
	}
    
    public NStageData FindepicDungeonData(int chater, NLevelOfDifficulty levelOfDifficulty)
    {
        NStageData outValue = null;
        // This reads through sm_Instance rather than this. Null comes back when the epic dungeon,
        // or its stage for the difficulty, is missing.
        NEpicDungeonData epicDungeonData = sm_Instance.FindEpicDungeonData(chater);
        if (epicDungeonData != null)
        {
            outValue = epicDungeonData.GetEpicStageData(levelOfDifficulty);
        }

        if (outValue != null)
        {
            return outValue;
        }
        return null;
    }

	public NRewardData FindRewardData( int keyValue )
	{
		NRewardData outValue;
		if ( m_RewardDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	public NRewardPvpData FindRewardPvpData( int keyValue )
	{
		NRewardPvpData outValue;
		if ( m_RewardPvpDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	public NRewardDeathTempleData FindRewardDeathTempleData( int keyValue )
	{
		NRewardDeathTempleData outValue;
		if ( m_RewardDeathTempleDataMap.TryGetValue( keyValue, out outValue ) == true )
		{
			return outValue;
		}
		
		return null;
	}

	public static Tier FindPvpTierByLP(uint LpPoint)
	{
		Tier Result = Tier.None;

		if( sm_Instance != null )
		{
			int iCutLine = -1;
			foreach( KeyValuePair<int, NPvpRankPointData> pair in sm_Instance.m_PvpRankPointDataMap )
			{
				if( LpPoint >= pair.Value.m_MMRP_CutLine &&
					iCutLine < pair.Value.m_MMRP_CutLine )
				{
					iCutLine = pair.Value.m_MMRP_CutLine;
					Result = pair.Value.m_Tier;
				}
			}
		}

		return Result;
	}

	public static TierGroup FindPvpTierGroupByLP(uint LpPoint)
	{
		TierGroup Result = TierGroup.Brons;

		if( sm_Instance != null )
		{
			// This uses the same selection as FindPvpTierByLP, but the fallback is TierGroup.Brons
			// instead of a none value.
			int iCutLine = -1;
			foreach( KeyValuePair<int, NPvpRankPointData> pair in sm_Instance.m_PvpRankPointDataMap )
			{
				if( LpPoint >= pair.Value.m_MMRP_CutLine &&
					iCutLine < pair.Value.m_MMRP_CutLine )
				{
					iCutLine = pair.Value.m_MMRP_CutLine;
					Result = pair.Value.m_TierGroup;
				}
			}
		}

		return Result;
	}

	public int FindPvpLpPointForTier( Tier findTier )
	{
		// This returns the cut line of the first entry with this tier, or 0 when no entry has it.
		foreach( KeyValuePair<int, NPvpRankPointData> pair in m_PvpRankPointDataMap )
		{
			if( findTier == pair.Value.m_Tier )
			{
				return pair.Value.m_MMRP_CutLine;
			}
		}

		return 0;
	}
	
	public static Tier FindDeathTempleTierByLP(uint LpPoint)
	{
		Tier Result = Tier.None;
		
		if( sm_Instance != null )
		{
			// This applies the same highest-reached cut line rule as the PvP version, using
			// m_MmrPoint.
			int iCutLine = -1;
			foreach( KeyValuePair<int, NDeathTempleRankPointData> pair in sm_Instance.m_DeathTempleRankPointDataMap )
			{
				if( LpPoint >= pair.Value.m_MmrPoint &&
				   iCutLine < pair.Value.m_MmrPoint )
				{
					iCutLine = pair.Value.m_MmrPoint;
					Result = pair.Value.m_Tier;
				}
			}
		}
		
		return Result;
	}
	
	public static TierGroup FindDeathTempleTierGroupByLP(uint LpPoint)
	{
		TierGroup Result = TierGroup.Brons;
		
		if( sm_Instance != null )
		{
			int iCutLine = -1;
			foreach( KeyValuePair<int, NDeathTempleRankPointData> pair in sm_Instance.m_DeathTempleRankPointDataMap )
			{
				if( LpPoint >= pair.Value.m_MmrPoint &&
				   iCutLine < pair.Value.m_MmrPoint )
				{
					iCutLine = pair.Value.m_MmrPoint;
					Result = pair.Value.m_TierGroup;
				}
			}
		}
		
		return Result;
	}
	
	public int FindDeathTempleLpPointForTier( Tier findTier )
	{
		// This returns the m_MmrPoint of the first entry with this tier, or 0 when no entry has
		// it.
		foreach( KeyValuePair<int, NDeathTempleRankPointData> pair in m_DeathTempleRankPointDataMap )
		{
			if( findTier == pair.Value.m_Tier )
			{
				return pair.Value.m_MmrPoint;
			}
		}
		
		return 0;
	}
	
	public static Tier FindInvadeTierByLP(uint ConsumePoint)
	{
		Tier Result = Tier.None;
		
		if( sm_Instance != null )
		{
			// The same rule applies again, comparing ConsumePoint with each entry's
			// m_ConsumePoint.
			int iCutLine = -1;
			foreach( KeyValuePair<int, NInvadeRankPointData> pair in sm_Instance.m_InvadeRankPointDataMap )
			{
				if( ConsumePoint >= pair.Value.m_ConsumePoint &&
				   iCutLine < pair.Value.m_ConsumePoint )
				{
					iCutLine = pair.Value.m_ConsumePoint;
					Result = pair.Value.m_Tier;
				}
			}
		}
		
		return Result;
	}
	
	public static TierGroup FindInvadeTierGroupByLP(uint ConsumePoint)
	{
		TierGroup Result = TierGroup.Brons;
		
		if( sm_Instance != null )
		{
			int iCutLine = -1;
			foreach( KeyValuePair<int, NInvadeRankPointData> pair in sm_Instance.m_InvadeRankPointDataMap )
			{
				if( ConsumePoint >= pair.Value.m_ConsumePoint &&
				   iCutLine < pair.Value.m_ConsumePoint )
				{
					iCutLine = pair.Value.m_ConsumePoint;
					Result = pair.Value.m_TierGroup;
				}
			}
		}
		
		return Result;
	}

	public static int GetUserLevelExp( int level )
	{
		if( level <= 1 )
		{
			return 0;
		}

		int _level = level-1;

		// Experience is USER_EXP_FACTOR times (level - 1) raised to the power 2.3, truncated
		// toward zero. For example, level 3 gives the factor times about 4.92. Levels of 1 or
		// lower already returned 0 above.
		return System.Convert.ToInt32( System.Math.Truncate( NConstantsCS.ExpDefine.USER_EXP_FACTOR * System.Math.Pow( _level, 2.3 ) ) );
	}

	public static int GetCardLevelExp(int level, int grade)
	{
        grade = 3;        // NOTE - 카드 획득 경험치 차이로 인해 등급 고정.

		if( level <= 1 )
		{
			return 0;
		}

		// With grade fixed at 3, the result is CARD_EXP_FACTOR times (level - 1) squared, times (1
		// + the ceiling of 2 divided by CARD_EXP_GRADE_FACTOR), rounded. The grade argument never
		// changes it.
		int _level = level-1;
		
		// Levels above MaxCardLevel are passed to GetTranscendenceCardLevelExp with the same
		// arguments.
		if(level > NConstantsCS.Restriction.MaxCardLevel)
		{
			return NDataManager.GetTranscendenceCardLevelExp(level, grade);
		}
		
		// 초월중일경우는 초월 계산법을 따름.
		return Mathf.RoundToInt(NConstantsCS.ExpDefine.CARD_EXP_FACTOR * (_level * _level) * (1f + Mathf.CeilToInt((grade-1) / NConstantsCS.ExpDefine.CARD_EXP_GRADE_FACTOR)));
	}
	
	public static int GetTranscendenceCardLevelExp(int level, int grade)
	{
        grade = 3;        // NOTE - 카드 획득 경험치 차이로 인해 등급 고정.

		if( level <= 1 )
		{
			return 0;
		}

		int _level = level-1;
		
		// This has the same shape as the normal formula but uses the transcendence factor, and
		// CARD_TRANSCENDENCE_SUBTRAC_EXP is subtracted before rounding.
		return Mathf.RoundToInt(NConstantsCS.ExpDefine.CARD_EXP_TRANSCENDENCE_FACTOR * (_level * _level) * (1f + Mathf.CeilToInt((grade-1) / NConstantsCS.ExpDefine.CARD_EXP_GRADE_FACTOR))
		                        - NConstantsCS.ExpDefine.CARD_TRANSCENDENCE_SUBTRAC_EXP);
	}

    /// <summary>
    /// 게이트 레벨에 설정된 최대 HP량
    /// </summary>
    /// <param name="gateLevel"></param>
    public static int GetGateMaxHp(int gateLevel)
    {
        // Clamping keeps the level within 1..MAX_GATE_ENHANCE_LEVEL, so a level of 0 or less
        // yields 4000 HP, and level 3 yields 3 * 3 * 4000 = 36000.
        gateLevel = Mathf.Clamp(gateLevel, 1, NConstantsCS.GateEnhanceDefine.MAX_GATE_ENHANCE_LEVEL);
        return gateLevel * gateLevel * 4000;
    }

    public NOnHitData FindOnHitData(int keyValue)
    {
        NOnHitData outValue;
        if (m_OnHitDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NProjectileData FindProjectileData(int keyValue)
    {
        NProjectileData outValue;
        if (m_ProjectileDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NExplosionData FindExplosionData(int keyValue)
    {
        NExplosionData outValue;
        if (m_ExplosionDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NBuffTypeData FindBuffTypeData(int keyValue)
    {
        NBuffTypeData outValue;
        if (m_BuffTypeDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }

    public NItemCombineData FindItemCombineDataMap(int keyValue)
    {
        NItemCombineData outValue;
        if (m_ItemCombineDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }
    public NQuestData FindQuestDataMap(int keyValue)
    {
        NQuestData outValue;
        if (m_QuestDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }
    public NStoryData FindStoryDataMap(int keyValue)
    {
        NStoryData outValue;
        if (m_StoryDataMap.TryGetValue(keyValue, out outValue) == true)
        {
            return outValue;
        }

        return null;
    }
    public List<NQuestData> GetQuestDataList(int questPage)
    {
        List<NQuestData> questDataList = new List<NQuestData>();
        // Every quest whose m_QuestPage equals questPage goes into a new list.
        foreach (KeyValuePair<int, NQuestData> pair in m_QuestDataMap)
        {
            if (pair.Value.m_QuestPage == questPage)
            {
                questDataList.Add(pair.Value);
            }
        }

        return questDataList;
    }

    //재료인덱스 있으면 다이이상위 조합결과 반환
    public List<NItemCombineData> GetItemCombineDataListByMaterial(int materialIndex)
    {
        List<NItemCombineData> itemCombineDataList = new List<NItemCombineData>();
        foreach ( KeyValuePair<int, NItemCombineData> pair in m_ItemCombineDataMap)
        {
            NItemCombineData itemCombineData = pair.Value;

            // A recipe is included when the material appears anywhere in its tree, either directly
            // or through nested combine recipes.
            if (IsItemCombineDataByMaterialRecursive(itemCombineData, materialIndex) 
                == true)
            {
				itemCombineDataList.Add( itemCombineData );
            }
        }

		return itemCombineDataList;
    }

    /// <summary>
    /// This is a depth-first search. Each material is checked as an item first; then, if it names a
    /// sub-recipe, that recipe is searched the same way. The search returns on the first hit.
    /// </summary>
    private bool IsItemCombineDataByMaterialRecursive(NItemCombineData itemCombineDataBase, int materialIndex)
    {
        // 현재 리스트
        foreach(NItemCombineData.NItemCombineMaterialData material in itemCombineDataBase.m_ItemCombineMaterialList)
        {
            // 아이탬일 경우
            if (material.m_MaterialItemData != null)
            {
                if (material.m_MaterialItemData.m_ItemIndex == materialIndex)
                {
                    return true;
                }  
            }

            // A combine index of 0 means the material is not itself a recipe, so there is nothing
            // to descend into.
            if (material.m_MaterialCombineIndex == 0)
            {
                continue;
            }
            
			//합성 데이터
			NItemCombineData combineDataMap = FindItemCombineDataMap(material.m_MaterialCombineIndex);

			// An index with no recipe in the map is skipped, not treated as a failure.
			if (combineDataMap == null)
			{
                continue;
			}

            // 재귀
            if (IsItemCombineDataByMaterialRecursive(combineDataMap, materialIndex) == true)
            {
                return true;
            }
        }

        // False is returned only after every material and every reachable sub-recipe has been
        // checked.
        return false;
    }
    #endregion
}

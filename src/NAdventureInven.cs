/*
 * Keeps per-chapter, per-difficulty star reward flags and an epic spawn charge. Chapter entries
 * are created on write by SetEpicSpawnCharge and SetStarRewardState; reads for an unknown chapter
 * fall back to already rewarded and a charge of 0. GetRewardState checks a reward against stage
 * data from NDataManager and clear stars from NUserInstance: reward n needs n equal shares of the
 * chapter's maximum stars. Clear empties all chapters.
 */
using UnityEngine;
using System.Collections.Generic;

public class NAdventureInven : MonoBehaviour {
	public static NAdventureInven sm_Instance = null;

    /// <summary>
    /// One chapter's NLODInfo per difficulty, each created on first access through GetLODInfo.
    /// </summary>
    public class NChapterInfo
    {
        public class NLODInfo
        {
            /// <summary>
            /// One flag per star reward; a new entry starts with every flag true, which reads as
            /// already taken until SetReward clears it.
            /// </summary>
            public List<bool>    m_StarReward;
            int m_EpicSpawnCharge;

            public NLODInfo()
            {
                m_StarReward = new List<bool>();
                for( int i = 0; i < NConstantsCS.AdventureDefine.MAX_CLEAR_STAR; i++ ) {
                    m_StarReward.Add( true );
                }
            }

            public int EpicSpawnCharge
            {
                get
                {
                    return m_EpicSpawnCharge;
                }
                set
                {
                    // Charges are clamped to 0–100, so 150 stores 100 and -5 stores 0.
                    m_EpicSpawnCharge = Mathf.Clamp( value, 0, 100 );
                }
            }

            public void SetReward( int index, bool state )
            {
                // Reward indexes are 1-based; index 0 or anything past MAX_CLEAR_STAR is ignored
                // on set and reads as taken.
                int idx = index - 1;
                if( 0 <= idx && m_StarReward.Count > idx ) {
                    m_StarReward[idx] = state;
                }
            }

            public bool IsReward( int index )
            {
                int idx = index - 1;
                if( 0 <= idx && m_StarReward.Count > idx ) {
                    return m_StarReward[idx];
                }
                return true;
            }
        }
        public Dictionary<NLevelOfDifficulty, NLODInfo> LODInfos = new Dictionary<NLevelOfDifficulty, NLODInfo>();

        public NLODInfo GetLODInfo( NLevelOfDifficulty diff )
        {
            // The entry is added on read, so querying a difficulty also stores a default entry for
            // it.
            if( false == LODInfos.ContainsKey( diff ) ) {                
                LODInfos.Add( diff, new NLODInfo() );                
            }
            return LODInfos[diff];
        }

        public bool IsAlreadyReward( NLevelOfDifficulty diff, int reward_index )
        {
            NLODInfo itor = GetLODInfo( diff );
            if( null != itor ) {
                return itor.IsReward( reward_index );
            }
            return true;
        }

        public void SetReward( NLevelOfDifficulty diff, int reward_index, bool state )
        {
            NLODInfo itor = GetLODInfo( diff );
            if( null != itor ) {
                itor.SetReward( reward_index, state );
            }
        }

        public int GetEpicSpawnCharge( NLevelOfDifficulty diff )
        {
            NLODInfo lodInfo = GetLODInfo( diff );
            if( null != lodInfo ) {
                return lodInfo.EpicSpawnCharge;
            }
            return 0;
        }

        public void SetEpicSpawnCharge( NLevelOfDifficulty diff, int charge )
        {
            NLODInfo lodInfo = GetLODInfo( diff );
            if( null != lodInfo ) {
                lodInfo.EpicSpawnCharge = charge;
            }
        }
    }

	public enum RewardState : int
    {
		ImpossibleTake	= 0,
		PossibleTake    = 1,
		AlreadyTake     = 2
	}

    /// <summary>
    /// Keyed by chapter number.
    /// </summary>
    protected Dictionary<int, NChapterInfo> m_ChapterStarReward = new Dictionary<int, NChapterInfo>();
	
	void Awake()
    {
		sm_Instance = this;
	}	
	
	void Start() 
    {
	}

	void OnDestroy()
    {
		sm_Instance = null;
	}

    public void Clear()
    {
        m_ChapterStarReward.Clear();
    }

    public int GetEpicSpawnCharge( int chapter, NLevelOfDifficulty diff )
    {
        if( m_ChapterStarReward.ContainsKey( chapter ) ) {

            return m_ChapterStarReward[chapter].GetEpicSpawnCharge( diff );
        }
        return 0;
    }

    public void SetEpicSpawnCharge( int chapter, NLevelOfDifficulty diff, int charge )
    {
        if( !m_ChapterStarReward.ContainsKey( chapter ) ) {
            m_ChapterStarReward.Add( chapter, new NChapterInfo() );
        }
        m_ChapterStarReward[chapter].SetEpicSpawnCharge( diff, charge );
    }

	public int GetStarMaxCount( int chapter, NLevelOfDifficulty eDiff )
    {
		int totalCount = 0;
        // Only stages in the difficulty's list whose chapter matches are counted, e.g. 10 matching
        // stages at 3 stars each give 30.
        NChapterData chapterData = NDataManager.sm_Instance != null ? NDataManager.sm_Instance.FindChapterData( chapter ) : null;
        if( ( null != chapterData ) && ( null != chapterData.m_StageList ) && ( chapterData.m_StageList.Length > (int)eDiff ) && ( null != chapterData.m_StageList[(int)eDiff] ) ) {
			foreach( NStageData stageData in chapterData.m_StageList[ (int)eDiff ] ) {
                if( (int)stageData.m_Chapter == chapter ) {
                    totalCount++;
                }
			}
		}
        return ( totalCount * NConstantsCS.AdventureDefine.MAX_CLEAR_STAR );
	}

	public RewardState GetRewardState( int chapter, NLevelOfDifficulty eDiff, int reward_index, out string error_message )
    {
        error_message = string.Empty;
		// Already-taken is checked first, so a taken reward reports AlreadyTake whatever the
		// current star count.
		if( IsAlreadyStarReward( chapter, eDiff, reward_index ) ) {
            error_message	= NUtil.Localize( "ERROR_RAID_REWARD_ALREADY_RECV_REWARD" );
			return RewardState.AlreadyTake;
		}

        int totalStageCount = 0;
        int totalClearStarCount = 0;
        NChapterData chapterData = NDataManager.sm_Instance != null ? NDataManager.sm_Instance.FindChapterData( chapter ) : null;
        if( ( null != chapterData ) && ( null != chapterData.m_StageList ) && ( chapterData.m_StageList.Length > (int)eDiff ) && ( null != chapterData.m_StageList[(int)eDiff] ) ) {
            foreach( NStageData stageData in chapterData.m_StageList[ (int)eDiff ] ) {
                if( (int)stageData.m_Chapter == chapter ) {
                    totalStageCount++;
                    if( null != NUserInstance.sm_Instance ) {
                        totalClearStarCount += NUserInstance.sm_Instance.GetStageClearStar( (int)stageData.m_StageIndex );
                    }
                }
            }
        }
        int maxClearCount = ( totalStageCount * NConstantsCS.AdventureDefine.MAX_CLEAR_STAR );
        // Integer division drops the remainder: a maximum of 20 with a factor of 3 gives shares of
        // 6, so reward 2 needs 12 clear stars.
        int needStarCount = ( maxClearCount / NConstantsCS.AdventureDefine.STAR_REWARD_DIVISION_FACTOR ) * reward_index;
        if( totalClearStarCount < needStarCount ) {
            error_message = string.Format( NUtil.Localize( "ERROR_ADVENTRUE_CAN_NOT_STAR_REWARD" ), needStarCount );
			return RewardState.ImpossibleTake;
		}
		return RewardState.PossibleTake;
	}
	
	public bool	IsAlreadyStarReward( int chapter, NLevelOfDifficulty eDiff, int reward_index )
    {
        if( m_ChapterStarReward.ContainsKey( chapter ) ) {
            return m_ChapterStarReward[chapter].IsAlreadyReward( eDiff, reward_index );            
        }
        // An unknown chapter counts as already rewarded, so GetRewardState reports AlreadyTake
        // until SetStarRewardState has created it.
        return true;
    }

	public void SetStarRewardState( int chapter, NLevelOfDifficulty diff, int reward_index, bool reward )
    {
        if( !m_ChapterStarReward.ContainsKey( chapter ) ) {
            m_ChapterStarReward.Add( chapter, new NChapterInfo() );
        }
        m_ChapterStarReward[chapter].SetReward( diff, reward_index, reward );
    }
}

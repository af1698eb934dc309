/*
 * Holds the player's survival-mode figures as received from the server, plus a thin wrapper around
 * one ranking entry. Writing SurvivalPoint first derives the tier and tier group from the new
 * point value and then stores it, so those two properties follow the points. IsSeason checks the
 * clock against the season window stored on the shared NSurvivalInven instance, not on this
 * object.
 */
using UnityEngine;
using System;

//생존모드 관련 NetData
public class NDeathTempleInfo
{
    public ulong m_myRank = 0;
    public uint m_lastWave = 0;
    public uint m_playTime = 0;
    public uint m_Skull = 0;
    public DateTime m_SkullLastUpdateTime;
    public ulong m_tierRank = 0;
    public ulong m_seasonReward = 0;
    public ulong m_seasonRewardID = 0;
    public DateTime m_SeasonStartTime;
    public DateTime m_SeasonEndTime;
    protected uint m_SurvivalPoint;

    public uint SurvivalPoint
    {
        get
        {
            return m_SurvivalPoint;
        }
        set
        {
            // Tier and group are derived before the field is written; assigning SurvivalTier or
            // SurvivalTierGroup directly can leave them out of step with the points.
            SurvivalTier = NDataManager.FindDeathTempleTierByLP(value);
            SurvivalTierGroup = NDataManager.FindDeathTempleTierGroupByLP(value);            
            m_SurvivalPoint = value;
        }
    }
    public bool IsSeason
    {
        get
        {
            // Server time is used when a session exists, otherwise local time.
            DateTime current = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
            DateTime start = NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_SeasonStartTime;
            DateTime end = NSurvivalInven.sm_Instance.m_DeathTempleInfo.m_SeasonEndTime;
            // Both ends of the window are inclusive.
            return current <= end && current >= start;
        }
    }                
    public Tier SurvivalTier { get; set; }
    public TierGroup SurvivalTierGroup { get; set; }
}
public class NSurvivalUserRankInfo {
    NetDeathTempleRankingInfo _SurvivalRankingInfo = null;

    public NSurvivalUserRankInfo(NetDeathTempleRankingInfo info) {
        _SurvivalRankingInfo = info;
    }

    public NetDeathTempleRankingInfo PvPRankingInfo {
        get {
            return _SurvivalRankingInfo;
        }
    }

    public int PvpRank {
        get {
            // The raw rank is cast to int.
            return (int)_SurvivalRankingInfo.rank;
        }
    }
}

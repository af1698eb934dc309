/*
 * Keeps survival-mode state on a static singleton: the NDeathTempleInfo record, a reward list, and
 * one ranking list per RankingsType value. Request methods start NSession coroutines.
 * OnProcess_SurvivalInfo and OnRecv_PvpRankingLists copy responses into this state. A bit field
 * limits Request_SurvivalInfo to a single fetch while its bit stays set. GetTotalSurvivalPoint is
 * a static score formula based on the enemy manager's wave and kill counts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NSurvivalInven : MonoBehaviour {

    public static NSurvivalInven sm_Instance = null;

    //생존모드 정보
    [HideInInspector]
    public NDeathTempleInfo m_DeathTempleInfo = new NDeathTempleInfo();
    /// <summary>
    /// A set bit means that request has already been made.
    /// </summary>
    protected NSurvivalFlag m_DirtyFlag;
    //보상 info
    [HideInInspector]
    public List<NetRewardData> m_RewardList = new List<NetRewardData>();

    [HideInInspector]
    public List<NSurvivalUserRankInfo>[] m_RankingList;

    public enum NSurvivalFlag {
        DirtyClear = 0,
        SurvivalInfo = 1 << 0,
        SurvivalRankTire = 1 << 1,
        SurvivalRankHigh = 1 << 2,
        SurvivalRankFriend = 1 << 3,
        SurvivalRankHOF = 1 << 4,
    }    

    public bool GetDirtyFlag(NSurvivalFlag flag) {
        // Returns true when the bit is clear: with m_DirtyFlag = SurvivalInfo (1), 1 & 1 = 1, so
        // the result is false.
        return (m_DirtyFlag & flag) == 0;
    }

    public void SetDirtyFlag(NSurvivalFlag flag) {
        m_DirtyFlag |= flag;
    }

    public void ClearDirtyFlag(NSurvivalFlag flag) {
        if (GetDirtyFlag(flag) == false) {
            // Runs only when a bit of flag is set; for a single-bit flag the XOR clears it.
            m_DirtyFlag ^= flag;
        }
    }

    void Awake() {
        sm_Instance = this;
    }

    void Start() {
    }

    void OnDestroy() {
        sm_Instance = null;
    }

    //생존모드 정보
    public bool Request_SurvivalInfo() {
        // Once the bit is set, later calls return false until ClearDirtyFlag(SurvivalInfo) is
        // called.
        if (GetDirtyFlag(NSurvivalFlag.SurvivalInfo)) {
            SetDirtyFlag(NSurvivalFlag.SurvivalInfo);
            if (NSession.sm_Session != null) {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalInfo());
            }
            
            return true;
        }
        return false;
    }

    public NSurvivalUserRankInfo[] GetRankers(RankingsType flag) {
        if (flag == RankingsType.None) {
            return null;
        }
        // Lists are created on demand and indexed by the enum's integer value, which must be below
        // 4.
        CreateRankingList();

        int rank_i = (int)flag;
        return m_RankingList[rank_i].ToArray();
    }

    //survival point 계산
    public static int GetTotalSurvivalPoint()
    {
        int round = 0;
        int kill = 0;
        if(NEnemyManager.sm_Instance != null)
        {
            round = NEnemyManager.sm_Instance.m_WaveIndex;
            kill = NEnemyManager.sm_Instance.DeckTotalKill;
        }
        // Example: wave 10 with 20 kills gives 10*10*50 + 20*7 = 5140.
        return round * round * 50 + kill * 7;
    }

    public bool RequestSurvivalTierRanking(TierGroup tier) {
        if (NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalRank(RankingsType.Tier, tier));
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "NSession is null", null, string.Empty);
        }
        // All four ranking requests return true whether or not a session was present.
        return true;
    }

    public bool RequestSurvivalHighRanking() {
        if (NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalRank(RankingsType.High, TierGroup.None));
        }        
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "NSession is null", null, string.Empty);
        }
        return true;
    }

    public bool RequestSurvivalFriendRanking() {
        if (NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalRank(RankingsType.Friend, TierGroup.None));
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "NSession is null", null, string.Empty);
        }
        return true;
    }

    public bool RequestSurvivalHOFRanking() {
        if (NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalRank(RankingsType.HOF, TierGroup.None));
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "NSession is null", null, string.Empty);
        }
        return true;
    }
    public void CreateRankingList() {
        if (m_RankingList == null) {
            // Four slots, one per ranking type index.
            m_RankingList = new List<NSurvivalUserRankInfo>[4];
        }
        for (int i = 0, i_max = m_RankingList.Length; i < i_max; i++) {
            if (m_RankingList[i] == null) {
                m_RankingList[i] = new List<NSurvivalUserRankInfo>();
            }
        }
    }

    public void OnRecv_PvpRankingLists(RankingsType flag, NetDeathTempleRankingInfo[] net_infos = null) {
        CreateRankingList();
        if (flag == RankingsType.None) {
            return;
        }
        int rankflag = (int)flag;
        // The list is cleared before the null and empty checks, so such responses leave it empty.
        m_RankingList[rankflag].Clear();

        if (net_infos == null) {
            return;
        }
        if (net_infos.Length <= 0) {
            return;
        }
        //랭킹을 정렬하자
        Array.Sort(net_infos, delegate (NetDeathTempleRankingInfo info_a, NetDeathTempleRankingInfo info_b) {
            // A null entry compares equal to anything, so its position after sorting is
            // unspecified; the copy loop skips it.
            if (info_a == null || info_b == null) {
                return 0;
            }
            // Ascending by rank; for non-string values CaseInsensitiveComparer falls back to the
            // default comparison.
            return new CaseInsensitiveComparer().Compare(info_a.rank, info_b.rank);
        });

        for (int i = 0; i < net_infos.Length; i++) {
            if (net_infos[i] == null) {
                continue;
            }
            NSurvivalUserRankInfo info = new NSurvivalUserRankInfo(net_infos[i]);
            m_RankingList[rankflag].Add(info);
        }
    }

    //생존모드 정보 갱신
    public void OnProcess_SurvivalInfo(WebPacket.DeathTempleInfo.Response recvData) {
        if (recvData == null) {
            return;
        }        
        m_DeathTempleInfo.m_myRank = recvData.my_rank;
        m_DeathTempleInfo.m_lastWave = recvData.last_wave;
        m_DeathTempleInfo.m_playTime = recvData.play_time;
        m_DeathTempleInfo.m_Skull = recvData.skull;
        m_DeathTempleInfo.m_SkullLastUpdateTime = recvData.skull_last_update_time;
        m_DeathTempleInfo.m_tierRank = recvData.my_tier_rank;
        // Going through the property also updates the stored tier and tier group.
        m_DeathTempleInfo.SurvivalPoint = recvData.point;
        // m_seasonReward takes the reward id and m_seasonRewardID the reward data id.
        m_DeathTempleInfo.m_seasonReward = recvData.last_season_reward_id;
        m_DeathTempleInfo.m_seasonRewardID = recvData.last_season_reward_data_id;
        m_DeathTempleInfo.m_SeasonStartTime = recvData.seasonInfo.startDt;
        m_DeathTempleInfo.m_SeasonEndTime = recvData.seasonInfo.endDt;
    }
}

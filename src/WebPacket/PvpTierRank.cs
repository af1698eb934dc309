using System.Collections.Generic;

// 250차 추가
// PVP 팀 그룹 랭킹 조회

namespace WebPacket
{
    /// <summary>
    /// Proxy for ranking within a single tier group.
    /// </summary>
    [System.Serializable]
    public class PvpTierRank : NetProxy<PvpTierRank.Request, PvpTierRank.Response>
    {
        public class Request : RequestPacketHeader
        {
            public TierGroup tierGroup;  // 조회할 팀 그룹
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This list is not initialized, so check it for null before use.
            /// </summary>
            public List<NetPvpRankingInfo> rank_list;
            public ulong myTierRank;
        }
    }
}

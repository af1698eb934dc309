using System.Collections.Generic;

// DeathTempleRank
namespace WebPacket
{
    /// <summary>
    /// Proxy for temple ranking.
    /// </summary>
    [System.Serializable]
    public class DeathTempleRank : NetProxy<DeathTempleRank.Request, DeathTempleRank.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Type 0 requests the overall ranking and type 1 the tier-group ranking. tier is used
            /// only with type 1.
            /// </summary>
            public byte type;           // 250차 추가. 0: 전체 ranking 1: 팀그룹 랭킹
            public TierGroup tier;      // 250차 추가. 조회할 팀 그룹
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetDeathTempleRankingInfo> rank_list;
        }
    }
}

/*
 * Pairs a header-only request with a ranking list, null until assigned, and the caller's own rank
 * as a ulong.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PvpThisWeeklyRank : NetProxy<PvpThisWeeklyRank.Request, PvpThisWeeklyRank.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetPvpRankingInfo> rank_list;
            public ulong myRank;
        }
    }
}

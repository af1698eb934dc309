/*
 * Same shape as PvpFriendRank: a header-only request and a ranking list that stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PvpHallOfFameRank : NetProxy<PvpHallOfFameRank.Request, PvpHallOfFameRank.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetPvpRankingInfo> rank_list;
        }
    }
}

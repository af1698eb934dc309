/*
 * Pairs a header-only request with a response holding a PvP ranking list that stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PvpFriendRank : NetProxy<PvpFriendRank.Request, PvpFriendRank.Response>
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

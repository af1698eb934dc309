/*
 * Pairs a header-only request with a response carrying a list of invade rank entries.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class InvadeRankList : NetProxy<InvadeRankList.Request, InvadeRankList.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty, not null, on a new instance.
            /// </summary>
            public List<NetInvadeRankInfo> rank_list = new List<NetInvadeRankInfo>();
        }
    }
}

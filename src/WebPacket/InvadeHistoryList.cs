/*
 * Pairs a header-only request with a response holding a list of invade history entries.
 */
using System.Collections.Generic;

// InvadeHistoryList

namespace WebPacket
{
    [System.Serializable]
    public class InvadeHistoryList : NetProxy<InvadeHistoryList.Request, InvadeHistoryList.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty, not null, on a new instance.
            /// </summary>
            public List<NetInvadeHistory> invade_history_list = new List<NetInvadeHistory>();
        }
    }
}

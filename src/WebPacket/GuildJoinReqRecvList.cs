/*
 * Requests the join requests that a guild has received and returns them as a user list.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReqRecvList : NetProxy<GuildJoinReqRecvList.Request, GuildJoinReqRecvList.Response>
    {
        public GuildJoinReqRecvList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// guild_seq is a string here, while the other packets send it as UInt64.
            /// </summary>
            public string guild_seq;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This list is null until it is filled.
            /// </summary>
            public List<NetGuildJoinReqRecvInfo> user_list;
        }
    }
}

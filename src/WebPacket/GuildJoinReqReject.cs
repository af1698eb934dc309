/*
 * Rejects one user's join request by user sequence on the guild server. The response holds only
 * header fields.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReqReject : NetProxy<GuildJoinReqReject.Request, GuildJoinReqReject.Response>
    {
        public GuildJoinReqReject()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 reject_user_seq;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

/*
 * Cancels a pending join request for one guild. The guild sequence is sent and echoed back in the
 * response, so the reply names which request it answers.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReqCancle : NetProxy<GuildJoinReqCancle.Request, GuildJoinReqCancle.Response>
    {
        public GuildJoinReqCancle()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 guild_seq;            //길드 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            public UInt64 guild_seq;            //길드 시퀀스
        }
    }
}

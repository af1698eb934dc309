/*
 * Sends a join request for one guild, with the user's battle point, to the guild server. The
 * response has no fields beyond its header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReq : NetProxy<GuildJoinReq.Request, GuildJoinReq.Response>
    {
        public GuildJoinReq()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 guild_seq;	//가입요청할 길드 시퀀스
			public UInt32 battle_point;	//요청하는 유저 battlePoint
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

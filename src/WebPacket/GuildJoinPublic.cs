/*
 * Asks to join a guild by its sequence and sends the user's battle point with the request. The
 * response carries only the header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinPublic : NetProxy<GuildJoinPublic.Request, GuildJoinPublic.Response>
    {
        public GuildJoinPublic()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// These are the same fields as GuildJoinReq.Request; only the proxy type differs.
            /// </summary>
            public UInt64 guild_seq;            //가입할 길드 시퀀스
			public UInt32 battle_point;			//유저 배틀포인트
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

/*
 * Approves one user's join request by user sequence on the guild server and receives that user's
 * last login time in the guild.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReqAccept : NetProxy<GuildJoinReqAccept.Request, GuildJoinReqAccept.Response>
    {
        public GuildJoinReqAccept()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 approve_user_seq;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// An unset DateTime reads as DateTime.MinValue until the value is deserialized.
            /// </summary>
            public DateTime last_login_dt;		//승인한 유저의 동맹에서의 마지막 접속 시간
        }
    }
}

/*
 * An empty guild-server request whose response returns two times: one for a pending join request
 * and one for an actual join.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildMemberNotify : NetProxy<GuildMemberNotify.Request, GuildMemberNotify.Response>
    {
        
        public GuildMemberNotify()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// An unset DateTime reads as DateTime.MinValue, not null.
            /// </summary>
            public DateTime    guild_member_reg_time;       //가입 요청한경우 시간
            public DateTime    guild_join_reg_time;     //가입한 경우 시간
        }
    }
}

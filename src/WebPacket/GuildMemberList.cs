/*
 * Requests the member list of one guild by guild sequence from the guild server. The list in the
 * response has no initializer and is null until filled.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildMemberList : NetProxy<GuildMemberList.Request, GuildMemberList.Response>
    {
        public GuildMemberList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 guild_seq;        //길드 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildMemberInfo> guild_members;        //길드 멤버들
        }
    }
}

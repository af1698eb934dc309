/*
 * An empty guild-server request returns the guilds that hold the user's pending join requests. The
 * list starts empty rather than null, so iterating it needs no null check after construction.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildJoinReqList : NetProxy<GuildJoinReqList.Request, GuildJoinReqList.Response>
    {
        public GuildJoinReqList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildJoinReqInfo> guild_list = new List<NetGuildJoinReqInfo>();       //가입요청중인 길드 시퀀스
        }
    }
}

/*
 * Gets recommended guilds from the guild server with an empty request. The response list starts
 * empty, unlike GuildRankList, whose list of the same type starts null.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildRecommendList : NetProxy<GuildRecommendList.Request, GuildRecommendList.Response>
    {
        public GuildRecommendList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildInfo> guild_list = new List<NetGuildInfo>();        //추천 길드 목록
        }
    }
}

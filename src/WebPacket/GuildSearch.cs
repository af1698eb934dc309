/*
 * Looks up a guild by name on the guild server. The response holds a single guild info object that
 * is explicitly null until it is set.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildSearch : NetProxy<GuildSearch.Request, GuildSearch.Response>
    {
        public GuildSearch()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public string guild_name;           //길드 이름
        }

        public class Response : ResponsePacketHeader
        {
            public NetGuildInfo guild_info = null;       //길드 정보
        }
    }
}

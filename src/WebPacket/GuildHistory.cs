/*
 * Requests guild history from the guild server. The request carries an index, commented as the
 * last one already received, and the response list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildHistory : NetProxy<GuildHistory.Request, GuildHistory.Response>
    {
        public GuildHistory()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 idx;           //받은 마지막 index
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildHistory> guild_history_list = new List<NetGuildHistory>();       //길드 히스토리 
        }
    }
}

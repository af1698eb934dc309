/*
 * Leaves the current guild. Both request and response are empty beyond their headers, and the
 * constructor targets the guild server.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildSecede : NetProxy<GuildSecede.Request, GuildSecede.Response>
    {
        public GuildSecede()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

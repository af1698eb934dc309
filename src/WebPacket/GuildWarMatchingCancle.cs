/*
 * Cancels guild war matchmaking. Neither the request nor the response has fields beyond its
 * header, and the constructor targets the guild server.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildWarMatchingCancle : NetProxy<GuildWarMatchingCancle.Request, GuildWarMatchingCancle.Response>
    {
        public GuildWarMatchingCancle()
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

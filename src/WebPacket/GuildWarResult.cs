/*
 * An empty guild-server request returns one guild war result object. That object is created up
 * front, so it starts non-null.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildWarResult : NetProxy<GuildWarResult.Request, GuildWarResult.Response>
    {
        public GuildWarResult()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public NetGuildWarResult result = new NetGuildWarResult();	//결과
        }
    }
}

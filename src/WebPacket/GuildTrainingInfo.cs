/*
 * An empty request to the guild server returns a list of training info entries, which starts as an
 * empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildTrainingInfo : NetProxy<GuildTrainingInfo.Request, GuildTrainingInfo.Response>
    {
        public GuildTrainingInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetGuildTrainingInfo> trainingInfoList = new List<NetGuildTrainingInfo>();
        }
    }
}

/*
 * Requests info for one NGuildLaboratory type from the guild server and receives a list of
 * NetGuildLabInfo entries, which starts empty.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildLabInfo : NetProxy<GuildLabInfo.Request, GuildLabInfo.Response>
    {
        public GuildLabInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NGuildLaboratory	labType; 	//실험실 종류
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetGuildLabInfo> labInfoList = new List<NetGuildLabInfo>();
        }
    }
}

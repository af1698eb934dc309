/*
 * Requests guild skill info by a 32-bit skill sequence and gets back a list of NetGuildSkillInfo
 * from the guild server; the list starts empty.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildSkillInfo : NetProxy<GuildSkillInfo.Request, GuildSkillInfo.Response>
    {
        public GuildSkillInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt32 skillSeq;
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetGuildSkillInfo> guildSkillInfoList = new List<NetGuildSkillInfo>();
        }
    }
}

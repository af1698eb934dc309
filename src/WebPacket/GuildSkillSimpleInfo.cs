/*
 * Requests a compact list of guild skills for the user given by searchUserSeq. The response list
 * of NetGuildSkillSimpleInfo starts empty, and the constructor targets the guild server.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildSkillSimpleInfo : NetProxy<GuildSkillSimpleInfo.Request, GuildSkillSimpleInfo.Response>
    {
        public GuildSkillSimpleInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        	public UInt64 searchUserSeq;
        }

        public class Response : ResponsePacketHeader
        {
        	public List<NetGuildSkillSimpleInfo> guildSkillSimpleInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }
}

/*
 * Researches a guild skill at a given level, mirroring GuildLabResearch. The response returns the
 * remaining guild gold and the updated skill info.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildSkillResearch : NetProxy<GuildSkillResearch.Request, GuildSkillResearch.Response>
    {
        public GuildSkillResearch()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt32				skillSeq;		//스킬 시퀀스
			public UInt16				skillLevel;		//스킬 레벨
        }

        public class Response : ResponsePacketHeader
        {
        	/// <summary>
        	/// This is UInt32 here, while GuildLabResearch reports guild gold as UInt64.
        	/// </summary>
        	public UInt32			guildGold;
			public NetGuildSkillInfo 	guildSkillInfo = new NetGuildSkillInfo();
        }
    }
}

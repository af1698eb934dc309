/*
 * Assists guild skill research with the user's own currency. The request caps spendable ruby and
 * gold, and the response returns the remaining gold, ruby and skill info.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildSkillResearchAssist : NetProxy<GuildSkillResearchAssist.Request, GuildSkillResearchAssist.Response>
    {
        public GuildSkillResearchAssist()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt32				skillSeq;		//스킬 시퀀스
			public UInt16				skillLevel;		//스킬 레벨
			/// <summary>
			/// Ruby is declared before gold here, the reverse of GuildLabResearchAssist; keep this
			/// in mind if field order matters to the serializer.
			/// </summary>
			public uint					spendRuby;		//소모가능한 루비
			public uint					spendGold;		//소모가능한 골드
        }

        public class Response : ResponsePacketHeader
        {
        	public UInt32			afterGold;		//소모후 남은 골드
			public UInt32 			afterRuby;		//소모후 남은 루비
			public NetGuildSkillInfo 	guildSkillInfo = new NetGuildSkillInfo();
        }
    }
}

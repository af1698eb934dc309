/*
 * Assists a guild lab's research with the user's own gold and ruby. The request caps how much of
 * each may be spent, and the response reports what the user has left plus the lab info.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildLabResearchAssist : NetProxy<GuildLabResearchAssist.Request, GuildLabResearchAssist.Response>
    {
        public GuildLabResearchAssist()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NGuildLaboratory		labType;		//실험실 종류
			public ushort					labLevel;		//실험실 레벨
			/// <summary>
			/// Gold is declared before ruby here, the reverse of GuildSkillResearchAssist.
			/// </summary>
			public uint					spendGold;		//소모가능한 골드
			public uint					spendRuby;		//소모가능한 루비
        }

        public class Response : ResponsePacketHeader
        {
			public uint 				userGold;		//소모후 남은 골드
			public uint 				userRuby;		//소모후 남은 루비
			public NetGuildLabInfo labInfo = new NetGuildLabInfo();
        }
    }
}

/*
 * Starts research on a guild lab of a given type and level. The response returns the guild gold
 * left after the cost and the updated lab info.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildLabResearch : NetProxy<GuildLabResearch.Request, GuildLabResearch.Response>
    {
        public GuildLabResearch()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NGuildLaboratory		labType;	//실험실 종류
			public ushort			labLevel;			//실험실 레벨
        }

        public class Response : ResponsePacketHeader
        {
        	/// <summary>
        	/// This is UInt64, matching GuildGoldInfo.guild_gold.
        	/// </summary>
        	public UInt64 			guildGold;		//소모후 남은 길드 골드
			public NetGuildLabInfo	labInfo = new NetGuildLabInfo();
        }
    }
}

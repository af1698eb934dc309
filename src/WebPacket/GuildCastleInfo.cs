/*
 * Asks the guild server about one guild's castle by its guild sequence. The response gives the war
 * start and end times as separate hour and minute bytes, a war state and castle info, which starts
 * non-null.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildCastleInfo : NetProxy<GuildCastleInfo.Request, GuildCastleInfo.Response>
    {
        public GuildCastleInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 guild_seq;
        }

        public class Response : ResponsePacketHeader
        {
			public byte guild_war_start_hour;
			public byte guild_war_start_minute;
			public byte guild_war_end_hour;
			public byte guild_war_end_minute;
			public NGuildWarState state;	//현재 길드의 길드전 정보
			public NetGuildCastleInfo  guild_castle = new NetGuildCastleInfo();//성 정보
        }
    }
}

/*
 * An empty guild-server request whose response carries one guild gold amount as an unsigned 64-bit
 * value.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildGoldInfo : NetProxy<GuildGoldInfo.Request, GuildGoldInfo.Response>
    {
        public GuildGoldInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This is wider than the UInt32 guildGold in GuildSkillResearch.
            /// </summary>
            public UInt64 guild_gold;
        }
    }
}

/*
 * Fetches one guild's castle formation by guild sequence. The formation object in the response has
 * no initializer and is null until set.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildTroopFormationInfo : NetProxy<GuildTroopFormationInfo.Request, GuildTroopFormationInfo.Response>
    {
        public GuildTroopFormationInfo()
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
			public NetCastleFormationInfo formation;
        }
    }
}

/*
 * Enhances one formation type. The response gives the new enhancement level as a byte and the
 * guild gold left as a UInt64.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildTroopFormationEnhance : NetProxy<GuildTroopFormationEnhance.Request, GuildTroopFormationEnhance.Response>
    {
        public GuildTroopFormationEnhance()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NFormationType formationType;	//강화하고 싶은 진영
        }

        public class Response : ResponsePacketHeader
        {
			public byte formationEnhanceLevel;	//진형 강화 레벨
			public UInt64 afterGold;	//강화 후 길드골드
        }
    }
}

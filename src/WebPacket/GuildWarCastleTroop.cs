/*
 * Views an enemy guild's troop at one gate by sending that guild's sequence and an NGuildGate. The
 * response holds a gate troop object that starts non-null.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildWarCastleTroop : NetProxy<GuildWarCastleTroop.Request, GuildWarCastleTroop.Response>
    {
        public GuildWarCastleTroop()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 enemy_guild_seq;	//상대방 시퀀스
			public NGuildGate gate;			//상대 군대를 보고 싶은 gate
        }

        public class Response : ResponsePacketHeader
        {
			public NetCastleGateTroop castleGateTroop = new NetCastleGateTroop();//관문 군대
        }
    }
}

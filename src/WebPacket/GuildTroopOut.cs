/*
 * Removes one card from its troop by card sequence alone, without the troop number or slot that
 * GuildTroopIn needs, and returns the same troop list type.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildTroopOut : NetProxy<GuildTroopOut.Request, GuildTroopOut.Response>
    {
        public GuildTroopOut()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 card_seq;	//군대 뺄 몬스터 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetGuildTroopInfo> guild_troop_list = new List<NetGuildTroopInfo>();//보내기 많은 몬스터 리스트

        }
    }
}

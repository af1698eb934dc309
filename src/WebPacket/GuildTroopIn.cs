/*
 * Places one card into a troop at a given troop number and slot position. The response is a guild
 * troop list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildTroopIn : NetProxy<GuildTroopIn.Request, GuildTroopIn.Response>
    {
        public GuildTroopIn()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 card_seq;   		//몬스터 시퀀스
			public NTroopsNo troop_num;		//군대번호 1~3
			public byte troop_slot_pos;		//군대 슬롯 위치
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetGuildTroopInfo> guild_troop_list = new List<NetGuildTroopInfo>();//보내기 많은 몬스터 리스트

        }
    }
}

/*
 * Requests guild rankings starting at a given rank, optionally including the caller's own guild.
 * The guild info list it receives is null until filled.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildRankList : NetProxy<GuildRankList.Request, GuildRankList.Response>
    {
        public GuildRankList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public int start_rank;	//시작 랭킹
			public bool isMyRank;	//내 길드 시작랭킹 포함
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildInfo> guild_list;
        }
    }
}

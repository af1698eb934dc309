/*
 * An empty request to the guild server returns a list of guild card info. The list has no
 * initializer, so it is null until the response fills it.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildCardList : NetProxy<GuildCardList.Request, GuildCardList.Response>
    {
        public GuildCardList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetGuildCardInfo> card_list;	//도움요청가능한 몬스터 리스트
        }
    }
}

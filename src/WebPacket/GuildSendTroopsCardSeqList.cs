/*
 * An empty guild-server request returns a list of card sequences, commented as the monsters to
 * send. The list starts empty, and its UInt64 entries match GuildCardSend's request list.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildSendTroopsCardSeqList : NetProxy<GuildSendTroopsCardSeqList.Request, GuildSendTroopsCardSeqList.Response>
    {
        public GuildSendTroopsCardSeqList()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<UInt64> card_seq_list = new List<UInt64>();	//보내줄 몬스터 목록
        }
    }
}

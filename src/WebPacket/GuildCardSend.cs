/*
 * Sends a list of card sequences to the guild server and gets back only the response header.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildCardSend : NetProxy<GuildCardSend.Request, GuildCardSend.Response>
    {
        public GuildCardSend()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			/// <summary>
			/// This is null unless the caller assigns a list before sending.
			/// </summary>
			public List<UInt64> card_seq_list;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

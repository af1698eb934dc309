using System;
using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// Spends cards to build up a castle gate.
    /// </summary>
    [Serializable]
    public class GuildCastleEngineerSend : NetProxy<GuildCastleEngineerSend.Request, GuildCastleEngineerSend.Response>
    {
        public GuildCastleEngineerSend()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			/// <summary>
			/// A raw byte here, while other requests use NGuildGate.
			/// </summary>
			public byte castle_gate;					//공사 관문gate1~4
			/// <summary>
			/// Material cards used up; starts empty.
			/// </summary>
			public List<UInt64> matCardSeqList = new List<UInt64>();
        }

        public class Response : ResponsePacketHeader
        {
			/// <summary>
			/// Totals after the send, not the amounts gained.
			/// </summary>
			public uint po_guild_exp;					//보낸 후 길드경험치
			public uint po_gate_exp;					//보낸 후 관문 경험치
			public uint po_gate_max_hp;					//보낸 후 관문 최대 체력
        }
    }
}

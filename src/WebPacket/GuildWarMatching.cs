using System;

namespace WebPacket
{
    /// <summary>
    /// Enters guild war matching; the reply gives the phase times and the gold left after payment.
    /// </summary>
    [Serializable]
    public class GuildWarMatching : NetProxy<GuildWarMatching.Request, GuildWarMatching.Response>
    {
        public GuildWarMatching()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
			/// <summary>
			/// Sequence of the guild this one is matched against.
			/// </summary>
			public UInt64    matchGuildSeq;					//상대방 매칭 길드 시퀀스
			public DateTime matching_reg_time;				//길드전 시간
			public DateTime ready_time;						//준비 시간
			public DateTime war_time; 						//길드전 시간
			public DateTime rest_time;						//휴식 시간

			/// <summary>
			/// User gold left after the matching fee.
			/// </summary>
			public UInt64 po_gold;	//결제후 유저 골드
        }
    }
}

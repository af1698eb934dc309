using System;

namespace WebPacket
{
    /// <summary>
    /// Pays gold on behalf of another guild member.
    /// </summary>
    [Serializable]
    public class GuildGoldSend : NetProxy<GuildGoldSend.Request, GuildGoldSend.Response>
    {
        public GuildGoldSend()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 to_user_seq;	//받을 유저 시퀀스
            /// <summary>
            /// UInt32 amount, so one payment can't exceed uint range.
            /// </summary>
            public UInt32 gold;	//대신 결재해줄 골드
        }

        public class Response : ResponsePacketHeader
        {
            public UInt64 po_gold;	//결제후 유저 골드
            /// <summary>
            /// A byte, so the count wraps past 255.
            /// </summary>
            public byte send_cnt;	//대신결재 보낸 카운트
        }
    }
}

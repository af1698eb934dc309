using System;

namespace WebPacket
{
    /// <summary>
    /// Guild gold support; the request needs no body.
    /// </summary>
    [Serializable]
    public class GuildSupportGold : NetProxy<GuildSupportGold.Request, GuildSupportGold.Response>
    {
        public GuildSupportGold()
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
            /// Guild gold after support, narrower here (UInt32) than GuildGoldInfo's UInt64.
            /// </summary>
            public UInt32 after_gold;		//지원 후 길드 골드(결과 패킷)
			public DateTime update_time;	//마지막 골드 지원 시간(결과 패킷)
        }
    }
}

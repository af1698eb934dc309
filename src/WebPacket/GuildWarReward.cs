/*
 * Claims the reward for one guild war record by its sequence. The response carries nothing beyond
 * the header, so no rewards come back in this packet.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildWarReward : NetProxy<GuildWarReward.Request, GuildWarReward.Response>
    {
        public GuildWarReward()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 guild_war_seq; //보상받을 내역 시퀀스
        }

        public class Response : ResponsePacketHeader
        {

        }
    }
}

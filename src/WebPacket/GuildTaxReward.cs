/*
 * Claims a tax reward with an empty guild-server request. As with the other reward packets, the
 * response returns a reward list that is null until filled.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildTaxReward : NetProxy<GuildTaxReward.Request, GuildTaxReward.Response>
    {
        public GuildTaxReward()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
			public List<NetRewardData> reward_data_list;
        }
    }
}

/*
 * Has the same shape as the attendance reward packet: an empty request to the guild server and a
 * response whose reward list stays null until filled.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildContributivenessReward : NetProxy<GuildContributivenessReward.Request, GuildContributivenessReward.Response>
    {
        public GuildContributivenessReward()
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

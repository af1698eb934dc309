/*
 * Pairs an empty request with a response holding a list of reward data. The constructor routes the
 * exchange to the guild server type through serverType_.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildAttendenceReward : NetProxy<GuildAttendenceReward.Request, GuildAttendenceReward.Response>
    {
        public GuildAttendenceReward()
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
			/// This list has no initializer, so it is null until the response is filled.
			/// </summary>
			public List<NetRewardData> reward_data_list;
        }
    }
}

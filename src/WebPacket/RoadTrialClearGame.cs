/*
 * Request and reply bodies for the RoadTrialClearGame path: the request sends a game result and
 * two card state lists, and the reply returns a NetRoadTrialInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialClearGame
     */
    [System.Serializable]
    public class RoadTrialClearGame : NetProxy<RoadTrialClearGame.Request, RoadTrialClearGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public NetGameResult gameResult = new NetGameResult();
            /// <summary>
            /// Both lists start empty rather than null, so an untouched list is sent as [] instead
            /// of being dropped by BuildPacket.
            /// </summary>
            public List<NetCardStateInfo> cardStateList = new List<NetCardStateInfo>();
            public List<NetCardStateInfo> matchCardStateList = new List<NetCardStateInfo>();
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Keeps a fresh empty instance if the reply omits the field.
            /// </summary>
            public NetRoadTrialInfo roadTrialInfo = new NetRoadTrialInfo();
        }

    }    // end RoadTrialClearGame

} // end namespace WebPacket

/*
 * Request and reply bodies for the RoadTrialReward path: the request has only header fields, and
 * the reply returns a NetRoadTrialInfo.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialReward
     */
    [System.Serializable]
    public class RoadTrialReward : NetProxy<RoadTrialReward.Request, RoadTrialReward.Response>
    {
        public class Request : RequestPacketHeader
        {
            public Request()
            {
            }
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Keeps a fresh empty instance if the reply omits the field.
            /// </summary>
            public NetRoadTrialInfo roadTrialInfo = new NetRoadTrialInfo();
        }

    }    // end RoadTrialReward

} // end namespace WebPacket

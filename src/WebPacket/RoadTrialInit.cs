/*
 * Request and reply bodies for the RoadTrialInit path: the request has only header fields, and the
 * reply returns userRuby and a NetRoadTrialInfo.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialInit
     */
    [System.Serializable]
    public class RoadTrialInit : NetProxy<RoadTrialInit.Request, RoadTrialInit.Response>
    {
        public class Request : RequestPacketHeader
        {
            public Request()
            {
            }
        }

        public class Response : ResponsePacketHeader
        {
            public uint userRuby;
            /// <summary>
            /// Keeps a fresh empty instance if the reply omits the field.
            /// </summary>
            public NetRoadTrialInfo roadTrialInfo = new NetRoadTrialInfo();
        }

    }    // end RoadTrialInit

} // end namespace WebPacket

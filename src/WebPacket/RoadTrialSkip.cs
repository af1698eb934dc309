/*
 * Request and reply bodies for the RoadTrialSkip path: the request sends the stage index to skip,
 * and the reply returns userRuby and a NetRoadTrialInfo.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialSkip
     */
    [System.Serializable]
    public class RoadTrialSkip : NetProxy<RoadTrialSkip.Request, RoadTrialSkip.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Stage index 0 is left out of the JSON by BuildPacket.
            /// </summary>
            public ushort skipStageIndex;
        }

        public class Response : ResponsePacketHeader
        {
            public uint userRuby;
            public NetRoadTrialInfo roadTrialInfo = new NetRoadTrialInfo();
        }

    }    // end RoadTrialSkip

} // end namespace WebPacket

/*
 * Request and reply bodies for the RoadTrialInfo path: the request has only header fields, and the
 * reply returns a season id, three DateTime values and a NetRoadTrialInfo.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialInfo
     */
    [System.Serializable]
    public class RoadTrialInfo : NetProxy<RoadTrialInfo.Request, RoadTrialInfo.Response>
    {

        public class Request : RequestPacketHeader
        {
            public Request()
            {
            }
        }

        public class Response : ResponsePacketHeader
        {
            public ulong SeasonId = 0;
            /// <summary>
            /// Any DateTime missing from the reply stays DateTime.MinValue.
            /// </summary>
            public DateTime StartDT;
            public DateTime EndDT; 
            public DateTime CalculateEndDT;
            public NetRoadTrialInfo roadTrialInfo = new NetRoadTrialInfo();
        }

    }    // end RoadTrialInfo

} // end namespace WebPacket

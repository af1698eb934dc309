/*
 * Request and reply bodies for the RoadTrialStartGame path: the request sends a stage index and a
 * start type, and the reply returns game_key, userRuby and a check flag.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialStartGame
     */
    [System.Serializable]
    public class RoadTrialStartGame : NetProxy<RoadTrialStartGame.Request, RoadTrialStartGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ushort stageIndex;
            /// <summary>
            /// A startType of 0 is left out of the JSON by BuildPacket.
            /// </summary>
            public byte startType;
        }

        public class Response : ResponsePacketHeader
        {
            public string game_key;
            public uint userRuby;
            public bool check;
        }

    }    // end RoadTrialStartGame

} // end namespace WebPacket

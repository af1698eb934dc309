/*
 * Request and reply bodies for the BattleCheck path: the request sends a list of resource strings,
 * and the reply returns isHack_user, which defaults to false.
 */
using System;
using System.Collections.Generic;
namespace WebPacket
{
    [System.Serializable]
    public class BattleCheck : NetProxy<BattleCheck.Request, BattleCheck.Response>
    {
        public class Request : RequestPacketHeader
        {
            public List<string> check_resource;
        }
        public class Response : ResponsePacketHeader
        {
            public bool isHack_user = false;
        }
    }
}  // end WebPacket

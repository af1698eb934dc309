/*
 * Request and reply bodies for the ExchangeGold path: the request sends spendRubyNum, and the
 * reply returns userRuby and userGold.
 */
using System;
using UnityEngine;

namespace WebPacket
{
    [System.Serializable]
    public class ExchangeGold : NetProxy<ExchangeGold.Request, ExchangeGold.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// A value of 0 is left out of the JSON by BuildPacket.
            /// </summary>
            public uint spendRubyNum;
        }
        public class Response : ResponsePacketHeader
        {
            public uint userRuby;
            public uint userGold;
        }
    }
}

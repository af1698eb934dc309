/*
 * Request and reply bodies for the HackingUser path: the request sends a description string, and
 * the reply carries only header data.
 */
using System;
namespace WebPacket
{
    [System.Serializable]
    public class HackingUser : NetProxy<HackingUser.Request, HackingUser.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string HackingDescription;
        }
        public class Response : ResponsePacketHeader
        {
        }
    }
} // end namespace WebPacket

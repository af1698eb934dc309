/*
 * Sends a list of post sequence numbers and receives a response that adds nothing to its header.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PostRead : NetProxy<PostRead.Request, PostRead.Response>
    {
        public class Request : RequestPacketHeader
        {
            public List<ulong> readPostList = new List<ulong>();
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

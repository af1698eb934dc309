/*
 * Sends a list of post sequence numbers and receives an unread count, reward packages and a
 * separate list of sequence numbers.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PostTake : NetProxy<PostTake.Request, PostTake.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The request and response lists start empty, not null, on new instances.
            /// </summary>
            public List<ulong> postSeqList = new List<ulong>();
        }

        public class Response : ResponsePacketHeader
        {
            public ushort post_unreadcnt; // 받지 않은 우편 수
            public List<NetRewardData> packages = new List<NetRewardData>(); // 우편에서 받은 보상
            public List<ulong> takeSeqList = new List<ulong>();
        }
    }
}

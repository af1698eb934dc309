/*
 * Sends one post sequence number with a selection index and receives the reward packages as a
 * list.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class PostTakeLottery : NetProxy<PostTakeLottery.Request, PostTakeLottery.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong postSeq;  // 우편번호
            /// <summary>
            /// A byte, so only indexes 0 to 255 can be sent.
            /// </summary>
            public byte selectIndex; // 건객 인덱스
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetRewardData> packages = new List<NetRewardData>(); // 우편에서 받은 보상
        }
    }
}

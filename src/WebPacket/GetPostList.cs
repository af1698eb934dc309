using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// Proxy for fetching mail. The request carries a cursor so the list can be paged from the last
    /// mail seen.
    /// </summary>
    [System.Serializable]
    public class GetPostList : NetProxy<GetPostList.Request, GetPostList.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong lastPostSeq; // 해당 유저 우편의 메일 번호
        }

        public class Response : ResponsePacketHeader
        {
            public bool haveNewPost;
            /// <summary>
            /// Starts as an empty list so the response never holds null before it is filled.
            /// </summary>
            public List<NetPostInfo> postList = new List<NetPostInfo>(); // 보냈거나, 받은 모든 우편 리스트
        }
    }
}


namespace WebPacket
{
    /// <summary>
    /// Proxy for sending a player-written note to another user. The empty response means success is
    /// shown only by the header.
    /// </summary>
    [System.Serializable]
    public class PostSend : NetProxy<PostSend.Request, PostSend.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The recipient's sequence is sent as a string here, not as a number.
            /// </summary>
            public string friend_seq;      // [Not Null] 쪽지를 받을 유저의 시퀀스
            public string friend_nick_name;      // [Not Null] 쪽지를 받을 유저 닉네임
            public string post_text; // [Not Null] 쪽지 본문 내용
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

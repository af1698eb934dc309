
/*
 * Pairs a header-only request with a response holding one boolean flag about new post.
 */
namespace WebPacket
{
    [System.Serializable]
    public class PostNotify : NetProxy<PostNotify.Request, PostNotify.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public bool haveNewPost; // 새로운 우편 받았는지 여부
        }
    }
}

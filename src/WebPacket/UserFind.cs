
// UserFind

namespace WebPacket
{
    /// <summary>
    /// Sends a nickname with a platform code and receives a user id as a string.
    /// </summary>
    [System.Serializable]
    public class UserFind : NetProxy<UserFind.Request, UserFind.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string nick_name;
            public PlatformCode platform_type;
        }

        public class Response : ResponsePacketHeader
        {
            public string user_id;
        }
    }
}

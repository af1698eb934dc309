
// UserNickRegist

namespace WebPacket
{
    /// <summary>
    /// Sends one nickname string, and the response adds nothing, so only the shared header comes
    /// back.
    /// </summary>
    [System.Serializable]
    public class UserNickRegist : NetProxy<UserNickRegist.Request, UserNickRegist.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string nick_name;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

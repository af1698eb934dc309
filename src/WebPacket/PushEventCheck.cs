
// PushEventCheck

namespace WebPacket
{
    /// <summary>
    /// Neither payload adds fields, so the call carries only what the shared request and response
    /// headers hold.
    /// </summary>
    [System.Serializable]
    public class PushEventCheck : NetProxy<PushEventCheck.Request, PushEventCheck.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

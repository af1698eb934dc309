
/*
 * Neither payload adds fields beyond the shared request and response headers.
 */
namespace WebPacket
{
    [System.Serializable]
    public class PvpRegister : NetProxy<PvpRegister.Request, PvpRegister.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

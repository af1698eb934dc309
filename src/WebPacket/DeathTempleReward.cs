
// DeathTempleReward

namespace WebPacket
{
    /// <summary>
    /// Neither payload adds fields, so the exchange carries only what the shared request and
    /// response headers hold.
    /// </summary>
    [System.Serializable]
    public class DeathTempleReward : NetProxy<DeathTempleReward.Request, DeathTempleReward.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}


// PvpSeasonReward

namespace WebPacket
{
    /// <summary>
    /// Both nested payloads are empty, so only the shared header fields travel in either direction.
    /// </summary>
    [System.Serializable]
    public class PvpSeasonReward : NetProxy<PvpSeasonReward.Request, PvpSeasonReward.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

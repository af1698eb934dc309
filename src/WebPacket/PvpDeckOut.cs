
// PvpDeckOut

namespace WebPacket
{
    /// <summary>
    /// Sends one card sequence number and receives a response that adds nothing beyond the shared
    /// header.
    /// </summary>
    [System.Serializable]
    public class PvpDeckOut : NetProxy<PvpDeckOut.Request, PvpDeckOut.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq;    // [Not Null][uint64] 시퀀스 타입
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

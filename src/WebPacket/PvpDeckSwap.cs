
// PvpDeckSwap

namespace WebPacket
{
    /// <summary>
    /// Sends two card sequence numbers, each paired with a position byte, and receives a response
    /// with no fields of its own.
    /// </summary>
    [System.Serializable]
    public class PvpDeckSwap : NetProxy<PvpDeckSwap.Request, PvpDeckSwap.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong src_card_seq;
            public byte src_card_pos;
            public ulong dest_card_seq;
            public byte dest_card_pos;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

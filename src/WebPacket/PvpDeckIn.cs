
/*
 * Sends a card sequence number with an int troop position and gets back one card's info, which is
 * null until assigned.
 */
namespace WebPacket
{
    [System.Serializable]
    public class PvpDeckIn : NetProxy<PvpDeckIn.Request, PvpDeckIn.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq;
            public int troop_pos;
        }

        public class Response : ResponsePacketHeader
        {
            public NetCardInfo card_info;
        }
    }
}

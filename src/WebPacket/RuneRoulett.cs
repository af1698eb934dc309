
// RuneRoulett

namespace WebPacket
{
    /// <summary>
    /// The request adds no fields, and the response mixes three string fields with one item info
    /// and one card info, both null until assigned.
    /// </summary>
    [System.Serializable]
    public class RuneRoulett : NetProxy<RuneRoulett.Request, RuneRoulett.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public string product_id;
            public string success;
            public string after_jewel;
            public NetItemInfo product_item;
            public NetCardInfo product_card;
        }
    }
}

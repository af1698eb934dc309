
// RuneEquip

namespace WebPacket
{
    /// <summary>
    /// The request adds no fields, and the response returns three guid strings named for item, card
    /// and already_item.
    /// </summary>
    [System.Serializable]
    public class RuneEquip : NetProxy<RuneEquip.Request, RuneEquip.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public string item_guid;
            public string card_guid;
            public string already_item_guid;
        }
    }
}

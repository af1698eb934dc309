/*
 * Sells one item whose sequence is sent as a string, not a UInt64, and receives the resulting gold
 * as a signed int.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class ItemSell : NetProxy<ItemSell.Request, ItemSell.Response>
    {
        public ItemSell()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public string item_seq;
        }

        public class Response : ResponsePacketHeader
        {
            public int after_gold;
        }
    }
}

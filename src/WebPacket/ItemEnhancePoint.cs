/*
 * Feeds material items into a base item for enhance points and receives the points, plus gold and
 * ruby after the cost. The server type is left at the base class setting.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class ItemEnhancePoint : NetProxy<ItemEnhancePoint.Request, ItemEnhancePoint.Response>
    {
        public ItemEnhancePoint()
        {

        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 base_item_seq = 0;
            /// <summary>
            /// Unlike base_item_seq, this list has no initializer and is null until assigned.
            /// </summary>
            public List<UInt64> material_item_seq;
        }

        public class Response : ResponsePacketHeader
        {
            public int enchance_point = 0;
            public int after_gold = 0;
            public int after_ruby = 0;
        }
    }
}

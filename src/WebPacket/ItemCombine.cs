/*
 * Combines material items, given by sequence, under a combine index. It returns the resulting
 * item, the gold left and two material fields held as strings; the constructor leaves the server
 * type as the base class sets it.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class ItemCombine : NetProxy<ItemCombine.Request, ItemCombine.Response>
    {
        public ItemCombine()
        {

        }

        //==========

        public class Request : RequestPacketHeader
        {
            public int itemcombine_index;
            public List<UInt64> material_item_seqs = new List<UInt64>();
        }

        public class Response : ResponsePacketHeader
        {
            public NetItemInfo itemcombine_result;
            public uint after_gold;
            public string mat_m_item_seq;
            public string mat_m_item_count;
        }
    }
}

/*
 * Sells several items at once from a list of item sequences and receives the gold after the sale
 * as a uint. Compare ItemSell, which sells one item.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class ItemListSell : NetProxy<ItemListSell.Request, ItemListSell.Response>
    {
        public ItemListSell()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public List<UInt64> item_sell_list = new List<UInt64>();        //판매 아이템 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            public uint after_gold;        //골드
        }
    }
}

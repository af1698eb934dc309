/*
 * Equips one item on one card by their sequences. The response is header only, and the constructor
 * keeps the base server type.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class ItemEquip : NetProxy<ItemEquip.Request, ItemEquip.Response>
    {
        public ItemEquip()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 card_seq;
            public UInt64 item_seq;         //장착할 아이템 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

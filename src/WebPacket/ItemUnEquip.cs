using System;

namespace WebPacket
{
    /// <summary>
    /// Removes an item from a card.
    /// </summary>
    [Serializable]
    public class ItemUnEquip : NetProxy<ItemUnEquip.Request, ItemUnEquip.Response>
    {
        public ItemUnEquip()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 card_seq;         //아이템 해제해제할 캐릭터 시퀀스
            public UInt64 item_seq;         //해제할 아이템 시퀀스
            /// <summary>
            /// Slot given along with the item sequence.
            /// </summary>
            public byte item_slot;          //해제할 아이템 슬롯
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Gold, ruby and diamond balances after the removal.
            /// </summary>
            public uint gold;           //유저 골드
            public uint ruby;           //유저 루비
            public uint diamond;           //유저 다이아몬드
        }
    }
}

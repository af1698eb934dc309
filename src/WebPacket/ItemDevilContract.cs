using System;

namespace WebPacket
{
    /// <summary>
    /// Makes a devil contract by putting a devil item on a card.
    /// </summary>
    [Serializable]
    public class ItemDevilContract : NetProxy<ItemDevilContract.Request, ItemDevilContract.Response>
    {
        public ItemDevilContract()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 card_seq;
            public UInt64 item_seq;         //계약할 악마 아이템 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Balances after the contract, default 0.
            /// </summary>
            public uint after_gold = 0;        //계약 후 골드
			public uint after_ruby = 0;        //계약 후 루비
            /// <summary>
            /// Stays null by default until filled.
            /// </summary>
            public NetCardSkillInfo card_skill = null;  //계약한 악마 정보
        }
    }
}

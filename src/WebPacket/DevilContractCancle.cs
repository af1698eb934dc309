/*
 * Pairs a request naming one card sequence with a response carrying an after-diamond count and
 * item info. The empty constructor leaves serverType_ as the base class sets it.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class DevilContractCancle : NetProxy<DevilContractCancle.Request, DevilContractCancle.Response>
    {
        public DevilContractCancle()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 card_seq;        //계약 해제할 캐릭터 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            public uint after_diamond;        //장착해제 후 다이아몬드
			public NetItemInfo devil_item_info = new NetItemInfo();
        }
    }
}

using UnityEngine;

namespace WebPacket
{
    // 진형뽑기권 사용 후 강화수치 갱신 패킷
    public class ItemFormationBox : NetProxy<ItemFormationBox.Request, ItemFormationBox.Response>
    {
        /// Request
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The class name ItemFormationBox becomes the URL path, and a seq of 0 is not sent.
            /// </summary>
            public ulong ItemSeq;   // 진형강화권 아이템의 seq
        }

        /// Response
        public class Response : ResponsePacketHeader
        {
            public NFormationLevel formationLevel;
        }
    }
}

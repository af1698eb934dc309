using System.Collections.Generic;

// 250차 POST /Invade/ResourceExtraction 추가
// 인베이딩 기지에서 소지하고 있던 자원을 골드 및 미스릴로 전환

namespace WebPacket
{
    /// <summary>
    /// Proxy for converting stored ore into gold, gold bars or mithril.
    /// </summary>
    [System.Serializable]
    public class InvadeResourceExtraction : NetProxy<InvadeResourceExtraction.Request, InvadeResourceExtraction.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The three amounts are all drawn from the same ore. Together they should not exceed
            /// the ore held.
            /// </summary>
            public uint consume_to_gold;  // 골드 전환에 사용할 금광석
            public uint consume_to_goldbar;  // 금괴 전환에 사용할 금광석
            public uint consume_to_mithril;  // 미스릴 전환에 사용할 금광석
        }

        public class Response : ResponsePacketHeader
        {
            public uint po_gold_ore;       // [Not Null] 인베이드 보유 중인 금 광석
            public uint po_gold; // 보유 골드
            /// <summary>
            /// When this is 0, no further extraction is possible.
            /// </summary>
            public byte po_mining_cnt;        // [Not Null] 광석 추출 진행 카운트 (0일 경우 광석 추출이 더 이상 불가능함)
            public List<NetRewardData> packages = new List<NetRewardData>();  // 채굴한 자원(골드 or 미스릴)
        }
    }
}

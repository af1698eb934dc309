using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// Proxy for buying a shop product. Cash purchases also carry payment info.
    /// </summary>
    [System.Serializable]
    public class ShopPurchase : NetProxy<ShopPurchase.Request, ShopPurchase.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint product_id;       // [Not Null] 구매한 상품 id
            public NetPurchaseInfo purchase;   // [Not Null] 현금 결제에 대한 구글 결제 정보
            /// <summary>
            /// The comment above this field describes the discount as 50% across all game
            /// platforms.
            /// </summary>
            public bool Discount;              // [Not Null] 전 게임 기종 50% 할인
        }

        public class Response : ResponsePacketHeader
        {
            public uint product_id;                              // 구입한 상품 id
            /// <summary>
            /// Every after_ field is the balance following the purchase. Overwrite the local
            /// values; do not add to them.
            /// </summary>
            public uint after_jewel;                             // 소지 루비
            public uint after_gold;                              // 소지 골드
            public uint after_medal;                             // 소지 공헌도 메달
            public uint after_honor;                             // 250차 추가. 기존 공헌도 바꿈
            public uint after_diamond;                           // 소지 핑크 다이아
            public uint after_flag;                              // 소지 안식의 문장
            public uint after_scales;                            // 250차 추가. 사천 문양
            public uint after_mileage;                           // 소지 마일리지
            /// <summary>
            /// Two prices are reported: cash_price in the purchase currency and cash_price_kr as a
            /// second value. currency gives the unit of cash_price.
            /// </summary>
            public double cash_price;                            // 구입 비용 실제 화폐
            public double cash_price_kr;                         // 구입 비용 실제 화폐
            public ushort currency;                              // 구입 비용 화폐 단위
            /// <summary>
            /// This holds the items granted by the product. It starts empty, so it is never null.
            /// </summary>
            public List<NetRewardData> packages = new List<NetRewardData>();       // 상품 획득 컨텐츠

            /// <summary>
            /// These may be null when the purchase did not touch attendance or event data.
            /// </summary>
            public NetShopInfo productInfo;                      // 250차 추가 UI처리에 사용할 정보
            public NetAttendenceInfo attendanceInfo;             // 250차 추가 출석용
            public List<NetEventInfo> eventInfo = new List<NetEventInfo>();                 // 250차 추가 이벤트 기간에 구매할 경우의 이벤트 정보
        }
    }
}

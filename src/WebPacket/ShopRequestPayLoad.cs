
namespace WebPacket
{
    /// <summary>
    /// Proxy for getting a developer payload issued before a store payment.
    /// </summary>
    [System.Serializable]
    public class ShopRequestPayLoad : NetProxy<ShopRequestPayLoad.Request, ShopRequestPayLoad.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Each store expects its own exact string for this field. Using the wrong value for a
            /// store breaks verification.
            /// </summary>
            public string purchase_type;   // [상품 시퀀스][Not Null] 결제 타입 - 구글:"inapp',애플:"in-app", 원스토어:"purchaseIAP", 갤럭시:"item"
            /// <summary>
            /// Valid values are 1 to 3, as described in the comment above.
            /// </summary>
            public byte product_type;      // [구매 타입][Not Null] 1:매달 진행되는 월정액상품(섬:일정기간동안 재화 나눠서 지급) 2:리뉴얼된 월정액 상품(일정기간동안 한번에 지급) 3:1회결제상품(루비만 PA에서 지급)
            public uint productId;         // 추가(PA) : 루비 PA 구매 시 사용 / 구매하고자 하는 상품 ID
        }

        public class Response : ResponsePacketHeader
        {
            public string developerPayload;
        }
    }
}

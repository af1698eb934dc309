
namespace WebPacket
{
    /// <summary>
    /// Proxy for reserving a purchase on the server before the store payment is made.
    /// </summary>
    [System.Serializable]
    public class ShopRequestPurchaseID : NetProxy<ShopRequestPurchaseID.Request, ShopRequestPurchaseID.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint product_id;       // [Not Null] 현금 지불에 대한 product_id
            public NetPurchaseInfo purchase;   // [Not Null] 결제 정보
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Reference the returned sequence in the later purchase steps.
            /// </summary>
            public ulong purchase_seq;   // 결제 시퀀스
            public string market_productid;        // 250차. 마켓에 등록한 제품 Id
        }
    }
}

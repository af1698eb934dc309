
namespace WebPacket
{
    /// <summary>
    /// Proxy for verifying a payload against a product id. It must send back the developerPayload
    /// value that ShopRequestPayLoad issued.
    /// </summary>
    [System.Serializable]
    public class ShopVerifyPayLoad : NetProxy<ShopVerifyPayLoad.Request, ShopVerifyPayLoad.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint productId;         // [상품아이디][Not Null] 인게임 상품 테이블의 ID 
            public string developerPayload;// [인증값][Not Null] 결제 전 서버에서 받은 인증 값
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

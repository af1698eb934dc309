/*
 * Pairs a request holding one market code byte with a response listing cash product entries.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class CashProductList : NetProxy<CashProductList.Request, CashProductList.Response>
    {
        public class Request : RequestPacketHeader
        {
            public byte market_code; 
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty, not null, on a new instance.
            /// </summary>
            public List<NetCashProductInfo> cash_product_list = new List<NetCashProductInfo>();
        }
    }
}

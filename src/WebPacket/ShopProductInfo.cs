/*
 * Sends one market code byte and receives a mileage value with three lists: shop entries, cash
 * products and cash product marks.
 */
using System.Collections.Generic;

namespace WebPacket
{
    [System.Serializable]
    public class ShopProductInfo : NetProxy<ShopProductInfo.Request, ShopProductInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
            public byte market_code;
        }

        public class Response : ResponsePacketHeader
        {
            public uint mileage;
            /// <summary>
            /// All three lists start empty, not null, on a new instance.
            /// </summary>
            public List<NetShopInfo> shopInfo = new List<NetShopInfo>();
            public List<NetCashProductInfo> cash_product_list = new List<NetCashProductInfo>();
            public List<NetCashProductMarkInfo> cash_product_mark_list = new List<NetCashProductMarkInfo>();
        }
    }
}

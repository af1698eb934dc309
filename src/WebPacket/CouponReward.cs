/*
 * Request and reply bodies for the CouponReward path: the request sends a coupon string, a
 * platform code and a platform id, and the reply returns OutputString.
 */
using System;
using UnityEngine;

namespace WebPacket
{
    [System.Serializable]
    public class CouponReward : NetProxy<CouponReward.Request, CouponReward.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string coupon;
            public Coupon_platformCode platform_code;
            public string platform_id;
        }
        public class Response : ResponsePacketHeader
        {
            public string OutputString;
        }
    }
}

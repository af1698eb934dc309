
// 지속시간 시퀀스 동기화

namespace WebPacket
{
    [System.Serializable]
    public class SyncTime : NetProxy<SyncData.Request, SyncData.Response>
    {
        public class Request : RequestPacketHeader
        {
            public WealthType eWealthType;
        }

        /// <summary>
        /// Same fields as SyncData's response, but SyncValue is a uint here, so negative values
        /// cannot be represented.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public uint SyncValue;
            public System.DateTime LastUpdateTime;
        }
    }
}

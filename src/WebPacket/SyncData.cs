
/*
 * Sends one WealthType value and receives an int value with a last update time.
 */
namespace WebPacket
{
    [System.Serializable]
    public class SyncData : NetProxy<SyncData.Request, SyncData.Response>
    {
        public class Request : RequestPacketHeader
        {
            public WealthType eWealthType;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This is a signed int, unlike the uint in SyncTime.
            /// </summary>
            public int SyncValue;
            public System.DateTime LastUpdateTime;
        }
    }
}


namespace WebPacket
{
    /// <summary>
    /// Proxy for refreshing the tower pattern.
    /// </summary>
    [System.Serializable]
    public class InfinityTowerUpdate : NetProxy<InfinityTowerUpdate.Request, InfinityTowerUpdate.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public int monster_pattern;    // [Not Null] 플레이어에게 보여지는 적 패턴
            public System.DateTime next_update_time;           // [Not Null] 다음 갱신시간
            /// <summary>
            /// The server time is returned so the client can measure next_update_time against it
            /// rather than its own clock.
            /// </summary>
            public System.DateTime server_time;        // [Not Null] 서버 시간
        }
    }
}

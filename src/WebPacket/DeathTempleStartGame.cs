
// DeathTempleStartGame

namespace WebPacket
{
    /// <summary>
    /// Proxy for starting a temple run.
    /// </summary>
    [System.Serializable]
    public class DeathTempleStartGame : NetProxy<DeathTempleStartGame.Request, DeathTempleStartGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int stage_index; // 250차 추가
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Send this key back in the clear request's result.
            /// </summary>
            public string game_key; // [Not Null] Key Info
            public uint po_skull;   // 250차 낡은 유물 수
            public System.DateTime skull_update_time;   // 250차 마지막 수정 시간 
            /// <summary>
            /// This is a bool on the client even though the comment above describes 0 and 1.
            /// </summary>
            public bool check;      // 250차 동작조건 체크 0:false 1: true
        }
    }
}


namespace WebPacket
{
    /// <summary>
    /// Proxy for starting a gold-mode stage.
    /// </summary>
    [System.Serializable]
    public class InfinityGoldStartGame : NetProxy<InfinityGoldStartGame.Request, InfinityGoldStartGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int stage_index;         // [Not Null] 스테이지 Index
            public int select_troops_no;    // 출진 부대 번호
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Keep this key for the clear request. check is a bool although the comment above
            /// describes 0 and 1.
            /// </summary>
            public string game_key;         // [Not Null] Key Info 
            public bool check;      // 250차 동작조건 체크 0:false 1: true
        }
    }
}

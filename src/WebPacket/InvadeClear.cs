
// InvadeClear

namespace WebPacket
{
    /// <summary>
    /// Proxy for reporting an invade result.
    /// </summary>
    [System.Serializable]
    public class InvadeClear : NetProxy<InvadeClear.Request, InvadeClear.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string game_key;
            /// <summary>
            /// 0 means failure and 1 to 7 mean the wave reached.
            /// </summary>
            public byte clear_step;    // [Not Null] 웨이브(0: 실패, 1~7: 웨이브 단계)
            /// <summary>
            /// Play time is given in seconds.
            /// </summary>
            public uint play_time;         // 플레이 시간 (초)
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// get_gold_ore is this run's gain and po_gold_ore is the balance after it.
            /// </summary>
            public uint get_gold_ore;          // [Not Null] 이번 인베이드에서 획득한 금 광석
            public uint po_gold_ore;       // [Not Null] 인베이드 보유 중인 금 광석
            public System.DateTime shield_dt;  // [Not Null] 보호막 만료 시간
        }
    }
}

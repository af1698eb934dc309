
namespace WebPacket
{
    /// <summary>
    /// Proxy for tower status, including the enemy pattern and the next refresh time.
    /// </summary>
    [System.Serializable]
    public class InfinityTowerInfo : NetProxy<InfinityTowerInfo.Request, InfinityTowerInfo.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public int infinity_clear_stage;       // [Not Null] 디아르고 클리어 정보
            public int dragon_clear_stage;         // [Not Null] 용 레어 클리어 정보
            public int monster_pattern;    // [Not Null] 플레이어에게 보여지는 적 패턴
            public System.DateTime next_update_time;           // [Not Null] 다음 갱신시간
            public uint remained_key;      // [Not Null] 보유 두루마리의 성약
        }
    }
}

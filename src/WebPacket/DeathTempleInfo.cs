
// DeathTempleInfo

namespace WebPacket
{
    /// <summary>
    /// Proxy for the player's temple status and season data.
    /// </summary>
    [System.Serializable]
    public class DeathTempleInfo : NetProxy<DeathTempleInfo.Request, DeathTempleInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public NetDeathTempleSeasonInfo seasonInfo;
            public ulong my_rank;       // 250차. 전체 순위
            public ulong my_tier_rank;  // 250차. 티어 그룹 순위
            public uint point;          // 250차. 포인트
            public uint last_wave;
            public uint play_time;         // [Not Null] 게임 플레이 시간 
            /// <summary>
            /// Skull is a ushort, so it is capped at 65535. It pairs with skull_last_update_time
            /// for recharge timing.
            /// </summary>
            public ushort skull;           // [Not Null] 플레이어 소유 해골의 수
            public System.DateTime skull_last_update_time;   // [Not Null] 마지막 갱신 시간 
            /// <summary>
            /// These IDs identify the last season's ranking reward.
            /// </summary>
            public uint last_season_reward_id;         // 250차. 지난 시즌 랭킹 보상 ID
            public uint last_season_reward_data_id;    // 250차. 지난 시즌 랭킹 보상 데이터 ID
        }
    }

}

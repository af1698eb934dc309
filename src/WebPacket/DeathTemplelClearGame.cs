using System.Collections.Generic;

// DeathTemplelClearGame

namespace WebPacket
{
    /// <summary>
    /// Proxy for reporting a temple run.
    /// </summary>
    [System.Serializable]
    public class DeathTemplelClearGame : NetProxy<DeathTemplelClearGame.Request, DeathTemplelClearGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint point;      // [Not Null] 획득 포인트
            /// <summary>
            /// The wave is sent as a byte (0 to 255), but the comment above shows result serialized
            /// as JSON with a game key and per-card hp.
            /// </summary>
            public byte wave;       // [Not Null] 클리어한 Wave Index
            public NetGameResult result = new NetGameResult();   // [Not Null] 게임 결과 정보.E.g.{"game_result_key":"game_key","elapsed_time":100,"play_hour":[1,undefined],"play_troop_lives":[{"card_seq":263,"hp":100},{"card_seq":265,"hp":100},{"card_seq":264,"hp":0}]}
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This list is not initialized, so it may be null.
            /// </summary>
            public List<NetRewardData> reward_data_list;     // 획득한 보상 정보
            public uint total_point;        // 플레이어가 획득한 전체 포인트
            /// <summary>
            /// This is the best wave reached, which may be higher than this run's wave.
            /// </summary>
            public byte wave;      // 플레이어가 도달한 최고 Wave
            public uint play_time;         // [Not Null] 게임 플레이 시간 
            public ulong rank;          // 250차. 전체 순위
            public ulong tierRank;          // 250차. 티어 그룹 순위
        }
    }
}

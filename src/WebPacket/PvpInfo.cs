
// PvpInfo

namespace WebPacket
{
    /// <summary>
    /// Proxy for the player's PvP overview, covering record, streaks, tickets and season window.
    /// </summary>
    [System.Serializable]
    public class PvpInfo : NetProxy<PvpInfo.Request, PvpInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public ulong my_rank;          // 전체 순위
            public ulong tier_rank;          // 250차. 티어 그룹 순위
            public uint win_count;
            public uint draw_count;
            public uint lose_count;
            public ushort SuccessiveWinCount;    // 연승 횟수        
            public ushort SuccessiveLoseCount;   // 연패 횟수
            public uint pvp_point;
            public uint SeasonRewardDataId;     // 250차. 지난 시즌 보상 데이터 ID
            public uint SeasonRewardId;         // 250차. 지난 시즌 보상 지급 ID
            public uint pvp_remain_stamina;     // 250차. 남은 티켓
            public System.DateTime dagger_last_update_time;
            /// <summary>
            /// This uses a byte flag rather than a bool: 0 means not joined and 1 means joined.
            /// </summary>
            public byte IsSeasonJoin;    // 시즌 참여여부 0:Not Join(시즌참여 X) 1: Join(시즌참여O), 재접속하여 참여 체크
            public ulong SeasonId; // 시즌 번호
            /// <summary>
            /// The season runs from StartDT to EndDT. Rewards are calculated until CalculateEndDT.
            /// </summary>
            public System.DateTime StartDT;   // 시즌 시작 일시
            public System.DateTime EndDT;     // 시즌 종료 일시
            public System.DateTime CalculateEndDT; // 시즌 보상계산 종료 일시

        }
    }
}

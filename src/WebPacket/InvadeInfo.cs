using System.Collections.Generic;

// InvadeInfo

namespace WebPacket
{
    /// <summary>
    /// Proxy for the full invade status and season window.
    /// </summary>
    [System.Serializable]
    public class InvadeInfo : NetProxy<InvadeInfo.Request, InvadeInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Check these against their comments: invade_cnt is described as times invaded and
            /// invaded_cnt as invasions made.
            /// </summary>
            public uint invade_cnt;        // [Not Null] 유저가 인베이드 당한 횟수
            public uint invaded_cnt;       // [Not Null] 유저가 타인 기지 인베이드 횟수
            /// <summary>
            /// 0 means currently invading and 1 means not invading.
            /// </summary>
            public byte invade_state;      // [Not Null] 유저 인베이드 상태 - 0: 인베이드 중, 1: 인베이드 외
            /// <summary>
            /// The remaining ore is derived from gold_ore minus consume_gold_ore. For example, 500
            /// minus 120 leaves 380.
            /// </summary>
            public uint gold_ore;          // [Not Null] 채굴된 금 광석 (창고에 있는 금 덩어리)
            public System.DateTime gold_ore_update_time;   // [Not Null] 금 광석 채굴 시간
            public uint consume_gold_ore;  // [Not Null] 차감된 금 광석 (창고에 있는 금 덩어리 차감)
            public uint lp;                // 250차 추가. 기존 미스릴
            public ulong my_tier_rank;      // 250차. 그룹 랭킹. my_rank에서 rename
            public ulong my_rank;      // 250차. 전체 랭킹. "전체" 추가
            /// <summary>
            /// This is a UTC time, so compare it in UTC.
            /// </summary>
            public System.DateTime shield_end_dt;  // [Not Null] 보호막 종료 UTC 시간
            public byte mining_cnt;        // [Not Null] 채굴 카운트
            /// <summary>
            /// 0 means not OK and 1 means OK.
            /// </summary>
            public byte mine_enhance;      // [Not Null] 채굴꾼 강화 - 0: not ok, 1: ok
            public byte search_cnt;        // [Not Null] 탐색 진행 횟수
            public ulong SeasonId; // 시즌 번호
            public System.DateTime StartDT;   // 시즌 시작 일시
            public System.DateTime EndDT;     // 시즌 종료 일시
            public System.DateTime CalculateEndDT; // 시즌 보상계산 종료 일시
            public List<NetInvadeWeapon> weapon_list = new List<NetInvadeWeapon>();
            public List<NetInvadeWeaponTroop> weapon_troop_list = new List<NetInvadeWeaponTroop>();
        }
    }
}

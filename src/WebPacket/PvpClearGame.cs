using System.Collections.Generic;

// PvpClearGame
namespace WebPacket
{
    /// <summary>
    /// Proxy for reporting a finished PvP match and getting updated standings.
    /// </summary>
    [System.Serializable]
    public class PvpClearGame : NetProxy<PvpClearGame.Request, PvpClearGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Sequences of the cards still alive on each side at the end of the match.
            /// </summary>
            public List<ulong> deck_lives = new List<ulong>();
            public List<ulong> rival_deck_lives = new List<ulong>();
            public NetGameResult result = new NetGameResult();
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// These are totals after this match is applied, not the change from it.
            /// </summary>
            public uint pvp_point;
            public uint pvp_total_game_count;       // 전체 PVP 게임횟수
            public TierGroup firstJoinTierGroup;    // 250차. 첫 PVP 시즌 참여 후 배정된 티어 그룹
            public uint honor;       // 250차. 전체 명예
        }
    }
}

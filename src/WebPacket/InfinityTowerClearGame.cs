using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// Proxy for reporting a tower clear.
    /// </summary>
    [System.Serializable]
    public class InfinityTowerClearGame : NetProxy<InfinityTowerClearGame.Request, InfinityTowerClearGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// This holds the sequences of cards still alive. result holds the JSON-like summary
            /// shown in the comment.
            /// </summary>
            public List<ulong> lives_deck = new List<ulong>();
            public NetGameResult result = new NetGameResult();   // [Not Null] 게임 결과 정보.E.g.{"game_result_key":"game_key","elapsed_time":100,"play_hour":[1,undefined],"play_troop_lives":[{"card_seq":263,"hp":100},{"card_seq":265,"hp":100},{"card_seq":264,"hp":0}]}
        }

        public class Response : ResponsePacketHeader
        {
            public NetGameResultInfo game_result;
            /// <summary>
            /// These report the last cleared stages after this run, one for each mode.
            /// </summary>
            public int infinity_last_clear_stage;      //	[Not Null] 디아르고
            public int dragon_last_clear_stage;        //  [Not Null] 용 레어
            public uint po_lightkey;       // 250차 추가 [Not Null] 보유 두루마리의 성약
        }
    }
}

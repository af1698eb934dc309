using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// Proxy for finishing a quest stage.
    /// </summary>
    [System.Serializable]
    public class QuestStageClear : NetProxy<QuestStageClear.Request, QuestStageClear.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string game_key;    // [Not Null] Key Info
            /// <summary>
            /// 0 means battle error, 1 success, 2 all lost and 3 a dead character.
            /// </summary>
            public byte success;       // [Not Null] 성공 여부 ==?0:batle Error,1:success,2:all lose,3:dead hongdruin
            /// <summary>
            /// This is signed, so a negative value can be sent.
            /// </summary>
            public sbyte sel_reward_index;
            public List<ulong> lives_deck = new List<ulong>();
        }

        public class Response : ResponsePacketHeader
        {
            public NetGameResultInfo game_result;
            public bool isFirst;   // 이 퀘스트를 처음 깼는지 여부를 알려준다.
            /// <summary>
            /// Check the element types here against the names before use.
            /// </summary>
            public List<NetCardInfo> talk_reward_item_list = new List<NetCardInfo>();
            public List<NetItemInfo> talk_reward_card_list = new List<NetItemInfo>();
            public List<NetCardInfo> cardInfoList = new List<NetCardInfo>();
        }
    }
}


// QuestStageStart

namespace WebPacket
{
    /// <summary>
    /// Sends a quest index, a page and a troop number, and receives a game key, two drop reward
    /// infos and a crystal count with its update time.
    /// </summary>
    [System.Serializable]
    public class QuestStageStart : NetProxy<QuestStageStart.Request, QuestStageStart.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int quest_index;
            public int quest_page;
            public NTroopsNo select_troops_no;
        }

        public class Response : ResponsePacketHeader
        {
            public string game_key;
            /// <summary>
            /// Both drop reward infos are null on a new response until assigned.
            /// </summary>
            public NetDropRewardInfo drop_reward_info;
            public NetDropRewardInfo trap_drop_reward_info;
            public int CrystalCount;            // 파티 정화의 마법서 소지 개수
            public System.DateTime CrystalLastUpdate;  // 파티 정화의 마법서 마지막 갱신 시간
        }
    }
}

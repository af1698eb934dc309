
/*
 * Sends a game key and four int values, a quest index plus talk cut, step and slot, and receives a
 * response with no fields of its own.
 */
namespace WebPacket
{
    [System.Serializable]
    public class QuestTalkSelect : NetProxy<QuestTalkSelect.Request, QuestTalkSelect.Response>
    {
        public class Request : RequestPacketHeader
        {
            public string game_key;    // [Not Null] Key Info
            public int quest_index;
            public int quest_talk_cut;
            public int quest_talk_step;
            public int quest_talk_slot;    // client에서 들고있는 talk index값
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

/*
 * Sends one page number as an int and receives a list of quest entries.
 */
using System.Collections.Generic;

// QuestPage

namespace WebPacket
{
    [System.Serializable]
    public class QuestPage : NetProxy<QuestPage.Request, QuestPage.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int quest_page;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty, not null, on a new instance.
            /// </summary>
            public List<NetQuestInfo> quest_info_list = new List<NetQuestInfo>();
        }
    }
}

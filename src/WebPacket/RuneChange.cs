
/*
 * Sends nothing beyond the header and receives five values, all typed as strings, so any numeric
 * use of them needs parsing.
 */
namespace WebPacket
{
    [System.Serializable]
    public class RuneChange : NetProxy<RuneChange.Request, RuneChange.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public string grade;
            public string item_guid;
            public string new_item_index;
            public string need_jewel;
            public string result;
        }
    }
}

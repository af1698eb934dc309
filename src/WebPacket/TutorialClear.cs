
// TutorialClear

namespace WebPacket
{
    /// <summary>
    /// Sends a tutorial index with a game result and receives a game result info.
    /// </summary>
    [System.Serializable]
    public class TutorialClear : NetProxy<TutorialClear.Request, TutorialClear.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int clearTutorialIndex;
            /// <summary>
            /// Created along with the request, so it is not null unless reassigned.
            /// </summary>
            public NetGameResult result = new NetGameResult();
        }

        public class Response : ResponsePacketHeader
        {
            public NetGameResultInfo game_result;
        }
    }
}

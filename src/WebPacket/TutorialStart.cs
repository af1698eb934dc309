
// TutorialStart

namespace WebPacket
{
    /// <summary>
    /// Sends an int tutorial index and receives a flag named isStartAlready along with a game key
    /// string.
    /// </summary>
    [System.Serializable]
    public class TutorialStart : NetProxy<TutorialStart.Request, TutorialStart.Response>
    {
        public class Request : RequestPacketHeader
        {
            public int TutorialIndex;
        }

        public class Response : ResponsePacketHeader
        {
            public bool isStartAlready;
            public string game_key;         // [Not Null] Key Info 
        }
    }
}

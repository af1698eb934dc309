/*
 * Request and reply bodies for the ChatGuildServerList path: the request carries only the header
 * fields, and the reply lists chatGuildServer as strings.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebPacket
{
    /**
     * @brief ChatGuildServerList
     */
    [System.Serializable]
    public class ChatGuildServerList : NetProxy<ChatGuildServerList.Request, ChatGuildServerList.Response>
    {
        public class Request : RequestPacketHeader
        {
            public Request()
            {
            }
        }
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Stays null if the reply omits the field.
            /// </summary>
            public List<string> chatGuildServer;
        }
    }
} // end namespace WebPacket

/*
 * Request and reply bodies for the ChatServerList path: the request carries only the header
 * fields, and the reply lists chatServer as strings.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebPacket
{
    /**
     * @brief ChatServerList
     */
    [System.Serializable]
    public class ChatServerList : NetProxy<ChatServerList.Request, ChatServerList.Response>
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
            public List<string> chatServer;
        }
    }
} // end namespace WebPacket

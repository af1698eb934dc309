/*
 * Request and reply bodies for the SetSaveData path: the request sends a list of NetSaveData
 * entries, and the reply carries only header data.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace WebPacket
{
    /**
     * @brief SetSaveData
     */
    [System.Serializable]
    public class SetSaveData : NetProxy<SetSaveData.Request, SetSaveData.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// A null list is dropped from the JSON by BuildPacket.
            /// </summary>
            public List<NetSaveData> saveDataList;
        }
        public class Response : ResponsePacketHeader
        {
        }
    }
} // end namespace WebPacket

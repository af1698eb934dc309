/*
 * Request and reply bodies for the GetSaveData path: the request sends one NSaveData value, and
 * the reply returns a list of NetSaveData entries, null if absent.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace WebPacket
{
    /**
     * @brief GetSaveData
     */
    [System.Serializable]
    public class GetSaveData : NetProxy<GetSaveData.Request, GetSaveData.Response>
    {
        public class Request : RequestPacketHeader
        {
            public NSaveData requestData;
        }
        public class Response : ResponsePacketHeader
        {
            public List<NetSaveData> saveDataList;
        }
    }
} // end namespace WebPacket

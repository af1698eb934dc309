/*
 * Request and reply bodies for the CollectionInfo path: the request has only header fields, and
 * the reply lists collection sequence numbers as uints.
 */
using System;
using System.Collections.Generic;
namespace WebPacket
{
    [System.Serializable]
    public class CollectionInfo : NetProxy<CollectionInfo.Request, CollectionInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        }
        public class Response : ResponsePacketHeader
        {
            public List<uint> collectionSeqList;
        }
    }
} // end namespace WebPacket

/*
 * Request and reply bodies for the CollectionClear path: the request sends a collect type, a
 * collection sequence number and a troop number, and the reply carries only header data.
 */
using System;
namespace WebPacket
{
    [System.Serializable]
    public class CollectionClear : NetProxy<CollectionClear.Request, CollectionClear.Response>
    {
        public class Request : RequestPacketHeader
        {
            public NCollect collectType;
            public uint collectionSeq;
            public NTroopsNo troopNum;
        }
        public class Response : ResponsePacketHeader
        {
        }
    }
} // end namespace WebPacket

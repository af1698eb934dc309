/*
 * Removes one guild skill identified by its UInt32 sequence. The guild server's response carries
 * no fields beyond the header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildSkillRemove : NetProxy<GuildSkillRemove.Request, GuildSkillRemove.Response>
    {
        public GuildSkillRemove()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt32 skillSeq;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }
}

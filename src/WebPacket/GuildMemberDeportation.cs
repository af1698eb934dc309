/*
 * Removes one member from the guild by sending that user's sequence to the guild server. The
 * response adds no fields to the header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildMemberDeportation : NetProxy<GuildMemberDeportation.Request, GuildMemberDeportation.Response>
    {
        public GuildMemberDeportation()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 deportation_user_seq;	//추방할 유저의 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

/*
 * Changes one member's grade. The request pairs the target user sequence with a new NGuildGrade
 * value, and the response holds only header fields.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildMemberGradeChange : NetProxy<GuildMemberGradeChange.Request, GuildMemberGradeChange.Response>
    {
        public GuildMemberGradeChange()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 user_seq;	//직위변경할 유져 시퀀스
			public NGuildGrade grade;	//변경할 직위
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}

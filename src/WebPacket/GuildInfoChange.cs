/*
 * Sends a new guild intro and notice to the guild server. The response adds nothing to the header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildInfoChange : NetProxy<GuildInfoChange.Request, GuildInfoChange.Response>
    {
        public GuildInfoChange()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Both strings are null unless the caller sets them.
            /// </summary>
            public string guild_intro;	//길드 소개
            public string guild_notice;	//길드 공지사항
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}
